/*
 * Writes a gzip-compressed FASTQ file that repeats each sequence Count times, as a four-line
 * record with a fixed header line and a quality line of '?' characters as long as the sequence.
 */
using System.IO.Compression;

namespace Lorlemex.NpxMap.Cli;

public static class FastqGenerator
{
    public static void Write(FileInfo fileInfo, IEnumerable<SequenceCount> sequences)
    {
        using var fileStream = File.Create(fileInfo.FullName);
        // Using declarations dispose in reverse order, so the writer flushes into the gzip stream
        // before it is finished and the file is closed.
        using var gzipStream = new GZipStream(fileStream, CompressionMode.Compress);
        using var writer = new StreamWriter(gzipStream);
        
        foreach (var sequenceCount in sequences)
            foreach (var read in Enumerable.Range(0, sequenceCount.Count))
            {
                writer.WriteLine("@This file was created by NPX Map FASTQ generator");
                writer.WriteLine(sequenceCount.Sequence);
                writer.WriteLine("+");
                writer.WriteLine(new string('?', sequenceCount.Sequence.Length));
            }
    }
}
