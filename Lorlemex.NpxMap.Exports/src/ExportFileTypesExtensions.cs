/*
 * Builds export file names from an export file type, an optional prefix and an optional UTC date
 * stamp.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;

namespace Lorlemex.NpxMap.Exports
{
    public static class ExportFileTypesExtensions
    {
        /// <summary>
        /// Generate a new filename in the style: ExampleFile_2025-07-29.ext
        /// </summary>
        /// <param name="fileType"></param>
        /// <param name="prefix">The desired prefix should not include delimiters of the date</param>
        /// <param name="dateTimeFormat"></param>
        /// <returns></returns>
        public static string ToFileName(
            this ExportFileType fileType,
            string prefix, 
            string dateTimeFormat = "yyyy-MM-dd")
        {
            // Types not listed fall back to 'UNKNOWN' with a .txt extension.
            var (name, format) = fileType switch
            {
                ExportFileType.AnalysisReport => ("Analysis_Report", ".pdf"),
                ExportFileType.Npx => ("NPX", ".parquet"),
                ExportFileType.ExtendedNpx => ("Extended_NPX", ".parquet"),
                ExportFileType.CliDataExport => ("CLI_Data_Export", ".parquet"),
                ExportFileType.CliDataExportInternal => ("Internal_CLI_Data_Export", ".parquet"),
                ExportFileType.NpxCsv => ("NPX", ".csv"),
                ExportFileType.ExtendedNpxCsv => ("Extended_NPX", ".csv"),
                _ => ("UNKNOWN", ".txt")
            };
            // An empty prefix adds no underscore, and a format of zero or one character leaves out
            // the date; for example prefix 'Study' with AnalysisReport and the default format
            // gives 'Study_Analysis_Report_' plus the current UTC date as yyyy-MM-dd, then '.pdf'.
            return (prefix.Length > 0 ? prefix+"_" : "")
                   + name
                   + (dateTimeFormat.Length > 1 ? "_" + DateTime.UtcNow.ToString(dateTimeFormat, CultureInfo.InvariantCulture) : "")
                   + format;
        }
    }
}
