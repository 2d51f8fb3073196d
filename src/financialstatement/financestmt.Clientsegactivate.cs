	/*
	 * Builds and runs an Oracle query for one of two report variants over a date range and returns
	 * the rows as a DataTable; a private helper rewrites text by character substitution and
	 * proper-casing. getClientsegactivate first checks that the shared connection on the branomex
	 * object is open and that a 64-bit OS is not running a 32-bit process. It then derives branch
	 * and sub-branch filter fragments from that object's flags and arrays, assembles the SQL from
	 * resource-table fragments, and fills the table through an adapter kept on the same object.
	 * Both methods report through loVelmera.gcErrormessage, log exceptions with WriteToErrorLog,
	 * close loVelmera.gcConn on failure and return null then.
	 */
	using Brokerage;
	using Velmera;
	
	using System;
	using System.Data;
	using System.Diagnostics;
	using System.Text.RegularExpressions;
	using System.Windows.Forms;
	using System.IO.Compression;
	using System.Reflection;
	using Microsoft.VisualBasic;
	using Microsoft.CSharp;
	using Oracle.DataAccess.Client;
	using Oracle.DataAccess.Types;
	
	namespace financialstatement
	{
		public partial class financestmt
		{
			/// <summary>
			/// Returns the filled table, or null when the connection is not open, the process
			/// bitness check fails, or anything throws. The connection is closed on every exit
			/// except the not-open one, so a caller must reopen loVelmera.gcConn before each call.
			/// </summary>
			public System.Data.DataTable getClientsegactivate(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, string tcBackend, Velmera.branomex loVelmera, System.DateTime tdStartdate, System.DateTime tdEnddate)
			{
				// Starts empty so the error handler can always pass it to the log, even when the
				// failure comes before any SQL is built.
				string lcSql = string.Empty;
				System.Data.DataTable loTable;
				string lcBranchfilter;
				string lcHobranchfilter;
				string lcSubfilter;
				int lnIndex;
				try
				{
					// The connection is expected to be opened by the caller; nothing here opens
					// it.
					if (((System.Data.Common.DbConnection)loVelmera.gcConn).State != System.Data.ConnectionState.Open)
					{
						loVelmera.gcErrormessage = Brokerage.ResourceStringTable.ReadString(1);
						return null;
					}
					// A 64-bit OS running a 32-bit process is rejected, with the connection
					// closed, before any query work is done.
					if (Environment.Is64BitOperatingSystem == true)
					{
						if (Environment.Is64BitProcess == false)
						{
							loVelmera.gcErrormessage = Brokerage.ResourceStringTable.ReadString(205);
							if (((System.Data.Common.DbConnection)loVelmera.gcConn).State == System.Data.ConnectionState.Open)
								((System.Data.Common.DbConnection)loVelmera.gcConn).Close();
							return null;
						}
					}
					// All three filters start empty, so they add nothing to the SQL unless the
					// branch rules below fill them.
					loTable = new System.Data.DataTable();
					lcBranchfilter = "";
					lcHobranchfilter = "";
					lcSubfilter = "";
					// Filters are built only when the first character of gcBranchid matches
					// resource 326 and the whole id differs from resource 329; every other branch
					// id queries without branch restriction.
					if (loVelmera.gcBranchid.Substring(0, 1) == Brokerage.ResourceStringTable.ReadString(326))
					{
						if (loVelmera.gcBranchid != Brokerage.ResourceStringTable.ReadString(329))
						{
							// With gnSubho set to 1, the filters list every sub-branch in
							// gaSubbranchho; otherwise they restrict to the single gcBranchcode.
							if (loVelmera.gnSubho == 1)
							{
								lnIndex = 0;
								lcBranchfilter = Brokerage.ResourceStringTable.ReadString(340);
								lcHobranchfilter = Brokerage.ResourceStringTable.ReadString(340);
								lnIndex = 0;
								// Each entry is wrapped in an opening and a closing fragment. A
								// separator follows when the next entry is non-blank. A blank next
								// entry instead appends closing text 400 and ends the loop, so
								// entries after the first blank are ignored. lcBranchfilter and
								// lcHobranchfilter are built in step from the same entries but
								// with different column fragments.
								for (; lnIndex <= loVelmera.gaSubbranchho.Length - 1; lnIndex++)
								{
									lcBranchfilter = lcBranchfilter + Brokerage.ResourceStringTable.ReadString(92134) + loVelmera.gaSubbranchho[lnIndex] + Brokerage.ResourceStringTable.ReadString(386);
									lcHobranchfilter = lcHobranchfilter + Brokerage.ResourceStringTable.ReadString(682450) + loVelmera.gaSubbranchho[lnIndex] + Brokerage.ResourceStringTable.ReadString(386);
									if (lnIndex + 1 <= loVelmera.gaSubbranchho.Length - 1)
									{
										if (loVelmera.gaSubbranchho[lnIndex + 1].Trim() != string.Empty)
										{
											lcBranchfilter = lcBranchfilter + Brokerage.ResourceStringTable.ReadString(391);
											lcHobranchfilter = lcHobranchfilter + Brokerage.ResourceStringTable.ReadString(391);
										}
										else
										{
											lcBranchfilter = lcBranchfilter + Brokerage.ResourceStringTable.ReadString(400);
											lcHobranchfilter = lcHobranchfilter + Brokerage.ResourceStringTable.ReadString(400);
											break;
										}
									}
								}
								// The sub-filter is added only when at least one of these eight
								// flags equals 1; the chain inside the loop then picks the
								// fragment for each code.
								if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
								{
									lnIndex = 0;
									lcSubfilter = lcSubfilter + Brokerage.ResourceStringTable.ReadString(403);
									lnIndex = 0;
									// The else-if chain means only the first set flag counts, in
									// the order family, sub-family, dealer, current dealer, cross
									// dealer, team leader, introducer. The final branch serves the
									// relationship flag. For example, with both gnDealerfilter and
									// gnTeamleaderfilter set to 1, only fragment 488 is used for
									// every code.
									for (; lnIndex <= loVelmera.gaSubbranchcode.Length - 1; lnIndex++)
									{
										if (loVelmera.gnFamilyfilter == 1)
										{
											lcSubfilter = lcSubfilter + Brokerage.ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[lnIndex] + Brokerage.ResourceStringTable.ReadString(386);
										}
										else if (loVelmera.gnSubFamilyfilter == 1)
										{
											lcSubfilter = lcSubfilter + Brokerage.ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[lnIndex] + Brokerage.ResourceStringTable.ReadString(386);
										}
										else if (loVelmera.gnDealerfilter == 1)
										{
											lcSubfilter = lcSubfilter + Brokerage.ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnIndex] + Brokerage.ResourceStringTable.ReadString(386);
										}
										else if (loVelmera.gnCurDealerfilter == 1)
										{
											lcSubfilter = lcSubfilter + Brokerage.ResourceStringTable.ReadString(738069) + loVelmera.gaSubbranchcode[lnIndex] + Brokerage.ResourceStringTable.ReadString(386);
										}
										else if (loVelmera.gnCrossdealerfilter == 1)
										{
											// The cross-dealer case puts the same code into two
											// conditions joined by fragment 174760.
											lcSubfilter = lcSubfilter + Brokerage.ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnIndex] + Brokerage.ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[lnIndex] + Brokerage.ResourceStringTable.ReadString(386);
										}
										else if (loVelmera.gnTeamleaderfilter == 1)
										{
											lcSubfilter = lcSubfilter + Brokerage.ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[lnIndex] + Brokerage.ResourceStringTable.ReadString(386);
										}
										else if (loVelmera.gnIntroducerfilter == 1)
										{
											lcSubfilter = lcSubfilter + Brokerage.ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[lnIndex] + Brokerage.ResourceStringTable.ReadString(386);
										}
										else
										{
											lcSubfilter = lcSubfilter + Brokerage.ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[lnIndex] + Brokerage.ResourceStringTable.ReadString(386);
										}
										// Same blank-entry stop rule as the branch loop, applied
										// to gaSubbranchcode.
										if (lnIndex + 1 <= loVelmera.gaSubbranchcode.Length - 1)
										{
											if (loVelmera.gaSubbranchcode[lnIndex + 1].Trim() != string.Empty)
											{
												lcSubfilter = lcSubfilter + Brokerage.ResourceStringTable.ReadString(391);
											}
											else
											{
												lcSubfilter = lcSubfilter + Brokerage.ResourceStringTable.ReadString(400);
												break;
											}
										}
									}
								}
							}
							else
							{
								lcBranchfilter = Brokerage.ResourceStringTable.ReadString(92167) + loVelmera.gcBranchcode + Brokerage.ResourceStringTable.ReadString(386);
								lcHobranchfilter = Brokerage.ResourceStringTable.ReadString(682491) + loVelmera.gcBranchcode + Brokerage.ResourceStringTable.ReadString(386);
							}
						}
					}
					// Only the values 2 and 3 build SQL; any other value leaves lcSql empty, and
					// it is passed to the adapter as it stands.
					switch (tnAngleselection)
					{
						case 2:
						lcSql = Brokerage.ResourceStringTable.ReadString(753562);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(753669);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(753766);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(753859);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(753962);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(754075);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(754182);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(754237) + loVelmera.gcFirmnumber + Brokerage.ResourceStringTable.ReadString(168322);
						// Dates are formatted with the pattern from resource 6135 under the
						// invariant culture, so the literal does not change with the machine's
						// regional settings.
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(754300) + tdStartdate.ToString(Brokerage.ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + Brokerage.ResourceStringTable.ReadString(314563);
						// lcHobranchfilter is inserted right after the date bounds of each
						// subquery, before its closing fragment 13298. The order of these pieces
						// fixes where each condition lands in the statement.
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(754377) + tdEnddate.ToString(Brokerage.ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + Brokerage.ResourceStringTable.ReadString(314563) + lcHobranchfilter + Brokerage.ResourceStringTable.ReadString(13298);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(754454);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(754481);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(754590);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(754657) + loVelmera.gcFirmnumber + Brokerage.ResourceStringTable.ReadString(168322);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(754722) + tdStartdate.ToString(Brokerage.ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + Brokerage.ResourceStringTable.ReadString(314563);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(754799) + lcHobranchfilter + Brokerage.ResourceStringTable.ReadString(13298);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(754818);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(754889);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(754958);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(755067);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(755106) + loVelmera.gcFirmnumber + Brokerage.ResourceStringTable.ReadString(168322);
						// The financial year from the session object is placed directly into the
						// SQL text.
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(755191) + loVelmera.gnFinancialyear + Brokerage.ResourceStringTable.ReadString(287664);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(755268);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(755383);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(755494);
						// The main branch filter and the caller's tcMainstring and tcSubstring are
						// appended verbatim at the end, followed by the sub-filter; each must
						// already be valid SQL text for that position.
						lcSql = lcSql + lcBranchfilter + tcMainstring + tcSubstring + lcSubfilter;
						break;
						// Variant 3 reuses most of variant 2's fragments but differs in a few
						// pieces, such as 755609, the start-date suffix 388049 and the closing
						// fragments.
						case 3:
						lcSql = Brokerage.ResourceStringTable.ReadString(753562);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(753669);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(753766);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(753859);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(753962);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(754075);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(755609);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(755674) + loVelmera.gcFirmnumber + Brokerage.ResourceStringTable.ReadString(168322);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(755741) + tdStartdate.ToString(Brokerage.ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + Brokerage.ResourceStringTable.ReadString(388049);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(755820) + tdEnddate.ToString(Brokerage.ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + Brokerage.ResourceStringTable.ReadString(314563) + lcHobranchfilter + Brokerage.ResourceStringTable.ReadString(13298);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(754454);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(754481);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(754590);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(754657) + loVelmera.gcFirmnumber + Brokerage.ResourceStringTable.ReadString(168322);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(754722) + tdStartdate.ToString(Brokerage.ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + Brokerage.ResourceStringTable.ReadString(314563);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(754799) + lcHobranchfilter + Brokerage.ResourceStringTable.ReadString(13298);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(755899);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(754958);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(755067);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(755106) + loVelmera.gcFirmnumber + Brokerage.ResourceStringTable.ReadString(168322);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(755968) + loVelmera.gnFinancialyear + Brokerage.ResourceStringTable.ReadString(287664);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(756057);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(756184);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(756307);
						lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(756443);
						lcSql = lcSql + lcBranchfilter + tcMainstring + tcSubstring + lcSubfilter;
						break;
					}
					// The adapter is stored on loVelmera rather than kept local, so it stays
					// reachable from that shared object after this call.
					loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSql, loVelmera.gcConn);
					loVelmera.moDataadapter.Fill(loTable);
					// On success gcErrormessage holds a status text with the row count, so it
					// carries more than error messages.
					loVelmera.gcErrormessage = Brokerage.ResourceStringTable.ReadString(16686) + System.Convert.ToString(loTable.Rows.Count);
					if (((System.Data.Common.DbConnection)loVelmera.gcConn).State == System.Data.ConnectionState.Open)
						((System.Data.Common.DbConnection)loVelmera.gcConn).Close();
					return loTable;
				}
				catch (System.Exception loException)
				{
					int lnLine = 0;
					// The line number is recovered from the stack trace text. When pattern 16693
					// matches past position 0, Conversion.Val reads the number starting six
					// characters past marker 16704, stopping at the first non-numeric character.
					// It stays 0 when there is no match.
					if (System.Text.RegularExpressions.Regex.IsMatch(loException.StackTrace, Brokerage.ResourceStringTable.ReadString(16693)) == true)
					{
						if (System.Text.RegularExpressions.Regex.Match(loException.StackTrace, Brokerage.ResourceStringTable.ReadString(16693)).Index > 0)
						{
							lnLine = System.Convert.ToInt32(Conversion.Val(loException.StackTrace.Substring(loException.StackTrace.IndexOf(Brokerage.ResourceStringTable.ReadString(16704), 0) + 6)));
						}
					}
					loVelmera.gcErrormessage = Brokerage.ResourceStringTable.ReadString(16717) + loException.Message + System.Environment.NewLine + Brokerage.ResourceStringTable.ReadString(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name + Brokerage.ResourceStringTable.ReadString(16783) + lnLine;
					if (((System.Data.Common.DbConnection)loVelmera.gcConn).State == System.Data.ConnectionState.Open)
						((System.Data.Common.DbConnection)loVelmera.gcConn).Close();
					// The log entry includes the SQL built so far, so a failing statement can be
					// inspected later.
					loVelmera.WriteToErrorLog(Brokerage.ResourceStringTable.ReadString(756524) + System.Reflection.MethodBase.GetCurrentMethod().Name, loException.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSql);
					return null;
				}
			}
	
			/// <summary>
			/// Rewrites tcText without its first character, which only selects the key offset, and
			/// returns the proper-cased result or null on failure. tnMode does not affect the
			/// result.
			/// </summary>
			private string TranslateToProperCase(string tcText, int tnMode, Velmera.branomex loVelmera)
			{
				int lnLine;
				try
				{
					string lcResult = null;
					string lcKey = null;
					string lcAlphabet = null;
					int lnStart = 0;
					int lnIndex = 0;
					string lcChar = null;
					int lnPosition = 0;
					string lcMapped = null;
					lcKey = Brokerage.ResourceStringTable.ReadString(753261);
					lcAlphabet = Brokerage.ResourceStringTable.ReadString(753380);
					// InStr is 1-based and case-sensitive here, giving 0 when the first character
					// is not in the key. An empty or null tcText throws at this point and ends in
					// the catch block.
					lnStart = Microsoft.VisualBasic.Strings.InStr(lcKey, tcText.Substring(0, 1), Microsoft.VisualBasic.CompareMethod.Binary);
					// Doubling the key lets a 59-character window starting anywhere in the first
					// copy wrap around to its beginning.
					lcKey = lcKey + lcKey;
					if (lnStart > 0)
					{
						// For example, if the first character sits at key position 3, the window
						// begins at the key's third character. An alphabet position of 1 then maps
						// to key character 3, and position 2 to key character 4.
						lcKey = lcKey.Substring(lnStart - 1, 59);
					}
					lcResult = "";
					{
						var lnLast = Microsoft.VisualBasic.Strings.Len(tcText) - 1;
						// Runs from index 1 to the last index, so the first character never
						// appears in the output.
						for (lnIndex = 1; lnIndex <= lnLast; lnIndex += 1)
						{
							// Each character is uppercased before lookup, so the alphabet match
							// ignores the input's case. Characters not in the alphabet pass
							// through unchanged in upper case.
							lcChar = Microsoft.VisualBasic.Strings.UCase(tcText.Substring(lnIndex, 1));
							lnPosition = Microsoft.VisualBasic.Strings.InStr(lcAlphabet, lcChar, Microsoft.VisualBasic.CompareMethod.Binary);
							if (lnPosition != 0)
							{
								lcMapped = lcKey.Substring(lnPosition - 1, 1);
							}
							else
							{
								lcMapped = lcChar;
							}
							lcResult = lcResult + lcMapped;
						}
					}
					// StrConv with ProperCase capitalizes the first letter of each word and
					// lowercases the rest, giving the final casing.
					lcResult = Microsoft.VisualBasic.Strings.StrConv(lcResult, Microsoft.VisualBasic.VbStrConv.ProperCase, 0);
					return lcResult;
				}
				catch (System.Exception loException)
				{
					lnLine = 0;
					if (System.Text.RegularExpressions.Regex.IsMatch(loException.StackTrace, Brokerage.ResourceStringTable.ReadString(16693)) == true)
					{
						if (System.Text.RegularExpressions.Regex.Match(loException.StackTrace, Brokerage.ResourceStringTable.ReadString(16693)).Index > 0)
						{
							lnLine = System.Convert.ToInt32(Conversion.Val(loException.StackTrace.Substring(loException.StackTrace.IndexOf(Brokerage.ResourceStringTable.ReadString(16704), 0) + 6)));
						}
					}
					loVelmera.gcErrormessage = Brokerage.ResourceStringTable.ReadString(16717) + loException.Message + System.Environment.NewLine + Brokerage.ResourceStringTable.ReadString(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name + Brokerage.ResourceStringTable.ReadString(16783) + lnLine;
					// A failure here also closes the shared loVelmera.gcConn, which any later
					// query through that object depends on.
					if (((System.Data.Common.DbConnection)loVelmera.gcConn).State == System.Data.ConnectionState.Open)
						((System.Data.Common.DbConnection)loVelmera.gcConn).Close();
					loVelmera.WriteToErrorLog(Brokerage.ResourceStringTable.ReadString(753499) + System.Reflection.MethodBase.GetCurrentMethod().Name, loException.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, "");
					return null;
				}
			}
		}
	}
