// Stand-in for the CliFx library, written for this project (CliFx is not served here).
using System.Reflection;
using System.Runtime.CompilerServices;
using CliFx.Attributes;

namespace CliFx;

/// <summary>
/// Collects the command types and the settings of a <see cref="CliApplication"/>.
/// </summary>
public class CliApplicationBuilder
{
    private readonly List<Type> _commandTypes = new();
    private string? _title;
    private string? _description;
    private string? _executableName;
    private Func<IReadOnlyList<Type>, IServiceProvider>? _typeActivator;

    public CliApplicationBuilder AddCommands(IEnumerable<Type> commandTypes)
    {
        foreach (Type type in commandTypes)
        {
            if (!_commandTypes.Contains(type))
                _commandTypes.Add(type);
        }

        return this;
    }

    /// <summary>
    /// Adds every non-abstract <see cref="ICommand"/> with a <see cref="CommandAttribute"/> in the
    /// calling assembly.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public CliApplicationBuilder AddCommandsFromThisAssembly() =>
        AddCommands(Assembly.GetCallingAssembly().GetTypes().Where(t =>
            t is { IsClass: true, IsAbstract: false } && typeof(ICommand).IsAssignableFrom(t) &&
            t.GetCustomAttribute<CommandAttribute>() != null));

    public CliApplicationBuilder SetTitle(string title)
    {
        _title = title;
        return this;
    }

    public CliApplicationBuilder SetDescription(string? description)
    {
        _description = description;
        return this;
    }

    public CliApplicationBuilder SetExecutableName(string executableName)
    {
        _executableName = executableName;
        return this;
    }

    /// <summary>
    /// Debug and preview directives are not offered by this stand-in; the callers turn them off.
    /// </summary>
    public CliApplicationBuilder AllowDebugMode(bool isAllowed = true) => this;

    /// <inheritdoc cref="AllowDebugMode"/>
    public CliApplicationBuilder AllowPreviewMode(bool isAllowed = true) => this;

    /// <summary>
    /// Sets the function that builds, from all command types, the provider the chosen command is
    /// resolved from.
    /// </summary>
    public CliApplicationBuilder UseTypeActivator(Func<IReadOnlyList<Type>, IServiceProvider> typeActivator)
    {
        _typeActivator = typeActivator;
        return this;
    }

    public CliApplication Build()
    {
        string entryName = Assembly.GetEntryAssembly()?.GetName().Name ?? "app";
        return new CliApplication(_commandTypes, _title ?? entryName, _description, _executableName ?? entryName,
            _typeActivator);
    }
}
