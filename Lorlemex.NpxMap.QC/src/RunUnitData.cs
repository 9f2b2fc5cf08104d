using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC.DTO;

namespace Lorlemex.NpxMap.QC
{
    /// <summary>
    /// Lorlemex <see cref="RunUnit"/> Data provided for Quality Control Specification.
    /// </summary>
    public class RunUnitData
    {
        /// <summary>
        /// Gets or sets the unmapped datapoints.
        /// </summary>
        public CountsData UnmappedDatapoints { get; set; } = [];

        /// <summary>
        /// Gets or sets the Lorlemex <see cref="RunUnit"/> data.
        /// </summary>
        public required RunUnit Info { get; set; }

        /// <summary>
        /// Gets the collection of Lorlemex <see cref="BlockData"/> data.
        /// </summary>
        public required List<BlockData> Blocks { get; init; } = default!;

        #region Info

        /// <summary>
        /// Returns a Collection of all samples.
        /// </summary>
        /// <returns>Collection of all samples.</returns>
        public IEnumerable<Well> GetAllSamples() => Info.GetAllSamples();

        /// <summary>
        /// Returns a Collection of all samples. Based upon the filter.
        /// </summary>
        /// <param name="filter"><see cref="SampleFilter"/> used to filter samples.</param>
        /// <returns>Collection of all samples.</returns>
        public IEnumerable<Well> GetFilteredSamples(SampleFilter filter) => Info.GetFilteredSamples(filter);

        /// <summary>
        /// Creates a <see cref="SampleFilter"/> based upon <see cref="RunUnit.Samples"/>.
        /// </summary>
        /// <param name="allowedSampleType">Only include this sampletype.</param>
        /// <returns>A <see cref="SampleFilter"/> based upon <see cref="RunUnit.Samples"/>.</returns>
        public SampleFilter GetSampleFilter(SampleType allowedSampleType) => Info.GetSampleFilter(allowedSampleType);

        /// <summary>
        /// Creates a <see cref="SampleFilter"/> based upon <see cref="RunUnit.Samples"/>.
        /// </summary>
        /// <param name="allowedSampleTypes">Collection of sampletypes to include.</param>
        /// <returns>A <see cref="SampleFilter"/> based upon <see cref="RunUnit.Samples"/>.</returns>
        public SampleFilter GetSampleFilter(IEnumerable<SampleType> allowedSampleTypes) => Info.GetSampleFilter(allowedSampleTypes);

        #endregion Info

        #region Blocks
        /// <summary>
        /// Returns a collection of Blocks that are not failed.
        /// </summary>
        /// <returns>Collection of non-failed blocks.</returns>
        public IEnumerable<BlockData> GetNonFailedBlocks() => Blocks.Where(block => !block.IsFailed);

        /// <summary>
        /// Creates a <see cref="SampleFilter"/> based upon <see cref="RunUnit.Samples"/>.
        /// </summary>
        /// <param name="block"><see cref="Block"/>.</param>
        /// <param name="allowedSampleType"><see cref="SampleType"/> to include.</param>
        /// <returns>A <see cref="SampleFilter"/> based upon <see cref="RunUnit.Samples"/>, filters out failed samples.</returns>
        public SampleFilter GetSampleFilterNoFailed(BlockData block, SampleType allowedSampleType)
        {
            // The inclusion list is positional, one flag per well, and lines up with
            // Info.GetAllSamples only because SampleBlockQcStatus was built from the same
            // WellsForQc order.
            List<bool> filterInclusion = block.SampleBlockQcStatus.Select(status => !status.IsFailed()).ToList();
            return new SampleFilter(Info.GetAllSamples(), [allowedSampleType], filterInclusion);
        }

        /// <summary>
        /// Creates a <see cref="SampleFilter"/> based upon <see cref="RunUnit.Samples"/>.
        /// </summary>
        /// <param name="block"><see cref="Block"/>.</param>
        /// <param name="sampleTypes">List of <see cref="SampleType"/> to include.</param>
        /// <returns>A <see cref="SampleFilter"/> based upon <see cref="RunUnit.Samples"/>, filters out failed samples.</returns>
        public SampleFilter GetSampleFilterNoFailed(BlockData block, List<SampleType> sampleTypes)
        {
            // Same positional rule as the single-type overload: flag i belongs to sample i.
            List<bool> filterInclusion = block.SampleBlockQcStatus.Select(status => !status.IsFailed()).ToList();
            return new SampleFilter(Info.GetAllSamples(), sampleTypes, filterInclusion);
        }

