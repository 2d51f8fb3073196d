/*
 * Builds one long Oracle query by joining fixed text pieces looked up by numeric id from
 * ResourceStringTable, and splices in the firm number, financial year, a start/end date range and
 * an optional branch filter. It then fills a DataTable through an OracleDataAdapter on the shared
 * loVelmera connection and returns it. tnAngleselection equal to 1 picks one of two alternative
 * pieces at several points, and any other value picks the other, so the method yields two query
 * variants. The connection must already be open. Errors set loVelmera.gcErrormessage, are logged
 * with the partial query, close the connection and return null.
 */
using System;
using System.Data;
using Oracle.DataAccess.Client;
using Brokerage;
 namespace spanmargin
{
    
    public partial class exchangemargin
	{
        /// <summary>
        /// Returns the filled table, or null on any failure, with the reason in
        /// loVelmera.gcErrormessage. gcBranchid must be non-empty, because Substring(0, 1) throws
        /// on an empty string and that exception ends in the catch block.
        /// </summary>
        public DataTable Spanconcentration(System.DateTime tdStartdate, System.DateTime tdEnddate, int tnAngleselection, string tcClientfilter, string tcScripfilter, Velmera.branomex loVelmera)
		{
			
			// Declared outside the try so that the catch block can log however much of the query
			// text was built before the failure.
			string strsql = "";
			
			// Two forms of the same branch filter: the first is used where the column is
			// unqualified and the "latest" form where it carries the alias a. Both stay empty when
			// no branch restriction applies.
			string lcBranchsubtreetrnho = "", lcBranchsubtreetrnholatest = "";
			int lnBranchho;
            var loDatatable = new DataTable();
			
			try
			{
				
				// A closed connection returns null at once, without logging and without touching
				// the connection.
				if ((loVelmera.gcConn.State != ConnectionState.Open)) {
					loVelmera.gcErrormessage = "Error in Connection...";
					return null;
				}
				
				
				// Only a 32-bit process on a 64-bit OS is rejected, and the connection is closed
				// first. On a 32-bit OS the check is skipped.
				if (Environment.Is64BitOperatingSystem) {
					if (!Environment.Is64BitProcess) {
						//FOR for 64 bit os and the process is not 64 bit,then exit
						loVelmera.gcErrormessage = "Please build the application in 64 bit for using Product Processes";
						if ((loVelmera.gcConn.State == ConnectionState.Open)) {
							loVelmera.gcConn.Close();
						}
						return null;
					}
					
				}
				
				lcBranchsubtreetrnho = "";
				lcBranchsubtreetrnholatest = "";
				
				// The filter is built only for branch ids starting with "2", except "201". For
				// example "205" gets a filter, while "201" and "105" leave both strings empty.
				if (((loVelmera.gcBranchid.Substring(0, 1) == "2") && (loVelmera.gcBranchid != "201"))) {
					// With gnSubho == 1, the filter lists every entry of gaSubbranchho joined by "
					// or ". For ["10","12",""] it becomes text 403, then text 92134 + "10' ", then
					// " or ", then text 92134 + "12' ", and then ") " when the blank entry is
					// seen, which stops the loop. If the array holds no blank entry, the loop
					// appends no ") ".
					if (loVelmera.gnSubho == 1) {
						// This value is overwritten by the loop's initializer on the next line.
						lnBranchho = 1;
						lcBranchsubtreetrnho = ResourceStringTable.ReadString(403);
						lcBranchsubtreetrnholatest = ResourceStringTable.ReadString(403);
						for (lnBranchho = 0; (lnBranchho <= (loVelmera.gaSubbranchho.Length - 1)); lnBranchho++) {
							lcBranchsubtreetrnho = lcBranchsubtreetrnho + ResourceStringTable.ReadString(92134) + loVelmera.gaSubbranchho[lnBranchho] + "' ";
							lcBranchsubtreetrnholatest = lcBranchsubtreetrnholatest + ResourceStringTable.ReadString(332806) + loVelmera.gaSubbranchho[lnBranchho] + "' ";
							// The next element is checked only if it exists. A blank (after Trim)
							// next element closes the list and breaks, so later entries are
							// ignored.
							if (((lnBranchho + 1) <= (loVelmera.gaSubbranchho.Length - 1))) {
								if ((loVelmera.gaSubbranchho[(lnBranchho + 1)].Trim() != string.Empty)) {
									lcBranchsubtreetrnho = lcBranchsubtreetrnho + " or ";
									lcBranchsubtreetrnholatest = lcBranchsubtreetrnholatest + " or ";
								}
								else {
									lcBranchsubtreetrnho = lcBranchsubtreetrnho + ") ";
									lcBranchsubtreetrnholatest = lcBranchsubtreetrnholatest + ") ";
									break;
								}
							}
						}
						
					}
					else {
						// Without sub-HO mode, the filter compares against the single
						// gcBranchcode, inserted into the text without quotes.
						lcBranchsubtreetrnho = " and nvl(branchho,0) = " + loVelmera.gcBranchcode + " ";
						lcBranchsubtreetrnholatest = " and nvl(a.branchho,0) = " + loVelmera.gcBranchcode + " ";
					}
				}
				
				//SPAN
				strsql = "";
                // Pieces are appended strictly in call order, so moving or dropping an id changes
                // the SQL text itself.
                strsql += ReadSpanconcentrationtext(2145104, 2145151, 2145172);

                if (tnAngleselection == 1) {
                    strsql += ResourceStringTable.ReadString(2145273);
                }
                else {
                    strsql += ResourceStringTable.ReadString(2145368);
                }

                strsql += ReadSpanconcentrationtext(2145457, 2145558, 2145677, 2145792, 139128, 2145956, 2146198, 2146319, 139351, 75781, 2146575, 2146636);

                // This extra piece is added only when a branch filter was built, and it must
                // precede the firm number condition that follows.
                if (!String.IsNullOrEmpty(lcBranchsubtreetrnho)) {
                    strsql += ResourceStringTable.ReadString(2146705);
                }
                strsql = strsql + ResourceStringTable.ReadString(2146756) + loVelmera.gcFirmnumber + " ";
                // Dates use the "dd-MMM-yyyy" format with InvariantCulture, so the month is always
                // the English three-letter abbreviation whatever the thread culture is. Text
                // 314563 is appended after each date.
                strsql = strsql + ResourceStringTable.ReadString(2146841) + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                strsql = strsql + ResourceStringTable.ReadString(2146948) + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);

				// With a branch filter, the financial year and text 13298 come before the filter
				// string itself.
				if (!String.IsNullOrEmpty(lcBranchsubtreetrnho)) {
					strsql += ReadSpanconcentrationtext(2147055, 2147176);
					strsql = strsql + ResourceStringTable.ReadString(2147289) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298) + lcBranchsubtreetrnho;
				}

