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
            // Blocks 9 to 12 export as letters, and B13 exports as "1", the same label as B1, so
            // exported labels are not unique per block.
            return block switch
            {
                Block.B1 => "1",
                Block.B2 => "2",
                Block.B3 => "3",
                Block.B4 => "4",
                Block.B5 => "5",
                Block.B6 => "6",
                Block.B7 => "7",
                Block.B8 => "8",
                Block.B9 => "A",
                Block.B10 => "B",
                Block.B11 => "C",
                Block.B12 => "D",
                Block.B13 => "1",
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
                Panel.Neuro => "Explore_HT",
                Panel.Inflammation => "Explore_HT",
                Panel.CvDoneII => "Explore_HT",
                Panel.CvII => "Explore_HT",
                Panel.Onc => "Explore_HT",
                Panel.OncII => "Explore_HT",
                Panel.Cvd3 => "Explore_HT",
                Panel.Cvd2 => "Explore_HT",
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
                AssayType.Sample => "assay",
                AssayType.Amplification => "amp_ctrl",
                AssayType.Incubation => "inc_ctrl",
                AssayType.Extension => "ext_ctrl",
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
            return lot.BimodalAssays.Contains(assayName) ? NormalizationType.Plate : normalizationType;
        }

        /// <summary>
        /// Maps normalization types to their exported labels; anything other than plate or
        /// intensity becomes "Unspecified".
        /// </summary>
        public static string ToExportedName(this NormalizationType normalizationType)
        {
            return normalizationType switch
            {
                NormalizationType.Plate => "Plate control",
                NormalizationType.Intensity => "Intensity",
                _ => "Unspecified",
            };
        }
    }
}
