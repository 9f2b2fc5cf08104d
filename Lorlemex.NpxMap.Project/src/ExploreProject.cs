/*
 * Holds a project's plate layouts, run units, per-panel Data Analysis Ref IDs, file checksums and
 * run log annotations in one RunData, and guards every change to them with checks that throw
 * ProjectException or a more specific exception. Most changes are also recorded as operations in
 * History. Full run unit data and raw counts stay in two in-memory maps until Save writes them.
 * Otherwise they are read from per-run-unit files under the project path, after the file's SHA-256
 * hash is matched against the stored checksum. Imports and recalculations build RunUnitData from
 * the Lot that the panel service returns for the selected ID. The new data must pass
 * plate/reference ID and duplicate-sample checks before it is stored. Save needs a path, set by a
 * path constructor, Save(string) or Clone.
 */
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using Google.Protobuf;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project.Proto;
using Lorlemex.NpxMap.QC;
using Assay = Lorlemex.NpxMap.Common.Assay;
using PlateLayout = Lorlemex.NpxMap.Common.PlateLayout;
using RunUnit = Lorlemex.NpxMap.QC.RunUnit;
using RunUnitData = Lorlemex.NpxMap.QC.RunUnitData;
using RunUnitMetadata = Lorlemex.NpxMap.Common.RunUnitMetadata;

namespace Lorlemex.NpxMap.Project;

/// <summary>
/// The class holds all data together with the add/remove/update methods for that data.
/// Throws <see cref="ProjectException"/> if a method is not called correctly.
/// </summary>
internal class ExploreProject : IExploreProject
{
    /// <summary>
    /// Default for _projectVersion in projects built in memory; the constructor that takes a stored
    /// projectVersion replaces it, and GetProjectVersion returns whichever applies.
    /// </summary>
    internal static readonly int Version = 4;

    private readonly PanelService _panelService;
    private readonly ILogger _logger;

    /// <summary>
    /// Stays null until a path constructor, Save(string) or Clone sets it; HasBeenAlteredOnDisk,
    /// RunUnitSignature and the disk readers treat null as having nothing on disk.
    /// </summary>
    private string? _filePath;
    /// <summary>
    /// EmptySignature until the first save or a load; once non-empty, Save checks that the project
    /// files exist and Save(string) refuses to change the path.
    /// </summary>
    private IChecksumSignature _projectSignature;
    public ProductType ProductType { get; init; }
    public Guid ProjectId { get; init; }
    public ProjectState ProjectState { get; internal set; }
    public IProjectInformation ProjectInformation { get; init; }
    public IHistory History { get; init; }
    private readonly int _projectVersion = Version;
    /// <summary>
    /// Keys of RunUnitChecksums and CountsFileChecksums also decide which files survive cleanup in
    /// Save, so removing a key marks that file for deletion.
    /// </summary>
    private readonly RunData _data;
    /// <summary>
    /// Cache of full run unit data, filled by imports, recalculations and verified disk reads; Save
    /// rewrites every entry here, not only changed ones.
    /// </summary>
    private readonly ConcurrentDictionary<RunUnitId, RunUnitData> _loadedRunUnits = new();
    /// <summary>
    /// Counts not yet written to disk; Save writes and then clears them, and while an entry exists
    /// FetchCounts and HasCountsData use it instead of the counts file.
    /// </summary>
    private readonly ConcurrentDictionary<RunUnitId, CountsData> _unsavedCounts = new();

    /// <summary>
    /// Builds an empty project with a new id and a History shared with ProjectInformation; no path
    /// is set, so nothing is read from or written to disk yet.
    /// </summary>
    internal ExploreProject(ProductType productType, PanelService panelService, ILogger logger)
    {
        _panelService = panelService;
        _logger = logger;
        _projectSignature = new EmptySignature();
        ProjectId = Guid.NewGuid();
        ProductType = productType;
        _data = new RunData
        {
            SelectedDarIds = new Dictionary<Panel, DarId>(),
            PlateLayouts = new Dictionary<PlateId, PlateLayout>(),
            RunUnits = new Dictionary<RunUnitId, RunUnit>(),
            RunUnitChecksums = new Dictionary<RunUnitId, string>(),
            CountsFileChecksums = new Dictionary<RunUnitId, string>(),
            RunLogAnnotations = new Dictionary<RunUnitId, RunLogAnnotation>()
        };
        History = new History(productType, panelService);
        ProjectInformation = new ProjectInformation(History);
        _loadedRunUnits = new ConcurrentDictionary<RunUnitId, RunUnitData>();
    }

    /// <summary>
    /// Creates the project, data and counts directories immediately, so they exist before the first
    /// Save.
    /// </summary>
    internal ExploreProject(ProductType productType, PanelService panelService, ILogger logger, string filePath)
        : this(productType, panelService, logger)
    {
        _filePath = filePath;
        EnsureDirectoriesCreated();
    }

    /// <summary>
    /// Chaining through the path constructor creates the directories and new
    /// History/ProjectInformation objects, then the stored version, signature and run data replace
    /// the defaults.
    /// </summary>
    internal ExploreProject(ProductType productType, PanelService panelService, ILogger logger, string filePath,
        int projectVersion, IChecksumSignature projectSignature, RunData runData)
        : this(productType, panelService, logger, filePath)
    {
        _projectVersion = projectVersion;
        _projectSignature = projectSignature;
        _data = runData;
    }

