namespace Lorlemex.NpxMap.Cli;

/// <summary>
/// The input files whose JSON schema the schema command prints.
/// </summary>
public enum SchemaType
{
    Fastq,
    Runs,
    Create
}
