/*
 * Builds a single SpotCheckData object during type initialization and exposes it through one
 * static field, so every reader shares the same instance. One object initializer fills three
 * collections. The first is a list of block rows, each tying a DarId to a Panel and a Block plus
 * three integers. The second is a dictionary from Panel to assay names that is left empty. The
 * third is a short list of spot-check entries, each tying a LorlemexId and a DarId to either an
 * AssayName or a UniprotId. Nothing here reads or checks the data, so the links between the lists
 * rest only on the literal values below.
 */
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project;

namespace Lorlemex.NpxMap.Cli;

/// <summary>
/// Static holder for the fixed reference values that a processed run is compared against. Every
/// number here is an expected result, so a count may change only when the expected output of the
/// processing itself changes, never to make a failing run pass. The data has 112 blocks: eight
/// panels, each pairing one Panel value with one Block value, and each panel holding fourteen
/// DarIds numbered 0001 to 0014 under a panel-specific prefix, so Block_1 uses D1xxxx and Block_8
/// uses D8xxxx. Every entry in SpotChecks names one of these DarIds.
/// </summary>
public static class ExploreHTSpotCheckData
{

    /// <summary>
    /// Assigned once, by the static constructor, before any member of this class is first used.
    /// Readonly fixes only this reference. The List and Dictionary objects it points to are the
    /// ones created below, so every caller that reads Instance sees the same collections and the
    /// same contents.
    /// </summary>
    public static readonly SpotCheckData Instance;
    /// <summary>
    /// The runtime runs this static constructor once, before Instance is first read. If any
    /// constructor call below throws, the type fails to initialize, and that access and every later
    /// access to ExploreHTSpotCheckData throw TypeInitializationException instead of returning
    /// partial data.
    /// </summary>
    static ExploreHTSpotCheckData()
    {
        // Initialize Blocks
        Instance = new SpotCheckData
        {
            Blocks = new List<SpotCheckBlockData>(capacity: 112)
            {
                // Panel 1
                new SpotCheckBlockData(Panel.Block_1, new DarId("D10001"), Block.Block_1, 745, 0, 8),
                new SpotCheckBlockData(Panel.Block_1, new DarId("D10002"), Block.Block_1, 745, 0, 8),
                new SpotCheckBlockData(Panel.Block_1, new DarId("D10003"), Block.Block_1, 745, 0, 8),
                new SpotCheckBlockData(Panel.Block_1, new DarId("D10004"), Block.Block_1, 745, 0, 8),
                new SpotCheckBlockData(Panel.Block_1, new DarId("D10005"), Block.Block_1, 745, 0, 8),
                new SpotCheckBlockData(Panel.Block_1, new DarId("D10006"), Block.Block_1, 745, 0, 8),
                new SpotCheckBlockData(Panel.Block_1, new DarId("D10007"), Block.Block_1, 745, 0, 8),
                new SpotCheckBlockData(Panel.Block_1, new DarId("D10008"), Block.Block_1, 745, 0, 8),
                new SpotCheckBlockData(Panel.Block_1, new DarId("D10009"), Block.Block_1, 745, 0, 8),
                new SpotCheckBlockData(Panel.Block_1, new DarId("D10010"), Block.Block_1, 745, 0, 8),
                new SpotCheckBlockData(Panel.Block_1, new DarId("D10011"), Block.Block_1, 745, 0, 8),
                new SpotCheckBlockData(Panel.Block_1, new DarId("D10012"), Block.Block_1, 745, 0, 8),
                new SpotCheckBlockData(Panel.Block_1, new DarId("D10013"), Block.Block_1, 745, 0, 8),
                new SpotCheckBlockData(Panel.Block_1, new DarId("D10014"), Block.Block_1, 745, 0, 8),
                
                // Panel 2
                new SpotCheckBlockData(Panel.Block_2, new DarId("D20001"), Block.Block_2, 1317, 0, 14),
                new SpotCheckBlockData(Panel.Block_2, new DarId("D20002"), Block.Block_2, 1317, 0, 14),
                new SpotCheckBlockData(Panel.Block_2, new DarId("D20003"), Block.Block_2, 1317, 0, 14),
                new SpotCheckBlockData(Panel.Block_2, new DarId("D20004"), Block.Block_2, 1317, 0, 14),
                new SpotCheckBlockData(Panel.Block_2, new DarId("D20005"), Block.Block_2, 1317, 0, 14),
                new SpotCheckBlockData(Panel.Block_2, new DarId("D20006"), Block.Block_2, 1315, 2, 14),
                new SpotCheckBlockData(Panel.Block_2, new DarId("D20007"), Block.Block_2, 1315, 2, 14),
                new SpotCheckBlockData(Panel.Block_2, new DarId("D20008"), Block.Block_2, 1315, 2, 14),
                new SpotCheckBlockData(Panel.Block_2, new DarId("D20009"), Block.Block_2, 1315, 2, 14),
                new SpotCheckBlockData(Panel.Block_2, new DarId("D20010"), Block.Block_2, 1315, 2, 14),
                new SpotCheckBlockData(Panel.Block_2, new DarId("D20011"), Block.Block_2, 1317, 0, 14),
                new SpotCheckBlockData(Panel.Block_2, new DarId("D20012"), Block.Block_2, 1317, 0, 14),
                new SpotCheckBlockData(Panel.Block_2, new DarId("D20013"), Block.Block_2, 1317, 0, 14),
                new SpotCheckBlockData(Panel.Block_2, new DarId("D20014"), Block.Block_2, 1315, 2, 14),
                
                // Panel 3
                new SpotCheckBlockData(Panel.Block_3, new DarId("D30001"), Block.Block_3, 1205, 0, 29),
                new SpotCheckBlockData(Panel.Block_3, new DarId("D30002"), Block.Block_3, 1205, 0, 29),
                new SpotCheckBlockData(Panel.Block_3, new DarId("D30003"), Block.Block_3, 1205, 0, 29),
                new SpotCheckBlockData(Panel.Block_3, new DarId("D30004"), Block.Block_3, 1205, 0, 29),
                new SpotCheckBlockData(Panel.Block_3, new DarId("D30005"), Block.Block_3, 1205, 0, 29),
                new SpotCheckBlockData(Panel.Block_3, new DarId("D30006"), Block.Block_3, 1198, 7, 29),
                new SpotCheckBlockData(Panel.Block_3, new DarId("D30007"), Block.Block_3, 1198, 7, 29),
                new SpotCheckBlockData(Panel.Block_3, new DarId("D30008"), Block.Block_3, 1198, 7, 29),
                new SpotCheckBlockData(Panel.Block_3, new DarId("D30009"), Block.Block_3, 1198, 7, 29),
                new SpotCheckBlockData(Panel.Block_3, new DarId("D30010"), Block.Block_3, 1198, 7, 29),
                new SpotCheckBlockData(Panel.Block_3, new DarId("D30011"), Block.Block_3, 1205, 0, 29),
                new SpotCheckBlockData(Panel.Block_3, new DarId("D30012"), Block.Block_3, 1205, 0, 29),
                new SpotCheckBlockData(Panel.Block_3, new DarId("D30013"), Block.Block_3, 1205, 0, 29),
                new SpotCheckBlockData(Panel.Block_3, new DarId("D30014"), Block.Block_3, 1198, 7, 29),
                
                // Panel 4
                new SpotCheckBlockData(Panel.Block_4, new DarId("D40001"), Block.Block_4, 1107, 0, 16),
                new SpotCheckBlockData(Panel.Block_4, new DarId("D40002"), Block.Block_4, 1107, 0, 16),
                new SpotCheckBlockData(Panel.Block_4, new DarId("D40003"), Block.Block_4, 1107, 0, 16),
                new SpotCheckBlockData(Panel.Block_4, new DarId("D40004"), Block.Block_4, 1107, 0, 16),
                new SpotCheckBlockData(Panel.Block_4, new DarId("D40005"), Block.Block_4, 1107, 0, 16),
                new SpotCheckBlockData(Panel.Block_4, new DarId("D40006"), Block.Block_4, 1102, 5, 16),
                new SpotCheckBlockData(Panel.Block_4, new DarId("D40007"), Block.Block_4, 1102, 5, 16),
                new SpotCheckBlockData(Panel.Block_4, new DarId("D40008"), Block.Block_4, 1102, 5, 16),
                new SpotCheckBlockData(Panel.Block_4, new DarId("D40009"), Block.Block_4, 1102, 5, 16),
                new SpotCheckBlockData(Panel.Block_4, new DarId("D40010"), Block.Block_4, 1102, 5, 16),
                new SpotCheckBlockData(Panel.Block_4, new DarId("D40011"), Block.Block_4, 1107, 0, 16),
                new SpotCheckBlockData(Panel.Block_4, new DarId("D40012"), Block.Block_4, 1107, 0, 16),
                new SpotCheckBlockData(Panel.Block_4, new DarId("D40013"), Block.Block_4, 1107, 0, 16),
                new SpotCheckBlockData(Panel.Block_4, new DarId("D40014"), Block.Block_4, 1102, 5, 16),
                
                // Panel 5
                new SpotCheckBlockData(Panel.Block_5, new DarId("D50001"), Block.Block_5, 585, 0, 9),
                new SpotCheckBlockData(Panel.Block_5, new DarId("D50002"), Block.Block_5, 585, 0, 9),
                new SpotCheckBlockData(Panel.Block_5, new DarId("D50003"), Block.Block_5, 585, 0, 9),
                new SpotCheckBlockData(Panel.Block_5, new DarId("D50004"), Block.Block_5, 585, 0, 9),
                new SpotCheckBlockData(Panel.Block_5, new DarId("D50005"), Block.Block_5, 585, 0, 9),
                new SpotCheckBlockData(Panel.Block_5, new DarId("D50006"), Block.Block_5, 584, 1, 9),
                new SpotCheckBlockData(Panel.Block_5, new DarId("D50007"), Block.Block_5, 584, 1, 9),
                new SpotCheckBlockData(Panel.Block_5, new DarId("D50008"), Block.Block_5, 584, 1, 9),
                new SpotCheckBlockData(Panel.Block_5, new DarId("D50009"), Block.Block_5, 584, 1, 9),
                new SpotCheckBlockData(Panel.Block_5, new DarId("D50010"), Block.Block_5, 584, 1, 9),
                new SpotCheckBlockData(Panel.Block_5, new DarId("D50011"), Block.Block_5, 585, 0, 9),
                new SpotCheckBlockData(Panel.Block_5, new DarId("D50012"), Block.Block_5, 585, 0, 9),
                new SpotCheckBlockData(Panel.Block_5, new DarId("D50013"), Block.Block_5, 585, 0, 9),
                new SpotCheckBlockData(Panel.Block_5, new DarId("D50014"), Block.Block_5, 584, 1, 9),
                
                // Panel 6
                new SpotCheckBlockData(Panel.Block_6, new DarId("D60001"), Block.Block_6, 273, 0, 6),
                new SpotCheckBlockData(Panel.Block_6, new DarId("D60002"), Block.Block_6, 273, 0, 6),
                new SpotCheckBlockData(Panel.Block_6, new DarId("D60003"), Block.Block_6, 273, 0, 6),
                new SpotCheckBlockData(Panel.Block_6, new DarId("D60004"), Block.Block_6, 273, 0, 6),
                new SpotCheckBlockData(Panel.Block_6, new DarId("D60005"), Block.Block_6, 273, 0, 6),
                new SpotCheckBlockData(Panel.Block_6, new DarId("D60006"), Block.Block_6, 273, 0, 6),
                new SpotCheckBlockData(Panel.Block_6, new DarId("D60007"), Block.Block_6, 273, 0, 6),
                new SpotCheckBlockData(Panel.Block_6, new DarId("D60008"), Block.Block_6, 273, 0, 6),
                new SpotCheckBlockData(Panel.Block_6, new DarId("D60009"), Block.Block_6, 273, 0, 6),
                new SpotCheckBlockData(Panel.Block_6, new DarId("D60010"), Block.Block_6, 273, 0, 6),
                new SpotCheckBlockData(Panel.Block_6, new DarId("D60011"), Block.Block_6, 273, 0, 6),
                new SpotCheckBlockData(Panel.Block_6, new DarId("D60012"), Block.Block_6, 273, 0, 6),
                new SpotCheckBlockData(Panel.Block_6, new DarId("D60013"), Block.Block_6, 273, 0, 6),
                new SpotCheckBlockData(Panel.Block_6, new DarId("D60014"), Block.Block_6, 273, 0, 6),
                
                // Panel 7
                new SpotCheckBlockData(Panel.Block_7, new DarId("D70001"), Block.Block_7, 137, 0, 0),
                new SpotCheckBlockData(Panel.Block_7, new DarId("D70002"), Block.Block_7, 137, 0, 0),
                new SpotCheckBlockData(Panel.Block_7, new DarId("D70003"), Block.Block_7, 137, 0, 0),
                new SpotCheckBlockData(Panel.Block_7, new DarId("D70004"), Block.Block_7, 137, 0, 0),
                new SpotCheckBlockData(Panel.Block_7, new DarId("D70005"), Block.Block_7, 137, 0, 0),
                new SpotCheckBlockData(Panel.Block_7, new DarId("D70006"), Block.Block_7, 137, 0, 0),
                new SpotCheckBlockData(Panel.Block_7, new DarId("D70007"), Block.Block_7, 137, 0, 0),
                new SpotCheckBlockData(Panel.Block_7, new DarId("D70008"), Block.Block_7, 137, 0, 0),
                new SpotCheckBlockData(Panel.Block_7, new DarId("D70009"), Block.Block_7, 137, 0, 0),
                new SpotCheckBlockData(Panel.Block_7, new DarId("D70010"), Block.Block_7, 137, 0, 0),
                new SpotCheckBlockData(Panel.Block_7, new DarId("D70011"), Block.Block_7, 137, 0, 0),
                new SpotCheckBlockData(Panel.Block_7, new DarId("D70012"), Block.Block_7, 137, 0, 0),
                new SpotCheckBlockData(Panel.Block_7, new DarId("D70013"), Block.Block_7, 137, 0, 0),
                new SpotCheckBlockData(Panel.Block_7, new DarId("D70014"), Block.Block_7, 137, 0, 0),
                
                // Panel 8
                new SpotCheckBlockData(Panel.Block_8, new DarId("D80001"), Block.Block_8, 71, 0, 2),
                new SpotCheckBlockData(Panel.Block_8, new DarId("D80002"), Block.Block_8, 71, 0, 2),
                new SpotCheckBlockData(Panel.Block_8, new DarId("D80003"), Block.Block_8, 71, 0, 2),
                new SpotCheckBlockData(Panel.Block_8, new DarId("D80004"), Block.Block_8, 71, 0, 2),
                new SpotCheckBlockData(Panel.Block_8, new DarId("D80005"), Block.Block_8, 71, 0, 2),
                new SpotCheckBlockData(Panel.Block_8, new DarId("D80006"), Block.Block_8, 71, 0, 2),
                new SpotCheckBlockData(Panel.Block_8, new DarId("D80007"), Block.Block_8, 71, 0, 2),
                new SpotCheckBlockData(Panel.Block_8, new DarId("D80008"), Block.Block_8, 71, 0, 2),
                new SpotCheckBlockData(Panel.Block_8, new DarId("D80009"), Block.Block_8, 71, 0, 2),
                new SpotCheckBlockData(Panel.Block_8, new DarId("D80010"), Block.Block_8, 71, 0, 2),
                new SpotCheckBlockData(Panel.Block_8, new DarId("D80011"), Block.Block_8, 71, 0, 2),
                new SpotCheckBlockData(Panel.Block_8, new DarId("D80012"), Block.Block_8, 71, 0, 2),
                new SpotCheckBlockData(Panel.Block_8, new DarId("D80013"), Block.Block_8, 71, 0, 2),
                new SpotCheckBlockData(Panel.Block_8, new DarId("D80014"), Block.Block_8, 71, 0, 2),
            },
            // Initialize BimodalAssays
            BimodalAssays = new Dictionary<Panel, List<AssayName>>
            {
            },

            // Initialize SpotChecks
            SpotChecks = new List<SpotCheckEntry>(capacity: 11)
            {
                new SpotCheckEntry(new LorlemexId("OID45296"), new DarId("D60001"), new AssayName("WARS1")),
                new SpotCheckEntry(new LorlemexId("OID42282"), new DarId("D30002"), new AssayName("CERT1")),
                new SpotCheckEntry(new LorlemexId("OID44431"), new DarId("D50002"), new AssayName("MARS1")),
                new SpotCheckEntry(new LorlemexId("OID43741"), new DarId("D40003"), new UniprotId("P0DPI2")),
                new SpotCheckEntry(new LorlemexId("OID43741"), new DarId("D40003"), new AssayName("GATD3")),
                new SpotCheckEntry(new LorlemexId("OID43232"), new DarId("D30004"), new UniprotId("Q13114")),
                new SpotCheckEntry(new LorlemexId("OID43232"), new DarId("D30004"), new AssayName("TRAF3")),
                new SpotCheckEntry(new LorlemexId("OID44095"), new DarId("D40004"), new UniprotId("Q8WXW3")),
                new SpotCheckEntry(new LorlemexId("OID44095"), new DarId("D40004"), new AssayName("PIBF1")),
                new SpotCheckEntry(new LorlemexId("OID45440"), new DarId("D80004"), new UniprotId("O75882")),
                new SpotCheckEntry(new LorlemexId("OID45440"), new DarId("D80004"), new AssayName("ATRN")),
            }
        };
    }
}
