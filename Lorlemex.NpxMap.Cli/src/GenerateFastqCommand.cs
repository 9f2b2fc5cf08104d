/*
 * Builds synthetic FASTQ data from command-line options. For every pairing of an index barcode set
 * with an assay barcode set, it forms a SequenceSet and expands it into read sequences with
 * per-sequence counts according to the chosen mode. The combined list then goes to
 * FastqGenerator.Write. Each mode method walks every index of the set against every assay with PSS
 * and emits one or two sequences per pair, each with a count from Count. The homopolymer mode
 * reuses the 66-cycle output and then randomly doubles or drops characters in the first 58
 * positions.
 */
using System.Text;
using CliFx;
using CliFx.Attributes;
using CliFx.Infrastructure;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.PreProcessing;

namespace Lorlemex.NpxMap.Cli;

[Command("generate fastq", Description = "Generates a FASTQ file for given parameters.")]
public class GenerateFastqCommand : ICommand
{
    [CommandOption("output-file", 'o', IsRequired = true, Description = "File path to write to.")]
    public required FileInfo OutputFile { get; init; }
    
    [CommandOption("product", 'p', IsRequired = true, Description = "Product to generate data for.")]
    public required ProductType Product { get; init; }
    
    [CommandOption("assay-barcode-sets", 'a', IsRequired = true, Description = "List of assay barcode sets to be used to generate data.")]
    public required List<int> AssayBarcodeSets { get; init; }
    
    [CommandOption("index-barcode-sets", 'i', IsRequired = true, Description = "List of index barcode sets to be used to generate data.")]
    public required List<int> IndexBarcodeSets { get; init; }
    
    [CommandOption("mode", 'm', IsRequired = true, Description = "Which mode that should be used to generate data.")]
    public required GenerationMode Mode { get; init; }
    
    /// <summary>
    /// Optional, so when omitted it holds the enum's default value; Count returns 0 for assays of
    /// any size value it does not list.
    /// </summary>
    [CommandOption("fastq-file-size", 's', IsRequired = false, Description = "How large should the resulting FASTQ file be?")]
    public FastqFileSize FastqFileSize { get; init; }
    
    public ValueTask ExecuteAsync(IConsole console)
    {
        // The whole sequence list is built in memory before anything is written; the method
        // finishes synchronously and returns an already completed task.
        var sequences = CreateSequences();

        FastqGenerator.Write(OutputFile, sequences);
        return ValueTask.CompletedTask;
    }
    
    private List<SequenceCount> CreateSequences()
    {
        var seqs = new List<SequenceCount>();
        // Index sets form the outer loop, so index sets 1,2 with assay sets 5,6 give the order
        // (1,5), (1,6), (2,5), (2,6), and sequences are appended in that order.
        foreach (var indexBarcodeSet in IndexBarcodeSets)
        {
            foreach (var assayBarcodeSet in AssayBarcodeSets)
            {
                var sequenceSet =
                    new SequenceSet(Product, new AssayBarcodeSet(assayBarcodeSet), new IndexBarcodeSet(indexBarcodeSet));
                // A mode without a branch here adds nothing for this pairing, leaving the list
                // empty if no branch ever matches.
                if (Mode == GenerationMode.RunUnitDarkCycles24)
                {
                    seqs.AddRange(CreateSequencesRunUnitDarkCycles24(Product, sequenceSet, FastqFileSize));
                }
                else if (Mode == GenerationMode.RunUnitDarkCycles24TTTC)
                {
                    seqs.AddRange(CreateSequencesRunUnitDarkCycles24TATC(Product, sequenceSet, FastqFileSize));
                }
                else if (Mode == GenerationMode.RunUnitCycles66)
                {
                    seqs.AddRange(CreateSequencesRunUnitCycles66(Product, sequenceSet, FastqFileSize));
                }
                else if (Mode == GenerationMode.RunUnitHomopolymerError66)
                {
                    seqs.AddRange(CreateSequencesRunUnitHomopolymerError66(Product, sequenceSet, FastqFileSize));
                }
            }
        }

        return seqs;
    }
    