    /// <summary>
    /// This constructor sets no file path and creates no directories, so Save(string) must be
    /// called before Save(). The run units' data and counts are kept until that save writes them.
    /// </summary>
    internal ExploreProject(ProductType productType, PanelService panelService, ILogger logger, 
        RunData runData, IProjectInformation projectInformation, IHistory history, ProjectState projectState,
        IEnumerable<RunUnitResult> runUnitResults)
    {
        ProductType = productType;
        _panelService = panelService;
        _logger = logger;
        ProjectId = Guid.NewGuid();
        ProjectInformation = projectInformation;
        History = history;
        ProjectState = projectState;
        _projectSignature = new EmptySignature();
        _data = runData;
        // Each result is cached and its counts marked as unsaved under the run unit id, so Save
        // will write both; a repeated id keeps the last result.
        foreach (var result in runUnitResults)
        {
            _loadedRunUnits[result.RunUnitData.Info.Id] = result.RunUnitData;
            _unsavedCounts[result.RunUnitData.Info.Id] = result.Counts;
        }
    }

    /// <summary>
    /// Built from the current ProjectInformation on every call.
    /// </summary>
    public ProjectMetadataDto Metadata() => new()
    {
        ProjectName = ProjectInformation.ProjectName,
        ProductType = ProductType,
        NormalizationType = ProjectInformation.NormalizationType,
        SampleMatrix = ProjectInformation.SampleMatrix,
        Annotations = ProjectInformation.Annotations
    };

    /// <summary>
    /// Returns false when there is no path or the project has never been saved or loaded; the cast
    /// expects a non-empty signature to be a ChecksumSignature.
    /// </summary>
    public bool HasBeenAlteredOnDisk()
    {
        if (_filePath == null || _projectSignature.IsEmpty())
        {
            return false;
        }
        
        return _filePath.ReadProjectSignature() != (ChecksumSignature)_projectSignature;
    }
    
    /// <summary>
    /// With no run units All returns true, so an empty project never needs recalculation.
    /// </summary>
    public bool NeedsRecalculation() => 
        !RunUnits().All(runUnit => runUnit.IsCalculationUpToDate(_panelService.Version));

    public bool SoftwareNeedsUpdating() => 
        RunUnits().Any(runUnit => runUnit.IsSoftwareQcOutdated());
    
    public bool PanelDataOutdated() => RunUnits().Any(runUnit => runUnit.IsPanelDataOutdated(_panelService.Version));
    
    public string? GetProjectFilePath() => _filePath;
    
    /// <summary>
    /// SelectedDarIds is keyed by Panel, so the result holds at most one ID per panel.
    /// </summary>
    public IEnumerable<DarId> SelectedDarIds() => _data.SelectedDarIds.Select(x => x.Value).ToList();
    
    /// <summary>
    /// Checks the product type, replaces the panel's selection, then recalculates every run unit on
    /// that panel. RecalculateRunUnitInternal reads the selection just set, so SetDarId must come
    /// first. The final ToList forces the recalculations before the single history operation;
    /// without it they would run only when the caller enumerates.
    /// </summary>
    public IEnumerable<RunUnitData> SelectDarId(DarId darId)
    {
        VerifyDarIdInProduct(darId);
        SetDarId(darId);
        var runUnitData = RunUnits()
            .ToList()
            .Where(x => x.Panel.Equals(Lot(darId).Panel))
            .ToList()
            .Select(x => RecalculateRunUnitInternal(x.Id))
            .ToList();
        History.AddOperation(new SelectDarIdOperation(darId));
        return runUnitData;
    }

    /// <summary>
    /// Throws when no import or selection has set an ID for this panel yet.
    /// </summary>
    public DarId GetDarId(Panel type) =>
        _data.SelectedDarIds.TryGetValue(type, out var darId)
            ? darId
            : throw new ProjectException($"Project has no selected Data Analysis Ref ID for panel {type.GetEnumDescription()}");
    
    public IEnumerable<PlateLayout> PlateLayouts() => _data.PlateLayouts.Values;

    public PlateLayout PlateLayout(PlateId plateId) =>
        (_data.PlateLayouts.TryGetValue(plateId, out var plateLayout) ? plateLayout : null) ??
        throw new ProjectException($"Plate layout with id {plateId} was not found");

    /// <summary>
    /// Returns a copy, so callers may replace entries (as recalculation does) while enumerating.
    /// </summary>
    public IEnumerable<RunUnit> RunUnits() => _data.RunUnits.Values.ToList();

    public IEnumerable<RunUnit> RunUnits(DarId darId) => _data.RunUnits.Values.Where(x => x.DarId == darId).ToList();

    public IEnumerable<RunUnit> RunUnits(PlateId plateId) => 
        _data.RunUnits.Values.Where(x => x.PlateId == plateId).ToList();
    
    /// <summary>
    /// Uses the dictionary indexer, so an unknown id throws KeyNotFoundException rather than
    /// ProjectException.
    /// </summary>
    public RunUnit RunUnit(RunUnitId id) => _data.RunUnits[id];

    /// <summary>
    /// Returns null without a path or without a stored checksum; when the data file is missing, the
    /// actual value is the text N/A.
    /// </summary>
    public ChecksumSignatureResult? RunUnitSignature(RunUnitId id)
    {
        if (_filePath == null)
        {
            return null;
        }
        
        var actual = FileExtensions.DataFileExists(id, _filePath)
            ? new FileInfo(FileExtensions.DataFile(id, _filePath)).ComputeSha256Hash()
            : "N/A";

        if (!_data.RunUnitChecksums.TryGetValue(id, out var stored))
        {
            return null;
        }

        return new ChecksumSignatureResult(stored, actual);
    }

    /// <summary>
    /// Uses the cache first, otherwise a checksum-verified disk read, which throws if the file is
    /// missing.
    /// </summary>
    public RunUnitData GetRunUnitData(RunUnitId id)
    {
        VerifyHasRunUnit(id);
        return FetchRunUnit(id);
    }

