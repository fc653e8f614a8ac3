namespace TELTATRO.Common.Logging
{
    /// <summary>
    /// Interface for logging user activity events (button clicks, navigation, user actions)
    /// </summary>
    public interface IActivityLogger
    {
        /// <summary>
        /// Logs a page navigation event
        /// </summary>
        /// <param name="fromPage">The page navigated from (can be empty for initial load)</param>
        /// <param name="toPage">The page navigated to</param>
        /// <param name="logMetaData">Optional meta data for the log entry</param>
        Task LogNavigationAsync(string fromPage, string toPage, LogMetaData logMetaData);
        
        /// <summary>
        /// Logs a button click event
        /// </summary>
        /// <param name="buttonName">The name or stable key of the button clicked</param>
        /// <param name="pageName">The page where the button was clicked</param>
        /// <param name="logMetaData">Optional meta data for the log entry</param>
        Task LogButtonClickAsync(string buttonName, string pageName, LogMetaData logMetaData);
        
        /// <summary>
        /// Logs a general user action event
        /// </summary>
        /// <param name="action">The action performed (e.g., form-submitted, dropdown-selected)</param>
        /// <param name="category">Optional category for grouping related actions</param>
        /// <param name="logMetaData">Optional meta data for the log entry</param>
        Task LogUserActionAsync(string action, string category, LogMetaData logMetaData);
        
        /// <summary>
        /// Logs a custom pre-built user activity event
        /// </summary>
        /// <param name="userActivityEvent">The pre-built event to log</param>
        /// <param name="logMetaData">Optional meta data for the log entry</param>
        Task LogCustomEventAsync(UserActivityEvent userActivityEvent, LogMetaData logMetaData);
        
        /// <summary>
        /// Retrieves recent user activity events, aggregating across all configured sinks/storages.
        /// Results are merged and deduplicated, with the most recent entries returned first.
        /// </summary>
        /// <param name="count">Maximum number of recent activity events to return (default 100)</param>
        Task<List<UserActivityEvent>> GetRecentActivitiesAsync(int count = 100);
    }
}
