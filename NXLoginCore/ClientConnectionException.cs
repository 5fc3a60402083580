using System;

namespace NXLoginCore {
    /// <summary>
    /// A connection could not be set up or ended with an error.
    /// </summary>
    public class ClientConnectionException : Exception {
        public ClientConnectionException(string message) : base(message) {
        }
    }
}
