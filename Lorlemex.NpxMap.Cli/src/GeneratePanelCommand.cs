/*
 * Turns three assay list CSV files into a panel data archive. Each product type maps to a fixed
 * file name in the input directory, which is parsed into lots, optionally checked against that
 * product's spot-check data, and wrapped in a ProductConfiguration keyed by DarId. Unless it is a
 * dry run, the configurations are written to one archive. That archive is then read back per
 * product and loaded into the PanelService. Output and both version options are required only when
 * the archive is actually written.
 */
using System.IO.Compression;
using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli
{
    [Command("generate panel")]
    public class GeneratePanelCommand(PanelService panelService, ILogger<GeneratePanelCommand> logger) : ICommand
    {
        private readonly PanelService _panelService = panelService;
        private readonly ILogger<GeneratePanelCommand> _logger = logger;

        [CommandOption("input", 'i', IsRequired = true, Description = "Input directory of assay list files (D1141, D7206, D11758)")]
        public required DirectoryInfo Input { get; set; }

        [CommandOption("output", 'o', Description = "Name of the generated panel data archive file, must be set if not running with the --dry-run flag")]
        public FileInfo? Output { get; set; }

        [CommandOption("current-version", Description = "The version of the generated panel data archive")]
        public string? CurrentVersion { get; set; }

        [CommandOption("minimum-version", Description = "Minimum supported NPX Map version for this panel data archive")]
        public string? MinimumVersion { get; set; }

        [CommandOption("validate", Description = "Whether to perform panel validation on assay data")]
        public bool Validate { get; set; }

        [CommandOption("lenient", Description = "Whether to skip validation of unknown DarIds")]
        public bool Lenient { get; set; }

        [CommandOption("dry-run", Description = "Whether to skip creation of panel data archive")]
        public bool DryRun { get; set; }

        public ValueTask ExecuteAsync(IConsole console)
        {
            // These checks run before any parsing, so a missing option stops the command before
            // any input file is read.
            if(Output is null && !DryRun)
            {
                throw new CommandException("Argument <output> must be set", 1);
            }
            if(CurrentVersion is null && !DryRun)
            {
                throw new CommandException("Argument <current-version> must be set", 1);
            }
            if(MinimumVersion is null && !DryRun)
            {
                throw new CommandException("Argument <minimum-version> must be set", 1);
            }

            var productTypes = new List<ProductType> { ProductType.ExploreHT, ProductType.Explore3072, ProductType.Reveal };
            // The "0.1.0" fallbacks only apply in a dry run, since otherwise both options were
            // required above; a string System.Version cannot parse throws here.
            var currentVersion = new Version(CurrentVersion ?? "0.1.0");
            var minimumVersion = new Version(MinimumVersion ?? "0.1.0");

            // Select is lazy, but ToList runs it before the dry-run check, so a dry run still
            // parses and, with --validate, verifies all three files.
            var configurations = productTypes.Select(productType => {
                var filename = Path.Combine(Input.FullName, GetRmtDocName(productType));
                _logger.LogInformation("Parsing assay list from {Filename} ...", filename);
                var assayDatas = PanelDataParser.ParseLots(filename, productType);

                if(Validate)
                {
                    _logger.LogInformation("Validating assay data from {Filename} ...", filename);
                    VerifyLotData(productType, assayDatas, _logger);
                }
                // ToDictionary throws if two lots share a DarId.
                return new ProductConfiguration{
                    Version = currentVersion,
                    MinimumVersion = minimumVersion,
                    Lots = assayDatas.ToDictionary(x => x.DarId, x => x)
                };
            }).ToList();

            if(DryRun)
            {
                _logger.LogDebug("Dry run enabled, exiting ...");
                return ValueTask.CompletedTask;
            }

            // Output was already required for non-dry runs, so this throw cannot be reached; it
            // only narrows Output for the uses below.
            var filename = Output?.FullName ?? throw new InvalidOperationException("Argument <output> should not be null here");
            FileOperations.WritePanelDataArchive(filename, configurations);

            _logger.LogInformation("Successfully created panel data archive {ArchiveFile}", Output.FullName);

            // Reading the archive back for each product and loading it into the PanelService
            // exercises the file right after it is written.
            foreach(var productType in productTypes)
            {
                var result = FileOperations.ReadPanelDataArchive(Output.FullName, productType);
                _panelService.LoadPanelData(result);
                _logger.LogInformation("Successfully read panel data for product {Product}", productType);
            }

            return ValueTask.CompletedTask;
        }

        /// <summary>
        /// Verify the contents of a panel data file (vs spot check data)
        /// </summary>
        void VerifyLotData(ProductType productType, List<Lot> lots, ILogger logger)
        {
            // A product type without spot-check data throws, so every product in the list in
            // ExecuteAsync needs an entry here.
            SpotCheckData spotCheckData = productType switch
            {
                ProductType.ExploreHT => ExploreHTSpotCheckData.Instance,
                ProductType.Explore3072 => Explore3072SpotCheckData.Instance,
                ProductType.Reveal => RevealSpotCheckData.Instance,
                _ => throw new ArgumentException($"Unknown product type {productType}", nameof(productType))
            };
            var validator = new Validator(spotCheckData, logger);
            // A true result from VerifyPanelData means problems were found; Lenient is passed
            // through so unknown DarIds can be skipped.
            if(validator.VerifyPanelData(lots, Lenient))
            {
                throw new ExploreException("Error detected in parsed data from file");
            }
            // Panels are counted as distinct Panel values, so three lots from two panels log "3
            // lot(s) across 2".
            logger.LogInformation("Verified {Lots} lot(s) across {Panels} Panels/Blocks", lots.Count, lots.Select(lot => lot.Panel).Distinct().Count());
        }

        /// <summary>
        /// Each product reads a fixed file name from the input directory, the same three names
        /// listed in the --input description.
        /// </summary>
        static string GetRmtDocName(ProductType productType) => productType switch
        {
            ProductType.ExploreHT => "D7206.csv",
            ProductType.Explore3072 => "D1141.csv",
            ProductType.Reveal => "D11758.csv",
            _ => throw new ArgumentException($"Unknown product type {productType}", nameof(productType))
        };
    }
}
