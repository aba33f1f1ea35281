/*
 * Declares a plain Exception subclass whose constructors only forward to the base.
 */
using System;

namespace Ixmeren.PacketStore.ClientLib
{
    public class StoreIOException : Exception
    {
        /// <summary>
        /// Leaves Message at the base class default.
        /// </summary>
        public StoreIOException()
            : base()
        { }
        public StoreIOException(string message)
            : base(message)
        { }
        public StoreIOException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}
