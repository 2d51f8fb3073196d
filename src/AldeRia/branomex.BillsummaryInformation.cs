/*
 * Builds one Oracle SELECT for a bill summary, runs it, and returns the filled DataTable, or null
 * on any failure. The query text depends on the absolute value of tnAngleselection. State is
 * shared through the passed Velmera object: gcConn must already be open, moDataadapter is replaced
 * by the adapter used here, and gcErrormessage returns either a row-count message or the error
 * text. The steps run in a fixed order: platform and connection checks, a branch filter, three
 * optional condition strings, assembly of the query text, and finally binding of :exchangecode and
 * :booktypecode only where the text contains them. SQL fragments come from ResourceStringTable by
 * numeric key, and the firm number, start value, branch codes and tcMainstring are spliced in as
 * text.
 */
using System;
using System.Text.RegularExpressions;
using System.Reflection;
using Microsoft.VisualBasic;
using System.Data;
using Oracle.DataAccess.Client;
using Velmera;
using Brokerage;
namespace AldeRia
{ 
	public partial class branomex
	{

		#region "DataMaster"
		/// <summary>
		/// tnEntireexchange and tnEntirebooktype act as 0/1 switches that decide whether exchange
		/// and book-type conditions are added. tnStartvallan and tnEndvallan give a single value or
		/// a range. tcMainstring is appended raw after other conditions, so it must be empty or a
		/// valid continuation of the WHERE part. Every test uses Math.Abs, so a negative
		/// tnAngleselection behaves like its positive value. Returns null for a 32-bit process on a
		/// 64-bit OS, for a gcConn that is not open, or when any later step throws.
		/// </summary>
		public DataTable getBillsummaryInformation(int tnEntireexchange, string tcExchangecode, int tnEntirebooktype, string tcBooktypecode, int tnStartvallan, int tnEndvallan, int tnAngleselection, int tnDatasessionid, string tcBackend, string tcDbfalias, string tcMainstring, Velmera.branomex Velmera)
		{
			// Starts empty so the catch block can pass it to the error log even when failure comes
			// before any query text is built. A selection value that matches no case also leaves
			// it empty.
			string lcSqlstr = string.Empty;
			string lcCondstr1, lcCondstr2, lcCondstr3;
			DataTable loBillsummary;
			string lchoofilter;

			int k;
			// Stays null unless Fill completes, so every failure path returns null.
			DataTable loReturnTable = default(DataTable);
			try {
				//Verify machine configuration - a 32 bit process on a 64 bit operating system is not supported
				if (System.Environment.Is64BitOperatingSystem) {
					// Only a 32-bit process on a 64-bit OS is rejected. A 32-bit OS passes this
					// check. This path closes gcConn before returning, unlike the not-open check
					// below.
					if (System.Environment.Is64BitProcess == false) {
						Velmera.gcErrormessage = ResourceStringTable.ReadString(205);
						if (Velmera.gcConn.State == ConnectionState.Open) {
							Velmera.gcConn.Close();
						}
						return null;
					}
				}

                // Nothing here opens the connection, so the caller must open gcConn first. This
                // early return does not touch the connection.
                if (Velmera.gcConn.State != ConnectionState.Open)
                {
					Velmera.gcErrormessage = ResourceStringTable.ReadString(1);
					return null;
				}

				// All three condition strings start empty. Only the selections that concatenate
				// them (4, 5, 6 and 7) are affected by what is assigned below.
				lcCondstr1 = string.Empty;
				lcCondstr2 = string.Empty;
				lcCondstr3 = string.Empty;

				// The adapter fills this table directly. On success it becomes the return value.
				loBillsummary = new DataTable();
				// Stays empty unless the branch tests below succeed. Every query appends it, so an
				// empty value adds no condition.
				lchoofilter = "";

				//condition looks for selection of sub branch ho
				if (Velmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326)) {
					if (Velmera.gcBranchid != ResourceStringTable.ReadString(329)) {
						// Selections 1, 4, 6, 7 and 9 use fragment keys 1441097 and 286661. Every
						// other selection uses 1441134 and 1441169. Both paths share the opener
						// 340, the separator 391 and the closer 400.
						if (Math.Abs(tnAngleselection) == 1 || Math.Abs(tnAngleselection) == 4 || Math.Abs(tnAngleselection) == 9 || Math.Abs(tnAngleselection) == 6 || Math.Abs(tnAngleselection) == 7) {
							// With gnSubho equal to 1, the filter lists every entry of
							// gaSubbranchho up to the first blank one. Otherwise it names only
							// gcBranchcode.
							if (Velmera.gnSubho == 1) {
								lchoofilter = ResourceStringTable.ReadString(340);

								// Worked example with entries {"A","B",""}: k=0 appends A's
								// fragment and then the separator, because "B" is not blank. k=1
								// appends B's fragment, sees the blank third entry, appends the
								// closer and stops.
								for (k = 0; k <= Velmera.gaSubbranchho.Length - 1; k++) {
									lchoofilter += ResourceStringTable.ReadString(1441097) + Velmera.gaSubbranchho[k] + ResourceStringTable.ReadString(386);
									// The bounds test stops the look-ahead from reading past the
									// array. On the last entry nothing is appended after its
									// fragment.
									if (k + 1 <= Velmera.gaSubbranchho.Length - 1) {
										if (Velmera.gaSubbranchho[k + 1].Trim() != string.Empty) {
											lchoofilter += ResourceStringTable.ReadString(391);
										} else {
											lchoofilter += ResourceStringTable.ReadString(400);
											// The break ends the list at the first blank entry, so
											// entries after it are ignored. With {"A","","C"} only
											// A is listed.
											break;
										}
									}
								}
							} else {
								// A single branch is named by gcBranchcode, wrapped between
								// fragment 286661 and the closing fragment 386.
								lchoofilter = ResourceStringTable.ReadString(286661) + Velmera.gcBranchcode + ResourceStringTable.ReadString(386);
							}
						} else {
							// Same list-building loop as above, but with the fragments for the
							// other selections.
							if (Velmera.gnSubho == 1) {
								lchoofilter = ResourceStringTable.ReadString(340);

								for (k = 0; k <= Velmera.gaSubbranchho.Length - 1; k++) {
									lchoofilter += ResourceStringTable.ReadString(1441134) + Velmera.gaSubbranchho[k] + ResourceStringTable.ReadString(386);
									if (k + 1 <= Velmera.gaSubbranchho.Length - 1) {
										if (Velmera.gaSubbranchho[k + 1].Trim() != string.Empty) {
											lchoofilter += ResourceStringTable.ReadString(391);
										} else {
											lchoofilter += ResourceStringTable.ReadString(400);
											break;
										}
									}
								}
							} else {
								// Single-branch form for the other selections, using fragment
								// 1441169 in place of 286661.
								lchoofilter = ResourceStringTable.ReadString(1441169) + Velmera.gcBranchcode + ResourceStringTable.ReadString(386);
							}
						}
					}
				}

				// The exchange condition carries only the :exchangecode placeholder. Its value is
				// bound after the text is built, and only when tnEntireexchange is 0.
				lcCondstr1 = (tnEntireexchange == 0 ? ResourceStringTable.ReadString(1441210) + ":exchangecode" : "");
				// The book-type condition applies when both entire flags are 0, or whenever the
				// selection is 7. For example, flags 1 and 0 with selection 4 give an empty
				// string, while the same flags with selection 7 add :booktypecode.
				lcCondstr2 = ((tnEntireexchange == 0 && tnEntirebooktype == 0) || Math.Abs(tnAngleselection) == 7 ? ResourceStringTable.ReadString(1441257) + ":booktypecode" : "");

				//for cross connect (since uses same connection table exhcode,bookkind  not added).
				if (Math.Abs(tnAngleselection) == 6) {
					// Only selection 6 reaches this override. With either entire flag set to 1,
					// fragment 1441300 replaces the book-type condition, so the text holds no
					// :booktypecode and no value is bound for it.
					if (tnEntireexchange == 1 || tnEntirebooktype == 1) {
						lcCondstr2 = ResourceStringTable.ReadString(1441300);
					}
				}

				lcCondstr3 = "";
				// The value condition is added when the whole exchange is not requested and both
				// values are nonzero, or always for selection 7. Selection 7 with 0 and 0
				// therefore gets the single-value form with 0.
				if ((tnEntireexchange == 0 && tnStartvallan != 0 && tnEndvallan != 0) || Math.Abs(tnAngleselection) == 7) {
					// Equal bounds give the single-value form and different bounds give the range
					// form. For example, 5 and 5 produce one comparison, while 5 and 9 produce a
					// range from 5 to 9. Both numbers are spliced in as integer text.
					if (tnStartvallan == tnEndvallan) {
						lcCondstr3 = ResourceStringTable.ReadString(1441403) + tnStartvallan + ResourceStringTable.ReadString(13298);
					} else {
						lcCondstr3 = ResourceStringTable.ReadString(1441444) + tnStartvallan + ResourceStringTable.ReadString(1441487) + tnEndvallan + ResourceStringTable.ReadString(13298);
					}
				}

				// Only cases 4, 5, 6 and 7 use the three condition strings. The other cases write
				// both placeholders and tnStartvallan directly and ignore tnEndvallan and the
				// entire flags. Values outside 1 to 11 leave lcSqlstr empty.
				switch (Math.Abs(tnAngleselection)) {
					case 1:
					case 9:
						// Cases 1 and 9 share this text. It always contains both placeholders, so
						// both values are always bound, and the branch filter is placed last after
						// tcMainstring.
						lcSqlstr = ResourceStringTable.ReadString(1441530);
						lcSqlstr += ResourceStringTable.ReadString(1441589);
						lcSqlstr += ResourceStringTable.ReadString(1441672);
						lcSqlstr += ResourceStringTable.ReadString(1441745);
						lcSqlstr += ResourceStringTable.ReadString(1441824);
						lcSqlstr += ResourceStringTable.ReadString(1441869) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						lcSqlstr += ResourceStringTable.ReadString(1441932) + ":exchangecode";
						lcSqlstr += ResourceStringTable.ReadString(1441991) + ":booktypecode";
						lcSqlstr += ResourceStringTable.ReadString(1442046) + tnStartvallan + ResourceStringTable.ReadString(13298) + tcMainstring + lchoofilter;
						break;
					//bills with opening balance - group by to sum the opening balance
					case 2:
						// The firm number appears twice, once before the placeholders and again
						// after fragment 1419194, with the branch filter at the very end.
						lcSqlstr = ResourceStringTable.ReadString(1442099);
						lcSqlstr += ResourceStringTable.ReadString(1442170);
						lcSqlstr += ResourceStringTable.ReadString(1442281);
						lcSqlstr += ResourceStringTable.ReadString(1442423);
						lcSqlstr += ResourceStringTable.ReadString(1442615);
						lcSqlstr += ResourceStringTable.ReadString(1442751) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						lcSqlstr += ResourceStringTable.ReadString(1442874) + ":exchangecode" + ResourceStringTable.ReadString(1442919) + ":booktypecode" + ResourceStringTable.ReadString(13298);
						lcSqlstr += ResourceStringTable.ReadString(1442964) + tnStartvallan + ResourceStringTable.ReadString(13298) + tcMainstring;
						lcSqlstr += ResourceStringTable.ReadString(1443003);
						lcSqlstr += ResourceStringTable.ReadString(1419194) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + lchoofilter;
						break;
					case 3:
						// Case 3 reuses the middle fragments of case 2 (1442170, 1442281, 1442615,
						// 1442874, 1442919, 1442964) but uses its own keys for the head, the firm
						// clause and the tail.
						lcSqlstr = ResourceStringTable.ReadString(1443139);
						lcSqlstr += ResourceStringTable.ReadString(1442170);
						lcSqlstr += ResourceStringTable.ReadString(1442281);
						lcSqlstr += ResourceStringTable.ReadString(1443208);
						lcSqlstr += ResourceStringTable.ReadString(1442615);
						lcSqlstr += ResourceStringTable.ReadString(1443402) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						lcSqlstr += ResourceStringTable.ReadString(1442874) + ":exchangecode" + ResourceStringTable.ReadString(1442919) + ":booktypecode" + ResourceStringTable.ReadString(13298);
						lcSqlstr += ResourceStringTable.ReadString(1442964) + tnStartvallan + ResourceStringTable.ReadString(13298) + tcMainstring;
						lcSqlstr += ResourceStringTable.ReadString(1443527);
						lcSqlstr += ResourceStringTable.ReadString(1419194) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + lchoofilter;
						break;
					case 4:
						// Case 4 is the longest text. The firm number appears once with the branch
						// filter, and gnFinancialyear is spliced in twice further down.
						lcSqlstr = ResourceStringTable.ReadString(1443661);
						lcSqlstr += ResourceStringTable.ReadString(1443734);
						lcSqlstr += ResourceStringTable.ReadString(1443807);
						lcSqlstr += ResourceStringTable.ReadString(757358);
						lcSqlstr += ResourceStringTable.ReadString(757510);
						lcSqlstr += ResourceStringTable.ReadString(1054746);
						lcSqlstr += ResourceStringTable.ReadString(288523);
						lcSqlstr += ResourceStringTable.ReadString(288424);
						lcSqlstr += ResourceStringTable.ReadString(288606);
						lcSqlstr += ResourceStringTable.ReadString(1443872);
						lcSqlstr += ResourceStringTable.ReadString(291282);
						lcSqlstr += ResourceStringTable.ReadString(1443949);
						lcSqlstr += ResourceStringTable.ReadString(1444030);
						lcSqlstr += ResourceStringTable.ReadString(1444097);
						lcSqlstr += ResourceStringTable.ReadString(1444180);
						lcSqlstr += ResourceStringTable.ReadString(168882);
						lcSqlstr += ResourceStringTable.ReadString(1444257);
						lcSqlstr += ResourceStringTable.ReadString(1444344);
						lcSqlstr += ResourceStringTable.ReadString(1444433);
						lcSqlstr += ResourceStringTable.ReadString(1444508);
						lcSqlstr += ResourceStringTable.ReadString(1444583);
						lcSqlstr += ResourceStringTable.ReadString(1444672);
						lcSqlstr += ResourceStringTable.ReadString(1444793);
						lcSqlstr += ResourceStringTable.ReadString(1441869) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + lchoofilter;
						// lcCondstr1 comes before lcCondstr2, so :exchangecode always precedes
						// :booktypecode in the text. That is the same order in which the
						// parameters are added below.
						lcSqlstr += lcCondstr1 + lcCondstr2 + lcCondstr3 + tcMainstring + ResourceStringTable.ReadString(1444969);
						lcSqlstr += ResourceStringTable.ReadString(1444974);
						lcSqlstr += ResourceStringTable.ReadString(1445073);
						lcSqlstr += ResourceStringTable.ReadString(1445156);
						lcSqlstr += ResourceStringTable.ReadString(1445245);
						lcSqlstr += ResourceStringTable.ReadString(1445342);
						lcSqlstr += ResourceStringTable.ReadString(752879) + Velmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
						lcSqlstr += ResourceStringTable.ReadString(1445423);
						lcSqlstr += ResourceStringTable.ReadString(1445538);
						lcSqlstr += ResourceStringTable.ReadString(1445659);
						lcSqlstr += ResourceStringTable.ReadString(1445756);
						lcSqlstr += ResourceStringTable.ReadString(1445845);
						lcSqlstr += ResourceStringTable.ReadString(1445932);
						lcSqlstr += ResourceStringTable.ReadString(1446013) + Velmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
						lcSqlstr += ResourceStringTable.ReadString(1446080);
						lcSqlstr += ResourceStringTable.ReadString(1446105);
						lcSqlstr += ResourceStringTable.ReadString(1446158);
						lcSqlstr += ResourceStringTable.ReadString(1446213);
						lcSqlstr += ResourceStringTable.ReadString(1446268);
						break;
					case 5:
						// Case 5 places the condition strings after the branch filter, then
						// repeats the firm number inside the closing fragment pair 1447184 and
						// 1447235.
						lcSqlstr = ResourceStringTable.ReadString(1446317);
						lcSqlstr += ResourceStringTable.ReadString(1446444);
						lcSqlstr += ResourceStringTable.ReadString(1446557);
						lcSqlstr += ResourceStringTable.ReadString(1446737);
						lcSqlstr += ResourceStringTable.ReadString(1446883);
						lcSqlstr += ResourceStringTable.ReadString(1447057) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + lchoofilter;
						lcSqlstr += lcCondstr1 + lcCondstr2 + lcCondstr3 + tcMainstring + ResourceStringTable.ReadString(1444969);
						lcSqlstr += ResourceStringTable.ReadString(1447184) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(1447235);
						break;
					case 6:
					case 7:
						// Cases 6 and 7 share one text. They differ only through the condition
						// strings prepared earlier: the book-type override for 6, and the forced
						// book-type and value conditions for 7.
						lcSqlstr = ResourceStringTable.ReadString(1447383);
						lcSqlstr += ResourceStringTable.ReadString(1447460);
						lcSqlstr += ResourceStringTable.ReadString(1447690);
						lcSqlstr += ResourceStringTable.ReadString(1447882);
						lcSqlstr += ResourceStringTable.ReadString(1448048);
						lcSqlstr += ResourceStringTable.ReadString(1448204);
						lcSqlstr += ResourceStringTable.ReadString(1448356) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + lchoofilter;
						lcSqlstr += lcCondstr1 + lcCondstr2 + lcCondstr3 + tcMainstring + ResourceStringTable.ReadString(1444969);
						lcSqlstr += ResourceStringTable.ReadString(1448409) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(1447235);
						break;
					case 8:
						// Case 8 follows the layout of case 2, but the first firm clause ends with
						// 386, and :booktypecode is not followed by 13298.
						lcSqlstr = ResourceStringTable.ReadString(1448458);
						lcSqlstr += ResourceStringTable.ReadString(1448531);
						lcSqlstr += ResourceStringTable.ReadString(1448640);
						lcSqlstr += ResourceStringTable.ReadString(1448780);
						lcSqlstr += ResourceStringTable.ReadString(1448853);
						lcSqlstr += ResourceStringTable.ReadString(1448972);
						lcSqlstr += ResourceStringTable.ReadString(1442751) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386);
						lcSqlstr += ResourceStringTable.ReadString(1442874) + ":exchangecode" + ResourceStringTable.ReadString(1442919) + ":booktypecode";
						lcSqlstr += ResourceStringTable.ReadString(1442964) + tnStartvallan + ResourceStringTable.ReadString(13298) + tcMainstring;
						lcSqlstr += ResourceStringTable.ReadString(1449106);
						lcSqlstr += ResourceStringTable.ReadString(1419194) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + lchoofilter;
						break;
					case 10:
						// Case 10 starts like case 3 but uses 1449246 for the first firm clause
						// and has no separate tail line before the closing firm fragment 1449369.
						lcSqlstr = ResourceStringTable.ReadString(1443139);
						lcSqlstr += ResourceStringTable.ReadString(1442170);
						lcSqlstr += ResourceStringTable.ReadString(1442281);
						lcSqlstr += ResourceStringTable.ReadString(1443208);
						lcSqlstr += ResourceStringTable.ReadString(1442615);
						lcSqlstr += ResourceStringTable.ReadString(1449246) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						lcSqlstr += ResourceStringTable.ReadString(1442874) + ":exchangecode" + ResourceStringTable.ReadString(1442919) + ":booktypecode" + ResourceStringTable.ReadString(13298);
						lcSqlstr += ResourceStringTable.ReadString(1442964) + tnStartvallan + ResourceStringTable.ReadString(13298) + tcMainstring;
						lcSqlstr += ResourceStringTable.ReadString(1449369) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + lchoofilter;
						break;
					case 11:
						// Case 11 matches case 2 except for its own head key 1449482 and tail key
						// 1449557.
						lcSqlstr = ResourceStringTable.ReadString(1449482);
						lcSqlstr += ResourceStringTable.ReadString(1442170);
						lcSqlstr += ResourceStringTable.ReadString(1442281);
						lcSqlstr += ResourceStringTable.ReadString(1442423);
						lcSqlstr += ResourceStringTable.ReadString(1442615);
						lcSqlstr += ResourceStringTable.ReadString(1442751) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						lcSqlstr += ResourceStringTable.ReadString(1442874) + ":exchangecode" + ResourceStringTable.ReadString(1442919) + ":booktypecode" + ResourceStringTable.ReadString(13298);
						lcSqlstr += ResourceStringTable.ReadString(1442964) + tnStartvallan + ResourceStringTable.ReadString(13298) + tcMainstring;
						lcSqlstr += ResourceStringTable.ReadString(1449557);
						lcSqlstr += ResourceStringTable.ReadString(1419194) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + lchoofilter;
						break;
				}

