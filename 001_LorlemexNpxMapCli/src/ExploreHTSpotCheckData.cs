using Lorlemex.NpxMap.Cli.SchemaModels;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project;

namespace Lorlemex.NpxMap.Cli;

/// <summary>
/// Static holder for the fixed reference values that a processed run is compared against. Every
/// number here is an expected result, so a count may change only when the expected output of the
/// processing itself changes, never to make a failing run pass. The data has 112 blocks: eight
/// panels, each pairing one Panel value with one Block value, and each panel holding fourteen
/// DarIds numbered 0001 to 0014 under a panel-specific prefix, so Panel1 uses D1xxxx and Panel8
/// uses D8xxxx. Every entry in SpotChecks names one of these DarIds.
/// </summary>
public static class ExploreHTSpotCheckData
{

    /// <summary>
    /// Built once by the static constructor and shared by every caller. The field is readonly, but
    /// the lists and dictionary inside stay mutable, so any caller that adds, removes or edits
    /// entries changes the reference for all later checks in the same process. Callers should treat
    /// the contents as read-only.
    /// </summary>
    public static readonly SpotCheckData Instance;
    /// <summary>
    /// All data is built in one object initializer so the field is assigned exactly once, before
    /// the type is first used. An exception thrown while building any entry, for example by a
    /// DarId, AssayName or UniprotId constructor that rejects its text, surfaces as a
    /// TypeInitializationException on first access. After that the type stays unusable for the rest
    /// of the process rather than falling back to partial data.
    /// </summary>
    static ExploreHTSpotCheckData()
    {
        // Initialize Blocks
        Instance = new SpotCheckData
        {
            Blocks = new List<SpotCheckBlockData>(capacity: 112)
            {
                // Panel 1
                new SpotCheckBlockData(panelId: Panel.Panel1, darId: new DarId("D10001"), blockId: Block.Block1, supplierNpxNonDetect: 745, npxFlagCount: 0, iqrOutlierCount: 8),
                new SpotCheckBlockData(panelId: Panel.Panel1, darId: new DarId("D10002"), blockId: Block.Block1, supplierNpxNonDetect: 745, npxFlagCount: 0, iqrOutlierCount: 8),
                new SpotCheckBlockData(panelId: Panel.Panel1, darId: new DarId("D10003"), blockId: Block.Block1, supplierNpxNonDetect: 745, npxFlagCount: 0, iqrOutlierCount: 8),
                new SpotCheckBlockData(panelId: Panel.Panel1, darId: new DarId("D10004"), blockId: Block.Block1, supplierNpxNonDetect: 745, npxFlagCount: 0, iqrOutlierCount: 8),
                new SpotCheckBlockData(panelId: Panel.Panel1, darId: new DarId("D10005"), blockId: Block.Block1, supplierNpxNonDetect: 745, npxFlagCount: 0, iqrOutlierCount: 8),
                new SpotCheckBlockData(panelId: Panel.Panel1, darId: new DarId("D10006"), blockId: Block.Block1, supplierNpxNonDetect: 745, npxFlagCount: 0, iqrOutlierCount: 8),
                new SpotCheckBlockData(panelId: Panel.Panel1, darId: new DarId("D10007"), blockId: Block.Block1, supplierNpxNonDetect: 745, npxFlagCount: 0, iqrOutlierCount: 8),
                new SpotCheckBlockData(panelId: Panel.Panel1, darId: new DarId("D10008"), blockId: Block.Block1, supplierNpxNonDetect: 745, npxFlagCount: 0, iqrOutlierCount: 8),
                new SpotCheckBlockData(panelId: Panel.Panel1, darId: new DarId("D10009"), blockId: Block.Block1, supplierNpxNonDetect: 745, npxFlagCount: 0, iqrOutlierCount: 8),
                new SpotCheckBlockData(panelId: Panel.Panel1, darId: new DarId("D10010"), blockId: Block.Block1, supplierNpxNonDetect: 745, npxFlagCount: 0, iqrOutlierCount: 8),
                new SpotCheckBlockData(panelId: Panel.Panel1, darId: new DarId("D10011"), blockId: Block.Block1, supplierNpxNonDetect: 745, npxFlagCount: 0, iqrOutlierCount: 8),
                new SpotCheckBlockData(panelId: Panel.Panel1, darId: new DarId("D10012"), blockId: Block.Block1, supplierNpxNonDetect: 745, npxFlagCount: 0, iqrOutlierCount: 8),
                new SpotCheckBlockData(panelId: Panel.Panel1, darId: new DarId("D10013"), blockId: Block.Block1, supplierNpxNonDetect: 745, npxFlagCount: 0, iqrOutlierCount: 8),
                new SpotCheckBlockData(panelId: Panel.Panel1, darId: new DarId("D10014"), blockId: Block.Block1, supplierNpxNonDetect: 745, npxFlagCount: 0, iqrOutlierCount: 8),
                
                // Panel 2
                new SpotCheckBlockData(panelId: Panel.Panel2, darId: new DarId("D20001"), blockId: Block.Block2, supplierNpxNonDetect: 1317, npxFlagCount: 0, iqrOutlierCount: 14),
                new SpotCheckBlockData(panelId: Panel.Panel2, darId: new DarId("D20002"), blockId: Block.Block2, supplierNpxNonDetect: 1317, npxFlagCount: 0, iqrOutlierCount: 14),
                new SpotCheckBlockData(panelId: Panel.Panel2, darId: new DarId("D20003"), blockId: Block.Block2, supplierNpxNonDetect: 1317, npxFlagCount: 0, iqrOutlierCount: 14),
                new SpotCheckBlockData(panelId: Panel.Panel2, darId: new DarId("D20004"), blockId: Block.Block2, supplierNpxNonDetect: 1317, npxFlagCount: 0, iqrOutlierCount: 14),
                new SpotCheckBlockData(panelId: Panel.Panel2, darId: new DarId("D20005"), blockId: Block.Block2, supplierNpxNonDetect: 1317, npxFlagCount: 0, iqrOutlierCount: 14),
                new SpotCheckBlockData(panelId: Panel.Panel2, darId: new DarId("D20006"), blockId: Block.Block2, supplierNpxNonDetect: 1315, npxFlagCount: 2, iqrOutlierCount: 14),
                new SpotCheckBlockData(panelId: Panel.Panel2, darId: new DarId("D20007"), blockId: Block.Block2, supplierNpxNonDetect: 1315, npxFlagCount: 2, iqrOutlierCount: 14),
                new SpotCheckBlockData(panelId: Panel.Panel2, darId: new DarId("D20008"), blockId: Block.Block2, supplierNpxNonDetect: 1315, npxFlagCount: 2, iqrOutlierCount: 14),
                new SpotCheckBlockData(panelId: Panel.Panel2, darId: new DarId("D20009"), blockId: Block.Block2, supplierNpxNonDetect: 1315, npxFlagCount: 2, iqrOutlierCount: 14),
                new SpotCheckBlockData(panelId: Panel.Panel2, darId: new DarId("D20010"), blockId: Block.Block2, supplierNpxNonDetect: 1315, npxFlagCount: 2, iqrOutlierCount: 14),
                new SpotCheckBlockData(panelId: Panel.Panel2, darId: new DarId("D20011"), blockId: Block.Block2, supplierNpxNonDetect: 1317, npxFlagCount: 0, iqrOutlierCount: 14),
                new SpotCheckBlockData(panelId: Panel.Panel2, darId: new DarId("D20012"), blockId: Block.Block2, supplierNpxNonDetect: 1317, npxFlagCount: 0, iqrOutlierCount: 14),
                new SpotCheckBlockData(panelId: Panel.Panel2, darId: new DarId("D20013"), blockId: Block.Block2, supplierNpxNonDetect: 1317, npxFlagCount: 0, iqrOutlierCount: 14),
                new SpotCheckBlockData(panelId: Panel.Panel2, darId: new DarId("D20014"), blockId: Block.Block2, supplierNpxNonDetect: 1315, npxFlagCount: 2, iqrOutlierCount: 14),
                
                // Panel 3
                new SpotCheckBlockData(panelId: Panel.Panel3, darId: new DarId("D30001"), blockId: Block.Block3, supplierNpxNonDetect: 1205, npxFlagCount: 0, iqrOutlierCount: 29),
                new SpotCheckBlockData(panelId: Panel.Panel3, darId: new DarId("D30002"), blockId: Block.Block3, supplierNpxNonDetect: 1205, npxFlagCount: 0, iqrOutlierCount: 29),
                new SpotCheckBlockData(panelId: Panel.Panel3, darId: new DarId("D30003"), blockId: Block.Block3, supplierNpxNonDetect: 1205, npxFlagCount: 0, iqrOutlierCount: 29),
                new SpotCheckBlockData(panelId: Panel.Panel3, darId: new DarId("D30004"), blockId: Block.Block3, supplierNpxNonDetect: 1205, npxFlagCount: 0, iqrOutlierCount: 29),
                new SpotCheckBlockData(panelId: Panel.Panel3, darId: new DarId("D30005"), blockId: Block.Block3, supplierNpxNonDetect: 1205, npxFlagCount: 0, iqrOutlierCount: 29),
                new SpotCheckBlockData(panelId: Panel.Panel3, darId: new DarId("D30006"), blockId: Block.Block3, supplierNpxNonDetect: 1198, npxFlagCount: 7, iqrOutlierCount: 29),
                new SpotCheckBlockData(panelId: Panel.Panel3, darId: new DarId("D30007"), blockId: Block.Block3, supplierNpxNonDetect: 1198, npxFlagCount: 7, iqrOutlierCount: 29),
                new SpotCheckBlockData(panelId: Panel.Panel3, darId: new DarId("D30008"), blockId: Block.Block3, supplierNpxNonDetect: 1198, npxFlagCount: 7, iqrOutlierCount: 29),
                new SpotCheckBlockData(panelId: Panel.Panel3, darId: new DarId("D30009"), blockId: Block.Block3, supplierNpxNonDetect: 1198, npxFlagCount: 7, iqrOutlierCount: 29),
                new SpotCheckBlockData(panelId: Panel.Panel3, darId: new DarId("D30010"), blockId: Block.Block3, supplierNpxNonDetect: 1198, npxFlagCount: 7, iqrOutlierCount: 29),
                new SpotCheckBlockData(panelId: Panel.Panel3, darId: new DarId("D30011"), blockId: Block.Block3, supplierNpxNonDetect: 1205, npxFlagCount: 0, iqrOutlierCount: 29),
                new SpotCheckBlockData(panelId: Panel.Panel3, darId: new DarId("D30012"), blockId: Block.Block3, supplierNpxNonDetect: 1205, npxFlagCount: 0, iqrOutlierCount: 29),
                new SpotCheckBlockData(panelId: Panel.Panel3, darId: new DarId("D30013"), blockId: Block.Block3, supplierNpxNonDetect: 1205, npxFlagCount: 0, iqrOutlierCount: 29),
                new SpotCheckBlockData(panelId: Panel.Panel3, darId: new DarId("D30014"), blockId: Block.Block3, supplierNpxNonDetect: 1198, npxFlagCount: 7, iqrOutlierCount: 29),
                
                // Panel 4
                new SpotCheckBlockData(panelId: Panel.Panel4, darId: new DarId("D40001"), blockId: Block.Block4, supplierNpxNonDetect: 1107, npxFlagCount: 0, iqrOutlierCount: 16),
                new SpotCheckBlockData(panelId: Panel.Panel4, darId: new DarId("D40002"), blockId: Block.Block4, supplierNpxNonDetect: 1107, npxFlagCount: 0, iqrOutlierCount: 16),
                new SpotCheckBlockData(panelId: Panel.Panel4, darId: new DarId("D40003"), blockId: Block.Block4, supplierNpxNonDetect: 1107, npxFlagCount: 0, iqrOutlierCount: 16),
                new SpotCheckBlockData(panelId: Panel.Panel4, darId: new DarId("D40004"), blockId: Block.Block4, supplierNpxNonDetect: 1107, npxFlagCount: 0, iqrOutlierCount: 16),
                new SpotCheckBlockData(panelId: Panel.Panel4, darId: new DarId("D40005"), blockId: Block.Block4, supplierNpxNonDetect: 1107, npxFlagCount: 0, iqrOutlierCount: 16),
                new SpotCheckBlockData(panelId: Panel.Panel4, darId: new DarId("D40006"), blockId: Block.Block4, supplierNpxNonDetect: 1102, npxFlagCount: 5, iqrOutlierCount: 16),
                new SpotCheckBlockData(panelId: Panel.Panel4, darId: new DarId("D40007"), blockId: Block.Block4, supplierNpxNonDetect: 1102, npxFlagCount: 5, iqrOutlierCount: 16),
                new SpotCheckBlockData(panelId: Panel.Panel4, darId: new DarId("D40008"), blockId: Block.Block4, supplierNpxNonDetect: 1102, npxFlagCount: 5, iqrOutlierCount: 16),
                new SpotCheckBlockData(panelId: Panel.Panel4, darId: new DarId("D40009"), blockId: Block.Block4, supplierNpxNonDetect: 1102, npxFlagCount: 5, iqrOutlierCount: 16),
                new SpotCheckBlockData(panelId: Panel.Panel4, darId: new DarId("D40010"), blockId: Block.Block4, supplierNpxNonDetect: 1102, npxFlagCount: 5, iqrOutlierCount: 16),
                new SpotCheckBlockData(panelId: Panel.Panel4, darId: new DarId("D40011"), blockId: Block.Block4, supplierNpxNonDetect: 1107, npxFlagCount: 0, iqrOutlierCount: 16),
                new SpotCheckBlockData(panelId: Panel.Panel4, darId: new DarId("D40012"), blockId: Block.Block4, supplierNpxNonDetect: 1107, npxFlagCount: 0, iqrOutlierCount: 16),
                new SpotCheckBlockData(panelId: Panel.Panel4, darId: new DarId("D40013"), blockId: Block.Block4, supplierNpxNonDetect: 1107, npxFlagCount: 0, iqrOutlierCount: 16),
                new SpotCheckBlockData(panelId: Panel.Panel4, darId: new DarId("D40014"), blockId: Block.Block4, supplierNpxNonDetect: 1102, npxFlagCount: 5, iqrOutlierCount: 16),
                
                // Panel 5
                new SpotCheckBlockData(panelId: Panel.Panel5, darId: new DarId("D50001"), blockId: Block.Block5, supplierNpxNonDetect: 585, npxFlagCount: 0, iqrOutlierCount: 9),
                new SpotCheckBlockData(panelId: Panel.Panel5, darId: new DarId("D50002"), blockId: Block.Block5, supplierNpxNonDetect: 585, npxFlagCount: 0, iqrOutlierCount: 9),
                new SpotCheckBlockData(panelId: Panel.Panel5, darId: new DarId("D50003"), blockId: Block.Block5, supplierNpxNonDetect: 585, npxFlagCount: 0, iqrOutlierCount: 9),
                new SpotCheckBlockData(panelId: Panel.Panel5, darId: new DarId("D50004"), blockId: Block.Block5, supplierNpxNonDetect: 585, npxFlagCount: 0, iqrOutlierCount: 9),
                new SpotCheckBlockData(panelId: Panel.Panel5, darId: new DarId("D50005"), blockId: Block.Block5, supplierNpxNonDetect: 585, npxFlagCount: 0, iqrOutlierCount: 9),
                new SpotCheckBlockData(panelId: Panel.Panel5, darId: new DarId("D50006"), blockId: Block.Block5, supplierNpxNonDetect: 584, npxFlagCount: 1, iqrOutlierCount: 9),
                new SpotCheckBlockData(panelId: Panel.Panel5, darId: new DarId("D50007"), blockId: Block.Block5, supplierNpxNonDetect: 584, npxFlagCount: 1, iqrOutlierCount: 9),
                new SpotCheckBlockData(panelId: Panel.Panel5, darId: new DarId("D50008"), blockId: Block.Block5, supplierNpxNonDetect: 584, npxFlagCount: 1, iqrOutlierCount: 9),
                new SpotCheckBlockData(panelId: Panel.Panel5, darId: new DarId("D50009"), blockId: Block.Block5, supplierNpxNonDetect: 584, npxFlagCount: 1, iqrOutlierCount: 9),
                new SpotCheckBlockData(panelId: Panel.Panel5, darId: new DarId("D50010"), blockId: Block.Block5, supplierNpxNonDetect: 584, npxFlagCount: 1, iqrOutlierCount: 9),
                new SpotCheckBlockData(panelId: Panel.Panel5, darId: new DarId("D50011"), blockId: Block.Block5, supplierNpxNonDetect: 585, npxFlagCount: 0, iqrOutlierCount: 9),
                new SpotCheckBlockData(panelId: Panel.Panel5, darId: new DarId("D50012"), blockId: Block.Block5, supplierNpxNonDetect: 585, npxFlagCount: 0, iqrOutlierCount: 9),
                new SpotCheckBlockData(panelId: Panel.Panel5, darId: new DarId("D50013"), blockId: Block.Block5, supplierNpxNonDetect: 585, npxFlagCount: 0, iqrOutlierCount: 9),
                new SpotCheckBlockData(panelId: Panel.Panel5, darId: new DarId("D50014"), blockId: Block.Block5, supplierNpxNonDetect: 584, npxFlagCount: 1, iqrOutlierCount: 9),
                
                // Panel 6
                new SpotCheckBlockData(panelId: Panel.Panel6, darId: new DarId("D60001"), blockId: Block.Block6, supplierNpxNonDetect: 273, npxFlagCount: 0, iqrOutlierCount: 6),
                new SpotCheckBlockData(panelId: Panel.Panel6, darId: new DarId("D60002"), blockId: Block.Block6, supplierNpxNonDetect: 273, npxFlagCount: 0, iqrOutlierCount: 6),
                new SpotCheckBlockData(panelId: Panel.Panel6, darId: new DarId("D60003"), blockId: Block.Block6, supplierNpxNonDetect: 273, npxFlagCount: 0, iqrOutlierCount: 6),
                new SpotCheckBlockData(panelId: Panel.Panel6, darId: new DarId("D60004"), blockId: Block.Block6, supplierNpxNonDetect: 273, npxFlagCount: 0, iqrOutlierCount: 6),
                new SpotCheckBlockData(panelId: Panel.Panel6, darId: new DarId("D60005"), blockId: Block.Block6, supplierNpxNonDetect: 273, npxFlagCount: 0, iqrOutlierCount: 6),
                new SpotCheckBlockData(panelId: Panel.Panel6, darId: new DarId("D60006"), blockId: Block.Block6, supplierNpxNonDetect: 273, npxFlagCount: 0, iqrOutlierCount: 6),
                new SpotCheckBlockData(panelId: Panel.Panel6, darId: new DarId("D60007"), blockId: Block.Block6, supplierNpxNonDetect: 273, npxFlagCount: 0, iqrOutlierCount: 6),
                new SpotCheckBlockData(panelId: Panel.Panel6, darId: new DarId("D60008"), blockId: Block.Block6, supplierNpxNonDetect: 273, npxFlagCount: 0, iqrOutlierCount: 6),
                new SpotCheckBlockData(panelId: Panel.Panel6, darId: new DarId("D60009"), blockId: Block.Block6, supplierNpxNonDetect: 273, npxFlagCount: 0, iqrOutlierCount: 6),
                new SpotCheckBlockData(panelId: Panel.Panel6, darId: new DarId("D60010"), blockId: Block.Block6, supplierNpxNonDetect: 273, npxFlagCount: 0, iqrOutlierCount: 6),
                new SpotCheckBlockData(panelId: Panel.Panel6, darId: new DarId("D60011"), blockId: Block.Block6, supplierNpxNonDetect: 273, npxFlagCount: 0, iqrOutlierCount: 6),
                new SpotCheckBlockData(panelId: Panel.Panel6, darId: new DarId("D60012"), blockId: Block.Block6, supplierNpxNonDetect: 273, npxFlagCount: 0, iqrOutlierCount: 6),
                new SpotCheckBlockData(panelId: Panel.Panel6, darId: new DarId("D60013"), blockId: Block.Block6, supplierNpxNonDetect: 273, npxFlagCount: 0, iqrOutlierCount: 6),
                new SpotCheckBlockData(panelId: Panel.Panel6, darId: new DarId("D60014"), blockId: Block.Block6, supplierNpxNonDetect: 273, npxFlagCount: 0, iqrOutlierCount: 6),
                
                // Panel 7
                new SpotCheckBlockData(panelId: Panel.Panel7, darId: new DarId("D70001"), blockId: Block.Block7, supplierNpxNonDetect: 137, npxFlagCount: 0, iqrOutlierCount: 0),
                new SpotCheckBlockData(panelId: Panel.Panel7, darId: new DarId("D70002"), blockId: Block.Block7, supplierNpxNonDetect: 137, npxFlagCount: 0, iqrOutlierCount: 0),
                new SpotCheckBlockData(panelId: Panel.Panel7, darId: new DarId("D70003"), blockId: Block.Block7, supplierNpxNonDetect: 137, npxFlagCount: 0, iqrOutlierCount: 0),
                new SpotCheckBlockData(panelId: Panel.Panel7, darId: new DarId("D70004"), blockId: Block.Block7, supplierNpxNonDetect: 137, npxFlagCount: 0, iqrOutlierCount: 0),
                new SpotCheckBlockData(panelId: Panel.Panel7, darId: new DarId("D70005"), blockId: Block.Block7, supplierNpxNonDetect: 137, npxFlagCount: 0, iqrOutlierCount: 0),
                new SpotCheckBlockData(panelId: Panel.Panel7, darId: new DarId("D70006"), blockId: Block.Block7, supplierNpxNonDetect: 137, npxFlagCount: 0, iqrOutlierCount: 0),
                new SpotCheckBlockData(panelId: Panel.Panel7, darId: new DarId("D70007"), blockId: Block.Block7, supplierNpxNonDetect: 137, npxFlagCount: 0, iqrOutlierCount: 0),
                new SpotCheckBlockData(panelId: Panel.Panel7, darId: new DarId("D70008"), blockId: Block.Block7, supplierNpxNonDetect: 137, npxFlagCount: 0, iqrOutlierCount: 0),
                new SpotCheckBlockData(panelId: Panel.Panel7, darId: new DarId("D70009"), blockId: Block.Block7, supplierNpxNonDetect: 137, npxFlagCount: 0, iqrOutlierCount: 0),
                new SpotCheckBlockData(panelId: Panel.Panel7, darId: new DarId("D70010"), blockId: Block.Block7, supplierNpxNonDetect: 137, npxFlagCount: 0, iqrOutlierCount: 0),
                new SpotCheckBlockData(panelId: Panel.Panel7, darId: new DarId("D70011"), blockId: Block.Block7, supplierNpxNonDetect: 137, npxFlagCount: 0, iqrOutlierCount: 0),
                new SpotCheckBlockData(panelId: Panel.Panel7, darId: new DarId("D70012"), blockId: Block.Block7, supplierNpxNonDetect: 137, npxFlagCount: 0, iqrOutlierCount: 0),
                new SpotCheckBlockData(panelId: Panel.Panel7, darId: new DarId("D70013"), blockId: Block.Block7, supplierNpxNonDetect: 137, npxFlagCount: 0, iqrOutlierCount: 0),
                new SpotCheckBlockData(panelId: Panel.Panel7, darId: new DarId("D70014"), blockId: Block.Block7, supplierNpxNonDetect: 137, npxFlagCount: 0, iqrOutlierCount: 0),
                
                // Panel 8
                new SpotCheckBlockData(panelId: Panel.Panel8, darId: new DarId("D80001"), blockId: Block.Block8, supplierNpxNonDetect: 71, npxFlagCount: 0, iqrOutlierCount: 2),
                new SpotCheckBlockData(panelId: Panel.Panel8, darId: new DarId("D80002"), blockId: Block.Block8, supplierNpxNonDetect: 71, npxFlagCount: 0, iqrOutlierCount: 2),
                new SpotCheckBlockData(panelId: Panel.Panel8, darId: new DarId("D80003"), blockId: Block.Block8, supplierNpxNonDetect: 71, npxFlagCount: 0, iqrOutlierCount: 2),
                new SpotCheckBlockData(panelId: Panel.Panel8, darId: new DarId("D80004"), blockId: Block.Block8, supplierNpxNonDetect: 71, npxFlagCount: 0, iqrOutlierCount: 2),
                new SpotCheckBlockData(panelId: Panel.Panel8, darId: new DarId("D80005"), blockId: Block.Block8, supplierNpxNonDetect: 71, npxFlagCount: 0, iqrOutlierCount: 2),
                new SpotCheckBlockData(panelId: Panel.Panel8, darId: new DarId("D80006"), blockId: Block.Block8, supplierNpxNonDetect: 71, npxFlagCount: 0, iqrOutlierCount: 2),
                new SpotCheckBlockData(panelId: Panel.Panel8, darId: new DarId("D80007"), blockId: Block.Block8, supplierNpxNonDetect: 71, npxFlagCount: 0, iqrOutlierCount: 2),
                new SpotCheckBlockData(panelId: Panel.Panel8, darId: new DarId("D80008"), blockId: Block.Block8, supplierNpxNonDetect: 71, npxFlagCount: 0, iqrOutlierCount: 2),
                new SpotCheckBlockData(panelId: Panel.Panel8, darId: new DarId("D80009"), blockId: Block.Block8, supplierNpxNonDetect: 71, npxFlagCount: 0, iqrOutlierCount: 2),
                new SpotCheckBlockData(panelId: Panel.Panel8, darId: new DarId("D80010"), blockId: Block.Block8, supplierNpxNonDetect: 71, npxFlagCount: 0, iqrOutlierCount: 2),
                new SpotCheckBlockData(panelId: Panel.Panel8, darId: new DarId("D80011"), blockId: Block.Block8, supplierNpxNonDetect: 71, npxFlagCount: 0, iqrOutlierCount: 2),
                new SpotCheckBlockData(panelId: Panel.Panel8, darId: new DarId("D80012"), blockId: Block.Block8, supplierNpxNonDetect: 71, npxFlagCount: 0, iqrOutlierCount: 2),
                new SpotCheckBlockData(panelId: Panel.Panel8, darId: new DarId("D80013"), blockId: Block.Block8, supplierNpxNonDetect: 71, npxFlagCount: 0, iqrOutlierCount: 2),
                new SpotCheckBlockData(panelId: Panel.Panel8, darId: new DarId("D80014"), blockId: Block.Block8, supplierNpxNonDetect: 71, npxFlagCount: 0, iqrOutlierCount: 2),
            },
            // Initialize BimodalAssays
            BimodalAssays = new Dictionary<Panel, List<AssayName>>
            {
            },

            // Initialize SpotChecks
            SpotChecks = new List<SpotCheckEntry>(capacity: 11)
            {
                new SpotCheckEntry(lorlemexId: new LorlemexId("OID45296"), darId: new DarId("D60001"), uniprotId: new AssayName("WARS1")),
                new SpotCheckEntry(lorlemexId: new LorlemexId("OID42282"), darId: new DarId("D30002"), uniprotId: new AssayName("CERT1")),
                new SpotCheckEntry(lorlemexId: new LorlemexId("OID44431"), darId: new DarId("D50002"), uniprotId: new AssayName("MARS1")),
                new SpotCheckEntry(lorlemexId: new LorlemexId("OID43741"), darId: new DarId("D40003"), uniprotId: new UniprotId("P0DPI2")),
                new SpotCheckEntry(lorlemexId: new LorlemexId("OID43741"), darId: new DarId("D40003"), uniprotId: new AssayName("GATD3")),
                new SpotCheckEntry(lorlemexId: new LorlemexId("OID43232"), darId: new DarId("D30004"), uniprotId: new UniprotId("Q13114")),
                new SpotCheckEntry(lorlemexId: new LorlemexId("OID43232"), darId: new DarId("D30004"), uniprotId: new AssayName("TRAF3")),
                new SpotCheckEntry(lorlemexId: new LorlemexId("OID44095"), darId: new DarId("D40004"), uniprotId: new UniprotId("Q8WXW3")),
                new SpotCheckEntry(lorlemexId: new LorlemexId("OID44095"), darId: new DarId("D40004"), uniprotId: new AssayName("PIBF1")),
                new SpotCheckEntry(lorlemexId: new LorlemexId("OID45440"), darId: new DarId("D80004"), uniprotId: new UniprotId("O75882")),
                new SpotCheckEntry(lorlemexId: new LorlemexId("OID45440"), darId: new DarId("D80004"), uniprotId: new AssayName("ATRN")),
            }
        };
    }
}
