/*
 * Adds PAV quality estimates to an extended NPX file, either parquet or csv, by running a chain of
 * DuckDB statements on one connection. ExecuteAsync opens the connection, loads an embedded table
 * of per-assay model weights and the input file, and checks that the input has the required
 * columns. It then builds tables and views in a fixed order: per-model assay coverage, a joined
 * base table, a time-on-bench model and a temperature model per sample, and a combined score. Each
 * later view reads the ones before it, so the order in Calculate must be kept. The sorted result
 * is written beside the input, or into Output, under the input's name with a _PAV suffix and in
 * the input's format.
 */
using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;
using DuckDB.NET.Data;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Exports;
using System.Reflection;
using Lorlemex.NpxMap.Cli.Assets;
using System.Globalization;

namespace Lorlemex.NpxMap.Cli;

[Command("pav", Description = "Calculate PAV and returns new NPX file with PAV calculations")]
public class PavCommand(ILogger<PavCommand> logger) : ICommand 
{
    private readonly ILogger<PavCommand> _logger = logger;
    /// <summary>
    /// Maps each model name to its intercept, the Beta read from ModelWeights; it is filled by
    /// SetInterceptVariable and indexed by name by the two model views.
    /// </summary>
    private Dictionary<string, double> InterceptVariables { get; set; } = new();

    /// <summary>
    /// Starts unopened; ExecuteAsync replaces it through the Connection setter, which opens the new
    /// one.
    /// </summary>
    private DuckDBConnection _connection = new();
    /// <summary>
    /// Set from the input's columns in CreateTablesAndValidate. When true, later queries add an
    /// Included filter or sort key, so it must be set before Calculate runs.
    /// </summary>
    private bool IncludedColumnExists = false;

    /// <summary>
    /// The input files with which to add PAV calculations
    /// </summary>
    [CommandOption(
        "input",
        'i',
        IsRequired = true,
        Description = "The input Extended NPX file or CLI Data Export file to perform PAV calculations on."
    )]
    public required FileInfo Input { get; set; }

    /// <summary>
    /// The path for where the output should be stored.
    /// </summary>
    [CommandOption(
        "output",
        'o',
        IsRequired = false,
        Description = "Name of folder in which to save files, defaults to the folder of the input file if not set."
    )]
    public DirectoryInfo? Output { get; init; }
    public DatabaseMode Mode { get; set; }

    [CommandOption(
        "memory-limit",
        IsRequired = false,
        Description = "The memory limit in MB the program should adhere to. Will default to 80% of the available system memory if not set."
    )]
    public int? MemoryLimit { get; set; }
    public DuckDBConnection Connection
    {
        get => _connection;
        // Assigning opens the connection at once, so later commands on it need no separate Open
        // call.
        set
        {
            _connection = value;
            _connection.Open();
        }
    }
    /// <summary>
    /// Called only as the last step of ExecuteAsync.
    /// </summary>
    private void Dispose()
    {
        _connection.Dispose();
    }

    /// <summary>
    /// Gets the output path based on the output in the command inputs.
    /// </summary>
    private Output GetOutputPath()
    {
        // A set Output option wins; otherwise files go to the directory that Path.GetDirectoryName
        // returns for the input's full path.
        if (!string.IsNullOrWhiteSpace(Output?.FullName))
        {
            return new Output(Output.FullName);
        }
        return new Output(Path.GetDirectoryName(Input.FullName));
    }

