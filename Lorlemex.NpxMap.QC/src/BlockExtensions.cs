/*
 * Maps each known Block value to a short one-character label and throws for any other value.
 */
using System;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC
{
    public static class BlockExtensions
    {
        public static string ToShortName(this Block block)
        {
            // Labels are not unique, because A1x125 and A1x15 both give "1", so a label cannot be
            // mapped back to one block. Any Block value not listed here throws ArgumentException.
            return block switch
            {
                Block.A1x1 => "A",
                Block.B1x1 => "B",
                Block.C1x1 => "C",
                Block.D1x1 => "D",
                Block.A1x15 => "1",
                Block.B1x15 => "2",
                Block.C1x15 => "3",
                Block.D1x15 => "4",
                Block.E1x15 => "5",
                Block.F1x15 => "6",
                Block.G1x15 => "7",
                Block.H1x15 => "8",
                Block.A1x125 => "1",
                _ => throw new ArgumentException($"Invalid block: {block}")
            };
        }
    }
}