        /// <summary>
        /// Returns a Collection of all assays.
        /// </summary>
        /// <param name="includeAll">Flag for whether to return all assays for blocks, or only latest per block, default is only latest per block.</param>
        /// <returns>Collection of all assays.</returns>
        public IEnumerable<AssayData> GetAllAssays(bool includeAll = false)
        {
            // This is a lazy iterator that yields assays block by block in Blocks order. Without
            // includeAll, only the latest assay per block is returned.
            foreach (BlockData block in Blocks)
            {
                foreach (AssayData assay in block.GetAllAssays(includeAll))
                {
                    yield return assay;
                }
            }
        }

        /// <summary>
        /// Returns a Collection of all non-control assays.
        /// </summary>
        /// <param name="includeAll">Flag for whether to return all assays for blocks, or only latest per block, default is only latest per block.</param>
        /// <returns>Collection of all non-control assays.</returns>
        public IEnumerable<AssayData> GetNonControlAssays(bool includeAll = false)
        {
            foreach (BlockData block in Blocks)
            {
                foreach (AssayData assay in block.GetNonControlAssays(includeAll))
                {
                    yield return assay;
                }
            }
        }
        #endregion Blocks

        #region Counts Data
        /// <summary>
        /// Gets a collection of Unmapped Datapoints.
        /// </summary>
        /// <returns>Collection of unmapped counts.</returns>
        public IEnumerable<CountsRow> GetUnmappedDatapoints() => UnmappedDatapoints;
        #endregion Counts Data

