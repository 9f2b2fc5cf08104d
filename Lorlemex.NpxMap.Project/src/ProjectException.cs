/*
 * Project-level exception deriving from ExploreException, whose three constructors each pass their
 * arguments straight to the matching base constructor.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Project;

public class ProjectException : ExploreException
{
    public ProjectException() : base()
    { }

    public ProjectException(string message) : base(message)
    { }

    public ProjectException(string message, Exception inner) : base(message, inner)
    { }
}
