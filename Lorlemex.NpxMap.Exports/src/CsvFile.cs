using System.Globalization;
using System.Runtime.InteropServices;
using CsvHelper;
using CsvHelper.Configuration;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Exports;

/// <summary>
/// Abstraction for writing NPX Manager data exports to a CSV file.
/// </summary>
public class CsvFile(
	IEnumerable<RunUnitData> runUnits,
	NormalizationType normalizationType,
	PanelService panelService,
	ExportFileType exportFileType = ExportFileType.NpxCsv)
{
	/// <summary>
	/// Row cap checked before writing, below the usual spreadsheet row limit so the file still
	/// opens in a spreadsheet.
	/// </summary>
	public const int MAX_NUMBER_OF_CSV_RECORDS = 1047000;

	/// <summary>
	/// Only included run units are kept; every count, statistic and row below works on this
	/// filtered list.
	/// </summary>
	private readonly List<RunUnitData> _runUnits = runUnits.Where(x => x.Info.Included).ToList();
	private readonly NormalizationType _normalizationType = normalizationType;
	private readonly ExportProfile _exportProfile = exportFileType switch
	{
		ExportFileType.NpxCsv => ExportProfile.NPXFile,
		ExportFileType.ExtendedNpxCsv => ExportProfile.ExtendedNPXFile,
		_ => throw new ArgumentException("Unexpected value of " + exportFileType.ToString(), nameof(exportFileType))
	};

	private readonly PanelService _panelService = panelService;

	/// <summary>
	/// Write data to a file from a specified path.
	/// </summary>
	/// <param name="path">Where to write the file.</param>
	/// <param name="checkNumberofRecords">Whether to check that the file will not exceed the limit on the number of records. Should be set to <c>true</c> unless you already called GetRecordsToBeWritten() or keeping it <c>true</c> would take too much time.</param>
	/// <param name="cancellationToken">Token to signal that writing should be cancelled.</param>
	/// <exception cref="InvalidOperationException">Thrown when number of records will exceed the CSV file limits.</exception>
	public async Task WriteAsync(string path, bool checkNumberofRecords = true, CancellationToken cancellationToken = default)
	{
		// Counting walks every block, assay and sample, so callers that already checked
		// GetRecordsToBeWritten can skip it.
		if (checkNumberofRecords)
		{
			CheckNumberOfRecords();
		}

		using StreamWriter writer = new(path);
		// Invariant culture keeps the decimal point a dot regardless of machine locale; semicolons
		// separate fields, which is why string values have semicolons removed.
		CsvConfiguration config = new(CultureInfo.InvariantCulture) { Delimiter = ";" };
		// The writer is disposed before the StreamWriter declared above, since using declarations
		// dispose in reverse order, so buffered rows are flushed first.
		using var csv = new CsvWriter(writer, config, false);
		switch (_exportProfile)
		{
			case ExportProfile.NPXFile:
				await csv.WriteRecordsAsync(new RecordGenerator<NpxFileDataPoint>(_panelService)
						.GenerateRecords(_runUnits, _normalizationType, GetAllowedSampleTypes()), cancellationToken).ConfigureAwait(true);
				break;
			case ExportProfile.ExtendedNPXFile:
				// Project statistics are computed over all included run units before any row is
				// generated, because inter-CV values are looked up per lot and assay.
				await csv.WriteRecordsAsync(new RecordGenerator<ExtendedNpxFileDataPoint>(_panelService)
						.GenerateRecords(_runUnits, _normalizationType,
							GetAllowedSampleTypes(),
							new StatisticsCalculation(_panelService)
								.CalculateProjectStatistics(_runUnits)), cancellationToken).ConfigureAwait(true);
				break;
		}
	}

	/// <summary>
	/// Write data to a file from a specified path.
	/// </summary>
	/// <param name="path">Where to write the file.</param>
	/// <param name="checkNumberofRecords">Whether to check that the file will not exceed the limit on the number of records. Should be set to <c>true</c> unless you already called GetRecordsToBeWritten() or keeping it <c>true</c> would take too much time.</param>
	/// <exception cref="InvalidOperationException">Thrown when number of records will exceed the CSV file limits.</exception>
	public void Write(string path, bool checkNumberofRecords = true)
	{
		if (checkNumberofRecords)
		{
			CheckNumberOfRecords();
		}

		using StreamWriter writer = new(path);
		CsvConfiguration config = new(CultureInfo.InvariantCulture) { Delimiter = ";" };
		using var csv = new CsvWriter(writer, config, false);
		switch (_exportProfile)
		{
			case ExportProfile.NPXFile:
				csv.WriteRecords(new RecordGenerator<NpxFileDataPoint>(_panelService)
						.GenerateRecords(_runUnits, _normalizationType, GetAllowedSampleTypes()));
				break;
			case ExportProfile.ExtendedNPXFile:
				csv.WriteRecords(new RecordGenerator<ExtendedNpxFileDataPoint>(_panelService)
						.GenerateRecords(_runUnits, _normalizationType,
							GetAllowedSampleTypes(),
							new StatisticsCalculation(_panelService)
								.CalculateProjectStatistics(_runUnits)));
				break;
		}
	}

	/// <summary>
	/// Get the number of records that will be written to the CSV file.
	/// </summary>
	/// <returns>The number of rows in the CSV file.</returns>
	public int GetRecordsToBeWritten()
		=> _runUnits.Select(unit => (unit.GetFilteredSamples(unit.GetSampleFilter(GetAllowedSampleTypes())), unit.Blocks))
			.Aggregate(0, (sum, unit) =>
			{
				// Rows per block are assays times filtered samples. For example, 2 blocks of 92
				// assays over 88 samples give 2 * 92 * 88 = 16192 rows for that run unit.
				int c = unit.Blocks.Select(block => block.GetAllAssays(includeAll: true).Count() * unit.Item1.Count()).Sum();
				return sum + c;
			});

	/// <summary>
	/// Non-finite values, such as the NaN used for missing data, become empty fields. Finite values
	/// keep at most four decimals, so 1.234567 becomes "1.2346" and 2.0 becomes "2".
	/// </summary>
	internal static string WriteCsvFloatValue(double value)
		=> double.IsFinite(value) ? value.ToString("0.####", NumberFormatInfo.InvariantInfo) : string.Empty;

	/// <summary>
	/// Commas and semicolons are stripped rather than quoted so a value cannot split into extra
	/// columns in readers using either separator.
	/// </summary>
	internal static string WriteCsvStringValue(string value)
		=> value.Replace(",", "").Replace(";", "");

	private void CheckNumberOfRecords()
	{
		if (GetRecordsToBeWritten() > MAX_NUMBER_OF_CSV_RECORDS)
		{
			throw new InvalidOperationException("Too many datapoints to write.");
		}
	}

	/// <summary>
	/// Sample types not in this list, such as EMPTY, are filtered out of every export.
	/// </summary>
	private static List<SampleType> GetAllowedSampleTypes()
		=> [SampleType.Sample, SampleType.SampleControl, SampleType.PlateControl, SampleType.NegativeControl];

	private sealed class NpxFileDataPoint : DataPoint
	{
		/// <summary>
		/// Parameterless constructor satisfies the new() constraint, so RecordGenerator can call
		/// Create on a blank instance.
		/// </summary>
		public NpxFileDataPoint() { }

		private NpxFileDataPoint(RunUnitData runUnitData, NormalizationType normalizationType, BlockData block,
			Well well, int sampleIndex, AssayData assay, int assayIndex,
			SampleExportData sampleExportData, BlockExportData blockExportData)
		{
			SampleID = WriteCsvStringValue(well.SampleId.ToString());
			SampleType = WriteCsvStringValue(well.SampleType.ToScreamingSnakeCase());
			WellID = WriteCsvStringValue(well.WellIndex.WellId);
			PlateID = WriteCsvStringValue(runUnitData.Info.ExternalPlateId.ToString());
			DataAnalysisRefID = WriteCsvStringValue(runUnitData.Info.DarId.ToString());
			LorlemexID = WriteCsvStringValue(assay.LorlemexId.ToString());
			UniProt = WriteCsvStringValue(assay.UniprotId.ToString());
			Assay = WriteCsvStringValue(assay.AssayName.ToString());
			AssayType = WriteCsvStringValue(assay.AssayType.ToExportedName());
			Panel = WriteCsvStringValue(runUnitData.Info.Panel.ToExportedName());
			Block = WriteCsvStringValue(block.Block.ToExportedName());
			// Non-assay entries always report a count of 0.
			Count = assay.AssayCategory != AssayCategory.Included ? 0 : sampleExportData.Counts[sampleIndex].Value;
			// ExtNPX is blanked when no values exist, the block QC is worse than PASS, the sample
			// failed block QC or the well is a negative control.
			double extNpx = (sampleExportData.ExtNPX.Count != 0
				&& block.BlockQcStatus <= BlockQCStatus.PASS
				&& !blockExportData.SampleBlockQcStatus[sampleIndex].IsFailed()
				&& well.SampleType != Lorlemex.NpxMap.Common.SampleType.NegativeControl)
				? sampleExportData.ExtNPX[sampleIndex].Value
				: double.NaN;
			ExtNPX = WriteCsvFloatValue(extNpx);
			// NPX is NaN only when the whole list is empty; otherwise the value at sampleIndex is
			// written as it stands.
			double npx = sampleExportData.NPX.Count == 0 ? double.NaN : sampleExportData.NPX[sampleIndex];
			NPX = WriteCsvFloatValue(npx);
			// Non-assay entries are marked EXCLUDED instead of the normalization name.
			Normalization = WriteCsvStringValue(assay.AssayCategory == AssayCategory.Included
				? normalizationType.ToExportedName()
				: "EXCLUDED");
			double pcNormalizedNpx = sampleExportData.PCNormalizedNPX.Count != 0
				? sampleExportData.PCNormalizedNPX[sampleIndex].Value
				: double.NaN;
			PCNormalizedNPX = WriteCsvFloatValue(pcNormalizedNpx);
			// Non-assay entries always report PASS, since they have no slot in AssayQcWarns.
			AssayQC = WriteCsvStringValue(assay.AssayCategory == AssayCategory.Included
				? block.AssayQcWarns[assayIndex].ToString()
				: AssayQcWarn.PASS.ToString());
			// For non-assay entries every QC input is forced to PASS, so sample QC does not depend
			// on block state.
			SampleQC = WriteCsvStringValue(WriterHelpers.GetSampleQC(assay.AssayCategory == AssayCategory.Included
				? blockExportData.SampleBlockQcWarn[sampleIndex]
				: SampleBlockQcWarn.PASS,
				assay.AssayCategory == AssayCategory.Included
					? blockExportData.SampleBlockQcFail[sampleIndex]
					: SampleBlockQcFail.PASS,
				assay.AssayCategory == AssayCategory.Included
					? block.BlockQcStatus
					: BlockQCStatus.PASS));
			SoftwareVersion = WriteCsvStringValue(runUnitData.Info.Version.SoftwareInformation.Version.ToString());
			SoftwareName = WriteCsvStringValue(runUnitData.Info.Version.SoftwareInformation.SanitizedSoftwareName);
			PanelDataArchiveVersion = WriteCsvStringValue(runUnitData.Info.Version.ReferenceValues.ToString());
			PreProcessingVersion = WriteCsvStringValue(runUnitData.Info.Metadata.PreProcessingSoftware.Version);
			PreProcessingSoftware = WriteCsvStringValue(runUnitData.Info.Metadata.PreProcessingSoftware.Name);
			// A missing instrument type is written as NA rather than left empty.
			InstrumentType = runUnitData.Info.Metadata.InstrumentType?.GetEnumDescription() ?? "NA";
		}

		public override DataPoint Create(RunUnitData runUnitData, NormalizationType normalizationType,
			BlockData block, Well well, int sampleIndex,
			AssayData assay, int assayIndex, ProjectStatistics projectStatistics,
			SampleExportData sampleExportData, BlockExportData blockExportData)
			=> new NpxFileDataPoint(runUnitData, normalizationType, block, well, sampleIndex,
				assay, assayIndex, sampleExportData, blockExportData);

		public string SampleID { get; private set; } = string.Empty;

		public string SampleType { get; private set; } = string.Empty;

		public string WellID { get; private set; } = string.Empty;

		public string PlateID { get; private set; } = string.Empty;

		public string DataAnalysisRefID { get; private set; } = string.Empty;

		public string LorlemexID { get; private set; } = string.Empty;

		public string UniProt { get; private set; } = string.Empty;

		public string Assay { get; private set; } = string.Empty;

		public string AssayType { get; private set; } = string.Empty;

		public string Panel { get; private set; } = string.Empty;

		public string Block { get; private set; } = string.Empty;

		public int Count { get; private set; }

		public string ExtNPX { get; private set; } = string.Empty;

		public string NPX { get; private set; } = string.Empty;

		public string Normalization { get; private set; } = string.Empty;

		public string PCNormalizedNPX { get; private set; } = string.Empty;

		public string AssayQC { get; private set; } = string.Empty;

		public string SampleQC { get; private set; } = string.Empty;

		public string SoftwareVersion { get; private set; } = string.Empty;

		public string SoftwareName { get; private set; } = string.Empty;

		public string PanelDataArchiveVersion { get; private set; } = string.Empty;

		public string PreProcessingVersion { get; private set; } = string.Empty;

		public string PreProcessingSoftware { get; private set; } = string.Empty;

		public string InstrumentType { get; private set; } = string.Empty;
	}

	private sealed class ExtendedNpxFileDataPoint : DataPoint
	{
		public ExtendedNpxFileDataPoint() { }

		private ExtendedNpxFileDataPoint(RunUnitData runUnitData, NormalizationType normalizationType,
			BlockData block, Well well, int sampleIndex,
			AssayData assay, int assayIndex, ProjectStatistics projectStatistics,
			SampleExportData sampleExportData, BlockExportData blockExportData)
		{
			// The extended row wraps a full standard row, so both exports share the same base
			// columns.
			NpxFileDataPoint = (NpxFileDataPoint)new NpxFileDataPoint().Create(runUnitData, normalizationType,
					block, well, sampleIndex, assay, assayIndex, projectStatistics, sampleExportData, blockExportData);
			// A missing intra-CV gives an empty field.
			IntraCV = WriteCsvFloatValue(assay.IntraCV?.Value ?? double.NaN);
			double interCv = GetInterCv(runUnitData, normalizationType, assay, projectStatistics);
			InterCV = WriteCsvFloatValue(interCv);
			// The QC columns hold raw enum values as integers, and 0 for non-assay entries.
			SampleBlockQCWarn = assay.AssayCategory == AssayCategory.Included
				? (int)blockExportData.SampleBlockQcWarn[sampleIndex]
				: 0;
			SampleBlockQCFail = assay.AssayCategory == AssayCategory.Included
				? (int)blockExportData.SampleBlockQcFail[sampleIndex]
				: 0;
			BlockQCFail = assay.AssayCategory == AssayCategory.Included
				? (int)block.BlockQcStatus
				: 0;
			AssayQCWarn = assay.AssayCategory == AssayCategory.Included
				? (int)block.AssayQcWarns[assayIndex]
				: 0;
		}

		private static double GetInterCv(RunUnitData runUnitData, NormalizationType normalizationType, AssayData assay, ProjectStatistics projectStatistics)
		{
			// Inter-CV is looked up by DarId and then LorlemexId. If either is absent the field is
			// empty.
			if (projectStatistics.TryGetValue(runUnitData.Info.DarId, out LotStatistics? lotStats)
				&& lotStats.AssayCVs.TryGetValue(assay.LorlemexId, out AssayStatistics? assayStats))
			{
				// Intensity uses the intensity-based inter-CV; every other normalization uses
				// the plate-control based one.
				return normalizationType == NormalizationType.Intensity
					? assayStats.InterCVInt.Value
					: assayStats.InterCVPc.Value;
			}
			return double.NaN;
		}

		public NpxFileDataPoint NpxFileDataPoint { get; private set; }

		public string IntraCV { get; private set; } = string.Empty;

		public string InterCV { get; private set; } = string.Empty;

		public int SampleBlockQCWarn { get; init; }

		public int SampleBlockQCFail { get; init; }

		public int BlockQCFail { get; init; }

		public int AssayQCWarn { get; init; }

		public override DataPoint Create(RunUnitData runUnitData, NormalizationType normalizationType, BlockData block,
			Well well, int sampleIndex, AssayData assay,
			int assayIndex, ProjectStatistics projectStatistics,
			SampleExportData sampleExportData, BlockExportData blockExportData)
		{
			// The extended format requires project statistics, which GenerateRecords otherwise
			// defaults to null.
			ArgumentNullException.ThrowIfNull(projectStatistics, nameof(projectStatistics));
			return new ExtendedNpxFileDataPoint(runUnitData, normalizationType,
				block, well, sampleIndex, assay, assayIndex, projectStatistics, sampleExportData, blockExportData);
		}
	}
}

