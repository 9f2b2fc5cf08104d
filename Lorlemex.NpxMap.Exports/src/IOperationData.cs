/*
 * Contract for data that builds a transform operation from an export configuration.
 */
using DuckDB.NET.Data;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;


namespace Lorlemex.NpxMap.Exports;

public interface IOperationData
{
    public ITransformOperation Into(ExportConfigurationDto config);
}
