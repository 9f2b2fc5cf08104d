/*
 * Wraps QC quantities as readonly structs over a double, most built from log2 count ratios or
 * differences from a median. ExtNpx supplies values that NpxIntNorm and NpxPcNorm centre; InterCV
 * accepts any IDoubleType list and IntraCV a list of NpxPcNorm, each turning a log2 standard
 * deviation into a percent CV. Each ToString prints four decimals with the invariant culture, so 2
 * prints as "2.0000" in any locale.
 */
#nullable enable
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC;

public readonly struct CtrlRatio: IDoubleType
{
    public double Value { get; }

    /// <summary>
    /// Log2 of the count ratio, e.g. counts 800 and 200 give log2(4) = 2; the double cast makes the
    /// division floating-point.
    /// </summary>
    public CtrlRatio(Counts first, Counts second) =>
        Value = Math.Log((double)first.Value / second.Value, 2);

    [ForTestingAndDeserializingOnly]
    public CtrlRatio(double value) => Value = value;
    
    public override string ToString() => Value.ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture);
}

public readonly struct InterCV
{
    public double Value { get; }

    /// <summary>
    /// Fewer than two values give NaN. Otherwise the standard deviation s of the log2 values
    /// becomes a percent CV as 100·sqrt(exp((ln2·s)²) − 1); s = 1 gives about 78.5.
    /// </summary>
    public InterCV(List<IDoubleType> extNpxMedians)
    {
        Value = double.NaN;
        if (extNpxMedians.Count < 2)
        {
            Value = double.NaN;
            return;
        }
        
        var stdev = extNpxMedians.StandardDeviation();

        Value = 100 * Math.Sqrt(Math.Exp(Math.Pow(Math.Log(2) * stdev, 2)) - 1);
    }

    public override string ToString() => Value.ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture);

    [ForTestingAndDeserializingOnly]
    public InterCV(double value) => Value = value;
}

public readonly struct IntraCV
{
    public double Value { get; }

    /// <summary>
    /// Same rule and formula as InterCV, applied to NpxPcNorm values.
    /// </summary>
    public IntraCV(List<NpxPcNorm> npxValues)
    {
        if (npxValues.Count < 2)
        {
            Value = double.NaN;
            return;
        }
        
        var stdev = npxValues.StandardDeviation();

        Value = 100 * Math.Sqrt(Math.Exp(Math.Pow(Math.Log(2) * stdev, 2)) - 1);
    }

    public override string ToString() => Value.ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture);

    [ForTestingAndDeserializingOnly]
    public IntraCV(double value) => Value = value;
}

public readonly struct NpxIntNorm: IDoubleType
{
    public double Value { get; }

    public NpxIntNorm(ExtNpx npx, double assaySamplesExtNpxMedian) =>
        Value = npx.Value - assaySamplesExtNpxMedian;

    [ForTestingAndDeserializingOnly]
    public NpxIntNorm(double value) => Value = value;
    
    public override string ToString() => Value.ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture);
}

public readonly struct NpxPcNorm : IDoubleType
{
    public double Value { get; }

    /// <summary>
    /// Centres on the log2 scale by subtraction, e.g. 3.0 with median 1.0 gives 2.0.
    /// </summary>
    public NpxPcNorm(ExtNpx extNpx, double medianPcExtNpx) => Value = extNpx.Value - medianPcExtNpx;
    
    [ForTestingAndDeserializingOnly]
    public NpxPcNorm(double value) => Value = value;
    
    public override string ToString() => Value.ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture);
}

    public readonly struct DoubleType : IDoubleType
{
    public double Value { get; }
    public DoubleType(double value) => Value = value;
    
    public override string ToString() => Value.ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture);
}

public readonly struct ExtNpx : IDoubleType
{
    public double Value { get; }

    /// <summary>
    /// Log2 of counts over ExtCtrl counts, e.g. 1000 and 250 give 2; the lot-factor overload adds
    /// its value after the log, so a factor of 0.5 gives 2.5.
    /// </summary>
    public ExtNpx(Counts counts, Counts extCtrlCounts) =>
        Value = Math.Log((double)counts.Value / extCtrlCounts.Value, 2);
    public ExtNpx(Counts counts, Counts extCtrlCounts, PlateControlLotFactor lotFactor) =>
        Value = Math.Log((double)counts.Value / extCtrlCounts.Value, 2)+lotFactor.Value;

    [ForTestingAndDeserializingOnly]
    public ExtNpx(double value) => Value = value;

    public override string ToString() => Value.ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture);
}
