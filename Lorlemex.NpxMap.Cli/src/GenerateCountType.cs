namespace Lorlemex.NpxMap.Cli;

/// <summary>
/// Scenario of the generated counts; Default has no case of its own and gives the flag-driven counts.
/// </summary>
public enum GenerateCountType
{
    Default,
    DataWithAssayWarnings,
    BlockSystematicEffectDiffPrio,
    BlockSystematicEffectSamePrio,
    SystematicEffectRow,
    SingleBlockFail,
    TwoBlockFail,
    LowIncCtrlRatio
}
