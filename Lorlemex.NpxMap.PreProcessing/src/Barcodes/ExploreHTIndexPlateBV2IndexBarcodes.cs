using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

// As most of these values could persist throughout the life of the application,
// it's more memory-efficient to use a List than an Array.  But to use it properly,
// once we know the size of the data, we set the Capacity of the list to exactly
// the needed size, and then write to the List's underlying array as a Span.
// From https://learn.microsoft.com/en-us/dotnet/api/system.runtime.interopservices.collectionsmarshal.setcount
namespace Lorlemex.NpxMap.PreProcessing.Barcodes
{
    /*
     * Explore HT Index Plate BV2 Index
     * UDI well	INDEXi5 well	i5 index name	i5 index name in M code	i5 index well
     * A1	        A4	i5097	5;4;B;2;i5097	H12
     * A2	        A1..D12	i5098	5;4;B;2;i5098	A2
     * A3	        A1..D12	i5099	5;4;B;2;i5099	E11
     * A4	        A4	i5100	5;4;B;2;i5100	H4
     * A5	        A4	i5101	5;4;B;2;i5101	C12
     * A6	        A1..D12	i5102	5;4;B;2;i5102	C8
     * A7	        A4	i5103	5;4;B;2;i5103	F9
     * A8	        A4	i5104	5;4;B;2;i5104	E10
     * A9	        A4	i5105	5;4;B;2;i5105	F12
     * A10	    A4	i5106	5;4;B;2;i5106	G8
     * A11	    A1..D12	i5107	5;4;B;2;i5107	D9
     * A12	    A1..D12	i5108	5;4;B;2;i5108	H6
     * B1	        A4	i5109	5;4;B;2;i5109	E12
     * B2	        A4	i5110	5;4;B;2;i5110	E2
     * B3	        A1..D12	i5111	5;4;B;2;i5111	F4
     * B4	        A4	i5112	5;4;B;2;i5112	G3
     * B5	        A1..D12	i5113	5;4;B;2;i5113	B6
     * B6	        A1..D12	i5114	5;4;B;2;i5114	F1
     * B7	        A4	i5115	5;4;B;2;i5115	G12
     * B8	        A4	i5116	5;4;B;2;i5116	H5
     * B9	        A4	i5117	5;4;B;2;i5117	B5
     * B10	    A1..D12	i5118	5;4;B;2;i5118	A5
     * B11	    A4	i5119	5;4;B;2;i5119	C8
     * B12	    A4	i5120	5;4;B;2;i5120	C7
     * C1	        A1..D12	i5121	5;4;B;2;i5121	E8
     * C2	        A4	i5122	5;4;B;2;i5122	C2
     * C3	        A1..D12	i5123	5;4;B;2;i5123	G7
     * C4	        A4	i5124	5;4;B;2;i5124	E1
     * C5	        A4	i5125	5;4;B;2;i5125	G2
     * C6	        A1..D12	i5126	5;4;B;2;i5126	A3
     * C7	        A4	i5127	5;4;B;2;i5127	B7
     * C8	        A1..D12	i5128	5;4;B;2;i5128	B1
     * C9	        A4	i5129	5;4;B;2;i5129	D8
     * C10	        A4	i5130	5;4;B;2;i5130	B11
     * C11	        A4	i5131	5;4;B;2;i5131	E9
     * C12	        A4	i5132	5;4;B;2;i5132	B9
     * D1	        A1..D12	i5133	5;4;B;2;i5133	H12
     * D2	        A4	i5134	5;4;B;2;i5134	G6
     * D3	        A4	i5135	5;4;B;2;i5135	H9
     * D4	        A4	i5136	5;4;B;2;i5136	D1
     * D5	        A1..D12	i5137	5;4;B;2;i5137	F6
     * D6	        A1..D12	i5138	5;4;B;2;i5138	H11
     * D7	        A1..D12	i5139	5;4;B;2;i5139	F7
     * D8	        A1..D12	i5140	5;4;B;2;i5140	F10
     * D9	        A4	i5141	5;4;B;2;i5141	G11
     * D10	    A1..D12	i5142	5;4;B;2;i5142	D11
     * D11	    A4	i5143	5;4;B;2;i5143	B4
     * D12	    A4	i5144	5;4;B;2;i5144	B3
     * E1	        A4	i5145	5;4;B;2;i5145	H1
     * E2	        A1..D12	i5146	5;4;B;2;i5146	C4
     * E3	        A1..D12	i5147	5;4;B;2;i5147	H3
     * E4	        A4	i5148	5;4;B;2;i5148	H2
     * E5	        A1..D12	i5149	5;4;B;2;i5149	E5
     * E6	        A4	i5150	5;4;B;2;i5150	G10
     * E7	        A4	i5151	5;4;B;2;i5151	D6
     * E8	        A4	i5152	5;4;B;2;i5152	H8
     * E9	        A1..D12	i5153	5;4;B;2;i5153	E6
     * E10	    A4	i5154	5;4;B;2;i5154	C3
     * E11	    A1..D12	i5155	5;4;B;2;i5155	B2
     * E12	    A1..D12	i5156	5;4;B;2;i5156	E7
     * F1	        A1..D12	i5157	5;4;B;2;i5157	C10
     * F2	        A1..D12	i5158	5;4;B;2;i5158	H10
     * F3	        A1..D12	i5159	5;4;B;2;i5159	E4
     * F4	        A4	i5160	5;4;B;2;i5160	A12
     * F5	        A4	i5161	5;4;B;2;i5161	G5
     * F6	        A1..D12	i5162	5;4;B;2;i5162	G1
     * F7	        A4	i5163	5;4;B;2;i5163	A10
     * F8	        A1..D12	i5164	5;4;B;2;i5164	B12
     * F9	        A4	i5165	5;4;B;2;i5165	C11
     * F10	    A4	i5166	5;4;B;2;i5166	C9
     * F11	    A4	i5167	5;4;B;2;i5167	A1
     * F12	    A1..D12	i5168	5;4;B;2;i5168	D7
     * G1	        A4	i5169	5;4;B;2;i5169	F2
     * G2	        A4	i5170	5;4;B;2;i5170	B8
     * G3	        A4	i5171	5;4;B;2;i5171	B11
     * G4	        A1..D12	i5172	5;4;B;2;i5172	C10
     * G5	        A4	i5173	5;4;B;2;i5173	G9
     * G6	        A1..D12	i5174	5;4;B;2;i5174	G11
     * G7	        A1..D12	i5175	5;4;B;2;i5175	C6
     * G8	        A1..D12	i5176	5;4;B;2;i5176	C5
     * G9	        A1..D12	i5177	5;4;B;2;i5177	D4
     * G10	    A1..D12	i5178	5;4;B;2;i5178	F3
     * G11	    A1..D12	i5179	5;4;B;2;i5179	B10
     * G12	    A4	i5180	5;4;B;2;i5180	B9
     * H1	        A4	i5181	5;4;B;2;i5181	D12
     * H2	        A1..D12	i5182	5;4;B;2;i5182	F11
     * H3	        A4	i5183	5;4;B;2;i5183	C4
     * H4	        A4	i5184	5;4;B;2;i5184	H1
     * H5	        A4	i5185	5;4;B;2;i5185	A4
     * H6	        A1..D12	i5186	5;4;B;2;i5186	C1
     * H7	        A1..D12	i5187	5;4;B;2;i5187	G4
     * H8	        A4	i5188	5;4;B;2;i5188	E3
     * H9	        A4	i5189	5;4;B;2;i5189	G3
     * H10	    A1..D12	i5190	5;4;B;2;i5190	F8
     * H11	    A1..D12	i5191	5;4;B;2;i5191	C2
     * H12	    A4	i5192	5;4;B;2;i5192	D3
     */
    static class ExploreHTIndexPlateBV2IndexBarcodes
    {
        /// <summary>
        /// Same pattern as the BV1 table: built on first read of Value and cached. The default Lazy
        /// mode builds it once even if several threads read it first together. Every caller shares
        /// this list, so changes to it are seen by every later lookup. BV1 and BV2 are separate
        /// lists, and some sequences appear in both under different codes. A read matched against
        /// one plate version says nothing about the other.
        /// </summary>
        internal static Lazy<List<Index>> Indices = new Lazy<List<Index>>(() =>
        {
            // Equals the 96 wells of an 8 by 12 plate, A1 to H12. It must equal the number of
            // writes below. A 97th write throws IndexOutOfRangeException, and a missing write
            // leaves a null in the last slot.
            int capacity = 96;
            // Reserves capacity only. Count stays zero until SetCount, so the list cannot be
            // indexed yet.
            var hashList = new List<Index>(capacity);
            // Sets Count to 96 with every slot null. This must come before AsSpan, or the span
            // would have length zero and the first write would throw.
            CollectionsMarshal.SetCount(hashList, capacity); // To minimize storage consumption, once we know the size, create this size
            // The span writes straight into the list's current backing array. Anything that adds
            // to or trims the list while the span is live would leave it pointing at an array the
            // list no longer uses.
            var hashSpan = CollectionsMarshal.AsSpan(hashList); // Then, as a Span for quick read/write

            // Slot order is the UDI well column of the table above, row-major: A1 is slot 0, A12
            // slot 11, B1 slot 12, H12 slot 95. Slot is row number × 12 + column − 1. For example,
            // well E10 is 4 × 12 + 9 = 57, holding i5154. That name is 5097 + 57, so the code
            // number minus 5097 gives the slot.
            var i = 0; // A1

            // Each string is the M-code name from the table, five ';' fields, then the eight-base
            // sequence. Here the fifth field uses the i5 prefix, where BV1 uses i2. The code
            // differs between versions even where the same sequence appears in both tables. Each
            // i++ advances to the next well, and i ends at 96.
            hashSpan[i] = new Index("5;4;B;2;i5097;CGTAGATG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5098;TTCGAAGC"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5099;TCCTCTTC"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5100;TTGGTGCA"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5101;GAGAAGGT"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5102;TGCGATAG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5103;CTTCGGTT"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5104;GATGCTAC"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5105;CGCTCACA"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5106;TCAGTAGG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5107;TCCGTCAC"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5108;TGGAAGCA"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5109;GTCTGCAA"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5110;TGTTCCGT"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5111;GCTACTCT"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5112;CACAGACT"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5113;CTACAAGG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5114;CTCGAACA"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5115;CCAGCAAG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5116;CCACATTG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5117;GGAGTCCA"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5118;CTAGGTTG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5119;TGAGCTGT"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5120;TCAAGACG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5121;GCATAGTC"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5122;CCATGAAC"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5123;TGTGTCAG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5124;CATACTCG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5125;TACCTGCA"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5126;GGCTACAA"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5127;TCTGCACT"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5128;TGAACCAG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5129;TCAGACAC"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5130;TAGTGGTG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5131;CGAACAAC"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5132;CAACCTCT"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5133;GCTGTAAG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5134;GAAGACTG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5135;CGCAATGT"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5136;CCTTCCAT"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5137;CCACAACA"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5138;GACACAGT"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5139;CATTACCA"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5140;TAGGAGCT"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5141;CATTGACG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5142;CAACACAG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5143;CGTTCTGT"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5144;CGAAGTCA"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5145;GCGCATAT"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5146;GCCAGAAT"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5147;GCGTATGG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5148;GATCAAGG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5149;TTGGACTG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5150;TACTGCTC"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5151;CACCAGTT"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5152;CAGCCTGA"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5153;CATTCGTC"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5154;CCGGTACA"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5155;GCCACTTA"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5156;CACATGGT"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5157;TGGTTCGA"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5158;TTGCTTCA"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5159;GATACCTG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5160;CCGTTATG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5161;CTGCGTCA"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5162;CCAGAGGT"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5163;CGTCAGGT"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5164;GCCTTAAC"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5165;TATGACGC"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5166;TTGAGCTC"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5167;TCTACGCA"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5168;CGATGTTC"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5169;TGAACAGG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5170;GAATTCTG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5171;GAAGTGCT"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5172;CCAACGAA"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5173;TTCGTACG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5174;TAGAACGC"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5175;GGAACCTG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5176;GCGTTAGA"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5177;TAACGTCG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5178;GCTCAGTT"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5179;CAATCAGG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5180;GCATTGGT"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5181;CGGCAATG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5182;TTACGTGC"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5183;GTAGCGTA"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5184;GAACCTTC"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5185;CACTGTAG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5186;CGGTGTTG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5187;CGGTCAAC"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5188;GAACGTGA"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5189;TATGCCTG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5190;CAGAACTG"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5191;CTCGTCTC"); i++;
            hashSpan[i] = new Index("5;4;B;2;i5192;TCGATGAC"); i++;
            // Hands back the list, which Lazy stores as Value. The span is not kept beyond this
            // point.
            return hashList;
        });
    }
}
