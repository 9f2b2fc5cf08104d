/*
 * Reads sequencing reads from gzip-compressed FASTQ files or from standard input and counts how
 * often each known 24-base sequence occurs. Reader tasks push batches of up to 131072 sequence
 * lines into a bounded channel, and one mapper task pulls the batches and increments a counts map
 * from CountsMap.Create. Only keys already in that map are counted. The constructor fixes product,
 * instrument and the correction flags derived from them. Start must finish before
 * WriteCountsFolder, because Start fills DetectedRunUnits and TotalNumReads, which the writer
 * reads.
 */
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.PreProcessing;

public class Fastq
{
    /// <summary>
    /// Read length the 24-cycle path expects. In files from IsIlluminaInstrument instruments, any
    /// other length aborts reading, and a first-batch median equal to it selects MapDarkCycles24.
    /// </summary>
    private const int EXPECTED_READ_LENGTH_ILLUMINA = 24;

    private bool UseStdin { get; }
    private List<FileInfo> FastqFilePaths { get; }
    private SequenceCorrection Corrections { get; }
    private ProductType GivenProduct { get; }
    private List<DetectedRunUnit> DetectedRunUnits { get; }
    /// <summary>
    /// Running count of reads the mapper has taken from the channel, including the first batch; it
    /// feeds progress reports and the run folder writer.
    /// </summary>
    private long TotalNumReads { get; set; }
    private InstrumentType InstrumentType { get; }
    /// <summary>
    /// Lazy so the reference maps are built only when MapHomopolymer first needs them, which
    /// happens only when the UltimaHomopolymer flag is set.
    /// </summary>
    private Lazy<Dictionary<SeqAssayCol, SeqFwdRev>> AssayReferenceMap { get; }
    private Lazy<Dictionary<SeqIndexCol, List<(SeqIndexC3T, IndexSequence)>>> IndexReferenceMap { get; }
    /// <summary>
    /// Optional callback that receives TotalNumReads; null turns progress reporting off.
    /// </summary>
    private Action<long>? UpdateProgress { get; }

    public Fastq(FastqDefinition fastqDefinition, Action<long>? updateProgress)
    {
        bool useStdin = fastqDefinition.InputType == FastqInputType.Stdin;
        var fastqFiles = fastqDefinition.FastqFiles;
        // Stdin and a file list exclude each other. File input with an empty list passes this
        // check.
        if (useStdin && fastqFiles.Count != 0)
        {
            throw new PreProcessingException(
                "Got directive to read FASTQ file(s) from stdin while also receiving a list of FASTQ file paths");
        }

        ProductType prod = fastqDefinition.ProductType;
        InstrumentType inst = fastqDefinition.InstrumentType;
        UseStdin = useStdin;
        FastqFilePaths = fastqFiles;
        // Corrections is computed once here; the lazy maps below read it and GivenProduct only
        // when first evaluated.
        Corrections = GetSequenceCorrection(prod, inst);
        GivenProduct = prod;
        InstrumentType = inst;
        AssayReferenceMap = new Lazy<Dictionary<SeqAssayCol, SeqFwdRev>>(
            () => HomopolymerCorrection.AssayReferenceMap(GivenProduct, Corrections));
        IndexReferenceMap = new Lazy<Dictionary<SeqIndexCol, List<(SeqIndexC3T, IndexSequence)>>>(
            () => HomopolymerCorrection.IndexReferenceMap(GivenProduct, Corrections));
        DetectedRunUnits = new List<DetectedRunUnit>();
        UpdateProgress = updateProgress;
    }

    internal static SequenceCorrection GetSequenceCorrection(ProductType product, InstrumentType instrument)
    {
        // Explore 3072 gets no correction at all, whatever the instrument.
        if (product == ProductType.Explore3072)
        {
            return SequenceCorrection.None;
        }

        // Every other product gets LorlemexShift; Illumina instruments add the TA-to-TC correction
        // and Ultima instruments the homopolymer correction on top.
        var corrections = SequenceCorrection.LorlemexShift;
        // The IsIlluminaInstrument check comes first, so an instrument satisfying both tests gets
        // IlluminaTAtoTC and not UltimaHomopolymer.
        if (instrument.IsIlluminaInstrument())
        {
            corrections |= SequenceCorrection.IlluminaTAtoTC;
        }
        else if (instrument.IsUltimaSupported())
        {
            corrections |= SequenceCorrection.UltimaHomopolymer;
        }

        return corrections;
    }

