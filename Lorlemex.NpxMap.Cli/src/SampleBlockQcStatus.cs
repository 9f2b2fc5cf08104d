namespace Lorlemex.NpxMap.Cli;

/// <summary>
/// The QC outcome that CountsGenerator makes a generated well's counts give, read from the
/// "QC&lt;number&gt;" tag of its sample id (e.g. "_Qc1"). Not the QC result flags of
/// Lorlemex.NpxMap.QC: these say which control counts to generate. SampleControlPassFlag puts a
/// sample's total at QC's 10000-read limit, so it has a bit of its own: the usual "_Qc1" tag
/// (InvalidNegativeControlPassFlag) gives passing counts for every sample type.
/// </summary>
[Flags]
public enum SampleBlockQcStatus
{
    SampleControlPassFlag = 1 << 22,
    InvalidNegativeControlPassFlag = 1,
    SampleControlPassInc = 1 << 1,
    SampleControlPassAmp = 1 << 2,
    SampleControlPassExt = 1 << 3,
    SampleControlFailInc = 1 << 4,
    SampleControlFailAmp = 1 << 5,
    SampleControlFailExt = 1 << 6,
    PlateControlInBoundsInc = 1 << 7,
    PlateControlInBoundsAmp = 1 << 8,
    PlateControlInBoundsExt = 1 << 9,
    PlateControlOutOfBoundsLowInc = 1 << 10,
    PlateControlOutOfBoundsHighInc = 1 << 11,
    PlateControlOutOfBoundsLowAmp = 1 << 12,
    PlateControlOutOfBoundsHighAmp = 1 << 13,
    PlateControlOutOfBoundsLowExt = 1 << 14,
    PlateControlOutOfBoundsHighExt = 1 << 15,
    PlateControlFail = 1 << 16,
    InvalidNegativeControlPassInc = 1 << 17,
    InvalidNegativeControlPassAmp = 1 << 18,
    InvalidNegativeControlPassExt = 1 << 19,
    InvalidNegativeControlFail = 1 << 20,
    InvalidPlateControlFailFlag = 1 << 21,
}
