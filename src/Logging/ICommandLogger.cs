/*
 * Contract for logging any reference-type command object, optionally throwing on failure.
 */
namespace TELTATRO.Common.Logging
{
    public interface ICommandLogger
    {
        Task LogCommand<TCommand>(TCommand commandObject, bool throwExceptionOnFailure = false) where TCommand : class;
    }
    
}
