/*
 * Carries an operation's success flag and message; FromError builds a failed response that copies
 * the exception's message.
 */
namespace TELTATRO.Common.Logging
{
	using System;

	public class CommandResponse
	{
		public bool WasSuccessful { get; set; }
		public string Message { get; set; }
		public Exception? Exception { get; set; }

		public static CommandResponse FromError(Exception ex) => new CommandResponse() { WasSuccessful = false, Message = ex.Message, Exception = ex };
	}
}
