/*
 * Builds one large Oracle query from numbered resource text, runs it, and returns the rows as a
 * DataTable, or null when nothing comes back or something fails. DematStockvalue splices the firm
 * number, financial year, holding date and branch and group filters into the SQL, all taken from
 * the session object lobranomex. String values pass through QuoteLiteral before they are spliced
 * in. The session object carries state in both directions: the open connection and filter settings
 * come in, and status text in gcErrormessage and the data adapter go out. The connection must be
 * open on entry and is closed before every return that follows that check.
 */
using System;
using System.Data;
using Oracle.DataAccess.Client;
using System.Text;
using System.Text.RegularExpressions;

namespace beneficiaryholding
{
	public partial class benholding
	{

		/// <summary>
		/// tnAngleselection equal to 1 picks one set of query fragments, and any other value picks
		/// the alternates. tdHoldingupto bounds the holdings date. On success gcErrormessage holds
		/// a row-count message; on empty or failed runs it holds the reason and null is returned.
		/// </summary>
		public System.Data.DataTable DematStockvalue(int tnAngleselection, System.DateTime tdHoldingupto, Velmera.branomex lobranomex)
		{
			// Declared outside the try so the catch block can log whatever SQL had been built when
			// the failure happened.
			string lcsqlstatement = string.Empty;
			DataTable loDatatable = new DataTable();

			try {
				// A closed connection is rejected at once with a message, so callers must open
				// gcConn themselves before every call.
				if (lobranomex.gcConn.State != ConnectionState.Open) {
					lobranomex.gcErrormessage = ReadText(1);
					return null;
				} else if (Environment.Is64BitOperatingSystem == true & Environment.Is64BitProcess == false) {
					lobranomex.gcErrormessage = ReadText(205);

					if (lobranomex.gcConn.State == ConnectionState.Open) {
						lobranomex.gcConn.Close();
					}
					return null;
				}

				loDatatable = new System.Data.DataTable();
				string lcBranchfilter = "";
				string lcGroupfilter = "";

				// Filters are only built when the first character of gcBranchid matches one
				// resource value and the whole id differs from another. Otherwise both filters
				// stay empty and add nothing to the SQL. An empty gcBranchid makes Substring
				// throw, and the catch block handles that.
				if (lobranomex.gcBranchid.Substring(0, 1) == ReadText(326)) {
					if (!(lobranomex.gcBranchid == ReadText(329))) {
						// With gnSubho set to 1, every listed sub-branch is quoted into the
						// filter. Otherwise only gcBranchcode is used.
						if (lobranomex.gnSubho == 1) {
							int nCntr = 0;
							lcBranchfilter = ReadText(340);
							// Entries are joined by one separator fragment. A blank next entry
							// ends the list with a closing fragment and stops the loop. For
							// example, {"A","B",""} gives prefix, A, separator, B, closing
							// fragment; the blank entry is never quoted.
							for (nCntr = 0; nCntr <= lobranomex.gaSubbranchho.Length - 1; nCntr++) {
								lcBranchfilter = lcBranchfilter + ReadText(355) + QuoteLiteral(lobranomex.gaSubbranchho[nCntr]) + ReadText(386);
								if (nCntr + 1 <= lobranomex.gaSubbranchho.Length - 1) {
									if (lobranomex.gaSubbranchho[nCntr + 1].Trim() != string.Empty) {
										lcBranchfilter += ReadText(391);
									} else {
										lcBranchfilter += ReadText(400);
										break;
									}
								}
							}
							// The group filter is built only if at least one of the seven flags is
							// 1. Its values come from gaSubbranchcode, not gaSubbranchho.
							if (lobranomex.gnFamilyfilter == 1 | lobranomex.gnSubFamilyfilter == 1 | lobranomex.gnDealerfilter == 1 | lobranomex.gnTeamleaderfilter == 1 | lobranomex.gnIntroducerfilter == 1 | lobranomex.gnRelationshipfilter == 1 | lobranomex.gnCurDealerfilter == 1) {
								nCntr = 0;
								lcGroupfilter += ReadText(403);
								for (nCntr = 0; nCntr <= lobranomex.gaSubbranchcode.Length - 1; nCntr++) {
									// Only one fragment per entry is used, picked in this order:
									// family, sub-family, dealer, current dealer, team leader,
									// introducer, and otherwise the remaining case. Current dealer
									// is checked before team leader, unlike the order in the
									// condition above.
									if (lobranomex.gnFamilyfilter == 1) {
										lcGroupfilter = lcGroupfilter + ReadText(416) + QuoteLiteral(lobranomex.gaSubbranchcode[nCntr]) + ReadText(386);
									} else if (lobranomex.gnSubFamilyfilter == 1) {
										lcGroupfilter = lcGroupfilter + ReadText(449) + QuoteLiteral(lobranomex.gaSubbranchcode[nCntr]) + ReadText(386);
									} else if (lobranomex.gnDealerfilter == 1) {
										lcGroupfilter = lcGroupfilter + ReadText(488) + QuoteLiteral(lobranomex.gaSubbranchcode[nCntr]) + ReadText(386);
									} else if (lobranomex.gnCurDealerfilter == 1) {
										lcGroupfilter = lcGroupfilter + ReadText(529) + QuoteLiteral(lobranomex.gaSubbranchcode[nCntr]) + ReadText(386);
									} else if (lobranomex.gnTeamleaderfilter == 1) {
										lcGroupfilter = lcGroupfilter + ReadText(578) + QuoteLiteral(lobranomex.gaSubbranchcode[nCntr]) + ReadText(386);
									} else if (lobranomex.gnIntroducerfilter == 1) {
										lcGroupfilter = lcGroupfilter + ReadText(621) + QuoteLiteral(lobranomex.gaSubbranchcode[nCntr]) + ReadText(386);
									} else {
										lcGroupfilter = lcGroupfilter + ReadText(672) + QuoteLiteral(lobranomex.gaSubbranchcode[nCntr]) + ReadText(386);
									}
									// The same stop-at-first-blank joining rule as the branch loop
									// above.
									if (nCntr + 1 <= lobranomex.gaSubbranchcode.Length - 1) {
										if (lobranomex.gaSubbranchcode[nCntr + 1].Trim() != string.Empty) {
											lcGroupfilter += ReadText(391);
										} else {
											lcGroupfilter += ReadText(400);
											break;
										}
									}
								}
							}
						} else {
							lcBranchfilter = ReadText(727) + QuoteLiteral(lobranomex.gcBranchcode) + ReadText(386);
						}
					}
				}

				// Quoted once here and reused in every place the firm number appears in the query.
				string lcFirmnumber = QuoteLiteral(lobranomex.gcFirmnumber);

				lcsqlstatement = string.Empty;
				lcsqlstatement += ReadText(68675);
				// The query's opening fragment depends on the selection. The later choices on the
				// same flag must stay consistent with this one.
				if (tnAngleselection == 1) {
					lcsqlstatement += ReadText(68720);
				} else {
					lcsqlstatement += ReadText(17372);
				}
				lcsqlstatement += ReadText(68815, 68987, 69032, 69162, 69306, 69357);
				lcsqlstatement += ReadText(69412, 68987, 69505, 69162, 69306, 69357);
				lcsqlstatement += ReadText(69635, 69734, 69791, 69933, 70093, 70204, 70267, 70334);
				lcsqlstatement += ReadText(70393, 69734, 70492, 69933, 70634, 70204, 70267, 70334);
				lcsqlstatement += ReadText(70743, 68987, 70850, 70977, 69162, 69306, 69357);
				lcsqlstatement += ReadText(71104, 68987, 71205, 70977, 69162, 69306, 69357);
				lcsqlstatement += ReadText(71332, 68987, 70850, 70977, 71447, 71595, 69306, 69357);
				lcsqlstatement += ReadText(71684, 68987, 71205, 70977, 71447, 71791, 69306, 69357);
				lcsqlstatement += ReadText(71888, 71987, 72024, 72143, 72252, 72388, 72431);
				lcsqlstatement += ReadText(72478, 71987, 72571, 72143, 72252, 72388, 72431);
				lcsqlstatement += ReadText(72690, 72789, 72838, 72970, 73091, 73243, 73348, 73403, 73462);
				lcsqlstatement += ReadText(73513, 72789, 73614, 72970, 73091, 73746, 73348, 73403, 73462);
				lcsqlstatement += ReadText(73859, 71987, 72024, 73966, 74083, 72252, 72388, 72431);
				lcsqlstatement += ReadText(74192, 71987, 72571, 73966, 74083, 72252, 72388, 72431);
				lcsqlstatement += ReadText(74293, 71987, 72024, 73966, 74083, 74400, 71595, 72388);
				lcsqlstatement += ReadText(74538, 74583, 71987, 72571, 73966, 74083, 74690, 74830, 72388, 72431);
				lcsqlstatement += ReadText(74929, 71987, 72024, 75036, 72252, 72388, 72431);
				lcsqlstatement += ReadText(75155, 71987, 72571, 75036, 72252, 72388, 72431);
				lcsqlstatement += ReadText(75262, 71987, 72024, 75036, 74690, 75367, 72388, 72431);
				lcsqlstatement += ReadText(75454, 71987, 72571, 75036, 74690, 71595, 72388, 72431);
				lcsqlstatement += ReadText(75559, 71987, 72024, 75664, 74083, 72252, 72388);
				lcsqlstatement += ReadText(75781, 75830, 71987, 72571, 75664, 74083, 72252, 72388, 72431);
				lcsqlstatement += ReadText(75927, 71987, 72024, 75664, 74083, 74690, 76032, 72388, 72431);
				lcsqlstatement += ReadText(76125, 71987, 72571, 75664, 74083, 74400, 76032, 72388, 72431);
				lcsqlstatement += ReadText(76230, 76331, 76402, 76487, 76560, 76657);
				lcsqlstatement = lcsqlstatement + ReadText(21713) + lcFirmnumber + ReadText(386);
				lcsqlstatement += ReadText(76730, 76837, 76934, 77023, 77116, 77193, 77318);
				// The date is formatted with a resource format string under InvariantCulture, so
				// the text is the same whatever culture the thread uses.
				lcsqlstatement = lcsqlstatement + ReadText(77441) + tdHoldingupto.ToString(ReadText(6135), System.Globalization.CultureInfo.InvariantCulture) + ReadText(6156);
				// The financial year is added through its string form, without quoting.
				lcsqlstatement = lcsqlstatement + ReadText(77552) + lobranomex.gnFinancialyear + ReadText(13298);
				lcsqlstatement += ReadText(77649);
				lcsqlstatement = lcsqlstatement + ReadText(77744) + lcBranchfilter;
				lcsqlstatement += ReadText(77831);
				if (tnAngleselection == 1) {
					lcsqlstatement += ReadText(77856);
				} else {
					lcsqlstatement += ReadText(77915);
				}
				lcsqlstatement += ReadText(77968);
				if (tnAngleselection == 1) {
					lcsqlstatement += ReadText(78007);
				} else {
					lcsqlstatement += ReadText(78098);
				}
				lcsqlstatement += ReadText(71987, 78191, 78353, 72388, 72431);
				lcsqlstatement += ReadText(78470, 71987, 78539, 78353, 72388, 72431);
				lcsqlstatement += ReadText(78699, 71987, 78191, 78766, 72388, 72431);
				lcsqlstatement += ReadText(78926, 71987, 79003, 78766, 72388, 72431);
				lcsqlstatement += ReadText(79165, 79238, 76487, 79319, 79394, 79491);
				lcsqlstatement = lcsqlstatement + ReadText(79538) + lcFirmnumber + ReadText(386);
				lcsqlstatement += ReadText(79607, 79674, 79777);
				lcsqlstatement = lcsqlstatement + ReadText(22182) + lobranomex.gnFinancialyear + ReadText(13298);
				// This second use of the branch filter swaps one resource fragment for another
				// before appending. lcBranchfilter itself stays unchanged for later uses.
				lcsqlstatement = lcsqlstatement + ReadText(79872) + lcBranchfilter.Replace(ReadText(79883), ReadText(79896));
				lcsqlstatement += ReadText(79911, 80014, 80105, 80210, 80311, 80447);
				lcsqlstatement = lcsqlstatement + ReadText(77441) + tdHoldingupto.ToString(ReadText(6135), System.Globalization.CultureInfo.InvariantCulture) + ReadText(6156);
				lcsqlstatement = lcsqlstatement + ReadText(77552) + lobranomex.gnFinancialyear + ReadText(13298);
				if (tnAngleselection == 1) {
					lcsqlstatement += ReadText(77831);
					lcsqlstatement += ReadText(80581);
				} else {
					lcsqlstatement += ReadText(77831);
					lcsqlstatement += ReadText(80642);
				}
				if (tnAngleselection == 1) {
					lcsqlstatement += ReadText(80707, 35561, 80885, 80962, 81031, 81112, 81189, 81276, 81379);
				} else {
					lcsqlstatement += ReadText(81490, 35383);
				}
				lcsqlstatement += ReadText(81662, 81781, 81896, 81987, 82102, 82238, 82370, 82469, 82601, 82737, 82885);
				lcsqlstatement += ReadText(83045, 83209, 83385, 83565, 83757, 83933, 84109, 84273, 84449, 84629, 84821);
				lcsqlstatement += ReadText(85013, 85205, 85393, 85581, 85773, 85961, 86149, 86337, 86509, 86697, 86885);
				// Only the selection-1 tail adds the branch filter and the group filter. The other
				// tail filters by firm number alone, so lcGroupfilter has no effect there.
				if (tnAngleselection == 1) {
					lcsqlstatement += ReadText(87067, 87138, 87249, 87393);
					lcsqlstatement = lcsqlstatement + ReadText(87458) + lcFirmnumber + ReadText(386) + lcBranchfilter.Replace(ReadText(79883), ReadText(79896));
					lcsqlstatement += ReadText(87533);
					lcsqlstatement = lcsqlstatement + ReadText(87733) + lobranomex.gnFinancialyear + ReadText(13298) + lcGroupfilter;
					lcsqlstatement += ReadText(87814, 87833, 87926, 88029, 88130, 88241, 88350, 88467, 88590, 88715, 88847);
					lcsqlstatement += ReadText(88981, 89121, 89253, 89385, 89510, 89637, 89767, 89903, 90039, 90175, 90309);
					lcsqlstatement += ReadText(90443, 90579, 90713, 90847, 90981, 91108, 91244, 91378, 91503);
					lcsqlstatement += ReadText(91526);
				} else {
					lcsqlstatement += ReadText(87067, 87138, 91587, 91727);
					lcsqlstatement = lcsqlstatement + ReadText(91796) + lcFirmnumber + ReadText(386);
					lcsqlstatement += ReadText(91873);
					lcsqlstatement += ReadText(87814, 87833, 87926, 88029, 88130, 88241, 88350, 88467, 88590, 88715, 88847);
					lcsqlstatement += ReadText(88981, 89121, 89253, 89385, 89510, 89637, 89767, 89903, 90039, 90175, 90309);
					lcsqlstatement += ReadText(90443, 90579, 90713, 90847, 90981, 91108, 91244, 91378, 91503);
					lcsqlstatement += ReadText(92071);
				}

				// The adapter is kept on the session object rather than in a local variable, so it
				// stays there after this call.
				lobranomex.moDataadapter = new OracleDataAdapter(lcsqlstatement, lobranomex.gcConn);
				lobranomex.moDataadapter.Fill(loDatatable);

				// No rows counts as a failure: a message is set, the connection is closed, and
				// null is returned instead of an empty table.
				if (loDatatable.Rows.Count == 0) {
					lobranomex.gcErrormessage = ReadText(16589);
					if (lobranomex.gcConn.State == ConnectionState.Open) {
						lobranomex.gcConn.Close();
					}
					return null;
				} else {
					// The message text ends with the row count, for example a suffix of 42 for 42
					// rows.
					lobranomex.gcErrormessage = ReadText(16686) + Convert.ToString(loDatatable.Rows.Count);
				}

				if (lobranomex.gcConn.State == ConnectionState.Open) {
					lobranomex.gcConn.Close();
				}

			} catch (Exception Exp) {
				int lnlinenumber = 0;
				// Recovers a line number from the stack trace. When the pattern matches past index
				// 0, it reads the digits that start six characters after the first occurrence of a
				// marker. lnlinenumber stays 0 if no digits are found.
				if (Regex.IsMatch(Exp.StackTrace, ReadText(16693))) {
					if (Regex.Match(Exp.StackTrace, ReadText(16693)).Index > 0) {
						int.TryParse(Regex.Match(Exp.StackTrace.Substring((Exp.StackTrace.IndexOf(ReadText(16704), 0) + 6)), @"^\d+").Value, out lnlinenumber);
					}
				}

				// The message combines the exception text, this method's name and the recovered
				// line number.
				lobranomex.gcErrormessage = ReadText(16717) + Exp.Message + Environment.NewLine + ReadText(16764) + System.Reflection.MethodInfo.GetCurrentMethod().Name + ReadText(16783) + lnlinenumber;

				if (lobranomex.gcConn.State == ConnectionState.Open) {
					lobranomex.gcConn.Close();
				}

				// The log entry gets the method name, stack trace, message, firm number, user id
				// joined to the login IP, and the partial SQL.
				lobranomex.WriteToErrorLog(ReadText(68584) + System.Reflection.MethodInfo.GetCurrentMethod().Name, Exp.StackTrace, lobranomex.gcErrormessage, lobranomex.gcFirmnumber, lobranomex.gcUserid + lobranomex.gcLoginipaddress, lcsqlstatement);
				// Any failure returns null, even when a table had already been created.
				loDatatable = null;
			}
			return loDatatable;
		}

		/// <summary>
		/// Joins the resource strings for the given ids in order. With no ids the result is an
		/// empty string.
		/// </summary>
		private static string ReadText(params int[] tnIds)
		{
			StringBuilder loText = new StringBuilder();
			foreach (int lnId in tnIds) {
				loText.Append(Brokerage.ResourceStringTable.ReadString(lnId));
			}
			return loText.ToString();
		}

		private static string QuoteLiteral(string tcValue)
		{
			// Doubles each single quote so the value can sit inside a quoted SQL literal. For
			// example, O'Neil becomes O''Neil. Null is passed through as null.
			return tcValue == null ? tcValue : tcValue.Replace("'", "''");
		}
	}
}