        #region QC Logic
        /// <summary>
        /// Returns all non-failed samples (All the repetitions).
        /// Used for I and B plots.
        /// </summary>
        /// <returns>Collection of non-failed samples.</returns>
        public IEnumerable<Well> GetAllNonFailedSamples(BlockData block)
        {
            // Includes samples, negative controls, plate controls and empty wells, so only failed
            // wells are left out.
            SampleFilter filter = GetSampleFilterNoFailed(block: block, [SampleType.Sample, SampleType.NegativeControl, SampleType.PlateControl, SampleType.Empty]);
            return GetFilteredSamples(filter);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="RunUnitData"/> class based upon a <see cref="Lot"/> using all assays in <see cref="Lot.Assays"/> including InternalControls and ExternalControls.
        /// </summary>
        /// <param name="lot">Contains all assays that are going to be processed.</param>
        /// <param name="plateLayout">Contains information about the samples in the plate.</param>
        /// <param name="countsData">Counts data from immunoassay report.</param>
        /// <param name="runUnitMetadata">Contains extra manually entered values for the run unit.</param>
        /// <param name="included">Determines whether the current plate should be included as a part of the RunUnit.</param>
        /// <returns>Instance of <see cref="RunUnitData"/>.</returns>
        /// <exception cref="ExploreValidationException">Thrown when the Assay and counts data is malformed.</exception>
        public static RunUnitData Create(Lot lot, PlateLayout plateLayout, CountsData countsData, RunUnitMetadata? runUnitMetadata, bool included = true)
        {
            // Get the samples to be processed by removing the lot samples.
            List<Well> samples = plateLayout.WellsForQc.ToList();

            // Dictionary of counts
            Dictionary<ForwardBarcode, List<CountsRow>> countsLookup = countsData.ToLookup();

            // The collection expression builds every block, and so runs every CreateAssayData call
            // and its Remove, before UnmappedDatapoints is read below. A lazy query here would
            // leave every row in the lookup and report it as unmapped.
            List<BlockData> blocks = [.. lot.DistinctBlocks().Select(block =>
            new BlockData
            {
                Block = block,
                Assays = [.. lot.NonControlAssays(block, AssaySelection.AllWithCounts).Select(assay => CreateAssayData(assay, samples, countsLookup))],
                AmpCtrl = CreateAssayData(lot.AmplificationControl(block),samples, countsLookup),
                ExtCtrl = CreateAssayData(lot.ExtensionControl(block),samples, countsLookup),
                IncCtrl = CreateAssayData(lot.IncubationControl(block), samples, countsLookup),
                SampleBlockQcStatus = [.. Enumerable.Repeat(SampleBlockQcStatus.NA, samples.Count)]
            })];

            RunUnitData runUnit = new()
            {
                Info = new RunUnit
                {
                    Version = new RunUnitVersion(LorlemexVersion.NormalizationAndQcSpecification, lot.Version),
                    Id = runUnitMetadata?.Id ?? new RunUnitId(),
                    Included = included,
                    DarId = lot.DarId,
                    Panel = lot.Panel,
                    PlateId = plateLayout.PlateId,
                    SamplePlate = plateLayout.SamplePlate,
                    SampleSourcePlate = plateLayout.SampleSourcePlate,
                    Samples = [.. plateLayout.WellsForQc],
                },
                Blocks = blocks,
                UnmappedDatapoints = new CountsData([.. countsLookup.Values.SelectMany(x => x)])
            };

            // Without metadata, Info keeps whatever Metadata default RunUnit gives it, and Id is a
            // new RunUnitId.
            if (runUnitMetadata != null)
            {
                runUnit.Info.Metadata = runUnitMetadata;
            }

            Dictionary<LorlemexId, Assay> lookup = lot.GetAssayLookup();

            // The indexer throws KeyNotFoundException if QC asks for an id that GetAssayLookup did
            // not return for this lot.
            runUnit.CalculateAndPerformQualityControl(lot, (LorlemexId lorlemexId) => lookup[lorlemexId].PlateControlLotFactor);

            return runUnit;
        }

        /// <summary>
        /// Recalculates an existing run against a lot and plate layout. When no counts are given,
        /// they are rebuilt from the earlier results.
        /// </summary>
        public static RunUnitData Create(RunUnitData fromRunUnit, Lot lot, PlateLayout plateLayout, CountsData? countsData)
        {
            // A recalculation may change the lot but never the panel. A panel change throws before
            // any counts are rebuilt.
            if (fromRunUnit.Info.Panel != lot.Panel)
            {
                throw new ExploreValidationException($"Illegal change of panel when recalculating panel plate {fromRunUnit.Info.Panel} != {lot.Panel}");
            }

            // If counts data was not supplied, reconstruct.
            countsData ??= fromRunUnit.ReconstructCountsData();

            // The old metadata carries the run id (Create uses metadata Id when present), so the
            // recalculated run keeps its id and its Included flag.
            return Create(lot, plateLayout, countsData, fromRunUnit.Info.Metadata, fromRunUnit.Info.Included);
        }

        private CountsData ReconstructCountsData()
        {
            // GetAllAssays(true) includes every assay per block, not just the latest, so the
            // rebuilt counts cover all barcodes that were read.
            CountsData countsData =
                [.. GetAllAssays(true) // We will take all assays, so we can reconstruct the entire countsdata.
                       .SelectMany(assay => // Selecting all Assay data
                           {
                               // The counts are matched to wells by position, not by well index.
                               // This relies on the counts keeping the WellsForQc order they were
                               // created with. Zip stops at the shorter sequence, so extra counts
                               // or extra wells are dropped without an error.
                               return assay.GetAllCounts() // Getting all the counts from the assay
                                    .Zip(GetAllSamples(), // We will zip the counts with the samples so we can match the counts with the samples
                                       (count, sample) => new { count, sample })
                                    .Select(item => new CountsRow // Creating the CountsRow from tuple.
                                       {
                                           SampleIndex = new SampleIndex(item.sample.WellIndex),
                                           ForwardBarcode = assay.ForwardBarcode.Value,
                                           Count = item.count.Value
                                       });
                           })];

            // The unmapped rows are added back so that a rebuilt run reports the same leftover
            // datapoints as the first run did.
            countsData.AddRange(GetUnmappedDatapoints()); // Add the unmapped datapoints
            return countsData;
        }
        #endregion QC Logic

        #region Create data for RunUnitData instance

        private static AssayData CreateAssayData(Assay assay, List<Well> samples, Dictionary<ForwardBarcode, List<CountsRow>> countsLookup)
        {
            List<Counts> counts = countsLookup.CountsForAssay(assay, samples);
            // Removing each consumed barcode is what leaves only unclaimed rows in the lookup.
            // Create builds UnmappedDatapoints from the leftover values after all blocks exist, so
            // a row read here is never also reported as unmapped.
            countsLookup.Remove(assay.ForwardBarcode);

            // Each assay needs exactly one count per well in WellsForQc, in the same order,
            // because counts are later matched to wells by position. For example, 3 wells with 2
            // counts for an assay throws.
            if (counts.Count != samples.Count)
            {
                throw new ExploreValidationException($"Number of samples in plate layout does not match number of samples in counts file for assay {assay.LorlemexId}");
            }

            return new AssayData()
            {
                ForwardBarcode = assay.ForwardBarcode,
                LorlemexId = assay.LorlemexId,
                AssayName = assay.AssayName,
                AssayType = assay.AssayType,
                AssayCategory = assay.AssayCategory,
                UniprotId = assay.UniprotId,
                Counts = counts,
                SystematicEffects = SystematicEffects.NA
            };
        }
        #endregion Create data for RunUnitData instance

        #region Get Plate Control failures

        /// <summary>
        /// Lists wells flagged MissingSampleIndex in each block, together with their counts. The
        /// three-way Zip relies on CountsPerSample, the statuses and Info.Samples having equal
        /// length and order. Zip truncates silently otherwise.
        /// </summary>
        public List<WellWithCounts> SamplesWithLowTotalCounts() => [.. Blocks
                .SelectMany(block => block.CountsPerSample
                    .Zip(block.SampleBlockQcStatus, Info.Samples)
                    .Where(sampleTuple => sampleTuple.Second.HasFlag(SampleBlockQcStatus.MissingSampleIndex))
                    .Select(sampleTuple => new WellWithCounts
                    {
                        Block = block.Block,
                        Well = sampleTuple.Third,
                        Counts = sampleTuple.First
                    }))];

        /// <summary>
        /// Pairs each well's amplification, extension and incubation counts for the block, then
        /// keeps wells whose status reports an internal control failure. Order alignment is the
        /// same as in SamplesWithLowTotalCounts.
        /// </summary>
        public List<SampleWithLowInternalControlCount> SamplesLowInternalControlCounts() => [.. Blocks
                .SelectMany(block => block.AmpCtrl.Counts.Zip(block.ExtCtrl.Counts, block.IncCtrl.Counts)
                    .Select(ctrlCounts => (ampCount: ctrlCounts.First, extCount: ctrlCounts.Second, incCount: ctrlCounts.Third))
                    .Zip(Info.Samples, block.SampleBlockQcStatus)
                    .Select(sampleTuple => (ctrlCounts: sampleTuple.First, sampleInfo: sampleTuple.Second, qcStatus: sampleTuple.Third))
                    .Where(sample => sample.qcStatus.IsInternalCtrlQcFailed())
                    .Select(sampleTuple => new SampleWithLowInternalControlCount
                    {
                        Block = block.Block,
                        Well = sampleTuple.sampleInfo,
                        AmplificationCount = sampleTuple.ctrlCounts.ampCount,
                        ExtensionCount = sampleTuple.ctrlCounts.extCount,
                        IncubationCount = sampleTuple.ctrlCounts.incCount
                    }))];

        /// <summary>
        /// One entry per block and well whose status marks a plate control failure. The same well
        /// can appear once per block.
        /// </summary>
        public List<PlateControlsWithWarnings> DeviatingPlateControls() => [.. Blocks
                .SelectMany(block => Info.Samples
                    .Zip(block.SampleBlockQcStatus, (sampleInfo, qcStatus) => new { sampleInfo, qcStatus })
                    .Where(sample => sample.qcStatus.IsPcQcFailed())
                    .Select(sample => new PlateControlsWithWarnings
                    {
                        Block = block.Block,
                        Well = sample.sampleInfo,
                        QcStatus = sample.qcStatus
                    }))];
        /// <summary>
        /// Wells whose status reports a low incubation control ratio, repeated per block.
        /// </summary>
        public List<ExternalControlsWithLowIncRatio> ExternalControlsWithLowIncRatios() => [.. Blocks
               .SelectMany(block => Info.Samples
                .Zip(block.SampleBlockQcStatus, (sampleInfo, qcStatus) => new { sampleInfo, qcStatus })
                .Where(sample => sample.qcStatus.IsLowIncCtrlRatioFailed())
                .Select(sample => new ExternalControlsWithLowIncRatio(block.Block, sample.sampleInfo)))];

        /// <summary>
        /// Wells flagged SampleInsteadOfNegativeControlOrEmptyFail, per block.
        /// </summary>
        public List<NegativeControlAndEmptyWithFails> FailedNegativeControlsAndEmpty() => [.. Blocks
                .SelectMany(block => Info.Samples
                    .Zip(block.SampleBlockQcStatus, (sampleInfo, qcStatus) => new { sampleInfo, qcStatus })
                    .Where(sample => sample.qcStatus.HasFlag(SampleBlockQcStatus.SampleInsteadOfNegativeControlOrEmptyFail))
                    .Select(sample => new NegativeControlAndEmptyWithFails
                    {
                        Block = block.Block,
                        Well = sample.sampleInfo
                    }))];
        #endregion Get Plate Control failures
    }
}
