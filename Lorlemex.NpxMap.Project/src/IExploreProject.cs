using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Project;

/// <summary>
/// Project operations keyed by RunUnitId for run units and PlateId for plate layouts, covering
/// import, recalculation, annotations and persistence.
/// </summary>
public interface IExploreProject
{
    Guid ProjectId { get; }

    ProductType ProductType { get; }

    ProjectState ProjectState { get; }

    IProjectInformation ProjectInformation { get; }

    IHistory History { get; }

    ProjectMetadataDto Metadata();

    bool HasBeenAlteredOnDisk();
    
    bool NeedsRecalculation();

    bool SoftwareNeedsUpdating();

    string GetProjectFilePath();

    IEnumerable<DarId> SelectedDarIds();

    IEnumerable<RunUnitData> SelectDarId(DarId darId);

    DarId GetDarId(Panel type);

    IEnumerable<PlateLayout> PlateLayouts();

    PlateLayout PlateLayout(PlateId plateId);

    IEnumerable<RunUnit> RunUnits();

    IEnumerable<RunUnit> RunUnits(DarId darId);

    IEnumerable<RunUnit> RunUnits(PlateId plateId);

    RunUnit RunUnit(RunUnitId id);

    /// <summary>
    /// return the signature for this run unit.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    /// <exception cref="NpxException"></exception>
    ChecksumSignatureResult RunUnitSignature(RunUnitId id);

    RunUnitData GetRunUnitData(RunUnitId id);
    
    RunUnitData RunUnitDataOrDefault(RunUnitId id);

    IEnumerable<RunUnitData> GetAllRunUnitData();

    /// <summary>
    /// Returns the run unit after the change, so callers can use the returned value instead of
    /// querying again.
    /// </summary>
    RunUnit ExcludeRunUnit(RunUnitId id);

    RunUnit IncludeRunUnit(RunUnitId id);
    
    bool CanRunUnitBeIncluded(RunUnitId id);


    void ImportPlateLayout(PlateLayout plateLayout);

    void DeletePlateLayout(PlateId plateId);

    RunUnitData ImportRun(PlateId plateId, DarId darId, RunUnitMetadata runUnitMetadata, CountsData counts);

    RunUnitData ImportRunUnit(RunUnitResult result);

    RunUnitData RecalculateRunUnit(RunUnitId id);

    /// <summary>
    /// Will reassign a run unit to a new plate.
    /// As a result, you will get new sample ids and the runlog annotations will be cleared.
    /// </summary>
    /// <param name="id">The RunUnit to change plates on</param>
    /// <param name="plateId">The PlateId of the new plate (must be in the same project)</param>
    /// <returns>The new RunUnitData (BREAKING CHANGE)</returns>
    /// <exception cref="InvalidOperationException">The new plate is not in this project</exception>
    /// <exception cref="InvalidOperationException">The new plate is not of the same size (# of samples) as the old plate</exception>
    /// <exception cref="InvalidOperationException">The new plate is not of the same assay panel</exception>
    RunUnitData RecalculateRunUnit(RunUnitId id, PlateId plateId);

    void DeleteRunUnit(RunUnitId id);

    RunLogAnnotation GetRunLogAnnotation(RunUnitId id);

    void SetRunLogAnnotation(RunUnitId id, RunLogAnnotation runLogAnnotation);

    ProjectState AdvanceState(ProjectState newState);

    void Save();

    void Save(string filePath);
    
    /// <summary>
    /// Create a copy of the project on disk. If the copied file is opened, the internal filepath will be changed to
    /// the new file. I.e., it will not change the path of the current project. So if you are currently working on
    /// a project, and do a clone-save, the original project *will not* be changed.
    /// </summary>
    /// <param name="targetPath">Full path to the file to clone to. If a relative path is provided, it will replace the project file name.</param>
    void Clone(string targetPath);
    
    void VerifyNoOverlappingPlates();
    RunLogExport ExportRunLog();

    string AsJson(RunUnitId runUnitId);
    
    bool HasCountsData(RunUnitId runUnitId);
    
    /// <summary>
    /// Accepts any OR-combination of DatapointFilter flags; None passes no exclusion flags.
    /// </summary>
    int GetNumberOfDatapoints(DatapointFilter datapointFilter);
}
