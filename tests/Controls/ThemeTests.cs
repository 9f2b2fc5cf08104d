/*
 * Headless UI tests that host library controls in a window and check what their theme's templates
 * produce. Every listed templated control must get visual children and a nonzero size. The
 * gradient legend's bar must get a brush with the expected stops. The paginator's template parts
 * must follow its page state, and the type properties on Alert and Chip must drive their derived
 * flags. Every test goes through Show, which hosts the control and forces layout before any visual
 * tree or bounds are read.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.VisualTree;
using Lorlemex.Verity.Controls;

namespace Lorlemex.NpxMap.Tests.Controls;

/// <summary>
/// The library's theme gives its templated controls a template.
/// </summary>
public class ThemeTests
{
    /// <summary>
    /// Each row names one control type; Activator needs a public parameterless constructor, and the
    /// cast needs the type to derive from TemplatedControl.
    /// </summary>
    [AvaloniaTheory]
    [InlineData(typeof(Alert))]
    [InlineData(typeof(Banner))]
    [InlineData(typeof(CustomBanner))]
    [InlineData(typeof(Toast))]
    [InlineData(typeof(Card))]
    [InlineData(typeof(Chip))]
    [InlineData(typeof(ProjectRadioButton))]
    [InlineData(typeof(CompoundRadioButton))]
    [InlineData(typeof(CompoundRadioButtonContainer))]
    [InlineData(typeof(QcViewBase))]
    [InlineData(typeof(ListIconHeader))]
    [InlineData(typeof(NewProjectIconHeader))]
    [InlineData(typeof(PlusIconHeader))]
    [InlineData(typeof(LegendColorBox))]
    [InlineData(typeof(LegendColorBoxChequered))]
    [InlineData(typeof(LegendColorBoxDynamic))]
    [InlineData(typeof(LegendColorBoxStriped))]
    [InlineData(typeof(LegendColorCircle))]
    [InlineData(typeof(LegendColorCircleChequered))]
    [InlineData(typeof(LegendColorCircleDynamic))]
    [InlineData(typeof(LegendColorCircleSectored))]
    [InlineData(typeof(EmptyPlateDynamic))]
    [InlineData(typeof(LorlemexTree))]
    public void TemplatedControlIsDrawn(Type type)
    {
        var control = (TemplatedControl)Activator.CreateInstance(type)!;
        Show(control);

        // A control without an applied template has no visual children and measures to zero, so
        // together these two checks show that the theme gave it a template.
        Assert.NotEmpty(control.GetVisualChildren());
        Assert.True(control.Bounds.Width > 0 && control.Bounds.Height > 0);
    }

    [AvaloniaFact]
    public void GradientBarLegendFillsItsTemplateBar()
    {
        // For this range, with its middle at 0, the test expects the first stop at offset 0, the
        // eighth at 0.5 and the last at 1.
        var legend = new ColorGradientBarLegend { MinColorValue = -1, MiddleColorValue = 0, MaxColorValue = 1 };
        Show(legend);

        // Single fails if the template holds no rectangle named ColorBarRectangle, or more than
        // one.
        var bar = legend.GetVisualDescendants().OfType<Rectangle>().Single(r => r.Name == "ColorBarRectangle");
        var stops = Assert.IsType<LinearGradientBrush>(bar.Fill).GradientStops;
        Assert.Equal((Color.Parse("#154D7A"), 0.0), (stops[0].Color, stops[0].Offset));
        Assert.Equal((Color.Parse("#FCFCFF"), 0.5), (stops[7].Color, stops[7].Offset));
        Assert.Equal((Color.Parse("#AD1401"), 1.0), (stops[^1].Color, stops[^1].Offset));
    }

    [AvaloniaFact]
    public void PaginatorTemplateShowsPagesAndSteps()
    {
        // 95 items at 25 per page make ceil(95 / 25) = 4 pages, so the page list holds 1 to 4 and
        // Previous starts disabled on page 1.
        var paginator = new Paginator { ItemCount = 95, ItemsPerPage = 25 };
        Show(paginator);
        var parts = paginator.GetVisualDescendants().OfType<Control>().Where(c => c.Name is "PART_Pages" or "PART_Previous" or "PART_Next").ToDictionary(c => c.Name!);

        Assert.Equal([1, 2, 3, 4], ((ListBox)parts["PART_Pages"]).ItemsSource!.Cast<int>());
        Assert.False(parts["PART_Previous"].IsEnabled);

        ((Button)parts["PART_Next"]).Command!.Execute(null);
        // The Next button's command is run directly rather than clicked; the template must then
        // enable Previous and select 2 in the page list.
        Assert.Equal(2, paginator.CurrentPage);
        Assert.True(parts["PART_Previous"].IsEnabled);
        Assert.Equal(2, ((ListBox)parts["PART_Pages"]).SelectedItem);
        // Lowering ItemCount to 40 is expected to change ItemsPerPage from 25 to 30.
        paginator.ItemCount = 40;
        Assert.Equal(30, paginator.ItemsPerPage);
    }

    [AvaloniaFact]
    public void TypeFlagsFollowTheType()
    {
        var alert = new Alert();
        Show(alert);
        // The type is set after the control is shown, so the template must react to the change,
        // leaving the error icon as the only visible icon.
        alert.AlertType = AlertType.Error;
        Assert.IsType<ErrorIcon>(Assert.Single(alert.GetVisualDescendants().OfType<IconBase>(), icon => icon.IsVisible));

        var chip = new Chip();
        var isNegative = new TextBlock();
        // The binding reads IsNegative through the property system, so the text follows it only if
        // setting ChipType raises a change for IsNegative; a true bool shows as "True".
        isNegative.Bind(TextBlock.TextProperty, new Avalonia.Data.Binding(nameof(Chip.IsNegative)) { Source = chip });
        chip.ChipType = ChipType.Negative;
        Assert.Equal("True", isNegative.Text);
    }

    private static void Show(Control control)
    {
        // UpdateLayout measures and arranges at once, so Bounds and the visual tree are ready
        // without waiting for the dispatcher.
        new Window { Content = control, Width = 800, Height = 600 }.Show();
        control.UpdateLayout();
    }
}
