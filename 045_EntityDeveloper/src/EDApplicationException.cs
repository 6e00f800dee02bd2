/*
 * Serializable application exception; wrapping another exception copies the inner exception's
 * message if there is one, else its own message, and Tag holds arbitrary data.
 */
using System;

namespace EntityDeveloper {
	[Serializable]
	public class EDApplicationException : ApplicationException {
		public EDApplicationException() {
		}

		public EDApplicationException(String message)
			: base(message) {
		}

		public EDApplicationException(Exception ex)
			: base(ex.InnerException != null ? ex.InnerException.Message : ex.Message) {
		}

		public object Tag { get; set; }
	}
}
