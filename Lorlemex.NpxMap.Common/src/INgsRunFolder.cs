/*
 * Exposes a run folder's identity, its per-run-unit metadata and access to counts files, plus two
 * default methods built on Metadata. Find picks the one metadata entry matching a product type,
 * panel, index plate and library number. RunFolderProductTypeStatus classifies the run against an
 * expected product type.
 */
namespace Lorlemex.NpxMap.Common
{
    public interface INgsRunFolder
    {
        string Root { get; }
        RunIdentifier? RunIdentifier { get; }
        string InstrumentId { get; }
        InstrumentType? InstrumentType { get; }
        DateTime PreProcessingDate { get; }
        string ExperimentName { get; }
        string IlluminaLibraryId { get; }

        IEnumerable<RunUnitMetadata> Metadata { get; }

        bool CountsFileExists(RunUnitMetadata runUnitMetadata);
        CountsData GetCountsFile(RunUnitMetadata runUnitMetadata);

        /// <summary>
        /// Find the metadata that matches the specified block/panel and index plate.
        /// </summary>
        RunUnitMetadata Find(ProductType productType, Panel? panel, IndexPlateName indexPlate, LibraryNumber libraryNumber)
        {
            // SingleOrDefault throws InvalidOperationException when several entries match. No
            // match leads to an ExploreException whose message mentions the panel only when one
            // was given.
            RunUnitMetadata? foundMetadata = Metadata.SingleOrDefault(x => x.Matches(productType, panel, indexPlate, libraryNumber));

            return foundMetadata ??
                throw new ExploreException(panel is { } ? $"No metadata found for block/panel {panel} library number {libraryNumber} and index plate {indexPlate}"
                : $"No metadata found for {nameof(libraryNumber)} {libraryNumber} and index plate {indexPlate}");
        }

        /// <summary>
        /// Checks the <see cref="NgsRunFolderStatus"/> of the run folder based on the <see cref="ProductType"/>
        /// and the metadata
        /// </summary>
        NgsRunFolderStatus RunFolderProductTypeStatus(ProductType productType)
        {
            RunUnitMetadata? firstMetadata = Metadata.FirstOrDefault();
            // The empty check must come first. All on an empty sequence is true, so an empty
            // folder would otherwise report ProductTypeRunMismatch.
            if (firstMetadata == null)
            {
                return NgsRunFolderStatus.None;
            }

            if (Metadata.All(data => data.IndexPlate.ProductType != productType))
            {
                return NgsRunFolderStatus.ProductTypeRunMismatch;
            }

            // This is reached only when at least one entry matches, so any non-matching entry
            // means the run mixes product types.
            if (Metadata.Any(data => data.IndexPlate.ProductType != productType))
            {
                return NgsRunFolderStatus.MixedRun;
            }

            string? flowcellType = firstMetadata.IlluminaMetadata?.FlowcellType;
            // This applies to ExploreHT on S4 where every entry shares the flowcell type and
            // library number. A count other than 16, such as 12, gives CountsAssumedNotDetected,
            // while exactly 16 falls through to None.
            if (productType == ProductType.ExploreHT
                && flowcellType == "S4"
                && Metadata.All(data => data.IlluminaMetadata?.FlowcellType == flowcellType && data.LibraryNumber == firstMetadata.LibraryNumber)
                && Metadata.Count() != 16)
            {
                return NgsRunFolderStatus.CountsAssumedNotDetected;
            }

            return NgsRunFolderStatus.None;
        }
    }
}
