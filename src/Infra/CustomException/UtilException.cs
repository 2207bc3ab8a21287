/*
 * Wraps non-database errors for display. Building one from an exception logs it through the base
 * class and then twice more, once as-is and once inside a banner. Building one from a key only
 * stores the key. GetMessage reads the key from UtilResource, or, with no key, maps a
 * NullReferenceException to a fixed text.
 */
using System;
using System.Text;
using Infra.CustomException.Resources;
using System.Globalization;


namespace Infra.CustomException
{
    public class UtilException : BaseException, IExceptionForShow
    {
        public UtilException(Exception exception) : base(exception){

            // Adds to the base constructor's entry, so with a logger set one exception gives three
            // log entries.
            if (BaseException.Logger != null)
            {
                StringBuilder errorMessages = new StringBuilder();
                errorMessages.Append("******************************************************************* Utils Error ***********************************************************");
                errorMessages.Append(exception.Message);
                errorMessages.Append("******************************************************************* Utils Error ***********************************************************");

                BaseException.Logger.Error("Util Exception", exception);
                BaseException.Logger.Error(errorMessages.ToString());
            }

        }

        public UtilException(String message) : base(message)
        {

        }

        public String MessageKey
        {
            get
            {
                return _message;
            }
        }

        public string GetMessage(CultureInfo culture)
        {
            String result = "";
            if (_message == null || _message.Equals(""))
            {
                // Every other inner type gives an empty string. This includes an exception built
                // from an empty key, whose inner exception is a plain Exception.
                if(InnerException is NullReferenceException)
                {
                    result = UtilResource.ResourceManager.GetString(UtilResource.null_pointer,culture);
                }
            }
            else
            {
                // The key is passed to the resource manager as the resource name.
                result = UtilResource.ResourceManager.GetString(_message, culture);
            }

            return result;
        }
     }
}