    /// <summary>
    /// Runs the whole read-and-count pass on stdin or files, then keeps only run units whose
    /// Detected flag is set.
    /// </summary>
    public async Task Start(ILogger logger, CancellationToken cancellationToken)
    {
        Dictionary<ISequence, int> counts;
        if (UseStdin)
        {
            IConsole console = new ConsoleWrapper();
            logger.LogDebug("Starting reading FASTQ file(s) from standard input");
            counts = await StartStdin(logger, console, cancellationToken);
        }
        else
        {
            logger.LogDebug("Starting reading FASTQ file(s)");
            counts = await StartFiles(logger, cancellationToken);
        }

        logger.LogDebug("Total number of reads {TotalNumReads}", TotalNumReads);

        // AddRange appends to the existing list, so each call to Start adds its detected units to
        // those already held.
        DetectedRunUnits.AddRange(RunUnitDetection.DetectRunUnits(logger, GivenProduct, Corrections, counts)
            .Where(d => d.Detected));
    }

    public void WriteCountsFolder(ILogger logger, DirectoryInfo output, RunMetadataDto runMetadataDto)
    {
        // Uses the state Start left behind; before Start the list is empty and TotalNumReads is 0.
        var runFolder = new InMemoryNgsRunFolder(DetectedRunUnits, runMetadataDto, Corrections, TotalNumReads);
        runFolder.WriteCountsFolder(logger, output);
    }

    internal async Task<Dictionary<ISequence, int>> StartStdin(ILogger logger, IConsole console,
        CancellationToken cancellationToken)
    {
        // The channel holds at most 16 batches, so WriteChannel makes the reader wait whenever the
        // mapper falls behind, limiting reads in flight to about 16 × 131072.
        var bag = System.Threading.Channels.Channel.CreateBounded<List<Read>>(16);
        var readerTask = Task.Run(() => ReadsFromStdin(console, bag, cancellationToken), cancellationToken);
        var mapperTask = Task.Run(() => MapReads(logger, bag, cancellationToken), cancellationToken);

        // The reader completes the channel at EOF, which is what lets the mapper loop end;
        // awaiting the reader first raises its exceptions before the mapper result is taken.
        await readerTask;
        await mapperTask;
        // Result does not block here because the mapper task has already been awaited.
        return mapperTask.Result;
    }

    internal static async Task ReadsFromStdin(IConsole console, System.Threading.Channels.Channel<List<Read>> channel,
        CancellationToken cancellationToken)
    {
        while (true)
        {
            var reads = new List<Read>();
            foreach (var _ in Enumerable.Range(0, 131072))
            {
                // reading and ignoring row 1 and row 3 of the four rows per read
                console.ReadLine();
                // EOF is tested on the sequence line, so a trailing header line with no sequence
                // after it is dropped.
                string? rowNum2 = console.ReadLine();
                if (rowNum2 == null)
                {
                    // Reached stdin EOF: push reads and complete mapping
                    await WriteChannel(reads, channel, cancellationToken);
                    // Completing the writer tells the mapper no more batches follow; without it
                    // the mapper's WaitToReadAsync would keep waiting.
                    channel.Writer.Complete();
                    return;
                }

                reads.Add(new Read(rowNum2));
                console.ReadLine();
                console.ReadLine();
                // Adding read as given without check for length etc.
                // Let mapper decide if and how the read matches
            }

            //reached batch max; push reads and start on a new batch
            await WriteChannel(reads, channel, cancellationToken);
        }
    }

    /// <summary>
    /// Starts one reader task per file, all writing to the same channel, plus one mapper, then
    /// blocks in Task.WaitAny until each task has finished. The channel is completed once every
    /// reader has succeeded, so the mapper can drain it and stop. The returned task is the mapper,
    /// already finished when this method returns.
    /// </summary>
    internal Task<Dictionary<ISequence, int>> StartFiles(ILogger logger, CancellationToken cancellationToken)
    {
        var bag = System.Threading.Channels.Channel.CreateBounded<List<Read>>(16);
        var fileReaderTasks = FastqFilePaths
            .Select(file => DispatchReadsFromFile(logger, bag, file, InstrumentType, cancellationToken)).ToList();
        var mapperTask = Task.Run(() => MapReads(logger, bag, cancellationToken), cancellationToken);

        var tasks = fileReaderTasks.Concat(new[] { mapperTask }).ToList();
        bool completedOk = false;
        while (tasks.Count > 0)
        {
            // Blocks the calling thread. If the token is cancelled, WaitAny throws
            // OperationCanceledException.
            int index = Task.WaitAny(tasks.ToArray(), cancellationToken);
            var task = tasks[index];
            tasks.Remove(task);

            // A faulted task ends the wait at once by throwing; the remaining tasks are not
            // awaited.
            if (task.IsFaulted)
            {
                // To avoid AggregateException; throw the first inner exception
                throw task.Exception!.InnerExceptions[0];
            }

            // Checked after every completion. completedOk ensures TryComplete succeeds only once,
            // even though later iterations still pass the All test.
            if (fileReaderTasks.All(reader => reader.IsCompletedSuccessfully) && !completedOk)
            {
                // All reader tasks are done; close the bag
                completedOk = bag.Writer.TryComplete();
            }
        }

        return mapperTask;
    }

