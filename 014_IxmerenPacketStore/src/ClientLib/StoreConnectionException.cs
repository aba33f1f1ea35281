/*
 * Declares an Exception subclass with no added members; every constructor passes its arguments
 * straight to the base.
 */
using System;

namespace Ixmeren.PacketStore.ClientLib
{
    public class StoreConnectionException : Exception
    {
        public StoreConnectionException()
            : base()
        { }
        public StoreConnectionException(string message)
            : base(message)
        { }
        /// <summary>
        /// Wraps a causing exception as InnerException.
        /// </summary>
        public StoreConnectionException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}
