using Avalonia.Controls;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.Messaging;
using Lorlemex.Verity.Controls.Enumerations;
using Lorlemex.Verity.Controls.Interfaces;
using Lorlemex.Verity.Controls.Models;
using Lorlemex.Verity.Controls.Plots;
using Lorlemex.Verity.Controls.ViewModels;

namespace Lorlemex.Verity.Controls.Example;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();

        // Every icon of the library, in its default brush.
        foreach (var type in typeof(IconBase).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(IconBase))).OrderBy(t => t.Name))
        {
            var icon = (IconBase)Activator.CreateInstance(type)!;
            icon.Width = 24;
            icon.Margin = new Avalonia.Thickness(4);
            ToolTip.SetTip(icon, type.Name);
            Icons.Children.Add(icon);
        }

        LayoutPlate.DataContext = new PlateViewModel(
        [
            new PlateLayoutWellModel(1, 1, "S-0001", "Sample", null, "S", VerityColor.Blue200),
            new PlateLayoutWellModel(1, 2, "S-0002", "Sample", null, "S", VerityColor.Blue200, toolTipQcStatusText: ["QC warning"]),
            new PlateLayoutWellModel(2, 1, "NC-1", "Negative", "control", "NC", VerityColor.Teal300),
            new PlateLayoutWellModel(2, 2, "PC-1", "Plate", "control", "PC", VerityColor.Blue600, textColorIsWhite: true),
            new PlateLayoutWellModel(3, 1, "A-LONG-SAMPLE-ID-0003", "Sample", null, "S", VerityColor.Gold200),
            new PlateLayoutEmptyWellModel(3, 2, "E-1"),
            .. Enumerable.Range(3, 10).Select(column => new PlateLayoutNotUsedWellModel(1, column)),
        ], PlateType.PlateLayoutMap);

        DataPlate.DataContext = new PlateViewModel(
        [
            .. Enumerable.Range(0, 24).Select(i => new PlateDataWellModel(i / 12 + 1, i % 12 + 1, i == 5, i == 9, $"{i / 10.0:0.0}", i % 7 == 0 ? "S" : "", i / 11.5 - 1)),
            new PlateDataEmptyWellModel(3, 1, false, false, "", "NC"),
            new PlateDataWellModel(3, 2, false, false, "NaN", "", double.NaN),
        ], PlateType.PlateDataMap);

        Legend.ItemsSource = new List<LegendItemModel> { new(-1, "Low"), new(0, "Median"), new(1, "High") };

        WeakReferenceMessenger.Default.Send(new ToastMessage("The project was saved.", AlertType.Success));
        WeakReferenceMessenger.Default.Send(new ToastMessage("Sample S-0002 has a QC warning.", AlertType.Warning, "QC"));
        WeakReferenceMessenger.Default.Send(new ToastMessage("The export failed.", AlertType.Error));

        CompleteBox.ItemsSource = new List<string> { "Explore HT", "Explore 3072", "Target 96", "Target 48", "Flex", "Focus", "Reveal" };

        List<TreeNode> nodes =
        [
            new("Project A", [new("Run 1", []), new("Run 2", [])]),
            new("Project B", [new("Run 3", [])]),
        ];
        Tree.ItemsSource = nodes;
        // Selected once the tree has loaded and listens: the parent opens and is marked child-selected.
        Tree.Loaded += (_, _) => Dispatcher.UIThread.Post(() => Tree.SelectedItem = nodes[0].Children[1]);

        HeatMap.Source = DrawHeatMap(new HeatMapPlotViewModel(HeatMapData()));
    }

    private static HeatMapModel HeatMapData()
    {
        var intensities = new double[8, 12];
        for (var row = 0; row < 8; row++)
        for (var column = 0; column < 12; column++)
            intensities[row, column] = Math.Sin(row / 2.0) * Math.Cos(column / 3.0);

        return new HeatMapModel(intensities, intensities, new double[12],
            Enumerable.Range(1, 12).Select(i => $"A{i}").ToArray(),
            ["A", "B", "C", "D", "E", "F", "G", "H"],
            Enumerable.Range(1, 96).Select(i => $"W{i}").ToArray(), ["Plate 1"]);
    }

    /// <summary>
    /// The heat map is drawn by ScottPlot with the library's ColorMap and shown as an image.
    /// </summary>
    private static Bitmap DrawHeatMap(HeatMapPlotViewModel viewModel)
    {
        var data = viewModel.HeatmapData!;
        var plot = new ScottPlot.Plot();
        plot.Add.Heatmap(data.Intensities).Colormap = new ColorMap();
        plot.Axes.Bottom.SetTicks(Enumerable.Range(0, data.XAxis.Length).Select(i => (double)i).ToArray(), data.XAxis);
        plot.Axes.Left.SetTicks(Enumerable.Range(0, data.YAxis.Length).Select(i => (double)(data.YAxis.Length - 1 - i)).ToArray(), data.YAxis);
        return new Bitmap(new MemoryStream(plot.GetImageBytes(560, 320, ScottPlot.ImageFormat.Png)));
    }

    private record TreeNode(string Name, List<TreeNode> Children) : ITreeNode
    {
        public Guid NodeId { get; } = Guid.NewGuid();
    }
}