    /// <summary>
    /// Returns null when the data is neither cached nor on disk; an unknown id or a checksum
    /// mismatch still throws.
    /// </summary>
    public RunUnitData? RunUnitDataOrDefault(RunUnitId id)
    {
        VerifyHasRunUnit(id);
        return GetRunUnitOrDefault(id);
    }
    
    /// <summary>
    /// Lazy: each enumeration may read files from disk and fills the cache.
    /// </summary>
    public IEnumerable<RunUnitData> GetAllRunUnitData() =>
        _data.RunUnits.Values.Select(runUnit => GetRunUnitData(runUnit.Id));

    /// <summary>
    /// Returns without a history entry when already excluded. The new info is written to both the
    /// project map and the full data, which may be loaded from disk here. The annotation must
    /// exist, as it does after an import.
    /// </summary>
    public RunUnit ExcludeRunUnit(RunUnitId id)
    {
        VerifyHasRunUnit(id);
        
        if (!_data.RunUnits[id].Included)
        {
            return _data.RunUnits[id];
        }
        
        _data.RunUnits[id] = _data.RunUnits[id].UpdateInclusionStatus(false);
        FetchRunUnit(id).Info = _data.RunUnits[id];
        _data.RunLogAnnotations[id].IncludeReason = IncludeReason.ApplicationBased;
        
        History.AddOperation(new ExcludeRunUnitOperation(_data.RunUnits[id]));

        return _data.RunUnits[id];
    }
    
    /// <summary>
    /// A run unit is refused when another included run unit shares its plate or sample plate with
    /// the same ID, or when its samples duplicate those of included run units. The annotation
    /// reason is left unchanged.
    /// </summary>
    public RunUnit IncludeRunUnit(RunUnitId id)
    {
        VerifyHasRunUnit(id);
        var runUnit = _data.RunUnits[id];
        
        if (runUnit.Included)
        {
            return runUnit;
        }
        
        if (PlateDarIdCombinationExists(_data.PlateLayouts[runUnit.PlateId], runUnit.DarId, runUnit.Id))
        {
            throw new ProjectException("Cannot include duplicated run unit, Data Analysis Ref ID combinations");
        }

        VerifyRunUnitSamples(runUnit);
            
        _data.RunUnits[id] = _data.RunUnits[id].UpdateInclusionStatus(true);
        FetchRunUnit(id).Info = _data.RunUnits[id];
        
        History.AddOperation(new IncludeRunUnitOperation(_data.RunUnits[id]));
        
        return _data.RunUnits[id];
    }

    /// <summary>
    /// Checks only the plate/ID combination, not duplicate samples, so true does not guarantee that
    /// IncludeRunUnit succeeds.
    /// </summary>
    public bool CanRunUnitBeIncluded(RunUnitId id)
    {
        VerifyHasRunUnit(id);
        var runUnit = _data.RunUnits[id];

        if (runUnit.Included)
        {
            return true;
        }
        
        return !PlateDarIdCombinationExists(_data.PlateLayouts[runUnit.PlateId], runUnit.DarId, runUnit.Id);
    }

    /// <summary>
    /// Rejects a duplicate plate id, and all layouts in one project must agree on
    /// IsLorlemexPlateLayout. The first layout of either kind is accepted.
    /// </summary>
    public void ImportPlateLayout(PlateLayout plateLayout)
    {
        if (_data.PlateLayouts.Values.Any(x => x.PlateId == plateLayout.PlateId))
        {
            throw new ProjectException($"A plate layout with id {plateLayout.PlateId} has already been imported.");
        }

        // Verify plate layouts on project
        if (!plateLayout.IsLorlemexPlateLayout)
        {
            if (_data.PlateLayouts.Values.Any(x => x.IsLorlemexPlateLayout))
            {
                throw new ProjectException("Sample plate, sample source plate, project quote, flowcell id, flowcell side and index plate must be set on plate layouts throughout this project.");
            }
        }
        
        if (plateLayout.IsLorlemexPlateLayout)
        {
            if (_data.PlateLayouts.Values.Any(x => !x.IsLorlemexPlateLayout))
            {
                throw new ProjectException("Sample plate, sample source plate, project quote, flowcell id, flowcell side and index plate cannot be set on plate layouts throughout this project.");
            }
            
            // Verify sample plate/flowcell on project
            foreach (var existingPlateLayout in _data.PlateLayouts.Values)
            {
                // Each existing layout is checked against the new one; the 3072 sample source
                // check applies only to Explore 3072 projects.
                plateLayout.ValidateSamplePlate(existingPlateLayout);
                // The 3072 sample source plate check runs against each existing layout only for
                // Explore 3072 projects.
                if (ProductType == ProductType.Explore3072)
                {
                    plateLayout.ValidateSampleSourcePlate3072(existingPlateLayout);
                }
            }
            
            // Only check sample source plates for Explore HT
            if (ProductType == ProductType.ExploreHT)
            {
                // Runs against existing layouts only, since the new one is added after validation.
                ValidateSampleSourcePlateHT(plateLayout.SampleSourcePlate);
            }
        }
        
        // The earlier plate id check keeps Add from throwing on a duplicate key.
        _data.PlateLayouts.Add(plateLayout.PlateId, plateLayout);
        History.AddOperation(new ImportPlateLayoutOperation(plateLayout));
    }
    
    /// <summary>
    /// Skip(1).Any() means at least two matches. With existing layouts A and B both on plate X, a
    /// third on X is rejected; with only A on X it is accepted. A null plate skips the check.
    /// </summary>
    private void ValidateSampleSourcePlateHT(SampleSourcePlate? sampleSourcePlate)
    {
        if (sampleSourcePlate != null && _data.PlateLayouts.Values
                .Where(p => p.SampleSourcePlate == sampleSourcePlate)
                .Skip(1)
                .Any())
        {
            throw new PlateLayoutImportException($"Sample source plate {sampleSourcePlate} already exists on two plate layouts in the project.");
        }
    }
    