                strsql += ReadSpanconcentrationtext(2147376, 2147419);

                // The second point where the angle selection swaps one piece for another.
                if (tnAngleselection == 1) {
                    strsql += ResourceStringTable.ReadString(2147494);
                }
                else {
                    strsql += ResourceStringTable.ReadString(2147561);
                }

                strsql += ReadSpanconcentrationtext(2147624, 2040202, 2147697, 174955);

                if (tnAngleselection == 1) {
                    strsql += ResourceStringTable.ReadString(2147744);
                }
                else {
                    strsql += ResourceStringTable.ReadString(2147855);
                }

                // Many ids repeat in this list, because the same text piece is reused at several
                // places in the query.
                strsql += ReadSpanconcentrationtext(
                    2147958, 2148065, 2148172, 2148223, 2148393, 2148541, 2148699, 2148865, 2149013, 2149163,
                    2149335, 2149613, 2149755, 695414, 2150145, 2150244, 2150329, 2150384, 2150560, 2150665,
                    2150907, 2151065, 2151128, 2151193, 2150329, 2151290, 2151466, 2151579, 2150907, 2151065,
                    398424, 2151821, 2150329, 2150384, 2150560, 2150665, 2150907, 2151065, 2151128, 2151918,
                    2150329, 2151290, 2151466, 2151579, 2150907, 2151065, 398424, 2151977, 2150329, 2150384,
                    2150560, 2150665, 2152066, 2151065, 2151128, 2152276, 2150329, 2151290, 2151466, 2151579,
                    2152335, 2151065, 398424, 2152541, 2148172, 2148223, 2152640, 2148541, 2148699, 2148865,
                    2149013, 2149163, 2152784, 2149613, 2153058, 398367, 2153444, 2153539, 2153620, 2153739,
                    2153790, 2153863, 2154061, 224304, 2154245, 2154340, 2154624, 208373, 2154874, 2154977,
                    2155074, 223976, 2155167, 2154061, 224304, 2154245, 2155365, 2154624, 208373, 211392,
                    2155649, 2155742, 207881, 2155843, 2155934, 2156150, 211497, 2156352, 2156465, 2156767,
                    2157035, 2157154, 2157275, 2157386, 2157505, 2157743, 2157967, 2158086, 2158211, 2158531,
                    2158817, 2158955, 2159097, 2159227, 211095, 2155934, 2156150, 211497, 2156352, 2156465,
                    2156767, 2157035, 2159359, 2157275, 2159482, 2159579, 2159656, 2159747, 2159957, 2160153,
                    2160250, 2160357, 2160653, 2160915, 2161028, 2161143, 2161248, 2161339, 2161408, 2161463,
                    2161518, 2161599, 2161656, 2161846, 2161919, 2162167, 2162389, 2162583, 2162833, 2162969,
                    2163217, 2163389, 2163621, 2163871, 2164005, 2163871, 2164084, 2164149, 2164212, 2164434,
                    2164618, 2164705, 2164824, 2164947, 2165066, 2165183, 2165337, 2165475, 2165609, 2165751,
                    2165901, 2166051, 2166209, 2166328, 2166433, 2166554, 2166673, 2166792, 2166919, 2167042,
                    2167115, 2167251, 2167340, 210448, 2167554, 2167768, 2167902, 210448, 2168118, 2168336,
                    2168472, 2168336, 2168573, 2168666, 2168751, 2168844, 2167768, 2169058, 210448, 2169276,
                    2168336, 2169492, 210448, 2169710, 210448, 2169809, 2169900, 2169979, 2170066, 2170210,
                    2170313, 1040430, 2170529, 2170745, 2170887, 1040430, 2171105, 2171331, 2171475, 2171331,
                    2171584, 2171685, 2170210, 2171776, 2171331, 2172000, 1040430, 2172226, 2171331, 2172450,
                    1040430, 405454, 1040430, 405733, 2172676, 2172789, 2172870, 2173118, 2173237, 2173118,
                    2173485, 2173118, 2173703, 2173118, 2173951, 2173118, 2168666, 224217, 2174199, 2174292,
                    2174552, 2174684, 2174552, 2174944, 2174552, 2175174, 2174552, 2175434, 2174552, 879676,
                    879767, 2175694, 2175811, 2175894, 2176144, 2176265, 2176144, 2176515, 2176144, 2176735,
                    2176144, 2176985, 2176144, 2177235, 921239, 2177322, 177696, 2177407, 2177565, 2177670,
                    2177944, 2178065, 2178245, 2178447, 2178574, 2178784, 2178901, 2177944, 2178065, 2178245,
                    2178447, 2178574, 2179175, 2179294, 2177944, 2178065, 2179538, 2178447, 2179696, 2179175,
                    2179862, 2177944, 2178065, 2180136, 2178447, 2180338, 2179175, 2180548, 2177944, 2178065,
                    2180136, 2178447, 2180338, 2179175, 2180822, 2180933, 2181042, 2181145, 2177565, 2177670,
                    2181240, 2178901, 2181240, 2181430, 2181728, 2181874, 2181728, 2179862, 2182088, 2180548,
                    2182088, 2171475, 2182278, 2171584, 2182391, 2182490, 2182646, 2182800, 226174, 2182905,
                    2183018, 2183298, 2183450, 2183298, 2183730, 2183298, 2183980, 2183298, 2184260, 2183298,
                    2184540, 2184657, 2184776, 2184891, 2185006, 2185190, 2185322, 2185622, 2185770, 2185976,
                    2186204, 2186358, 2186594, 2186740, 2185622, 2185770, 2187040, 2186204, 2187268, 2186594,
                    2187504, 2185622, 2185770, 2187774, 2186204, 2187958, 2186594, 2188150, 2185622, 2185770,
                    2185976, 2186204, 2186358, 2186594, 2188450, 2188748, 2188894, 2189098, 2189324, 2189476,
                    2189710, 2189854, 2189990, 2190128, 2184540, 2190253, 2190380, 2190676, 2190888, 2190676,
                    2191184, 2191504, 2191672, 2191504, 2191908, 2192204, 2192416, 2192204, 2192712, 2192846,
                    2190128, 2192978, 2193222, 2193323, 2193450, 2193674, 2193797, 2193995, 2194181, 2194288);