    private static List<SequenceCount> CreateSequencesRunUnitDarkCycles24(ProductType product, SequenceSet sequenceSet, FastqFileSize size)
    {
        var seqs = new List<SequenceCount>();
        
        foreach (var index in sequenceSet.GetIndices())
        {
            foreach (var assay in sequenceSet.GetAllAssaysWithPss())
            {
                var count = Count(product, assay.AssayType, size);
                // The plain variant is the forward, reverse and index sequences concatenated.
                seqs.Add(new SequenceCount
                {
                    Sequence = assay.ForwardSequence.Value + assay.ReverseSequence.Value + index.IndexSequence.Value,
                    Count = count
                });

                // Explore3072 gets only the plain variant; other products also get one of equal
                // length where the first character of reverse and index is dropped, a G goes
                // between them and an A is appended, so reverse "CTG" and index "AC" become "TG" +
                // "G" + "C" + "A". An empty reverse or index string would make [1..] throw.
                if (product != ProductType.Explore3072)
                {
                    seqs.Add(new SequenceCount
                    {
                        Sequence =
                            $"{assay.ForwardSequence.Value}{assay.ReverseSequence.Value[1..]}G{index.IndexSequence.Value[1..]}A",
                        Count = count
                    });
                }
            }
        }

        return seqs;
    }

    
    private static List<SequenceCount> CreateSequencesRunUnitDarkCycles24TATC(ProductType product, SequenceSet sequenceSet, FastqFileSize size)
    {
        var seqs = new List<SequenceCount>();
        
        foreach (var index in sequenceSet.GetIndices())
        {
            foreach (var assay in sequenceSet.GetAllAssaysWithPss())
            {
                var count = Count(product, assay.AssayType, size);

                // Replace works left to right without overlap, so "TAA" becomes "TCA" and "TATA"
                // becomes "TCTC"; each part is rewritten separately, so a "TA" spanning two parts
                // is left as is.
                var forward = assay.ForwardSequence.Value.Replace("TA", "TC");
                var reverse = assay.ReverseSequence.Value.Replace("TA", "TC");
                var id = index.IndexSequence.Value.Replace("TA", "TC");
                
                seqs.Add(new SequenceCount
                {
                    Sequence = forward + reverse + id,
                    Count = count
                });

                // Unlike the plain 24-cycle mode, this second variant is added for every product,
                // Explore3072 included.
                seqs.Add(new SequenceCount
                {
                    Sequence =
                        $"{forward}{reverse[1..]}G{id[1..]}A",
                    Count = count
                });
            }
        }

        return seqs;
    }
    private static List<SequenceCount> CreateSequencesRunUnitCycles66(ProductType product, SequenceSet sequenceSet, FastqFileSize size)
    {
        var seqs = new List<SequenceCount>();
        
        foreach (var index in sequenceSet.GetIndices())
        {
            foreach (var assay in sequenceSet.GetAllAssaysWithPss())
            {
                var count = Count(product, assay.AssayType, size);

                // The fixed literals between the parts are written as they stand; this first
                // variant places a G between the hybsite and loop sequences.
                seqs.Add(
                    new SequenceCount
                    {
                        Sequence =
                            $"{assay.ForwardSequence.Value}{assay.HybsiteSequence}G{assay.LoopSequence}CATCC{assay.ReverseSequence.Value}GCTTGGAGTCTCTAGTATCAGT{index.IndexSequence}",
                        Count = count
                    });

                // Other products also get a variant without that G and with an A appended, which
                // keeps its length equal to the first.
                if (product != ProductType.Explore3072)
                {
                    seqs.Add(
                        new SequenceCount
                        {
                            Sequence =
                                $"{assay.ForwardSequence.Value}{assay.HybsiteSequence}{assay.LoopSequence}CATCC{assay.ReverseSequence.Value}GCTTGGAGTCTCTAGTATCAGT{index.IndexSequence}A",
                            Count = count
                        });
                }
            }
        }

        return seqs;
    }
    
    private static List<SequenceCount> CreateSequencesRunUnitHomopolymerError66(ProductType product, SequenceSet sequenceSet, FastqFileSize size)
    {
        // An unseeded Random is created on each call, so two runs with the same options give
        // different error patterns.
        var random = new Random();
        var seqs = CreateSequencesRunUnitCycles66(product, sequenceSet, size);

        var errorSeqs = new List<SequenceCount>();
        
        foreach (var seq in seqs)
        {
            var prev = '0';
            var sb = new StringBuilder();
            // Only the first 58 characters are altered and the rest is appended unchanged; a
            // sequence shorter than 58 characters makes this range throw.
            var seqToChange = seq.Sequence[..58];
            foreach (var c in seqToChange)
            {
                // r is uniform over 0..19: 0–4 (25%) writes the character twice, 5–13 (45%) writes
                // it once, and 14–19 (30%) drops it only if it equals the previous input
                // character, so "AAA" can shrink but a run's first character is never removed.
                // Because prev starts as '0', the very first character is always written.
                var r = random.Next(0, 20);
                if (r < 5)
                {
                    sb.Append(c);
                    sb.Append(c);
                }
                else if (r <= 13 || prev != c)
                {
                    sb.Append(c);
                }

                prev = c;
            }

            // Each altered read keeps the count of the sequence it came from.
            errorSeqs.Add(new SequenceCount
            {
                Sequence = $"{sb}{seq.Sequence[58..]}",
                Count = seq.Count
            });
        }

        return errorSeqs;
    }

    /// <summary>
    /// Explore3072 counts are twice those of other products: an Assay at Medium size gives 200
    /// there and 100 elsewhere, and Control and ProductSpecificSequence get 1000 versus 500
    /// whatever the size. Any other assay type yields 0.
    /// </summary>
    private static int Count(ProductType productType, AssayType assayType, FastqFileSize size) => productType switch
    {
        ProductType.Explore3072 => assayType switch
        {
            AssayType.Assay => size switch
            {
                FastqFileSize.Small => 2,
                FastqFileSize.Medium => 200,
                FastqFileSize.Large => 20000,
                _ => 0
            },
            AssayType.Control => 1000,
            AssayType.ProductSpecificSequence => 1000,
            _ => 0
        },
        _ => assayType switch
        {
            AssayType.Assay => size switch
            {
                FastqFileSize.Small => 1,
                FastqFileSize.Medium => 100,
                FastqFileSize.Large => 10000,
                _ => 0
            },
            AssayType.Control => 500,
            AssayType.ProductSpecificSequence => 500,
            _ => 0
        }
    };
}