				//execute the select query & hold the results into a datatable.
				Velmera.moDataadapter = new OracleDataAdapter(lcSqlstr, Velmera.gcConn);
				// Each parameter is added only when its placeholder is in the final text, so the
				// parameter count always matches the placeholders. ODP.NET binds by position
				// unless BindByName is set. Adding exchange before book type follows the order in
				// which the placeholders appear in every case.
				if (lcSqlstr.Contains(":exchangecode")) Velmera.moDataadapter.SelectCommand.Parameters.Add(":exchangecode", tcExchangecode);
				if (lcSqlstr.Contains(":booktypecode")) Velmera.moDataadapter.SelectCommand.Parameters.Add(":booktypecode", tcBooktypecode);

				// Fill opens no connection of its own here, because gcConn was confirmed open
				// above. Any database error thrown here is handled by the catch.
				Velmera.moDataadapter.Fill(loBillsummary);

				// The success path leaves gcConn open, while the error path below closes it.
				Velmera.gcErrormessage = ResourceStringTable.ReadString(16686) + loBillsummary.Rows.Count.ToString();

				loReturnTable = loBillsummary;
			} catch (Exception exc) {
				// Stays 0 when no line number can be read from the stack trace.
				int lnLinenumber = 0;
				// The pattern from key 16693 must match, and its first match must not start at
				// index 0, before the number is read.
				if (Regex.IsMatch(exc.StackTrace, ResourceStringTable.ReadString(16693)))
				{
					if (Regex.Match(exc.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0) {
						// Conversion.Val reads leading numeric text and stops at the first
						// character that is not part of a number. It returns 0 when there is none,
						// so "42) at" gives 42, and Convert.ToInt32 turns that double into an int.
						lnLinenumber = Convert.ToInt32(Conversion.Val(exc.StackTrace.Substring(exc.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6)));
					}
				}
				// Combines the exception message, the current method name from reflection and the
				// parsed line number into the text the caller reads from gcErrormessage.
				Velmera.gcErrormessage = ResourceStringTable.ReadString(16717) + exc.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(16783) + lnLinenumber;
				// The connection is closed before logging, so a later call must reopen gcConn.
				if (Velmera.gcConn.State == ConnectionState.Open) {
					Velmera.gcConn.Close();
				}
				//LogException in a textfile
				Velmera.WriteToErrorLog(ResourceStringTable.ReadString(1449628), exc.StackTrace, Velmera.gcErrormessage, Velmera.gcFirmnumber, Velmera.gcUserid + Velmera.gcLoginipaddress, lcSqlstr);
				loReturnTable = null;
			}
			// Holds either the filled table or null set in the catch.
			return loReturnTable;
		}
		#endregion
	}
}
