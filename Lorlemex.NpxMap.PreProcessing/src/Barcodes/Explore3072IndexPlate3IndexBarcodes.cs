/*
 * Provides the third plate's 96 index barcodes as a lazily built list. The list's count is set
 * first, its slots are filled in place through a span, and the result is handed out through
 * Indices. Entries carry 3 in their second and third fields and run from i1193 to i1288 in the
 * fifth, continuing from the second plate.
 */
using System.Runtime.InteropServices;

namespace Lorlemex.NpxMap.PreProcessing.Barcodes;

internal static class Explore3072IndexPlate3IndexBarcodes
{
    /// <summary>
    /// The factory runs only on the first read of Value. A thread-safe Lazy builds the list once
    /// even if several threads read at the same time, and it caches any exception thrown during the
    /// build.
    /// </summary>
    internal static Lazy<List<Index>> Indices = new Lazy<List<Index>>(() =>
    {
        // Slot count. The 96 entries below run from i1193 through i1288, which is 1288 - 1193 + 1
        // = 96.
        var count = 96;
        var list = new List<Index>(count);
          // Count must be set before the span is taken, because AsSpan exposes only the first
          // Count elements of the backing array. The 96 slots start at their default values.
          CollectionsMarshal.SetCount(list, count);
          // Assigning span elements writes the list's storage in place. The span is tied to the
          // current array and would go stale if the list grew.
          var span = CollectionsMarshal.AsSpan(list);

        // Position of the next write. Entry i1193 + k lands at slot k, so i1240 is at slot 47.
        var i = 0;
        // Each entry becomes an Index through its string constructor, which reads the fields
        // separated by semicolons.
        span[i] = new ("1;3;3;1;i1193;TCGACAAG");i++;
        span[i] = new ("1;3;3;1;i1194;TGTTCCGT");i++;
        span[i] = new ("1;3;3;1;i1195;GATCTTGC");i++;
        span[i] = new ("1;3;3;1;i1196;CTCTGGAT");i++;
        span[i] = new ("1;3;3;1;i1197;GATCAAGG");i++;
        span[i] = new ("1;3;3;1;i1198;CGGTAATC");i++;
        span[i] = new ("1;3;3;1;i1199;TATGGCAC");i++;
        span[i] = new ("1;3;3;1;i1200;CCAACGAA");i++;
        span[i] = new ("1;3;3;1;i1201;TTGCAACG");i++;
        span[i] = new ("1;3;3;1;i1202;GACGAACT");i++;
        span[i] = new ("1;3;3;1;i1203;GTCAACAG");i++;
        span[i] = new ("1;3;3;1;i1204;GAGAAGGT");i++;
        span[i] = new ("1;3;3;1;i1205;CCAACTTC");i++;
        span[i] = new ("1;3;3;1;i1206;GACCGATA");i++;
        span[i] = new ("1;3;3;1;i1207;CTGAACGT");i++;
        span[i] = new ("1;3;3;1;i1208;CCACATTG");i++;
        span[i] = new ("1;3;3;1;i1209;CAAGTCGT");i++;
        span[i] = new ("1;3;3;1;i1210;CTCCTAGT");i++;
        span[i] = new ("1;3;3;1;i1211;TCTTACGG");i++;
        span[i] = new ("1;3;3;1;i1212;CGTGTGAT");i++;
        span[i] = new ("1;3;3;1;i1213;TGGAAGCA");i++;
        span[i] = new ("1;3;3;1;i1214;CTACAAGG");i++;
        span[i] = new ("1;3;3;1;i1215;GAACGGTT");i++;
        span[i] = new ("1;3;3;1;i1216;TACTAGCG");i++;
        span[i] = new ("1;3;3;1;i1217;CTCGACTT");i++;
        span[i] = new ("1;3;3;1;i1218;TCTTCGAC");i++;
        span[i] = new ("1;3;3;1;i1219;TGCTGTGA");i++;
        span[i] = new ("1;3;3;1;i1220;CAGGTAAG");i++;
        span[i] = new ("1;3;3;1;i1221;TCTAGGAG");i++;
        span[i] = new ("1;3;3;1;i1222;GATAGCCA");i++;
        span[i] = new ("1;3;3;1;i1223;CTAACCTG");i++;
        span[i] = new ("1;3;3;1;i1224;GTCCTTGA");i++;
        span[i] = new ("1;3;3;1;i1225;CCAACACT");i++;
        span[i] = new ("1;3;3;1;i1226;CAATGCGA");i++;
        span[i] = new ("1;3;3;1;i1227;TCTGTCGT");i++;
        span[i] = new ("1;3;3;1;i1228;GTCAGTCA");i++;
        span[i] = new ("1;3;3;1;i1229;CCTCGTTA");i++;
        span[i] = new ("1;3;3;1;i1230;CACAGGAA");i++;
        span[i] = new ("1;3;3;1;i1231;CCTACCTA");i++;
        span[i] = new ("1;3;3;1;i1232;CCACAACA");i++;
        span[i] = new ("1;3;3;1;i1233;CAACACAG");i++;
        span[i] = new ("1;3;3;1;i1234;CGAATACG");i++;
        span[i] = new ("1;3;3;1;i1235;TGCTTGCT");i++;
        span[i] = new ("1;3;3;1;i1236;CATGGATC");i++;
        span[i] = new ("1;3;3;1;i1237;GTTGGCAT");i++;
        span[i] = new ("1;3;3;1;i1238;CAACCTCT");i++;
        span[i] = new ("1;3;3;1;i1239;GCCTATGT");i++;
        span[i] = new ("1;3;3;1;i1240;CGATCGAT");i++;
        span[i] = new ("1;3;3;1;i1241;TCTGGACA");i++;
        span[i] = new ("1;3;3;1;i1242;CTATGCCT");i++;
        span[i] = new ("1;3;3;1;i1243;TTCGGCTA");i++;
        span[i] = new ("1;3;3;1;i1244;CGTAGATG");i++;
        span[i] = new ("1;3;3;1;i1245;GTTGCTGT");i++;
        span[i] = new ("1;3;3;1;i1246;CGAATTGC");i++;
        span[i] = new ("1;3;3;1;i1247;GTATTCCG");i++;
        span[i] = new ("1;3;3;1;i1248;CCTTCCAT");i++;
        span[i] = new ("1;3;3;1;i1249;TGCACTTG");i++;
        span[i] = new ("1;3;3;1;i1250;TCACTCGA");i++;
        span[i] = new ("1;3;3;1;i1251;GTACGATC");i++;
        span[i] = new ("1;3;3;1;i1252;GAGCAATC");i++;
        span[i] = new ("1;3;3;1;i1253;TGGTGAAG");i++;
        span[i] = new ("1;3;3;1;i1254;GAACGTGA");i++;
        span[i] = new ("1;3;3;1;i1255;CGACCTAA");i++;
        span[i] = new ("1;3;3;1;i1256;TCAGCCTT");i++;
        span[i] = new ("1;3;3;1;i1257;GAAGACTG");i++;
        span[i] = new ("1;3;3;1;i1258;GCCAGAAT");i++;
        span[i] = new ("1;3;3;1;i1259;GTTCCATG");i++;
        span[i] = new ("1;3;3;1;i1260;GCATCCTA");i++;
        span[i] = new ("1;3;3;1;i1261;CCATGAAC");i++;
        span[i] = new ("1;3;3;1;i1262;GCGTTAGA");i++;
        span[i] = new ("1;3;3;1;i1263;TCAATCCG");i++;
        span[i] = new ("1;3;3;1;i1264;TTGGTGCA");i++;
        span[i] = new ("1;3;3;1;i1265;GACTTGTG");i++;
        span[i] = new ("1;3;3;1;i1266;TGTGTCAG");i++;
        span[i] = new ("1;3;3;1;i1267;CTAGGTTG");i++;
        span[i] = new ("1;3;3;1;i1268;GTGTCCTT");i++;
        span[i] = new ("1;3;3;1;i1269;TCGAACCT");i++;
        span[i] = new ("1;3;3;1;i1270;GCATAGTC");i++;
        span[i] = new ("1;3;3;1;i1271;CTCGGTAA");i++;
        span[i] = new ("1;3;3;1;i1272;TACAGAGC");i++;
        span[i] = new ("1;3;3;1;i1273;CGGATCAA");i++;
        span[i] = new ("1;3;3;1;i1274;TTCGTACG");i++;
        span[i] = new ("1;3;3;1;i1275;CATTGACG");i++;
        span[i] = new ("1;3;3;1;i1276;TCAGACAC");i++;
        span[i] = new ("1;3;3;1;i1277;TTCCTCCT");i++;
        span[i] = new ("1;3;3;1;i1278;GACATCTC");i++;
        span[i] = new ("1;3;3;1;i1279;TGCGATAG");i++;
        span[i] = new ("1;3;3;1;i1280;GCAACCAT");i++;
        span[i] = new ("1;3;3;1;i1281;CCAGTATC");i++;
        span[i] = new ("1;3;3;1;i1282;CCTCGAAT");i++;
        span[i] = new ("1;3;3;1;i1283;TGCTCTAC");i++;
        span[i] = new ("1;3;3;1;i1284;CACGATTC");i++;
        span[i] = new ("1;3;3;1;i1285;GAGGCATT");i++;
        span[i] = new ("1;3;3;1;i1286;CCTAGAGA");i++;
        span[i] = new ("1;3;3;1;i1287;TCGCTATC");i++;
        // Slot 95 takes the final entry, so i stays at 95 and is not advanced past the end.
        span[i] = new ("1;3;3;1;i1288;TGGCTCTT");i++;

        // All 96 slots are now set, so no default value remains in the returned list.
        return list;
    });
}
