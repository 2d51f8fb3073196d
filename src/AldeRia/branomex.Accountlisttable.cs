/*
 * Runs one Oracle query picked by the absolute value of tnAngleselection and returns its rows as a
 * DataTable, or null when it fails. The Velmera argument supplies the connection, firm number,
 * financial year and branch settings, and it receives status or error text in gcErrormessage. A
 * first switch builds a branch fragment, qbranch, from those settings. A second switch on the same
 * selector joins resource strings, the firm number, tcMainstring, tcSubstring and qbranch into the
 * query text. The connection must already be open, and the later failure paths close it.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Oracle.DataAccess.Client;
using Brokerage;

namespace AldeRia
{
	public partial class branomex
	{
		/// <summary>
		/// Returns a filled table on success and null otherwise, so callers test for null and read
		/// Velmera.gcErrormessage for the reason; on success that field holds a row-count text
		/// instead. The parameter named Velmera is an instance of the Velmera.branomex type, and
		/// the connection, settings, adapter and message all pass through it.
		/// </summary>
		public DataTable getAccountlisttable(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcOrdercriteria, string tcMainstring, string tcSubstring, Velmera.branomex Velmera)
		{
			// Created before the try so the success path can return it; every failure path drops
			// it and returns null instead.
			DataTable Accountlisttable = new DataTable();
			// Declared outside the try so the catch block can log whatever text was assembled. It
			// stays empty until the second switch starts appending, so a failure while qbranch is
			// being built logs an empty query.
			string query = string.Empty;

			try
			{
				// The caller must open gcConn first. This exit sets the resource-1 message and
				// returns null without touching the connection, unlike the two later failure
				// paths, which close it.
				if (Velmera.gcConn.State != ConnectionState.Open)
				{
					Velmera.gcErrormessage = ResourceStringTable.ReadString(1);
					return null;
				}
				// Rejects a 32-bit process on a 64-bit operating system before any query text is
				// built. The connection is closed here, so a caller that retries must reopen it to
				// pass the open-state check above.
				if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
				{
					Velmera.gcErrormessage = ResourceStringTable.ReadString(205);
					if (Velmera.gcConn.State == ConnectionState.Open)
					{
						Velmera.gcConn.Close();
					}
					return null;
				}

				// qbranch defaults to empty, so when the branch test below does not pass, the
				// concatenations in the second switch add nothing for it.
				string qbranch;
				qbranch = "";

				// The fragment is built only when the first character of gcBranchid equals
				// resource 326 and the whole id differs from resource 329. An empty gcBranchid
				// makes Substring(0, 1) throw; the catch block then handles it and the method
				// returns null.
				if (Velmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
				{
					if (Velmera.gcBranchid != ResourceStringTable.ReadString(329))
					{
						// With gnSubho equal to 1, the fragment lists gaSubbranchho entries in
						// order until one is followed by a blank entry. Any other value takes the
						// else path, which uses the single gcBranchcode value.
						if (Velmera.gnSubho == 1)
						{
							int hoIndex = 0;
							// Resource 403 opens the list. Each entry is added as prefix, value
							// and resource 386, with resource 391 between entries and resource 400
							// added when a blank entry stops the loop.
							qbranch = ResourceStringTable.ReadString(403);
							// Example with gaSubbranchho = {"A", "B", ""}: index 0 adds prefix, A
							// and 386, then 391 because "B" is not blank. Index 1 adds prefix, B
							// and 386, sees the blank next entry, adds 400 and breaks. The blank
							// entry and anything after it are never read. A null array throws here
							// and is handled by the catch block.
							for (hoIndex = 0; hoIndex <= Velmera.gaSubbranchho.Length - 1; hoIndex++)
							{
								// The prefix is chosen from the same selector as the main query
								// switch, so moving a value between groups here changes the text
								// spliced into that value's query below. Math.Abs makes a negative
								// selector act like its positive value; int.MinValue makes
								// Math.Abs throw OverflowException, which the catch block handles.
								switch (Math.Abs(tnAngleselection))
								{
									case 1:
									case 3:
									case 27:
										qbranch = qbranch + ResourceStringTable.ReadString(332775) + Velmera.gaSubbranchho[hoIndex] + ResourceStringTable.ReadString(386);
										break;
									// Values 5, 6, 7 and 47 are exactly the cases whose main query
									// text includes gnFinancialyear, and here they share prefix
									// resource 92134.
									case 5:
									case 6:
									case 7:
									case 47:
										qbranch = qbranch + ResourceStringTable.ReadString(92134) + Velmera.gaSubbranchho[hoIndex] + ResourceStringTable.ReadString(386);
										break;
									// Selector 17 has its own case but uses the same prefix,
									// resource 92134, as the 5, 6, 7 and 47 group, so its
									// head-office fragment matches theirs.
									case 17:
										qbranch = qbranch + ResourceStringTable.ReadString(92134) + Velmera.gaSubbranchho[hoIndex] + ResourceStringTable.ReadString(386);
										break;
									// Every selector not listed above takes the resource-332806
									// prefix, including 0 and values above 59.
									default:
										qbranch = qbranch + ResourceStringTable.ReadString(332806) + Velmera.gaSubbranchho[hoIndex] + ResourceStringTable.ReadString(386);
										break;
								}
								// This look-ahead runs only when a next element exists, so nothing
								// is appended after the last array element.
								if (hoIndex + 1 <= Velmera.gaSubbranchho.Length - 1)
								{
									// Because of Trim, an entry made only of spaces counts as
									// blank and ends the list just as an empty string does.
									if (Velmera.gaSubbranchho[hoIndex + 1].Trim() == string.Empty)
									{
										qbranch += ResourceStringTable.ReadString(400);
										break;
									}
									// Resource 391 is added only when the next entry is non-blank,
									// so a separator always has another entry after it.
									qbranch += ResourceStringTable.ReadString(391);
								}
							}
							// The client list is nested inside the gnSubho == 1 branch, so
							// gnClientfilter has no effect when the single-branch else path runs.
							if (Velmera.gnClientfilter == 1)
							{
								int clientIndex = 0;
								// Resource 403 is appended again to open the client list directly
								// after the head-office list. The same scheme follows: 386 after
								// each value, 391 between entries and 400 when a blank next entry
								// stops the loop.
								qbranch += ResourceStringTable.ReadString(403);
								for (clientIndex = 0; clientIndex <= Velmera.gaSubbranchclient.Length - 1; clientIndex++)
								{
									// Unlike the head-office loop, this switch has no case 17, so
									// selector 17 falls to the default prefix, resource 1397629,
									// for client entries.
									switch (Math.Abs(tnAngleselection))
									{
										case 1:
										case 3:
										case 27:
											qbranch = qbranch + ResourceStringTable.ReadString(1397557) + Velmera.gaSubbranchclient[clientIndex] + ResourceStringTable.ReadString(386);
											break;
										case 5:
										case 6:
										case 7:
										case 47:
											qbranch = qbranch + ResourceStringTable.ReadString(1397592) + Velmera.gaSubbranchclient[clientIndex] + ResourceStringTable.ReadString(386);
											break;
										// Every selector outside the two listed groups, including
										// 17, 0 and values above 59, uses this prefix for client
										// entries.
										default:
											qbranch = qbranch + ResourceStringTable.ReadString(1397629) + Velmera.gaSubbranchclient[clientIndex] + ResourceStringTable.ReadString(386);
											break;
									}
									// This uses the same look-ahead as the first loop: the entry
									// after the current one decides whether a separator follows or
									// the list is closed and iteration stops.
									if (clientIndex + 1 <= Velmera.gaSubbranchclient.Length - 1)
									{
										if (Velmera.gaSubbranchclient[clientIndex + 1].Trim() == string.Empty)
										{
											qbranch += ResourceStringTable.ReadString(400);
											break;
										}
										qbranch += ResourceStringTable.ReadString(391);
									}
								}
							}
						}
						else
						{
							// Single-branch path: qbranch is assigned, not appended to, so it ends
							// up as one fragment built around gcBranchcode.
							switch (Math.Abs(tnAngleselection))
							{
								case 1:
								case 3:
								case 27:
									// Both the 1, 3 and 27 group and the default case close with
									// resource 737813. Selector 17 has no case here, so it takes
									// the default.
									qbranch = ResourceStringTable.ReadString(332894) + Velmera.gcBranchcode + ResourceStringTable.ReadString(737813);
									break;
								case 5:
								case 6:
								case 7:
								case 47:
									// For the 5, 6, 7 and 47 group, the closing piece is resource
									// 386, the same piece used after each value in the list loops.
									qbranch = ResourceStringTable.ReadString(92167) + Velmera.gcBranchcode + ResourceStringTable.ReadString(386);
									break;
								default:
									qbranch = ResourceStringTable.ReadString(332933) + Velmera.gcBranchcode + ResourceStringTable.ReadString(737813);
									break;
							}
						}
					}
				}
				// Each case from 1 to 59 appends its own sequence of resource strings. There is no
				// default, so a selector of 0 or above 59 leaves query empty, and that empty text
				// reaches the adapter. Cases differ in where qbranch, tcMainstring and tcSubstring
				// go and in whether gcFirmnumber appears once or twice, so an edit must follow
				// that case's own order.
				switch (Math.Abs(tnAngleselection))
				{
					// Case 1 inserts gcFirmnumber twice and ends with resource 17334 after
					// qbranch. Case 58 keeps the same first nine pieces and the same tail, but
					// replaces the last two of its eleven opening pieces. Case 32 also ends with
					// 17334.
					case 1:
						query += ResourceStringTable.ReadString(1397668);
						query += ResourceStringTable.ReadString(1397747);
						query += ResourceStringTable.ReadString(1397929);
						query += ResourceStringTable.ReadString(1398123);
						query += ResourceStringTable.ReadString(1398321);
						query += ResourceStringTable.ReadString(1398527);
						query += ResourceStringTable.ReadString(1398833);
						query += ResourceStringTable.ReadString(1399031);
						query += ResourceStringTable.ReadString(1399257);
						query += ResourceStringTable.ReadString(1399463);
						query += ResourceStringTable.ReadString(1399645);
						query = query + ResourceStringTable.ReadString(1399813) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(1399856);
						// tcMainstring and tcSubstring are inserted as passed, between the
						// firm-number piece and qbranch, so callers must supply fragments that fit
						// this position.
						query = query + ResourceStringTable.ReadString(1399945) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + qbranch + ResourceStringTable.ReadString(17334);
						break;
					// Cases 2, 18, 19 and 39 open with resource 1399982 and share the same
					// two-part firm-number tail: 1399813 and 1401379 around the first insertion,
					// then 1401462 and 386 around the second. They differ only in their middle
					// pieces.
					case 2:
						query += ResourceStringTable.ReadString(1399982);
						query += ResourceStringTable.ReadString(1397747);
						query += ResourceStringTable.ReadString(1397929);
						query += ResourceStringTable.ReadString(1400079);
						query += ResourceStringTable.ReadString(1398321);
						query += ResourceStringTable.ReadString(1400277);
						query += ResourceStringTable.ReadString(1398833);
						query += ResourceStringTable.ReadString(1400519);
						query += ResourceStringTable.ReadString(1400729);
						query += ResourceStringTable.ReadString(1400931);
						query += ResourceStringTable.ReadString(1401133);
						query = query + ResourceStringTable.ReadString(1399813) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(1401379);
						query = query + ResourceStringTable.ReadString(1401462) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + qbranch;
						break;
					// Cases 3 and 4 share their first five pieces and differ from the sixth on.
					// Their tails also differ: 1402369 and 1402494 here, against 1402813 and
					// 1402947 in case 4.
					case 3:
						query += ResourceStringTable.ReadString(1399982);
						query += ResourceStringTable.ReadString(1401511);
						query += ResourceStringTable.ReadString(1401685);
						query += ResourceStringTable.ReadString(1401847);
						query += ResourceStringTable.ReadString(1402037);
						query += ResourceStringTable.ReadString(1402171);
						query = query + ResourceStringTable.ReadString(1402369) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + ResourceStringTable.ReadString(1402494) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + qbranch;
						break;
					case 4:
						query += ResourceStringTable.ReadString(1399982);
						query += ResourceStringTable.ReadString(1401511);
						query += ResourceStringTable.ReadString(1401685);
						query += ResourceStringTable.ReadString(1401847);
						query += ResourceStringTable.ReadString(1402037);
						query += ResourceStringTable.ReadString(1402613);
						query = query + ResourceStringTable.ReadString(1402813) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + ResourceStringTable.ReadString(1402947) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + qbranch;
						break;
					// Cases 5, 6 and 47 turn gnFinancialyear into text with Conversions.ToString
					// and place it between resources 369114 and 13298, after the second
					// firm-number insertion. Cases 5 and 6 then put qbranch before the caller
					// text, while case 47 puts it after.
					case 5:
						query += ResourceStringTable.ReadString(1403074);
						query += ResourceStringTable.ReadString(1403224);
						query = query + ResourceStringTable.ReadString(1403404) + Velmera.gcFirmnumber;
						query = query + ResourceStringTable.ReadString(1403534) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + ResourceStringTable.ReadString(369114) + Conversions.ToString(Velmera.gnFinancialyear) + ResourceStringTable.ReadString(13298);
						query = query + ResourceStringTable.ReadString(1403585) + qbranch + tcMainstring + tcSubstring;
						break;
					case 6:
						query += ResourceStringTable.ReadString(1403074);
						query += ResourceStringTable.ReadString(1397747);
						query += ResourceStringTable.ReadString(1403662);
						query = query + ResourceStringTable.ReadString(1403404) + Velmera.gcFirmnumber;
						query = query + ResourceStringTable.ReadString(1403534) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + ResourceStringTable.ReadString(369114) + Conversions.ToString(Velmera.gnFinancialyear) + ResourceStringTable.ReadString(13298);
						query = query + ResourceStringTable.ReadString(1403585) + qbranch + tcMainstring + tcSubstring;
						break;
					// Case 7 places qbranch before the financial-year pieces rather than after
					// them, and appends the caller text last.
					case 7:
						query += ResourceStringTable.ReadString(1397668);
						query += ResourceStringTable.ReadString(1403850);
						query += ResourceStringTable.ReadString(1404012);
						query = query + ResourceStringTable.ReadString(1403404) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(427126);
						query = query + ResourceStringTable.ReadString(1404101) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(1404140) + qbranch + ResourceStringTable.ReadString(369114) + Conversions.ToString(Velmera.gnFinancialyear) + ResourceStringTable.ReadString(13298);
						query = query + tcMainstring + tcSubstring;
						break;
					case 8:
						query += ResourceStringTable.ReadString(1397668);
						query += ResourceStringTable.ReadString(1404221);
						query += ResourceStringTable.ReadString(1404439);
						query = query + ResourceStringTable.ReadString(1404703) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + qbranch + tcMainstring + tcSubstring;
						break;
					case 9:
						query += ResourceStringTable.ReadString(1397668);
						query += ResourceStringTable.ReadString(1404804);
						query = query + ResourceStringTable.ReadString(1404703) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + qbranch + tcMainstring + tcSubstring;
						break;
					case 10:
						query += ResourceStringTable.ReadString(1404919);
						query += ResourceStringTable.ReadString(1405051);
						query = query + ResourceStringTable.ReadString(1404703) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + qbranch + tcMainstring + tcSubstring;
						break;
					// Cases 11 and 57 put resource 13298 straight after the 386 that closes the
					// firm-number piece, ahead of qbranch and the caller text.
					case 11:
						query += ResourceStringTable.ReadString(1405189);
						query += ResourceStringTable.ReadString(1405319);
						query = query + ResourceStringTable.ReadString(1404703) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + ResourceStringTable.ReadString(13298) + qbranch + tcMainstring + tcSubstring;
						break;
					// Cases 12 and 44 never append qbranch, so the branch settings do not change
					// their query text even though the fragment was built.
					case 12:
						query += ResourceStringTable.ReadString(1397668);
						query += ResourceStringTable.ReadString(1397747);
						query += ResourceStringTable.ReadString(1397929);
						query += ResourceStringTable.ReadString(1405475);
						query += ResourceStringTable.ReadString(1398321);
						query += ResourceStringTable.ReadString(1405621);
						query += ResourceStringTable.ReadString(1398833);
						query += ResourceStringTable.ReadString(1405795);
						query += ResourceStringTable.ReadString(1405953);
						query += ResourceStringTable.ReadString(1406107);
						query += ResourceStringTable.ReadString(1406293);
						query += ResourceStringTable.ReadString(1406511);
						query = query + ResourceStringTable.ReadString(1404703) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + ResourceStringTable.ReadString(13298) + tcMainstring + tcSubstring;
						break;
					// Cases 13 and 14 share the middle firm-number piece (1406730 and 287657) and
					// differ in their opening and closing resource strings.
					case 13:
						query += ResourceStringTable.ReadString(1406653);
						query = query + ResourceStringTable.ReadString(1406730) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + ResourceStringTable.ReadString(1406833) + tcMainstring + tcSubstring + qbranch;
						break;
					case 14:
						query += ResourceStringTable.ReadString(1406884);
						query = query + ResourceStringTable.ReadString(1406730) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + ResourceStringTable.ReadString(1407030) + tcMainstring + tcSubstring + qbranch;
						break;
					case 15:
						query += ResourceStringTable.ReadString(1407162);
						query += ResourceStringTable.ReadString(1407239);
						query = query + ResourceStringTable.ReadString(1404703) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386);
						query = query + ResourceStringTable.ReadString(1407356) + tcMainstring + tcSubstring + qbranch;
						break;
					case 16:
						query += ResourceStringTable.ReadString(1404919);
						query += ResourceStringTable.ReadString(1407405);
						query += ResourceStringTable.ReadString(1407587);
						query += ResourceStringTable.ReadString(1407817);
						query += ResourceStringTable.ReadString(1408055);
						query = query + ResourceStringTable.ReadString(1404703) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + qbranch + tcMainstring + tcSubstring;
						break;
					// Case 17 appends thirteen opening pieces, one firm-number insertion and three
					// more fixed pieces, then qbranch and the caller text.
					case 17:
						query += ResourceStringTable.ReadString(1407162);
						query += ResourceStringTable.ReadString(1408158);
						query += ResourceStringTable.ReadString(1408229);
						query += ResourceStringTable.ReadString(1408306);
						query += ResourceStringTable.ReadString(1408375);
						query += ResourceStringTable.ReadString(1408452);
						query += ResourceStringTable.ReadString(1408547);
						query += ResourceStringTable.ReadString(1408644);
						query += ResourceStringTable.ReadString(1408763);
						query += ResourceStringTable.ReadString(1408909);
						query += ResourceStringTable.ReadString(1408980);
						query += ResourceStringTable.ReadString(1409061);
						query += ResourceStringTable.ReadString(1409150);
						query = query + ResourceStringTable.ReadString(1409227) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386);
						query += ResourceStringTable.ReadString(1409294);
						query += ResourceStringTable.ReadString(1409395);
						query += ResourceStringTable.ReadString(1409488);
						query = query + qbranch + tcMainstring + tcSubstring;
						break;
					case 18:
						query += ResourceStringTable.ReadString(1399982);
						query += ResourceStringTable.ReadString(1409605);
						query = query + ResourceStringTable.ReadString(1399813) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(1401379);
						query = query + ResourceStringTable.ReadString(1401462) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + qbranch;
						break;
					case 19:
						query += ResourceStringTable.ReadString(1399982);
						query += ResourceStringTable.ReadString(1409751);
						query += ResourceStringTable.ReadString(1409973);
						query = query + ResourceStringTable.ReadString(1399813) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(1401379);
						query = query + ResourceStringTable.ReadString(1401462) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + qbranch;
						break;
					case 20:
						query += ResourceStringTable.ReadString(1399982);
						query += ResourceStringTable.ReadString(1409751);
						query += ResourceStringTable.ReadString(1410127);
						query = query + ResourceStringTable.ReadString(1399813) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + qbranch;
						break;
					case 21:
						query += ResourceStringTable.ReadString(1399982);
						query += ResourceStringTable.ReadString(1410248);
						query = query + ResourceStringTable.ReadString(1410371) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + ResourceStringTable.ReadString(1402494) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + qbranch;
						break;
					case 22:
						query += ResourceStringTable.ReadString(1397668);
						query += ResourceStringTable.ReadString(1403850);
						query += ResourceStringTable.ReadString(1410426);
						query = query + ResourceStringTable.ReadString(1404703) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + ResourceStringTable.ReadString(13298) + tcMainstring + tcSubstring + qbranch;
						break;
					case 23:
						query += ResourceStringTable.ReadString(1410517);
						query = query + ResourceStringTable.ReadString(1402369) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + ResourceStringTable.ReadString(1402494) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + qbranch;
						break;
					case 24:
						query += ResourceStringTable.ReadString(1410517);
						query = query + ResourceStringTable.ReadString(1402813) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + ResourceStringTable.ReadString(1402947) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + qbranch;
						break;
					case 25:
						query += ResourceStringTable.ReadString(1399982);
						query += ResourceStringTable.ReadString(1410665);
						query += ResourceStringTable.ReadString(1410845);
						query += ResourceStringTable.ReadString(1408055);
						query = query + ResourceStringTable.ReadString(1402369) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + ResourceStringTable.ReadString(1402494) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + qbranch;
						break;
					case 26:
						query += ResourceStringTable.ReadString(1411007);
						query += ResourceStringTable.ReadString(1411139);
						query += ResourceStringTable.ReadString(1411349);
						query += ResourceStringTable.ReadString(1411535);
						query = query + ResourceStringTable.ReadString(1404703) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + qbranch + tcMainstring + tcSubstring;
						break;
					// Case 28 reuses the first five pieces of case 27. Cases 40, 41, 50 and 51 use
					// the same pieces two to five, but open with 1411007, as case 26 does.
					case 27:
						query += ResourceStringTable.ReadString(1411719);
						query += ResourceStringTable.ReadString(1411139);
						query += ResourceStringTable.ReadString(1411349);
						query += ResourceStringTable.ReadString(1411869);
						query += ResourceStringTable.ReadString(1412055);
						query += ResourceStringTable.ReadString(1412261);
						query = query + ResourceStringTable.ReadString(1402369) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(396568);
						query = query + ResourceStringTable.ReadString(1399945) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(1412397) + qbranch + tcMainstring + tcSubstring;
						break;
					case 28:
						query += ResourceStringTable.ReadString(1411719);
						query += ResourceStringTable.ReadString(1411139);
						query += ResourceStringTable.ReadString(1411349);
						query += ResourceStringTable.ReadString(1411869);
						query += ResourceStringTable.ReadString(1412055);
						query += ResourceStringTable.ReadString(1412476);
						query += ResourceStringTable.ReadString(1412662);
						query = query + ResourceStringTable.ReadString(1412840) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + ResourceStringTable.ReadString(1401462) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(1401379) + qbranch + tcMainstring + tcSubstring;
						break;
					case 29:
						query += ResourceStringTable.ReadString(1397668);
						query += ResourceStringTable.ReadString(1413046);
						query += ResourceStringTable.ReadString(1413236);
						query += ResourceStringTable.ReadString(1413434);
						query = query + ResourceStringTable.ReadString(1404703) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + qbranch;
						break;
					case 30:
						query += ResourceStringTable.ReadString(1399982);
						query += ResourceStringTable.ReadString(1413570);
						query += ResourceStringTable.ReadString(1413708);
						query += ResourceStringTable.ReadString(1413846);
						query = query + ResourceStringTable.ReadString(1402813) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + ResourceStringTable.ReadString(1401462) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(1401379) + qbranch + tcMainstring + tcSubstring;
						break;
					case 31:
						query += ResourceStringTable.ReadString(1399982);
						query += ResourceStringTable.ReadString(1414034);
						query = query + ResourceStringTable.ReadString(1404703) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(427126);
						query = query + ResourceStringTable.ReadString(1414222) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + qbranch + ResourceStringTable.ReadString(1414412);
						break;
					case 32:
						query += ResourceStringTable.ReadString(1399982);
						query += ResourceStringTable.ReadString(1414034);
						query = query + ResourceStringTable.ReadString(1404703) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(427126);
						query += ResourceStringTable.ReadString(1414417);
						query = query + ResourceStringTable.ReadString(1414585) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + qbranch + ResourceStringTable.ReadString(17334);
						break;
					case 33:
						query += ResourceStringTable.ReadString(1403074);
						query += ResourceStringTable.ReadString(1397747);
						query += ResourceStringTable.ReadString(1403662);
						query = query + ResourceStringTable.ReadString(1404703) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386);
						query = query + ResourceStringTable.ReadString(13298) + qbranch + tcMainstring + tcSubstring;
						break;
					case 34:
						query += ResourceStringTable.ReadString(1397668);
						query += ResourceStringTable.ReadString(1414626);
						query += ResourceStringTable.ReadString(1414844);
						query = query + ResourceStringTable.ReadString(1415058) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386);
						query = query + tcMainstring + tcSubstring + qbranch;
						break;
					// Case 35 inserts gcFirmnumber twice in one step, separated by resource
					// 1415544, and puts qbranch before the caller text.
					case 35:
						query += ResourceStringTable.ReadString(1415228);
						query += ResourceStringTable.ReadString(1415378);
						query = query + ResourceStringTable.ReadString(1399813) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(1415544) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(427126);
						query = query + ResourceStringTable.ReadString(1415603) + qbranch + tcMainstring + tcSubstring;
						break;
					case 36:
						query += ResourceStringTable.ReadString(1399982);
						query += ResourceStringTable.ReadString(1415680);
						query = query + ResourceStringTable.ReadString(1402813) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + ResourceStringTable.ReadString(1401462) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(1401379) + qbranch + tcMainstring + tcSubstring;
						break;
					case 37:
						query += ResourceStringTable.ReadString(1397668);
						query += ResourceStringTable.ReadString(1413570);
						query += ResourceStringTable.ReadString(1415783);
						query = query + ResourceStringTable.ReadString(1404703) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + ResourceStringTable.ReadString(13298) + qbranch + tcMainstring + tcSubstring;
						break;
					case 38:
						query += ResourceStringTable.ReadString(1399982);
						query += ResourceStringTable.ReadString(1397747);
						query += ResourceStringTable.ReadString(1415987);
						query += ResourceStringTable.ReadString(1416225);
						query += ResourceStringTable.ReadString(1398833);
						query += ResourceStringTable.ReadString(1399031);
						query += ResourceStringTable.ReadString(1416423);
						query += ResourceStringTable.ReadString(1416633);
						query += ResourceStringTable.ReadString(1416843);
						query += ResourceStringTable.ReadString(1417021);
						query += ResourceStringTable.ReadString(1417183);
						query += ResourceStringTable.ReadString(1417373);
						query = query + ResourceStringTable.ReadString(1402369) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + ResourceStringTable.ReadString(1402494) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + qbranch;
						break;
					case 39:
						query += ResourceStringTable.ReadString(1399982);
						query += ResourceStringTable.ReadString(1397747);
						query += ResourceStringTable.ReadString(1417521);
						query += ResourceStringTable.ReadString(1417679);
						query += ResourceStringTable.ReadString(1398833);
						query += ResourceStringTable.ReadString(1399031);
						query += ResourceStringTable.ReadString(1417901);
						query += ResourceStringTable.ReadString(1416633);
						query += ResourceStringTable.ReadString(1409973);
						query = query + ResourceStringTable.ReadString(1399813) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(1401379);
						query = query + ResourceStringTable.ReadString(1401462) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + qbranch;
						break;
					// Two selector values share each of these bodies, so 40 and 50 produce
					// identical query text, as do 41 and 51.
					case 40:
					case 50:
						query += ResourceStringTable.ReadString(1411007);
						query += ResourceStringTable.ReadString(1411139);
						query += ResourceStringTable.ReadString(1411349);
						query += ResourceStringTable.ReadString(1411869);
						query += ResourceStringTable.ReadString(1412055);
						query += ResourceStringTable.ReadString(1418107);
						query += ResourceStringTable.ReadString(1418349);
						query = query + ResourceStringTable.ReadString(1404703) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + qbranch + tcMainstring + tcSubstring;
						break;
					case 41:
					case 51:
						query += ResourceStringTable.ReadString(1411007);
						query += ResourceStringTable.ReadString(1411139);
						query += ResourceStringTable.ReadString(1411349);
						query += ResourceStringTable.ReadString(1411869);
						query += ResourceStringTable.ReadString(1412055);
						query += ResourceStringTable.ReadString(1412476);
						query += ResourceStringTable.ReadString(1412662);
						query += ResourceStringTable.ReadString(1418424);
						query = query + ResourceStringTable.ReadString(1399813) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + qbranch + tcMainstring + tcSubstring;
						break;
					case 42:
						query += ResourceStringTable.ReadString(1397668);
						query += ResourceStringTable.ReadString(1397747);
						query += ResourceStringTable.ReadString(1415987);
						query += ResourceStringTable.ReadString(1416225);
						query += ResourceStringTable.ReadString(1398833);
						query += ResourceStringTable.ReadString(1399031);
						query += ResourceStringTable.ReadString(1416423);
						query += ResourceStringTable.ReadString(1416633);
						query += ResourceStringTable.ReadString(1416843);
						query += ResourceStringTable.ReadString(1417021);
						query += ResourceStringTable.ReadString(1417183);
						query += ResourceStringTable.ReadString(1418558);
						query = query + ResourceStringTable.ReadString(1404703) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + ResourceStringTable.ReadString(13298) + tcMainstring + tcSubstring + qbranch;
						break;
					case 43:
						query += ResourceStringTable.ReadString(1397668);
						query += ResourceStringTable.ReadString(1397747);
						query += ResourceStringTable.ReadString(1417521);
						query += ResourceStringTable.ReadString(1417679);
						query += ResourceStringTable.ReadString(1398833);
						query += ResourceStringTable.ReadString(1399031);
						query += ResourceStringTable.ReadString(1417901);
						query += ResourceStringTable.ReadString(1416633);
						query += ResourceStringTable.ReadString(1410127);
						query = query + ResourceStringTable.ReadString(1399813) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + qbranch;
						break;
					case 44:
						query += ResourceStringTable.ReadString(1397668);
						query += ResourceStringTable.ReadString(1401511);
						query += ResourceStringTable.ReadString(1401685);
						query += ResourceStringTable.ReadString(1401847);
						query += ResourceStringTable.ReadString(1402037);
						query += ResourceStringTable.ReadString(1402613);
						query = query + ResourceStringTable.ReadString(1404703) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + ResourceStringTable.ReadString(13298) + tcMainstring + tcSubstring;
						break;
					case 45:
						query += ResourceStringTable.ReadString(1418822);
						query = query + ResourceStringTable.ReadString(1402369) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + ResourceStringTable.ReadString(1402494) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + qbranch;
						break;
					case 46:
						query += ResourceStringTable.ReadString(1399982);
						query += ResourceStringTable.ReadString(1419054);
						query = query + ResourceStringTable.ReadString(1402813) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + ResourceStringTable.ReadString(1402947) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + qbranch;
						break;
					case 47:
						query += ResourceStringTable.ReadString(1397668);
						query += ResourceStringTable.ReadString(1413046);
						query += ResourceStringTable.ReadString(1413236);
						query += ResourceStringTable.ReadString(1413434);
						query = query + ResourceStringTable.ReadString(1403404) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + ResourceStringTable.ReadString(1419194) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + ResourceStringTable.ReadString(369114) + Conversions.ToString(Velmera.gnFinancialyear) + ResourceStringTable.ReadString(13298);
						query = query + ResourceStringTable.ReadString(1403585) + tcMainstring + tcSubstring + qbranch;
						break;
					case 48:
						query += ResourceStringTable.ReadString(1397668);
						query += ResourceStringTable.ReadString(1397747);
						query += ResourceStringTable.ReadString(1397929);
						query += ResourceStringTable.ReadString(1400079);
						query += ResourceStringTable.ReadString(1398321);
						query += ResourceStringTable.ReadString(1400277);
						query += ResourceStringTable.ReadString(1398833);
						query += ResourceStringTable.ReadString(1400519);
						query += ResourceStringTable.ReadString(1400729);
						query += ResourceStringTable.ReadString(1419241);
						query = query + ResourceStringTable.ReadString(1399813) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + qbranch;
						break;
					case 49:
						query += ResourceStringTable.ReadString(1419499);
						query += ResourceStringTable.ReadString(1419647);
						query += ResourceStringTable.ReadString(1419881);
						query = query + ResourceStringTable.ReadString(1404703) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + qbranch;
						break;
					// Cases 52, 53 and 54 append the same twelve pieces as case 42 apart from the
					// opening one, 1399982 instead of 1397668. Each has its own firm-number tail.
					// Case 38 matches them except for the twelfth piece.
					case 52:
						query += ResourceStringTable.ReadString(1399982);
						query += ResourceStringTable.ReadString(1397747);
						query += ResourceStringTable.ReadString(1415987);
						query += ResourceStringTable.ReadString(1416225);
						query += ResourceStringTable.ReadString(1398833);
						query += ResourceStringTable.ReadString(1399031);
						query += ResourceStringTable.ReadString(1416423);
						query += ResourceStringTable.ReadString(1416633);
						query += ResourceStringTable.ReadString(1416843);
						query += ResourceStringTable.ReadString(1417021);
						query += ResourceStringTable.ReadString(1417183);
						query += ResourceStringTable.ReadString(1418558);
						query = query + ResourceStringTable.ReadString(1402813) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + ResourceStringTable.ReadString(1401462) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(1401379) + tcMainstring + tcSubstring + qbranch;
						break;
					case 53:
						query += ResourceStringTable.ReadString(1399982);
						query += ResourceStringTable.ReadString(1397747);
						query += ResourceStringTable.ReadString(1415987);
						query += ResourceStringTable.ReadString(1416225);
						query += ResourceStringTable.ReadString(1398833);
						query += ResourceStringTable.ReadString(1399031);
						query += ResourceStringTable.ReadString(1416423);
						query += ResourceStringTable.ReadString(1416633);
						query += ResourceStringTable.ReadString(1416843);
						query += ResourceStringTable.ReadString(1417021);
						query += ResourceStringTable.ReadString(1417183);
						query += ResourceStringTable.ReadString(1418558);
						query = query + ResourceStringTable.ReadString(1420129) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + ResourceStringTable.ReadString(1420263) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(1420312) + tcMainstring + tcSubstring + qbranch;
						break;
					case 54:
						query += ResourceStringTable.ReadString(1399982);
						query += ResourceStringTable.ReadString(1397747);
						query += ResourceStringTable.ReadString(1415987);
						query += ResourceStringTable.ReadString(1416225);
						query += ResourceStringTable.ReadString(1398833);
						query += ResourceStringTable.ReadString(1399031);
						query += ResourceStringTable.ReadString(1416423);
						query += ResourceStringTable.ReadString(1416633);
						query += ResourceStringTable.ReadString(1416843);
						query += ResourceStringTable.ReadString(1417021);
						query += ResourceStringTable.ReadString(1417183);
						query += ResourceStringTable.ReadString(1418558);
						query = query + ResourceStringTable.ReadString(1420395) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386);
						query = query + ResourceStringTable.ReadString(1420529) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(1420578) + tcMainstring + tcSubstring + qbranch;
						break;
					case 55:
						query += ResourceStringTable.ReadString(1397668);
						query += ResourceStringTable.ReadString(1420661);
						query = query + ResourceStringTable.ReadString(1404703) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + ResourceStringTable.ReadString(1407356) + tcMainstring + tcSubstring + qbranch;
						break;
					// Case 56 puts qbranch directly after the firm-number piece, ahead of the
					// caller text.
					case 56:
						query += ResourceStringTable.ReadString(1404919);
						query += ResourceStringTable.ReadString(1407405);
						query = query + ResourceStringTable.ReadString(1420853) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
						query = query + qbranch + tcMainstring + tcSubstring;
						break;
					case 57:
						query += ResourceStringTable.ReadString(1421015);
						query = query + ResourceStringTable.ReadString(1404703) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + ResourceStringTable.ReadString(13298) + tcMainstring + tcSubstring + qbranch;
						break;
					case 58:
						query += ResourceStringTable.ReadString(1397668);
						query += ResourceStringTable.ReadString(1397747);
						query += ResourceStringTable.ReadString(1397929);
						query += ResourceStringTable.ReadString(1398123);
						query += ResourceStringTable.ReadString(1398321);
						query += ResourceStringTable.ReadString(1398527);
						query += ResourceStringTable.ReadString(1398833);
						query += ResourceStringTable.ReadString(1399031);
						query += ResourceStringTable.ReadString(1399257);
						query += ResourceStringTable.ReadString(1421175);
						query += ResourceStringTable.ReadString(1421399);
						query = query + ResourceStringTable.ReadString(1399813) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(1399856);
						query = query + ResourceStringTable.ReadString(1399945) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + qbranch + ResourceStringTable.ReadString(17334);
						break;
					case 59:
						query += ResourceStringTable.ReadString(1421541);
						query = query + ResourceStringTable.ReadString(1404703) + Velmera.gcFirmnumber + ResourceStringTable.ReadString(386);
						query = query + ResourceStringTable.ReadString(1407356) + tcMainstring + tcSubstring + qbranch;
						break;
				}

				// The adapter is stored on the shared Velmera object, replacing any earlier one,
				// so moDataadapter afterwards refers to the adapter for this query.
				Velmera.moDataadapter = new OracleDataAdapter(query, Velmera.gcConn);
				// Fill runs the query on the already-open connection. DbDataAdapter.Fill leaves a
				// connection it found open still open, so a successful call returns with gcConn
				// open. Database errors raised here go to the catch block.
				Velmera.moDataadapter.Fill(Accountlisttable);

				// Even on success, gcErrormessage is overwritten with resource 16686 followed by
				// the row count; for 12 rows the text is that resource followed by "12".
				Velmera.gcErrormessage = ResourceStringTable.ReadString(16686) + Conversions.ToString(Accountlisttable.Rows.Count);
				// An empty result returns a table with zero rows, not null, so null always means
				// one of the failure paths.
				return Accountlisttable;
			}
			catch (Exception ex)
			{
				// linenum stays 0 unless the stack trace yields a number below; it is used only in
				// the message text.
				int linenum = 0;

				// Resource 16693 is used as a regular expression over the stack trace. The next
				// check ignores a match at index 0, so only a match after the first character
				// leads to extraction.
				if (Regex.IsMatch(ex.StackTrace, ResourceStringTable.ReadString(16693)))
				{
					if (Regex.Match(ex.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0)
					{
						// The number is read starting six characters past the first occurrence of
						// resource 16704. Conversion.Val parses the leading numeric part, so text
						// beginning "655 rest" gives 655, and text with no leading digits gives 0.
						// Convert.ToInt32 then rounds the resulting double.
						linenum = Convert.ToInt32(Conversion.Val(ex.StackTrace.Substring(ex.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6)));
					}
				}

				// The message joins resource 16717, the exception message, a newline, resource
				// 16764, the method name from MethodBase.GetCurrentMethod, resource 16783 and
				// linenum. It replaces any text set earlier in the call.
				Velmera.gcErrormessage = ResourceStringTable.ReadString(16717) + ex.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(16783) + linenum;

				// Any exception inside the try closes the shared connection if it is open. The
				// next call then fails the open-state check at the top until the caller reopens
				// gcConn.
				if (Velmera.gcConn.State == ConnectionState.Open)
				{
					Velmera.gcConn.Close();
				}

				// The log entry gets resource 1421616, the raw stack trace, the composed message,
				// the firm number, gcUserid joined directly to gcLoginipaddress, and the query
				// text as far as it was built.
				Velmera.WriteToErrorLog(ResourceStringTable.ReadString(1421616), ex.StackTrace, Velmera.gcErrormessage, Velmera.gcFirmnumber, Velmera.gcUserid + Velmera.gcLoginipaddress, query);

				// Exceptions from the try block are not rethrown; the caller receives null and
				// finds the reason in gcErrormessage.
				return null;
			}
		}
	}
}
