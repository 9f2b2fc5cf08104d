/*
 * Builds the assay and index barcode lists for one product type and barcode-set pair, then serves
 * filtered views of them. The constructor picks each list by switching on the product, so an
 * unsupported product throws PreProcessingException before any state is used. The plate name and
 * version fields are copied from the first index entry. The Get methods are lazy iterators that
 * filter the stored assay list by AssayType again on each enumeration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.PreProcessing;

public class SequenceSet
{
    public ProductType ProductType { get; init; }
    public AssayBarcodeSet AssayBarcodeSet { get; init; }
    public IndexBarcodeSet IndexBarcodeSet { get; init; }
    public IndexPlateName IndexPlate { get; init; }
    public IndexPlateVersion IndexPlateVersion { get; init; }
    public IndexListVersion IndexListVersion { get; init; }
    List<Assay> Assays { get; init; }
    List<Index> Indices { get; init; }

    public SequenceSet(ProductType product, AssayBarcodeSet assayBarcodeSet, IndexBarcodeSet indexBarcodeSet) 
    {
        ProductType = product;
        AssayBarcodeSet = assayBarcodeSet;
        IndexBarcodeSet = indexBarcodeSet;
        // Explore3072, ExploreHT and Reveal each have their own barcode tables, and the assay set
        // is looked up in the table of the chosen product.
        Assays = product switch 
        {
            ProductType.Explore3072 => Barcodes.Explore3072BarcodeSets.AssayBarcodeSets[assayBarcodeSet].Value,
            ProductType.ExploreHT => Barcodes.ExploreHTBarcodeSets.AssayBarcodeSets[assayBarcodeSet].Value,
            ProductType.Reveal => Barcodes.RevealBarcodeSets.AssayBarcodeSets[assayBarcodeSet].Value,
            _ => throw new PreProcessingException($"Creating SequenceSet from product type {product}")
        };
        Indices = product switch 
        {
            ProductType.Explore3072 => Barcodes.Explore3072BarcodeSets.IndexBarcodeSets[indexBarcodeSet].Value,
            ProductType.ExploreHT => Barcodes.ExploreHTBarcodeSets.IndexBarcodeSets[indexBarcodeSet].Value,
            ProductType.Reveal => Barcodes.RevealBarcodeSets.IndexBarcodeSets[indexBarcodeSet].Value,
            _ => throw new PreProcessingException($"Creating SequenceSet from product type {product}")
        };
        // First throws InvalidOperationException if the index list is empty, and the plate fields
        // take the first entry's values for the whole set.
        IndexPlate = Indices.First().IndexPlate;
        IndexPlateVersion = Indices.First().IndexPlateVersion;
        IndexListVersion = Indices.First().IndexListVersion;
    }

    /// <summary>
    /// Keeps Assay and Control entries in list order and drops every other AssayType.
    /// </summary>
    public IEnumerable<Assay> GetAllAssays()
    {
        foreach (Assay assay in Assays) {
            if (assay.AssayType == AssayType.Assay || assay.AssayType == AssayType.Control)
            {
                yield return assay;
            }
        }
    }

    /// <summary>
    /// Same as GetAllAssays, but also keeps product-specific sequences.
    /// </summary>
    public IEnumerable<Assay> GetAllAssaysWithPss()
    {
        foreach (Assay assay in Assays) {
            if (assay.AssayType == AssayType.Assay || assay.AssayType == AssayType.Control || assay.AssayType == AssayType.ProductSpecificSequence)
            {
                yield return assay;
            }
        }
    }

    public IEnumerable<Assay> GetAssays()
    {
        foreach (Assay assay in Assays) {
            if (assay.AssayType == AssayType.Assay)
            {
                yield return assay;
            }
        }
    }

    public IEnumerable<Assay> GetControlAssays()
    {
        foreach (Assay assay in Assays) {
            if (assay.AssayType == AssayType.Control)
            {
                yield return assay;
            }
        }
    }

    public IEnumerable<Assay> GetProductSpecificSequences()
    {
        foreach (Assay assay in Assays) {
            if (assay.AssayType == AssayType.ProductSpecificSequence)
            {
                yield return assay;
            }
        }
    }

    /// <summary>
    /// Returns the stored list itself rather than a copy, unlike the filtered assay methods, which
    /// yield their results.
    /// </summary>
    public IEnumerable<Index> GetIndices()
    {
        return Indices;
    }
}
