/*
 * Builds paths under a project root directory: the project file, the legacy project file, the
 * checksum file, and the data and counts folders. Each run unit gets one gzip file in each folder,
 * named from its id. A project is read only after the stored checksum text is paired with a hash
 * computed from project.oep by ComputeSha256Hash and that pair passes EnsureValid. The checked
 * signature then goes to ExploreConverters.ReadProject along with the root path.
 */
using Lorlemex.NpxMap.Common;

using Microsoft.Extensions.Logging;

namespace Lorlemex.NpxMap.Project;

public static class FileExtensions
{
    private const string ProjectFileName = "project.oep";
    private const string LegacyProjectFileName = "project.explore";
    private const string HashFileName = "checksum.txt";
    private const string DataPathName = "data";
    private const string CountsPathName = "counts";

    public static string ProjectFile(this string projectRoot) =>
        Path.Join(projectRoot, FileExtensions.ProjectFileName);

    public static string LegacyProjectFile(this string projectRoot) =>
        Path.Join(projectRoot, FileExtensions.LegacyProjectFileName);

    public static string HashFile(this string projectRoot) =>
        Path.Join(projectRoot, FileExtensions.HashFileName);

    public static string DataPath(this string projectRoot) =>
        Path.Join(projectRoot, FileExtensions.DataPathName);

    public static string CountsPath(this string projectRoot) =>
        Path.Join(projectRoot, FileExtensions.CountsPathName);

    // File
    public static string DataFile(this RunUnitId id, string projectFilePath)
        => Path.Join(DataPath(projectFilePath), $"{id}.gz");

    /// <summary>
    /// This builds the same path as DataFile instead of calling it, so the two must be kept in step
    /// if file naming changes; the same holds for CountsFileExists.
    /// </summary>
    public static bool DataFileExists(this RunUnitId id, string projectFilePath)
        => File.Exists(Path.Join(DataPath(projectFilePath), $"{id}.gz"));

    public static string CountsFile(this RunUnitId id, string projectFilePath)
        => Path.Join(CountsPath(projectFilePath), $"{id}.gz");

    public static bool CountsFileExists(this RunUnitId id, string projectFilePath)
        => File.Exists(Path.Join(CountsPath(projectFilePath), $"{id}.gz"));

    public static ChecksumSignature ReadProjectSignature(this string filePath)
    {
        string hash = File.ReadAllText(FileExtensions.HashFile(filePath));
        // The stored checksum fills both halves of the signature, so the project file is never
        // hashed here, unlike in ReadProjectFile.
        return new ChecksumSignature(hash, hash);
    }

    /// <summary>
    /// Read an Explore Project from disk.
    /// </summary>
    /// <param name="filePath">The project root path.</param>
    /// <param name="panelService">Panel service used when reading the project.</param>
    /// <param name="logger">Logger for diagnostics.</param>
    internal static ExploreProject ReadProjectFile(
        this string filePath,
        PanelService panelService,
        ILogger logger)
    {
        // filePath is the project root, not the project file: both checksum.txt and project.oep
        // are resolved beneath it.
        string hash = File.ReadAllText(filePath.HashFile());
        string hashFromProjectFile = new FileInfo(FileExtensions.ProjectFile(filePath)).ComputeSha256Hash();
        ChecksumSignature signature = new ChecksumSignature(hash, hashFromProjectFile);
        // The check comes before ExploreConverters.ReadProject, so parsing starts only after the
        // stored and computed hashes have gone through EnsureValid.
        signature.EnsureValid();
        return ExploreConverters.ReadProject(filePath, signature, panelService, logger);
    }
}
