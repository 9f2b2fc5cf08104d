/*
 * Builds lookup maps from a product's assay and index barcodes and uses them to turn one raw read
 * into a Sequence24, allowing one homopolymer length error in the index part. Both maps key every
 * barcode by each collapsed variant the correction flags yield. TransformRead splits the read into
 * collapsed parts and looks up the assay part, then the index part. It confirms the index
 * candidates with CompareIndex against raw bases that follow the assay. Both maps must come from
 * the same product and corrections used for the reads.
 */
using Lorlemex.NpxMap.Common;
using static System.Linq.Enumerable;
using static System.Runtime.InteropServices.CollectionsMarshal;

namespace Lorlemex.NpxMap.PreProcessing;

public static class HomopolymerCorrection
{
    public static Dictionary<SeqAssayCol, SeqFwdRev> AssayReferenceMap(ProductType product,
        SequenceCorrection corrections)
    {
        var referenceMap = new Dictionary<SeqAssayCol, SeqFwdRev>();
        var barcodeLists = product.GetAssayBarcodeSets().Values;
        foreach (var barcodeList in barcodeLists)
        {
            foreach (var barcode in barcodeList.Value)
            {
                var value = new SeqFwdRev(barcode.ForwardSequence, barcode.ReverseSequence);
                var collapsedBarcodes = corrections.CollapsedVariants(barcode);
                foreach (var col in collapsedBarcodes)
                {
                    // Dictionary.Add throws on a duplicate key, so two assay barcodes that share a
                    // collapsed variant make the map build throw.
                    referenceMap.Add(col, value);
                }
            }
        }

        return referenceMap;
    }

    public static Dictionary<SeqIndexCol, List<(SeqIndexC3T, IndexSequence)>> IndexReferenceMap(ProductType product,
        SequenceCorrection corrections)
    {
        var referenceMap = new Dictionary<SeqIndexCol, List<(SeqIndexC3T, IndexSequence)>>();
        var barcodeLists = product.GetIndexBarcodeSets().Values;
        foreach (var barcodeList in barcodeLists)
        {
            foreach (var barcode in barcodeList.Value)
            {
                var value = new SeqIndexC3T(barcode.IndexSequence);
                var collapsedBarcodes = corrections.CollapsedVariants(barcode);
                foreach (var col in collapsedBarcodes)
                {
                    // Index variants may share a key, so each key holds a list of candidates;
                    // TransformRead picks among them with CompareIndex.
                    if (referenceMap.TryGetValue(col, out var barcodeVariants))
                    {
                        barcodeVariants.Add((value, barcode.IndexSequence));
                    }
                    else
                    {
                        referenceMap.Add(col, new List<(SeqIndexC3T, IndexSequence)>(1) { (value, barcode.IndexSequence) });
                    }
                }
            }
        }

        return referenceMap;
    }

    public static Sequence24? TransformRead(Read read, Dictionary<SeqAssayCol, SeqFwdRev> assayRefMap,
        Dictionary<SeqIndexCol, List<(SeqIndexC3T, IndexSequence)>> indexRefMap)
    {
        var collapsedParts = read.SplitToCollapsedParts();
        // With fewer than two parts there is no index part to look up, and the read yields null,
        // so it is not counted.
        if (collapsedParts.Length < 2)
        {
            return null;
        }

        var seqAssay = new SeqAssayCol(collapsedParts[0]);
        if (!assayRefMap.TryGetValue(seqAssay, out var fwdRevPrimers))
        {
            return null;
        }

        var seqIndexCollapsed = new SeqIndexCol(collapsedParts[1]);
        if (!indexRefMap.TryGetValue(seqIndexCollapsed, out var indexMap))
        {
            return null;
        }

        // The raw index starts 18 positions after the collapsed assay length; a 20-character
        // collapsed assay puts it at offset 38.
        int RS1_INDEX_CYCLES = 18;
        int seqIndexStart = seqAssay.Value.Length + RS1_INDEX_CYCLES;

        var seqIndexRead = new SeqIndexRead(read, seqIndexStart);

        // Candidates are tried in list order, and the first one that CompareIndex accepts is
        // returned.
        foreach (var variant in indexMap)
        {
            var (seqIndexC3T, indexSequence) = variant;
            if (CompareIndex(seqIndexC3T, seqIndexRead))
            {
                return new Sequence24(fwdRevPrimers, indexSequence);
            }
        }

        return null;
    }

    /// <summary>
    /// Walks the expected index one character at a time against the raw read and allows at most one
    /// mistake. Either the expected base repeats a homopolymer that the read is one base short of,
    /// so the read position stays put, or the read holds an extra copy of the previous base, so two
    /// read positions are consumed. Any other difference, a second mistake or running out of read
    /// bases fails.
    /// </summary>
    internal static bool CompareIndex(SeqIndexC3T seqIndex3CT, SeqIndexRead seqIndexRead)
    {
        int indexRead = 0;
        char charRead;
        char charPrev = '0';
        var charPrevCorrected = '0';
        int numMistakes = 0;
        foreach (var (c, _) in seqIndex3CT.Value.Select((c, i) => (c, i)))
        {
            if (indexRead >= seqIndexRead.Value.Length)
            {
                return false;
            }

            charRead = seqIndexRead.Value[indexRead];
            if (charRead == c) // match
            {
                charPrev = c;
                charPrevCorrected = c;
                indexRead++;
            }
            else
            {
                char charReadPlusOne = seqIndexRead.Value[indexRead + 1];
                // Example: expected AAC against read AC. The first A matches; the second A meets C
                // while charPrev is A, so one mistake is taken and the read index stays at 1. C
                // then matches, and the read ends at 2, so the result is true.
                if (charPrev == c && charPrevCorrected == c) // homopolymer
                {
                    if (numMistakes >= 1)
                    {
                        return false;
                    }

                    charPrevCorrected = c;
                    numMistakes++;
                }
                else if (charRead == charPrevCorrected && charRead == charPrev && charReadPlusOne == c) // mismatch
                {
                    if (numMistakes >= 1)
                    {
                        return false;
                    }

                    charPrev = charRead;
                    indexRead += 2;
                    charPrevCorrected = c;
                    numMistakes++;
                }
                else
                {
                    return false; // no match
                }
            }
        }

        // If bases remain and the next one repeats the last consumed base after a mistake was
        // already used, the read is treated as a longer homopolymer variant and rejected.
        if (seqIndexRead.Value.Length > indexRead && seqIndexRead.Value[indexRead] == seqIndexRead.Value[indexRead - 1] &&
            numMistakes >= 1) // too-long-variant
        {
            return false;
        }

        return true;
    }
}
