using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Exports;

public static class ExportProfileExtension
{
    public static string GetDataFileType(this ExportProfile profile)
    {
        return profile switch
        {
            ExportProfile.NPXFile => "NPX File",
            ExportProfile.ExtendedNPXFile => "Extended NPX File",
            ExportProfile.CliDataExportFile => "CLI Data Export File",
            ExportProfile.CliDataExportFileInternal => "Internal CLI Data Export File",
            _ => "Unknown file type"
        };
    }

    public static List<SampleType> GetAllowedSampleTypes(this ExportProfile profile)
    {
        var list = new List<SampleType> { SampleType.Sample, SampleType.NegativeControl, SampleType.PlateControl, SampleType.SampleControl };

        // This relies on the enum order: every profile declared after NPXFile also gets
        // Empty rows.
        if (profile > ExportProfile.NPXFile)
        {
            list.Add(SampleType.Empty);
        }

        return list;
    }

    public static Dictionary<string, string> GetMetadata(this ExportProfile profile, ProjectMetadataDto projectMetadata)
    {
        // The project annotations are copied first, so an annotation using one of the fixed keys
        // below is overridden by the fixed value.
        var metadata = new Dictionary<string, string>(projectMetadata.Annotations)
        {
            ["FileVersion"] = LorlemexVersion.OutputFileFormatSpecification.ToString(),
            ["SoftwareVersion"] = SoftwareInformation.Current.Version.ToString(),
            ["SoftwareName"] = SoftwareInformation.Current.Name,
            ["DataFileType"] = profile.GetDataFileType(),
            ["ProjectName"] = projectMetadata.ProjectName.Value,
            ["Product"] = projectMetadata.ProductType.ToString(),
            ["SampleMatrix"] = projectMetadata.SampleMatrix?.Value ?? "NA",
            ["RUO"] = SoftwareInformation.Current.Description
        };

        return metadata;
    }
}