    ///<summary>
    ///Executes the command.
    ///</summary>
    ///<param name="console">The console to use for input/output operations.</param>
    ///<returns>A task representing the execution of the command.</returns>
    public ValueTask ExecuteAsync(IConsole console)
    {
        // The steps run synchronously in this order, each relying on tables the previous one
        // created, and the returned task is already complete.
        Connection = Mode.CreateConnection(MemoryLimit, _logger);

        CreateTablesAndValidate();
                
        Calculate();

        Export( console );

        Dispose();

        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Loads the embedded semicolon-separated weights resource into ModelWeights, one row per assay
    /// and model, skipping the header line; each row supplies a weight W and its model's intercept
    /// Beta.
    /// </summary>
    private void GenerateModelWeightsTable()
     {
        using( var command = Connection.CreateCommand() )
        {

            command.CommandText =
                $"CREATE TABLE ModelWeights (LorlemexID VARCHAR, Product VARCHAR, DARID VARCHAR, Model VARCHAR, W DOUBLE, Beta DOUBLE)";
            
            command.ExecuteNonQuery();

            // A missing resource stream becomes an ExploreException before any table row is
            // written.
            using (Stream csvStream = Assembly.GetExecutingAssembly().GetManifestResourceStream( "pav-model-weights.csv" ) 
                ?? throw new ExploreException( "Could not find embedded weights file" ) )
            using (StreamReader reader = new StreamReader( csvStream ))
            {

                var data = reader.ReadToEnd().Split("\n");

                using var appender = Connection.CreateAppender( "ModelWeights" );

                foreach( var row in data.Skip(1) )
                {
                    var appendRow = appender.CreateRow();
                    var items = row.Split(";");

                    appendRow.AppendValue( items[ 0 ] );
                    appendRow.AppendValue( items[ 1 ] );
                    // The third field is not read; DARID is stored as an empty string on every
                    // row.
                    appendRow.AppendValue( "" );
                    appendRow.AppendValue( items[ 3 ] );
                    // Invariant culture makes a value such as 0.25 parse with a dot as separator
                    // whatever the machine's locale.
                    appendRow.AppendValue( double.Parse( items[ 4 ], CultureInfo.InvariantCulture ) );
                    appendRow.AppendValue( double.Parse( items[ 5 ], CultureInfo.InvariantCulture ) );
                    appendRow.EndRow();
                }
            }
        }
     }

    /// <summary>
    /// Creates new tables from the csv input files.
    /// </summary>
    private void CreateTablesAndValidate()
    {
        using var command = Connection.CreateCommand();

        // ModelWeights is created before input, and the same command object is then reused for
        // header validation.
        GenerateModelWeightsTable();

        command.CreateTableFromFile(Input, new TableName("input"), _logger);

        try
        {

            // Only these five columns are required; any other columns the file has are kept and
            // carried through to the output.
            ValidateColumnHeaders(command, "input", new List<string>() { "LorlemexID", "SampleID", "SampleType", "PCNormalizedNPX", "SampleQC" }, Input.Name);
        }
        catch (ExploreException ex)
        {
            // Wrapping in CommandException lets CliFx report the message, with the accepted input
            // types, as a command failure.
            throw new CommandException("Error when validate column headers: " + ex.Message + ". Input needs to be an extended NPX parquet or Cli data export file");
        }
        
        IncludedColumnExists = ColumnExists( "Included" );
    }

    private void Calculate()
    {
        // Intercepts are read first because both model views embed them in their SQL text.
        // preResult must exist before pavScoreTable, which selects from it, and both must exist
        // before result and sortedResult.
        SetInterceptVariable();

        CreateCheckHasAllAssays();

        CreateBaseCalculationTable();

        CalculateTimeOnBench();

        CalculateTemperatureModel();

        CombineResultStep1();

        CalculatePavScore();

        CombineResultStep2();

        SortResult();
    }

    /// <summary>
    /// Writes one AssayCheck row per sample and model, marking whether the sample has valid data
    /// for every assay that the model weights.
    /// </summary>
    private void CreateCheckHasAllAssays()
    {
        var validAssaysPerSample     = GetValidAssaysPerSampleFromInput();
        var assaysPerModel           = GetAssaysPerModel();

        using var command = Connection.CreateCommand();

        command.CommandText =
            $"CREATE TABLE AssayCheck (SampleID VARCHAR, Model VARCHAR, HasAllAssays VARCHAR)";
        
        command.ExecuteNonQuery();

        // A sample with no valid rows never enters the dictionary, so it gets no AssayCheck row;
        // its HasAllAssays is then NULL in basetable and it is left out of both models.
        foreach( var (SampleID, ValidAssays ) in validAssaysPerSample )
        {
            //Iterate over all models
            foreach( var (Model, ModelAssays ) in assaysPerModel )
            {
                //Calculating whether the sample has valid data for all assays of the Model
                var validAssaysPerSampleHasAllAssaysPerModel = !ModelAssays.Except(ValidAssays).Any();

                // Stored as text, which is why the model views compare HasAllAssays with the
                // string 'True'.
                var str = validAssaysPerSampleHasAllAssaysPerModel
                    ? "True"
                    : "False";

                using var insertCommand = Connection.CreateCommand();
                insertCommand.CommandText =
                    """
                    INSERT INTO AssayCheck (SampleID, Model, HasAllAssays)
                      VALUES (?, ?, ?)
                    """
                ;
                insertCommand.Parameters.Add(new DuckDBParameter(SampleID));
                insertCommand.Parameters.Add(new DuckDBParameter(Model));
                insertCommand.Parameters.Add(new DuckDBParameter(str));
                insertCommand.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Asks information_schema whether the input table has the column; the single result row holds
    /// a boolean, and false is returned if no row comes back.
    /// </summary>
    private bool ColumnExists( string columnName )
    {
         using var command = Connection.CreateCommand();
                command.CommandText = $"SELECT EXISTS (SELECT 1\nFROM information_schema.columns\nWHERE table_name='input' and column_name='{columnName}')";

                using var reader = command.ExecuteReader();

                var result = false;
                while( reader.Read() )
                {
                    result = reader.GetBoolean(0);
                }

                return result;
    }

    /// <summary>
    /// Collects, per SampleID, the distinct LorlemexIDs whose rows are not excluded from
    /// normalization and have a PCNormalizedNPX other than NaN.
    /// </summary>
    private Dictionary<string,List<string>> GetValidAssaysPerSampleFromInput()
    {
        using var command = Connection.CreateCommand();

        command.CommandText = $"SELECT DISTINCT SampleID, LorlemexID\nFROM input \nWHERE Normalization != 'EXCLUDED' AND PCNormalizedNPX != 'NaN'";
        if( IncludedColumnExists )
        {
            // Included acts as the boolean condition itself, so only rows where it is true pass.
            command.CommandText += " and Included";
        }

        using var reader = command.ExecuteReader();

        var assaysPerSample = new Dictionary<string, List<string>>();
        while( reader.Read() )
        {
            var sampleId = reader.GetString(0);
            var assayName = reader.GetString(1);

            if( assaysPerSample.ContainsKey(sampleId) )
            {
                assaysPerSample[sampleId].Add( assayName );
            }
            else
            {
                assaysPerSample.Add( sampleId, [assayName] );
            }
        }

        return assaysPerSample;
    }

    /// <summary>
    /// Groups the distinct LorlemexIDs of ModelWeights by Model; the local named sampleId holds the
    /// model name here.
    /// </summary>
    private Dictionary<string,List<string>> GetAssaysPerModel()
    {
        using var command = Connection.CreateCommand();

        command.CommandText = $"SELECT DISTINCT Model, LorlemexID\nfrom ModelWeights ";

        using var reader = command.ExecuteReader();

        var assaysPerModel = new Dictionary<string, List<string>>();
        while( reader.Read() )
        {
            var sampleId = reader.GetString(0);
            var assayName = reader.GetString(1);

            if( assaysPerModel.ContainsKey(sampleId) )
            {
                assaysPerModel[sampleId].Add( assayName );
            }
            else
            {
                assaysPerModel.Add( sampleId, [assayName] );
            }
        }

        return assaysPerModel;
    }


    /// <summary>
    /// Exports the data to a csv file.
    /// </summary>
    /// <param name="console">The console interface for input/output operations.</param>
    private void Export(
        IConsole console
    )
    {
        using var command = Connection.CreateCommand();
        // Only a parquet input has key-value metadata to carry over; a csv input gives csv output.
        var metaData = Path.GetExtension(Input.Name) == ".csv" ? new ParquetMetadata() : command.ParseMetadata(Input);
        // Records the tool version alongside the metadata carried over from a parquet input.
        metaData.Add("PAVCalculationsAddedWith", SoftwareInformation.Current.ToString());

        ITransformExportCommand export;
        if( Path.GetExtension(Input.Name) == ".csv" )
        {
            export = new CsvExportCommand();
        }
        else
        {
            export = new ParquetExportCommand(metaData);
        }
        
        // For example, input data.parquet becomes data_PAV.parquet, keeping the input's extension
        // and so its format.
        var fileName = Path.GetFileNameWithoutExtension(Input.Name) + "_PAV" + Path.GetExtension(Input.Name);
        var outputFile = new FileInfo( Path.Join( GetOutputPath().Value, fileName ) );
        // Only sortedResult is exported; the intermediate tables and views stay in the connection
        // until it is disposed.
        export.Export(command, outputFile, new TableName("sortedResult"));

        console.Output.WriteLine($"New file with PAV calculations exported to {outputFile.FullName}");
    }

    /// <summary>
    /// Sets the intercept variable for the QC metrics.
    /// </summary>
    private void SetInterceptVariable()
    {
        using var command = Connection.CreateCommand();
        command.CommandText = $"SELECT DISTINCT Model, Beta \nFROM ModelWeights";

        using var reader = command.ExecuteReader();

        var interceptValues = new Dictionary<string, double>();

        while( reader.Read() )
        {
            var model = reader.GetString(0);
            var value = reader.GetDouble( 1 );

            // Only the two model names used by the views are accepted; any other name in the
            // weights resource throws.
            if( model != "temperature" && model != "time-to-centrifugation" )
            {
                throw new ExploreException( $"Model \"{model} \" not recognized" );
            }
            // The query is DISTINCT on Model and Beta, so a model whose rows carry two different
            // Beta values comes back twice and throws here; all rows of one model must share one
            // Beta.
            if( interceptValues.ContainsKey( model ) )
            {
                throw new ExploreException( $"Model \"{model} \" already has an Intercept value added. Cannot contains multiples." );
            }

            interceptValues.Add( model, value );
        }
        
        InterceptVariables = interceptValues;

        _logger.LogDebug("Set Intercept values for the different models");
    }



    /// <summary>
    /// Creates the basetable.
    /// </summary>
    private void CreateBaseCalculationTable()
    {
        using var command = Connection.CreateCommand();

        // Joins each weight to the input rows of its assay and to that sample's AssayCheck flag,
        // keeping rows with SampleType SAMPLE and SampleQC PASS. Weights with no matching input
        // row drop out because the WHERE tests input columns.
        command.CommandText = $"CREATE TABLE basetable AS\nSELECT ModelWeights.LorlemexID, input.SampleID, W, PCNormalizedNPX, ModelWeights.Model, AssayCheck.HasAllAssays\nFROM ModelWeights \nLEFT JOIN input ON ModelWeights.LorlemexID = input.LorlemexID\nLEFT JOIN AssayCheck on AssayCheck.SampleID = input.SampleID and AssayCheck.Model = ModelWeights.Model\nWHERE SampleType='SAMPLE' AND SampleQC='PASS' " + ( IncludedColumnExists ? " and Included" : "");

        command.ExecuteNonQuery();

        _logger.LogDebug("Calculated base calculations.");
    }

    /// <summary>
    /// Calculates the time on bench model.
    /// </summary>
    private void CalculateTimeOnBench()
    {
         using var command = Connection.CreateCommand();

        // Samples lacking any assay of this model get no row here, so their values are NULL in
        // later joins.
        var modelName = "time-to-centrifugation";
        // Per sample, ysTimeOnBench is the intercept plus the sum of W times PCNormalizedNPX.
        // TimeOnBenchModel clamps it to 0..96, and the relative value divides the unclamped sum by
        // 24, then clamps to 0..1. For example, a sum of 30 gives TimeOnBench 30 and relative
        // 1.25, clamped to 1.
        command.CommandText = $"CREATE VIEW timeOnBenchTable AS\nSELECT SampleID, {InterceptVariables[modelName].ToString( CultureInfo.InvariantCulture  )} + SUM(W * PCNormalizedNPX) as ysTimeOnBench, ysTimeOnBench/24 as RelativeTimeOnBenchCalc,\nCASE \n\tWHEN ysTimeOnBench < 0 THEN 0\n\tWHEN ysTimeOnBench > 96 THEN 96\n\tELSE ysTimeOnBench\nEND AS TimeOnBenchModel,\nCASE \n\tWHEN RelativeTimeOnBenchCalc < 0 THEN 0\n\tWHEN RelativeTimeOnBenchCalc > 1 THEN 1\n\tELSE RelativeTimeOnBenchCalc\nEND AS RelativeTimeOnBenchModel\nFROM basetable\nWHERE Model='{modelName}' AND HasAllAssays='True'\nGROUP BY SampleID\nORDER BY SampleID";

        command.ExecuteNonQuery();

        _logger.LogDebug("Calculated Time on bench model.");
    }

    /// <summary>
    /// Calculates the temperature model.
    /// </summary>
    private void CalculateTemperatureModel()
    {
        using var command = Connection.CreateCommand();

        var modelName = "temperature";

        // Uses the same weighted sum with the temperature intercept, passed through the logistic
        // function: a sum of 0 gives 0.5, and a sum of 2 gives about 0.88.
        command.CommandText = $"CREATE VIEW temperatureTable AS\nSELECT SampleID, {InterceptVariables[modelName].ToString( CultureInfo.InvariantCulture  )} + SUM(W * PCNormalizedNPX) as ysTemperature, 1/(1 + EXP(-ysTemperature)) as TemperatureModel\nFROM basetable\nWHERE Model='{modelName}' AND HasAllAssays='True'\nGROUP BY SampleID\nORDER BY SampleID";

        command.ExecuteNonQuery();

        _logger.LogDebug("Calculated temperature model.");
    }

    /// <summary>
    /// Calculates the score model.
    /// </summary>
    private void CalculatePavScore()
    {
        using var command = Connection.CreateCommand();

        // Temperature above 0.5 selects a linear score in TimeOnBench. Otherwise a TimeOnBench
        // under 4 scores 0, from 24 upward rises linearly from 11.2, and in between follows a
        // quadratic. The raw score is divided by 40, clamped to 0..1, then banded: NULL gives 0,
        // under 0.125 gives 1, 0.375 and above gives 3, else 2. For example, Temperature 0.8 and
        // TimeOnBench 24 give 24.074, scaled 0.60, band 3.
        command.CommandText = $"CREATE VIEW pavScoreTable AS\nSELECT DISTINCT SampleID, \nCASE \n WHEN Temperature IS NULL THEN NULL\n WHEN TimeOnBench IS NULL THEN NULL\n WHEN Temperature > 0.5 THEN (6.77 + 0.721 * TimeOnBench)\n ELSE\n  CASE\n   WHEN TimeOnBench < 4 THEN 0.0\n   WHEN TimeOnBench >= 24 THEN 11.2 + (TimeOnBench - 24) * 0.721\n   ELSE 0.033 * TimeOnBench * TimeOnBench - 0.369 * TimeOnBench + 1.073\n  END\nEND AS RawScore,\nRawScore/40 AS ScaledScore,\n CASE \n \tWHEN ScaledScore IS NULL THEN NULL\n \tWHEN ScaledScore > 1 THEN 1\n   WHEN ScaledScore < 0 THEN 0\n \tELSE ScaledScore\n END AS CombinedScore,\n CASE\n   WHEN CombinedScore IS NULL THEN 0\n   WHEN CombinedScore < 0.125 THEN 1\n   WHEN CombinedScore >= 0.375 THEN 3\n   ELSE 2\n END AS CombinedScoreQual\nFROM preResult,";

        command.ExecuteNonQuery();
        
        _logger.LogDebug("Calculated input table.");
    }

    /// <summary>
    /// Combines the results from the different calculations into one table.
    /// </summary>
    private void CombineResultStep1()
    {
        var command = Connection.CreateCommand();

        // Keeps every input row, including rows left out of basetable, and attaches the per-sample
        // model values; samples with no model row get NULLs here.
        command.CommandText = $"CREATE VIEW preResult AS\nSELECT input.*, \ntimeOnBenchTable.TimeOnBenchModel AS TimeOnBench, \ntimeOnBenchTable.RelativeTimeOnBenchModel AS RelativeTimeOnBench, \ntemperatureTable.TemperatureModel AS Temperature\nFROM input \nLEFT JOIN timeOnBenchTable ON timeOnBenchTable.SampleID = input.SampleID\nLEFT JOIN temperatureTable ON temperatureTable.SampleID = input.SampleID";

        command.ExecuteNonQuery();

        _logger.LogDebug("Combined result from calculations with input data.");
    }

    /// <summary>
    /// Combines the results from the different calculations into one table.
    /// </summary>
    private void CombineResultStep2()
    {
        var command = Connection.CreateCommand();

        // Replaces the three raw model columns with rounded, renamed ones and adds the score and
        // its band, turning any NULL into the text 'NaN'; the column names come from Resources.
        command.CommandText = $"""
        CREATE TABLE result AS
        SELECT preResult.* EXCLUDE(TimeOnBench, RelativeTimeOnBench, Temperature),
        COALESCE(ROUND(preResult.TimeOnBench, 2), 'NaN') AS {Resources.TimeToCentrifugation},
        COALESCE(ROUND(preResult.RelativeTimeOnBench, 2), 'NaN') AS {Resources.RelativeTimeToCentrifugation},
        COALESCE(ROUND(preResult.Temperature, 2), 'NaN') AS {Resources.RelativePreparationTemperature},
        COALESCE(ROUND(pavScoreTable.CombinedScore, 2), 'NaN') AS {Resources.RelativePAVScore},
        COALESCE(pavScoreTable.CombinedScoreQual, 'NaN') AS {Resources.PAVScore},
        FROM preResult 
        LEFT JOIN pavScoreTable ON pavScoreTable.SampleID = preResult.SampleID
        """;

        command.ExecuteNonQuery();

        _logger.LogDebug("Combined result from calculations with input data.");
    }

    /// <summary>
    /// Sorts the input to same as result
    /// </summary>
    private void SortResult()
    {
        using var command = Connection.CreateCommand();

        // Orders by Included when present, then plate, panel, block, control assays before other
        // assays, assay, and well position. The position is the row letter's offset from A times
        // 12 plus the column number, so B3 gives 1*12+3 = 15 and sorts after A12 at 12.
        command.CommandText = $"CREATE TABLE sortedResult AS\t\nSELECT * \nFROM result\nORDER BY " + ( IncludedColumnExists ? "Included," : "") + " plateID, Panel, Block,\nCASE WHEN AssayType='ext_ctrl' then 1\n\tWHEN  AssayType='inc_ctrl' then 2\n\tWHEN  AssayType='amp_ctrl' then 3\n\tELSE 4\n\tEND ASC, \n\tAssay, (ASCII(SUBSTRING(WellID,1 ,1)) - 65)*12 + CAST(SUBSTRING(WellID, 2, LENGTH(WellID) - 1 )as INT)";

        command.ExecuteNonQuery();
        
        _logger.LogDebug("Sorted result to match input order of rows");
    }

    /// <summary>
    /// Reads all column names of the table and throws an ExploreException naming the first expected
    /// column not found; the match is exact and case-sensitive.
    /// </summary>
    private static void ValidateColumnHeaders(
        DuckDBCommand command,
        string tableName,
        List<string> expectedColumnNames,
        string filename
    )
    {
        command.CommandText = "SELECT column_name FROM information_schema.columns WHERE table_name = '"
            + tableName
            + "'";

        using var reader = command.ExecuteReader();
        List<string> columns = new();
        while (reader.Read())
        {
            columns.Add(reader.GetString(0));
        }

        foreach (var name in expectedColumnNames)
        {
            if (!columns.Contains(name))
            {
                throw new ExploreException($"Expected column \"{name}\" not found in file \"{filename}\"");
            }
        }
    }
}
