using DuckDB.NET.Data;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Exports;
using Microsoft.Extensions.Logging.Abstractions;
using static Lorlemex.NpxMap.Tests.Exports.ExportTestData;

namespace Lorlemex.NpxMap.Tests.Exports;

/// <summary>
/// Transform configurations applied through DuckDB to an exported NPX parquet file, as the transform
/// command runs them, and the result read back.
/// </summary>
public class TransformTests : IDisposable
{
    private readonly DirectoryInfo _dir = Directory.CreateTempSubdirectory("npx-transform-");

    public void Dispose() => _dir.Delete(true);

    private FileInfo WriteNpxParquet()
    {
        var lot = Lot();
        var path = Path.Join(_dir.FullName, "NPX.parquet");
        new ParquetFile(ProjectMetadata(), PanelService(lot), [RunUnit(lot)]).WriteParquet(path, ExportProfile.NPXFile);
        return new FileInfo(path);
    }

    /// <summary>
    /// Parse, validate, load, apply and export, in the transform command's order.
    /// </summary>
    private FileInfo Transform(FileInfo input, string configJson, string outputName, HashSet<ColumnName>? required = null)
    {
        var configFile = new FileInfo(Path.Join(_dir.FullName, "config.json"));
        File.WriteAllText(configFile.FullName, configJson);
        var config = ExportConfigurationDto.Parse(configFile).Convert();
        var logger = NullLogger.Instance;

        using var connection = DatabaseMode.Memory.CreateConnection(256, logger);
        connection.Open();
        using var command = new TransformDBCommand(connection, logger);
        var columns = command.ParseColumnHeaders(input);
        config.Validate(required == null ? new ValidationContext(columns) : new ValidationContext(columns, required), logger);
        var metadata = command.ParseMetadata(input);
        metadata.Add("OriginalFileName", input.FullName);
        var table = new TableName("result");
        command.CreateTableFromFile(input, table, logger);
        foreach (var operation in config.Operations)
        {
            operation.Apply(command, table, logger);
        }
        var output = new FileInfo(Path.Join(_dir.FullName, outputName));
        config.GetFormatCommand(metadata).Export(command, output, table);
        return output;
    }

    private static List<Dictionary<string, object?>> Query(string sql)
    {
        using var connection = new DuckDBConnection("Data Source=:memory:");
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        using var reader = command.ExecuteReader();
        var rows = new List<Dictionary<string, object?>>();
        while (reader.Read())
        {
            rows.Add(Enumerable.Range(0, reader.FieldCount).ToDictionary(reader.GetName, i => reader.IsDBNull(i) ? null : reader.GetValue(i)));
        }
        return rows;
    }

    private const string Operations = """
        [
          {"type": "Filters", "data": [{"column": "SampleType", "filterType": "include", "values": ["SAMPLE"]},
                                       {"column": "Assay", "filterType": "exclude", "values": ["A14"]}]},
          {"type": "DropColumn", "data": {"column": "LorlemexID"}},
          {"type": "RenameColumn", "data": {"from": "DataAnalysisRefID", "to": "DarID"}},
          {"type": "Rounding", "data": {"column": "NPX", "decimals": 2, "type": "BankersRounding"}},
          {"type": "StaticColumn", "data": {"name": "Level", "default": "high",
                                            "conditions": [{"clause": "NPX < 0.0", "value": "low"}]}},
          {"type": "Mapping", "data": {"file": "mapping.csv", "defaultValue": "other"}},
          {"type": "Sort", "data": {"columns": ["Assay", "SampleID"]}}
        ]
        """;

