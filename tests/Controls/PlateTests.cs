/*
 * Checks how the plate view model orders and validates its cells, how well models combine failure
 * and warning flags, and what the Plate control draws for each cell model. The view model and
 * model tests build objects directly and read PlateCells or the flags. The drawing tests go
 * through Show, which binds a view model as the Plate's DataContext and opens a headless window,
 * so the templates are applied before the visual tree is searched.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.VisualTree;
using Lorlemex.Verity.Controls;
using Lorlemex.Verity.Controls.Enumerations;
using Lorlemex.Verity.Controls.Extensions;
using Lorlemex.Verity.Controls.Models;
using Lorlemex.Verity.Controls.ViewModels;

namespace Lorlemex.NpxMap.Tests.Controls;

public class PlateTests
{
    [Fact]
    public void ViewModelPutsRowHeadersThenColumnHeadersThenSamples()
    {
        // A single unused well at row 2, column 3; the test expects it to come after every header
        // cell.
        var sample = new PlateLayoutNotUsedWellModel(2, 3);

        var cells = new PlateViewModel([sample], PlateType.PlateLayoutMap).PlateCells;

        // Eight row headers (A–H) and twelve column headers (1–12) for a 96-well plate, plus the
        // one sample, give 21 cells.
        Assert.Equal(8 + 12 + 1, cells.Count);
        Assert.Equal(["A", "B", "C", "D", "E", "F", "G", "H"], cells.Take(8).Cast<HeaderRowModel>().Select(h => h.Header));
        // Row headers sit in grid column 0, and column headers sit in grid row 0 and carry the
        // view model's plate type.
        Assert.All(cells.Take(8).Cast<HeaderRowModel>(), h => Assert.Equal(0, h.GridColumn));
        Assert.Equal(Enumerable.Range(1, 12).Select(i => i.ToString()), cells.Skip(8).Take(12).Cast<HeaderColumnModel>().Select(h => h.Header));
        Assert.All(cells.Skip(8).Take(12).Cast<HeaderColumnModel>(), h => Assert.Equal((0, PlateType.PlateLayoutMap), (h.GridRow, h.PlateType)));
        Assert.Same(sample, cells.Last());
    }

    [Fact]
    public void ViewModelRejectsSamplesItCannotPlace()
    {
        // Positions fill row by row: i = 95 gives (8, 12), and i = 96 gives (9, 1), a 97th sample
        // beyond the 8 × 12 wells.
        var tooMany = Enumerable.Range(0, 97).Select(i => (PlateCellModel)new TransparentWellModel(i / 12 + 1, i % 12 + 1)).ToList();

        Assert.Throws<ArgumentException>(() => new PlateViewModel(tooMany, PlateType.PlateDataMap));
        // Two cells at the same position (1, 1) must also be rejected.
        Assert.Throws<ArgumentException>(() => new PlateViewModel([new TransparentWellModel(1, 1), new PlateLayoutNotUsedWellModel(1, 1)], PlateType.PlateDataMap));
        // Row 0 is where the column headers sit, so a sample placed there is rejected.
        Assert.Throws<ArgumentException>(() => new PlateViewModel([new TransparentWellModel(0, 4)], PlateType.PlateDataMap));
    }

    [Fact]
    public void DataWellFailureOutranksWarning()
    {
        // A data well that is both failed and warned reports no warning, while an empty data well
        // keeps its warning flag.
        Assert.False(new PlateDataWellModel(1, 1, hasWarning: true, isFailed: true, "1.2", "S", 0.3).HasWarning);
        Assert.True(new PlateDataEmptyWellModel(1, 1, hasWarning: true, isFailed: true, "", "S").HasWarning);
    }

    [AvaloniaFact]
    public void PlateDrawsEachCellModel()
    {
        var plate = Show(new PlateViewModel(
        [
            new PlateLayoutWellModel(1, 1, "SAMPLE-0123456789-XYZ", "Sample", null, "S", VerityColor.Blue300),
            new PlateLayoutNotUsedWellModel(1, 2),
        ], PlateType.PlateLayoutMap));

        var texts = plate.GetVisualDescendants().OfType<TextBlock>().ToList();
        // The layout map names its header text blocks PlateLayoutHeader, one for each of the 20
        // headers.
        Assert.Equal(8 + 12, texts.Count(t => t.Name == "PlateLayoutHeader"));
        // The long sample name is expected to be shortened to its start and end around an
        // ellipsis.
        Assert.Contains(texts, t => t.Text == "SAMPLE...89-XYZ");
        Assert.Contains(texts, t => t.Name == "SizeIndependent" && t.Text == "Not used");
        var inner = plate.GetVisualDescendants().OfType<Border>().First(b => b.Name == "PlateLayoutWellBorderInner");
        // The well's colour is expected to reach the inner border's background as a solid brush.
        Assert.Equal(VerityColor.Blue300.GetAvaloniaColor(), ((ISolidColorBrush)inner.Background!).Color);
    }

    [AvaloniaFact]
    public void DataWellsShowFailureAndWarningIcons()
    {
        var plate = Show(new PlateViewModel(
        [
            new PlateDataWellModel(1, 1, hasWarning: false, isFailed: true, "1.2", "", 0.3),
            new PlateDataWellModel(1, 2, hasWarning: true, isFailed: false, "0.4", "", 0.1),
        ], PlateType.PlateDataMap));
        var emptyPlate = Show(new PlateViewModel([new EmptyPlateModel("No data", ["Run the QC first"], PlateType.PlateDataMap)], PlateType.PlateDataMap));

        var descendants = plate.GetVisualDescendants().ToList();
        // One failed well should draw exactly one CloseIcon, and one warned well exactly one
        // FlagSolidIcon.
        Assert.Single(descendants.OfType<CloseIcon>());
        Assert.Single(descendants.OfType<FlagSolidIcon>());
        Assert.Equal(8 + 12, descendants.OfType<TextBlock>().Count(t => t.Name == "PlateDataHeader"));
        var empty = Assert.Single(emptyPlate.GetVisualDescendants().OfType<EmptyPlateDynamic>());
        // EmptyPlateDynamic is expected to expose the plate type as its name string.
        Assert.Equal(("No data", "PlateDataMap"), (empty.Title, empty.PlateType));
    }

    [AvaloniaFact]
    public void HideSampleTypeSetsTheStyleClass()
    {
        // The style class has to follow the property whether it is set in the initializer, through
        // the CLR setter or through SetValue.
        var plate = new Plate { HideSampleType = true };
        Assert.Contains("hide-sample-type", plate.Classes);

        plate.HideSampleType = false;
        Assert.DoesNotContain("hide-sample-type", plate.Classes);

        plate.SetValue(Plate.HideSampleTypeProperty, true);
        Assert.Contains("hide-sample-type", plate.Classes);
    }

    private static Plate Show(PlateViewModel viewModel)
    {
        var plate = new Plate { DataContext = viewModel };
        // Showing the window applies the templates and runs layout; the wide size gives all 13
        // grid columns room to be drawn.
        new Window { Content = plate, Width = 1400, Height = 700 }.Show();
        return plate;
    }
}
