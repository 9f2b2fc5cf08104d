/*
 * Holds a fixed signed weight for every well index from 1 to 96, so code in the QC namespace can
 * look up +1 or −1 by WellIndex. It uses the same layout of twelve runs of eight indices spaced 12
 * apart, starting at 1 through 12. With q = (index − 1) / 12 in integer division and r = (index −
 * 1) mod 12, the sign depends on the sum q + r rather than on comparing q with r. No entry is
 * zero, and each of the 96 indices appears once.
 */
using System.Collections.Generic;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC.Masks
{
    /// <summary>
    /// Static holder with no methods; its one field is built by the static initializer before the
    /// class is first used.
    /// </summary>
    internal static class DiagonalGradientMask4
    {
        /// <summary>
        /// The weight is +1 when q + r &gt;= 11 and −1 otherwise, giving 36 positive and 60
        /// negative entries, a total of −24. For index 89, q = 7 and r = 4, so the sum is 11 and it
        /// gets +1; for index 77, q = 6 and r = 4, so the sum is 10 and it gets −1. The runs
        /// starting at 1 to 4 are entirely −1, and the run starting at 12 is entirely +1.
        /// </summary>
        internal static Dictionary<WellIndex, double> Mask = new Dictionary<WellIndex, double>(){{ new WellIndex(1), -1 }, { new WellIndex(13), -1 }, { new WellIndex(25), -1 }, { new WellIndex(37), -1 }, { new WellIndex(49), -1 }, { new WellIndex(61), -1 }, { new WellIndex(73), -1 }, { new WellIndex(85), -1 }, { new WellIndex(2), -1 }, { new WellIndex(14), -1 }, { new WellIndex(26), -1 }, { new WellIndex(38), -1 }, { new WellIndex(50), -1 }, { new WellIndex(62), -1 }, { new WellIndex(74), -1 }, { new WellIndex(86), -1 }, { new WellIndex(3), -1 }, { new WellIndex(15), -1 }, { new WellIndex(27), -1 }, { new WellIndex(39), -1 }, { new WellIndex(51), -1 }, { new WellIndex(63), -1 }, { new WellIndex(75), -1 }, { new WellIndex(87), -1 }, { new WellIndex(4), -1 }, { new WellIndex(16), -1 }, { new WellIndex(28), -1 }, { new WellIndex(40), -1 }, { new WellIndex(52), -1 }, { new WellIndex(64), -1 }, { new WellIndex(76), -1 }, { new WellIndex(88), -1 }, { new WellIndex(5), -1 }, { new WellIndex(17), -1 }, { new WellIndex(29), -1 }, { new WellIndex(41), -1 }, { new WellIndex(53), -1 }, { new WellIndex(65), -1 }, { new WellIndex(77), -1 }, { new WellIndex(89), 1 }, { new WellIndex(6), -1 }, { new WellIndex(18), -1 }, { new WellIndex(30), -1 }, { new WellIndex(42), -1 }, { new WellIndex(54), -1 }, { new WellIndex(66), -1 }, { new WellIndex(78), 1 }, { new WellIndex(90), 1 }, { new WellIndex(7), -1 }, { new WellIndex(19), -1 }, { new WellIndex(31), -1 }, { new WellIndex(43), -1 }, { new WellIndex(55), -1 }, { new WellIndex(67), 1 }, { new WellIndex(79), 1 }, { new WellIndex(91), 1 }, { new WellIndex(8), -1 }, { new WellIndex(20), -1 }, { new WellIndex(32), -1 }, { new WellIndex(44), -1 }, { new WellIndex(56), 1 }, { new WellIndex(68), 1 }, { new WellIndex(80), 1 }, { new WellIndex(92), 1 }, { new WellIndex(9), -1 }, { new WellIndex(21), -1 }, { new WellIndex(33), -1 }, { new WellIndex(45), 1 }, { new WellIndex(57), 1 }, { new WellIndex(69), 1 }, { new WellIndex(81), 1 }, { new WellIndex(93), 1 }, { new WellIndex(10), -1 }, { new WellIndex(22), -1 }, { new WellIndex(34), 1 }, { new WellIndex(46), 1 }, { new WellIndex(58), 1 }, { new WellIndex(70), 1 }, { new WellIndex(82), 1 }, { new WellIndex(94), 1 }, { new WellIndex(11), -1 }, { new WellIndex(23), 1 }, { new WellIndex(35), 1 }, { new WellIndex(47), 1 }, { new WellIndex(59), 1 }, { new WellIndex(71), 1 }, { new WellIndex(83), 1 }, { new WellIndex(95), 1 }, { new WellIndex(12), 1 }, { new WellIndex(24), 1 }, { new WellIndex(36), 1 }, { new WellIndex(48), 1 }, { new WellIndex(60), 1 }, { new WellIndex(72), 1 }, { new WellIndex(84), 1 }, { new WellIndex(96), 1 }};
    }
}
