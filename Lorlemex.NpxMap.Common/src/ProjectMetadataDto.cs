/*
 * Carries a project's name, product and normalization types, optional matrix and annotations; a
 * default instance leaves Annotations null.
 */
namespace Lorlemex.NpxMap.Common;

public struct ProjectMetadataDto
{
    public ProjectName ProjectName { get; set; }
    public ProductType ProductType { get; set; }
    public NormalizationType NormalizationType { get; set; }
    public SampleMatrix? SampleMatrix { get; set; }
    public Dictionary<string,string> Annotations { get; set; }
}
