using System;
using System.Data.SqlClient;
using System.Globalization;
using Infra.CustomException.Resources;
using System.Text;

namespace Infra.CustomException {
	public class DalException : BaseException,IExceptionForShow {

		/// <summary>
		/// Database errors, also those wrapped by a failed save, get two extra log entries: the
		/// SqlException itself and a listing of every SqlError.
		/// </summary>
		public DalException(Exception exception) : base(exception) {
			SqlException sqlException = FindSqlException(exception);
			if (sqlException != null && Logger != null) {

				StringBuilder errorMessages = new StringBuilder();
				errorMessages.Append("******************************************************************* Data Access Layer Error ***********************************************************");
				int i = 0;
				foreach (SqlError error in sqlException.Errors) {
					// Each error is numbered from 0 in collection order, so a batch with three
					// errors logs Index #0 to #2.
					errorMessages.AppendFormat("Index #{0}\n" +
						" Message:{1}\n LineNumber:{2}\n Source: {3}\n Procedure:{4}\n", i++, error.Message, error.LineNumber,
						error.Source, error.Procedure);
				}
				errorMessages.Append("******************************************************************* Data Access Layer Error ***********************************************************");

				BaseException.Logger.Error("SQL Exception", sqlException);
				BaseException.Logger.Error(errorMessages.ToString());
			}
		}

		public DalException(String message) : base(message) {

		}

		public String MessageKey
		{
			get {
				return _message;
			}
		}

		/// <summary>
		/// A non-empty key is looked up in DalResource; otherwise the text comes from the number of
		/// the SQL error, itself or wrapped by a failed save, empty for non-SQL errors.
		/// </summary>
		public string GetMessage(CultureInfo culture) {
			String result = "";
			if (_message == null || _message.Equals(""))
			{
				result = GetMessage(InnerException, culture);
			}
			else
			{
				result = DalResource.ResourceManager.GetString(_message, culture);
			}

			return result;
		}
	}
}