    /// <summary>
    /// Throws while run units use the plate; an unknown id is ignored and leaves no history entry.
    /// </summary>
    public void DeletePlateLayout(PlateId plateId)
    {
        VerifyPlateLayoutNotInUse(plateId);
        
        if (_data.PlateLayouts.Remove(plateId, out var plateLayout))
        {
            History.AddOperation(new DeletePlateOperation(plateLayout));
        }
    }

    /// <summary>
    /// Steps run in order: the plate must exist, the run unit id must be new, and the ID must fit
    /// the product and not clash with the panel's selection. The new data starts as included;
    /// VerifyRunUnitCombination may then exclude it, and the annotation reason follows the final
    /// state.
    /// </summary>
    public RunUnitData ImportRun(PlateId plateId, DarId darId, RunUnitMetadata runUnitMetadata, CountsData counts)
    {
        VerifyHasPlate(plateId);
        
        VerifyRunUnitNotExists(runUnitMetadata.Id);
        VerifyDarIdAvailable(darId);
        
        SetDarId(darId);
        var plateLayout = _data.PlateLayouts[plateId];
        
        var runUnit = RunUnitData.Create(Lot(darId), plateLayout, counts, runUnitMetadata, true);
        VerifyRunUnitCombination(runUnit, plateLayout, darId);

        UpdateRunUnit(runUnit);
        _unsavedCounts[runUnit.Info.Id] = counts;
        
        AddRunAnnotation(runUnitMetadata.Id, runUnit.Info.Included);

        History.AddOperation(new ImportRunOperation(plateLayout, darId, runUnitMetadata, counts));
        
        _logger.LogDebug("RunUnit with id {Id} was imported", runUnit.Info.Id);
        return runUnit;
    }

    /// <summary>
    /// Takes already-built data, so no lot lookup happens here; the lenient check skips duplicate
    /// samples and only the plate/ID combination can exclude the run unit.
    /// </summary>
    public RunUnitData ImportRunUnit(RunUnitResult result)
    {
        var runUnit = result.RunUnitData;
        var plateId = runUnit.Info.PlateId;
        var darId = runUnit.Info.DarId;
        
        VerifyHasPlate(plateId);
        
        VerifyRunUnitNotExists(runUnit.Info.Id);
        VerifyDarIdAvailable(darId);
        
        SetDarId(darId);
        var plateLayout = _data.PlateLayouts[plateId];
        
        VerifyRunUnitCombination(runUnit, plateLayout, darId, true);

        UpdateRunUnit(runUnit);
        _unsavedCounts[runUnit.Info.Id] = result.Counts;
        
        AddRunAnnotation(runUnit.Info.Id, runUnit.Info.Included);

        History.AddOperation(new UnsupportedProjectOperation($"Imported run for run unit {runUnit.Info.Id} with Data Analysis Ref ID {darId} and plate layout {plateLayout.PlateId}"));
        
        return runUnit;
    }

    /// <summary>
    /// A clash with an included run unit on the same plate or sample plate and ID excludes the new
    /// data instead of throwing. Otherwise, outside lenient mode, included data is checked for
    /// duplicate samples and may throw DuplicateSampleException.
    /// </summary>
    private void VerifyRunUnitCombination(RunUnitData runUnit, PlateLayout plateLayout, DarId darId, bool lenient = false)
    {
        if (PlateDarIdCombinationExists(plateLayout, darId, runUnit.Info.Id))
        {
            // Can't determine which run unit in the combination should be included when re-importing a project.
            runUnit.Info = runUnit.Info.UpdateInclusionStatus(false);
        }
        else if (!lenient && runUnit.Info.Included)
        {
            VerifyRunUnitSamples(runUnit.Info);    
        }
    }
    
    /// <summary>
    /// Records the recalculation in History; the internal version used by SelectDarId does not.
    /// </summary>
    public RunUnitData RecalculateRunUnit(RunUnitId id)
    {
        var runUnitData = RecalculateRunUnitInternal(id);
        History.AddOperation(new RecalculateRunUnitOperation(runUnitData.Info));
        return runUnitData;
    }

    /// <summary>
    /// Recalculates against another plate layout, which makes the raw counts necessary.
    /// </summary>
    public RunUnitData RecalculateRunUnit(RunUnitId id, PlateId plateId)
    {
        var runUnitData = RecalculateRunUnitInternal(id, plateId);
        History.AddOperation(new RecalculateRunUnitOperation(runUnitData.Info, plateId));
        return runUnitData;
    }
    
    /// <summary>
    /// An unknown id is a no-op. Removing the checksum entries makes the next Save delete the run
    /// unit's data and counts files, which stay on disk until then.
    /// </summary>
    public void DeleteRunUnit(RunUnitId id)
    {
        if (_data.RunUnits.Remove(id, out var runUnit))
        {
            _data.RunUnitChecksums.Remove(id);
            _data.CountsFileChecksums.Remove(id);
            if (_loadedRunUnits.ContainsKey(id))
            {
                _loadedRunUnits.Remove(id, out _);
            }
            _data.RunLogAnnotations.Remove(id);
            History.AddOperation(new DeleteRunUnitOperation(runUnit));
            _logger.LogDebug("RunUnit with Id {Id} was deleted", id);
        }
    }
    
    /// <summary>
    /// Returns a copy, so edits by the caller only take effect through SetRunLogAnnotation.
    /// </summary>
    public RunLogAnnotation GetRunLogAnnotation(RunUnitId id) => 
        _data.RunLogAnnotations[id].Copy();

