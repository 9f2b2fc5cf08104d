/*
 * Maps panel-file columns by header name onto Record properties, each through a converter into the
 * matching value type. Also defines the converter that parses the category column into
 * AssayCategory.
 */
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

internal sealed class RecordMap : ClassMap<Record>
{
    public RecordMap()
    {
        Map(m => m.Uniprot).Name("uniprot").TypeConverter<UniprotIdTypeConverter>();
        Map(m => m.GeneName).Name("gene_name").TypeConverter<AssayNameTypeConverter>();
        Map(m => m.Type).Name("assay_type").TypeConverter<AssayTypeTypeConverter>();
        Map(m => m.DarId).Name("data_analysis_ref_id").TypeConverter<DarIdTypeConverter>();
        Map(m => m.OID).Name("oid").TypeConverter<LorlemexIdTypeConverter>();
        Map(m => m.Category).Name("category").TypeConverter<AssayCategoryTypeConverter>();
        Map(m => m.Panel).Name("panel").TypeConverter<PanelTypeConverter>();
        Map(m => m.Block).Name("block").TypeConverter<BlockTypeConverter>();
        Map(m => m.ForwardBarcode).Name("fb").TypeConverter<ForwardBarcodeTypeConverter>();
        Map(m => m.ReverseBarcode).Name("rb").TypeConverter<ReverseBarcodeTypeConverter>();
        Map(m => m.BimodalDistribution).Name("bimodal_distribution").TypeConverter<BooleanConverter>();

        Map(m => m.LowerLimit).Name("pc_lower_limit").TypeConverter<LowerLimitTypeConverter>();
        Map(m => m.UpperLimit).Name("pc_upper_limit").TypeConverter<UpperLimitTypeConverter>();

        Map(m => m.PlateControlLotFactor).Name("pc_lot_fct").TypeConverter<PlateControlLotFactorTypeConverter>();
        // No converter is named, so CsvHelper's default bool conversion applies to this column.
        Map(m => m.InCV).Name("in_cv");
    }
}

internal sealed class AssayCategoryTypeConverter : DefaultTypeConverter
{
    public override object? ConvertFromString(string? text, IReaderRow row, MemberMapData memberMapData)
    {
        // Enum.Parse matches member names case-sensitively, so "Included" parses while "included"
        // or an unknown name throws ArgumentException. Only a null field gives the validation
        // exception.
        return Enum.Parse<AssayCategory>(text ?? throw new ExploreValidationException("Assay category can't be empty"));
    }
}
