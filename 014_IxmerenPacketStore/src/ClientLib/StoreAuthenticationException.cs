/*
 * Declares an exception deriving directly from Exception, adding no state or behavior of its own.
 */
using System;

namespace Ixmeren.PacketStore.ClientLib
{
    public class StoreAuthenticationException : Exception
    {
        public StoreAuthenticationException()
            : base()
        { }
        public StoreAuthenticationException(string message)
            : base(message)
        { }
        /// <summary>
        /// Keeps the causing exception as InnerException.
        /// </summary>
        public StoreAuthenticationException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}
