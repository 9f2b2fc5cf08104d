using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace Lorlemex.NpxMap.Common;

public readonly record struct SoftwareInformation
{
    /// <summary>
    /// Builds a new instance on every access, re-reading the assembly attributes each time.
    /// </summary>
    public static SoftwareInformation Current => new();

    public Version Version { get; init; }
    public string InformationalVersion { get; init; }

    public string Name { get; init; }

    public string Company { get; init; }
    public string Copyright { get; init; }
    public string Description { get; init; }

    public string CopyrightText => Copyright;
    public string CopyrightTextNoYear => "© " + Company;
    public string SanitizedSoftwareName => Name.Replace("™", "");

    public SoftwareInformation(Version version, string name)
    {
        Version = version;
        InformationalVersion = version.ToString();
        Name = name;
        Company = Current.Company;
        Copyright = Current.Copyright;
        Description = Current.Description;
    }

    public SoftwareInformation()
    {
        var entryAssembly = System.Reflection.Assembly.GetEntryAssembly() ?? throw new InvalidOperationException("Could not load assembly when acquiring software information");

        // The version comes from the assembly holding this code, while the text fields come from
        // the entry assembly.
        Version = ParseSoftwareVersion();
        InformationalVersion = entryAssembly.GetCustomAttribute<System.Reflection.AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? string.Empty;
        Name = entryAssembly.GetCustomAttribute<System.Reflection.AssemblyProductAttribute>()?.Product ?? string.Empty;
        Company = entryAssembly.GetCustomAttribute<System.Reflection.AssemblyCompanyAttribute>()?.Company ?? string.Empty;
        Copyright = entryAssembly.GetCustomAttribute<System.Reflection.AssemblyCopyrightAttribute>()?.Copyright ?? string.Empty;
        Description = entryAssembly.GetCustomAttribute<System.Reflection.AssemblyDescriptionAttribute>()?.Description ?? string.Empty;
    }

    public void ValidatePanelArchive(Version archiveVersion, Version minimumVersion)
    {
        // Full System.Version comparison: software 1.2.0 with a minimum of 1.3.0 throws.
        if (Version < minimumVersion)
        {
            throw new ExploreException($"Currently installed software is too old to utilize this panel data archive : {Version} < {minimumVersion}");
        }

        // Major and minor are tested separately, so software 1.6 with archive 1.5 throws, as does
        // software 2.1 with archive 3.0, because 1 > 0.
        if (Version.Major > archiveVersion.Major || Version.Minor > archiveVersion.Minor)
        {
            throw new ExploreException($"Panel data archive is too old to be utilized by the currently installed software: {Version} > {archiveVersion}");
        }
    }

    public override string ToString()
    {
        return $"{Name} {Version}";
    }

    private static Version ParseSoftwareVersion()
    {
        var version = System.Reflection.Assembly.GetExecutingAssembly()?.GetName().Version ?? throw new InvalidOperationException("Unable to retrieve software version from assembly");
        return new Version(version.Major, version.Minor, version.Build);
    }
}