                // The aliased filter goes here. When no branch filter applies it is an empty
                // string and nothing is added after the firm number.
                strsql = strsql + ResourceStringTable.ReadString(2194391) + loVelmera.gcFirmnumber + " " + lcBranchsubtreetrnholatest;

                strsql += ReadSpanconcentrationtext(2194470, 2194587, 2194694, 2194821, 2194944, 2195074, 2195195, 2195316, 2195435, 2195518, 2195639);

                // A second, separate pair of date bounds, built the same way as the first pair.
                strsql = strsql + ResourceStringTable.ReadString(2195744) + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                strsql = strsql + ResourceStringTable.ReadString(2195837) + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);

                strsql += ReadSpanconcentrationtext(
                    2195930, 2195973, 2196046, 2196119, 958469, 2196192, 2196261, 2196348, 2196427, 2196504,
                    2196585, 2196670, 2196755, 2196844, 2196915, 2196988, 2197057, 2197130, 2197209, 2197286,
                    2197375);

                if (tnAngleselection == 1) {
                    strsql += ResourceStringTable.ReadString(2197450);
                }
                else {
                    strsql += ResourceStringTable.ReadString(2197547);
                }

                strsql += ReadSpanconcentrationtext(2197644, 2197755, 2197862, 2197879);

                // Angle 1 appends a nine-piece block, while any other value appends only two
                // pieces.
                if (tnAngleselection == 1) {
                    strsql += ReadSpanconcentrationtext(2197906, 2198082, 2198183, 2198260, 2198345, 2198434, 2198527, 2198622, 2198733);
                }
                else {
                    strsql += ReadSpanconcentrationtext(2198852, 2199022);
                }

