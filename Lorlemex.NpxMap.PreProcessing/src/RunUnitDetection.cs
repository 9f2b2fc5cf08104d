/*
 * Decides which run units of a product are present in a table of counts keyed by sequence, and
 * returns each one with its per-datapoint counts. DetectRunUnits first checks that the product
 * inferred by DetectProductType matches the given product. For every sequence set of that product,
 * it then builds a CountsData table through GetCountsData, estimates the panel, and marks the unit
 * detected when DetectAssayControls finds at least one control row at or above the limit.
 * Validation for the product then filters or expands those flags; for Explore HT this means
 * keeping one index plate version and running the expansion rules in order, which change the
 * shared DetectedRunUnit objects in place. Every count lookup goes through GetDatapointCount,
 * which sums the counts of a datapoint's sequence and of any enabled correction variants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.PreProcessing
{
    internal static class RunUnitDetection
    {
        /// <summary>
        /// Threshold on the summed counts of product-specific sequences across all sequence sets of
        /// a product; DetectProductSpecificSequence reports the product as present only when the
        /// sum reaches 5000.
        /// </summary>
        private const int PRODUCT_SPECIFIC_SEQUENCE_DETECTION_LIMIT = 5000;
        /// <summary>
        /// Per-row minimum: a control row counts toward detection only when its single datapoint
        /// count is 1000 or more.
        /// </summary>
        private const int CONTROL_ASSAY_DETECTION_LIMIT = 1000;
        /// <summary>
        /// Ceiling on the average count per datapoint of an Explore 3072 detection barcode; only
        /// barcodes at or below it can name the panel in EstimatePanelExplore3072.
        /// </summary>
        private const int EXPLORE_3072_PANEL_DETECTION_LIMIT = 150;

        /// <summary>
        /// Detect run units from counts
        /// </summary>
        internal static List<DetectedRunUnit> DetectRunUnits(ILogger logger, ProductType product, SequenceCorrection corrections, Dictionary<ISequence, int> counts)
        {
            var detectedRunUnits = new List<DetectedRunUnit>();

            // The product is inferred again from counts and must equal the caller's product; a
            // mismatch throws before any run unit is built.
            var detectedProduct = DetectProductType(logger, corrections, counts);
            if (detectedProduct != product)
            {
                throw new PreProcessingException($"Detected product {detectedProduct} does not match given product {product}");
            }

            // One DetectedRunUnit is produced per sequence set, detected or not, so the validation
            // rules see every candidate unit.
            foreach (var sequenceSet in product.GetSequenceSets())
            {
                var (countsData, totalNumCounts) = GetCountsData(sequenceSet, corrections, counts);

                var indexPlate = sequenceSet.IndexPlate;
                var indexPlateVersion = sequenceSet.IndexPlateVersion;
                // Only Explore 3072 derives the panel from counts; Explore HT and Reveal read it
                // from the set's assay barcode set, and any other product throws.
                var estimatedPanel = product switch
                {
                    ProductType.Explore3072 => EstimatePanelExplore3072(countsData, 96),
                    ProductType.ExploreHT => sequenceSet.AssayBarcodeSet.GetPanel(ProductType.ExploreHT),
                    ProductType.Reveal => sequenceSet.AssayBarcodeSet.GetPanel(ProductType.Reveal),
                    _ => throw new PreProcessingException($"Converting AssayBarcodeSet to panel/block for product {product}"),
                };

                logger.LogDebug("Got {totalNumCounts} counts for {indexPlate} (v{indexPlateVersion}) and {panel}", totalNumCounts, indexPlate, indexPlateVersion, estimatedPanel);

                // This counts index-by-control rows at or above the limit, not distinct controls,
                // so one control seen in 20 indices gives 20.
                var numDetectedControls = DetectAssayControls(sequenceSet, countsData);
                logger.LogDebug("Got {numDetectedControls} detected assay controls for {indexPlate} (v{indexPlateVersion}) and {panel}", numDetectedControls, indexPlate, indexPlateVersion, estimatedPanel);

                if (numDetectedControls >= 1)
                {
                    logger.LogDebug("Run unit with {indexPlate} (v{indexPlateVersion}) and {Panel} was detected from counts", indexPlate, indexPlateVersion, estimatedPanel);
                }

                // Detected holds the raw flag from counts; validation may later drop the unit or
                // raise this flag to true by expansion, but no rule sets it back to false.
                detectedRunUnits.Add(new DetectedRunUnit()
                {
                    CountsData = countsData,
                    TotalNumCounts = totalNumCounts,
                    NumDetectedControlAssays = numDetectedControls,
                    Detected = (numDetectedControls >= 1),
                    EstimatedPanel = estimatedPanel,
                    SequenceSet = sequenceSet
                });
            }

            // Validation can return a different list from detectedRunUnits, filtered by version
            // for Explore HT or narrowed for Explore 3072, so only its result is logged and
            // returned.
            var validatedRunUnits = ValidateDetectedRunUnits(logger, product, detectedRunUnits);

            foreach (var ru in validatedRunUnits.Where(r => r.Detected))
            {        
                var indexPlate = ru.SequenceSet.IndexPlate;
                var panel = ru.EstimatedPanel;
                // A detected unit with zero control rows can only have been flagged by an
                // expansion rule, which is how the two sources are told apart here.
                var detectionSource = ru.NumDetectedControlAssays >= 1 ? "detected from counts" : "included due to expansion";

                logger.LogInformation("Run unit with {indexPlate} and {Panel} was {detectionSource}", indexPlate, panel, detectionSource);
            }

            return validatedRunUnits;
        }

        /// <summary>
        /// Reveal is checked first and wins outright once its product-specific sequences reach the
        /// limit; otherwise Explore HT and Explore 3072 are compared by summed control counts, and
        /// a tie goes to Explore HT.
        /// </summary>
        internal static ProductType DetectProductType(ILogger logger, SequenceCorrection corrections, Dictionary<ISequence, int> counts)
        {
            var revealDetected = DetectProductSpecificSequence(logger, ProductType.Reveal, corrections, counts);
            if (revealDetected)
            {
                logger.LogInformation("Detected product type Reveal from counts");
                return ProductType.Reveal;
            }

            // Example: 12000 control counts for Explore HT against 30000 for Explore 3072 selects
            // Explore 3072, while 30000 against 30000 selects Explore HT.
            var counts1536 = DetectionCounts(ProductType.ExploreHT, corrections, counts);
            var counts3072 = DetectionCounts(ProductType.Explore3072, corrections, counts);

            logger.LogDebug("Detection counts is {CountsHT} for Explore HT, {Counts3072} for Explore 3072", counts1536, counts3072);

            if (counts1536 >= counts3072)
            {
                logger.LogInformation("Detected product type Explore HT from counts with {CountsHT} detection counts", counts1536);
                return ProductType.ExploreHT;
            }
            logger.LogInformation("Detected product type Explore 3072 from counts with {Counts3072} detection counts", counts3072);
            return ProductType.Explore3072;
        }

        /// <summary>
        /// Sums the counts of every index-by-product-specific-sequence datapoint across all of the
        /// product's sequence sets.
        /// </summary>
        internal static bool DetectProductSpecificSequence(ILogger logger, ProductType product, SequenceCorrection corrections, Dictionary<ISequence, int> counts)
        {
            var numDetected = 0;

            foreach (var sequenceSet in product.GetSequenceSets())
            {
                foreach (var index in sequenceSet.GetIndices())
                {
                    foreach (var assay in sequenceSet.GetProductSpecificSequences())
                    {
                        var dpCount = GetDatapointCount(index, assay, corrections, counts);
                        // Datapoints with count 1 are skipped, which removes both the default of 1
                        // returned for absent datapoints and any real single count; counts of 3000
                        // and 2500 give 5500, which passes the limit.
                        if (dpCount > 1)
                        {
                            numDetected += dpCount;
                        }
                    }
                }           
            }

            logger.LogDebug("{NumDetected} product specific barcode was detected for {ProductType}", numDetected, product.GetEnumDescription());

            return numDetected >= PRODUCT_SPECIFIC_SEQUENCE_DETECTION_LIMIT;
        }
        
        /// <summary>
        /// Unlike DetectProductSpecificSequence, this adds every control datapoint with no
        /// per-datapoint filter, and absent datapoints add 0 through the explicit default.
        /// </summary>
        internal static int DetectionCounts(ProductType product, SequenceCorrection corrections, Dictionary<ISequence, int> counts)
        {
            var count = 0;

            foreach (var sequenceSet in product.GetSequenceSets())
            {
                foreach (var index in sequenceSet.GetIndices())
                {
                    foreach (var assay in sequenceSet.GetControlAssays())
                    {
                        var dpCount = GetDatapointCount(index, assay, corrections, counts, 0);
                        count += dpCount;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Builds one row for every index and every assay of the set, absent datapoints included;
        /// these get count 1 from the default, and those 1s also go into the total, so a set with
        /// no matching counts still totals its number of rows.
        /// </summary>
        internal static (CountsData, int) GetCountsData(SequenceSet sequenceSet, SequenceCorrection corrections, Dictionary<ISequence, int> counts)
        {
            var countsData = new CountsData();
            var totalNumCounts = 0;

            foreach (var index in sequenceSet.GetIndices())
            {
                foreach (var assay in sequenceSet.GetAllAssays())
                {
                    var dpCount = GetDatapointCount(index, assay, corrections, counts);

                    countsData.Add(new CountsRow
                    {
                        SampleIndex = new SampleIndex(index.IndexBarcode.ToString()),
                        ForwardBarcode = assay.ForwardBarcode.ToString(),
                        ReverseBarcode = assay.ReverseBarcode.ToString(),
                        Count = dpCount
                    });

                    totalNumCounts += dpCount;
                }
            }

            return (countsData, totalNumCounts);
        }

        /// <summary>
        /// Control rows are recognised by forward barcode alone, taken from the set's control
        /// assays, and each matching row is tested against the limit on its own.
        /// </summary>
        internal static int DetectAssayControls(SequenceSet sequenceSet, CountsData countsData)
        {
            var numDetectedControls = 0;
            var controlBarcodes = sequenceSet.GetControlAssays().Select(a => a.ForwardBarcode.Value).ToList();

            foreach (var row in countsData)
            {
                if (controlBarcodes.Contains(row.ForwardBarcode) && row.Count >= CONTROL_ASSAY_DETECTION_LIMIT)
                {
                    numDetectedControls++;
                }
            }

            return numDetectedControls;
        }

        /// <summary>
        /// Adds up, per detection barcode, the counts of every row with that forward barcode, then
        /// divides by numDetectionDatapoints with integer division to get an average per datapoint.
        /// </summary>
        internal static Panel EstimatePanelExplore3072(CountsData countsData, int numDetectionDatapoints)
        {
            var detectionAssays = ProductType.Explore3072.GetExplore3072DetectionAssays();

            // Every detection barcode starts at 0, so a barcode absent from countsData keeps an
            // average of 0 and falls under the limit.
            var counts = detectionAssays.Select(kv => (kv.Key.Value, 0)).ToDictionary();    

            foreach (var row in countsData)
            {
                if (counts.ContainsKey(row.ForwardBarcode))
                {
                    counts[row.ForwardBarcode] += row.Count;
                }
            }

            // Example with divisor 96: a total of 9600 gives 100 and is kept, 19200 gives 200 and
            // is dropped, and 14495 truncates to 150 and is kept.
            var detectedBarcodesUnique = counts
                .Select(kv => (kv.Key, kv.Value / numDetectionDatapoints))
                .ToDictionary()
                .Where(d => d.Value <= EXPLORE_3072_PANEL_DETECTION_LIMIT)
                .Select(d => new ForwardBarcode(d.Key))
                .ToList();

            // Exactly one barcode at or below the limit is needed to name the panel; none or
            // several give Panel.Undefined.
            if (detectedBarcodesUnique.Count != 1)
            {
                return Panel.Undefined;
            }

            // The single low barcode is mapped back to its panel through the same detection-assay
            // table that keyed the counts.
            return detectionAssays[detectedBarcodesUnique.First()];
        }

        /// <summary>
        /// Reveal units pass through unchanged, each Explore product applies its own rules, and any
        /// other product throws.
        /// </summary>
        internal static List<DetectedRunUnit> ValidateDetectedRunUnits(ILogger logger, ProductType product, List<DetectedRunUnit> detectedRunUnits)
        {
            return product switch
            {
                ProductType.Explore3072 => ValidateRunUnitsExplore3072(logger, detectedRunUnits),
                ProductType.ExploreHT => ValidateRunUnitsExploreHT(logger, detectedRunUnits),
                ProductType.Reveal => detectedRunUnits,
                _ => throw new PreProcessingException($"Unexpected product type {product} when validating detected run units"),
            };
        }

        internal static List<DetectedRunUnit> ValidateRunUnitsExplore3072(ILogger logger, List<DetectedRunUnit> detectedRunUnits)
        {
            // Validate Explore 3072 detected run units
            var numDetected = detectedRunUnits.Where(r => r.Detected).Count();

            // When exactly one unit was flagged, only that unit is returned and the rest are
            // discarded; with zero or several flagged, the full list is returned unchanged.
            if (numDetected == 1)
            {
                logger.LogInformation("Found more than 1 index plate for Explore 3072, setting all index plates as detected");
                return [detectedRunUnits.Where(r => r.Detected).First()];
            }

            return detectedRunUnits;
        }

        internal static List<DetectedRunUnit> ValidateRunUnitsExploreHT(ILogger logger, List<DetectedRunUnit> detectedRunUnits)
        {
            // The version filter runs first, so the expansion rules only see units of one index
            // plate version; rules 1, 2 and 3 then run in this order, each reading flags set by
            // the earlier ones, so reordering them can change the result.
            detectedRunUnits = SelectIndexPlateVersionExploreHT(logger, detectedRunUnits);

            logger.LogInformation("Expanding detected Explore HT run units according to predefined rules");

            // The rules change DetectedRunUnit objects in place, and those same objects are also
            // referenced by the list passed in, because the version filter copies references, not
            // units.
            ExpandDetectionRule1ExploreHT(detectedRunUnits);
            ExpandDetectionRule2ExploreHT(detectedRunUnits);
            ExpandDetectionRule3ExploreHT(detectedRunUnits);

            return detectedRunUnits;
        }

        internal static List<DetectedRunUnit> SelectIndexPlateVersionExploreHT(ILogger logger, List<DetectedRunUnit> detectedRunUnits)
        {
            // Check index plate version based on counts
            var selected = (detectedRunUnits.MaxBy(d => d.NumDetectedControlAssays)
                ?? throw new PreProcessingException("Selecting index plate version for Explore HT")).SequenceSet.IndexPlateVersion;

            logger.LogInformation("Selecting index plate version {selected} from counts", selected);

            // Units of other versions are removed from the result entirely, not just left
            // undetected.
            return detectedRunUnits.Where(r => r.SequenceSet.IndexPlateVersion == selected).ToList();
        }

        internal static void ExpandDetectionRule1ExploreHT(List<DetectedRunUnit> detectedRunUnits)
        {
            // Rule 1: If run unit of any block with index plate A is detected then pick all run units A
            var anyIndexPlateAdetectedBlock = detectedRunUnits.Where(r => r.Detected && r.IsIndexPlateA()).Any();
            // Rule 1 only fires when both index plates have at least one flagged unit; then every
            // flagged panel is flagged on both plates, so Block_3 flagged on A and Block_5 flagged
            // on B also flag Block_3 on B and Block_5 on A.
            var anyIndexPlateBdetectedBlock = detectedRunUnits.Where(r => r.Detected && r.IsIndexPlateB()).Any();

            if (anyIndexPlateAdetectedBlock && anyIndexPlateBdetectedBlock)
            {
                foreach (var detectedRu in detectedRunUnits)
                {
                    if (detectedRu.Detected)
                    {
                        foreach (var ru in detectedRunUnits)
                        {
                            if (detectedRu.EstimatedPanel == ru.EstimatedPanel)
                            {
                                ru.Detected = true;
                            }
                        }
                    }
                }
            }
        }

        internal static void ExpandDetectionRule2ExploreHT(List<DetectedRunUnit> detectedRunUnits)
        {
            // Blocks are paired 1-2, 3-4, 5-6 and 7-8; any other panel, such as Panel.Undefined,
            // throws while running this rule.
            static Panel GetPartnerBlock(Panel block) => block switch
            {
                Panel.Block_1 => Panel.Block_2,
                Panel.Block_2 => Panel.Block_1,
                Panel.Block_3 => Panel.Block_4,
                Panel.Block_4 => Panel.Block_3,
                Panel.Block_5 => Panel.Block_6,
                Panel.Block_6 => Panel.Block_5,
                Panel.Block_7 => Panel.Block_8,
                Panel.Block_8 => Panel.Block_7,
                _ => throw new PreProcessingException($"Cannot find partner block of {block} in Explore HT detection"),
            };
        
            // Rule 2: If one run unit of a pair of blocks (with same index plate) is detected 
            // then pick the corresponding run unit of the other block in the pair.
            foreach (var detectedRu in detectedRunUnits)
            {
                // Units flagged earlier in this same loop also propagate when reached, but their
                // partner is the unit that flagged them, so only direct pairs are ever added.
                if (detectedRu.Detected)
                {
                    foreach (var ru in detectedRunUnits)
                    {
                        // Through short-circuit evaluation, GetPartnerBlock is only called when
                        // the index plates match; a match flags the partner, so a flagged Block_5
                        // on plate B flags Block_6 on plate B.
                        if (detectedRu.GetIndexPlate() == ru.GetIndexPlate() && GetPartnerBlock(detectedRu.EstimatedPanel) == ru.EstimatedPanel)
                        {
                            ru.Detected = true;
                        }
                    }
                }
            }
        }

        internal static void ExpandDetectionRule3ExploreHT(List<DetectedRunUnit> detectedRunUnits)
        {
            // Units whose panel is Panel.Undefined or any other non-block value are in neither
            // group, so they never trigger rules 3 or 4, but they are still flagged when their
            // plate qualifies.
            var block1_4 = new List<Panel> { Panel.Block_1, Panel.Block_2, Panel.Block_3, Panel.Block_4 };
            var block5_8 = new List<Panel> { Panel.Block_5, Panel.Block_6, Panel.Block_7, Panel.Block_8 };

            // Rule 3: If any run unit of block 1-4 has index plate A and any run unit of block 5-8 has index plate A 
            // then all run units with index plate A are selected.
            var anyIndexPlateAInBlock1_4 = detectedRunUnits.Where(r => r.IsIndexPlateA() && block1_4.Contains(r.EstimatedPanel) && r.Detected).Any();
            var anyIndexPlateAInBlock5_8 = detectedRunUnits.Where(r => r.IsIndexPlateA() && block5_8.Contains(r.EstimatedPanel) && r.Detected).Any();

            // Example: flagged plate A units in Block_2 and Block_7 flag every plate A unit,
            // including units with no control rows.
            if (anyIndexPlateAInBlock1_4 && anyIndexPlateAInBlock5_8)
            {
                foreach (var ru in detectedRunUnits)
                {
                    if (ru.IsIndexPlateA())
                    {
                        ru.Detected = true;
                    }
                }
            }

            // Rule 4: Same as 3 but for index plate B
            var anyIndexPlateBInBlock1_4 = detectedRunUnits.Where(r => r.IsIndexPlateB() && block1_4.Contains(r.EstimatedPanel) && r.Detected).Any();
            var anyIndexPlateBInBlock5_8 = detectedRunUnits.Where(r => r.IsIndexPlateB() && block5_8.Contains(r.EstimatedPanel) && r.Detected).Any();

            if (anyIndexPlateBInBlock1_4 && anyIndexPlateBInBlock5_8)
            {
                foreach (var ru in detectedRunUnits)
                {
                    if (ru.IsIndexPlateB())
                    {
                        ru.Detected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Collects the lookup keys for one index-and-assay datapoint and sums their counts; the
        /// HashSet merges keys that compare equal, so an overlapping variant is not counted twice.
        /// </summary>
        internal static int GetDatapointCount(Index index, Assay assay, SequenceCorrection corrections, Dictionary<ISequence, int> counts, int defaultCount = 1)
        {
            var count = 0;
            var sequences = new HashSet<ISequence>
            {
                new Sequence24(assay.ForwardSequence, assay.ReverseSequence, index.IndexSequence)
            };

            // Each enabled correction adds more keys for the same datapoint, so with LorlemexShift
            // on, counts of 40 for the plain sequence and 5 for the shifted one give 45.
            if (corrections.HasFlag(SequenceCorrection.LorlemexShift))
            {
                sequences.Add(new Sequence24LorlemexShift(assay.ForwardSequence, assay.ReverseSequence, index.IndexSequence));
            }

            if (corrections.HasFlag(SequenceCorrection.IlluminaTAtoTC))
            {
                foreach (var sequence in Sequence24TATC.Variants(assay.ForwardSequence, assay.ReverseSequence, index.IndexSequence))
                {
                    sequences.Add(sequence);
                }
            }

            foreach (var sequence in sequences)
            {
                // A key missing from counts leaves dpValue at 0, so absent variants add nothing
                // and raise no exception.
                counts.TryGetValue(sequence, out var dpValue);
                count += dpValue;
            }

            // A zero total is replaced by defaultCount: callers get 1 by default, which
            // GetCountsData stores and DetectProductSpecificSequence filters out with its
            // greater-than-1 test, while DetectionCounts passes 0 to keep absent datapoints at 0.
            if (count == 0)
            {
                count = defaultCount;
            }

            return count;
        }
    }   
}
