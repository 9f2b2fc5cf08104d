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
     * Explore HT Index Plate BV1 Index
     * UDI well	INDEXi5 well	i5 index name	i5 index name in M code	i5 index well
     * A1	A1..D12	i5097	2;2;B;1;i2097	H9
     * A2	A1..D12	i5098	2;2;B;1;i2098	A8
     * A3	A1..D12	i5099	2;2;B;1;i2099	F10
     * A4	A1..D12	i5100	2;2;B;1;i2100	G12
     * A5	A1..D12	i5101	2;2;B;1;i2101	H6
     * A6	A1..D12	i5102	2;2;B;1;i2102	D8
     * A7	A1..D12	i5103	2;2;B;1;i2103	G9
     * A8	A1..D12	i5104	2;2;B;1;i2104	D7
     * A9	A1..D12	i5105	2;2;B;1;i2105	B3
     * A10	A1..D12	i5106	2;2;B;1;i2106	H8
     * A11	A1..D12	i5107	2;2;B;1;i2107	C4
     * A12	A1..D12	i5108	2;2;B;1;i2108	D11
     * B1	A1..D12	i5109	2;2;B;1;i2109	G8
     * B2	A1..D12	i5110	2;2;B;1;i2110	A1
     * B3	A1..D12	i5111	2;2;B;1;i2111	E12
     * B4	A1..D12	i5112	2;2;B;1;i2112	H7
     * B5	A1..D12	i5113	2;2;B;1;i2113	C7
     * B6	A1..D12	i5114	2;2;B;1;i2114	G11
     * B7	A1..D12	i5115	2;2;B;1;i2115	E7
     * B8	A1..D12	i5116	2;2;B;1;i2116	B1
     * B9	A1..D12	i5117	2;2;B;1;i2117	D12
     * B10	A1..D12	i5118	2;2;B;1;i2118	A10
     * B11	A1..D12	i5119	2;2;B;1;i2119	A7
     * B12	A1..D12	i5120	2;2;B;1;i2120	A11
     * C1	A1..D12	i5121	2;2;B;1;i2121	C9
     * C2	A1..D12	i5122	2;2;B;1;i2122	F11
     * C3	A1..D12	i5123	2;2;B;1;i2123	E1
     * C4	A1..D12	i5124	2;2;B;1;i2124	D1
     * C5	A1..D12	i5125	2;2;B;1;i2125	C3
     * C6	A1..D12	i5126	2;2;B;1;i2126	G10
     * C7	A1..D12	i5127	2;2;B;1;i2127	C8
     * C8	A1..D12	i5128	2;2;B;1;i2128	D9
     * C9	A1..D12	i5129	2;2;B;1;i2129	B2
     * C10	A1..D12	i5130	2;2;B;1;i2130	E9
     * C11	A1..D12	i5131	2;2;B;1;i2131	F9
     * C12	A1..D12	i5132	2;2;B;1;i2132	C12
     * D1	A1..D12	i5133	2;2;B;1;i2133	D6
     * D2	A1..D12	i5134	2;2;B;1;i2134	G7
     * D3	A1..D12	i5135	2;2;B;1;i2135	B6
     * D4	A1..D12	i5136	2;2;B;1;i2136	F1
     * D5	A1..D12	i5137	2;2;B;1;i2137	E10
     * D6	A1..D12	i5138	2;2;B;1;i2138	H2
     * D7	A1..D12	i5139	2;2;B;1;i2139	D2
     * D8	A1..D12	i5140	2;2;B;1;i2140	F8
     * D9	A1..D12	i5141	2;2;B;1;i2141	D3
     * D10	A1..D12	i5142	2;2;B;1;i2142	D10
     * D11	A1..D12	i5143	2;2;B;1;i2143	D5
     * D12	A1..D12	i5144	2;2;B;1;i2144	G4
     * E1	A1..D12	i5145	2;2;B;1;i2145	G6
     * E2	A1..D12	i5146	2;2;B;1;i2146	C1
     * E3	A1..D12	i5147	2;2;B;1;i2147	F2
     * E4	A1..D12	i5148	2;2;B;1;i2148	D4
     * E5	A1..D12	i5149	2;2;B;1;i2149	F12
     * E6	A1..D12	i5150	2;2;B;1;i2150	F5
     * E7	A1..D12	i5151	2;2;B;1;i2151	E3
     * E8	A1..D12	i5152	2;2;B;1;i2152	C6
     * E9	A1..D12	i5153	2;2;B;1;i2153	F3
     * E10	A1..D12	i5154	2;2;B;1;i2154	A12
     * E11	A1..D12	i5155	2;2;B;1;i2155	B7
     * E12	A1..D12	i5156	2;2;B;1;i2156	A3
     * F1	A1..D12	i5157	2;2;B;1;i2157	B12
     * F2	A1..D12	i5158	2;2;B;1;i2158	C11
     * F3	A1..D12	i5159	2;2;B;1;i2159	B10
     * F4	A1..D12	i5160	2;2;B;1;i2160	B11
     * F5	A1..D12	i5161	2;2;B;1;i2161	F4
     * F6	A1..D12	i5162	2;2;B;1;i2162	F7
     * F7	A1..D12	i5163	2;2;B;1;i2163	B8
     * F8	A1..D12	i5164	2;2;B;1;i2164	B5
     * F9	A1..D12	i5165	2;2;B;1;i2165	E5
     * F10	A1..D12	i5166	2;2;B;1;i2166	A6
     * F11	A1..D12	i5167	2;2;B;1;i2167	G2
     * F12	A1..D12	i5168	2;2;B;1;i2168	C2
     * G1	A1..D12	i5169	2;2;B;1;i2169	E6
     * G2	A1..D12	i5170	2;2;B;1;i2170	C5
     * G3	A1..D12	i5171	2;2;B;1;i2171	E11
     * G4	A1..D12	i5172	2;2;B;1;i2172	D10
     * G5	A1..D12	i5173	2;2;B;1;i2173	G3
     * G6	A1..D12	i5174	2;2;B;1;i2174	A4
     * G7	A1..D12	i5175	2;2;B;1;i2175	E8
     * G8	A1..D12	i5176	2;2;B;1;i2176	C10
     * G9	A1..D12	i5177	2;2;B;1;i2177	A5
     * G10	A1..D12	i5178	2;2;B;1;i2178	G1
     * G11	A1..D12	i5179	2;2;B;1;i2179	G5
     * G12	A1..D12	i5180	2;2;B;1;i2180	H11
     * H1	A1..D12	i5181	2;2;B;1;i2181	B9
     * H2	A1..D12	i5182	2;2;B;1;i2182	A2
     * H3	A1..D12	i5183	2;2;B;1;i2183	H12
     * H4	A1..D12	i5184	2;2;B;1;i2184	C8
     * H5	A1..D12	i5185	2;2;B;1;i2185	H4
     * H6	A1..D12	i5186	2;2;B;1;i2186	F7
     * H7	A1..D12	i5187	2;2;B;1;i2187	H1
     * H8	A1..D12	i5188	2;2;B;1;i2188	A9
     * H9	A1..D12	i5189	2;2;B;1;i2189	B1
     * H10	A1..D12	i5190	2;2;B;1;i2190	B4
     * H11	A1..D12	i5191	2;2;B;1;i2191	H3
     * H12	A1..D12	i5192	2;2;B;1;i2192	A8
     */
    static class ExploreHTIndexPlateBV1IndexBarcodes
    {
        /// <summary>
        /// Built on first read of Value and cached for the rest of the run. Lazy&lt;T&gt; defaults
        /// to ExecutionAndPublication, so concurrent first readers all get the same list and the
        /// builder runs once. Callers share that one list, so anything that edits it changes the
        /// table for every later lookup.
        /// </summary>
        internal static Lazy<List<Index>> Indices = new Lazy<List<Index>>(() =>
        {
            // Equals the 96 wells of an 8-row by 12-column plate, A1 to H12. It must equal the
            // number of entries written below. One more write throws IndexOutOfRangeException from
            // the span. One fewer leaves the last slot holding null.
            int capacity = 96;
            // The constructor only reserves a backing array of 96 slots. Count is still zero here,
            // so a span taken now would be empty.
            var hashList = new List<Index>(capacity);
            // Raises Count to 96 without adding items, so every slot starts as null until written.
            // Setting Count first is what makes AsSpan below cover all 96 slots.
            CollectionsMarshal.SetCount(hashList, capacity); // To minimize storage consumption, once we know the size, create this size
            // The span views the list's current backing array directly. Nothing may add to or trim
            // the list while the span is in use. A resize would move the items to a new array, and
            // later writes through this span would not reach the list.
            var hashSpan = CollectionsMarshal.AsSpan(hashList); // Then, as a Span for quick read/write
            // Slots follow the UDI well order of the table above, row by row: A1 to A12, then B1
            // to B12, and so on to H12. A well's slot is row number times 12 plus column minus 1.
            // For example F3 is 5 × 12 + 2 = 62, which holds i2159. Reordering lines therefore
            // moves codes to other wells.
            var i = 0; // A1
            // Each string holds the M-code name from the table column, five fields split by ';',
            // then the eight-base sequence as a sixth field. Index is given the whole string. The
            // post-increment leaves i at the next free slot, and it ends at 96 once all rows are
            // written.
            hashSpan[i] = new Index("2;2;B;1;i2097;CATCACGT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2098;TTGAGCTC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2099;CAGGTAAG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2100;TCAGTAGG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2101;TCTACGCA"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2102;TAAGAGCG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2103;TGATAGGC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2104;GTCAACAG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2105;TCACTCGA"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2106;GTTCCATG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2107;CCGAATTA"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2108;TTGCGAGA"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2109;TGTGTCAG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2110;CTCGGTAA"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2111;GACGAACT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2112;TCGTGCAT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2113;TCAACGTG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2114;GGAACCTG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2115;GACAGCGA"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2116;CCTCGTTA"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2117;GAAGACTG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2118;GCTCGATT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2119;TGTCGACT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2120;TGCGATAG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2121;GTTGCTGT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2122;TCACCTAG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2123;GATAGCCA"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2124;GCTGTAAG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2125;CCAACTTC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2126;CTAGCAGT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2127;TGTTCCGT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2128;TGCTTGCT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2129;TCCTGACT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2130;GAGATGTC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2131;TCCTGGTA"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2132;CGATGTTC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2133;CCTGTCAA"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2134;CGCAACTA"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2135;CGCAATGT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2136;CCAGTATC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2137;TAGGAAGG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2138;GAACGAAG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2139;CGTATTAC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2140;GAGGCATT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2141;CATTGACG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2142;CCGGTACA"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2143;CGGATCAA"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2144;CTCGTCTC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2145;CCTCAATC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2146;TAGTGGTG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2147;CAGCATAC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2148;CACGTACA"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2149;TGTTGGTC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2150;CGTCAGGT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2151;GCATCCTA"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2152;TCGCTATC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2153;CCATGAAC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2154;CATCCAGC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2155;CTCGAACA"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2156;GAGCGTTC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2157;CCTTGGAA"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2158;GTCGCAAC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2159;TCGGATTC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2160;TACACGCT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2161;GCATAGTC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2162;TACATCGG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2163;GAAGTGCT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2164;GCTCAGTT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2165;TCCTCTTC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2166;GGCGAGAT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2167;GGAAGGAC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2168;TATGCCTG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2169;TAGGAGAC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2170;GAACGGTT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2171;CTCATGCG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2172;TTCCTCCT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2173;GTCATCGT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2174;CCTTCCAT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2175;GCCTACAT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2176;TAGCCATG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2177;GTAAGCAC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2178;GATCAGAC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2179;TGCACTTG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2180;GATCAAGG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2181;CACGATTC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2182;CGCCTTAT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2183;CGGTCAAC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2184;GTATCGAG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2185;CAAGTCGT"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2186;TACAGGTG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2187;GCTTGATC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2188;TGTCAGTG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2189;TACAGAGC"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2190;CAACCGTA"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2191;TGGTGAAG"); i++;
            hashSpan[i] = new Index("2;2;B;1;i2192;CAGTCACA"); i++;
            // Returns the list itself, not the span. The span goes out of scope here and cannot
            // escape the lambda, and Lazy caches this list as Value.
            return hashList;
        });
    }
}
