/*
 * Maps Panel values to a Block, a short display code and a title word. Unlisted panels throw in
 * ToBlock and ToShortName, while Title defaults to "Panel".
 */
namespace Lorlemex.NpxMap.Common
{
    public static class PanelExtensions
    {
        /// <summary>
        /// Only the eight Block panels and Reveal convert. Named panels such as Cardiometabolic
        /// throw ArgumentException.
        /// </summary>
        public static Block ToBlock(this Panel panel) => panel switch
        {
            Panel.Block_1 => Block.Block_1,
            Panel.Block_2 => Block.Block_2,
            Panel.Block_3 => Block.Block_3,
            Panel.Block_4 => Block.Block_4,
            Panel.Block_5 => Block.Block_5,
            Panel.Block_6 => Block.Block_6,
            Panel.Block_7 => Block.Block_7,
            Panel.Block_8 => Block.Block_8,
            Panel.Reveal => Block.Reveal,
            _ => throw new ArgumentException($"Input can't be converted to type Block: {panel}")
        };

        /// <summary>
        /// All eight Block panels share "HT", so the short name cannot be mapped back to a single
        /// panel.
        /// </summary>
        public static string ToShortName(this Panel panel) => panel switch
        {
            Panel.Cardiometabolic => "CAR",
            Panel.Inflammation => "INF",
            Panel.Neurology => "NEU",
            Panel.Oncology => "ONC",
            Panel.Cardiometabolic_II => "CARII",
            Panel.Inflammation_II => "INFII",
            Panel.Neurology_II => "NEUII",
            Panel.Oncology_II => "ONCII",
            Panel.Block_1 => "HT",
            Panel.Block_2 => "HT",
            Panel.Block_3 => "HT",
            Panel.Block_4 => "HT",
            Panel.Block_5 => "HT",
            Panel.Block_6 => "HT",
            Panel.Block_7 => "HT",
            Panel.Block_8 => "HT",
            Panel.Reveal => "Reveal",
            _ => throw new ArgumentException($"Invalid panel: {panel}")
        };

        /// <summary>
        /// Reveal gets "Panel" here, even though ToBlock maps it to Block.Reveal.
        /// </summary>
        public static string Title(this Panel panel)
        {
            return panel switch
            {
                Panel.Block_1 or
                Panel.Block_2 or
                Panel.Block_3 or
                Panel.Block_4 or
                Panel.Block_5 or
                Panel.Block_6 or
                Panel.Block_7 or
                Panel.Block_8 => "Block",
                _ => "Panel",
            };
        }
    }
}
