using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

/// <summary>
/// Horizontal legend bar coloured from a fixed 15-entry blue-to-red table. Min, Middle and Max
/// colour values in -1..1 pick the entries for the left edge, centre and right edge; the string
/// values play no part in the gradient.
/// </summary>
public class ColorGradientBarLegend : ContentControl
{
    public static readonly StyledProperty<double> MinColorValueProperty =
        AvaloniaProperty.Register<ColorGradientBarLegend, double>(nameof(MinColorValue), defaultValue: -1);

    public static readonly StyledProperty<double> MiddleColorValueProperty =
        AvaloniaProperty.Register<ColorGradientBarLegend, double>(nameof(MiddleColorValue), defaultValue: 0);

    public static readonly StyledProperty<double> MaxColorValueProperty =
        AvaloniaProperty.Register<ColorGradientBarLegend, double>(nameof(MaxColorValue), defaultValue: 1);

    public static readonly StyledProperty<string?> MinValueProperty =
        AvaloniaProperty.Register<ColorGradientBarLegend, string?>(nameof(MinValue));

    public static readonly StyledProperty<string?> MiddleValueProperty =
        AvaloniaProperty.Register<ColorGradientBarLegend, string?>(nameof(MiddleValue));

    public static readonly StyledProperty<string?> MaxValueProperty =
        AvaloniaProperty.Register<ColorGradientBarLegend, string?>(nameof(MaxValue));

    private Rectangle? _bar;

    public double MinColorValue
    {
        get => GetValue(MinColorValueProperty);
        set => SetValue(MinColorValueProperty, value);
    }

    public double MiddleColorValue
    {
        get => GetValue(MiddleColorValueProperty);
        set => SetValue(MiddleColorValueProperty, value);
    }

    public double MaxColorValue
    {
        get => GetValue(MaxColorValueProperty);
        set => SetValue(MaxColorValueProperty, value);
    }

    public string? MinValue
    {
        get => GetValue(MinValueProperty);
        set => SetValue(MinValueProperty, value);
    }

    public string? MiddleValue
    {
        get => GetValue(MiddleValueProperty);
        set => SetValue(MiddleValueProperty, value);
    }

    public string? MaxValue
    {
        get => GetValue(MaxValueProperty);
        set => SetValue(MaxValueProperty, value);
    }

    /// <summary>
    /// A value of 0 selects index 7, the middle entry; -1 and 1 select indices 0 and 14.
    /// </summary>
    private static readonly int[] BlueToRed =
    {
        0x154d7a, 0x195d94, 0x1e6eae, 0x3692dd, 0x51a1e1, 0x6bafe6,
        0xa8d0f0, 0xfcfcff, 0xffc0b8, 0xfe8172, 0xfe6553, 0xfe4c34,
        0xe91b01, 0xcb1701, 0xad1401
    };

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);
        _bar = e.NameScope.Find<Rectangle>("ColorBarRectangle");
        FillGradient();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Every colour value change re-validates and repaints, so values set one at a time must
        // keep Min <= Middle <= Max at each step, or it throws.
        if (change.Property == MaxColorValueProperty
            || change.Property == MiddleColorValueProperty
            || change.Property == MinColorValueProperty)
        {
            FillGradient();
        }
    }

    private void FillGradient()
    {
        // Ordering is checked before the bar exists, so a bad combination throws even before the
        // template is applied.
        if (MinColorValue > MiddleColorValue)
        {
            throw new ArgumentException(
                $"MinColorValue \"{MinColorValue}\" cannot be larger than MiddleColorValue \"{MiddleColorValue}\"");
        }

        if (MaxColorValue < MiddleColorValue)
        {
            throw new ArgumentException(
                $"MaxColorValue \"{MaxColorValue}\" cannot be smaller than MiddleColorValue \"{MiddleColorValue}\"");
        }

        if (_bar is null)
        {
            return;
        }

        _bar.Fill = new LinearGradientBrush
        {
            GradientStops = GetStops(),
            StartPoint = new RelativePoint(0, 1, RelativeUnit.Relative),
            EndPoint = new RelativePoint(1, 1, RelativeUnit.Relative)
        };
    }

    private GradientStops GetStops()
    {
        var gradient = new GradientStops();

        var minIndex = GetIndex(MinColorValue);
        var middleIndex = GetIndex(MiddleColorValue);
        var maxIndex = GetIndex(MaxColorValue);

        gradient.Add(new GradientStop
        {
            Offset = 0,
            Color = GetColor(BlueToRed[minIndex])
        });

        // Skipped when the indices are equal or adjacent; equal indices would give Range a count
        // of -1, which throws.
        if (minIndex != middleIndex && minIndex + 1 != middleIndex)
        {
            var range = Enumerable.Range(minIndex + 1, middleIndex - minIndex - 1).ToList();
            foreach ((var i, var index) in range.Select((x, i) => (x, i)))
            {
                // Spreads the in-between entries evenly over 0..0.5. For example, indices 0 and 7
                // give six stops at 0.5/7 times 1 to 6, about 0.071 to 0.429.
                var offset = 0.5 / (range.Count + 1) * (index + 1);
                gradient.Add(new GradientStop
                {
                    Offset = offset,
                    Color = GetColor(BlueToRed[i])
                });
            }
        }

        gradient.Add(new GradientStop
        {
            Offset = 0.5,
            Color = GetColor(BlueToRed[middleIndex])
        });

        if (middleIndex != maxIndex && middleIndex + 1 != maxIndex)
        {
            var range = Enumerable.Range(middleIndex + 1, maxIndex - middleIndex - 1).ToList();
            foreach ((var i, var index) in range.Select((x, i) => (x, i)))
            {
                var factor = 0.5 / (range.Count + 1);
                var offset = 0.5 + factor * (index + 1);
                gradient.Add(new GradientStop
                {
                    Offset = offset,
                    Color = GetColor(BlueToRed[i])
                });
            }
        }

        gradient.Add(new GradientStop
        {
            Offset = 1,
            Color = GetColor(BlueToRed[maxIndex])
        });

        return gradient;
    }

    private static int GetIndex(double value)
    {
        // Clamps to -1..1, scales to 0..14 and truncates toward zero, so 0.5 gives 10.5 and
        // becomes index 10.
        value = Math.Max(-1, Math.Min(1, value));
        return (int)(7 + value * 7);
    }

    private static Color GetColor(int color)
    {
        // On little-endian hosts byte 0 is the lowest, so 0x123456 becomes R 0x12, G 0x34, B 0x56,
        // fully opaque.
        var split = BitConverter.GetBytes(color);
        return new Color(0xFF, split[2], split[1], split[0]);
    }
}