    /// <summary>
    /// An unknown id throws KeyNotFoundException when the old annotation is read; the given
    /// instance is stored as is, and the old one is kept for History.
    /// </summary>
    public void SetRunLogAnnotation(RunUnitId id, RunLogAnnotation runLogAnnotation)
    {
        var oldRunLogAnnotation = _data.RunLogAnnotations[id];
        
        _data.RunLogAnnotations[id] = runLogAnnotation;
        History.AddOperation(new RunLogAnnotationOperation(id, runLogAnnotation, oldRunLogAnnotation));
    }
    
    /// <summary>
    /// AdvanceInternal decides whether the transition is allowed; History records the requested
    /// state next to the previous one.
    /// </summary>
    public ProjectState AdvanceState(ProjectState newState)
    {
        var oldState = ProjectState;
        ProjectState = ProjectState.AdvanceInternal(newState);
        History.AddOperation(new AdvanceProjectStateOperation(oldState, newState));
        
        return ProjectState;
    }

    public void Save()
    {
        if (_filePath == null)
        {
            throw new ProjectFilePathException();
        }

        // Project files are expected only after the first save or a load, since an empty signature
        // means nothing has been written yet.
        if (!_projectSignature.IsEmpty())
        {
            VerifyProjectFilesExists();
        }
        
        // Outside Draft, any pending operation other than a state transition blocks the save.
        if (ProjectState != ProjectState.Draft && History.HasPendingChanges())
        {
            throw new ProjectException($"Cannot save project in {ProjectState.GetEnumDescription()} state with other operations than exclusively state transitions");
        }
        
        if (HasBeenAlteredOnDisk())
        {
            throw new ProjectException("Could not save project because it has been altered on disk");
        }

        // Pending operations are stored before any file is written.
        History.StoreOperations();

        EnsureDirectoriesCreated();
        // Runs before new files are written, so it removes only files whose run units no longer
        // have checksums; freshly imported run units have no file yet.
        DeleteUnusedRunUnits(_filePath);
         
        // Every cached run unit is rewritten, including those only read, and its new checksum
        // replaces the stored one.
        foreach (var (runUnitId, runUnit) in _loadedRunUnits)
        {
            var checksum = ExploreConverters
                .WriteRunUnit(runUnit, FileExtensions.DataFile(runUnitId, _filePath));
            _data.RunUnitChecksums[runUnitId] = checksum;
        }
        
        foreach (var (runUnitId, counts) in _unsavedCounts)
        {
            var checksum = ExploreConverters
                .WriteCountsFile(counts, FileExtensions.CountsFile(runUnitId, _filePath));
            _data.CountsFileChecksums[runUnitId] = checksum;
        }
        
        // Cleared so later saves read counts from disk instead of rewriting them.
        _unsavedCounts.Clear();

        // WriteProject receives this project after both checksum maps are updated. Its checksum
        // goes to the hash file and becomes the signature that HasBeenAlteredOnDisk compares
        // later.
        var projectChecksum = ExploreConverters.WriteProject(this, FileExtensions.ProjectFile(_filePath));
        File.WriteAllText(FileExtensions.HashFile(_filePath), projectChecksum);
        _projectSignature = new ChecksumSignature(projectChecksum, projectChecksum);
        _logger.LogInformation("Project was saved at {File}", _filePath);
    }

    /// <summary>
    /// Only allowed before the first save or load, so a loaded project can't be redirected to
    /// another path.
    /// </summary>
    public void Save(string filePath)
    {
        if (!_projectSignature.IsEmpty())
        {
            throw new ProjectException("Can not save project to a new path");
        }
        
        _filePath = filePath;
        Save();
    }

    /// <summary>
    /// Needs a current path. Switching to the target path with an empty signature makes Save skip
    /// the file-existence and disk-alteration checks. A non-Draft project moves to Draft through
    /// AdvanceState, so the closing Save is allowed.
    /// </summary>
    public void Clone(string targetPath)
    {
        var oldFilePath = _filePath ?? throw new ProjectFilePathException();
       
        _filePath = targetPath;
        _projectSignature = new EmptySignature();
        EnsureDirectoriesCreated();
        
        ProjectInformation.ProjectName = ProjectInformation.ProjectName.Clone();
        // The "s" format gives a sortable UTC timestamp such as yyyy-MM-ddTHH:mm:ss.
        ProjectInformation.Annotations["clonedAt"] = DateTime.UtcNow.ToString("s");
        if (ProjectState != ProjectState.Draft)
        {
            AdvanceState(ProjectState.Draft);
        }

        // Copy data and counts files, assume everything in the project has been already saved
        foreach (var dataFilePath in Directory.GetFiles(FileExtensions.DataPath(oldFilePath)))
        {
            // File.Copy without overwrite throws if a file of the same name already exists in the
            // target folder.
            File.Copy(dataFilePath, Path.Join(FileExtensions.DataPath(_filePath), Path.GetFileName(dataFilePath)));
        }
        
        foreach (var countsFilePath in Directory.GetFiles(FileExtensions.CountsPath(oldFilePath)))
        {
            File.Copy(countsFilePath, Path.Join(FileExtensions.CountsPath(_filePath), Path.GetFileName(countsFilePath)));
        }

        // Save keeps the copied files because their checksums remain in the run data, then
        // rewrites cached run units and writes the new project and hash files.
        Save();
    }

    public void VerifyNoOverlappingPlates()
    {
        // With validateExisting set and an empty map, the helper gathers datapoints from every
        // included run unit and returns the plates of any sample/ID pair found on more than one
        // plate.
        var doubletDatapoints = VerifyRunUnitSamples(new Dictionary<Datapoint, HashSet<PlateId>>(), null, true);
            
        if (doubletDatapoints.Any())
        {
            throw new DuplicateSampleException(doubletDatapoints);
        }
    }