    /// <summary>
    /// Logs the file and runs its reader on the thread pool, so several files are decompressed in
    /// parallel.
    /// </summary>
    internal static Task DispatchReadsFromFile(ILogger logger, System.Threading.Channels.Channel<List<Read>> channel,
        FileInfo filePath, InstrumentType instrumentType, CancellationToken cancellationToken)
    {
        logger.LogInformation("Start reading file {File}", filePath);
        return Task.Run(() => ReadsFromFile(channel, filePath, instrumentType, cancellationToken), cancellationToken);
    }

    internal static async Task ReadsFromFile(System.Threading.Channels.Channel<List<Read>> channel, FileInfo filePath,
        InstrumentType instrumentType,
        CancellationToken cancellationToken)
    {
        // Each file is read as gzip; the using declarations dispose reader, gzip stream and file
        // in reverse order of opening.
        await using var file = File.OpenRead(filePath.FullName);
        await using var unzip = new System.IO.Compression.GZipStream(file, System.IO.Compression.CompressionMode.Decompress);
        using var reader = new StreamReader(unzip);
        // Each pass of this loop emits one batch of up to 131072 reads, until the stream ends or
        // cancellation is requested.
        while (!reader.EndOfStream && !cancellationToken.IsCancellationRequested)
        {
            var reads = new List<Read>();
            // Because the push is in finally, reads gathered before a length error still reach the
            // mapper before the exception propagates.
            try
            {
                foreach (var _ in Enumerable.Range(0, 131072))
                {
                    // reading and ignoring row 1 and row 3 of the four rows per read
                    await reader.ReadLineAsync(cancellationToken);
                    string? rowNum2 = await reader.ReadLineAsync(cancellationToken);
                    // A null sequence line means the file ended after a header or mid-record; the
                    // partial batch is still pushed by the finally block.
                    if (rowNum2 == null)
                    {
                        break;
                    }

                    // For example, a 66-base read in a file from an IsIlluminaInstrument
                    // instrument throws here, and StartFiles rethrows that exception.
                    if (instrumentType.IsIlluminaInstrument() &&
                        rowNum2.Length != EXPECTED_READ_LENGTH_ILLUMINA)
                    {
                        throw new PreProcessingException(
                            $"An error has been detected in the FASTQ input: FASTQ sequences in file {filePath} " +
                            $"contain {rowNum2.Length} bases. When the correct Lorlemex custom recipe has been used for sequencing " +
                            $"on a {instrumentType} instrument, the sequences will always contain {EXPECTED_READ_LENGTH_ILLUMINA} bases");
                    }

                    reads.Add(new Read(rowNum2));
                    await reader.ReadLineAsync(cancellationToken);
                    await reader.ReadLineAsync(cancellationToken);
                    // Not checking for proper file format (quality-line length)
                }
            }
            finally
            {
                // Always push the reads, including empty last "reset-reads"
                await WriteChannel(reads, channel, cancellationToken);
            }
        }
    }

    /// <summary>
    /// Waits for room in the bounded channel. WaitToWriteAsync returns false only once the writer
    /// has been completed.
    /// </summary>
    private static async Task WriteChannel(List<Read> reads, System.Threading.Channels.Channel<List<Read>> channel,
        CancellationToken cancellationToken)
    {
        if (await channel.Writer.WaitToWriteAsync(cancellationToken))
        {
            await channel.Writer.WriteAsync(reads, cancellationToken);
        }
        else
        {
            throw new PreProcessingException(
                "Mapper has closed the channel but reader has more to send");
        }
    }

