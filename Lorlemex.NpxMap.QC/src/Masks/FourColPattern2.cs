/*
 * Holds a three-valued weight table over well indices 1 to 96, mapping each index to +1, 0 or −1
 * for lookup by WellIndex. The weight depends only on r = (index − 1) mod 12, and the runs are
 * listed highest index first. Compared with FourColPattern1, the +1 block stays the same while the
 * 0 and −1 blocks trade places. Each of the 96 indices appears once.
 */
using System.Collections.Generic;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC.Masks
{
    /// <summary>
    /// Static holder with no methods; its one field is built by the static initializer before the
    /// class is first used.
    /// </summary>
    internal static class FourColPattern2
    {
        /// <summary>
        /// Residues r 0–3 map to +1, r 4–7 to −1 and r 8–11 to 0, so each value covers 32 indices
        /// and the weights sum to zero. For index 40, 39 mod 12 = 3, so it gets +1; for index 41,
        /// 40 mod 12 = 4, so it gets −1; for index 96, 95 mod 12 = 11, so it gets 0.
        /// </summary>
        internal static Dictionary<WellIndex, double> Mask = new Dictionary<WellIndex, double>(){{ new WellIndex(85), 1 }, { new WellIndex(73), 1 }, { new WellIndex(61), 1 }, { new WellIndex(49), 1 }, { new WellIndex(37), 1 }, { new WellIndex(25), 1 }, { new WellIndex(13), 1 }, { new WellIndex(1), 1 }, { new WellIndex(86), 1 }, { new WellIndex(74), 1 }, { new WellIndex(62), 1 }, { new WellIndex(50), 1 }, { new WellIndex(38), 1 }, { new WellIndex(26), 1 }, { new WellIndex(14), 1 }, { new WellIndex(2), 1 }, { new WellIndex(87), 1 }, { new WellIndex(75), 1 }, { new WellIndex(63), 1 }, { new WellIndex(51), 1 }, { new WellIndex(39), 1 }, { new WellIndex(27), 1 }, { new WellIndex(15), 1 }, { new WellIndex(3), 1 }, { new WellIndex(88), 1 }, { new WellIndex(76), 1 }, { new WellIndex(64), 1 }, { new WellIndex(52), 1 }, { new WellIndex(40), 1 }, { new WellIndex(28), 1 }, { new WellIndex(16), 1 }, { new WellIndex(4), 1 }, { new WellIndex(89), -1 }, { new WellIndex(77), -1 }, { new WellIndex(65), -1 }, { new WellIndex(53), -1 }, { new WellIndex(41), -1 }, { new WellIndex(29), -1 }, { new WellIndex(17), -1 }, { new WellIndex(5), -1 }, { new WellIndex(90), -1 }, { new WellIndex(78), -1 }, { new WellIndex(66), -1 }, { new WellIndex(54), -1 }, { new WellIndex(42), -1 }, { new WellIndex(30), -1 }, { new WellIndex(18), -1 }, { new WellIndex(6), -1 }, { new WellIndex(91), -1 }, { new WellIndex(79), -1 }, { new WellIndex(67), -1 }, { new WellIndex(55), -1 }, { new WellIndex(43), -1 }, { new WellIndex(31), -1 }, { new WellIndex(19), -1 }, { new WellIndex(7), -1 }, { new WellIndex(92), -1 }, { new WellIndex(80), -1 }, { new WellIndex(68), -1 }, { new WellIndex(56), -1 }, { new WellIndex(44), -1 }, { new WellIndex(32), -1 }, { new WellIndex(20), -1 }, { new WellIndex(8), -1 }, { new WellIndex(93), 0 }, { new WellIndex(81), 0 }, { new WellIndex(69), 0 }, { new WellIndex(57), 0 }, { new WellIndex(45), 0 }, { new WellIndex(33), 0 }, { new WellIndex(21), 0 }, { new WellIndex(9), 0 }, { new WellIndex(94), 0 }, { new WellIndex(82), 0 }, { new WellIndex(70), 0 }, { new WellIndex(58), 0 }, { new WellIndex(46), 0 }, { new WellIndex(34), 0 }, { new WellIndex(22), 0 }, { new WellIndex(10), 0 }, { new WellIndex(95), 0 }, { new WellIndex(83), 0 }, { new WellIndex(71), 0 }, { new WellIndex(59), 0 }, { new WellIndex(47), 0 }, { new WellIndex(35), 0 }, { new WellIndex(23), 0 }, { new WellIndex(11), 0 }, { new WellIndex(96), 0 }, { new WellIndex(84), 0 }, { new WellIndex(72), 0 }, { new WellIndex(60), 0 }, { new WellIndex(48), 0 }, { new WellIndex(36), 0 }, { new WellIndex(24), 0 }, { new WellIndex(12), 0 }};
    }
}
