/*
 * Stamps a run unit's results with the calculation spec, reference-value version and software that
 * produced them, and checks that stamp against the current spec and a given panel data archive
 * version. The two-argument constructor fills in the current software, and JSON deserialization
 * uses the three-argument one.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC;

public readonly struct RunUnitVersion
{
    public int CalculationSpec { get; init; }

    public Version ReferenceValues { get; init; }

    public SoftwareInformation SoftwareInformation { get; init; }

    public RunUnitVersion(int calculationSpec, Version referenceValues) : this(calculationSpec, referenceValues, SoftwareInformation.Current)
    {
    }

    [JsonConstructor]
    public RunUnitVersion(int calculationSpec, Version referenceValues, SoftwareInformation softwareInformation)
    {
        CalculationSpec = calculationSpec;
        ReferenceValues = referenceValues;
        SoftwareInformation = softwareInformation;
    }

    internal bool IsCalculationUpToDate(Version panelDataArchive)
        => LorlemexVersion.NormalizationAndQcSpecification == CalculationSpec && panelDataArchive == ReferenceValues;

    internal bool IsSoftwareQcOutdated()
        => LorlemexVersion.NormalizationAndQcSpecification < CalculationSpec;

    /// <summary>
    /// True only if the archive is older than ReferenceValues and the spec is at least 5, so spec 4
    /// with an older archive gives false.
    /// </summary>
    internal bool IsPanelDataOutdated(Version panelDataArchive)
        => panelDataArchive.CompareTo(ReferenceValues) < 0 && CalculationSpec >= 5;

    public override bool Equals([NotNullWhen(true)] object? obj) =>
       obj is RunUnitVersion version &&
              CalculationSpec == version.CalculationSpec &&
              EqualityComparer<Version>.Default.Equals(ReferenceValues, version.ReferenceValues) &&
              SoftwareInformation == version.SoftwareInformation;

    /// <summary>
    /// Hashes the same three fields that Equals compares, so equal values hash alike.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(CalculationSpec, ReferenceValues, SoftwareInformation);
}
