using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;
using System;
using System.Linq;

namespace Lorlemex.NpxMap.Exports
{
    public static class DataExportExtensions
    {
        /// <summary>
        /// Given the internal block enum value, returns the naming convention as it
        /// appears in numeric format for export to e.g., JSON or NPX file(s).
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        public static string ToExportedName(this Block block)
        {
            // Blocks A to D export as letters, and Reveal exports as "1", the same label as Block_1,
            // so exported labels are not unique per block.
            return block switch
            {
                Block.Block_1 => "1",
                Block.Block_2 => "2",
                Block.Block_3 => "3",
                Block.Block_4 => "4",
                Block.Block_5 => "5",
                Block.Block_6 => "6",
                Block.Block_7 => "7",
                Block.Block_8 => "8",
                Block.A => "A",
                Block.B => "B",
                Block.C => "C",
                Block.D => "D",
                Block.Reveal => "1",
                _ => "NA"
            };
        }

        /// <summary>
        /// Given the internal panel enum value, return it's string
        /// name for exported files
        /// </summary>
        /// <param name="panel"></param>
        /// <returns></returns>
        public static string ToExportedName(this Panel panel)
        {
            // Every listed panel except Reveal collapses to the shared "Explore_HT" label, so the
            // exported name cannot be used to tell these panels apart; unlisted panels fall back
            // to the enum member name.
            return panel switch
            {
                Panel.Block_1 => "Explore_HT",
                Panel.Block_2 => "Explore_HT",
                Panel.Block_3 => "Explore_HT",
                Panel.Block_4 => "Explore_HT",
                Panel.Block_5 => "Explore_HT",
                Panel.Block_6 => "Explore_HT",
                Panel.Block_7 => "Explore_HT",
                Panel.Block_8 => "Explore_HT",
                Panel.Reveal => "Reveal",
                _ => panel.ToString()
            };
        }

        /// <summary>
        /// Given the internal assay type enum value,
        /// return the string name for exported files
        /// </summary>
        /// <param name="assayType"></param>
        /// <returns></returns>
        public static string ToExportedName(this AssayType assayType)
        {
            // Any assay type not listed here exports as "unknown" rather than failing.
            return assayType switch
            {
                AssayType.Assay => "assay",
                AssayType.AmplificationControl => "amp_ctrl",
                AssayType.IncubationControl => "inc_ctrl",
                AssayType.ExtensionControl => "ext_ctrl",
                _ => "unknown"
            };
        }

        /// <summary>
        /// For a set normalization type, if an assay is on a bimodal
        /// list it is overridden to plate control for exports.
        /// </summary>
        /// <param name="normalizationType"></param>
        /// <param name="lot"></param>
        /// <param name="assayName"></param>
        /// <returns></returns>
        public static NormalizationType GetNormalizationTypeForDataPoint(
            this NormalizationType normalizationType,
            Lot lot,
            AssayName assayName)
        {
            // A bimodal assay in the lot always exports as plate normalization, whatever type was
            // requested.
            return lot.BimodalAssays.Contains(assayName) ? NormalizationType.PlateControl : normalizationType;
        }

        /// <summary>
        /// Maps normalization types to their exported labels; anything other than plate or
        /// intensity becomes "Unspecified".
        /// </summary>
        public static string ToExportedName(this NormalizationType normalizationType)
        {
            return normalizationType switch
            {
                NormalizationType.PlateControl => "Plate control",
                NormalizationType.Intensity => "Intensity",
                _ => "Unspecified",
            };
        }
    }
}
