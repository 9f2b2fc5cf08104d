/*
 * Builds the second plate's 96 index barcodes lazily, the same way as the other plate tables. A
 * list is sized to 96, filled slot by slot through a span over its backing array, and returned as
 * the Value of Indices. Its entries carry 2 in the second and third fields. Their fifth-field
 * numbering runs from i1097 to i1192, following on from i1096, the last entry of the first plate.
 */
using System.Runtime.InteropServices;

namespace Lorlemex.NpxMap.PreProcessing.Barcodes;

internal static class Explore3072IndexPlate2IndexBarcodes
{
    /// <summary>
    /// A Lazy with a factory and no mode argument is thread-safe: the list is built at most once,
    /// even under concurrent access. If any entry's parse throws, that exception is cached, so
    /// every read of Value rethrows it instead of retrying.
    /// </summary>
    internal static Lazy<List<Index>> Indices = new Lazy<List<Index>>(() =>
    {
        // Both the capacity and the count come from this value. It has to match the 96 assignments
        // below, because SetCount fixes how many slots the span exposes.
        var count = 96;
        var list = new List<Index>(count);
        // Makes Count 96 without adding elements, leaving each slot at its default until assigned.
        // Without this step Count would be 0, AsSpan would return an empty span, and the first
        // write at slot 0 would throw IndexOutOfRangeException.
        CollectionsMarshal.SetCount(list, count);
        // Writes through this span go straight into the list's internal array, with no Add call
        // per item. The span must not be used once the list has been resized.
        var span = CollectionsMarshal.AsSpan(list);

        // Slot cursor starting at 0. Each increment moves to the next slot, so entry i1097 + k
        // sits at slot k; for example, i1150 is at slot 53.
        var i = 0;
        // The Index constructor parses this semicolon-separated string. If it throws on any entry,
        // the whole lazy build fails with that exception.
        span[i] = new("1;2;2;1;i1097;TCGAGAGT");
        i++;
        span[i] = new("1;2;2;1;i1098;CCTTGGAA");
        i++;
        span[i] = new("1;2;2;1;i1099;GTAGCGTA");
        i++;
        span[i] = new("1;2;2;1;i1100;TCGGATTC");
        i++;
        span[i] = new("1;2;2;1;i1101;CAGTGCTT");
        i++;
        span[i] = new("1;2;2;1;i1102;TACCGGAT");
        i++;
        span[i] = new("1;2;2;1;i1103;TAGCCATG");
        i++;
        span[i] = new("1;2;2;1;i1104;TCGATGAC");
        i++;
        span[i] = new("1;2;2;1;i1105;GAAGTGCT");
        i++;
        span[i] = new("1;2;2;1;i1106;CTTCCTTC");
        i++;
        span[i] = new("1;2;2;1;i1107;CGAACAAC");
        i++;
        span[i] = new("1;2;2;1;i1108;CGCAACTA");
        i++;
        span[i] = new("1;2;2;1;i1109;TGCGTAAC");
        i++;
        span[i] = new("1;2;2;1;i1110;TGAGCTGT");
        i++;
        span[i] = new("1;2;2;1;i1111;GTGGTATG");
        i++;
        span[i] = new("1;2;2;1;i1112;GACGTCAT");
        i++;
        span[i] = new("1;2;2;1;i1113;TTGGACTG");
        i++;
        span[i] = new("1;2;2;1;i1114;GATGGAGT");
        i++;
        span[i] = new("1;2;2;1;i1115;TACACACG");
        i++;
        span[i] = new("1;2;2;1;i1116;TCGTGCAT");
        i++;
        span[i] = new("1;2;2;1;i1117;TAACGTCG");
        i++;
        span[i] = new("1;2;2;1;i1118;CTCGTTCT");
        i++;
        span[i] = new("1;2;2;1;i1119;CGATGTTC");
        i++;
        span[i] = new("1;2;2;1;i1120;CGTCCATT");
        i++;
        span[i] = new("1;2;2;1;i1121;GATCCACT");
        i++;
        span[i] = new("1;2;2;1;i1122;CACGTCTA");
        i++;
        span[i] = new("1;2;2;1;i1123;CGATTGGA");
        i++;
        span[i] = new("1;2;2;1;i1124;CGAAGTCA");
        i++;
        span[i] = new("1;2;2;1;i1125;CGCGTATT");
        i++;
        span[i] = new("1;2;2;1;i1126;GTAAGCAC");
        i++;
        span[i] = new("1;2;2;1;i1127;CAGGTTCA");
        i++;
        span[i] = new("1;2;2;1;i1128;GAGAGTAC");
        i++;
        span[i] = new("1;2;2;1;i1129;GTTCTTCG");
        i++;
        span[i] = new("1;2;2;1;i1130;TGATCACG");
        i++;
        span[i] = new("1;2;2;1;i1131;TACATCGG");
        i++;
        span[i] = new("1;2;2;1;i1132;CGATTCTG");
        i++;
        span[i] = new("1;2;2;1;i1133;CTTACAGC");
        i++;
        span[i] = new("1;2;2;1;i1134;CACGCAAT");
        i++;
        span[i] = new("1;2;2;1;i1135;TGAGACGA");
        i++;
        span[i] = new("1;2;2;1;i1136;CTCGAACA");
        i++;
        span[i] = new("1;2;2;1;i1137;CGCCTTAT");
        i++;
        span[i] = new("1;2;2;1;i1138;TGGATGGT");
        i++;
        span[i] = new("1;2;2;1;i1139;GATCTCAG");
        i++;
        span[i] = new("1;2;2;1;i1140;GAACGAAG");
        i++;
        span[i] = new("1;2;2;1;i1141;TACGACGT");
        i++;
        span[i] = new("1;2;2;1;i1142;GTACCACA");
        i++;
        span[i] = new("1;2;2;1;i1143;TAGTGGTG");
        i++;
        span[i] = new("1;2;2;1;i1144;CCTGTCAA");
        i++;
        span[i] = new("1;2;2;1;i1145;CTGTATGC");
        i++;
        span[i] = new("1;2;2;1;i1146;GATGTCGA");
        i++;
        span[i] = new("1;2;2;1;i1147;CACCAGTT");
        i++;
        span[i] = new("1;2;2;1;i1148;TTCGAAGC");
        i++;
        span[i] = new("1;2;2;1;i1149;CCAAGGTT");
        i++;
        span[i] = new("1;2;2;1;i1150;TCTACGCA");
        i++;
        span[i] = new("1;2;2;1;i1151;CATACTCG");
        i++;
        span[i] = new("1;2;2;1;i1152;CTTCGGTT");
        i++;
        span[i] = new("1;2;2;1;i1153;CTCTTGTC");
        i++;
        span[i] = new("1;2;2;1;i1154;CAGATCCT");
        i++;
        span[i] = new("1;2;2;1;i1155;GATGCTAC");
        i++;
        span[i] = new("1;2;2;1;i1156;GTCTGCAA");
        i++;
        span[i] = new("1;2;2;1;i1157;CTCTCAGA");
        i++;
        span[i] = new("1;2;2;1;i1158;GATACCTG");
        i++;
        span[i] = new("1;2;2;1;i1159;GACACAGT");
        i++;
        span[i] = new("1;2;2;1;i1160;CCGTTATG");
        i++;
        span[i] = new("1;2;2;1;i1161;TGACCGTT");
        i++;
        span[i] = new("1;2;2;1;i1162;TCGTCTGA");
        i++;
        span[i] = new("1;2;2;1;i1163;CACATGGT");
        i++;
        span[i] = new("1;2;2;1;i1164;CGAGTTAG");
        i++;
        span[i] = new("1;2;2;1;i1165;CATACGGA");
        i++;
        span[i] = new("1;2;2;1;i1166;GTCATCGT");
        i++;
        span[i] = new("1;2;2;1;i1167;TTGCGAGA");
        i++;
        span[i] = new("1;2;2;1;i1168;CTCTATCG");
        i++;
        span[i] = new("1;2;2;1;i1169;CGTATCTC");
        i++;
        span[i] = new("1;2;2;1;i1170;CCGATGTA");
        i++;
        span[i] = new("1;2;2;1;i1171;TAGGAGCT");
        i++;
        span[i] = new("1;2;2;1;i1172;CAACGAGT");
        i++;
        span[i] = new("1;2;2;1;i1173;TACCTGCA");
        i++;
        span[i] = new("1;2;2;1;i1174;CCTTAGGT");
        i++;
        span[i] = new("1;2;2;1;i1175;CACAGACT");
        i++;
        span[i] = new("1;2;2;1;i1176;CTCCTGAA");
        i++;
        span[i] = new("1;2;2;1;i1177;TAGTCTCG");
        i++;
        span[i] = new("1;2;2;1;i1178;GTTATGGC");
        i++;
        span[i] = new("1;2;2;1;i1179;GCATAACG");
        i++;
        span[i] = new("1;2;2;1;i1180;TGTCAGTG");
        i++;
        span[i] = new("1;2;2;1;i1181;GATCAGAC");
        i++;
        span[i] = new("1;2;2;1;i1182;CAACTTGG");
        i++;
        span[i] = new("1;2;2;1;i1183;TCAGTAGG");
        i++;
        span[i] = new("1;2;2;1;i1184;CCTAAGTC");
        i++;
        span[i] = new("1;2;2;1;i1185;CAACCGTA");
        i++;
        span[i] = new("1;2;2;1;i1186;CTTAGGAC");
        i++;
        span[i] = new("1;2;2;1;i1187;CATCACGT");
        i++;
        span[i] = new("1;2;2;1;i1188;GCCACTTA");
        i++;
        span[i] = new("1;2;2;1;i1189;CAGAACTG");
        i++;
        span[i] = new("1;2;2;1;i1190;TACTCCAG");
        i++;
        span[i] = new("1;2;2;1;i1191;CGCAATGT");
        i++;
        // Fills slot 95, the last one, so no increment follows.
        span[i] = new("1;2;2;1;i1192;TCCTGGTA");

        // Returns the same list the span wrote into, now holding all 96 entries. Every reader of
        // Value gets this one instance, so a change made through it is seen by all later readers.
        return list;
    });
}
