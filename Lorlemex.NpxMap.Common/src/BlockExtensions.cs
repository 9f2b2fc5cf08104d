/*
 * Turns a Block value into its short label: lettered blocks give their letter and numbered blocks
 * give their digit.
 */
using System;

namespace Lorlemex.NpxMap.Common
{
    /// <summary>
    /// Provides the short names of the sample blocks.
    /// </summary>
    public static class BlockExtensions
    {
        public static string ToShortName(this Block block)
        {
            // Reveal also maps to "1", the same label as Block_1. Any value not listed, such as an
            // undefined cast integer, throws ArgumentException.
            return block switch
            {
                Block.A => "A",
                Block.B => "B",
                Block.C => "C",
                Block.D => "D",
                Block.Block_1 => "1",
                Block.Block_2 => "2",
                Block.Block_3 => "3",
                Block.Block_4 => "4",
                Block.Block_5 => "5",
                Block.Block_6 => "6",
                Block.Block_7 => "7",
                Block.Block_8 => "8",
                Block.Reveal => "1",
                _ => throw new ArgumentException($"Invalid block: {block}")
            };
        }
    }
}
