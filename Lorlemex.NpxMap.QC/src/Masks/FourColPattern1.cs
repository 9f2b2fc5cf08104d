/*
 * Holds a three-valued weight table over well indices 1 to 96, mapping each index to +1, 0 or −1
 * for lookup by WellIndex. The weight depends only on r = (index − 1) mod 12, so all eight indices
 * in a run spaced 12 apart share one value. Each run is listed from its highest index down, for
 * example 85, 73 and so on to 1. That listing order has no effect on lookups by key, and each of
 * the 96 indices appears once.
 */
using System.Collections.Generic;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC.Masks
{
    /// <summary>
    /// Static holder with no methods; its one field is built by the static initializer before the
    /// class is first used.
    /// </summary>
    internal static class FourColPattern1
    {
        /// <summary>
        /// Residues r 0–3 map to +1, r 4–7 to 0 and r 8–11 to −1, so each value covers 32 indices
        /// and the weights sum to zero. For index 52, 51 mod 12 = 3, so it gets +1; for index 53,
        /// 52 mod 12 = 4, so it gets 0; for index 93, 92 mod 12 = 8, so it gets −1.
        /// </summary>
        internal static Dictionary<WellIndex, double> Mask = new Dictionary<WellIndex, double>(){{ new WellIndex(85), 1 }, { new WellIndex(73), 1 }, { new WellIndex(61), 1 }, { new WellIndex(49), 1 }, { new WellIndex(37), 1 }, { new WellIndex(25), 1 }, { new WellIndex(13), 1 }, { new WellIndex(1), 1 }, { new WellIndex(86), 1 }, { new WellIndex(74), 1 }, { new WellIndex(62), 1 }, { new WellIndex(50), 1 }, { new WellIndex(38), 1 }, { new WellIndex(26), 1 }, { new WellIndex(14), 1 }, { new WellIndex(2), 1 }, { new WellIndex(87), 1 }, { new WellIndex(75), 1 }, { new WellIndex(63), 1 }, { new WellIndex(51), 1 }, { new WellIndex(39), 1 }, { new WellIndex(27), 1 }, { new WellIndex(15), 1 }, { new WellIndex(3), 1 }, { new WellIndex(88), 1 }, { new WellIndex(76), 1 }, { new WellIndex(64), 1 }, { new WellIndex(52), 1 }, { new WellIndex(40), 1 }, { new WellIndex(28), 1 }, { new WellIndex(16), 1 }, { new WellIndex(4), 1 }, { new WellIndex(89), 0 }, { new WellIndex(77), 0 }, { new WellIndex(65), 0 }, { new WellIndex(53), 0 }, { new WellIndex(41), 0 }, { new WellIndex(29), 0 }, { new WellIndex(17), 0 }, { new WellIndex(5), 0 }, { new WellIndex(90), 0 }, { new WellIndex(78), 0 }, { new WellIndex(66), 0 }, { new WellIndex(54), 0 }, { new WellIndex(42), 0 }, { new WellIndex(30), 0 }, { new WellIndex(18), 0 }, { new WellIndex(6), 0 }, { new WellIndex(91), 0 }, { new WellIndex(79), 0 }, { new WellIndex(67), 0 }, { new WellIndex(55), 0 }, { new WellIndex(43), 0 }, { new WellIndex(31), 0 }, { new WellIndex(19), 0 }, { new WellIndex(7), 0 }, { new WellIndex(92), 0 }, { new WellIndex(80), 0 }, { new WellIndex(68), 0 }, { new WellIndex(56), 0 }, { new WellIndex(44), 0 }, { new WellIndex(32), 0 }, { new WellIndex(20), 0 }, { new WellIndex(8), 0 }, { new WellIndex(93), -1 }, { new WellIndex(81), -1 }, { new WellIndex(69), -1 }, { new WellIndex(57), -1 }, { new WellIndex(45), -1 }, { new WellIndex(33), -1 }, { new WellIndex(21), -1 }, { new WellIndex(9), -1 }, { new WellIndex(94), -1 }, { new WellIndex(82), -1 }, { new WellIndex(70), -1 }, { new WellIndex(58), -1 }, { new WellIndex(46), -1 }, { new WellIndex(34), -1 }, { new WellIndex(22), -1 }, { new WellIndex(10), -1 }, { new WellIndex(95), -1 }, { new WellIndex(83), -1 }, { new WellIndex(71), -1 }, { new WellIndex(59), -1 }, { new WellIndex(47), -1 }, { new WellIndex(35), -1 }, { new WellIndex(23), -1 }, { new WellIndex(11), -1 }, { new WellIndex(96), -1 }, { new WellIndex(84), -1 }, { new WellIndex(72), -1 }, { new WellIndex(60), -1 }, { new WellIndex(48), -1 }, { new WellIndex(36), -1 }, { new WellIndex(24), -1 }, { new WellIndex(12), -1 }};
    }
}
