/*
 * Builds the read strings to accept for an assay or an index by joining their sequences with fixed
 * common bases. Assay strings gain a form without COMMON1 when LorlemexShift is set, and leading-T
 * forms unless the forward sequence already starts with T. Index strings gain a trailing A unless
 * the index ends with A. Other flags have no effect here.
 */
namespace Lorlemex.NpxMap.PreProcessing;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

using Common;

public static class SequenceCorrectionExtensions
{
    const string BLEED_IN_T = "T";                  // Hybsite 3' add-on
    const string COMMON1 = "G";                     // Hybsite 5' add-on
    const string COMMON2 = "CATCC";                 // QPCR2 Forward 5' + QPCR2 Reverse 3'
    const string FIRST_COMMON3 = "G";               // Loop sequence 3' #1
    const string LAST_COMMON3 = "T";                // Index 5' add-on
    const string BLEED_IN_A = "A";                  // Index 3' add-on

    /// <summary>
    /// Builds the full assay column strings: the base form, a form without COMMON1 when
    /// LorlemexShift is set, and the same forms with a leading bleed-in T.
    /// </summary>
    public static List<SeqAssayCol> CollapsedVariants(
        this SequenceCorrection corrections,
        Assay assay
    )
    {
        List<string> variants = new()
        {
            $"{assay.ForwardSequence}{assay.HybsiteSequence}{COMMON1}{assay.LoopSequence}{COMMON2}{assay.ReverseSequence}{FIRST_COMMON3}",
        };

        bool hasLorlemexShift = corrections.HasFlag(SequenceCorrection.LorlemexShift);
        if (hasLorlemexShift)
        {
            variants.Add($"{assay.ForwardSequence}{assay.HybsiteSequence}{assay.LoopSequence}{COMMON2}{assay.ReverseSequence}{FIRST_COMMON3}");
        }

        // This is a case-sensitive test on the first character, and an empty forward sequence
        // counts as not starting with T.
        bool startsWithT = assay.ForwardSequence.Value.StartsWith(BLEED_IN_T[0]);
        if (startsWithT == false)
        {
            variants.Add($"{BLEED_IN_T}{assay.ForwardSequence}{assay.HybsiteSequence}{COMMON1}{assay.LoopSequence}{COMMON2}{assay.ReverseSequence}{FIRST_COMMON3}");
        }

        // With the flag set and a forward sequence not starting with T, four strings result;
        // starting with T, only two.
        if (hasLorlemexShift && startsWithT == false)
        {
            variants.Add($"{BLEED_IN_T}{assay.ForwardSequence}{assay.HybsiteSequence}{assay.LoopSequence}{COMMON2}{assay.ReverseSequence}{FIRST_COMMON3}");
        }


        return variants
            .Select(v => new SeqAssayCol(v))
            .ToList();
    }

    public static List<SeqIndexCol> CollapsedVariants(
        this SequenceCorrection corrections,
        Index index
    )
    {
        List<string> variants = new()
        {
            $"{LAST_COMMON3}{index.IndexSequence}",
        };

        // An index ending in A yields one string and any other index yields two.
        bool endsWithA = index.IndexSequence.Value.EndsWith(BLEED_IN_A[0]);
        if (endsWithA == false)
        {
            variants.Add($"{LAST_COMMON3}{index.IndexSequence}{BLEED_IN_A}");
        }

        return variants
            .Select(v => new SeqIndexCol(v))
            .ToList();
    }
}
