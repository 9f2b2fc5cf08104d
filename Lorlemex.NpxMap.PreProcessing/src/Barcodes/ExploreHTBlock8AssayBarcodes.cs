/*
 * Holds a fixed table of barcode records. Each record is written as one semicolon-separated string
 * and turned into an Assay object the first time the table is read. The whole table sits behind a
 * single lazily built list, so no Assay is constructed until a caller asks for it. From then on,
 * every caller shares the same list and the same instances, for the rest of the process.
 */
namespace Lorlemex.NpxMap.PreProcessing.Barcodes;

/// <summary>
/// The class is static and internal, so the table is reached through the type name and only within
/// this assembly. Each record has nine fields. The first two are the same in every row. Next come
/// an FB-prefixed identifier with an eight-letter sequence, then an RB-prefixed identifier with its
/// own eight-letter sequence. After that is a nine-letter sequence that always ends in GGAT, then
/// one of four five-letter codes, and finally a word. Seventy rows end in assay. The three rows
/// whose identifiers carry IC end in control.
/// </summary>
internal static class ExploreHTBlock8AssayBarcodes
{
    /// <summary>
    /// The factory runs on the first read of Value. Lazy built from only a factory uses
    /// ExecutionAndPublication, so concurrent first reads still build the list once. The collection
    /// expression fills a new List in the order written, which is not sorted by identifier, so code
    /// that indexes into it depends on that order. If any Assay constructor throws, Lazy caches the
    /// exception and every later read of Value rethrows it instead of retrying. All callers get the
    /// same List, so an Add, Remove or sort made by one is seen by every other.
    /// </summary>
    internal static Lazy<List<Assay>> Assays = new (() =>
    [
        new Assay("1;8;FB100059;CCACCTCG;RB100059;ACAACGAG;CCAGAGGAT;ATATA;assay"),
        new Assay("1;8;FB100037;GTGAGCTT;RB100037;CACTCCTG;TGGAAGGAT;TAAAT;assay"),
        new Assay("1;8;FB100015;CGTTGAAT;RB100015;ATGTCGTG;AGAACGGAT;ATATA;assay"),
        new Assay("1;8;FB100057;ACATACTT;RB100057;TACCAGCA;GTATCGGAT;ATATA;assay"),
        new Assay("1;8;FB100035;CAAGGTAG;RB100035;TGACAAGG;GTATCGGAT;ATATA;assay"),
        new Assay("1;8;FB100018;AGTCATCT;RB100018;ACGTGCCA;TGTCGGGAT;ATATA;assay"),
        new Assay("1;8;FB100026;GATCGGAT;RB100026;TGATCACT;CACCTGGAT;ATATA;assay"),
        new Assay("1;8;FB100053;GAACAGAT;RB100053;CTTAGGAA;GTTCTGGAT;TAAAT;assay"),
        new Assay("1;8;FB100039;AGAACAGA;RB100039;TCAGTAGA;GAGCTGGAT;ATATA;assay"),
        new Assay("1;8;FB100019;ATCCTTCA;RB100019;CAGCCTCG;CGGTAGGAT;TAAAT;assay"),
        new Assay("1;8;FB100036;TAAGTAAC;RB100036;ACAGTTCA;CGAAGGGAT;TAAAT;assay"),
        new Assay("1;8;FB100030;GCGTCGAA;RB100030;TCCTGGTG;GACAGGGAT;TAAAT;assay"),
        new Assay("1;8;FB100060;GCAGATGG;RB100060;CACAGCAA;TGGAAGGAT;CCTAT;assay"),
        new Assay("1;8;FB100022;GCCACGTT;RB100022;TGGCAACC;AGTCCGGAT;TAAAT;assay"),
        new Assay("1;8;FB100033;ACTGACGC;RB100033;TCGAAGAT;GAGTCGGAT;ATATA;assay"),
        new Assay("1;8;FB100054;TCTGAGCC;RB100054;ACATCCAT;TGTCAGGAT;ACACA;assay"),
        new Assay("1;8;FB100068;TAGGACAA;RB100068;TGACTACC;ACGCTGGAT;ATATA;assay"),
        new Assay("1;8;FB100034;AGACTTCC;RB100034;GAGTGAGT;TGTCAGGAT;ACACA;assay"),
        new Assay("1;8;FB100021;CCATGGTA;RB100021;TTAGGCTT;ACGCTGGAT;TAAAT;assay"),
        new Assay("1;8;FB100064;GATGAGCC;RB100064;TGAGTCAG;CAGACGGAT;ACACA;assay"),
        new Assay("1;8;FB100029;ACTACAAG;RB100029;TAACGTTA;CTGTCGGAT;TAAAT;assay"),
        new Assay("1;8;FB100014;ATCTTGTC;RB100014;GAGTTCGC;TGTCAGGAT;TAAAT;assay"),
        new Assay("1;8;FB100024;CCGTTCCG;RB100024;CTTCAGCT;GTATCGGAT;CCTAT;assay"),
        new Assay("1;8;FB100044;TGATGCAG;RB100044;GTCGCAGA;ACCAGGGAT;TAAAT;assay"),
        new Assay("1;8;FB100025;CTCACTGT;RB100025;TGCAGCCA;TGTTCGGAT;ACACA;assay"),
        new Assay("1;8;FB100065;CTGGAGGT;RB100065;CTCGTTAG;GTCAAGGAT;TAAAT;assay"),
        new Assay("1;8;FB100050;CATACGAC;RB100050;ACTGGAAC;TGATGGGAT;ACACA;assay"),
        new Assay("1;8;FB100051;TAGGATCC;RB100051;CATAGCCT;TCCGTGGAT;ACACA;assay"),
        new Assay("1;8;FB100017;TCAATCCT;RB100017;TAAGTGAG;TGGCTGGAT;ATATA;assay"),
        new Assay("1;8;FB100013;AAGCTTCT;RB100013;CTCAGGTT;GCTATGGAT;TAAAT;assay"),
        new Assay("1;8;FB100028;AAGTTCCG;RB100028;AGACTCAA;GGCTAGGAT;ACACA;assay"),
        new Assay("1;8;FB100061;TTGAGGAT;RB100061;CTTGTAAG;CTTGTGGAT;ACACA;assay"),
        new Assay("1;8;FB100020;GTTCATGA;RB100020;TAGCGAGC;GTTCTGGAT;TAAAT;assay"),
        new Assay("1;8;FB100032;GTCGAGCG;RB100032;CTCATACT;CCAATGGAT;TAAAT;assay"),
        new Assay("1;8;FB100048;AGCGATCT;RB100048;GTACAACG;ACCGAGGAT;TAAAT;assay"),
        new Assay("1;8;FB100010;TTACGAGC;RB100010;ACTGATCG;GACAGGGAT;TAAAT;assay"),
        new Assay("1;8;FB100038;CACCTCAC;RB100038;TCTGAAGA;TGACCGGAT;ATATA;assay"),
        new Assay("1;8;FB100031;GTCCGTAT;RB100031;GTACAGAT;GGCTAGGAT;ATATA;assay"),
        new Assay("1;8;FB100067;AAGGACAC;RB100067;ACGCTCAT;CGTTGGGAT;ACACA;assay"),
        new Assay("1;8;FB100058;ATTGCTAA;RB100058;AATGAACT;TGCAGGGAT;TAAAT;assay"),
        new Assay("1;8;FB100016;GAACGATT;RB100016;TAGTGCAG;CTCGCGGAT;TAAAT;assay"),
        new Assay("1;8;FB100055;TTCTATCA;RB100055;TCCTAGTT;GGCATGGAT;ATATA;assay"),
        new Assay("1;8;FB100002;ACTGATTC;RB100002;AGACGATC;GACAGGGAT;TAAAT;assay"),
        new Assay("1;8;FB100056;TACTTCAC;RB100056;CATACATC;TGACCGGAT;ATATA;assay"),
        new Assay("1;8;FB100008;CTTCCGTT;RB100008;AATCAGAT;GAATGGGAT;TAAAT;assay"),
        new Assay("1;8;FB100003;TTCTTGAG;RB100003;ATGATAGT;ACCGAGGAT;ACACA;assay"),
        new Assay("1;8;FB100072;TACGCTAT;RB100072;AGATGGTT;TCAGGGGAT;TAAAT;assay"),
        new Assay("1;8;FB100066;ATCATGGC;RB100066;GTGGTCGA;AGCTGGGAT;ATATA;assay"),
        new Assay("1;8;FB100063;ACGCATCG;RB100063;TAACTACC;GCTTGGGAT;ATATA;assay"),
        new Assay("1;8;FB100052;ATTGAAGC;RB100052;GAATGCAA;ACCGAGGAT;TAAAT;assay"),
        new Assay("1;8;FB100069;CGATTGGT;RB100069;GTTCGCTA;GTGCAGGAT;ATATA;assay"),
        new Assay("1;8;FB100049;TTGTCCTT;RB100049;CTCGACCT;GCCTCGGAT;ACACA;assay"),
        new Assay("1;8;FB100009;TTGGTTCT;RB100009;AGAGCTAG;CGTTGGGAT;CCTAT;assay"),
        new Assay("1;8;FB100006;TATCGTAT;RB100006;AGTACCTT;TCAGGGGAT;CCTAT;assay"),
        new Assay("1;8;FB100071;TCTGGCTT;RB100071;AAGATGTT;GCCTCGGAT;CCTAT;assay"),
        new Assay("1;8;FB100005;CGTTCAGG;RB100005;TTAGCATG;CTCGCGGAT;ATATA;assay"),
        new Assay("1;8;FB100047;TCCAAGCT;RB100047;TTGAGTGC;GCCTCGGAT;ATATA;assay"),
        new Assay("1;8;FB100023;AAGACCTG;RB100023;ATCAGGTA;GCCACGGAT;ATATA;assay"),
        new Assay("1;8;FB100042;CTGCCTAT;RB100042;CAAGGCAC;GCACTGGAT;TAAAT;assay"),
        new Assay("1;8;FB100062;AGTTCGTT;RB100062;CTGAGTTC;GACCCGGAT;TAAAT;assay"),
        new Assay("1;8;FB100011;CCTGTCTT;RB100011;TACAATCG;GCCACGGAT;ATATA;assay"),
        new Assay("1;8;FB100045;CCTCGTGT;RB100045;TCAAGATA;GCTATGGAT;ATATA;assay"),
        new Assay("1;8;FB100007;AAGACTCA;RB100007;GTAAGGTA;CCTGTGGAT;ACACA;assay"),
        new Assay("1;8;FB100046;ATCTACAT;RB100046;AAGAACAA;GACGAGGAT;ACACA;assay"),
        new Assay("1;8;FB100012;ACCTCCGT;RB100012;TGGAGTAA;GTCTGGGAT;TAAAT;assay"),
        new Assay("1;8;FB100041;TCCGACAT;RB100041;CTGAAGGC;GTGCAGGAT;CCTAT;assay"),
        new Assay("1;8;FB100001;TCTACTGA;RB100001;AACATCTA;CTCCAGGAT;TAAAT;assay"),
        new Assay("1;8;FB100070;GTCGTACG;RB100070;AGGAGTGA;GCAAGGGAT;ATATA;assay"),
        new Assay("1;8;FB100040;CCTCCATA;RB100040;ATGAAGTG;CGTTGGGAT;ATATA;assay"),
        new Assay("1;8;FB100043;ACTCAACA;RB100043;ACCTGACG;AGCTGGGAT;TAAAT;assay"),
        new Assay("1;8;FB1IC037;GATACGAT;RB1IC037;AGGTATGG;GTCGTGGAT;TAAAT;control"),
        new Assay("1;8;FB1IC058;TCGCTACG;RB1IC058;TTCGTTAC;GTCGTGGAT;TAAAT;control"),
        new Assay("1;8;FB1IC028;TTACAGGA;RB1IC028;ACTCGCAA;TGGTCGGAT;CCTAT;control"),
    ]);
}
