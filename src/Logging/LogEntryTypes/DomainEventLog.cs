/*
 * Declares an internal DomainEventLog class with no members.
 */
namespace TELTATRO.Common.Logging.LogEntryTypes;

internal class DomainEventLog
{
}
