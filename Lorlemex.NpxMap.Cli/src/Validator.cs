/*
 * Checks parsed lots against reference SpotCheckData. It confirms that the DarId sets match, that
 * each reference block has the expected assay counts per category and the expected control assays,
 * that bimodal assays per panel match, and that listed spot checks hold. Every failing check logs
 * its problem and sets one shared flag. VerifyPanelData runs the four checks in order and returns
 * that flag. The flag is only ever set to true, so a later call on the same instance still reports
 * earlier failures.
 */
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

public class Validator
{
    private readonly SpotCheckData _data;
    private readonly ILogger _logger;
    /// <summary>
    /// True once any check has failed. Nothing clears it.
    /// </summary>
    private bool _errorsDetected;

    public Validator(SpotCheckData data, ILogger logger)
    {
        _data = data;
        _logger = logger;
    }

    /// <summary>
    /// A true result means errors were found. All four checks run even after one fails. The lenient
    /// flag only affects the unknown-DarId check.
    /// </summary>
    public bool VerifyPanelData(List<Lot> lots, bool lenient)
    {
        VerifyAllDarIdsArePresent(lots, lenient);
        VerifyNumberOfAssays(lots);
        VerifyBimodalAssays(lots);
        VerifySpotChecks(lots);
        return _errorsDetected;
    }

    private void VerifyAllDarIdsArePresent(List<Lot> lots, bool lenient)
    {
        var lotIdsFromInputData = lots.Select(l => l.DarId).ToList();
        var lotIdsFromReferenceData = _data.Blocks.Select(x => x.DarId).Distinct().ToList();
        // Missing reference DarIds are reported and the method returns early, so unknown ids are
        // not checked then. For example, with reference {A, B} and input {B, C}, only A is logged.
        if (lotIdsFromReferenceData.Except(lotIdsFromInputData).Any())
        {
            _logger.LogError("Missing DarIds in parsed compared to reference: {Missing}", lotIdsFromReferenceData.Except(lotIdsFromInputData));
            _errorsDetected = true;
            return;
        }
        
        // In lenient mode, input lots whose DarId is absent from the reference pass.
        if (!lenient && lotIdsFromInputData.Except(lotIdsFromReferenceData).Any())
        {
            _logger.LogError("Unknown DarIds in parsed compared to reference: {Missing}", lotIdsFromInputData.Except(lotIdsFromReferenceData));
            _errorsDetected = true;
        }
    }

    private void VerifyNumberOfAssays(List<Lot> lots)
    {
        foreach (var block in _data.Blocks)
        {
            // SingleOrDefault throws if two lots share a DarId, instead of setting the flag.
            var lot = lots.SingleOrDefault(x => x.DarId == block.DarId); 
            if (lot is null)
            {
                _logger.LogError("Could not find lot with DarId {DarId} for block {Block}", block.DarId, block.Block);
                _errorsDetected = true;
                continue;
            }
            // Only assays of this block count. The three category checks below are compared and
            // reported independently.
            var assays = lot.AllAssays().Where(x => x.Block == block.Block).ToList();
            var assays0 = assays.Where(x => x is { AssayCategory: AssayCategory.Included }).ToList();
            if (block.Category0Assays != assays0.Count)
            {
                _logger.LogError("Unexpected number of category 0 assays for {DarId}, {Block}: {Actual} != {Expected}", block.DarId, block.Block, assays0.Count, block.Category0Assays);
                _errorsDetected = true;
            }
            var assays1 = assays.Where(x => x is { AssayCategory: AssayCategory.Excluded }).ToList();
            if (block.Category1Assays != assays1.Count)
            {
                _logger.LogError("Unexpected number of category 1 assays for {DarId}, {Block}: {Actual} != {Expected}", block.DarId, block.Block, assays1.Count, block.Category1Assays);
                _errorsDetected = true;
            }
            var assays2 = assays.Where(x => x is { AssayCategory: AssayCategory.NotInProduct }).ToList();
            if (block.Category2Assays != assays2.Count)
            {
                _logger.LogError("Unexpected number of category 2 assays for {DarId}, {Block}: {Actual} != {Expected}", block.DarId, block.Block, assays2.Count, block.Category2Assays);
                _errorsDetected = true;
            }
            var controlAssays = lot.ControlAssays().Where(x => x.Block == block.Block).ToList();
            var controlAssayTypesDistinct = controlAssays.DistinctBy(x => x.AssayType).ToList();
            // Throws ArgumentException for an unknown product type, which escapes VerifyPanelData.
            var numberOfControlAssays = NumberOfControlAssaysPerBlock(lot.ProductType);
            // Both the total number of control assays and the number of distinct control
            // AssayTypes must equal the expected count. Three controls with two of one type pass
            // this check but fail the next.
            if (numberOfControlAssays != controlAssays.Count)
            {
                _logger.LogError("Unexpected number of control assays for {DarId}, {Block}: {Actual} != {Expected}", block.DarId, block.Block, controlAssays.Count, numberOfControlAssays);
                _errorsDetected = true;
            }
            if (numberOfControlAssays != controlAssayTypesDistinct.Count)
            {
                // This mismatch is logged and sets the error flag, so it fails validation on its
                // own.
                _logger.LogError("Missing control assay types for {DarId}, {Block}. Found only [{Found}]", block.DarId, block.Block, controlAssayTypesDistinct);
                _errorsDetected = true;
            }
        }
    }
    