                strsql += ReadSpanconcentrationtext(
                    2199123, 2199287, 2199451, 2199572, 2199689, 2199814, 2199923, 2200038, 2200182, 2200326,
                    2200449, 2200593, 2200640, 2200784, 542448, 282405, 2200980, 2201055, 2201162, 2201277,
                    2201404, 2201515, 2201568);

                if (tnAngleselection == 1) {
                    strsql += ResourceStringTable.ReadString(2201655);
                }
                else {
                    strsql += ResourceStringTable.ReadString(2201793);
                }

                strsql += ReadSpanconcentrationtext(2201920, 2202050);

                // Only angle 1 adds the financial year and the unaliased branch filter in this
                // section. The other variant filters by firm number only.
                if (tnAngleselection == 1) {
                    strsql += ResourceStringTable.ReadString(2202177);
                    strsql = strsql + ResourceStringTable.ReadString(2202244) + loVelmera.gcFirmnumber + " ";
                    strsql += ResourceStringTable.ReadString(2202319);
                    strsql = strsql + ResourceStringTable.ReadString(576232) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298) + lcBranchsubtreetrnho;
                }
                else {
                    strsql += ResourceStringTable.ReadString(2202509);
                    strsql = strsql + ResourceStringTable.ReadString(2202574) + loVelmera.gcFirmnumber + " ";
                    strsql += ResourceStringTable.ReadString(2202651);
                }

                strsql += ReadSpanconcentrationtext(2202839, 2202880, 2203018);

                // The closing piece also depends on the angle selection, so both variants end
                // differently.
                if (tnAngleselection == 1)
                {
                    strsql += ResourceStringTable.ReadString(91526);
                }
                else
                {
                    strsql += ResourceStringTable.ReadString(904104);
                }
               

				
				// The adapter is stored on loVelmera, replacing any adapter left there by an
				// earlier call.
				loVelmera.moDataadapter = new OracleDataAdapter(strsql, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);
				// Even on success gcErrormessage is overwritten, here with the row count, so
				// callers cannot rely on it being empty after a successful call.
				loVelmera.gcErrormessage = "No of count" + loDatatable.Rows.Count.ToString();
                return loDatatable;
                
			}
			catch (Exception loException)
			{
                var lnStacklinenum = 0;
                // This tries to pull a line number from the stack trace by reading the digits
                // after the first ":line". When no digits can be parsed, lnStacklinenum stays 0.
                if ((System.Text.RegularExpressions.Regex.IsMatch(loException.StackTrace, "[fnm(running)]"))) {
                    if (System.Text.RegularExpressions.Regex.Match(loException.StackTrace, "[fnm(running)]").Index > 0) {
                        int.TryParse(System.Text.RegularExpressions.Regex.Match(loException.StackTrace.Substring(loException.StackTrace.IndexOf(":line", 0) + 6), "^\\d+").Value, out lnStacklinenum);
                    }
                }
				// The message combines the exception text, this method's name taken through
				// reflection, and the line number found above, or 0 when none was found.
				loVelmera.gcErrormessage = "Error is " + loException.Message + Environment.NewLine + "Function Name :" + System.Reflection.MethodBase.GetCurrentMethod().Name + "Error line Position:" + (lnStacklinenum);
                // The query text built so far is logged, so a failure during Fill records the
                // complete SQL.
                loVelmera.WriteToErrorLog("SpanMargin", loException.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid, strsql);
                // The shared connection is closed on any exception, so the caller must reopen it
                // before the next call, which would otherwise return null at the state check.
                if ((loVelmera.gcConn.State == ConnectionState.Open))
                {
                    loVelmera.gcConn.Close();
                }

                return null;


            }
		}

        /// <summary>
        /// Concatenates the resource strings for the given ids in argument order. No ids gives an
        /// empty string, and repeated ids repeat their text.
        /// </summary>
        private static string ReadSpanconcentrationtext(params int[] taTextids)
        {
            string lcText = "";
            foreach (int lnTextid in taTextids) {
                lcText = lcText + ResourceStringTable.ReadString(lnTextid);
            }
            return lcText;
        }
	}
}
