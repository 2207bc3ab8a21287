/*
 * Base for the layer exceptions: each construction records when it happened and, while the shared
 * static Logger is set, logs the wrapped exception at once. Subclasses keep a resource key in
 * _message. GetMessage walks the inner-exception chain to the first SqlException and turns its
 * error number into localized text from DalResource.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;

namespace Infra.CustomException {
    public abstract class BaseException : Exception {

        #region Atributos

        /// <summary>
        /// Resource key given to the message constructor; stays null when an exception is wrapped.
        /// </summary>
        protected string _message;

        #endregion
        #region Propriedades
        /// <summary>
        /// Set from the constructor argument; the base Exception is built without an inner
        /// exception, so its own InnerException stays null.
        /// </summary>
        public Exception InnerException { get; protected set; }

        public DateTime Date { get; protected set; }

        public TimeSpan Time { get; protected set; }

        /// <summary>
        /// Shared by every exception type; while null, nothing is logged.
        /// </summary>
        public static LoggerManager Logger { get; set;}

        #endregion

        protected BaseException(Exception exception) {
            InnerException = exception;
            Date = DateTime.Now;
            Time = DateTime.Now.TimeOfDay;

            if (Logger != null) {
                Logger.Error(exception);
            }
        }

        /// <summary>
        /// The message is wrapped in a plain Exception so the other constructor stores and logs it.
        /// </summary>
        protected BaseException(String message) : this(new Exception(message)) {
			_message = message;
        }

        /// <summary>
        /// The exception itself when it is a SqlException, else the first SqlException among its
        /// inner exceptions, as a failed save wraps it; null when there is none.
        /// </summary>
        protected static SqlException FindSqlException(Exception exception) {
            while (exception != null && !(exception is SqlException)) {
                exception = exception.InnerException;
            }
            return exception as SqlException;
        }

        public String GetMessage(Exception exception, CultureInfo culture) {
            String result = "";
            SqlException sqlException = FindSqlException(exception);
            if (sqlException != null) {
                result = GetMessage(sqlException, culture);
            }

            return result;
        }

        public String GetMessage(SqlException exception, CultureInfo culture) {
			String result = "";
			// Only -2 and 2627 are mapped; any other number gives an empty string.
			switch (exception.Number)
			{
				case -2:
					result = Resources.DalResource.ResourceManager.GetString(
						Resources.DalResource.time_out,
						culture
					);
					break;
				case 2627:
					result = Resources.DalResource.ResourceManager.GetString(
						Resources.DalResource.duplicate_key,
						culture
					);
					break;
			}
			return result;
        }

	}
}
