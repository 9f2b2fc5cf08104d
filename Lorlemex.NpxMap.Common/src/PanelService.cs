/*
 * Holds one ProductConfiguration per ProductType in memory. Data can come from a panel data
 * archive (an explicit file, or else the path in NPX_MAP_PANEL_DATA_ARCHIVE), from a ready
 * configuration, or from a list of lots stamped with the running software version. Every load path
 * ends in ApplyProductConfiguration, which rejects empty or mixed-product configurations and
 * replaces any earlier entry for the same type. The Version and MinimumSoftwareVersion properties
 * throw until suitable data is loaded, so callers can check Initiated first.
 */
using System.Diagnostics.CodeAnalysis;
using Lorlemex.NpxMap.Common.Assets;

namespace Lorlemex.NpxMap.Common;

using Microsoft.Extensions.Logging;

public class PanelService
{
    private ILogger<PanelService> _logger;
    private const string PanelDataArchiveVariable = "NPX_MAP_PANEL_DATA_ARCHIVE";
    private readonly Dictionary<ProductType, ProductConfiguration> _products;

    /// <summary>
    /// Creates a new instance of <see cref="PanelService"/> without loading any data.
    /// </summary>
    public PanelService(ILogger<PanelService> logger)
    {
        _logger = logger;
        _products = new Dictionary<ProductType, ProductConfiguration>();
    }

    /// <summary>
    /// Single throws when nothing is loaded, or when loaded products carry different versions, such
    /// as one at 1.2 and another at 1.3.
    /// </summary>
    public Version Version => _products.Select(x => x.Value.Version).Distinct().Single();
    /// <summary>
    /// Only the Explore3072 entry is read, and the indexer throws KeyNotFoundException when that
    /// product isn't loaded, even if others are.
    /// </summary>
    public Version? MinimumSoftwareVersion => _products[ProductType.Explore3072].MinimumVersion;
    public bool Initiated => _products.Count > 0;

    public void VerifyPanelData(FileInfo archiveFile)
    {
        // Reads and validates the whole archive but discards the result, so _products is
        // unchanged.
        FileOperations.ReadPanelDataArchive(archiveFile.FullName);
    }

    public void LoadPanelData(FileInfo? archiveFile = null)
    {
        // An explicit file takes precedence over the environment variable, and the exception is
        // thrown only when neither is available.
        if (archiveFile != null)
        {
            LoadPanelData(archiveFile.FullName);
            _logger.LogInformation("Loaded panel data archive {File}", archiveFile);
            return;
        }

        if (TryReadFromEnvironmentVariable(out var envFile))
        {
            LoadPanelData(envFile);
            _logger.LogInformation("Loaded panel data archive {File} from environment variable", envFile);
            return;
        }

        throw new ExploreException(CommonResources.PanelServiceNoDataProvidedException);
    }

    public void LoadPanelData(ProductType productType, FileInfo? archiveFile = null)
    {
        if (archiveFile != null)
        {
            LoadPanelData(archiveFile.FullName, productType);
            _logger.LogInformation("Loaded product {Product} in panel data archive {File}", productType, archiveFile);
            return;
        }

        if (TryReadFromEnvironmentVariable(out var envFile))
        {
            LoadPanelData(envFile, productType);
            _logger.LogInformation("Loaded product {Product} in panel data archive {File} from environment variable",
                productType, envFile);
            return;
        }

        throw new ExploreException(CommonResources.PanelServiceNoDataProvidedException);
    }

    private bool TryReadFromEnvironmentVariable([NotNullWhen(true)] out string? envFile)
    {
        // If the variable is unset, this returns false. If it is set to a relative path or an
        // empty string, it throws instead of falling through to the no-data exception.
        envFile = Environment.GetEnvironmentVariable(PanelDataArchiveVariable);
        if (envFile == null)
        {
            return false;
        }

        if (!Path.IsPathRooted(envFile))
        {
            throw new ExploreException(string.Format(
                CommonResources.PanelServiceEnvVariableNotAbsPathException, PanelDataArchiveVariable));
        }

        return true;
    }

    public void LoadPanelData(ProductConfiguration configuration)
    {
        ApplyProductConfiguration(configuration);
    }

    public void LoadPanelData(List<Lot> lots)
    {
        // No archive is read here, so there is no ValidatePanelArchive call, and both versions are
        // set to the running software version.
        var version = SoftwareInformation.Current.Version;
        var configuration = new ProductConfiguration
        {
            Version = version,
            MinimumVersion = version,
            Lots = lots.ToDictionary(x => x.DarId, x => x)
        };
        ApplyProductConfiguration(configuration);
    }

    public IEnumerable<ProductType> AvailableProducts()
    {
        return _products.Select(x => x.Key);
    }

    public Dictionary<Panel, List<Lot>> AvailableLots(ProductType productType)
    {
        // Throws KeyNotFoundException for a product type that hasn't been loaded.
        return _products[productType].PanelToLots;
    }

    public IEnumerable<Lot> AvailableLots(ProductType productType, Panel panel)
    {
        return _products[productType].PanelToLots[panel];
    }

    public IEnumerable<Lot> AvailableLots(Panel panel)
    {
        // Returns the lots of the first loaded product whose PanelToLots has the panel, in
        // dictionary enumeration order.
        foreach (var (_, configuration) in _products)
        {
            if (configuration.PanelToLots.TryGetValue(panel, out var lots))
            {
                return lots;
            }
        }

        throw new ExploreException(
            string.Format(CommonResources.PanelServiceNoAssayDataFoundForDarIdException, panel));
    }

    /// <summary>
    /// Searches every loaded product and returns the first lot with this DarId.
    /// </summary>
    public Lot Lot(DarId darId)
    {
        foreach (var (_, configuration) in _products)
        {
            if (configuration.Lots.TryGetValue(darId, out var lot))
            {
                return lot;
            }
        }

        throw new ExploreException(
            string.Format(CommonResources.PanelServiceNoAssayDataFoundForDarIdException, darId));
    }

    private void LoadPanelData(string archiveFile)
    {
        // Configurations are applied one at a time, so if a later one fails, those already applied
        // stay loaded.
        foreach (var configuration in FileOperations.ReadPanelDataArchive(archiveFile))
        {
            ApplyProductConfiguration(configuration);
        }
    }

    private void LoadPanelData(string archiveFile, ProductType productType)
    {
        var configuration = FileOperations.ReadPanelDataArchive(archiveFile, productType);
        ApplyProductConfiguration(configuration);
    }

    private void ApplyProductConfiguration(ProductConfiguration configuration)
    {
        if (configuration.Lots.Count == 0)
        {
            throw new InvalidOperationException(CommonResources.PanelServiceNoLotInConfigException);
        }

        // Skip(1).Any() is true only when two or more distinct product types are present:
        // {Explore3072, Explore3072} passes, but a mix of two types throws.
        if (configuration.Lots.Values.Select(x => x.ProductType).Distinct().Skip(1).Any())
        {
            throw new InvalidOperationException(CommonResources.PanelServiceDifferentProductTypeInConfigException);
        }

        // Stored under configuration.ProductType, replacing any configuration already held for
        // that key.
        _products[configuration.ProductType] = configuration;
    }
}
