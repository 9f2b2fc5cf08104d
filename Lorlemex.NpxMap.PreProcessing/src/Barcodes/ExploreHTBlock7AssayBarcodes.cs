/*
 * Builds a fixed table of 137 Assay entries the first time it is needed, creating each entry from
 * one semicolon-delimited string literal written in place. The table sits behind a Lazy<T>, so no
 * entry is constructed until a caller reads Assays.Value, and later reads get the same list
 * instance. The factory sizes the list up front, takes a span over its backing storage and fills
 * the slots by a running index, so the number of literals and the declared length must match
 * exactly. Entries are stored in the order written, with the three control rows after all assay
 * rows.
 */
using System.Runtime.InteropServices;

namespace Lorlemex.NpxMap.PreProcessing.Barcodes;

/// <summary>
/// The lazily built table is the class's only state and its only member. Each row is parsed by the
/// Assay constructor, not here.
/// </summary>
internal static class ExploreHTBlock7AssayBarcodes
{
    /// <summary>
    /// A Lazy&lt;T&gt; created from a delegate alone uses ExecutionAndPublication mode. When
    /// several threads read Value at once, the factory runs once and all of them see the same list.
    /// If the factory throws, the exception is cached and rethrown on later reads.
    /// </summary>
    internal static Lazy<List<Assay>> Assays = new(() =>
    {
        // Must equal the number of rows written below. With one extra row, the span write at index
        // 137 throws IndexOutOfRangeException. With one row fewer, the last slot keeps the default
        // value of Assay and the list still reports 137 items.
        const int len = 137;

        // The capacity argument allocates a backing array of exactly 137 slots, so SetCount below
        // does not need to grow it.
        var assays = new List<Assay>(len);

        // SetCount sets Count to 137 without adding items, so the span below covers every slot.
        // The slots hold default values until each assignment replaces them.
        CollectionsMarshal.SetCount(assays, len);
        // The span points straight into the list's current backing array, so writes through it
        // land in the list. It stays valid only while the list is not resized; adding to or
        // trimming assays before the last write would leave the span pointing at a detached array.
        var span = CollectionsMarshal.AsSpan(assays);

        // Running write position. Each row writes slot i and then advances it, so i is 1 after the
        // first row and 137, equal to len, after the last.
        var i = 0;

        // Each literal has nine fields separated by semicolons. The first two, 1 and 7, are the
        // same in every row, and the last field here reads assay. The Assay constructor splits and
        // checks the fields, so a malformed literal fails there when Value is first read, not at
        // compile time.
        span[i] = new("1;7;FB100336;CACGAATG;RB100336;CTAAGAAT;TGTCAGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100108;GTCCTGAT;RB100108;AGACCTTA;CGAAGGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100194;AAGCAGAG;RB100194;ACAGATGT;ACGTCGGAT;TAAAT;assay"); ++i;
        // Rows are not sorted by their third field: FB100336, FB100108 and FB100194 come first. A
        // caller that needs order or lookup by that field must sort or index the list itself.
        span[i] = new("1;7;FB100099;GAATGTAC;RB100099;CTACAATG;GGATTGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100092;CGCTCGAA;RB100092;TATGCAGT;GAAACGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100197;TATCAGCC;RB100197;TCATTGTT;TGGCTGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100104;ATCGGTCA;RB100104;GAATCTAT;CGTCTGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100130;AGCACTCA;RB100130;CTCAGTGG;AGAACGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100131;TATGGACC;RB100131;ATGTACCG;AGAACGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100100;AACGTACT;RB100100;TGGATAGG;CTACCGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100116;CGTACAAC;RB100116;GTGACTTC;TGTCAGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100095;TTCCGTTC;RB100095;TATGTCCT;CAGACGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100191;CATGGAGC;RB100191;CAACTAAG;CAACTGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100121;GTTGGTCG;RB100121;GAAGACGA;CAGCAGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100133;CAGCAACA;RB100133;TAAGCATT;GAGCTGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100198;TGAGTATC;RB100198;TACCTGAA;CCTGTGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100205;GTCAATCA;RB100205;TGTCCAGG;TGTTCGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100142;CAGGCAGC;RB100142;CATAGGAA;ACCCTGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100117;GTTGATTC;RB100117;AGCATACT;CAGACGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100202;TGGAAGGC;RB100202;TTACGTTG;AGGTTGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100102;TTGTTCCG;RB100102;TAGCGAGT;GAGCTGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100201;AGGATAGG;RB100201;ACAGACAG;TGTTCGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100187;CATCAGAG;RB100187;ATACCAAT;CCGAAGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100128;CACGTGAG;RB100128;AGCGTTGT;GACAGGGAT;TAAAT;assay"); ++i;
        // The eighth field takes more than two values. Besides ATATA and TAAAT, this row uses
        // CCTAT, and others, such as the one with FB100201, use ACACA.
        span[i] = new("1;7;FB100165;TACAGCCA;RB100165;GTTGCCTT;CTGCTGGAT;CCTAT;assay"); ++i;
        span[i] = new("1;7;FB100094;GATACTAA;RB100094;TCCTGCAA;AGGACGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100119;TTGCGTAT;RB100119;GTCATGGA;CAGCAGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100124;GAACTCGC;RB100124;AAGTTCCG;CAGACGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100183;GCATGACA;RB100183;CACCGTGA;AGACTGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100164;TTAGTTAC;RB100164;ATGTCGGA;AGAACGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100138;GCTGAAGC;RB100138;ACCTGGCT;CGACAGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100159;AGTGGAAC;RB100159;AACATCTT;GCATAGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100135;ACGGAGTC;RB100135;TAGGAATG;GAGCTGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100155;TAGAACCT;RB100155;ACGTACGC;TGGAAGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100087;GTGCTACC;RB100087;ACAGCAAC;TGTTCGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100122;TCACGTAA;RB100122;GAAGGTTA;GTTCTGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100103;ACTAAGGT;RB100103;TGAGTTGG;GAGCTGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100097;TAGACATT;RB100097;GACTGCTT;AGCGTGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100126;TTCTGGTG;RB100126;CAAGTAGG;AGACTGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100151;AGATGCAC;RB100151;GTTCGATG;AGCAAGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100169;ATCAAGTT;RB100169;ACCATCAA;CGTGAGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100086;ACGTGGAC;RB100086;GTCGTTCA;CGACAGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100120;CCTAACTC;RB100120;TGGATTCC;CTACCGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100143;AGCCATAC;RB100143;ATCACTAA;CTCCAGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100106;GACCTTGC;RB100106;AGACAATG;GTGCAGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100199;AACGCAGT;RB100199;TAGTCTGA;CGTCTGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100081;CTACGAAG;RB100081;GAGTGATG;GGCTAGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100139;TTGGAAGC;RB100139;CTCTGGAT;CGAGTGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100107;AGCTCATT;RB100107;CAGTTGCT;ACGTCGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100098;CAATGGTA;RB100098;CTACCTTG;CTCATGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100110;GAAGCATC;RB100110;AGAAGTGA;TGCAGGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100177;GAGTGGAC;RB100177;GTAACTTA;ACGCTGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100134;AGTGGACG;RB100134;AGAGCCAA;CAGCAGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100101;AAGCTTCC;RB100101;TAGGCAAT;CTCATGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100113;TCTAGTCC;RB100113;CTTGCGAA;AGGACGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100118;TTCTATCC;RB100118;GAGTCAAG;GGATTGGAT;CCTAT;assay"); ++i;
        span[i] = new("1;7;FB100178;CAGTTCAG;RB100178;CATTCGTG;CCAATGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100176;GACGATGT;RB100176;ACTTGTCG;ACCAGGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100161;CTTGCTTG;RB100161;ACTGATTG;TGCAGGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100147;GACAGGCA;RB100147;TGCCTGCA;CTAGGGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100089;ATTCTTGG;RB100089;TAGCTTCA;CGAAGGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100193;ATCGTACA;RB100193;CAGTTCGT;CTTGTGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100141;TGATCGAT;RB100141;AGCAGTGC;ACATGGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100156;TTCGCTCG;RB100156;AGAACCAT;CTAGGGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100144;ACGTAGAC;RB100144;GAGCTGTT;CTTGTGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100074;TGTTGACC;RB100074;AAGACATT;GACAGGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100082;TGGTCTGA;RB100082;ATGTTCCT;GAAACGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100132;TACCAACC;RB100132;GATGAGGC;CACCTGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100173;TGGTCATT;RB100173;TATCCTAG;ACAGCGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100112;TAAGACTG;RB100112;AAGTGGAA;CCATCGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100109;CATCGACG;RB100109;TTCAGGCA;GTTCTGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100152;TGCCTAGC;RB100152;GAAGCTTC;CAGCAGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100129;TACTAGGA;RB100129;GAGTAAGA;TCCGTGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100145;AGACTGCG;RB100145;AATGTCGA;CTAGGGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100148;GTACTGCT;RB100148;AACGATGT;GGCTAGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100075;TCTGGTGT;RB100075;ACTCACTT;ACTGGGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100181;TTAGGACA;RB100181;TAGATGTC;AGGTTGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100136;GAACAGTA;RB100136;TAGGAGCA;GTCCCGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100125;ATTCCAGT;RB100125;CTGGTTAC;TCTGCGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100171;TATCCTCA;RB100171;ATTGAGCC;CAGACGGAT;CCTAT;assay"); ++i;
        span[i] = new("1;7;FB100077;GATCTTGG;RB100077;GTAAGCCA;CGTGAGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100188;ACATTGTA;RB100188;CTCCTACA;GCTATGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100093;GTTACCGT;RB100093;GTGAGTCA;TGGCTGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100090;TTGATTCC;RB100090;TAGTGAAG;GGCATGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100114;ATTCCTTA;RB100114;TTGACGAT;GACCCGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100076;GTGCGTCA;RB100076;TTGATCGA;AGCGTGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100111;GTCGCTGC;RB100111;GAAGACGG;CGAGTGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100182;CCGAATGC;RB100182;TGAACGTG;AGCTGGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100158;ACATCGAC;RB100158;ATCGGAAT;CGTTGGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100206;GTACTGCC;RB100206;AGTGAACG;CGAGTGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100085;AAGGTCTT;RB100085;CAGATGTA;CCGTTGGAT;CCTAT;assay"); ++i;
        span[i] = new("1;7;FB100207;ACAAGTGA;RB100207;CTGATGCT;CTACCGGAT;CCTAT;assay"); ++i;
        span[i] = new("1;7;FB100127;CTCATTGA;RB100127;TGAACTAG;CCTGTGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100137;GTGACAGA;RB100137;TGACAACT;ACTGGGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100166;AGATAGCT;RB100166;AGCGAATC;GACAGGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100163;TATGAGGC;RB100163;CTCTGTTA;GGCATGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100190;CCTCAACA;RB100190;AGTTCCTT;TGTCGGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100180;ATGGTGAT;RB100180;AGCTGTCG;GAATGGGAT;CCTAT;assay"); ++i;
        span[i] = new("1;7;FB100091;CGTTGCTA;RB100091;CAGTAGGC;GGCATGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100140;GCTCACCT;RB100140;TTCACTAA;GAATGGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100196;ACCTTCCT;RB100196;ATAGATCG;GTTTCGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100167;TCGAAGAT;RB100167;ACCTTACC;GACCCGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100168;TCCAGCAT;RB100168;GTCAGGTA;GTCAAGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100175;TATGCTCT;RB100175;CTGATCGG;GGCTAGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100123;TAGCTCGA;RB100123;CAACGGTA;GCCTCGGAT;CCTAT;assay"); ++i;
        span[i] = new("1;7;FB100195;ATGCAAGA;RB100195;AATCGACA;GTCTGGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100153;CGTGCACT;RB100153;AGAGGTTA;ACATGGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100096;TCTTGACG;RB100096;ATTGTCTA;CTAGGGGAT;CCTAT;assay"); ++i;
        span[i] = new("1;7;FB100162;ACTAGCAT;RB100162;AGATTCGA;ACCAGGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100079;GTCTGTAT;RB100079;TGAGTGCT;GCCTCGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100184;ACTCACGG;RB100184;TCATAGAA;GACAGGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100200;GAGCAGTG;RB100200;TCATGGAT;GGCATGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100157;CTCAGAAG;RB100157;GTAGTCTT;GTCTGGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100189;GTCATGGC;RB100189;GTGCGTCG;TCGCAGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100105;ACGCTTCT;RB100105;TTGGAACA;GGCATGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100160;ATGCCATT;RB100160;TCTGGAGC;GCCTCGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100115;TCTGTAGG;RB100115;CTTGTCTA;GGCATGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100080;AATGAAGG;RB100080;CAGGTAGC;GCTCAGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100203;CCATCACT;RB100203;ATGGTCAC;GACAGGGAT;CCTAT;assay"); ++i;
        span[i] = new("1;7;FB100073;ACCATTGC;RB100073;GAGCATTG;CCAGAGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100150;TAAGTCCA;RB100150;ACGATCCT;GTTTCGGAT;CCTAT;assay"); ++i;
        span[i] = new("1;7;FB100179;AGTTGTAT;RB100179;AGGAGTAA;GTCTGGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100083;CCTTACGC;RB100083;GTTCAGAT;GGCATGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100154;GCTACATA;RB100154;GTTCGTAA;ACCGAGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100149;TTCGTACA;RB100149;TGGATCAT;CTGAGGGAT;CCTAT;assay"); ++i;
        span[i] = new("1;7;FB100185;AGCTAGTG;RB100185;CATAGACA;GCACTGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100078;AAGACGTA;RB100078;ATTCTTGA;GCCACGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100084;TCCACGAT;RB100084;GAATGATA;GTGCAGGAT;TAAAT;assay"); ++i;
        span[i] = new("1;7;FB100172;AAGTACGT;RB100172;GTGATAGG;GCATAGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100186;TAGGTCGG;RB100186;ACACGTCA;GCTCAGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100204;ACCGACAA;RB100204;ATAGGATA;GCCACGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100192;CTTACGAT;RB100192;AATGTACC;GTCTGGGAT;ATATA;assay"); ++i;
        span[i] = new("1;7;FB100170;CCGTTCTG;RB100170;CACAGATA;GCCTCGGAT;ACACA;assay"); ++i;
        span[i] = new("1;7;FB100174;TAGTCTTA;RB100174;CTGATGCG;GCCTCGGAT;ACACA;assay"); ++i;
        // The last three rows end in control instead of assay and carry identifiers containing IC.
        // They sit at indices 134, 135 and 136, after all 134 assay rows, so filtering on the
        // final field splits the table into 134 and 3 entries.
        span[i] = new("1;7;FB1IC054;AGCAATCA;RB1IC054;GATTCCTT;GTCGTGGAT;ACACA;control"); ++i;
        span[i] = new("1;7;FB1IC047;ATAGCGAA;RB1IC047;GTCGGACC;GTCGTGGAT;ATATA;control"); ++i;
        // After this final row i equals 137, so every slot from 0 to len - 1 has been written
        // exactly once.
        span[i] = new("1;7;FB1IC005;CTTGAACT;RB1IC005;CATGTACA;TGGTCGGAT;ATATA;control"); ++i;

        // Returns the list itself, so every reader of Assays.Value shares one mutable instance,
        // and a change made by one caller is seen by all later ones.
        return assays;
    });
}
