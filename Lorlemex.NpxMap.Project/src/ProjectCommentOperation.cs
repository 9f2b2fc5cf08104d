/*
 * Records adding one project comment, described by the comment's text, and on Apply hands the
 * stored comment to the project information's AddComment.
 */
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Project;

public class ProjectCommentOperation : ProjectOperationBase
{
    private readonly ProjectComment _projectComment;

    public ProjectCommentOperation(ProjectComment projectComment): base($"Added the project comment '{projectComment.Comment.Value}'")
    {
        _projectComment = projectComment;
    }
    
    public override void Apply(IExploreProject project)
    {
        project.ProjectInformation.AddComment(_projectComment);
    }
    
}
