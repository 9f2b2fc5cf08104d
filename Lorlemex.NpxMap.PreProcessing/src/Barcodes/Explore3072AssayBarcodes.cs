/*
 * Builds, on first access, a fixed in-memory table of 384 Assay objects and hands it out as one
 * shared List<Assay>. Each Assay is constructed from a single semicolon-separated text record. All
 * the work runs inside the Lazy factory. It sizes a list to exactly 384 elements, writes each new
 * Assay straight into the list's backing storage through a span, and returns the list once the
 * last slot is filled. A counter advanced by every write is the only state the factory keeps, and
 * the number of records written must match CAPACITY.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Lorlemex.NpxMap.PreProcessing.Barcodes;

/// <summary>
/// Static holder with Assays as its only member. Because it is internal, only code in this assembly
/// can reach the table. The factory runs once per process, so every reader of Assays.Value gets the
/// same list object and the same Assay instances. Any change a caller makes to that list or to an
/// element is seen by every later reader.
/// </summary>
internal static class Explore3072AssayBarcodes
{
    /// <summary>
    /// A Lazy&lt;T&gt; created with only a factory uses
    /// LazyThreadSafetyMode.ExecutionAndPublication. The lambda runs at most once, even when
    /// several threads read Value at the same time; the others block until it finishes. If the
    /// factory throws, for instance because the Assay constructor rejects a record, the exception
    /// is cached and rethrown on every later read instead of being retried. Nothing here runs at
    /// type load, so a bad record only shows up at the first read of Value.
    /// </summary>
    internal static Lazy<List<Assay>> Assays = new(() =>
    {
        // CAPACITY must equal the number of records written below, which is 384, counted from
        // FB0097 through FBEXT4. If a record is added without raising it, the 385th write uses
        // index 384, which is past the end of the 384-element span, and throws
        // IndexOutOfRangeException inside the factory. If a record is removed without lowering it,
        // the list still reports 384 elements and the last slot stays at default(Assay), because
        // nothing trims the list to the final value of count.
        const int CAPACITY = 384;
        // Passing CAPACITY allocates the backing array once at exactly 384 slots. The SetCount
        // call that follows therefore never has to grow it, and the span taken afterwards covers
        // that one freshly zeroed array.
        var assays = new List<Assay>(CAPACITY);
        // A list created with a capacity still has Count 0, and CollectionsMarshal.AsSpan only
        // covers the first Count elements. Without this call the span would be empty and the very
        // first write would throw. SetCount raises Count to 384 directly, which exposes every slot
        // as writable storage without 384 Add calls. Until the matching record line fills a slot,
        // it holds default(Assay).
        CollectionsMarshal.SetCount(assays, CAPACITY);
        // The span aliases the list's internal array, so each assignment through it stores into
        // the list itself and the returned list needs no copy. The span stays correct only while
        // the list keeps that same array and layout. An Add, Insert, Remove or any other call that
        // reallocates or shifts elements before the writes finish would send the remaining writes
        // to a discarded array or to the wrong slots.
        var assaysSpan = CollectionsMarshal.AsSpan(assays);

        // Running write index. Each record line uses its current value as the slot and then
        // increments it, so the order of the list is exactly the order of the lines below. The
        // value is 1 after the first record and 384 after the last. It is not read after the final
        // assignment, so it does not decide the length of the returned list.
        var count = 0;
        // Each record is one string of nine semicolon-separated fields, passed unchanged to the
        // Assay constructor. This class does no splitting or checking of its own; any parsing or
        // validation is done by Assay. Here the fields are 0, 1, FB0097, TCCAAGCT, RB0097,
        // GAACTGCT, AAAAAAAAA, AAAAA and assay. This first record lands at index 0.
        assaysSpan[count++] = new Assay("0;1;FB0097;TCCAAGCT;RB0097;GAACTGCT;AAAAAAAAA;AAAAA;assay");
        // Across the records the first two fields and the AAAAAAAAA and AAAAA fields repeat
        // unchanged. The rows differ in the FB and RB names, the two eight-letter codes made of A,
        // C, G and T, and the final label. In the records here the FB and RB names carry the same
        // suffix, as FB0098 with RB0098.
        assaysSpan[count++] = new Assay("0;1;FB0098;TCTCCAAG;RB0098;ACTTTACA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0099;TCTTAAGG;RB0099;ACACGTCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0100;TCTTGACC;RB0100;AGTTGCTC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0101;TGATTACC;RB0101;GTGACGAT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0102;TGATTTAG;RB0102;CTTCGCTA;AAAAAAAAA;AAAAA;assay");
        // A record's position in the list comes from its place among these lines, not from its FB
        // number. FB0103 has no record, so FB0104 sits at index 6 rather than 7. Further gaps,
        // such as FB0135 to FB0137, shift later rows by more. An assay's index therefore cannot be
        // computed from its name; it has to be found by its fields.
        assaysSpan[count++] = new Assay("0;1;FB0104;TTTATAGG;RB0104;AGAATCGC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0105;AATTGTTC;RB0105;GCTATCGT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0107;ATCGTACG;RB0107;ATCTAAGT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0108;ATTCCGAG;RB0108;ATTCGATG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0109;ATTTCCGC;RB0109;ACACAAGG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0110;CCATATTT;RB0110;ACACATTC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0111;GTTTCTAC;RB0111;AACGGAGT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0112;TCACAGGT;RB0112;AACTTTAG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0113;TTCCTCGA;RB0113;ATGTACGG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0114;TTTCCCAG;RB0114;CACATACC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0115;AAATTCAG;RB0115;GTCTTCGT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0116;ACGCAACA;RB0116;GTAAACAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0117;CCGCATAA;RB0117;ATGGAAGG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0119;GCTCTTGA;RB0119;CGAACGTT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0120;TATGCCCA;RB0120;GTAGGTTG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0121;TCCAACCT;RB0121;AGGTACCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0122;TGATCCAC;RB0122;ACGGTAAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0123;TGTCCAAT;RB0123;ATAAGCGC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0124;TTACTCCA;RB0124;CGCACTTA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0126;CAAGTCCA;RB0126;GGGATTAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0127;CCATCATG;RB0127;TCCCGTTA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0128;CTGCCTAA;RB0128;TCCTCTCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0129;CTTGCCTA;RB0129;TGTTCCTG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0130;GATTGCCA;RB0130;TGTTCCCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0131;TAAACTCA;RB0131;GCATCATC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0132;TCACTTAT;RB0132;ACAGACAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0133;TCTGTACC;RB0133;TCTGCTCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0134;TTCAGCCA;RB0134;TTGCAGAT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0138;ATGACTGC;RB0138;ATCTGAAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0139;ATTCCAGG;RB0139;TGATTTCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0140;CTCTACCT;RB0140;TAGGCTAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0142;TCCACAAC;RB0142;TGCAATCC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0143;TGGTCCTA;RB0143;TACTTACA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0144;TTCCACAC;RB0144;TCTCAACA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0145;AACTATGG;RB0145;GGACTATG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0146;ATTACACT;RB0146;GTATCTAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0147;CAACATGG;RB0147;TCCGCTAT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0148;CACAATGG;RB0148;TACGATCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0149;CTACTAAT;RB0149;TAGGTTGG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0150;CTCAGTTG;RB0150;AGGATAGG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0151;CTTTCCTA;RB0151;AACAGGTA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0152;TCCTCCTA;RB0152;AACATTCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0153;TTACCATT;RB0153;TTCTTGAT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0154;TTTACCTA;RB0154;AATACAGC;AAAAAAAAA;AAAAA;assay");
        // FB0158 is at index 50, and its fourth field, CCATACCA, also appears later as the sixth
        // field of the FB0284 row. Nothing here checks that codes are distinct across rows or
        // columns. A lookup that keys on an eight-letter code alone may therefore meet the same
        // string in more than one Assay.
        assaysSpan[count++] = new Assay("0;1;FB0158;CCATACCA;RB0158;AAAGTCGC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0159;GACTACAA;RB0159;AGTTTCCC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0160;GCGAAACA;RB0160;AACGCTAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0161;GCTTCTTC;RB0161;AACGATGT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0162;TCTCAGGT;RB0162;CTACCCAT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0164;TGTCTTAT;RB0164;AGACGTTC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0165;ACCTACAG;RB0165;AGTCCGTA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0167;ATCTCAGG;RB0167;AACACCGT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0168;CACTTGTC;RB0168;ATTGCGAG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0170;TAGTCCAC;RB0170;GTTACAAG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0171;TATGCAAA;RB0171;AATGGATT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0172;TATGCTCA;RB0172;CGCCTAAT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0173;TTCCGTAC;RB0173;CTTATTCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0174;TTTGCCAC;RB0174;CTTATGTA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0175;AATCTCCT;RB0175;GACACATA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0177;GATAAGTA;RB0177;TTTCCGTG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0178;GTCCTGTT;RB0178;TCCTATCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0179;GTCTAATC;RB0179;GGTTGTTA;AAAAAAAAA;AAAAA;assay");
        // FB0181 is at index 68. Its fourth field, TCTTCCCT, reappears as the sixth field of the
        // FB0319 row, another case of one code string being shared by two records.
        assaysSpan[count++] = new Assay("0;1;FB0181;TCTTCCCT;RB0181;TCCACTAG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0182;TGCACAGT;RB0182;TGTCCTTC;AAAAAAAAA;AAAAA;assay");
        // First record whose last field is control instead of assay, at index 70. Control rows are
        // mixed in among the numbered rows here (FB0186, FB0188, FB0189 and FB0192) as well as
        // grouped at the end. A row's kind therefore has to be read from its own fields, not
        // inferred from where it sits in the list.
        assaysSpan[count++] = new Assay("0;1;FB0186;ATGACGTA;RB0186;GTCTTCAC;AAAAAAAAA;AAAAA;control");
        assaysSpan[count++] = new Assay("0;1;FB0188;CCTCTAAA;RB0188;TTCCTATG;AAAAAAAAA;AAAAA;control");
        assaysSpan[count++] = new Assay("0;1;FB0189;GATACCTG;RB0189;GGAACGTA;AAAAAAAAA;AAAAA;control");
        // FB0190, at index 73, sits between two control rows but carries assay. The label belongs
        // to each record alone; neighbouring rows do not affect it.
        assaysSpan[count++] = new Assay("0;1;FB0190;GATTTACG;RB0190;GTTTACCA;AAAAAAAAA;AAAAA;assay");
        // FB0192, at index 74, is the last of the four control rows inside the numbered range.
        // FB0191 has no record, so the two rows are adjacent in the list.
        assaysSpan[count++] = new Assay("0;1;FB0192;TCTTCTCC;RB0192;TCGCTGTA;AAAAAAAAA;AAAAA;control");
        // From FB0195 at index 75 through FB0573 at index 375, every numbered record ends with
        // assay.
        assaysSpan[count++] = new Assay("0;1;FB0195;ACCAACTT;RB0195;TGCGCAAT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0196;ATCACCTA;RB0196;TGGGATAG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0197;ATTCCTAT;RB0197;ATCGCTGT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0198;CAATCATT;RB0198;TATCACCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0199;CAATCTCC;RB0199;AGGTCAAG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0200;CATGTACT;RB0200;TGTAAGGC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0201;CCCTAGTT;RB0201;ACCATCCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0202;TCACCCTT;RB0202;GGAACACT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0203;TTCTCATA;RB0203;TTTACGCG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0204;TTCTCCTT;RB0204;ATTCATGC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0205;ATAGCCGA;RB0205;TGGATATT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0206;ATGAAGTA;RB0206;GATGCACA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0207;CATCACCT;RB0207;ATTCGCCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0208;CATCTGCA;RB0208;AACCGAAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0209;GCCTTCTT;RB0209;TGACGTTA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0211;GGTGACAA;RB0211;AATACACT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0212;TATGTTCT;RB0212;ACGTCTAG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0213;TGATCCAT;RB0213;TTCCTGTC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0214;TGATCTCG;RB0214;TTCCTGTA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0218;CAACCTCA;RB0218;TCCGTATA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0219;CACACGTT;RB0219;GGTTCTCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0220;CATACCTG;RB0220;GTACAGCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0221;GCAGCTTT;RB0221;TAACTAAG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0223;TGCCTACA;RB0223;CTCTATGT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0224;TTAAGCCG;RB0224;CCAATACT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0227;CAGTTATT;RB0227;CCATAACA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0228;GAAGTCCA;RB0228;ATGGCGAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0229;GATCTCCA;RB0229;GTATCATC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0230;GCGAGAAA;RB0230;GTATTACC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0231;GCGAGATA;RB0231;AAGGCTTC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0232;GGCCATAA;RB0232;AGTCTCTC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0233;TAGGCCAT;RB0233;CAAATTCC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0234;TTGGTACA;RB0234;CGATTACC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0237;CTTAACGC;RB0237;GAACCACA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0238;GATAAGGT;RB0238;AAACCACA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0239;GCATGTAA;RB0239;GTCAATCC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0240;GCCCTTAA;RB0240;CTACCACA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0241;GTGATTTG;RB0241;ACTAGGTC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0242;TCCACATC;RB0242;AAATACCC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0243;TGACCCAA;RB0243;AAACTCTG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0244;TGTTTCCG;RB0244;AAACCAGC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0245;ACCACAGA;RB0245;ATTACCGG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0246;CCTTAAGG;RB0246;AGGTACAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0247;GACCTTAG;RB0247;AAGTTCGC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0248;GATCCGAT;RB0248;ATTGTCGC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0249;GCAATACG;RB0249;AGTAACGT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0250;GCCTTGAA;RB0250;AGTTACAG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0251;GTCTAAGA;RB0251;TAGATGCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0253;TCCTGTTG;RB0253;TAGACGAG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0254;TCTTCCTC;RB0254;TGCTCAAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0255;AAATCAAG;RB0255;ACGCAAGT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0256;ACGATGCA;RB0256;TGATCGTG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0257;AGATCAGG;RB0257;TACCGCTT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0258;ATGAACTA;RB0258;TCAGCTCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0259;CAGAACCT;RB0259;TACGTTGG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0260;CATTCTAA;RB0260;TCTAAGCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0261;CCATGAAA;RB0261;ACGTCTTT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0262;GTCAGCTA;RB0262;AGTAGTAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0263;TAAATACC;RB0263;TATCCGAT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0264;TATGAATG;RB0264;ATATCCGC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0268;ATATGAGC;RB0268;CTATCCTG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0269;GAGAGAAA;RB0269;GTATCGCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0270;GCTTCCTT;RB0270;GTTTCAGG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0272;TACAGCTC;RB0272;TCTGGGAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0274;TTCCGTTC;RB0274;TTCGCGTA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0275;AAGGCTAG;RB0275;AGGATACC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0277;ATACTGCG;RB0277;ATCCGGTT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0278;ATCGTACA;RB0278;ACTACCCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0279;CACCTTAT;RB0279;GGTTCTTC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0280;CTGACGAT;RB0280;ACGCCATA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0281;GGTCACAT;RB0281;ACAGAATG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0282;GTACTAAT;RB0282;AACGTCTC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0283;GTGATTGC;RB0283;CGATTCTT;AAAAAAAAA;AAAAA;assay");
        // FB0284 is at index 148. Its sixth field, CCATACCA, matches the fourth field of FB0158,
        // so the same eight-letter string is accepted in both columns of different rows.
        assaysSpan[count++] = new Assay("0;1;FB0284;TACTGAGG;RB0284;CCATACCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0285;AGGCTTAG;RB0285;AATCTTCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0286;CCAATGAG;RB0286;TAGTCGCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0287;CGTAGCTT;RB0287;AACGGCTT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0288;CTCCTTAC;RB0288;AACCTCAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0289;CTTATGGG;RB0289;TACCTACC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0293;TCAATGGG;RB0293;TAGAACCG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0294;TCAGATGC;RB0294;TCAGAAAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0296;CAGTGCAA;RB0296;TCGCGATA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0300;GTCCTGAT;RB0300;GTTGTTCA;AAAAAAAAA;AAAAA;assay");
        // FB0301 is at index 158. Its sixth field, TGTACTTC, matches the fourth field of the
        // FB0363 row further down.
        assaysSpan[count++] = new Assay("0;1;FB0301;GTTTGTAA;RB0301;TGTACTTC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0302;TATGCAGG;RB0302;TCTCAGGA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0304;TTGCTCCT;RB0304;CCTGCTAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0308;TAAAGGCA;RB0308;ACTATACG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0310;TACTTAGA;RB0310;GCAGCTAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0311;TCGCATTG;RB0311;ATTGCAGG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0312;TGCCAAAG;RB0312;ATCGGTCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0313;TGCTTCAG;RB0313;CCAGAATA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0314;TTCCATTG;RB0314;CTTTACAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0315;AGATATGT;RB0315;AAGTACCG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0316;CAATCCAG;RB0316;TGATCGTA;AAAAAAAAA;AAAAA;assay");
        // FB0319 is at index 169. Its sixth field, TCTTCCCT, is the same string as FB0181's fourth
        // field.
        assaysSpan[count++] = new Assay("0;1;FB0319;GAGGTGAA;RB0319;TCTTCCCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0320;GATTGGGT;RB0320;AGGACACT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0322;TATCATGT;RB0322;ACAGGAAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0323;TCCTAACC;RB0323;TTACACTT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0324;TTGCCGAT;RB0324;TCACCCTA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0325;ATTATGAG;RB0325;CGAACCTT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0328;GCTGATAG;RB0328;TCACGCTA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0329;GTCCTATG;RB0329;GAAGAGTG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0332;TGCAGTTC;RB0332;CGCATTAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0333;TGCTAGTG;RB0333;TAACATGC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0334;TGTTACAT;RB0334;TCAGTACC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0337;ATGGTACG;RB0337;TCCGAGTT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0338;CCGATTTC;RB0338;CCTCTTCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0339;CTCCTAAG;RB0339;GAAGTACT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0340;GATGATAG;RB0340;GGTCTTAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0341;GGTTTCCT;RB0341;TCGCTACT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0342;GTACATCG;RB0342;TGAAGTAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0344;TGTCCTGT;RB0344;TCGACGAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0348;CCTATCTC;RB0348;AGATCCGA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0349;CTCTCACT;RB0349;TATAGCTA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0351;TACTTTCC;RB0351;AGTAACCC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0352;TAGACTAC;RB0352;AAGAACCC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0353;TCACCATC;RB0353;TACATCTA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0354;TCATTCAT;RB0354;TATCCGGA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0357;ATTGGTGT;RB0357;CTTTCGCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0358;GACTTGAG;RB0358;TAACACGG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0359;GTAATCAA;RB0359;GACTAATG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0361;TAGCCCAT;RB0361;TATAGCCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0362;TGGGCATT;RB0362;TTGGCTAA;AAAAAAAAA;AAAAA;assay");
        // FB0363 is at index 198. Its fourth field, TGTACTTC, repeats the sixth field of the
        // FB0301 row.
        assaysSpan[count++] = new Assay("0;1;FB0363;TGTACTTC;RB0363;CGAGTATA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0364;TGTATCTA;RB0364;CGCACAAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0365;AAATTGCT;RB0365;AAGGAACG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0366;ACTTCCCT;RB0366;CCGTGAAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0367;GGTCTCTT;RB0367;ACCATTCG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0368;TCCCATGT;RB0368;CCATCTTC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0369;TCGACCAA;RB0369;GTCAGCTT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0370;TGGGACAT;RB0370;CTCCCTAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0371;TGGGTCAT;RB0371;AGGATAAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0372;TTCACTCA;RB0372;ATCTATCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0373;TTCTTGCT;RB0373;ATTTCCCG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0374;TTTGGGCT;RB0374;ACTCATGA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0377;CTATGTGC;RB0377;CCACCATT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0379;TAGGCTGT;RB0379;GAACGTTG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0380;TATTTCGT;RB0380;GTACAGAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0382;TGATGTCA;RB0382;TGAACGCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0383;TGTGCACT;RB0383;CTGACAAT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0384;TTCCCTAG;RB0384;TTATGACC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0385;AGAAACGT;RB0385;GCATTTCC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0386;AGAGATTC;RB0386;GCAATTCC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0388;ATTGAGCC;RB0388;ACCAGATG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0389;CCAAAGTC;RB0389;GAACGATT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0390;GCTGGAAT;RB0390;GTGAATAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0391;TAGCCATC;RB0391;AATCGGTC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0392;TATGAGCC;RB0392;CGTTATCC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0393;TCATGTAT;RB0393;CCAATCTG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0394;TTGTGCGT;RB0394;AACTTCGC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0395;ACCGTCAA;RB0395;TAAAGCCG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0396;AGAGTAGC;RB0396;TCTCAACC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0397;ATATTCCT;RB0397;TATCACGG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0398;ATGCTACT;RB0398;TCACCGAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0399;CAAGAGGA;RB0399;GATACGTG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0400;CTTCGTCT;RB0400;GAGTGAAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0403;TCTAACCG;RB0403;TTGAATCG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0404;TGGTTTGT;RB0404;TCAGAACC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0407;CGTCTACT;RB0407;ACCACCTT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0408;GGACAATC;RB0408;CCATACAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0409;GGACTTCA;RB0409;GCTTTCTG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0411;GTCTTGCA;RB0411;AACACCTA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0412;GTGATATG;RB0412;CGTACATA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0413;TGCGGATT;RB0413;ACAAATGC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0414;TGTCTCGT;RB0414;ACAACACA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0417;CATTCCTA;RB0417;ACTACCGT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0418;CATTCCTC;RB0418;TACCCGTA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0419;CCTACCAA;RB0419;TGCTTGAG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0420;CCTACTAT;RB0420;AGGTCTTC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0421;CCTACTCT;RB0421;TTATACCC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0422;TATCTCAC;RB0422;TTTGAGCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0423;TCCTACAC;RB0423;AACATGCC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0424;TTCACCTA;RB0424;TAACTTAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0425;AATCTGGG;RB0425;CGAATCTT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0426;ACTCTGAG;RB0426;GGCGATAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0427;CTGATTCC;RB0427;CGACTATC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0428;CTGGATAT;RB0428;CTCGATAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0429;GAGATTCC;RB0429;GTTACGCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0430;GAGGATTA;RB0430;GAGTTTAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0431;GTAAACCG;RB0431;ATTCACCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0432;GTAATCTG;RB0432;ATCTCGCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0433;GTGAAACG;RB0433;ACAACCCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0434;TTAAACCC;RB0434;CCTATTAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0436;AACAACGA;RB0436;TAAATCAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0437;AAGCTACA;RB0437;TCCGAATT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0438;ACAGTTCG;RB0438;TCACAGCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0440;GGGCATTA;RB0440;GTTCTCAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0441;GTGGATCA;RB0441;CGAATTCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0443;TACAGGTG;RB0443;CTACCTCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0444;TCTACGAA;RB0444;CATCGGAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0445;ACGACCTA;RB0445;CCGAATGT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0446;ACGCAATT;RB0446;TCGTTTAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0447;ATGGCATG;RB0447;TTGTCACG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0448;ATTTCCCT;RB0448;TTATCCGC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0451;GAACTTAA;RB0451;TTGTCCGT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0452;GAGTAATA;RB0452;TCTTATCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0453;GCTTTGAG;RB0453;CACGTATT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0454;TGTTGATA;RB0454;CTTCTTCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0455;AGTGAGGA;RB0455;TCGACCTT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0456;ATAAACGA;RB0456;TACGTACG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0457;GAAACACC;RB0457;CTCGATCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0458;GAGTAGAA;RB0458;CTCTTCAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0459;GGACTATG;RB0459;CGTAGTTG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0460;GGCTAAAG;RB0460;GAGTCTAG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0461;GTTGTATC;RB0461;TCTACAGG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0463;TACCGACT;RB0463;CTTCATGT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0464;TGCTTTGG;RB0464;TACAAATC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0466;AGTTTGGG;RB0466;AAATCGCC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0467;ATGGGTTG;RB0467;AGATCCCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0470;GGAGTACA;RB0470;GTATCCGA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0471;GGTTACCA;RB0471;CTAATAAG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0472;TCAGAGTC;RB0472;AATGGCAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0473;TCGAACAC;RB0473;ATCGCCTA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0474;TCGAGGTT;RB0474;CAACGTCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0475;AACAAACA;RB0475;AAACCCTC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0476;ACTTCCGA;RB0476;CGATAACC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0477;CGAACCAA;RB0477;CCTACACT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0478;CGAATCTG;RB0478;CAAATCGC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0479;CTTTGTTA;RB0479;CGGATAGT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0480;GCAATCCA;RB0480;GCCTAAAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0481;TCATGTCC;RB0481;CTGGTAAG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0482;TCTGAACA;RB0482;ATGTTGCC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0483;TGACCATG;RB0483;CAATTGCC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0484;TTTCTATG;RB0484;CAACGCAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0485;AACTGCTT;RB0485;TTTAACCG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0486;ACTGAAGG;RB0486;GATCATCC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0487;ATCCAGGT;RB0487;TCATTTAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0488;ATGGTAGC;RB0488;TCACGTCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0489;CACTGAGT;RB0489;TGCTTTAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0490;CGAGAATA;RB0490;AAAGGGTA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0491;CTGGTTAC;RB0491;TAGGATCG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0492;GCTCAACT;RB0492;TAGATAAG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0494;TGAAGCCT;RB0494;TACAACCC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0495;AATATACC;RB0495;CGATTCAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0496;ACTCCATA;RB0496;CGCTAACA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0497;ATGACAAA;RB0497;ACGCTTAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0498;ATGATTCC;RB0498;CGTAACAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0499;CACGTTTG;RB0499;CGGATGTA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0500;CACTTTCC;RB0500;GGCAACAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0501;CCAATCAC;RB0501;CCTCAATG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0502;GTAACTCC;RB0502;CCATAAAG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0503;GTTGTTCC;RB0503;CACATTCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0504;TAACTTCG;RB0504;ATGCCAAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0505;CACTCGAT;RB0505;GACGCAAT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0506;CCGACATT;RB0506;TGCATTCC;AAAAAAAAA;AAAAA;assay");
        // FB0507 is at index 320. Its sixth field, GGGTTTCT, matches the fourth field of FB0541
        // below.
        assaysSpan[count++] = new Assay("0;1;FB0507;GAGTATTG;RB0507;GGGTTTCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0508;GCTAGAAG;RB0508;GGATAGAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0509;GTCCTGAA;RB0509;CGTCATAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0510;TAATGCCC;RB0510;CGTAACAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0512;TGCTGTTG;RB0512;CGCATGAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0513;TGTTGAAG;RB0513;TTCCGTGT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0514;TTACATTC;RB0514;CTAGGTAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0517;ATTGCCTG;RB0517;AACACCTG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0518;GCTACTTG;RB0518;AGATCGTA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0519;TAACGCCT;RB0519;TGGCATTT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0520;TACCTGAC;RB0520;TGGCTTAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0521;TACGCCTA;RB0521;AGGAGGTT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0522;TCACAATT;RB0522;ATATGGGT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0523;TGAACACG;RB0523;TCTAATCG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0524;TGAACCTG;RB0524;TTAAGGCC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0527;ATGAACTT;RB0527;AGAGTCAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0529;CCTCTTAG;RB0529;TGTAACAG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0531;TCTCCAGA;RB0531;TGTCCTCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0532;TGAAATAG;RB0532;ATGGAGTG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0533;TGAAATCT;RB0533;TCTGATGC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0534;TTCCTCCT;RB0534;AGTCGACA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0535;CCCGTTTA;RB0535;AGTCCCTT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0536;CCTGGTAA;RB0536;GACATGCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0537;CTGAAGAA;RB0537;ACTTCCGT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0538;GAACTTCC;RB0538;CGCTCATA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0539;GCGAGAAT;RB0539;GTATAACC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0540;GCTGTGAT;RB0540;GTGCATCA;AAAAAAAAA;AAAAA;assay");
        // FB0541 is at index 347, and its fourth field, GGGTTTCT, repeats FB0507's sixth field.
        // The list keeps both records, since no uniqueness rule is applied while filling it.
        assaysSpan[count++] = new Assay("0;1;FB0541;GGGTTTCT;RB0541;AATCCTAG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0542;TCGACGAT;RB0542;AGACGAAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0543;TCTGTGAC;RB0543;ATCTAGCG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0544;TCTGTGCA;RB0544;GAACACAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0546;CAGAATCG;RB0546;TCGAGCTA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0549;CGCTTGTA;RB0549;AGTTGGCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0550;CGCTTTGT;RB0550;AAGGCAAG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0551;TAGTGGGT;RB0551;AGACCGTT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0552;TCTGTTCG;RB0552;ATCGTAAG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0553;TGGGTGAT;RB0553;CATTCGCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0554;TTGTCTCG;RB0554;TACGATGC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0555;GAGTATCT;RB0555;CGACCTAT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0556;TCGACAGT;RB0556;CCGATTAG;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0557;TCGATTGT;RB0557;AACGACGT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0558;TCGTTCCA;RB0558;CCGAATTC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0559;TGAGCCTA;RB0559;GGACATAC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0560;TGCTTGGT;RB0560;GATTCAAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0561;TGGATTAT;RB0561;ATTATGCC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0562;TGGCAAAG;RB0562;AGCATCCA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0563;TGTTCTCT;RB0563;CAACGTCT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0564;TTATAGGT;RB0564;CCAGATGA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0565;AAGTAATG;RB0565;CTGTTTGC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0566;AATCGCAA;RB0566;CGACAACA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0567;AATCGTTA;RB0567;CTCTTACC;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0568;AGCTGGAA;RB0568;CACCGTAA;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0569;CAGATATT;RB0569;CGTCTGTT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0571;CTCTTTCC;RB0571;ATCATCGT;AAAAAAAAA;AAAAA;assay");
        assaysSpan[count++] = new Assay("0;1;FB0572;GCAGTTAG;RB0572;CTGGCATA;AAAAAAAAA;AAAAA;assay");
        // Last numbered record, FB0573, at index 375. The numbered block fills indices 0 to 375,
        // 376 records in all, of which four are control rows.
        assaysSpan[count++] = new Assay("0;1;FB0573;GTCAAGTA;RB0573;CACTCACT;AAAAAAAAA;AAAAA;assay");
        // FBAMP1 opens the closing block at index 376. This block has eight records with
        // non-numeric names, FBAMP1 to FBAMP4 and then FBEXT1 to FBEXT4, and each ends with
        // control. Together with the four numbered control rows, that makes twelve control records
        // and 372 assay records out of 384.
        assaysSpan[count++] = new Assay("0;1;FBAMP1;AATTAATT;RBAMP1;ACTGATCG;AAAAAAAAA;AAAAA;control");
        assaysSpan[count++] = new Assay("0;1;FBAMP2;TCAATCCG;RBAMP2;GCTATCCT;AAAAAAAAA;AAAAA;control");
        assaysSpan[count++] = new Assay("0;1;FBAMP3;ACTGGTCA;RBAMP3;TAATTATA;AAAAAAAAA;AAAAA;control");
        assaysSpan[count++] = new Assay("0;1;FBAMP4;ATAAGGTC;RBAMP4;CATTACTG;AAAAAAAAA;AAAAA;control");
        // FBEXT1 is at index 380. The FBEXT rows follow the FBAMP rows directly and keep the same
        // nine-field layout.
        assaysSpan[count++] = new Assay("0;1;FBEXT1;GTCAACTG;RBEXT1;TATATATA;AAAAAAAAA;AAAAA;control");
        assaysSpan[count++] = new Assay("0;1;FBEXT2;ACAACTAT;RBEXT2;GAAAGGTG;AAAAAAAAA;AAAAA;control");
        assaysSpan[count++] = new Assay("0;1;FBEXT3;CTTCTTCC;RBEXT3;GGAATGCA;AAAAAAAAA;AAAAA;control");
        // FBEXT4 fills index 383, the last slot, and this write leaves count at 384, equal to
        // CAPACITY. A record added after this line needs CAPACITY raised to match, or its write
        // will throw.
        assaysSpan[count++] = new Assay("0;1;FBEXT4;CTCTATCG;RBEXT4;TTGTAAAC;AAAAAAAAA;AAAAA;control");

        // Returns the list object itself with Count 384, and Lazy keeps this same reference for
        // every later read of Value. List<Assay> stays mutable, so any caller that adds, removes
        // or replaces elements changes the table for all other users in the process.
        return assays;
    });
}
