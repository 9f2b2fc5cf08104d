/*
 * Builds the first plate's 96 index barcodes once, on the first read of Indices. A list is sized
 * up front and each parsed entry is written straight into its backing storage through a span. Each
 * entry is a semicolon-separated record whose first four fields are all 1 and whose fifth field
 * runs from i1001 to i1096 in slot order. The registry hands this list out as index set 1.
 */
using System.Runtime.InteropServices;

namespace Lorlemex.NpxMap.PreProcessing.Barcodes;

internal static class Explore3072IndexPlate1IndexBarcodes
{
    /// <summary>
    /// A Lazy built with only a factory uses the thread-safe ExecutionAndPublication mode, so
    /// concurrent first readers all get one list and the factory runs once. If the factory throws,
    /// for example on an entry the Index constructor rejects, that exception is cached and rethrown
    /// on every later read of Value.
    /// </summary>
    internal static Lazy<List<Index>> Indices = new Lazy<List<Index>>(() =>
    {
        // This must equal the number of entries below. With fewer slots, the 97th write would
        // throw IndexOutOfRangeException inside the factory; with more, the extra slots would keep
        // the default Index value.
        var count = 96;
        var list = new List<Index>(count);
          // SetCount raises Count to 96 without adding items, so every slot exists with a default
          // value and can be assigned by index. It must run before AsSpan, which covers only the
          // first Count elements.
          CollectionsMarshal.SetCount(list, count);
          // Writes through the span land directly in the list's backing array. The span stays
          // valid only while the list is not grown, so nothing is added to the list before it is
          // returned.
          var span = CollectionsMarshal.AsSpan(list);

        // Cursor into the span, advanced after each write: i1001 goes to slot 0, i1002 to slot 1,
        // and so on up to i1096 in slot 95.
        var i = 0;
        // The Index constructor parses each string and decides how its six semicolon-separated
        // fields are read.
        span[i] = new ("1;1;1;1;i1001;GTCCTAAG");i++;
        span[i] = new ("1;1;1;1;i1002;TATGACCG");i++;
        span[i] = new ("1;1;1;1;i1003;CCGTAACT");i++;
        span[i] = new ("1;1;1;1;i1004;CCAGTTGA");i++;
        span[i] = new ("1;1;1;1;i1005;TCACGATG");i++;
        span[i] = new ("1;1;1;1;i1006;TCCACGTT");i++;
        span[i] = new ("1;1;1;1;i1007;CTATCCAC");i++;
        span[i] = new ("1;1;1;1;i1008;TTGAGCTC");i++;
        span[i] = new ("1;1;1;1;i1009;GACTACGA");i++;
        span[i] = new ("1;1;1;1;i1010;CTCCAATC");i++;
        span[i] = new ("1;1;1;1;i1011;CAAGAAGC");i++;
        span[i] = new ("1;1;1;1;i1012;CCGTCCAA");i++;
        span[i] = new ("1;1;1;1;i1013;TCCTGACT");i++;
        span[i] = new ("1;1;1;1;i1014;CGCTGATA");i++;
        span[i] = new ("1;1;1;1;i1015;CAACTCCA");i++;
        span[i] = new ("1;1;1;1;i1016;TGTCGACT");i++;
        span[i] = new ("1;1;1;1;i1017;TCCGATCA");i++;
        span[i] = new ("1;1;1;1;i1018;GCATTGGT");i++;
        span[i] = new ("1;1;1;1;i1019;CTCGTCTC");i++;
        span[i] = new ("1;1;1;1;i1020;GGAGTCCA");i++;
        span[i] = new ("1;1;1;1;i1021;CGTTGTGC");i++;
        span[i] = new ("1;1;1;1;i1022;CCAGGCAT");i++;
        span[i] = new ("1;1;1;1;i1023;TACACGCT");i++;
        span[i] = new ("1;1;1;1;i1024;TGTCTTGG");i++;
        span[i] = new ("1;1;1;1;i1025;CTGGCGAT");i++;
        span[i] = new ("1;1;1;1;i1026;TCATGCCA");i++;
        span[i] = new ("1;1;1;1;i1027;TGCCTATC");i++;
        span[i] = new ("1;1;1;1;i1028;CTAGAGCG");i++;
        span[i] = new ("1;1;1;1;i1029;CGGTCAAC");i++;
        span[i] = new ("1;1;1;1;i1030;TACAGGTG");i++;
        span[i] = new ("1;1;1;1;i1031;CGTCGAAG");i++;
        span[i] = new ("1;1;1;1;i1032;TCGAGAAC");i++;
        span[i] = new ("1;1;1;1;i1033;CAGCCTGA");i++;
        span[i] = new ("1;1;1;1;i1034;GCCGGTTA");i++;
        span[i] = new ("1;1;1;1;i1035;CCGGTACA");i++;
        span[i] = new ("1;1;1;1;i1036;GTGTAGTG");i++;
        span[i] = new ("1;1;1;1;i1037;CTCATGCG");i++;
        span[i] = new ("1;1;1;1;i1038;GACTGAGG");i++;
        span[i] = new ("1;1;1;1;i1039;GCAAGCTC");i++;
        span[i] = new ("1;1;1;1;i1040;CCTGGTGT");i++;
        span[i] = new ("1;1;1;1;i1041;TAGTGCAG");i++;
        span[i] = new ("1;1;1;1;i1042;CTGCGTCA");i++;
        span[i] = new ("1;1;1;1;i1043;TCTGCGAA");i++;
        span[i] = new ("1;1;1;1;i1044;TCTCAACG");i++;
        span[i] = new ("1;1;1;1;i1045;CAGCGACT");i++;
        span[i] = new ("1;1;1;1;i1046;GTCTCCTG");i++;
        span[i] = new ("1;1;1;1;i1047;GGAAGGAC");i++;
        span[i] = new ("1;1;1;1;i1048;TCACCTAG");i++;
        span[i] = new ("1;1;1;1;i1049;GCGTCGTT");i++;
        span[i] = new ("1;1;1;1;i1050;GGTACACG");i++;
        span[i] = new ("1;1;1;1;i1051;TCTGCTTG");i++;
        span[i] = new ("1;1;1;1;i1052;GACACTGG");i++;
        span[i] = new ("1;1;1;1;i1053;TGAACCAG");i++;
        span[i] = new ("1;1;1;1;i1054;TATCGCTG");i++;
        span[i] = new ("1;1;1;1;i1055;TAGGAAGG");i++;
        span[i] = new ("1;1;1;1;i1056;GTACTGGC");i++;
        span[i] = new ("1;1;1;1;i1057;TGAGCAGA");i++;
        span[i] = new ("1;1;1;1;i1058;TCAACAGC");i++;
        span[i] = new ("1;1;1;1;i1059;GTCGGAGA");i++;
        span[i] = new ("1;1;1;1;i1060;CATTCGTC");i++;
        span[i] = new ("1;1;1;1;i1061;GGCTAAGC");i++;
        span[i] = new ("1;1;1;1;i1062;CTCCACGA");i++;
        span[i] = new ("1;1;1;1;i1063;CCGCTTCT");i++;
        span[i] = new ("1;1;1;1;i1064;CAGTCCTC");i++;
        span[i] = new ("1;1;1;1;i1065;TAGGAGAC");i++;
        span[i] = new ("1;1;1;1;i1066;GACGCACA");i++;
        span[i] = new ("1;1;1;1;i1067;CCAGCAAG");i++;
        span[i] = new ("1;1;1;1;i1068;TCTGCACT");i++;
        span[i] = new ("1;1;1;1;i1069;GAGCGTTC");i++;
        span[i] = new ("1;1;1;1;i1070;CATCCAGC");i++;
        span[i] = new ("1;1;1;1;i1071;GTAGTCGG");i++;
        span[i] = new ("1;1;1;1;i1072;TCCTAGAC");i++;
        span[i] = new ("1;1;1;1;i1073;GACAAGGC");i++;
        span[i] = new ("1;1;1;1;i1074;TGGTCGTA");i++;
        span[i] = new ("1;1;1;1;i1075;TCCTACCG");i++;
        span[i] = new ("1;1;1;1;i1076;TGGAGGAA");i++;
        span[i] = new ("1;1;1;1;i1077;TTGCTTCA");i++;
        span[i] = new ("1;1;1;1;i1078;CGCTCACA");i++;
        span[i] = new ("1;1;1;1;i1079;GAGATGTC");i++;
        span[i] = new ("1;1;1;1;i1080;CAGCTATG");i++;
        span[i] = new ("1;1;1;1;i1081;TCCTGTGG");i++;
        span[i] = new ("1;1;1;1;i1082;GGAATACA");i++;
        span[i] = new ("1;1;1;1;i1083;GGTTAGAC");i++;
        span[i] = new ("1;1;1;1;i1084;GCCAATAC");i++;
        span[i] = new ("1;1;1;1;i1085;GCTCGATT");i++;
        span[i] = new ("1;1;1;1;i1086;GACATGTA");i++;
        span[i] = new ("1;1;1;1;i1087;CGTTCTGT");i++;
        span[i] = new ("1;1;1;1;i1088;CATTACCA");i++;
        span[i] = new ("1;1;1;1;i1089;GGTCTAAC");i++;
        span[i] = new ("1;1;1;1;i1090;CCTCCTGT");i++;
        span[i] = new ("1;1;1;1;i1091;TCCGTCAC");i++;
        span[i] = new ("1;1;1;1;i1092;CACGTACA");i++;
        span[i] = new ("1;1;1;1;i1093;TGTACGTT");i++;
        span[i] = new ("1;1;1;1;i1094;CGTATTAC");i++;
        span[i] = new ("1;1;1;1;i1095;GCGGATTA");i++;
        // This is the last slot, index 95, so no increment follows; one more entry would need a
        // larger count first.
        span[i] = new ("1;1;1;1;i1096;GTATCGAG");

        // Every slot has been assigned, so the list holds exactly 96 entries in the order they
        // were written.
        return list;
    });
}
