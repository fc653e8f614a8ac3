/*
 * Turns JSON text into a GeneralServiceException without letting parse errors escape to the
 * caller.
 */
using TELTATRO.Common.ErrorHandling.Exceptions;

using Newtonsoft.Json;

namespace TELTATRO.Common.Serialization
{
	public static class SafeExceptionDeserializers
	{
		public static bool CanDeserializeToGeneralServiceException(this string jsonString)
		{
			try
			{
				return JsonConvert.DeserializeObject<GeneralServiceException>(jsonString) is not null;
			}
			catch
			{
				return false;
			}
		}

		public static GeneralServiceException? ToGeneralServiceException(this string jsonString)
		{
			try
			{
				if (jsonString.CanDeserializeToGeneralServiceException())
				{
					return JsonConvert.DeserializeObject<GeneralServiceException>(jsonString);
				}
				// Reached when the check failed. For invalid JSON this call throws again, so the
				// catch returns a GeneralServiceException carrying the parser message and the
				// original text, while JSON null returns null.
				_ = JsonConvert.DeserializeObject<GeneralServiceException>(jsonString);
				return null;
			}
			catch (Exception jsonLoadingException)
			{
				return new GeneralServiceException("Failed to deserialize exception", jsonLoadingException.Message, "Check the exception message for more details", jsonString);
			}
		}
	}
}
