/*
 * Builds one shared, fixed SpotCheckData set for the Reveal panel, made of two Reveal blocks, an
 * empty bimodal assay collection and six spot checks that pair three OIDs with R10001.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

public static class RevealSpotCheckData
{
    public static readonly SpotCheckData Instance = new()
    {
        Blocks =
        [
            new(Panel.Reveal, new("R10001"), Block.Reveal, 1037, 0, 37),
            new(Panel.Reveal, new("R10002"), Block.Reveal, 1037, 0, 37),
        ],
        BimodalAssays = new(),
        SpotChecks =
        [
            new(new("OID50004"), new("R10001"), new UniprotId("P24385")),
            new(new("OID50004"), new("R10001"), new AssayName("CCND1")),
            new(new("OID50013"), new("R10001"), new UniprotId("Q14626")),
            new(new("OID50013"), new("R10001"), new AssayName("IL11RA")),
            new(new("OID50369"), new("R10001"), new UniprotId("Q8TED9")),
            new(new("OID50369"), new("R10001"), new AssayName("AFAP1L1")),
        ],
    };
}
