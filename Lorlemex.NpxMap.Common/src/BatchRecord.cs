/*
 * Reads a batch CSV into BatchRecord objects through a CsvHelper class map that binds each
 * property to a column header. The plate identifier column is turned into a PlateId by a custom
 * converter that rejects a null cell.
 */
namespace Lorlemex.NpxMap.Common
{
    using CsvHelper.Configuration;
    using System;

    /// <summary> Represents a batch run. </summary>
    public class BatchRecord
    {
        public required string ProductType { get; set; }
        public required string PlateLayoutFile { get; set; }
        public required PlateId PlateId { get; set; }
        public required string DarId { get; set; }
        public required string CountsFile { get; set; }
        /// <summary>
        /// Only this member and the next are nullable and not required, so their columns can be
        /// left empty.
        /// </summary>
        public string? Normalization { get; set; }
        public string? AssayDefinitionsReferenceFile { get; set; }
    }

    public sealed class BatchRecordMap : ClassMap<BatchRecord>
    {
        public BatchRecordMap()
        {
            // Order matters: First the mandatory ones
            Map(m => m.ProductType).Name("product");
            Map(m => m.PlateLayoutFile).Name("plate_file");
            Map(m => m.PlateId).Name("plate_id")!.TypeConverter<PlateIdConverter>();
            Map(m => m.DarId).Name("lot_nr");
            Map(m => m.CountsFile).Name("count_file");
            Map(m => m.Normalization).Name("normalization");
            Map(m => m.AssayDefinitionsReferenceFile).Name("D7206");
        }
    }

    internal sealed class PlateIdConverter : CsvHelper.TypeConversion.DefaultTypeConverter
    {
        public override object ConvertFromString(string text, CsvHelper.IReaderRow row, CsvHelper.Configuration.MemberMapData memberMapData)
        {
            // A null cell throws here before the PlateId constructor runs; the text passed is used
            // as the exception's parameter name.
            return new PlateId(text ?? throw new ArgumentNullException("PlateId row can not be null"));
        }
    }
}
