using System.Diagnostics;

namespace EncoreClientLibrary.Interfaces {
    /// <summary>
    /// Provides methods that encapsulates precondition semantics.
    /// <para>
    /// e.g vs Debug.Assert(value != null);
    /// Better:
    /// Check.Require(value != null, "value must not be null");
    /// </para>
    ///
    /// </summary>
    public sealed class Check {
        #region Construction

        // Prevents instances from being created.
        private Check() { }

        #endregion

        #region Methods

        /// <summary>
        /// Checks that conditions are true before some other operation is performed
        /// and causes an assertion if the assertion is false.
        /// </summary>
        /// <param name="assertion">An assertion describing a condition who's state
        /// should change over time.
        /// <para><b>For example:</b> the assertion <code>empty == false</code> may initially
        /// be <b>false</b> but should become <b>true</b> as some other operation completes.</para></param>
        /// <param name="message">The message displayed when then assertion is false.</param>
        public static void Require(bool assertion, string message) {
            if (UseExceptions) {
                if (!assertion)
                    throw new PreconditionException(message);
            }
            else
                Trace.Assert(assertion, "Precondition: " + message);
        }

        #endregion

        #region Helper Properties
        private static bool UseExceptions {
            get {
                return !useAssertions;
            }
        }
        #endregion

        /// <summary>
        /// This flag has no setter and is never changed here, so exceptions are always used.
        /// </summary>
        private static bool useAssertions = false;
    }
}
