using System;

namespace EncoreClientLibrary.Interfaces
{
    /// <summary>
    /// Thrown by Check.Require when a precondition does not hold.
    /// </summary>
    public class PreconditionException : Exception
    {
        public PreconditionException(string message) : base(message)
        {
        }
    }
}