    /// <summary>
    /// Loads every run unit, excluded ones included, so this may read each data file from disk.
    /// </summary>
    public RunLogExport ExportRunLog() => new ()
    {
        ProjectId = ProjectId,
        RunUnits = RunUnits()
            .Select(runUnit => FetchRunUnit(runUnit.Id))
            .SelectMany(runUnitData => runUnitData.ToRunLogExport(this))
            .ToList()
    };
    
    public string AsJson(RunUnitId? runUnitId)
    {
        var jsonSettings = new JsonSerializerOptions
        {
            Converters =
            {
                new FloatConverter(8),
                new DoubleConverter()
            }
        };
        // A null id serializes the whole project; otherwise FetchRunUnit runs without
        // VerifyHasRunUnit, so an unknown id throws RunUnitNotFoundException.
        var jsonString = runUnitId != null
            ? JsonSerializer.Serialize(ExploreConverters.ToPersistableRunUnit(FetchRunUnit(runUnitId)), jsonSettings)
            : JsonSerializer.Serialize(ExploreConverters.ToPersistableProject(this), jsonSettings);

        return jsonString;
    }
    
    /// <summary>
    /// True when the counts are already saved with a checksum or are still pending in memory.
    /// </summary>
    public bool HasCountsData(RunUnitId id) => _data.CountsFileChecksums.ContainsKey(id) || _unsavedCounts.ContainsKey(id);
    
    /// <summary>
    /// For each run unit, adds assays times counted wells. If a lot has 10 assays, 3 in category 0
    /// and 4 in category 1, ExcludeCategory2AssaysAndAbove counts 7. A layout with 80 samples, 8
    /// controls and 8 empty wells under ExcludeEmptyWells counts 88, giving 7 × 88 = 616.
    /// </summary>
    public int GetNumberOfDatapoints(DatapointFilter datapointFilter)
    {
        var numberOfDatapoints = 0;
        foreach (var runUnit in RunUnits().Where(r => r.Included || !datapointFilter.HasFlag(DatapointFilter.ExcludeExcludedRunUnits)))
        {
            var numberOfAssays = 0;
            var lot = Lot(runUnit.DarId);
            // When both category flags are set, the category 1 filter wins because it is checked
            // first.
            if (datapointFilter.HasFlag(DatapointFilter.ExcludeCategory1AssaysAndAbove))
            {
                numberOfAssays = lot.AllAssays().Count(a => (int)a.AssayCategory < 1);
            }
            else if (datapointFilter.HasFlag(DatapointFilter.ExcludeCategory2AssaysAndAbove))
            {
                numberOfAssays = lot.AllAssays().Count(a => (int)a.AssayCategory < 2);
            }
            else
            {
                numberOfAssays = lot.AllAssays().Count();
            }
            // Sample and the three control types always count; Empty wells count unless
            // ExcludeEmptyWells is set; other sample types never count.
            var numberOfSamples = _data.PlateLayouts[runUnit.PlateId].Wells
                .Count(w => w.SampleType is SampleType.Sample or SampleType.PlateControl or SampleType.SampleControl or SampleType.NegativeControl ||
                            (!datapointFilter.HasFlag(DatapointFilter.ExcludeEmptyWells) && w.SampleType is SampleType.Empty));
            
            numberOfDatapoints += numberOfAssays * numberOfSamples;
        }
        
        return numberOfDatapoints;
    }

    internal int GetProjectVersion() => _projectVersion;

    internal RunData GetRunData() => _data;
    
    /// <summary>
    /// Overwrites the panel's current selection, so each panel holds one ID at a time.
    /// </summary>
    private void SetDarId(DarId darId)
    {
        var panel = Lot(darId).Panel;
        _data.SelectedDarIds[panel] = darId;
    }

    private RunUnitData FetchRunUnit(RunUnitId id)
    {
        return TryGetCachedRunUnit(id, out var runUnitData)
            ? runUnitData
            : GetRunUnitFromDisk(id);
    }
    
    /// <summary>
    /// Unlike FetchRunUnit, checks that the file exists first and returns null instead of throwing.
    /// </summary>
    private RunUnitData? GetRunUnitOrDefault(RunUnitId id)
    {
        if (TryGetCachedRunUnit(id, out var runUnitData))
        {
            return runUnitData;
        }
        
        return _filePath != null && FileExtensions.DataFileExists(id, _filePath)
            ? GetRunUnitFromDisk(id)
            : null;
    }

    private bool TryGetCachedRunUnit(RunUnitId id, [NotNullWhen(true)] out RunUnitData? runUnit)
    {
        if (_loadedRunUnits.ContainsKey(id))
        {
            runUnit = _loadedRunUnits[id];
            return true;
        }

        runUnit = null;
        return false;
    }

    /// <summary>
    /// The file's hash must match the stored checksum before it is read, and a missing stored
    /// checksum throws KeyNotFoundException. A successful read is cached, so later fetches skip the
    /// disk.
    /// </summary>
    private RunUnitData GetRunUnitFromDisk(RunUnitId id)
    {
        if (_filePath == null || !FileExtensions.DataFileExists(id, _filePath))
        {
            throw new RunUnitNotFoundException(id);
        }
        
        lock (id)
        {
            var actual = new FileInfo(FileExtensions.DataFile(id, _filePath)).ComputeSha256Hash();
            var checksumSignature = new ChecksumSignatureResult(_data.RunUnitChecksums[id], actual);
            if (!checksumSignature.IsValid())
            {
                var plateId = _data.RunUnits[id].PlateId;
                var panel = _data.RunUnits[id].Panel;
                    
                throw new CheckSumValidationException($"Unable to load run unit from disk. " +
                                                      $"Checksum signature for run unit {id} ({plateId}, {panel}) is not valid. " +
                                                      $"Expected: {checksumSignature.Stored}, Actual: {checksumSignature.Actual}");
            }
            
            // The project's current RunUnit entry is passed in with the file path.
            var runUnitData = ExploreConverters.ReadRunUnit(_data.RunUnits[id], FileExtensions.DataFile(id, _filePath));
            _loadedRunUnits[id] = runUnitData;
            
            return runUnitData;
        }
    }