    private void VerifyBimodalAssays(List<Lot> lots)
    {
        foreach (var lot in lots)
        {
            // Panels without a reference entry are skipped.
            if (!_data.BimodalAssays.TryGetValue(lot.Panel, out var expectedBimodalAssays)) continue;
            var bimodalAssays = lot.BimodalAssays;
            // Order is ignored. Every actual assay must be in the expected collection, and the
            // counts must be equal.
            if (!bimodalAssays.All(expectedBimodalAssays.Contains) || bimodalAssays.Count != expectedBimodalAssays.Count)
            {
                _logger.LogError("Mismatch of bimodal assays for {DarId}, {Actual} != {Expected}", lot.DarId, bimodalAssays, expectedBimodalAssays.Count);
                _errorsDetected = true;
            }
        }
    }
    
    private void VerifySpotChecks(List<Lot> lots)
    {
        foreach (var entry in _data.SpotChecks)
        {
            // As above, duplicate DarIds make this throw.
            var lot = lots.SingleOrDefault(x => x.DarId == entry.DarId);
            if (lot is null)
            {
                _logger.LogError("Could not find lot {DarId}", entry.DarId);
                _errorsDetected = true;
                continue;
            }
            // Throws if one lot holds two assays with the same LorlemexId.
            var assay = lot.AllAssays().SingleOrDefault(x => x.LorlemexId == entry.LorlemexId);
            if (assay is null)
            {
                _logger.LogError("Spot check failed, expected to find assay in lot: {DarId}, Oid: {LorlemexId}", entry.DarId, entry.LorlemexId);
                _errorsDetected = true;
                continue;
            }

            // The entry decides the match. The log shows the runtime type name of its expected
            // value.
            if (!entry.Matches(assay))
            {
                _logger.LogError("Spot check failed, unexpected value for assay in lot: {DarId}, Oid: {LorlemexId} with {Type}: {Value}", entry.DarId, entry.LorlemexId, entry.Value.GetType().Name, entry.Value);
                _errorsDetected = true;
            }
        }
    }
    
    /// <summary>
    /// Each of the three known product types expects 3 control assays per block.
    /// </summary>
    private static int NumberOfControlAssaysPerBlock(ProductType productType) => productType switch
    {
        ProductType.Explore3072 => 3,
        ProductType.Reveal => 3,
        ProductType.ExploreHT => 3,
        _ => throw new ArgumentException($"Unknown product type {productType}", nameof(productType))
    };
}
