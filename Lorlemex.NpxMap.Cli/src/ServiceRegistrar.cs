/*
 * Builds the dependency-injection container for the CLI. Each command type is registered as
 * transient, along with logging, a singleton PanelService and a transient ProjectFactory. The
 * overload that takes a setup callback lets a caller add or override registrations before the
 * provider is built.
 */
using CliFx;
using Microsoft.Extensions.DependencyInjection;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project;

namespace Lorlemex.NpxMap.Cli;

/// <summary>
/// Static class for static methods for service registration.
/// </summary>
public static class ServiceRegistrar
{
    /// <summary>
    /// Registers the services to the service collection.
    /// </summary>
    public static IServiceProvider RegisterServices(this IReadOnlyList<Type> commandTypes)
    {
        return commandTypes.InitServiceCollection().BuildServiceProvider();
    }

    public static IServiceProvider RegisterServices(this IReadOnlyList<Type> commandTypes, Action<ServiceCollection>? setup)
    {
        ServiceCollection services = commandTypes.InitServiceCollection();
        // The setup callback runs after the defaults, so its registrations come last and win when
        // a single service is resolved. A null setup is simply skipped.
        setup?.Invoke(services);

        return services.BuildServiceProvider();
    }

    // ReSharper disable once ReturnTypeCanBeEnumerable.Local
    private static ServiceCollection InitServiceCollection(this IReadOnlyList<Type> commandTypes)
    {
        ServiceCollection services = new ServiceCollection();

        services.AddLogging(loggingBuilder => loggingBuilder.ConfigureCliLogging());

        foreach (Type type in commandTypes)
        {
            services.AddTransient(type);
        }

        // One PanelService instance is shared by every command resolved from this provider.
        services.AddSingleton<PanelService>();
        services.AddTransient<ProjectFactory>();

        return services;
    }
}
