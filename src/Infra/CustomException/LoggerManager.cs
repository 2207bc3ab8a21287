/*
 * Abstract sink held in BaseException.Logger; subclasses decide where errors are written.
 */
using System;

namespace Infra.CustomException {
	public abstract class LoggerManager {
		public abstract void Error(Exception exception);
		public abstract void Error(String message, Exception exception);
		public abstract void Error(Object message);
	}
}
