/*
 * Checks the searchable drop-down control in a headless window. Text typed into its inner text box
 * narrows the inner list box to the items that contain it, ignoring case. Its row converter splits
 * an item's text into runs and sets every match in bold.
 */
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.Threading;
using Lorlemex.Verity.Controls;
using Lorlemex.Verity.Controls.Converters;

namespace Lorlemex.NpxMap.Tests.Controls;

public class CompleteBoxTests
{
    [AvaloniaFact]
    public void TypingFiltersTheListIgnoringCase()
    {
        var box = new LorlemexCompleteBox { Width = 200, ItemsSource = new List<string> { "Apple", "Banana", "Pineapple" } };
        new Window { Content = box }.Show();
        var textBox = box.FindControl<TextBox>("TextBox")!;
        var listBox = box.FindControl<ListBox>("ListBox")!;

        // Before anything is typed, the first item of the source is already selected.
        Assert.Equal("Apple", box.SelectedItem);

        textBox.Text = "APP";
        // RunJobs drains the UI dispatcher queue, so work queued by the text change has run before
        // the list is read.
        Dispatcher.UIThread.RunJobs();
        // "APP" matches "Apple" at its start and "Pineapple" in its middle, and the source order
        // is kept; "Banana" is dropped.
        Assert.Equal(["Apple", "Pineapple"], listBox.ItemsSource!.Cast<string>());
        Assert.Equal("APP", box.SearchText);

        textBox.Text = "kiwi";
        Dispatcher.UIThread.RunJobs();
        Assert.Empty(listBox.ItemsSource!.Cast<string>());

        textBox.Text = "";
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(3, listBox.ItemsSource!.Cast<string>().Count());
    }

    [AvaloniaFact]
    public void RowTextMarksEveryMatchBold()
    {
        // The converter takes the item text and the search text as a two-value array and returns a
        // TextBlock. The runs keep the item's own casing while matching "PAP" regardless of case.
        var row = (TextBlock)CompleteBoxItemConverter.Instance.Convert(["Papaya pap", "PAP"], typeof(object), null, System.Globalization.CultureInfo.InvariantCulture)!;

        var runs = row.Inlines!.Cast<Run>().Select(r => (r.Text, r.FontWeight == FontWeight.Bold)).ToList();
        Assert.Equal([("Pap", true), ("aya ", false), ("pap", true)], runs);
    }
}