    /// <summary>
    /// The counts must be either saved with a checksum or pending; pending counts win over the
    /// file.
    /// </summary>
    private CountsData FetchCounts(RunUnitId id)
    {
        if (!_data.CountsFileChecksums.ContainsKey(id) && !_unsavedCounts.ContainsKey(id))
        {
            throw new ProjectException($"Original counts file for run unit with id {id} is not present in project");
        }
            
        return TryGetUnsavedCounts(id, out var counts)
            ? counts
            : GetCountsFromDisk(id);
    }

    private bool TryGetUnsavedCounts(RunUnitId id, [NotNullWhen(true)] out CountsData? counts)
    {
        if (_unsavedCounts.ContainsKey(id))
        {
            counts = _unsavedCounts[id];
            return true;
        }

        counts = null;
        return false;
    }
    
    /// <summary>
    /// Counts read from disk are not cached, so each call hashes and reads the file again.
    /// </summary>
    private CountsData GetCountsFromDisk(RunUnitId id)
    {
        if (_filePath == null || !FileExtensions.CountsFileExists(id, _filePath))
        {
            throw new CountsNotFoundException(id);
        }
        
        lock (id)
        {
            var actual = new FileInfo(FileExtensions.CountsFile(id, _filePath)).ComputeSha256Hash();
            var checksumSignature = new ChecksumSignatureResult(_data.CountsFileChecksums[id], actual);
            if (!checksumSignature.IsValid())
            {
                throw new CheckSumValidationException($"Unable to load counts file from disk. " +
                                                      $"Checksum signature for counts file {id} is not valid. " +
                                                      $"Expected: {checksumSignature.Stored}, Actual: {checksumSignature.Actual}");
            }
            
            return ExploreConverters.ReadCountsFile(FileExtensions.CountsFile(id, _filePath));
        }
    }
    
    /// <summary>
    /// Keeps the project's run unit entry and the cached full data in step; the cached data is
    /// written at the next Save.
    /// </summary>
    private void UpdateRunUnit(RunUnitData runUnit)
    {
        var runUnitId = runUnit.Info.Id;
        _data.RunUnits[runUnitId] = runUnit.Info;
        _loadedRunUnits[runUnitId] = runUnit;
    }

    private RunUnitData RecalculateRunUnitInternal(RunUnitId id)
    {
        VerifyHasRunUnit(id);
        return RecalculateRunUnitInternal(id, _data.RunUnits[id].PlateId);
    }

    /// <summary>
    /// The ID comes from the panel's current selection, not from the run unit, so after SelectDarId
    /// the new lot is used. Counts are fetched only when the plate changes; otherwise Create gets
    /// null and works from the existing data. The combination check may then exclude the result or
    /// throw.
    /// </summary>
    private RunUnitData RecalculateRunUnitInternal(RunUnitId id, PlateId plateId)
    {
        VerifyHasRunUnit(id);
        VerifyHasPlate(plateId);
        var plateLayout = _data.PlateLayouts[plateId];
        var darId = _data.SelectedDarIds[_data.RunUnits[id].Panel];
        var runUnit = FetchRunUnit(id);
        var counts = plateId != runUnit.Info.PlateId
            ? FetchCounts(id)
            : null;
        var updatedRunUnit = RunUnitData.Create(runUnit, Lot(darId), plateLayout, counts);
        VerifyRunUnitCombination(updatedRunUnit, plateLayout, darId);
        
        UpdateRunUnit(updatedRunUnit);

        return updatedRunUnit;
    }

    private void DeleteUnusedRunUnits(string filePath)
    {
        CleanupFiles(FileExtensions.DataPath(filePath), _data.RunUnitChecksums);
        CleanupFiles(FileExtensions.CountsPath(filePath), _data.CountsFileChecksums);
    }
    
    /// <summary>
    /// Files named by a GUID are deleted unless that id has a checksum entry; any other file name
    /// is only logged as a warning and kept.
    /// </summary>
    private void CleanupFiles(string path, Dictionary<RunUnitId, string> checksums)
    {
        foreach (var file in Directory.GetFiles(path))
        {
            if (Guid.TryParse(Path.GetFileNameWithoutExtension(file), out var id))
            {
                if (checksums.Keys.Any(x => x == new RunUnitId(id)))
                {
                    continue;
                }
                
                File.Delete(file);
                _logger.LogInformation("Deleted untracked file {File}", file);
            }
            else
            {
                _logger.LogWarning("Unknown file found while performing project cleanup: {File}", file);
            }
        }
    }

    /// <summary>
    /// Dictionary.Add throws if an annotation already exists for the id.
    /// </summary>
    private void AddRunAnnotation(RunUnitId id, bool included)
    {
        _data.RunLogAnnotations.Add(
            id, 
            new RunLogAnnotation
            {
                IncludeReason = included ? IncludeReason.IncludedByDefault : IncludeReason.ApplicationBased
            });
    }

    /// <summary>
    /// CreateDirectory does nothing for directories that already exist.
    /// </summary>
    private void EnsureDirectoriesCreated()
    {
        if (_filePath == null)
        {
            throw new ProjectFilePathException();
        }

        Directory.CreateDirectory(_filePath);
        Directory.CreateDirectory(FileExtensions.DataPath(_filePath));
        Directory.CreateDirectory(FileExtensions.CountsPath(_filePath));
    }
    