    /// <summary>
    /// Consumes batches until the channel is completed and drained, or until cancellation is
    /// requested. The median length of the first batch is fixed for the whole run and chooses the
    /// strategy for every later batch. If the first batch taken is empty, the method returns the
    /// unchanged counts at once and reads nothing further.
    /// </summary>
    internal async Task<Dictionary<ISequence, int>> MapReads(ILogger logger,
        System.Threading.Channels.Channel<List<Read>> channel, CancellationToken cancellationToken)
    {
        var counts = CountsMap.Create(GivenProduct, Corrections);

        var reads = await ReadChannel(channel, cancellationToken);
        if (reads == null || reads.Count == 0)
        {
            return counts;
        }

        TotalNumReads += reads.Count;

        int medianLength = MedianLengthReads(reads);
        logger.LogDebug("Median length of reads is {MedianLengthReads}", medianLength);
        long counter = 0L;
        // Keeps looping while there is a batch to map or the writer side is still open.
        while ((reads.Count != 0 || !channel.Reader.Completion.IsCompleted) &&
               !cancellationToken.IsCancellationRequested)
        {
            MapReadsSwitch(counts, reads, medianLength);
            reads = await ReadChannel(channel, cancellationToken);
            // An empty batch ends the loop only once the channel is completed and drained.
            TotalNumReads += reads.Count;
            // counter adds the running total each time, not the batch size. With full 131072-read
            // batches, it reaches 262144, 655360, then 1179648, so the first report fires after
            // the fourth batch with 524288.
            if (UpdateProgress != null)
            {
                counter += TotalNumReads;
                if (counter > 1000000)
                {
                    UpdateProgress(TotalNumReads);
                    counter = 0;
                }
            }
        }

        return counts;
    }

    /// <summary>
    /// Returns an empty list instead of null once the channel is completed and drained; the mapper
    /// relies on that to end its loop.
    /// </summary>
    private static async Task<List<Read>> ReadChannel(System.Threading.Channels.Channel<List<Read>> channel,
        CancellationToken cancellationToken)
    {
        if (await channel.Reader.WaitToReadAsync(cancellationToken))
        {
            return await channel.Reader.ReadAsync(cancellationToken);
        }

        return new List<Read>();
    }

    /// <summary>
    /// Returns the upper median: lengths [20, 24, 24, 66] give readLengths[2] = 24, and an empty
    /// list gives 0.
    /// </summary>
    internal static int MedianLengthReads(List<Read> reads)
    {
        if (reads.Count == 0)
        {
            return 0;
        }

        var readLengths = reads.Select(read => read.Value.Length).ToList();
        readLengths.Sort();
        return readLengths[readLengths.Count / 2];
    }

    /// <summary>
    /// With no homopolymer flag and a median other than 24 or 66, nothing in the batch is counted.
    /// </summary>
    internal void MapReadsSwitch(Dictionary<ISequence, int> counts, List<Read> reads,
        int medianLength)
    {
        if (Corrections.HasFlag(SequenceCorrection.UltimaHomopolymer))
        {
            MapHomopolymer(counts, reads);
        }
        else if (medianLength == EXPECTED_READ_LENGTH_ILLUMINA)
        {
            MapDarkCycles24(counts, reads);
        }
        else if (medianLength == 66)
        {
            MapCycles66(counts, reads);
        }
    }

    /// <summary>
    /// Only reads of exactly 24 bases are considered, and only sequences already present as keys
    /// are incremented; unknown sequences are never added.
    /// </summary>
    internal static void MapDarkCycles24(Dictionary<ISequence, int> counts, List<Read> reads)
    {
        reads.ForEach(read =>
        {
            if (read.Value.Length != EXPECTED_READ_LENGTH_ILLUMINA)
            {
                return;
            }

            var sequence24 = new Sequence24(read);
            if (counts.ContainsKey(sequence24))
            {
                counts[sequence24] += 1;
            }
        });
    }

    internal static void MapCycles66(Dictionary<ISequence, int> counts, List<Read> reads)
    {
        const int FULL_LENGTH = 66;
        reads.ForEach(read =>
        {
            if (read.Value.Length != FULL_LENGTH)
            {
                return;
            }

            // Keeps bases 0–7, 28–35 and 58–65, eight of each, to form 24 bases; the other 42
            // bases are dropped.
            string collapsedRead = read.Value[..8] + read.Value[28..36] + read.Value[58..FULL_LENGTH];
            var sequence24 = new Sequence24(collapsedRead);
            if (counts.ContainsKey(sequence24))
            {
                counts[sequence24] += 1;
            }
        });
    }

    /// <summary>
    /// Reads shorter than 48 bases are skipped. The first read that reaches TransformRead builds
    /// both lazy reference maps.
    /// </summary>
    internal void MapHomopolymer(Dictionary<ISequence, int> counts, List<Read> reads)
    {
        reads.ForEach(read =>
        {
            if (read.Value.Length < 48)
            {
                return;
            }

            var sequence24 = HomopolymerCorrection.TransformRead(read, AssayReferenceMap.Value, IndexReferenceMap.Value);
            if (sequence24.HasValue && counts.ContainsKey(sequence24))
            {
                counts[sequence24.Value] += 1;
            }
        });
    }
}
