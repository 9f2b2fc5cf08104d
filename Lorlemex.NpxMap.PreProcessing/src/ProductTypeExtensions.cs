/*
 * Maps each supported product type to its static barcode tables: the assay and index barcode sets,
 * all pairings of them as sequence sets, and, for Explore3072 only, a lookup from forward barcode
 * to panel. The three switch-based methods reject any product other than Explore3072, ExploreHT
 * and Reveal with PreProcessingException.
 */
using System;
using System.Collections.Generic;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.PreProcessing.Barcodes;

namespace Lorlemex.NpxMap.PreProcessing;

public static class ProductTypeExtensions
{
    /// <summary>
    /// Builds a new eight-entry dictionary on each call; any product other than Explore3072 throws
    /// InvalidOperationException before it is built.
    /// </summary>
    public static Dictionary<ForwardBarcode, Panel> GetExplore3072DetectionAssays(this ProductType productType)
    {
        return productType != ProductType.Explore3072
            ? throw new InvalidOperationException("Tried to get Explore 3072 detection assays from another product type")
            : new Dictionary<ForwardBarcode, Panel>
            {
                { new ForwardBarcode("FB0107"), Panel.Cardiometabolic },
                { new ForwardBarcode("FB0518"), Panel.Cardiometabolic_II },
                { new ForwardBarcode("FB0314"), Panel.Oncology },
                { new ForwardBarcode("FB0397"), Panel.Oncology_II },
                { new ForwardBarcode("FB0458"), Panel.Neurology_II },
                { new ForwardBarcode("FB0423"), Panel.Inflammation_II },
                { new ForwardBarcode("FB0240"), Panel.Inflammation },
                { new ForwardBarcode("FB0549"), Panel.Neurology },
            };
    }
    
    /// <summary>
    /// Because this is an iterator, nothing runs, including the product check, until the result is
    /// first enumerated; an unsupported product throws then, not at the call.
    /// </summary>
    public static IEnumerable<SequenceSet> GetSequenceSets(this ProductType product)
    {
        var assayBarcodeSets = product switch
        {
            ProductType.Explore3072 => Explore3072BarcodeSets.AssayBarcodeSets.Keys,
            ProductType.ExploreHT => ExploreHTBarcodeSets.AssayBarcodeSets.Keys,
            ProductType.Reveal => RevealBarcodeSets.AssayBarcodeSets.Keys,
            _ => throw new PreProcessingException($"Creating SequenceSets from product type {product}")
        };
        
        var indexBarcodeSets = product switch
        {
            ProductType.Explore3072 => Explore3072BarcodeSets.IndexBarcodeSets.Keys,
            ProductType.ExploreHT => ExploreHTBarcodeSets.IndexBarcodeSets.Keys,
            ProductType.Reveal => RevealBarcodeSets.IndexBarcodeSets.Keys,
            _ => throw new PreProcessingException($"Creating SequenceSets from product type {product}")
        };
        
        // Index sets form the outer loop, so with 2 index sets and 3 assay sets the output is 6
        // sets, the 3 assay sets for the first index set and then for the second.
        foreach (var indexBarcodeSet in indexBarcodeSets)
        foreach (var assayBarcodeSet in assayBarcodeSets)
            yield return new SequenceSet(product, assayBarcodeSet, indexBarcodeSet);
    }

    /// <summary>
    /// Each list value is a Lazy, so it is only built when its Value is first read.
    /// </summary>
    public static Dictionary<AssayBarcodeSet, Lazy<List<Assay>>> GetAssayBarcodeSets(this ProductType product)
    {
        return product switch
        {
            ProductType.Explore3072 => Explore3072BarcodeSets.AssayBarcodeSets,
            ProductType.ExploreHT => ExploreHTBarcodeSets.AssayBarcodeSets,
            ProductType.Reveal => RevealBarcodeSets.AssayBarcodeSets,
            _ => throw new PreProcessingException($"Getting AssayBarcodeSets from product type {product}")
        };
    }

    public static Dictionary<IndexBarcodeSet, Lazy<List<Index>>> GetIndexBarcodeSets(this ProductType product)
    {
        return product switch
        {
            ProductType.Explore3072 => Explore3072BarcodeSets.IndexBarcodeSets,
            ProductType.ExploreHT => ExploreHTBarcodeSets.IndexBarcodeSets,
            ProductType.Reveal => RevealBarcodeSets.IndexBarcodeSets,
            _ => throw new PreProcessingException($"Getting IndexBarcodeSets from product type {product}")
        };
    }
}