/// <summary>
/// Helper class for generating <c>Record</c>s by their given attribute.
/// </summary>
/// <typeparam name="T">The types of data to be written.</typeparam>
internal class RecordGenerator<T>
	where T : DataPoint, new()
{
	private PanelService _panelService;

	/// <summary>
	/// Constructor for <c>RecordGenerator</c>.
	/// </summary>
	/// <param name="panelService">A class representing a collection of panels.</param>
	public RecordGenerator(PanelService panelService)
	{
		_panelService = panelService;
	}

	/// <summary>
	/// Extracts a list of records from a collection of run unit objects.
	/// </summary>
	/// <param name="runUnits">Data for the project to be exported.</param>
	/// <param name="normalizationType">What kind of normalization should be applied to the main NPX column in the CSV.</param>
	/// <param name="allowedSampleTypes">List of SampleTypes that should be exported.</param>
	/// <param name="projectStatistics">Statistics pertaining to the project, if required.</param>
	/// <returns>An enumerable list of type T that can be serialized into a CSV file.</returns>
	public IEnumerable<T> GenerateRecords(
		IEnumerable<RunUnitData> runUnits, NormalizationType normalizationType, List<SampleType> allowedSampleTypes,
		ProjectStatistics? projectStatistics = null)
	{
		// Each (run unit, block) pair is one pass, so a run unit's samples are emitted once per
		// block; the sample filter and QC lists are rebuilt per block to stay index-aligned with
		// the filtered samples.
		foreach ((RunUnitData runUnitData, BlockData block) in runUnits
			.SelectMany(runUnitData => runUnitData.Blocks.Select(block => (runUnitData, block))))
		{
			var filter = runUnitData.GetSampleFilter(allowedSampleTypes);

			var blockExportData = new BlockExportData
			{
				SampleBlockQcWarn = block.GetFilteredSampleBlockQcWarn(runUnitData.Info.GetAllSamples().Select(s => s.SampleType), filter).ToList(),
				SampleBlockQcFail = block.GetFilteredSampleBlockQcFail(filter).ToList(),
				SampleBlockQcStatus = block.GetFilteredSampleBlockQcStatus(filter).ToList()
			};

			var assayIndex = 0;
			// Every assay, excluded ones too, is written, as in the parquet export and as
			// GetRecordsToBeWritten counts them.
			foreach (var assay in block.GetAllAssays(includeAll: true))
			{
				SampleExportData sampleExportData = new()
				{
					Counts = assay.GetFilteredCounts(filter).ToList(),
					ExtNPX = assay.GetFilteredExtNpx(filter).ToList(),
					NPX = assay.GetFilteredNpx(filter, _panelService.Lot(runUnitData.Info.DarId), normalizationType).ToList(),
					PCNormalizedNPX = assay.GetFilteredPcNpx(filter).ToList()
				};

				var sampleIndex = 0;
				// sampleIndex is the position among filtered samples, matching the filtered
				// Counts, ExtNPX, NPX and QC lists built with the same filter.
				foreach (var x in runUnitData.GetFilteredSamples(filter))
				{
					// Rows are yielded lazily, so the CSV writer pulls them one at a time and the
					// full export is never held in memory.
					yield return (T)(new T().Create(runUnitData, normalizationType, block, x, sampleIndex++, assay, assayIndex,
						projectStatistics, sampleExportData, blockExportData));
				}

				// assayIndex advances only for Included-category entries, because it indexes
				// block.AssayQcWarns; non-assay entries reuse the current index and their data
				// points never read AssayQcWarns.
				if (assay.AssayCategory == AssayCategory.Included)
				{
					assayIndex++;
				}
			}
		}
	}
}

/// <summary>
/// Base for CSV row types: a blank instance acts as a factory building one filled row per sample
/// and assay.
/// </summary>
abstract class DataPoint
{
	public abstract DataPoint Create(RunUnitData runUnitData, NormalizationType normalizationType, BlockData block,
		Well well, int sampleIndex, AssayData assay, int assayIndex, ProjectStatistics projectStatistics,
		SampleExportData sampleExportData, BlockExportData blockExportData);
}

/// <summary>
/// Per-assay value lists, each indexed by filtered sample position.
/// </summary>
class SampleExportData
{
	public required List<Counts> Counts { get; set; }

	public required List<ExtNpx> ExtNPX { get; set; }

	public required List<double> NPX { get; set; }

	public required List<NpxPcNorm> PCNormalizedNPX { get; set; }
}

/// <summary>
/// Per-block QC lists, indexed by filtered sample position.
/// </summary>
class BlockExportData
{
	public required List<SampleBlockQcWarn> SampleBlockQcWarn { get; set; }

	public required List<SampleBlockQcFail> SampleBlockQcFail { get; set; }

	public required List<SampleBlockQcStatus> SampleBlockQcStatus { get; set; }
}
