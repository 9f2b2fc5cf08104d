namespace Lorlemex.NpxMap.PreProcessing;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

using Common;
using CsvHelper;
using Microsoft.Extensions.Logging;

/// <summary>
/// Builds count tables keyed by every expected sequence variant, each starting at zero, so later
/// counting only has to increment existing keys.
/// </summary>
internal static class CountsMap
{
    internal static Dictionary<ISequence, int> Create(ProductType product, SequenceCorrection corrections)
    {
        return PreSeedCounts(product, corrections);
    }

    /// <summary>
    /// Seeds the chosen product's own sequence sets first, then the detection sequences of every
    /// other product value in the enum.
    /// </summary>
    internal static Dictionary<ISequence, int> PreSeedCounts(ProductType product, SequenceCorrection corrections)
    {
        Dictionary<ISequence, int> counts = new();

        // Always pre-seed the counts of the avaliable sequences
        foreach (SequenceSet sequenceSet in product.GetSequenceSets())
        {
            PreSeedSequenceSet(sequenceSet, corrections, counts);
        }

        // Also pre-seed the counts of different products, such that
        // we can detect if we are using the wrong product or not.
        foreach (ProductType p in Enum.GetValues<ProductType>().Cast<ProductType>())
        {
            // The chosen product is skipped here because its sets were already fully seeded above;
            // None names no product.
            if (p == product || p == ProductType.None) continue;
            PreSeedProductDetection(p, corrections, counts);
        }

        return counts;
    }

    internal static void PreSeedSequenceSet(
        SequenceSet sequenceSet,
        SequenceCorrection corrections,
        Dictionary<ISequence, int> counts
    )
    {
        List<Assay> assays = sequenceSet.GetAllAssaysWithPss().ToList();
        PreSeedDatapoints(sequenceSet.GetIndices(), assays, corrections, counts);
    }

    internal static void PreSeedProductDetection(
        ProductType product,
        SequenceCorrection corrections,
        Dictionary<ISequence, int> counts
    )
    {
        // Every product value other than the three handled here throws, so adding a product type
        // needs a branch in this method.
        if (product == ProductType.Explore3072)
        {
            // The control assays are by design
            // present on all arrays.
            PreSeedControlAssays(product, corrections, counts);
        }
        else if (product == ProductType.ExploreHT)
        {
            // Since the ExploreHT arrays are 
            // matching the 3K arrays, the 
            // control assays are also there.
            PreSeedControlAssays(product, corrections, counts);
        }
        else if (product == ProductType.Reveal)
        {
            // If we're checking for Reveal,
            // we don't check for the control 
            // sequences.
            PreSeedProductSpecificSequences(product, corrections, counts);
        }
        else 
        {
            throw new PreProcessingException($"Pre-seeding counts with product type {product}");
        }
    }

    internal static void PreSeedProductSpecificSequences(
        ProductType product,
        SequenceCorrection corrections,
        Dictionary<ISequence, int> counts
    )
    {
        foreach (SequenceSet sequenceSet in product.GetSequenceSets())
        {
            PreSeedDatapoints(sequenceSet.GetIndices(), sequenceSet.GetProductSpecificSequences().ToList(), corrections, counts);
        }
    }

    internal static void PreSeedControlAssays(
        ProductType product,
        SequenceCorrection corrections,
        Dictionary<ISequence, int> counts
    )
    {
        foreach (SequenceSet sequenceSet in product.GetSequenceSets())
        {
            PreSeedDatapoints(sequenceSet.GetIndices(), sequenceSet.GetControlAssays().ToList(), corrections, counts);
        }
    }

    /// <summary>
    /// Each index is crossed with each assay, so the table gets at least indices times assays
    /// entries; for example 2 indices and 3 assays give 6 base sequences plus their correction
    /// variants.
    /// </summary>
    internal static void PreSeedDatapoints(
        IEnumerable<Index> indices,
        List<Assay> assays,
        SequenceCorrection corrections,
        Dictionary<ISequence, int> counts
    )
    {
        foreach (Index index in indices)
        {
            foreach (Assay assay in assays)
            {
                // A set is used so that a correction variant equal to the base sequence is kept
                // only once.
                HashSet<ISequence> variants = new()
                {
                    new Sequence24(assay.ForwardSequence, assay.ReverseSequence, index.IndexSequence),
                };

                if (corrections.HasFlag(SequenceCorrection.LorlemexShift))
                {
                    variants.Add(new Sequence24LorlemexShift(assay.ForwardSequence, assay.ReverseSequence, index.IndexSequence));
                }

                if (corrections.HasFlag(SequenceCorrection.IlluminaTAtoTC))
                {
                    foreach (ISequence v in Sequence24TATC.Variants(assay.ForwardSequence, assay.ReverseSequence, index.IndexSequence))
                    {
                        variants.Add(v);
                    }
                }

                // Pre-seed the count map with this sequence
                foreach (ISequence variant in variants)
                {
                    // TryAdd keeps the first entry when the same sequence is produced by several
                    // sets or products, and it never throws on a duplicate.
                    counts.TryAdd(variant, 0);
                }
            }
        }
    }
}
