/*
 * Exposes an exception's resource key and its text localized for a culture.
 */
using System.Globalization;

namespace Infra.CustomException {
    public interface IExceptionForShow {

        string MessageKey { get; }
        string GetMessage(CultureInfo culture);
    }
}
