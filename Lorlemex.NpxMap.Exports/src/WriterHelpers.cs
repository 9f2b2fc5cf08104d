using System;
using System.Linq;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Exports;

    /// <summary>
    /// Maps the three QC results to the single sample status string written in the export.
    /// </summary>
    internal static class WriterHelpers
    {
        public const string EXCLUDED = "EXCLUDED";
        
        // For legacy reasons NPX.csv/parquet file sample status column is a little different from what we normally use - these are the differences
        // 1. Excluded instead of OUT
        internal static string GetSampleQC(SampleBlockQcWarn sampleBlockQcWarn, SampleBlockQcFail sampleBlockQcFail, BlockQCStatus blockQCFail) =>
            (sampleBlockQcWarn, sampleBlockQcFail, blockQCFail) switch
            {
                // It's fine to write NA as this will just be a converter -> Explore conversion concern
                (SampleBlockQcWarn.NA, SampleBlockQcFail.NA, BlockQCStatus.NA) => "NA",
                (<= SampleBlockQcWarn.PASS, SampleBlockQcFail.PASS, BlockQCStatus.PASS) => "PASS",
                (> SampleBlockQcWarn.PASS, SampleBlockQcFail.PASS, BlockQCStatus.PASS) => "WARN", 
                (_, > SampleBlockQcFail.PASS, _) or (_, _, > BlockQCStatus.PASS) => "FAIL", 
                (var warn, var fail, var block) => throw new ArgumentException($"Unexpected input {nameof(SampleBlockQcWarn)} {warn}, {nameof(SampleBlockQcFail)} {fail}, {nameof(BlockQCStatus)} {block}"), 
            };


    }
