/*
 * Guards each column buffer built by the Parquet column writers, so a column is written only when
 * its length equals the expected data point count.
 */
using CsvHelper;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;
using ParquetSharp;
using System.Diagnostics.CodeAnalysis;
using System.Formats.Tar;
using System.Runtime.CompilerServices;

namespace Lorlemex.NpxMap.Exports;

public static partial class ParquetWriters
{
    /// <summary>
    /// The compiler fills caller with the calling writer's name, which the exception message then
    /// reports.
    /// </summary>
    public static void EnsureSize<T>(this List<T> data, int numDatapoints, [CallerMemberName] string caller = "") 
    {
        // Both too few and too many values throw.
        if (data.Count != numDatapoints)
            throw new ExploreException($"Column length {data.Count} is not equal to expected column length {numDatapoints} in writer {caller}");
    }
}
