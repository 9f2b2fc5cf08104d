/*
 * Carries a message and an inner exception together with the project operation they concern,
 * exposed through Operation.
 */
namespace Lorlemex.NpxMap.Project
{
    public class RebaseProjectException : ProjectException
    {
        public RebaseProjectException(string message, Exception inner, IProjectOperation operation)
            : base(message, inner)
        {
            Operation = operation;
        }

        public IProjectOperation Operation { get; }
    }
}