    [Fact]
    public void Operations_AreAppliedAndWrittenAsCsvAndParquet()
    {
        var input = WriteNpxParquet();
        File.WriteAllText(Path.Join(_dir.FullName, "mapping.csv"), "Assay,Family\nA10,kinase\nA11,cytokine\n");
        string Config(string fileType) => $$"""
            {"version": 1, "fileType": "{{fileType}}", "delimiter": "|", "nullString": "NA",
             "exportedColumns": ["SampleID", "Assay", "UniProt", "NPX", "AssayQC", "SampleQC", "DarID", "Level", "Family"],
             "operations": {{Operations}}}
            """;

        var csv = Transform(input, Config("Delimited"), "out.csv");
        var parquet = Transform(input, Config("Parquet"), "out.parquet");

        var lines = File.ReadAllLines(csv.FullName);
        Assert.Equal("SampleID|Assay|UniProt|NPX|AssayQC|SampleQC|DarID|Level|Family", lines[0]);
        // 6 samples x 7 assays (3 controls + 4 included), sorted by assay then descending sample id
        Assert.Equal(42, lines.Length - 1);
        Assert.StartsWith("S6|A10|P00010|", lines[1]);
        Assert.EndsWith("|D10001|" + (lines[1].Split('|')[3].StartsWith('-') ? "low" : "high") + "|kinase", lines[1]);
        Assert.Contains(lines, l => l.StartsWith("S1|Ctrl1|") && l.EndsWith("|other"));

        var rows = Query($"SELECT * FROM read_parquet('{parquet.FullName}')");
        Assert.Equal(["SampleID", "Assay", "UniProt", "NPX", "AssayQC", "SampleQC", "DarID", "Level", "Family"], rows[0].Keys);
        Assert.Equal(42, rows.Count);
        Assert.DoesNotContain(rows, r => (string)r["Assay"]! == "A14");
        Assert.All(rows, r => Assert.Equal(Math.Round((double)r["NPX"]!, 2), (double)r["NPX"]!));
        Assert.All(rows, r => Assert.Equal((double)r["NPX"]! < 0 ? "low" : "high", r["Level"]));
        var metadata = Query($"SELECT decode(key) AS k, decode(value) AS v FROM parquet_kv_metadata('{parquet.FullName}')")
            .ToDictionary(r => (string)r["k"]!, r => (string)r["v"]!);
        Assert.Equal("NPX File", metadata["DataFileType"]);
        Assert.Equal(input.FullName, metadata["OriginalFileName"]);
    }

    [Fact]
    public void Unpivot_TurnsCountAndNpxIntoRows()
    {
        var input = WriteNpxParquet();
        var output = Transform(input, """
            {"version": 1, "fileType": "Parquet",
             "operations": [{"type": "Unpivot", "data": {"columns": ["Count", "NPX"]}}]}
            """, "long.parquet");

        var rows = Query($"SELECT ValueType, count(*) AS n FROM read_parquet('{output.FullName}') GROUP BY ValueType ORDER BY ValueType");
        Assert.Equal(["Count", "NPX"], rows.Select(r => r["ValueType"]));
        Assert.All(rows, r => Assert.Equal(AssaysPerBlock * WellTypes.Length, Convert.ToInt32(r["n"])));
    }

    [Theory]
    [InlineData("""{"type": "DropColumn", "data": {"column": "NPX"}}""", "Can't drop essential column NPX")]
    [InlineData("""{"type": "RenameColumn", "data": {"from": "Nope", "to": "X"}}""", "Can't rename column Nope, it was not found in column set")]
    [InlineData("""{"type": "Sort", "data": {"columns": ["Missing"]}}""", "Expected column Missing was not found in column set")]
    [InlineData("""{"type": "Reorder", "data": {}}""", "Could not convert Reorder to OperationType")]
    public void InvalidConfigurations_EndInTheirMessage(string operation, string message)
    {
        var input = WriteNpxParquet();
        var config = $$"""{"version": 1, "operations": [{{operation}}]}""";

        var error = Assert.ThrowsAny<ExploreException>(() => Transform(input, config, "never.csv"));
        Assert.Equal(message, error.Message);
        Assert.False(File.Exists(Path.Join(_dir.FullName, "never.csv")));
    }

    [Fact]
    public void InputWithoutARequiredColumn_IsRefused()
    {
        var input = WriteNpxParquet();

        var error = Assert.Throws<ExploreValidationException>(() =>
            Transform(input, """{"version": 1}""", "never.csv", [new ColumnName("NPX"), new ColumnName("PlateName")]));
        Assert.Equal("Essential column PlateName was not found in input column set", error.Message);
    }
}
