/*
 * Supplies the shared System.Text.Json options: camelCase names, indented output, skipping or
 * rejecting unknown JSON members by choice, and converters for the project's enums and wrapper
 * types. DefaultOptions builds a fresh options object on each call and passes it through
 * AddConverters.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Lorlemex.NpxMap.Common;

public static class Serializer {
  public static JsonSerializerOptions DefaultOptions(bool allowUnmappedMembers = true) {
    // Skip ignores JSON properties that have no matching member, while Disallow makes
    // deserialization throw JsonException on them.
    return new JsonSerializerOptions {
      PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
      WriteIndented = true,
      UnmappedMemberHandling = allowUnmappedMembers
        ? JsonUnmappedMemberHandling.Skip
        : JsonUnmappedMemberHandling.Disallow
    }.AddConverters();
  }

  /// <summary>
  /// Registers the common JSON converters.
  /// </summary>
  /// <param name="options">JSON serialization options.</param>
  /// <returns>JSON serialization options with the added converters.</returns>
  public static JsonSerializerOptions AddConverters(this JsonSerializerOptions options) {
    // Mutates and returns the same instance. Converters must be added before the options are first
    // used, because System.Text.Json then freezes them, and calling this twice on one instance
    // registers each converter twice.
    options.Converters.Add(new DoubleConverter());
    // When more than one converter can handle a type, System.Text.Json uses the earliest in the
    // list, so order matters only where converters overlap.
    options.Converters.Add(new EnumConverter<AgreementInfo>());
    options.Converters.Add(new EnumConverter<Block>());
    options.Converters.Add(new EnumConverter<FilterType>());
    options.Converters.Add(new EnumConverter<IncludeReason>());
    options.Converters.Add(new EnumConverter<InclusionStatus>());
    options.Converters.Add(new EnumConverter<InstrumentType>());
    options.Converters.Add(new EnumConverter<ManualAssessment>());
    options.Converters.Add(new EnumConverter<NormalizationType>());
    options.Converters.Add(new EnumConverter<OperationType>());
    options.Converters.Add(new EnumConverter<Panel>());
    options.Converters.Add(new EnumConverter<PrimaryCause>());
    options.Converters.Add(new EnumConverter<ProductType>());
    options.Converters.Add(new EnumConverter<ProjectState>());
    options.Converters.Add(new EnumConverter<RoundingType>());
    options.Converters.Add(new EnumConverter<StepFailed>());
    options.Converters.Add(new EnumConverter<TransformFileType>());
    options.Converters.Add(new IIntegerTypeConverter<LibraryNumber>());
    options.Converters.Add(new IIntegerTypeConverter<WellIndex>());
    options.Converters.Add(new IndexPlateNameJsonConverter());
    options.Converters.Add(new IStringTypeConverter<AnalysisLabName>());
    options.Converters.Add(new IStringTypeConverter<DarId>());
    options.Converters.Add(new IStringTypeConverter<Email>());
    options.Converters.Add(new IStringTypeConverter<EstimatedPanel>());
    options.Converters.Add(new IStringTypeConverter<RunIdentifier>());
    options.Converters.Add(new IStringTypeConverter<FlowcellSide>());
    options.Converters.Add(new IStringTypeConverter<Name>());
    options.Converters.Add(new IStringTypeConverter<PlateId>());
    options.Converters.Add(new IStringTypeConverter<ProjectName>());
    options.Converters.Add(new IStringTypeConverter<ReportComment>());
    options.Converters.Add(new IStringTypeConverter<RunAnnotationComment>());
    options.Converters.Add(new IStringTypeConverter<SampleId>());
    options.Converters.Add(new IStringTypeConverter<SampleMatrix>());
    options.Converters.Add(new IStringTypeConverter<SamplePlate>());
    options.Converters.Add(new IStringTypeConverter<SampleSourcePlate>());
    // RunUnitId, SampleType and IndexPlateName are handled by dedicated converters rather than the
    // generic ones.
    options.Converters.Add(new RunUnitIdConverter());
    options.Converters.Add(new SampleTypeJsonConverter());
    return options;
  }
}
