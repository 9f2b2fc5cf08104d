/*
 * Signals a forbidden move between two project states, naming both states by their enum
 * descriptions in the message.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Project
{
    public class ProjectStateException : ProjectException
    {
        public ProjectStateException(ProjectState from, ProjectState to)
            : base($"Illegal project state transition, cannot go from {from.GetEnumDescription()} to {to.GetEnumDescription()}")
        {
        }
    }
}