    private void VerifyDarIdInProduct(DarId darId)
    {
        var lot = Lot(darId);
        if (lot.ProductType != ProductType)
        {
            throw new ProjectException($"Project product type {ProductType} differs from product type of Data Analysis Ref ID {darId} ({lot.ProductType})");
        }
    }

    /// <summary>
    /// A clash needs a different ID already selected for the panel and still used by a run unit.
    /// With D1 selected and in use, importing D2 on that panel throws; once no run unit uses D1, D2
    /// may replace it.
    /// </summary>
    private void VerifyDarIdAvailable(DarId darId)
    {
        VerifyDarIdInProduct(darId);
        var panel = Lot(darId).Panel;
        
        if (_data.SelectedDarIds.TryGetValue(panel, out var selectedDarId) && 
            _data.SelectedDarIds[panel] != darId && 
            _data.RunUnits.Values.Any(x => x.DarId == selectedDarId))
        {
            throw new ProjectException($"Project already has selected Data Analysis Ref ID {selectedDarId} for panel {panel}");
        }
    }

    private void VerifyHasPlate(PlateId plateId)
    {
        if (!_data.PlateLayouts.Values.Any(plateLayout => plateLayout.PlateId == plateId))
        {
            throw new ProjectException($"Project does not contain plate layout with id {plateId}");
        }
    }
    
    private void VerifyPlateLayoutNotInUse(PlateId plateId)
    {
        if (_data.RunUnits.Values.Any(x => x.PlateId == plateId))
        {
            throw new ProjectException($"Can not delete plate layout with id {plateId} since it has connected run units");
        }
    }
    
    private void VerifyHasRunUnit(RunUnitId id)
    {
        if (!_data.RunUnits.ContainsKey(id))
        {
            throw new ProjectException($"Project does not contain run unit with id {id}");
        }
    }

    private void VerifyRunUnitNotExists(RunUnitId id)
    {
        if (_data.RunUnits.ContainsKey(id))
        {
            throw new ProjectException($"A run unit with id {id} already exists for project");
        }
    }

    /// <summary>
    /// Maps each of the candidate's samples, paired with its ID, to its plate, then lets the helper
    /// add the plates of other included run units. If sample S1 on plate A is also in an included
    /// run unit on plate B with the same ID, the set {A, B} throws; if that run unit is on plate A
    /// too, the set stays {A} and passes.
    /// </summary>
    private void VerifyRunUnitSamples(RunUnit runUnit)
    {
        var datapoints = new Dictionary<Datapoint, HashSet<PlateId>>();
        
        foreach (var sample in runUnit.Samples)
        {
            var datapoint = new Datapoint()
            {
                SampleId = sample.SampleId,
                DarId = runUnit.DarId
            };
            
            if (datapoints.TryGetValue(datapoint, out var plates))
            {
                plates.Add(runUnit.PlateId);
            }
            else
            {
                datapoints.Add(datapoint, new HashSet<PlateId> { runUnit.PlateId });
            }
        }

        var doubletDatapoints = VerifyRunUnitSamples(datapoints, runUnit.Id);
        
        if (doubletDatapoints.Any())
        {
            throw new DuplicateSampleException(doubletDatapoints);
        }
    }
    
    /// <summary>
    /// Other run units contribute only Sample-type samples. Without validateExisting they only
    /// extend datapoints already in the map; with it they add new ones. The result is the union of
    /// plate ids of every datapoint seen on two or more plates.
    /// </summary>
    private HashSet<PlateId> VerifyRunUnitSamples(
        Dictionary<Datapoint, HashSet<PlateId>> datapoints, 
        RunUnitId? runUnitIdToExcludeFromComparison,
        bool validateExisting = false)
    {
        foreach (var runUnit in RunUnits().Where(runUnit => runUnit.Included && runUnit.Id != runUnitIdToExcludeFromComparison))
        {
            var sampleFilter = runUnit.GetSampleFilter(SampleType.Sample);
            foreach (var datapoint in runUnit.GetFilteredSamples(sampleFilter).Select(sample => new Datapoint
                     {
                         SampleId = sample.SampleId, 
                         DarId = runUnit.DarId
                     })
                    )
            {
                if (datapoints.TryGetValue(datapoint, out var plates))
                {
                    plates.Add(runUnit.PlateId);
                }
                else if (validateExisting)
                {
                    datapoints.Add(datapoint, new HashSet<PlateId>
                    {
                        runUnit.PlateId
                    });
                }
            }
        }
        
        return datapoints
            .Where(x => x.Value.Skip(1).Any())
            .SelectMany(x => x.Value.Select(p => p))
            .ToHashSet();
    }

    /// <summary>
    /// Looks for another included run unit with the same ID on the same plate id or the same
    /// non-null sample plate; when the layout's sample plate is null, only the plate id can match.
    /// </summary>
    private bool PlateDarIdCombinationExists(PlateLayout plateLayout, DarId darId, RunUnitId runUnitId) =>
        _data.RunUnits.Values.Where(x => x.Id != runUnitId)
            .Where(x => x.PlateId == plateLayout.PlateId || (x.SamplePlate != null && x.SamplePlate == plateLayout.SamplePlate))
            .Where(x => x.DarId == darId)
            .Any(x => x.Included);

    private void VerifyProjectFilesExists()
    {
        // Both the project file and its hash file must exist.
        if (_filePath != null && 
            (!File.Exists(FileExtensions.ProjectFile(_filePath)) ||
             !File.Exists(FileExtensions.HashFile(_filePath))))
        {
            throw new ProjectException("Project files could not be found");
        }
    }

    private Lot Lot(DarId darId) => _panelService.Lot(darId);
}
