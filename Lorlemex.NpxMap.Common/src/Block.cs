namespace Lorlemex.NpxMap.Common;

/// <summary>
/// The block an assay belongs to: the Explore HT blocks 1 to 8, the Explore 3072 blocks A to D
/// and the Reveal block.
/// </summary>
public enum Block
{
    Block_1,
    Block_2,
    Block_3,
    Block_4,
    Block_5,
    Block_6,
    Block_7,
    Block_8,
    A,
    B,
    C,
    D,
    Reveal,
}
