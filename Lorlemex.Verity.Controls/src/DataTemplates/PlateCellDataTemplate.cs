/*
 * Turns plate cell models into Avalonia controls for a plate grid, using a data template whose
 * build function picks a builder by the model's runtime type. Header models become text blocks.
 * Layout-map wells go through one shared builder that stacks a sample id, sample-type text and an
 * outline. Data wells, filled or empty, end in one detail builder that adds a sample-type label
 * and a failure or warning icon. All methods are static and keep no state, so every call builds a
 * fresh control tree.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using Avalonia.Media;
using Lorlemex.Verity.Controls.Common;
using Lorlemex.Verity.Controls.Enumerations;
using Lorlemex.Verity.Controls.Extensions;
using Lorlemex.Verity.Controls.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;


namespace Lorlemex.Verity.Controls.DataTemplates;


public class PlateCellDataTemplate
{
    /// <summary>
    /// Width of the failure icon only; the warning flag icon uses a literal 14 instead.
    /// </summary>
    private const int IconWidth = 16;
    /// <summary>
    /// Fraction of each gradient's stops that is skipped before the dark-stop check in
    /// BuildPlateDataCommonWell; 0.75 keeps the last quarter.
    /// </summary>
    private const double DarkerColorCutOff = 0.75;

    /// <summary>
    /// These strings are the text shown in the well and also the markers that
    /// BuildPlateLayoutCommonWell compares sampleType against to choose its layout.
    /// </summary>
    private const string NotUsedType = "Not used";
    private const string EmptyType = "Empty";

    /// <summary>
    /// A new template is created on each read of this property. Its match rejects only null, so any
    /// non-null model reaches BuildPlateCell. Recycling is off, so a control built for one cell is
    /// not reused for another.
    /// </summary>
    public static FuncDataTemplate<PlateCellModel> PlateCell => new(
        plateCell => plateCell is not null,
        BuildPlateCell,
        supportsRecycling: false
    );

    private static Control BuildPlateCell(PlateCellModel cell)
    {
        // Arms are tested from top to bottom, so a model type that derives from another listed
        // type must come before it. A PlateCellModel subtype with no arm passes the template's
        // match and then throws ArgumentException here, while the control is being built.
        return
            cell switch
            {
                HeaderRowModel headerRow => BuildRowHeader(headerRow),
                HeaderColumnModel headerColumn => BuildColumnHeader(headerColumn),
                PlateLayoutWellModel layoutWell => BuildPlateLayoutWell(layoutWell),
                PlateLayoutNotUsedWellModel => BuildPlateLayoutNotUsedWell(),
                PlateLayoutEmptyWellModel layoutWell => BuildPlateLayoutEmptyWell(layoutWell),
                PlateDataWellModel dataWell => BuildPlateDataCommonWell(dataWell),
                PlateDataEmptyWellModel emptyWell => BuildPlateDataEmptyWell(emptyWell),
                TransparentWellModel => new Border { Name = "PlateDataWellBorder" },
                EmptyPlateModel emptyPlate => new EmptyPlateDynamic
                {
                    Title = emptyPlate.TitleText,
                    TextRows = emptyPlate.RowsText,
                    PlateType = emptyPlate.PlateType.ToString(),
                },
                _ => throw new ArgumentException($"Model of variable \"cell\" with value \"{cell}\" not recognized"),
            };
    }

    private static TextBlock BuildColumnHeader(HeaderColumnModel headerModel)
    {
        // Column headers sit bottom-centred with a 2-unit gap below. The control name depends only
        // on whether the plate is a layout map.
        var textBlock = new TextBlock
        {
            Name = headerModel.PlateType == PlateType.PlateLayoutMap ? "PlateLayoutHeader" : "PlateDataHeader",
            Text = headerModel.Header,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Bottom,
            Margin = new Thickness(0, 0, 0, 2),
        };

        textBlock.AddClasses([
            "size-11",
            "light",
            "black",
        ]);

        return textBlock;
    }

    private static TextBlock BuildRowHeader(HeaderRowModel headerModel)
    {
        // Unlike column headers, row headers are left-aligned and vertically centred, with a
        // 2-unit gap on the right and letter spacing 1.
        var textBlock = new TextBlock
        {
            Name = headerModel.PlateType == PlateType.PlateLayoutMap ? "PlateLayoutHeader" : "PlateDataHeader",
            Text = headerModel.Header,
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(0, 0, 2, 0),
            LetterSpacing = 1,
        };

        textBlock.AddClasses([
            "size-11",
            "light",
            "black",
        ]);

        return textBlock;
    }


    private static Panel BuildPlateLayoutNotUsedWell()
    {
        // Passes an empty id, no tooltip and an empty QC list. Because sampleType equals
        // NotUsedType, the common builder takes its single-text branch, so the id and the empty
        // text colour are never read.
        return
            BuildPlateLayoutCommonWell(
                sampleId: "",
                sampleType: NotUsedType,
                sampleTypeShort: NotUsedType,
                VerityColor.Alpha400.GetSolidColorBrush(),
                [
                    "white",
                    "normal",
                    "size-11",
                ],
                sampleIdTextColor: "",
                toolTip: false,
                [],
                NotUsedType);
    }

    private static Panel BuildPlateLayoutEmptyWell(PlateLayoutEmptyWellModel well)
    {
        // The transparent background and the EmptyType marker make the common builder centre both
        // sample-type texts. The tooltip still lists the id and the QC rows.
        return
            BuildPlateLayoutCommonWell(
                sampleId: well.SampleId,
                sampleType: EmptyType,
                sampleTypeShort: EmptyType,
                backGroundColor: new SolidColorBrush(Colors.Transparent),
                [
                    "dark-gray",
                    "normal",
                    "size-11",
                ],
                sampleIdTextColor: "black",
                toolTip: true,
                well.ToolTipQcStatusText,
                sampleTypeToolTip: EmptyType);
    }

    private static Panel BuildPlateLayoutWell(PlateLayoutWellModel well)
    {
        var sampleIdTextColor = well.TextColorIsWhite ? "white" : "black";
        var sampleTypeToolTip = string.IsNullOrWhiteSpace(well.SampleTypeLine2) ? well.SampleTypeLine1 : well.SampleTypeLine1 + " " + well.SampleTypeLine2;
        var sampleType = string.IsNullOrWhiteSpace(well.SampleTypeLine2) ? well.SampleTypeLine1 : well.SampleTypeLine1 + "\n" + well.SampleTypeLine2;
        var sampleId = well.SampleId;
        var shortSampleType = well.SampleTypeShort;
        var backGroundColor = well.BackgroundColor.GetSolidColorBrush();

        return
            BuildPlateLayoutCommonWell(
                sampleId,
                sampleType,
                sampleTypeShort: shortSampleType,
                backGroundColor,
                [
                    "semi-bold",
                    "size-11",
                    sampleIdTextColor,
                ],
                sampleIdTextColor,
                toolTip: true,
                well.ToolTipQcStatusText,
                sampleTypeToolTip);
    }

    /// <summary>
    /// Builds one layout-map well: an inner rounded border that holds the background and content,
    /// plus an outer 1-unit outline, layered in a plain Panel. The classes passed in go on both
    /// sample-type texts; the id gets fixed classes plus sampleIdTextColor. sampleId must be
    /// non-null whenever sampleType differs from NotUsedType, because its length is read.
    /// </summary>
    private static Panel BuildPlateLayoutCommonWell(
        string sampleId,
        string sampleType,
        string sampleTypeShort,
        SolidColorBrush backGroundColor,
        List<string> sampleTypeTextClasses,
        string sampleIdTextColor,
        bool toolTip,
        List<string> qcStatusTextRows,
        string sampleTypeToolTip)
    {
        var outerBorder = new Border
        {
            Name = "PlateLayoutWellBorderOuter",
            CornerRadius = new CornerRadius(3.5),
            BorderThickness = new Thickness(1),
            BorderBrush = VerityColor.Alpha400.GetSolidColorBrush(),
        };

        var border = new Border
        {
            Name = "PlateLayoutWellBorderInner",
            Margin = new Thickness(1),
            CornerRadius = new CornerRadius(4),
            Padding = new Thickness(4),
            Background = backGroundColor,
        };

        // Tooltip lines appear in the order id, sample type, then QC rows, and a blank id or type
        // is skipped. qcStatusTextRows is read only in this branch.
        if (toolTip)
        {
            var toolTipContent = new StackPanel { Margin = new Thickness(0) };

            if (!string.IsNullOrWhiteSpace(sampleId))
            {
                toolTipContent.Children.Add(new TextBlock { Text = sampleId });
            }

            if (!string.IsNullOrWhiteSpace(sampleTypeToolTip))
            {
                toolTipContent.Children.Add(new TextBlock { Text = sampleTypeToolTip });
            }

            if (qcStatusTextRows.Count > 0)
            {
                toolTipContent.Children.AddRange(qcStatusTextRows.Select(row => new TextBlock { Text = row }));
            }

            ToolTip.SetTip(border, toolTipContent);
            ToolTip.SetPlacement(border, PlacementMode.Right);
        }

        var textBlock = new TextBlock
        {
            Name = "SampleTypeFull",
            Text = sampleType,
            TextWrapping = TextWrapping.Wrap,
        };

        var textBlockShort = new TextBlock
        {
            Name = "SampleTypeShort",
            Text = sampleTypeShort,
        };

        textBlock.AddClasses(sampleTypeTextClasses);
        textBlockShort.AddClasses(sampleTypeTextClasses);

        var panel = new DockPanel();
        // The branch is chosen by comparing text. Any sampleType equal to NotUsedType gets the
        // centred layout without an id, whichever caller passed it.
        if (sampleType == NotUsedType)
        {
            // Renaming drops the "SampleTypeFull" name in this case. The short text is never added
            // here.
            textBlock.Name = "SizeIndependent";
            textBlock.HorizontalAlignment = HorizontalAlignment.Center;
            textBlock.VerticalAlignment = VerticalAlignment.Center;

            panel.Children.Add(textBlock);
        }
        else
        {
            textBlock.VerticalAlignment = VerticalAlignment.Bottom;
            textBlock.LetterSpacing = 0.8;

            textBlockShort.VerticalAlignment = VerticalAlignment.Bottom;
            textBlockShort.LetterSpacing = 0.8;

            // Empty wells centre both texts; other layout wells keep the default horizontal
            // alignment.
            if (sampleType == EmptyType)
            {
                textBlock.HorizontalAlignment = HorizontalAlignment.Center;
                textBlockShort.HorizontalAlignment = HorizontalAlignment.Center;
            }

            var textBlockSampleId =
                new TextBlock
                {
                    Text = SampleIdToDisplayName(sampleId),
                    TextTrimming = Avalonia.Media.TextTrimming.CharacterEllipsis,
                };

            textBlockSampleId.AddClasses([
                "normal",
                "size-11",
                sampleIdTextColor,
            ]);

            // Under DockPanel's default LastChildFill, the last child added, textBlockShort, fills
            // the space left between the id at the top and the full text at the bottom instead of
            // docking.
            DockPanel.SetDock(textBlock, Dock.Bottom);
            DockPanel.SetDock(textBlockShort, Dock.Bottom);
            DockPanel.SetDock(textBlockSampleId, Dock.Top);

            panel.Children.Add(textBlockSampleId);
            panel.Children.Add(textBlock);
            panel.Children.Add(textBlockShort);
        }

        border.Child = panel;

        // Children draw in the order they are added, so the outline sits over the inner border.
        // The inner border's 1-unit margin keeps its background inside the outline.
        var stackPanelLayout = new Panel();
        stackPanelLayout.Children.Add(border);
        stackPanelLayout.Children.Add(outerBorder);
        return stackPanelLayout;
    }

    private static string SampleIdToDisplayName(string sampleId)
    {
        // An id longer than 15 characters becomes its first six characters, three dots and its
        // last six, which is again 15 characters. For example, "ABCDEFGHIJKLMNOPQRST" (20) becomes
        // "ABCDEF...OPQRST". An id of exactly 15 characters is returned unchanged.
        if (sampleId.Length > 15)
        {
            return string.Concat(sampleId.AsSpan(0, 6), new string('.', 3), sampleId.AsSpan(sampleId.Length - 6, 6));
        }

        return sampleId;
    }

    private static Panel BuildPlateDataEmptyWell(PlateDataEmptyWellModel well)
    {
        // Layers from bottom to top: a dashed rounded outline, the optional value text, the
        // optional detail panel and, only when tooltip rows exist, a transparent border that
        // carries the tooltip.
        var stackPanel = new Panel { Name = "PlateDataEmptyWellPanel", Margin = new Thickness(1) };

        stackPanel.Children.Add(new Rectangle
        {
            RadiusX = 4,
            RadiusY = 4,
            StrokeThickness = 2,
            Stroke = VerityColor.Alpha400.GetSolidColorBrush(),
            StrokeDashArray = [1, 1],
        });

        var textPanel = new Panel();

        if (!string.IsNullOrWhiteSpace(well.Value))
        {
            var textBlockValue = new TextBlock
            {
                Margin = new Thickness(0, 1.5, 0, 0),
                Text = well.Value,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Top,
            };

            textBlockValue.AddClasses([
                "size-11",
                "normal",
                "dark-gray",
            ]);

            textPanel.Children.Add(textBlockValue);
        }

        stackPanel.Children.Add(textPanel);

        // One neutral colour serves both as the sample-type text brush and as the icon colour.
        if (TryBuildCellDetail(well.SampleType, well.HasWarning, well.IsFailed, VerityColor.Neutral600.GetSolidColorBrush(), VerityColor.Neutral600, out var cellDetailsPanel))
        {
            stackPanel.Children.Add(cellDetailsPanel);
        }

        // With no tooltip rows there is no overlay, and the method returns here.
        if (well.ToolTipTextRows.Count == 0)
        {
            return stackPanel;
        }

        // A Transparent brush, unlike no background, makes the overlay hit-testable, so hovering
        // anywhere over the well can show the tooltip.
        var border = new Border
        {
            Name = "PlateDataWellBorder",
            Margin = new Thickness(1),
            CornerRadius = new CornerRadius(4),
            Background = new SolidColorBrush(Colors.Transparent),
        };

        var toolTip = new StackPanel { Margin = new Thickness(0) };

        well.ToolTipTextRows.ForEach(row =>
            toolTip.Children.Add(new TextBlock
            {
                Text = row,
            }));

        ToolTip.SetTip(border, toolTip);
        ToolTip.SetPlacement(border, PlacementMode.Right);

        stackPanel.Children.Add(border);

        return stackPanel;
    }

    private static Border BuildPlateDataCommonWell(PlateDataWellModel well)
    {
        // Declared without values; both branches below assign them before use.
        Avalonia.Media.Color backgroundColor;
        VerityColor symbolColor;
        var textColor = VerityColor.Foreground.GetAvaloniaColor();

        // A NaN value gets the neutral background and neutral symbols instead of a gradient
        // colour.
        if (double.IsNaN(well.ColorDeterminingValue))
        {
            backgroundColor = VerityColor.Alpha400.GetAvaloniaColor();
            symbolColor = VerityColor.Neutral600;
        }
        else
        {
            backgroundColor = ColorGradient.GetColor(well.ColorDeterminingValue);
            symbolColor = VerityColor.Black;
        }

        // Only the last quarter of each gradient's stops counts as dark. With 8 stops, (int)(0.75
        // * 8) = 6 are skipped and the last 2 remain.
        var darkRedStops = ColorGradient.WhiteToRed.Skip((int)(DarkerColorCutOff * (float)ColorGradient.WhiteToRed.Length));
        var darkBlueStops = ColorGradient.WhiteToBlue.Skip((int)(DarkerColorCutOff * (float)ColorGradient.WhiteToBlue.Length));

        // The test uses exact colour equality with what GetColor returns for each remaining stop.
        // White text and symbols are used only when the background matches one of those colours
        // exactly.
        if (darkRedStops.Any(c => ColorGradient.GetColor(c) == backgroundColor) || darkBlueStops.Any(c => ColorGradient.GetColor(c) == backgroundColor))
        {
            textColor = VerityColor.White.GetAvaloniaColor();
            symbolColor = VerityColor.White;
        }

        return BuildPlateDataWell(
                   well.IsFailed,
                   well.HasWarning,
                   well.Value,
                   well.SampleType,
                   backGroundColor: backgroundColor,
                   textColor: textColor,
                   symbolColor,
                   toolTipText: well.ToolTipTextRows);
    }

    /// <summary>
    /// All content goes into one Panel, so the value text and the detail panel overlap. They are
    /// kept apart only by top and bottom alignment.
    /// </summary>
    private static Border BuildPlateDataWell(
        bool isFailed,
        bool hasWarning,
        string value,
        string sampleType,
        Avalonia.Media.Color backGroundColor,
        Avalonia.Media.Color textColor,
        VerityColor symbolColor,
        List<string> toolTipText)
    {
        var border = new Border
        {
            Name = "PlateDataWellBorder",
            Margin = new Thickness(1),
            CornerRadius = new CornerRadius(4),
            Background = new SolidColorBrush(backGroundColor),
        };

        // A well with no tooltip rows gets no tooltip at all rather than an empty one.
        if (toolTipText.Count > 0)
        {
            var toolTip = new StackPanel { Margin = new Thickness(0) };

            toolTipText.ForEach(row =>
                toolTip.Children.Add(new TextBlock
                {
                    Text = row,
                }));

            ToolTip.SetTip(border, toolTip);
            ToolTip.SetPlacement(border, PlacementMode.Right);
        }

        var textBlockValue = new TextBlock
        {
            Text = value,
            HorizontalAlignment = HorizontalAlignment.Center,
            Foreground = new SolidColorBrush(textColor),
        };

        textBlockValue.AddClasses(["size-11", "normal"]);

        var wellPanel = new Panel
        {
            Name = "WellPanel",
            Margin = new Thickness(0, 2, 0, 0),
        };

        // A blank value adds nothing, leaving the panel to the detail content alone.
        if (!string.IsNullOrWhiteSpace(value))
        {
            textBlockValue.VerticalAlignment = VerticalAlignment.Top;
            wellPanel.Children.Add(textBlockValue);
        }

        if (TryBuildCellDetail(sampleType, hasWarning, isFailed, new SolidColorBrush(textColor), symbolColor, out var cellDetailsPanel))
        {
            wellPanel.Children.Add(cellDetailsPanel);
        }

        border.Child = wellPanel;

        return border;
    }

    /// <summary>
    /// Builds the bottom-aligned detail row. With only a sample type or only an icon, the single
    /// item is centred with margin (0,0,0,1). With both, the type goes left and the icon right
    /// inside margin (8,0,4,1). Returns false, with no panel, when the type is blank and the well
    /// neither warns nor failed.
    /// </summary>
    private static bool TryBuildCellDetail(
        string sampleType,
        bool hasWarning,
        bool isFailed,
        SolidColorBrush foreground,
        VerityColor symbolColor,
        [NotNullWhen(true)] out Panel? detailsPanel)
    {
        var hasSampleType = !string.IsNullOrWhiteSpace(sampleType);
        var hasWarningOrIsFailed = hasWarning || isFailed;
        if (hasSampleType || hasWarningOrIsFailed)
        {
            detailsPanel = new Panel
            {
                Name = "WellDetailPanel",
                Margin =
                    hasSampleType && hasWarningOrIsFailed
                        ? new Thickness(8, 0, 4, 1)
                        : new Thickness(0, 0, 0, 1),
            };

            if (hasSampleType)
            {
                var textBlockSampleType = new TextBlock
                {
                    Text = sampleType,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Foreground = foreground,
                };

                // The extra bottom margin applies only when the text is alone in the row.
                if (!hasWarningOrIsFailed)
                {
                    textBlockSampleType.Margin = new Thickness(0, 0, 0, 1);
                }

                textBlockSampleType.AddClasses(["size-11", "bold"]);

                textBlockSampleType.VerticalAlignment = VerticalAlignment.Center;
                textBlockSampleType.HorizontalAlignment =
                    hasWarningOrIsFailed
                        ? HorizontalAlignment.Left
                        : HorizontalAlignment.Center;

                detailsPanel.Children.Add(textBlockSampleType);
            }

            if (hasWarningOrIsFailed)
            {
                var iconBase = GetIcon(isFailed, symbolColor);

                iconBase.VerticalAlignment = VerticalAlignment.Center;
                iconBase.HorizontalAlignment = hasSampleType switch
                {
                    true => HorizontalAlignment.Right,
                    false => HorizontalAlignment.Center,
                };

                detailsPanel.Children.Add(iconBase);
            }

            detailsPanel.VerticalAlignment = VerticalAlignment.Bottom;

            return true;
        }

        // null! fills the out parameter; NotNullWhen(true) tells callers that the panel is usable
        // only when the method returns true.
        detailsPanel = null!;

        return false;
    }

    /// <summary>
    /// Failure wins over warning, so a well that both failed and has a warning shows the close
    /// icon. The close icon is 16 wide with negative margins; the flag is 14 wide with 2 units of
    /// space below.
    /// </summary>
    private static IconBase GetIcon(bool isFailed, VerityColor color)
    {
        return isFailed
            ? new CloseIcon
            {
                Margin = new Thickness(-1, -1, -1, 1),
                Width = IconWidth,
                Brush = color.GetSolidColorBrush(),
            }
            : new FlagSolidIcon
            {
                Margin = new Thickness(0, 0, 0, 2),
                Width = 14,
                Brush = color.GetSolidColorBrush(),
            };
    }
}
