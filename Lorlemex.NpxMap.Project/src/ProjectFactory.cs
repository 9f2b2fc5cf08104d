/*
 * Creates, loads and migrates explore projects, handing each one the panel service and logger
 * given to the factory. Load and LoadAndMigrateLegacy check the folder one step at a time, so each
 * missing piece gets its own ProjectException message: the folder, at least one top-level file,
 * the project file for that format, and the hash file. Load then reads the project and refuses it
 * when its QC specification is newer than supported or its panel data archive is too old. The
 * legacy path reads the old format and migrates it instead.
 */
using Lorlemex.NpxMap.Common;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Project.Legacy;

namespace Lorlemex.NpxMap.Project
{
    public class ProjectFactory
    {
        PanelService panelService;
        ILogger<ProjectFactory> logger;

        public ProjectFactory(PanelService panelService, ILogger<ProjectFactory> logger)
        {
            this.panelService = panelService;
            this.logger = logger;
        }

        public IExploreProject Create(ProductType productType)
        {
            return new ExploreProject(productType, panelService, logger);
        }

        public IExploreProject Create(ProductType productType, string filePath)
        {
            return new ExploreProject(productType, panelService, logger, filePath);
        }

        public IExploreProject Load(string filePath)
        {
            if (!Path.Exists(filePath))
                throw new ProjectException($"Project folder {filePath} does not exist");
            // Only files directly in the folder count, so a folder that holds only subfolders is
            // reported as empty.
            if (!Directory.GetFiles(filePath).Any())
                throw new ProjectException($"Project folder {filePath} is empty");
            if (!File.Exists(filePath.ProjectFile()))
                throw new ProjectException($"Project file {filePath.ProjectFile()} does not exist");
            if (!File.Exists(filePath.HashFile()))
                throw new ProjectException($"Project hash file {filePath.HashFile()} does not exist");
            // The version checks below need the project that was read, so a full read happens even
            // for a project that is then refused.
            var result = FileExtensions.ReadProjectFile(filePath, panelService, logger);

            // Both checks throw after reading, so a project that fails them is never returned to
            // the caller.
            if (result.SoftwareNeedsUpdating())
                throw new ProjectException(
                    "Project has been calculated with a newer version of the QC specification than what the current software supports, please update the software to open project."
                );

            if (result.PanelDataOutdated())
                throw new ProjectException(
                    "Panel data archive version is too old to be able to read project, please update the configured panel data archive to a newer version"
                );

            return result;
        }

        public IExploreProject LoadAndMigrateLegacy(string filePath)
        {
            if (!Path.Exists(filePath))
                throw new ProjectException($"Project folder {filePath} does not exist");
            if (!Directory.GetFiles(filePath).Any())
                throw new ProjectException($"Project folder {filePath} is empty");
            if (!File.Exists(filePath.LegacyProjectFile()))
                throw new ProjectException($"Project file {filePath.LegacyProjectFile()} does not exist");
            if (!File.Exists(filePath.HashFile()))
                throw new ProjectException($"Project hash file {filePath.HashFile()} does not exist");

            // Load's version checks are not run on this path; whatever Migrate returns is handed
            // back as it is.
            var project = LegacyProjectReader.ReadProject(filePath);
            return LegacyProjectReader.Migrate(project, filePath, panelService, logger);
        }
    }
}
