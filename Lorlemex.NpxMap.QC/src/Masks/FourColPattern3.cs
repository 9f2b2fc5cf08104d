using System.Collections.Generic;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC.Masks
{
    /// <summary>
    /// The third pairing of the four-column bands: groups 1 to 4 weigh 0, groups 5 to 8 weigh +1 and
    /// groups 9 to 12 weigh -1. This compares the middle band with the right and ignores the left.
    /// It has 32 wells at each weight, so the weights sum to zero.
    /// </summary>
    internal static class FourColPattern3
    {
        /// <summary>
        /// All 96 indices are present once each, listed n+84 down to n for each column n.
        /// </summary>
        internal static Dictionary<WellIndex, double> Mask = new Dictionary<WellIndex, double>(){{ new WellIndex(85), 0 }, { new WellIndex(73), 0 }, { new WellIndex(61), 0 }, { new WellIndex(49), 0 }, { new WellIndex(37), 0 }, { new WellIndex(25), 0 }, { new WellIndex(13), 0 }, { new WellIndex(1), 0 }, { new WellIndex(86), 0 }, { new WellIndex(74), 0 }, { new WellIndex(62), 0 }, { new WellIndex(50), 0 }, { new WellIndex(38), 0 }, { new WellIndex(26), 0 }, { new WellIndex(14), 0 }, { new WellIndex(2), 0 }, { new WellIndex(87), 0 }, { new WellIndex(75), 0 }, { new WellIndex(63), 0 }, { new WellIndex(51), 0 }, { new WellIndex(39), 0 }, { new WellIndex(27), 0 }, { new WellIndex(15), 0 }, { new WellIndex(3), 0 }, { new WellIndex(88), 0 }, { new WellIndex(76), 0 }, { new WellIndex(64), 0 }, { new WellIndex(52), 0 }, { new WellIndex(40), 0 }, { new WellIndex(28), 0 }, { new WellIndex(16), 0 }, { new WellIndex(4), 0 }, { new WellIndex(89), 1 }, { new WellIndex(77), 1 }, { new WellIndex(65), 1 }, { new WellIndex(53), 1 }, { new WellIndex(41), 1 }, { new WellIndex(29), 1 }, { new WellIndex(17), 1 }, { new WellIndex(5), 1 }, { new WellIndex(90), 1 }, { new WellIndex(78), 1 }, { new WellIndex(66), 1 }, { new WellIndex(54), 1 }, { new WellIndex(42), 1 }, { new WellIndex(30), 1 }, { new WellIndex(18), 1 }, { new WellIndex(6), 1 }, { new WellIndex(91), 1 }, { new WellIndex(79), 1 }, { new WellIndex(67), 1 }, { new WellIndex(55), 1 }, { new WellIndex(43), 1 }, { new WellIndex(31), 1 }, { new WellIndex(19), 1 }, { new WellIndex(7), 1 }, { new WellIndex(92), 1 }, { new WellIndex(80), 1 }, { new WellIndex(68), 1 }, { new WellIndex(56), 1 }, { new WellIndex(44), 1 }, { new WellIndex(32), 1 }, { new WellIndex(20), 1 }, { new WellIndex(8), 1 }, { new WellIndex(93), -1 }, { new WellIndex(81), -1 }, { new WellIndex(69), -1 }, { new WellIndex(57), -1 }, { new WellIndex(45), -1 }, { new WellIndex(33), -1 }, { new WellIndex(21), -1 }, { new WellIndex(9), -1 }, { new WellIndex(94), -1 }, { new WellIndex(82), -1 }, { new WellIndex(70), -1 }, { new WellIndex(58), -1 }, { new WellIndex(46), -1 }, { new WellIndex(34), -1 }, { new WellIndex(22), -1 }, { new WellIndex(10), -1 }, { new WellIndex(95), -1 }, { new WellIndex(83), -1 }, { new WellIndex(71), -1 }, { new WellIndex(59), -1 }, { new WellIndex(47), -1 }, { new WellIndex(35), -1 }, { new WellIndex(23), -1 }, { new WellIndex(11), -1 }, { new WellIndex(96), -1 }, { new WellIndex(84), -1 }, { new WellIndex(72), -1 }, { new WellIndex(60), -1 }, { new WellIndex(48), -1 }, { new WellIndex(36), -1 }, { new WellIndex(24), -1 }, { new WellIndex(12), -1 }};
    }
}
