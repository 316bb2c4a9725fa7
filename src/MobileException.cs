/*
 * Declares an exception type whose constructors only forward to the matching Exception
 * constructors.
 */
using System;

namespace QuateRio.Mobile.Core {
    public class MobileException : Exception {
        public MobileException() { }

        public MobileException(string message)
            : base(message) { }

        /// <summary>
        /// Wrapping keeps the causing error reachable through InnerException.
        /// </summary>
        public MobileException(string message, Exception inner)
            : base(message, inner) { }
    }
}
