using Avalonia;
using Avalonia.Headless;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Themes.Fluent;

[assembly: AvaloniaTestApplication(typeof(Lorlemex.NpxMap.Tests.Controls.TestApp))]

namespace Lorlemex.NpxMap.Tests.Controls;

/// <summary>
/// The headless application the [AvaloniaFact] tests run in: Fluent and the library's theme, as a
/// host includes them.
/// </summary>
public class TestApp : Application
{
    public override void Initialize()
    {
        Styles.Add(new FluentTheme());
        Styles.Add(new StyleInclude(new Uri("avares://Lorlemex.NpxMap.Tests/"))
        {
            Source = new Uri("avares://Lorlemex.Verity.Controls/src/Themes/VerityTheme.axaml"),
        });
    }

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
