/*
 * Extends the event logger with error-log overloads that take plain messages, stack traces or
 * associated objects instead of exceptions, plus warning variants; every overload requires a
 * LogMetaData argument.
 */
namespace TELTATRO.Common.Logging
{
    public interface IErrorLogger : IEventLogger
    {
        #region AddToErrorLog variations that can be called everywhere
        void AddWarningToErrorLog(string warningMessage, LogMetaData logMetaData);

        void AddWarningToErrorLog(string warningMessage, object associatedObject, LogMetaData logMetaData);

        void AddToErrorLog(string simpleErrorMessage, LogMetaData logMetaData);

        void AddToErrorLog(string simpleErrorMessage, string stackTrace, LogMetaData logMetaData);

        void AddToErrorLog(string simpleErrorMessage, string stackTrace, object associatedObject, LogMetaData logMetaData);
        #endregion
    }
}
