/*
 * Turns exception chains into text for display. FromHierarchy lazily walks a linked chain such as
 * InnerException links. GetAllMessages joins messages down that chain and uses its own format for
 * SimpleFriendlyException. GetBestRelevantMessage picks one message, skipping text that
 * IsGenericMessage treats as boilerplate. The GetAllMessages overload that runs is chosen by the
 * variable's static type, not the exception's runtime type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TELTATRO.Common.ErrorHandling.Exceptions;
using TELTATRO.Common.Serialization;

namespace TELTATRO.Common.OtherExtensions
{
	public static class ExceptionExtensions
	{
		/// <summary>
		///		Returns all values in the hierarchy
		/// </summary>
		/// <returns>
		///		The source followed by each next item, for as long as canContinue holds
		/// </returns>
		/// <remarks>
		///		Iterates through the nested hierarchy in a linked list manner,
		///		e.g. for exceptions "next" is always exception.InnerException, stopping when exception.InnerException is null
		/// </remarks>
		public static IEnumerable<TSource> FromHierarchy<TSource>(this TSource source, Func<TSource, TSource> nextItem, Func<TSource, bool> canContinue)
		{
			var current = source;
			// canContinue is tested before each yield, so a source that fails it, such as null
			// with the two-argument overload, yields nothing.
			while (canContinue(current))
			{
				yield return current;
				current = nextItem(current);
			}
		}

		//from https://stackoverflow.com/questions/1357076/getting-the-inner-exception-from-tinner-in-net
		public static IEnumerable<TSource> FromHierarchy<TSource>(this TSource source, Func<TSource, TSource> nextItem) where TSource : class
			=> source.FromHierarchy(nextItem, s => !(s is null));

		public static string GetAllMessages(this SimpleFriendlyException exception, string newLineString)
		{
			// Recursion goes through GetAllMessages on the InnerException. Each level adds its
			// friendly message, a "Suggested Action:" line and a blank line before the inner text.
			var innerExceptionPart = exception?.InnerException != null
				? exception.InnerException.GetAllMessages(newLineString)
				: "";

			return exception == null
				? innerExceptionPart
				: exception.FriendlyMessage + newLineString + "Suggested Action: " + exception.SuggestedAction + newLineString + newLineString + innerExceptionPart;
		}

		public static string GetAllMessages(this SimpleFriendlyException exception) => exception.GetAllMessages(System.Environment.NewLine);
		
		public static string GetAllMessages(this GeneralServiceException gse) => gse.Message;

		public static string GetAllMessages(this Exception exception, string newLineString)
		{
			// A direct inner SimpleFriendlyException takes over the whole result, so this
			// exception's own Message is left out.
			if (exception?.InnerException is SimpleFriendlyException sfe)
			{
				return sfe.GetAllMessages(newLineString);
			}

			// For A wrapping B with no further inner exception, this yields A's message and then
			// B's, joined by newLineString.
			var hierarchy = exception
				.FromHierarchy(ex => ex.InnerException)
				.Select(ex => ex.Message);

			return string.Join(newLineString, hierarchy);
		}

		public static string GetAllMessages(this Exception exception) => exception.GetAllMessages(System.Environment.NewLine);

		// getting the best exception message for a given user-defined exception. By default, we would rather get the friendly from the API rather than the StackTrace, if possible
		public static string GetBestRelevantMessage(this Exception exception, bool useDBSuggestedAction = false)
		{
			if (exception == null)
				return "Unknown error";

			// Traverse down the exception chain, trying to find any pertinent information
			Exception current = exception;
			string bestMessage = string.Empty;
			string fallbackInnerMessage = string.Empty;
			string suggestedAction = string.Empty;
			
			// Each deeper level may overwrite bestMessage, so the innermost non-generic message
			// wins, while fallbackInnerMessage ends as the innermost message of all. For example,
			// "Bad Request" wrapping "Timeout expired" yields "Timeout expired".
			while (current != null)
			{
				if (current is GeneralServiceException gse)
				{
					// For a GeneralServiceException the friendly message from ServiceErrorResponse
					// is used. The debug message is appended on a new line when the friendly text
					// is generic, and the Message check below can still replace the result.
					bestMessage = IsGenericMessage(gse.ServiceErrorResponse?.FriendlyMessage)
						? gse.ServiceErrorResponse?.FriendlyMessage + "  " + Environment.NewLine + gse.ServiceErrorResponse?.DebugMessage
						: gse.ServiceErrorResponse?.FriendlyMessage;
				}

				if (!IsGenericMessage(current.Message))
				{
					bestMessage = current.Message;
				}

				fallbackInnerMessage = current.Message;
				current = current?.InnerException;
			}

			// Check for database errors only if flag is enabled
			if (useDBSuggestedAction)
			{
				// The database check runs against the same message that will be returned.
				if (IsDatabaseError(string.IsNullOrEmpty(bestMessage) ? fallbackInnerMessage : bestMessage))
				{
					suggestedAction = " Suggested Action: We're experiencing issues connecting to our database. Please contact IT support to ensure the database server is operational.";
				}
			}

			// A space is always appended, so the result ends with a trailing space when no
			// suggested action applies.
			return (string.IsNullOrEmpty(bestMessage) ? fallbackInnerMessage : bestMessage) + " " + suggestedAction;
		}

		private static bool IsGenericMessage(string message)
		{
			if (string.IsNullOrWhiteSpace(message))
				return true;

			// The exact matches below compare a trimmed lower-case copy, whereas the Contains and
			// StartsWith checks run case-sensitively on the original text.
			string lower = message.Trim().ToLower();

			return message.Contains("threw an Exception")
				|| message.Contains("Value cannot be null")
				|| message.Contains("out of the range")
				|| message.StartsWith("Exception has been thrown by")
				|| lower == "bad request"
				|| lower == "bad request."
				|| message.Contains("Object reference not set to an instance")
				|| message.Contains("Index was outside the bounds")
				|| message.Contains("Collection was modified")
				|| message.Contains("Sequence contains no elements")
				|| message.Contains("Sequence contains more than one element")
				|| message.Contains("Unable to cast object of type")
				|| message.Contains("Input string was not in a correct format")
				|| message.Contains("String or binary data would be truncated")
				|| message.Contains("does not contain a definition for")
				|| message.Contains("Nullable object must have a value")
				|| message.Contains("An error occurred while updating the entries")
				|| message.Contains("Request reached the end of the middleware pipeline")
				|| message.Contains("The operation was canceled")
				|| message.Contains("A task was canceled")
				|| lower == "unauthorized"
				|| lower == "forbidden"
				|| lower == "not found"
				|| lower == "internal server error";
		}

		private static bool IsDatabaseError(string message)
		{
			if (string.IsNullOrWhiteSpace(message))
				return false;

			string[] dbErrorKeywords =
			{
				"connect timeout", "connection failed", "deadlock",
				"timeout expired", "unable to connect", "network-related",
				"server was not found"
			};

			// Matches any keyword anywhere in the message, ignoring case.
			return dbErrorKeywords.Any(keyword => message.IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0);
		}
	}
}
