/*
 * Keeps the inputs of one run import (plate layout, data analysis reference id, run unit metadata
 * and counts) as a history operation whose Apply replays them through the project's ImportRun.
 */
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Project;

public class ImportRunOperation : ProjectOperationBase
{
    private readonly PlateLayout _plateLayout;
    private readonly DarId _darId;
    private readonly RunUnitMetadata _runUnitMetadata;
    private readonly CountsData _counts;

    public ImportRunOperation(
        PlateLayout plateLayout, 
        DarId darId,
        RunUnitMetadata runUnitMetadata,
        CountsData counts) : base($"Imported run for run unit {runUnitMetadata.Id} with Data Analysis Ref ID {darId} and plate layout {plateLayout.PlateId}")
    {
        _plateLayout = plateLayout;
        _darId = darId;
        _runUnitMetadata = runUnitMetadata;
        _counts = counts;
    }
    
    public override void Apply(IExploreProject project)
    {
        // ImportRun receives the layout's plate id, not the layout object.
        project.ImportRun(_plateLayout.PlateId, _darId, _runUnitMetadata, _counts);
    }
}
