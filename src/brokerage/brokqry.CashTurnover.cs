/*
 * Builds one Oracle query for a report chosen by the numeric selector tnAngleselection, runs it on
 * the shared connection in loVelmera and hands the resulting DataTable to table1. Every SQL piece
 * is read from ResourceStringTable by number. The caller's flags and filter lists are first turned
 * into condition fragments (exchange, book type, settlement, dates, firm, branch, product, zone,
 * region), then a switch on the absolute selector picks column lists, tail clauses and a body and
 * splices those fragments in. When gnSubho is 1 and the date range spans five or more days, a
 * probe query runs first, and its row count sets llSwitch, which changes the prefix several query
 * families choose. The connection must already be open; the outcome is reported only through
 * loVelmera.gcErrormessage, and any exception closes the connection and logs the SQL text built so
 * far.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using Brokerage;

namespace brokerage
{
	public partial class brokqry
	{
		/// <summary>
		/// Nothing comes back as a return value: the fetched rows go to table1 and a status or
		/// error text to loVelmera.gcErrormessage. The tnEntire* flags share one convention: 0
		/// means restrict by the matching tc* list and any other value means take everything, so
		/// tnEntireexchange = 1 drops the exchange condition even when tcExchangecode is filled.
		/// tnIgnorefirmnumber works the other way: nonzero switches from the session's own firm to
		/// the tcFirmFilter list. tnAngleselection may be negative; its absolute value picks the
		/// query family, while several inner tests still compare the signed value.
		/// </summary>
		public void getCashTurnover( int tnEntireexchange, string tcExchangecode, int tnEntirebooktype, string tcBooktypecode, int tnStartsettlement, int tnEndSettlement, DateTime tdStartdate, DateTime tdEnddate, int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid, string tcBackend, string tcMainstring, string tcSubstring, int tnIgnoreexchange, int tnSebiturnover, int tnAdjustrefund, Velmera.branomex loVelmera, string tcFirmFilter, int tnEntireZone, string tcZonefilter, int tnEntireregion, string tcRegionfilter, int tnEntirebranch, string tcBranchfilter, int tnEntireproduct, string tcProductfilter )
		{
			// Declared before the try so the catch block can pass whatever query text had been
			// built, the probe or the main one, to the error log.
			String lcSql = String.Empty;
			// Receives only the probe's rows and is read for nothing but its row count; the main
			// query fills loResult instead.
			DataTable loDatatable;
			DataTable loResult;
			// Becomes true only when the probe query below returns at least one row; the query
			// families further down read it to choose between two prefix strings.
			bool llSwitch;

			// Everything after the declarations runs inside this try, so an exception from string
			// handling or from the database is handled by the catch block below rather than thrown
			// to the caller.
			try 
			{
				// The connection is never opened here. If it isn't open, the error text becomes
				// string 1 and the method returns before touching table1, which keeps whatever it
				// held before. Because the catch block closes this same connection after a
				// failure, later calls also stop here until something opens it again.
				if ( loVelmera.gcConn.State != System.Data.ConnectionState.Open )
				{
					loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
					return;
				}
				loDatatable  = new DataTable();
				// Every fragment starts empty so that a filter the caller switches off adds
				// nothing when the fragments are concatenated into the query text.
				String lcSalescolcond = string.Empty;  String lcEntireexchange = string.Empty;  String lcExchangecode = string.Empty;  String lcEntirebooktype = string.Empty;  String lcSettlementno = string.Empty;  String lcFirmfilter = string.Empty;  String lcStartdate = string.Empty;  String lcExtraconditions = string.Empty;  
				loResult  = new DataTable();
				String lcMainstring = string.Empty;  String lcSubstring = string.Empty;  String lcExtracolumns = string.Empty;  String lcColumnlist = string.Empty;  String lcTailclause = string.Empty;  String lcPrefix = string.Empty;  String lcExtrafilter = string.Empty;  String lcOuterfilter = string.Empty;  
				llSwitch = false;
				// The six text filters pass through EscapeSqlText once, up front, before any of
				// them is split with Replace or spliced into SQL, so every later use of these
				// parameters sees the escaped form.
				tcExchangecode = EscapeSqlText(tcExchangecode);
				tcBooktypecode = EscapeSqlText(tcBooktypecode);
				tcFirmFilter = EscapeSqlText(tcFirmFilter);
				tcZonefilter = EscapeSqlText(tcZonefilter);
				tcRegionfilter = EscapeSqlText(tcRegionfilter);
				tcBranchfilter = EscapeSqlText(tcBranchfilter);

				// The probe runs only for gnSubho 1 sessions; for every other session llSwitch
				// stays false and the prefix choices below take their first-condition path only
				// when glOleclass is false.
				if ( loVelmera.gnSubho == 1 )
				{
					DateTime ldStartdatetemp, ldEnddatetemp;
					TimeSpan loDaterange;
					int lnOffset, lnIsback;

					ldStartdatetemp = tdStartdate;
					ldEnddatetemp = tdEnddate;
					// TimeSpan.Days counts whole days and drops the remainder: start on the 1st
					// and end on the 6th gives 5 and runs the probe, end on the 5th gives 4 and
					// skips it, and an end date before the start gives a negative value and skips
					// it too.
					loDaterange = ldEnddatetemp.Subtract( ldStartdatetemp );
					lnOffset = 0; lnIsback = 0;
					if ( loDaterange.Days >= 5 )
					{
						// Both values are fixed here and are concatenated into the probe text as
						// the digits "0" and "1" between their surrounding strings.
						lnOffset = 0; lnIsback = 1;
						lcSql = string.Empty;
						// The probe text is four fixed strings with lnOffset and lnIsback
						// inserted, each followed by string 13298; it does not depend on the
						// caller's filters or dates, only on whether the date range was wide
						// enough to run it.
						lcSql = ResourceStringTable.ReadString(387465);
						lcSql += ResourceStringTable.ReadString(387532);
						lcSql = lcSql + ResourceStringTable.ReadString(387631) + lnOffset + ResourceStringTable.ReadString(13298); 
						lcSql = lcSql + ResourceStringTable.ReadString(387710) + lnIsback + ResourceStringTable.ReadString(13298); 

						// The adapter is stored on the shared loVelmera object and is replaced
						// again when the main query runs, so only the last adapter stays reachable
						// there.
						loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSql,loVelmera.gcConn) ;
						loVelmera.moDataadapter.Fill(loDatatable);
				
						// Any row at all flips llSwitch; the content of the returned rows is never
						// examined.
						if ( loDatatable.Rows.Count != 0 )
						{
							llSwitch = true;
						}
					}
				}
				// Cleared because every query family below appends to lcSql instead of assigning
				// it; without this the probe text would end up in front of the main query.
				lcSql = string.Empty;
				// Only the outer switch uses this absolute value. Inner branches that compare
				// tnAngleselection directly, such as == 1007, see the signed number, so -1007
				// enters the 7/207/1007/1207 block but builds the plain 7 column list without the
				// 1007 additions.
				int lnAngleselection = Math.Abs(tnAngleselection);
				
				// Selector 15 gets its own column reference, string 387789. Whichever reference is
				// chosen here is spliced into every filter fragment built below and into
				// lcSalescondition, so it decides what all those conditions point at.
				if(lnAngleselection == 15)
				{
					lcSalescolcond = ResourceStringTable.ReadString(387789);
				}
				else
				{
					// Absolute selectors of 5000 and up use string 387815 and all others string
					// 387804; 5009 is the only listed case in that upper range, while -7 and 7
					// both get 387804.
					lcSalescolcond = (Math.Abs(tnAngleselection) >= 5000? ResourceStringTable.ReadString(387815):ResourceStringTable.ReadString(387804));
				}

				// lcEntireexchange is spliced straight into the 15 and 29/36/37 query texts;
				// lcMainstring and lcSubstring are wrapped in fixed strings near the end of most
				// families' text.
				lcEntireexchange = ResourceStringTable.ReadString(171951);
				lcMainstring = ResourceStringTable.ReadString(387830);
				lcSubstring = ResourceStringTable.ReadString(387835);
				// Read once here but used only by the 12/16/32 and 13 families, inside their extra
				// conditions, their outer filter or their fixed closing section.
				string lcMainstringNSE = ResourceStringTable.ReadString(387840);

				// A blank or whitespace-only tcExchangecode produces no exchange condition,
				// whatever tnEntireexchange says.
				if ( !string.IsNullOrWhiteSpace(tcExchangecode) )
				{
					// For a list, every occurrence of string 809 is replaced by string 387884 plus
					// the column reference plus string 387861, so each item after the first gets
					// its own copy of the column prefix; one item yields the 403 … 1158 wrapper
					// around a single entry, three items yield three entries inside the same
					// wrapper.
					lcExchangecode = (tnEntireexchange != 0? "": ResourceStringTable.ReadString(403) + lcSalescolcond + ResourceStringTable.ReadString(387861) + tcExchangecode.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(387884) + lcSalescolcond + ResourceStringTable.ReadString(387861)) + ResourceStringTable.ReadString(1158));
				}
				if ( !string.IsNullOrWhiteSpace(tcBooktypecode) )
				{
					// Same list expansion as the exchange filter, with string 387895 after the
					// column reference. The book type condition is also dropped when
					// tnEntireexchange is nonzero, so a caller who takes every exchange gets every
					// book type as well.
					lcEntirebooktype = (tnEntireexchange != 0 || tnEntirebooktype != 0? "": ResourceStringTable.ReadString(403) + lcSalescolcond + ResourceStringTable.ReadString(387895) + tcBooktypecode.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(387884) + lcSalescolcond + ResourceStringTable.ReadString(387895)) + ResourceStringTable.ReadString(1158));
				}
				
				lcSettlementno = "";
				// Settlement numbers are filtered only when the caller restricts both exchange and
				// book type, and never for a signed selector of 11.
				if ( tnEntireexchange == 0 && tnEntirebooktype == 0 && tnAngleselection != 11)
				{
					// Some selectors skip the settlement filter altogether. The 6 and 206 tests
					// use Math.Abs while 9 and 5009 compare the signed value, so -6 skips it but
					// -9 and -5009 keep it.
					if ( Math.Abs(tnAngleselection) != 6 && tnAngleselection != 9 && tnAngleselection != 5009 && Math.Abs(tnAngleselection) != 206) 
					{
						// Zero at both ends means no settlement restriction at all, not a
						// restriction to settlement zero.
						if ( tnStartsettlement == 0 && tnEndSettlement == 0 )
						{
							lcSettlementno = "";
						}
						else if ( tnStartsettlement == tnEndSettlement  )
						{
							// Equal ends use the single-value form: 120 to 120 produces string
							// 287664, the column reference, string 387914, then 120 and string
							// 13298.
							lcSettlementno = ResourceStringTable.ReadString(287664) + lcSalescolcond + ResourceStringTable.ReadString(387914) + tnStartsettlement + ResourceStringTable.ReadString(13298);
						}
						else
						{
							// Different ends give a two-sided condition with the start after
							// string 387931 and the end after string 387950, for example 100 and
							// 105. The order isn't checked, so start 105 and end 100 are spliced
							// in exactly as given.
							lcSettlementno = ResourceStringTable.ReadString(287664) + lcSalescolcond + ResourceStringTable.ReadString(387931) + tnStartsettlement + ResourceStringTable.ReadString(287664) + lcSalescolcond + ResourceStringTable.ReadString(387950) + tnEndSettlement + ResourceStringTable.ReadString(13298);
						}
					}
				}

				lcStartdate = "";
				// Convert.ToString of a DateTime gives its text form, which is never empty, so
				// both checks pass and a date condition is built on every call.
				if ( Convert.ToString(tdStartdate) != string.Empty )
				{
					if ( Convert.ToString(tdEnddate) != string.Empty )
					{
						// DateTime equality compares the time of day too, so two values on the
						// same day with different times take the range form.
						if ( tdStartdate == tdEnddate )
						{
							// Dates are formatted with the pattern in string 6135 and the
							// invariant culture, so the text does not change with the server's
							// regional settings.
							lcStartdate = ResourceStringTable.ReadString(13298) + lcSalescolcond + ResourceStringTable.ReadString(387969) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
						}
						else
						{
							// The range form writes the start and the end into two conditions on
							// the same column reference, joined by string 388049 and closed by
							// string 314563.
							lcStartdate = ResourceStringTable.ReadString(13298) + lcSalescolcond + ResourceStringTable.ReadString(388008) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(388049) + lcSalescolcond + ResourceStringTable.ReadString(388090) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
						}
					}
				}
				// A nonzero tnIgnorefirmnumber replaces the session's own firm,
				// loVelmera.gcFirmnumber, with the caller's tcFirmFilter list, expanded like the
				// exchange list using string 388131. Either way the fragment is non-empty, and
				// every query family splices it in, so a firm piece is part of each query.
				lcFirmfilter = (tnIgnorefirmnumber != 0? ResourceStringTable.ReadString(403) + lcSalescolcond + ResourceStringTable.ReadString(388131) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(387884) + lcSalescolcond + ResourceStringTable.ReadString(388131)) + ResourceStringTable.ReadString(1158): ResourceStringTable.ReadString(287664) + lcSalescolcond + ResourceStringTable.ReadString(388131) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
				string lcBranchidfilter = "";
				string lcBranchfilter = "";
				// A branch fragment is built only when the first character of gcBranchid equals
				// string 326 and the whole id isn't string 329. An empty gcBranchid makes
				// Substring(0,1) throw ArgumentOutOfRangeException, which ends in the catch block
				// below.
				if ( loVelmera.gcBranchid.Substring(0,1) == ResourceStringTable.ReadString(326) )
				{
					if ( loVelmera.gcBranchid != ResourceStringTable.ReadString(329) )
					{
						// gnSubho 1 sessions are restricted by the list of sub-branches in
						// gaSubbranchho; other sessions compare a single gcBranchcode.
						if ( loVelmera.gnSubho == 1 )
						{
							int lnCounter;
							
							lcBranchidfilter = ResourceStringTable.ReadString(403);
							// Each entry becomes string 332775 + entry + string 386. Between an
							// entry and a non-blank successor string 391 is inserted; the first
							// blank successor appends string 400 and ends the loop, so blank slots
							// mark the end of the used part of the array. With entries A, B,
							// blank, C the fragment covers A and B, and C is never read.
							for ( lnCounter = 0; lnCounter <= loVelmera.gaSubbranchho.Length - 1; lnCounter++)
							{
								lcBranchidfilter = lcBranchidfilter + ResourceStringTable.ReadString(332775) + loVelmera.gaSubbranchho[lnCounter] + ResourceStringTable.ReadString(386);
								if ( lnCounter + 1 <= loVelmera.gaSubbranchho.Length - 1 )
								{
									// Trim makes an entry made only of spaces count as blank, so
									// it also stops the list.
									if ( loVelmera.gaSubbranchho[lnCounter + 1].Trim() != string.Empty )
									{
										lcBranchidfilter += ResourceStringTable.ReadString(391);
									}
									else
									{
										lcBranchidfilter += ResourceStringTable.ReadString(400);
										break;
									}
								}
							}
							// A second list is built only when at least one of these eight flags
							// on loVelmera is 1. The result, lcBranchfilter, is spliced only into
							// the 12/16/32 query family.
							if ( loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1 )
							{
								lcBranchfilter += ResourceStringTable.ReadString(403);
								for ( lnCounter = 0; lnCounter <= loVelmera.gaSubbranchcode.Length - 1; lnCounter++)
								{
									// The flags are tested in a fixed order, gnFamilyfilter,
									// gnSubFamilyfilter, gnDealerfilter, gnCurDealerfilter,
									// gnCrossdealerfilter, gnTeamleaderfilter, gnIntroducerfilter,
									// and the first one set picks the column string for every
									// entry. With gnDealerfilter and gnIntroducerfilter both 1,
									// only the dealer form, string 488, is used.
									if ( loVelmera.gnFamilyfilter == 1 )
									{
										lcBranchfilter = lcBranchfilter + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
									}
									else if ( loVelmera.gnSubFamilyfilter == 1 )
									{
										lcBranchfilter = lcBranchfilter + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
									}
									else if ( loVelmera.gnDealerfilter == 1 )
									{
										lcBranchfilter = lcBranchfilter + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
									}
									else if ( loVelmera.gnCurDealerfilter == 1 )
									{
										lcBranchfilter = lcBranchfilter + ResourceStringTable.ReadString(529) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
									}
									else if ( loVelmera.gnCrossdealerfilter == 1 )
									{
										// gnCrossdealerfilter reuses the gnDealerfilter column
										// string 488 and then repeats the same code after string
										// 174760, so each entry appears twice in its piece.
										lcBranchfilter = lcBranchfilter + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
									}
									else if ( loVelmera.gnTeamleaderfilter == 1 )
									{
										lcBranchfilter = lcBranchfilter + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
									}
									else if ( loVelmera.gnIntroducerfilter == 1 )
									{
										lcBranchfilter = lcBranchfilter + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
									}
									else
									{
										// Reached only when none of the seven flags above is 1,
										// which given the outer test means gnRelationshipfilter is
										// 1; string 672 is used then.
										lcBranchfilter = lcBranchfilter + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
									}
								
									// Same stop rule as the sub-branch list: string 391 between
									// non-blank neighbours, string 400 and an early exit at the
									// first blank entry.
									if ( lnCounter + 1 <= loVelmera.gaSubbranchcode.Length - 1 )
									{
										if ( loVelmera.gaSubbranchcode[lnCounter + 1].Trim() != string.Empty )
										{
											lcBranchfilter += ResourceStringTable.ReadString(391);
										}
										else
										{
											lcBranchfilter += ResourceStringTable.ReadString(400);
											break;
										}
									}
								}
							}
						}
						else
						{
							// Outside gnSubho sessions the fragment is a single condition on
							// loVelmera.gcBranchcode, opened by string 332894 and closed by string
							// 386.
							lcBranchidfilter = ResourceStringTable.ReadString(332894) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
						}
					}
				}
				
				string lcEntireproduct = string.Empty;
				// tnEntireproduct 0 restricts by tcProductfilter, expanded by replacing string 809
				// with string 332342 and wrapped in 332291 … 17334; any other value leaves
				// lcEntireproduct empty and every family's product slot adds nothing.
				if ( tnEntireproduct == 0 )
				{
					lcEntireproduct = ResourceStringTable.ReadString(332291) + tcProductfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(332342)) + ResourceStringTable.ReadString(17334);
				}

				string lcBranchcur = "";
				// Built once from the column reference chosen above and spliced into every query
				// family; it names that reference twice, between strings 287664, 388158 and
				// 388207.
				string lcSalescondition = ResourceStringTable.ReadString(287664) + lcSalescolcond + ResourceStringTable.ReadString(388158) + lcSalescolcond + ResourceStringTable.ReadString(388207);
				// These five strings are used only by the 13 family, which splices them in the
				// order lcField4, lcField5, lcField2, lcField1, lcField3.
				string lcField1 = ResourceStringTable.ReadString(388248);
				string lcField2 = ResourceStringTable.ReadString(388253);
				string lcField3 = ResourceStringTable.ReadString(388258);
				string lcField4 = ResourceStringTable.ReadString(388263);
				string lcField5 = ResourceStringTable.ReadString(388268);
				string lcEntireZone = string.Empty;
				string lcEntireregion = string.Empty;
				string lcEntirebranch = string.Empty;

				// The absolute selector picks the query family. Each case only appends to the
				// empty lcSql; values not listed, 1 and 23 among them, fall to the default branch
				// with lcSql still empty.
				switch(lnAngleselection)
				{
					case 5 : 
					case 6 : 
					case 7 : 
					case 8 : 
					case 9 : 
					case 10 : 
					case 11 : 
					case 17 : 
					case 28 : 
					case 30 : 
					case 33 : 
					case 205 : 
					case 206 : 
					case 207 : 
					case 208 : 
					case 217 : 
					case 228 : 
					case 230 : 
					case 233 : 
					case 1007 : 
					case 1008 : 
					case 1017 : 
					case 1028 : 
					case 1030 : 
					case 1033 : 
					case 1207 : 
					case 1208 : 
					case 1217 : 
					case 1228 : 
					case 1230 : 
					case 1233 : 
						// Clears the extra pieces for this group; sub-cases that never set them
						// (5, 9, 10, 11, 28 and their variants) then pass empty strings into the
						// shared text below.
						lcExtracolumns = "";
						lcExtraconditions = "";
						switch(lnAngleselection)
						{
							case 5 : 
							case 205 : 
								// Selectors 5 and 205 choose only a column list and a tail clause,
								// with no extra columns, conditions or zone, region and branch
								// lists.
								lcColumnlist = ResourceStringTable.ReadString(388273);
								lcTailclause = ResourceStringTable.ReadString(388332);
								break;
							case 6 : 
							case 206 : 
								lcColumnlist = ResourceStringTable.ReadString(388365);
								lcColumnlist += ResourceStringTable.ReadString(388426);
								lcColumnlist += ResourceStringTable.ReadString(359803);
								lcColumnlist += ResourceStringTable.ReadString(357963);
								lcColumnlist += ResourceStringTable.ReadString(358036);
								lcColumnlist += ResourceStringTable.ReadString(358109);
								lcColumnlist += ResourceStringTable.ReadString(358188);
								lcColumnlist += ResourceStringTable.ReadString(358271);
								lcColumnlist += ResourceStringTable.ReadString(358348);
								lcColumnlist += ResourceStringTable.ReadString(358429);
								lcColumnlist += ResourceStringTable.ReadString(358520);
								lcColumnlist += ResourceStringTable.ReadString(358619);
								lcTailclause = ResourceStringTable.ReadString(388485);
								// The 6/206 form adds extra columns 388548 and conditions ending
								// with loVelmera.gnFinancialyear between strings 379411 and 13298,
								// so its rows are tied to the session's financial year.
								lcExtracolumns = ResourceStringTable.ReadString(388548);
								lcExtraconditions = ResourceStringTable.ReadString(388577);
								lcExtraconditions += ResourceStringTable.ReadString(388658);
								lcExtraconditions = lcExtraconditions + ResourceStringTable.ReadString(379411) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
								break;
							case 7 : 
							case 207 : 
							case 1007 : 
							case 1207 : 
								// The 7 family shares one column list; for 1007 and 1207 string
								// 388792 goes in after the first piece and the tail becomes 388853
								// plus 388890 instead of 388923. Most 1000-range and 1200-range
								// variants below follow a similar pattern, adding string 388792 to
								// the columns and an extra piece to the tail.
								lcColumnlist = ResourceStringTable.ReadString(388731);
								if ( tnAngleselection == 1007 || tnAngleselection == 1207 )
								{
									lcColumnlist += ResourceStringTable.ReadString(388792);
								}
								lcColumnlist += ResourceStringTable.ReadString(357441);
								lcColumnlist += ResourceStringTable.ReadString(357534);
								lcColumnlist += ResourceStringTable.ReadString(357627);
								lcColumnlist += ResourceStringTable.ReadString(357716);
								lcColumnlist += ResourceStringTable.ReadString(357805);
								lcColumnlist += ResourceStringTable.ReadString(359803);
								lcColumnlist += ResourceStringTable.ReadString(357963);
								lcColumnlist += ResourceStringTable.ReadString(358036);
								lcColumnlist += ResourceStringTable.ReadString(358109);
								lcColumnlist += ResourceStringTable.ReadString(358188);
								lcColumnlist += ResourceStringTable.ReadString(358271);
								lcColumnlist += ResourceStringTable.ReadString(358348);
								lcColumnlist += ResourceStringTable.ReadString(358429);
								lcColumnlist += ResourceStringTable.ReadString(358520);
								lcColumnlist += ResourceStringTable.ReadString(358619);
								if ( tnAngleselection == 1007 || tnAngleselection == 1207 )
								{
									lcTailclause = ResourceStringTable.ReadString(388853);
									lcTailclause += ResourceStringTable.ReadString(388890);
								}
								else
								{
									lcTailclause = ResourceStringTable.ReadString(388923);
								}
								// Unlike the 8 family, the 7 family always adds extra column
								// 296763 and the four condition strings 333037, 297307, 297497 and
								// 297618, whatever the zone and region flags say; the flags below
								// only decide whether the filter lists themselves are built.
								lcExtracolumns = ResourceStringTable.ReadString(388548);
								lcExtraconditions = ResourceStringTable.ReadString(388958) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
								lcExtracolumns += ResourceStringTable.ReadString(296763);
								lcExtraconditions += ResourceStringTable.ReadString(333037);
								lcExtraconditions += ResourceStringTable.ReadString(297307);
								lcExtraconditions += ResourceStringTable.ReadString(297497);
								lcExtraconditions += ResourceStringTable.ReadString(297618);
								// Zone list expansion: each string 809 becomes string 297784,
								// wrapped in 297723 … 1158. The region and branch lists below work
								// the same way with strings 297906 and 333228.
								if ( tnEntireZone == 0 )
								{
									lcEntireZone = ResourceStringTable.ReadString(297723) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
								}
								if ( tnEntireregion == 0 )
								{
									lcEntireregion = ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
								}
								// lcEntirebranch is still empty at this point, so the append
								// yields just the branch list.
								if ( tnEntirebranch == 0 )
								{
									lcEntirebranch = lcEntirebranch + ResourceStringTable.ReadString(333189) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(333228)) + ResourceStringTable.ReadString(1158);
								}
								break;
							case 8 : 
							case 208 : 
							case 1008 : 
							case 1208 : 
								// The 8 family starts from the same two column pieces; 1008 and
								// 1208 add string 388792 and swap tail 389337 for 389302 plus
								// 388890.
								if ( tnAngleselection == 1008 || tnAngleselection == 1208 )
								{
									lcColumnlist = ResourceStringTable.ReadString(389162);
									lcColumnlist += ResourceStringTable.ReadString(389225);
									lcColumnlist += ResourceStringTable.ReadString(388792);
									lcTailclause = ResourceStringTable.ReadString(389302);
									lcTailclause += ResourceStringTable.ReadString(388890);
								}
								else
								{
									lcColumnlist = ResourceStringTable.ReadString(389162);
									lcColumnlist += ResourceStringTable.ReadString(389225);
									lcTailclause = ResourceStringTable.ReadString(389337);
								}
								// Extra columns and conditions start with this family's own
								// pieces; the zone and region blocks then append only what their
								// filters need.
								lcExtracolumns = ResourceStringTable.ReadString(389370);
								lcExtraconditions = ResourceStringTable.ReadString(389403);
								lcExtraconditions += ResourceStringTable.ReadString(389486);
								// With a zone filter, column 296763 and the four condition strings
								// 333037, 297307, 297497 and 297618 are appended and the zone list
								// is built.
								if ( tnEntireZone == 0 )
								{
									lcExtracolumns += ResourceStringTable.ReadString(296763);
									lcExtraconditions += ResourceStringTable.ReadString(333037);
									lcExtraconditions += ResourceStringTable.ReadString(297307);
									lcExtraconditions += ResourceStringTable.ReadString(297497);
									lcExtraconditions += ResourceStringTable.ReadString(297618);
									lcEntireZone = ResourceStringTable.ReadString(297723) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
								}
								// The region filter needs only the first two of those four
								// strings. If the zone block ran they are already present and only
								// the list is built; otherwise column 389561 and strings 333037
								// and 297307 are added here. Example: tnEntireZone 1 with
								// tnEntireregion 0 adds 389561, 333037 and 297307 once, while both
								// flags 0 add 296763 and all four strings once, never twice.
								if ( tnEntireregion == 0 )
								{
									if ( tnEntireZone == 0 )
									{
										lcEntireregion = ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
									}
									else
									{
										lcExtracolumns += ResourceStringTable.ReadString(389561);
										lcExtraconditions += ResourceStringTable.ReadString(333037);
										lcExtraconditions += ResourceStringTable.ReadString(297307);
										lcEntireregion = ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
									}
								}
								// The branch list needs no extra columns or conditions, so it is
								// built on its own whenever tnEntirebranch is 0.
								if ( tnEntirebranch == 0 )
								{
									lcEntirebranch = lcEntirebranch + ResourceStringTable.ReadString(333189) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(333228)) + ResourceStringTable.ReadString(1158);
								}
								break;
							// Selector 9 has no 200, 1000 or 1200 variants and, like 5, sets only
							// a column list and a tail; a signed 9 never gets a settlement
							// condition.
							case 9 : 
								lcColumnlist = ResourceStringTable.ReadString(389654);
								lcTailclause = ResourceStringTable.ReadString(389705);
								break;
							// Selector 10 uses the single piece 388426, the piece that opens the
							// 20 family's list and follows 388365 in the 6 family's, with tail
							// 389734.
							case 10 : 
								lcColumnlist = ResourceStringTable.ReadString(388426);
								lcTailclause = ResourceStringTable.ReadString(389734);
								break;
							// Selector 11 uses tail 389337, shared with the plain 8 form, and a
							// signed 11 never gets a settlement condition because the settlement
							// gate excludes it.
							case 11 : 
								lcColumnlist = ResourceStringTable.ReadString(389767);
								lcTailclause = ResourceStringTable.ReadString(389337);
								break;
							case 17 : 
							case 217 : 
							case 1017 : 
							case 1217 : 
								// The 17 family always adds column 296763 and conditions 333037,
								// 297307 and 362899; the zone, region and branch flags then only
								// decide which filter lists are built.
								lcColumnlist = ResourceStringTable.ReadString(389826);
								if ( tnAngleselection == 1017 || tnAngleselection == 1217 )
								{
									lcColumnlist += ResourceStringTable.ReadString(388792);
								}
								lcColumnlist += ResourceStringTable.ReadString(357805);
								lcColumnlist += ResourceStringTable.ReadString(362365);
								lcColumnlist += ResourceStringTable.ReadString(362450);
								lcColumnlist += ResourceStringTable.ReadString(362535);
								lcColumnlist += ResourceStringTable.ReadString(362618);
								lcTailclause = ResourceStringTable.ReadString(389887);
								if ( tnAngleselection == 1017 || tnAngleselection == 1217 )
								{
									lcTailclause += ResourceStringTable.ReadString(389916);
								}
								lcExtracolumns = ResourceStringTable.ReadString(296763);
								lcExtraconditions = ResourceStringTable.ReadString(333037);
								lcExtraconditions += ResourceStringTable.ReadString(297307);
								lcExtraconditions += ResourceStringTable.ReadString(362899);
								if ( tnEntireZone == 0 )
								{
									lcEntireZone = ResourceStringTable.ReadString(297723) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
								}
								if ( tnEntireregion == 0 )
								{
									lcEntireregion = ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
								}
								if ( tnEntirebranch == 0 )
								{
									lcEntirebranch = lcEntirebranch + ResourceStringTable.ReadString(333189) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(333228)) + ResourceStringTable.ReadString(1158);
								}
								break;
							// The 30 family builds a five-piece tail; for 1030 and 1230 string
							// 389951 goes in after the second piece rather than at the end.
							case 30 : 
							case 230 : 
							case 1030 : 
							case 1230 : 
								lcColumnlist = ResourceStringTable.ReadString(363123);
								lcColumnlist += ResourceStringTable.ReadString(377923);
								if ( tnAngleselection == 1030 || tnAngleselection == 1230 )
								{
									lcColumnlist += ResourceStringTable.ReadString(388792);
								}
								lcColumnlist += ResourceStringTable.ReadString(363198);
								lcColumnlist += ResourceStringTable.ReadString(377998);
								lcTailclause = ResourceStringTable.ReadString(378071);
								lcTailclause += ResourceStringTable.ReadString(378124);
								if ( tnAngleselection == 1030 || tnAngleselection == 1230 )
								{
									lcTailclause += ResourceStringTable.ReadString(389951);
								}
								lcTailclause += ResourceStringTable.ReadString(378226);
								lcTailclause += ResourceStringTable.ReadString(378277);
								lcExtracolumns = ResourceStringTable.ReadString(296763);
								lcExtraconditions = ResourceStringTable.ReadString(333037);
								lcExtraconditions += ResourceStringTable.ReadString(297307);
								lcExtraconditions += ResourceStringTable.ReadString(362899);
								if ( tnEntireZone == 0 )
								{
									lcEntireZone = ResourceStringTable.ReadString(297723) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
								}
								if ( tnEntireregion == 0 )
								{
									lcEntireregion = ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
								}
								if ( tnEntirebranch == 0 )
								{
									lcEntirebranch = lcEntirebranch + ResourceStringTable.ReadString(333189) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(333228)) + ResourceStringTable.ReadString(1158);
								}
								break;
							// The 33 family reuses the last two column pieces and the last two
							// tail pieces of the 30 family, with the same fixed extra column and
							// conditions.
							case 33 : 
							case 233 : 
							case 1033 : 
							case 1233 : 
								lcColumnlist = ResourceStringTable.ReadString(363198);
								lcColumnlist += ResourceStringTable.ReadString(377998);
								if ( tnAngleselection == 1033 || tnAngleselection == 1233 )
								{
									lcColumnlist += ResourceStringTable.ReadString(388792);
								}
								lcTailclause = ResourceStringTable.ReadString(378226);
								lcTailclause += ResourceStringTable.ReadString(378277);
								if ( tnAngleselection == 1033 || tnAngleselection == 1233 )
								{
									lcTailclause += ResourceStringTable.ReadString(389916);
								}
								lcExtracolumns = ResourceStringTable.ReadString(296763);
								lcExtraconditions = ResourceStringTable.ReadString(333037);
								lcExtraconditions += ResourceStringTable.ReadString(297307);
								lcExtraconditions += ResourceStringTable.ReadString(362899);
								if ( tnEntireZone == 0 )
								{
									lcEntireZone = ResourceStringTable.ReadString(297723) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
								}
								if ( tnEntireregion == 0 )
								{
									lcEntireregion = ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
								}
								if ( tnEntirebranch == 0 )
								{
									lcEntirebranch = lcEntirebranch + ResourceStringTable.ReadString(333189) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(333228)) + ResourceStringTable.ReadString(1158);
								}
								break;
							// The 28 family sets only a column list and a tail, adding string
							// 390049 and tail piece 389916 for 1028 and 1228; it builds no zone,
							// region or branch lists.
							case 28 : 
							case 228 : 
							case 1028 : 
							case 1228 : 
								lcColumnlist = ResourceStringTable.ReadString(389986);
								if ( tnAngleselection == 1028 || tnAngleselection == 1228 )
								{
									lcColumnlist += ResourceStringTable.ReadString(390049);
								}
								lcTailclause = ResourceStringTable.ReadString(390108);
								if ( tnAngleselection == 1028 || tnAngleselection == 1228 )
								{
									lcTailclause += ResourceStringTable.ReadString(389916);
								}
								break;
						}

						// String 13298 is the starting prefix; the test below replaces it.
						lcPrefix = ResourceStringTable.ReadString(13298);
						// Every selector reaching this group has an absolute value other than 1
						// and 23, so the left side is always true and the prefix always comes from
						// the switch below, whatever glOleclass, gnSubho and llSwitch hold.
						if ( ( Math.Abs( tnAngleselection ) != 1 && Math.Abs( tnAngleselection ) != 23 ) || ( loVelmera.glOleclass && loVelmera.gnSubho == 1 && llSwitch ) )
						{
							switch(lnAngleselection)
							{
								case 6 : 
								case 7 : 
								case 206 : 
								case 207 : 
								case 1007 : 
								case 1207 : 
									// The 6 and 7 families, including 1007 and 1207, take prefix
									// 390143; all other members of this group take 390228.
									lcPrefix = ResourceStringTable.ReadString(390143);
									break;
								default : 
									lcPrefix = ResourceStringTable.ReadString(390228);
									break;
							}
						}
						// The text opens with string 150949, the prefix and the column list,
						// followed by a fixed body that the 27 family repeats word for word after
						// its own opening strings.
						lcSql = lcSql + ResourceStringTable.ReadString(150949) + lcPrefix + ResourceStringTable.ReadString(13298) + lcColumnlist;
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(390269);
						lcSql += ResourceStringTable.ReadString(341111);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(390451);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(390514);
						lcSql += ResourceStringTable.ReadString(341111);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(390696);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(341596);
						lcSql += ResourceStringTable.ReadString(341111);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(390759);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(390269);
						lcSql += ResourceStringTable.ReadString(341111);
						lcSql += ResourceStringTable.ReadString(390514);
						lcSql += ResourceStringTable.ReadString(341793);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(390818);
						lcSql += ResourceStringTable.ReadString(341957);
						lcSql += ResourceStringTable.ReadString(390881);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(391029);
						lcSql += ResourceStringTable.ReadString(391183);
						lcSql += ResourceStringTable.ReadString(391343);
						lcSql += ResourceStringTable.ReadString(391446);
						lcSql += ResourceStringTable.ReadString(391604);
						lcSql += ResourceStringTable.ReadString(391758);
						lcSql += ResourceStringTable.ReadString(391918);
						lcSql += ResourceStringTable.ReadString(392021);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(347708);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(391029);
						lcSql += ResourceStringTable.ReadString(392228);
						lcSql += ResourceStringTable.ReadString(391343);
						lcSql += ResourceStringTable.ReadString(392382);
						lcSql += ResourceStringTable.ReadString(391604);
						lcSql += ResourceStringTable.ReadString(392534);
						lcSql += ResourceStringTable.ReadString(391918);
						lcSql += ResourceStringTable.ReadString(392688);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(392840);
						lcSql += ResourceStringTable.ReadString(392949);
						lcSql += ResourceStringTable.ReadString(393004);
						lcSql += ResourceStringTable.ReadString(393081);
						lcSql += ResourceStringTable.ReadString(393144);
						lcSql += ResourceStringTable.ReadString(393203);
						lcSql += ResourceStringTable.ReadString(393270);
						lcSql += ResourceStringTable.ReadString(393331);
						lcSql += ResourceStringTable.ReadString(393384);
						// The fragments follow in a fixed order: extra columns, dates, exchange,
						// book type, settlement, firm and branch id, the caller's tcMainstring and
						// tcSubstring as passed, this family's extra conditions, and finally the
						// zone, region and branch lists. Fragments left empty simply drop out.
						lcSql = lcSql + ResourceStringTable.ReadString(393431) + lcExtracolumns;
						lcSql = lcSql + ResourceStringTable.ReadString(347967) + lcStartdate + lcExchangecode;
						lcSql = lcSql + lcEntirebooktype + lcSettlementno + lcFirmfilter + lcBranchidfilter;
						lcSql = lcSql + tcMainstring + tcSubstring + lcBranchcur + lcExtraconditions + ResourceStringTable.ReadString(13298);
						lcSql = lcSql + lcEntireZone + lcEntireregion + lcEntirebranch;
						lcSql += ResourceStringTable.ReadString(393466);
						// lcMainstring and lcSubstring are each wrapped between their own fixed
						// strings, while tcMainstring and tcSubstring above are spliced exactly as
						// the caller passed them.
						lcSql = lcSql + ResourceStringTable.ReadString(393620) + lcMainstring + ResourceStringTable.ReadString(386);
						lcSql += ResourceStringTable.ReadString(393725);
						lcSql = lcSql + ResourceStringTable.ReadString(393806) + lcSubstring + ResourceStringTable.ReadString(386);
						// The sales condition and the product list come last, before string 348722
						// and the family's tail clause.
						lcSql = lcSql + ResourceStringTable.ReadString(393865) + lcSalescondition + ResourceStringTable.ReadString(13298) + lcEntireproduct;
						lcSql = lcSql + ResourceStringTable.ReadString(348722) + lcTailclause;
						break;
					// The 27 query has no prefix or column list: its opening strings are fixed,
					// and it uses only the shared filter fragments, with no extra conditions or
					// zone, region and branch lists.
					case 27 : 
						lcSql += ResourceStringTable.ReadString(393926);
						lcSql += ResourceStringTable.ReadString(393997);
						lcSql += ResourceStringTable.ReadString(394068);
						lcSql += ResourceStringTable.ReadString(394131);
						lcSql += ResourceStringTable.ReadString(394206);
						lcSql += ResourceStringTable.ReadString(394269);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(390269);
						lcSql += ResourceStringTable.ReadString(341111);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(390451);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(390514);
						lcSql += ResourceStringTable.ReadString(341111);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(390696);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(341596);
						lcSql += ResourceStringTable.ReadString(341111);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(390759);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(390269);
						lcSql += ResourceStringTable.ReadString(341111);
						lcSql += ResourceStringTable.ReadString(390514);
						lcSql += ResourceStringTable.ReadString(341793);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(390818);
						lcSql += ResourceStringTable.ReadString(341957);
						lcSql += ResourceStringTable.ReadString(390881);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(391029);
						lcSql += ResourceStringTable.ReadString(391183);
						lcSql += ResourceStringTable.ReadString(391343);
						lcSql += ResourceStringTable.ReadString(391446);
						lcSql += ResourceStringTable.ReadString(391604);
						lcSql += ResourceStringTable.ReadString(391758);
						lcSql += ResourceStringTable.ReadString(391918);
						lcSql += ResourceStringTable.ReadString(392021);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(347708);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(391029);
						lcSql += ResourceStringTable.ReadString(392228);
						lcSql += ResourceStringTable.ReadString(391343);
						lcSql += ResourceStringTable.ReadString(392382);
						lcSql += ResourceStringTable.ReadString(391604);
						lcSql += ResourceStringTable.ReadString(392534);
						lcSql += ResourceStringTable.ReadString(391918);
						lcSql += ResourceStringTable.ReadString(392688);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(392840);
						lcSql += ResourceStringTable.ReadString(392949);
						lcSql += ResourceStringTable.ReadString(393004);
						lcSql += ResourceStringTable.ReadString(393081);
						lcSql += ResourceStringTable.ReadString(393144);
						lcSql += ResourceStringTable.ReadString(393203);
						lcSql += ResourceStringTable.ReadString(393270);
						lcSql += ResourceStringTable.ReadString(393331);
						lcSql += ResourceStringTable.ReadString(393384);
						lcSql += ResourceStringTable.ReadString(394364);
						lcSql = lcSql + ResourceStringTable.ReadString(347967) + lcStartdate + lcExchangecode;
						lcSql = lcSql + lcEntirebooktype + lcSettlementno + lcFirmfilter + lcBranchidfilter;
						lcSql = lcSql + tcMainstring + tcSubstring + lcBranchcur + ResourceStringTable.ReadString(13298);
						// After the filters, the 27 text wraps lcMainstring, lcSubstring and the
						// sales condition in further fixed strings, then adds the product list,
						// string 348722 and a fixed five-piece ending.
						lcSql += ResourceStringTable.ReadString(394500);
						lcSql = lcSql + ResourceStringTable.ReadString(394652) + lcMainstring + ResourceStringTable.ReadString(386);
						lcSql = lcSql + ResourceStringTable.ReadString(394755) + lcSubstring + ResourceStringTable.ReadString(394812);
						lcSql = lcSql + lcSalescondition + ResourceStringTable.ReadString(394863);
						lcSql += ResourceStringTable.ReadString(394976);
						lcSql += ResourceStringTable.ReadString(395106);
						lcSql += ResourceStringTable.ReadString(395199);
						lcSql = lcSql + ResourceStringTable.ReadString(395276) + lcEntireproduct;
						lcSql += ResourceStringTable.ReadString(348722);
						lcSql += ResourceStringTable.ReadString(395359);
						lcSql += ResourceStringTable.ReadString(395404);
						lcSql += ResourceStringTable.ReadString(395449);
						lcSql += ResourceStringTable.ReadString(395490);
						lcSql += ResourceStringTable.ReadString(395531);
						break;
					// Only selector 5009 lands here; its fragments all use column reference
					// 387815, chosen for values of 5000 and up, and a signed 5009 never has a
					// settlement condition.
					case 5009 : 
						lcSql += ResourceStringTable.ReadString(395604);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(395671);
						lcSql += ResourceStringTable.ReadString(395865);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(390451);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(395968);
						lcSql += ResourceStringTable.ReadString(395865);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(390696);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(396162);
						lcSql += ResourceStringTable.ReadString(395865);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(390759);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(395671);
						lcSql += ResourceStringTable.ReadString(395865);
						lcSql += ResourceStringTable.ReadString(395968);
						lcSql += ResourceStringTable.ReadString(396308);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(390818);
						lcSql += ResourceStringTable.ReadString(349641);
						lcSql += ResourceStringTable.ReadString(392949);
						lcSql += ResourceStringTable.ReadString(393004);
						lcSql += ResourceStringTable.ReadString(393081);
						lcSql += ResourceStringTable.ReadString(393144);
						lcSql += ResourceStringTable.ReadString(393203);
						lcSql += ResourceStringTable.ReadString(393270);
						lcSql += ResourceStringTable.ReadString(393331);
						lcSql += ResourceStringTable.ReadString(393384);
						lcSql += ResourceStringTable.ReadString(396417);
						lcSql = lcSql + ResourceStringTable.ReadString(347967) + lcStartdate + lcExchangecode;
						lcSql = lcSql + lcEntirebooktype + lcSettlementno + lcFirmfilter + lcBranchidfilter;
						// String 396462 closes the filter section in this family, and the sales
						// condition follows the wrapped lcSubstring directly; no product list is
						// spliced into this text.
						lcSql = lcSql + tcMainstring + tcSubstring + lcBranchcur + ResourceStringTable.ReadString(396462);
						lcSql = lcSql + ResourceStringTable.ReadString(396475) + lcMainstring + ResourceStringTable.ReadString(396568);
						lcSql = lcSql + ResourceStringTable.ReadString(396585) + lcSubstring + ResourceStringTable.ReadString(386) + lcSalescondition + ResourceStringTable.ReadString(13298);
						lcSql += ResourceStringTable.ReadString(348722);
						lcSql += ResourceStringTable.ReadString(396628);
						break;
					// The 112 and 113 families share one outer body and differ only in prefix,
					// columns, tail and extra pieces set by the inner switch. lcExtrafilter is
					// cleared so its slot in the filter list adds nothing.
					case 112 : 
					case 113 : 
					case 312 : 
					case 313 : 
					case 1112 : 
					case 1113 : 
					case 1312 : 
					case 1313 : 
						lcExtrafilter = "";
						switch(lnAngleselection)
						{
							case 112 : 
							case 312 : 
							case 1112 : 
							case 1312 : 
								// When glOleclass is false, or when the probe found rows, prefix
								// 396754 is used; only a glOleclass session with llSwitch false
								// gets 396671. The 113 family applies the same rule with 397191
								// and 397102.
								lcPrefix = ( !loVelmera.glOleclass || llSwitch ) ? ResourceStringTable.ReadString(396754) : ResourceStringTable.ReadString(396671);
								lcColumnlist = ResourceStringTable.ReadString(361061);
								if ( tnAngleselection == 1112 || tnAngleselection == 1312 )
								{
									lcColumnlist += ResourceStringTable.ReadString(388792);
								}
								lcColumnlist += ResourceStringTable.ReadString(396865);
								lcColumnlist += ResourceStringTable.ReadString(396944);
								lcTailclause = ResourceStringTable.ReadString(376195);
								if ( tnAngleselection == 1112 || tnAngleselection == 1312 )
								{
									lcTailclause += ResourceStringTable.ReadString(389916);
								}
								lcExtracolumns = ResourceStringTable.ReadString(397019);
								// Both families filter on loVelmera.gnFinancialyear between
								// strings 343623 and 13298 and then add their own condition
								// string, 379243 here and 397480 in the 113 family.
								lcExtraconditions = ResourceStringTable.ReadString(343623) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
								lcExtraconditions += ResourceStringTable.ReadString(379243);
								// lcOuterfilter stays empty for these families, so the slot
								// between the two 13298 strings before the sales condition holds
								// nothing.
								lcOuterfilter = "";
								break;
							case 113 : 
							case 313 : 
							case 1113 : 
							case 1313 : 
								lcPrefix = ( !loVelmera.glOleclass || llSwitch ) ? ResourceStringTable.ReadString(397191) : ResourceStringTable.ReadString(397102);
								lcColumnlist = ResourceStringTable.ReadString(376651);
								if ( tnAngleselection == 1313 || tnAngleselection == 1113 )
								{
									lcColumnlist += ResourceStringTable.ReadString(388792);
								}
								lcColumnlist += ResourceStringTable.ReadString(376742);
								lcColumnlist += ResourceStringTable.ReadString(397308);
								lcTailclause = ResourceStringTable.ReadString(376825);
								if ( tnAngleselection == 1313 || tnAngleselection == 1113 )
								{
									lcTailclause += ResourceStringTable.ReadString(389916);
								}
								lcExtracolumns = ResourceStringTable.ReadString(397387);
								lcExtraconditions = ResourceStringTable.ReadString(343623) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
								lcExtraconditions += ResourceStringTable.ReadString(397480);
								lcOuterfilter = "";
								break;
						}
						// Opening, column list and a long fixed body; the 12 and 13 families
						// repeat this body word for word except that theirs starts with string
						// 401516 where this one has 397666.
						lcSql = lcSql + ResourceStringTable.ReadString(150949) + lcPrefix + ResourceStringTable.ReadString(13298);
						lcSql += lcColumnlist;
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(397666);
						lcSql += ResourceStringTable.ReadString(341111);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(397830);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(341596);
						lcSql += ResourceStringTable.ReadString(341111);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(397887);
						lcSql += ResourceStringTable.ReadString(341957);
						lcSql += ResourceStringTable.ReadString(390881);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(391029);
						lcSql += ResourceStringTable.ReadString(391183);
						lcSql += ResourceStringTable.ReadString(391343);
						lcSql += ResourceStringTable.ReadString(391446);
						lcSql += ResourceStringTable.ReadString(391604);
						lcSql += ResourceStringTable.ReadString(391758);
						lcSql += ResourceStringTable.ReadString(391918);
						lcSql += ResourceStringTable.ReadString(392021);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(347708);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(391029);
						lcSql += ResourceStringTable.ReadString(392228);
						lcSql += ResourceStringTable.ReadString(391343);
						lcSql += ResourceStringTable.ReadString(392382);
						lcSql += ResourceStringTable.ReadString(391604);
						lcSql += ResourceStringTable.ReadString(392534);
						lcSql += ResourceStringTable.ReadString(391918);
						lcSql += ResourceStringTable.ReadString(392688);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(397948);
						lcSql += ResourceStringTable.ReadString(341957);
						lcSql += ResourceStringTable.ReadString(390881);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(398059);
						lcSql += ResourceStringTable.ReadString(391446);
						lcSql += ResourceStringTable.ReadString(398213);
						lcSql += ResourceStringTable.ReadString(392021);
						lcSql += ResourceStringTable.ReadString(398367);
						lcSql += ResourceStringTable.ReadString(398424);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(347708);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(398059);
						lcSql += ResourceStringTable.ReadString(392382);
						lcSql += ResourceStringTable.ReadString(398213);
						lcSql += ResourceStringTable.ReadString(392688);
						lcSql += ResourceStringTable.ReadString(398367);
						lcSql += ResourceStringTable.ReadString(398424);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(398485);
						lcSql += ResourceStringTable.ReadString(398687);
						lcSql += ResourceStringTable.ReadString(398736);
						lcSql += ResourceStringTable.ReadString(398785);
						lcSql += ResourceStringTable.ReadString(398836);
						lcSql += ResourceStringTable.ReadString(398891);
						lcSql += ResourceStringTable.ReadString(398946);
						lcSql += ResourceStringTable.ReadString(399003);
						lcSql += ResourceStringTable.ReadString(399060);
						lcSql += ResourceStringTable.ReadString(399111);
						lcSql += ResourceStringTable.ReadString(399162);
						lcSql += ResourceStringTable.ReadString(399213);
						lcSql += ResourceStringTable.ReadString(399276);
						lcSql += ResourceStringTable.ReadString(399339);
						lcSql += ResourceStringTable.ReadString(399396);
						lcSql += ResourceStringTable.ReadString(399453);
						lcSql += ResourceStringTable.ReadString(399510);
						lcSql += ResourceStringTable.ReadString(399567);
						lcSql += ResourceStringTable.ReadString(399616);
						lcSql += ResourceStringTable.ReadString(399665);
						lcSql += ResourceStringTable.ReadString(399714);
						lcSql += ResourceStringTable.ReadString(399763);
						lcSql += ResourceStringTable.ReadString(399812);
						lcSql += ResourceStringTable.ReadString(399867);
						lcSql += ResourceStringTable.ReadString(393331);
						lcSql += ResourceStringTable.ReadString(399922);
						lcSql += ResourceStringTable.ReadString(399973);
						lcSql += ResourceStringTable.ReadString(400028);
						lcSql += ResourceStringTable.ReadString(400083);
						lcSql += ResourceStringTable.ReadString(400138);
						lcSql += ResourceStringTable.ReadString(400193);
						lcSql += ResourceStringTable.ReadString(400254);
						lcSql += ResourceStringTable.ReadString(400315);
						// Here the product list sits inside the filter section right after string
						// 400387, and the extra conditions follow string 400484; the sales
						// condition is placed outside, after lcOuterfilter.
						lcSql = lcSql + ResourceStringTable.ReadString(400374) + lcExtracolumns + ResourceStringTable.ReadString(347967) + lcStartdate + lcExchangecode;
						lcSql = lcSql + lcEntirebooktype + lcSettlementno + lcFirmfilter + lcBranchidfilter + lcExtrafilter;
						lcSql = lcSql + tcMainstring + tcSubstring + lcBranchcur + ResourceStringTable.ReadString(400387) + lcEntireproduct;
						lcSql = lcSql + ResourceStringTable.ReadString(400484) + lcExtraconditions;
						lcSql = lcSql + ResourceStringTable.ReadString(13298) + lcOuterfilter + ResourceStringTable.ReadString(13298) + lcSalescondition + ResourceStringTable.ReadString(400624);
						lcSql = lcSql + lcTailclause + ResourceStringTable.ReadString(13298);
						break;
					// The 12, 16 and 32 families share columns, prefix rule and body; the
					// 1000-range and 1200-range variants of 12 and 32 add string 388792 to the
					// columns and 389916 to the tail.
					case 12 : 
					case 16 : 
					case 32 : 
					case 212 : 
					case 232 : 
					case 1012 : 
					case 1032 : 
					case 1212 : 
					case 1232 : 
						// Only a signed 16 gets the extra filter string 400647; for -16 the slot
						// stays empty.
						lcExtrafilter = tnAngleselection == 16 ? ResourceStringTable.ReadString(400647) : "";
						// Same rule as the 112 family: prefix 400761 unless glOleclass is set and
						// the probe found nothing, in which case 400704.
						lcPrefix = ( !loVelmera.glOleclass || llSwitch ) ? ResourceStringTable.ReadString(400761) : ResourceStringTable.ReadString(400704);
						lcColumnlist = ResourceStringTable.ReadString(400846);
						if ( tnAngleselection == 1012 || tnAngleselection == 1212 || tnAngleselection == 1032 || tnAngleselection == 1232 )
						{
							lcColumnlist += ResourceStringTable.ReadString(388792);
						}
						lcColumnlist += ResourceStringTable.ReadString(357886);
						lcColumnlist += ResourceStringTable.ReadString(357963);
						lcColumnlist += ResourceStringTable.ReadString(358036);
						lcColumnlist += ResourceStringTable.ReadString(358109);
						lcColumnlist += ResourceStringTable.ReadString(358188);
						lcColumnlist += ResourceStringTable.ReadString(358271);
						lcColumnlist += ResourceStringTable.ReadString(358348);
						lcColumnlist += ResourceStringTable.ReadString(358429);
						lcColumnlist += ResourceStringTable.ReadString(358520);
						lcColumnlist += ResourceStringTable.ReadString(358619);
						lcTailclause = ResourceStringTable.ReadString(389734);
						if ( tnAngleselection == 1012 || tnAngleselection == 1212 || tnAngleselection == 1032 || tnAngleselection == 1232 )
						{
							lcTailclause += ResourceStringTable.ReadString(389916);
						}
						// For the 32 variants the lcMainstringNSE restriction goes into the inner
						// extra conditions, between strings 401262 and 401367, after the
						// financial-year condition and string 401002. For 12 and 16 it goes into
						// lcOuterfilter instead, opened by string 401471, and the inner conditions
						// hold only the financial year.
						if ( tnAngleselection == 32 || tnAngleselection == 232 || tnAngleselection == 1032 || tnAngleselection == 1232 )
						{
							lcExtracolumns = ResourceStringTable.ReadString(400911);
							lcExtraconditions = ResourceStringTable.ReadString(343623) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
							lcExtraconditions += ResourceStringTable.ReadString(401002);
							lcExtraconditions = lcExtraconditions + ResourceStringTable.ReadString(401262) + lcMainstringNSE + ResourceStringTable.ReadString(401367);
						}
						else
						{
							lcExtracolumns = ResourceStringTable.ReadString(401416);
							lcExtraconditions = ResourceStringTable.ReadString(343623) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
							lcOuterfilter = ResourceStringTable.ReadString(401471) + lcMainstringNSE + ResourceStringTable.ReadString(401367);
						}
						// The zone and region blocks follow the same add-once rule as the 8
						// family: a region-only filter adds column 389561 and strings 333037 and
						// 297307 only when the zone block didn't run.
						if ( tnEntireZone == 0 )
						{
							lcExtracolumns += ResourceStringTable.ReadString(296763);
							lcExtraconditions += ResourceStringTable.ReadString(333037);
							lcExtraconditions += ResourceStringTable.ReadString(297307);
							lcExtraconditions += ResourceStringTable.ReadString(297497);
							lcExtraconditions += ResourceStringTable.ReadString(297618);
							lcEntireZone = ResourceStringTable.ReadString(297723) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
						}
						if ( tnEntireregion == 0 )
						{
							if ( tnEntireZone == 0 )
							{
								lcEntireregion = ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
							}
							else
							{
								lcExtracolumns += ResourceStringTable.ReadString(389561);
								lcExtraconditions += ResourceStringTable.ReadString(333037);
								lcExtraconditions += ResourceStringTable.ReadString(297307);
								lcEntireregion = ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
							}
						}
						if ( tnEntirebranch == 0 )
						{
							lcEntirebranch = lcEntirebranch + ResourceStringTable.ReadString(333189) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(333228)) + ResourceStringTable.ReadString(1158);
						}
						lcSql = lcSql + ResourceStringTable.ReadString(150949) + lcPrefix + ResourceStringTable.ReadString(13298) + lcColumnlist;
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(401516);
						lcSql += ResourceStringTable.ReadString(341111);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(397830);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(341596);
						lcSql += ResourceStringTable.ReadString(341111);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(397887);
						lcSql += ResourceStringTable.ReadString(341957);
						lcSql += ResourceStringTable.ReadString(390881);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(391029);
						lcSql += ResourceStringTable.ReadString(391183);
						lcSql += ResourceStringTable.ReadString(391343);
						lcSql += ResourceStringTable.ReadString(391446);
						lcSql += ResourceStringTable.ReadString(391604);
						lcSql += ResourceStringTable.ReadString(391758);
						lcSql += ResourceStringTable.ReadString(391918);
						lcSql += ResourceStringTable.ReadString(392021);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(347708);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(391029);
						lcSql += ResourceStringTable.ReadString(392228);
						lcSql += ResourceStringTable.ReadString(391343);
						lcSql += ResourceStringTable.ReadString(392382);
						lcSql += ResourceStringTable.ReadString(391604);
						lcSql += ResourceStringTable.ReadString(392534);
						lcSql += ResourceStringTable.ReadString(391918);
						lcSql += ResourceStringTable.ReadString(392688);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(397948);
						lcSql += ResourceStringTable.ReadString(341957);
						lcSql += ResourceStringTable.ReadString(390881);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(398059);
						lcSql += ResourceStringTable.ReadString(391446);
						lcSql += ResourceStringTable.ReadString(398213);
						lcSql += ResourceStringTable.ReadString(392021);
						lcSql += ResourceStringTable.ReadString(398367);
						lcSql += ResourceStringTable.ReadString(398424);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(347708);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(398059);
						lcSql += ResourceStringTable.ReadString(392382);
						lcSql += ResourceStringTable.ReadString(398213);
						lcSql += ResourceStringTable.ReadString(392688);
						lcSql += ResourceStringTable.ReadString(398367);
						lcSql += ResourceStringTable.ReadString(398424);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(398485);
						lcSql += ResourceStringTable.ReadString(398687);
						lcSql += ResourceStringTable.ReadString(398736);
						lcSql += ResourceStringTable.ReadString(398785);
						lcSql += ResourceStringTable.ReadString(398836);
						lcSql += ResourceStringTable.ReadString(398891);
						lcSql += ResourceStringTable.ReadString(398946);
						lcSql += ResourceStringTable.ReadString(399003);
						lcSql += ResourceStringTable.ReadString(399060);
						lcSql += ResourceStringTable.ReadString(399111);
						lcSql += ResourceStringTable.ReadString(399162);
						lcSql += ResourceStringTable.ReadString(399213);
						lcSql += ResourceStringTable.ReadString(399276);
						lcSql += ResourceStringTable.ReadString(399339);
						lcSql += ResourceStringTable.ReadString(399396);
						lcSql += ResourceStringTable.ReadString(399453);
						lcSql += ResourceStringTable.ReadString(399510);
						lcSql += ResourceStringTable.ReadString(399567);
						lcSql += ResourceStringTable.ReadString(399616);
						lcSql += ResourceStringTable.ReadString(399665);
						lcSql += ResourceStringTable.ReadString(399714);
						lcSql += ResourceStringTable.ReadString(399763);
						lcSql += ResourceStringTable.ReadString(399812);
						lcSql += ResourceStringTable.ReadString(399867);
						lcSql += ResourceStringTable.ReadString(393331);
						lcSql += ResourceStringTable.ReadString(399922);
						lcSql += ResourceStringTable.ReadString(399973);
						lcSql += ResourceStringTable.ReadString(400028);
						lcSql += ResourceStringTable.ReadString(400083);
						lcSql += ResourceStringTable.ReadString(400138);
						lcSql += ResourceStringTable.ReadString(400193);
						lcSql += ResourceStringTable.ReadString(400254);
						lcSql += ResourceStringTable.ReadString(400315);
						lcSql = lcSql + ResourceStringTable.ReadString(400374) + lcExtracolumns + ResourceStringTable.ReadString(347967) + lcStartdate + lcExchangecode;
						lcSql = lcSql + lcEntirebooktype + lcSettlementno + lcFirmfilter + lcBranchidfilter + lcExtrafilter;
						lcSql = lcSql + tcMainstring + tcSubstring + lcBranchcur + ResourceStringTable.ReadString(400387);
						lcSql = lcSql + ResourceStringTable.ReadString(400484) + lcExtraconditions + lcEntireproduct;
						// This is the only family whose text includes lcBranchfilter, the
						// hierarchy list built from gaSubbranchcode; it follows the zone, region
						// and branch lists.
						lcSql = lcSql + lcEntireZone + lcEntireregion + lcEntirebranch + lcBranchfilter;
						lcSql = lcSql + ResourceStringTable.ReadString(13298) + lcOuterfilter + ResourceStringTable.ReadString(13298) + lcSalescondition + ResourceStringTable.ReadString(400624);
						lcSql = lcSql + lcTailclause + ResourceStringTable.ReadString(13298);
						break;
					// The 13 family has no separate column list; its columns are appended
					// directly, with string 401889 added for 1013 and 1213, and the same two
					// values get closing string 402527 at the very end.
					case 13 : 
					case 213 : 
					case 1013 : 
					case 1213 : 
						// Same prefix rule as the 12 family, with 401725 unless glOleclass is set
						// and llSwitch is false, in which case 401664.
						lcPrefix = ( !loVelmera.glOleclass || llSwitch ) ? ResourceStringTable.ReadString(401725) : ResourceStringTable.ReadString(401664);
						lcSql = lcSql + ResourceStringTable.ReadString(150949) + lcPrefix + ResourceStringTable.ReadString(13298);
						lcSql += ResourceStringTable.ReadString(401812);
						if ( tnAngleselection == 1013 || tnAngleselection == 1213 )
						{
							lcSql += ResourceStringTable.ReadString(401889);
						}
						lcSql += ResourceStringTable.ReadString(401954);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(401516);
						lcSql += ResourceStringTable.ReadString(341111);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(397830);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(341596);
						lcSql += ResourceStringTable.ReadString(341111);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(397887);
						lcSql += ResourceStringTable.ReadString(341957);
						lcSql += ResourceStringTable.ReadString(390881);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(391029);
						lcSql += ResourceStringTable.ReadString(391183);
						lcSql += ResourceStringTable.ReadString(391343);
						lcSql += ResourceStringTable.ReadString(391446);
						lcSql += ResourceStringTable.ReadString(391604);
						lcSql += ResourceStringTable.ReadString(391758);
						lcSql += ResourceStringTable.ReadString(391918);
						lcSql += ResourceStringTable.ReadString(392021);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(347708);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(391029);
						lcSql += ResourceStringTable.ReadString(392228);
						lcSql += ResourceStringTable.ReadString(391343);
						lcSql += ResourceStringTable.ReadString(392382);
						lcSql += ResourceStringTable.ReadString(391604);
						lcSql += ResourceStringTable.ReadString(392534);
						lcSql += ResourceStringTable.ReadString(391918);
						lcSql += ResourceStringTable.ReadString(392688);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(397948);
						lcSql += ResourceStringTable.ReadString(341957);
						lcSql += ResourceStringTable.ReadString(390881);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(398059);
						lcSql += ResourceStringTable.ReadString(391446);
						lcSql += ResourceStringTable.ReadString(398213);
						lcSql += ResourceStringTable.ReadString(392021);
						lcSql += ResourceStringTable.ReadString(398367);
						lcSql += ResourceStringTable.ReadString(398424);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(347708);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(398059);
						lcSql += ResourceStringTable.ReadString(392382);
						lcSql += ResourceStringTable.ReadString(398213);
						lcSql += ResourceStringTable.ReadString(392688);
						lcSql += ResourceStringTable.ReadString(398367);
						lcSql += ResourceStringTable.ReadString(398424);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(398485);
						lcSql += ResourceStringTable.ReadString(398687);
						lcSql += ResourceStringTable.ReadString(398736);
						lcSql += ResourceStringTable.ReadString(398785);
						lcSql += ResourceStringTable.ReadString(398836);
						lcSql += ResourceStringTable.ReadString(398891);
						lcSql += ResourceStringTable.ReadString(398946);
						lcSql += ResourceStringTable.ReadString(399003);
						lcSql += ResourceStringTable.ReadString(399060);
						lcSql += ResourceStringTable.ReadString(399111);
						lcSql += ResourceStringTable.ReadString(399162);
						lcSql += ResourceStringTable.ReadString(399213);
						lcSql += ResourceStringTable.ReadString(399276);
						lcSql += ResourceStringTable.ReadString(399339);
						lcSql += ResourceStringTable.ReadString(399396);
						lcSql += ResourceStringTable.ReadString(399453);
						lcSql += ResourceStringTable.ReadString(399510);
						lcSql += ResourceStringTable.ReadString(399567);
						lcSql += ResourceStringTable.ReadString(399616);
						lcSql += ResourceStringTable.ReadString(399665);
						lcSql += ResourceStringTable.ReadString(399714);
						lcSql += ResourceStringTable.ReadString(399763);
						lcSql += ResourceStringTable.ReadString(399812);
						lcSql += ResourceStringTable.ReadString(399867);
						lcSql += ResourceStringTable.ReadString(393331);
						lcSql += ResourceStringTable.ReadString(399922);
						lcSql += ResourceStringTable.ReadString(399973);
						lcSql += ResourceStringTable.ReadString(400028);
						lcSql += ResourceStringTable.ReadString(400083);
						lcSql += ResourceStringTable.ReadString(400138);
						lcSql += ResourceStringTable.ReadString(400193);
						lcSql += ResourceStringTable.ReadString(400254);
						lcSql += ResourceStringTable.ReadString(400315);
						lcSql += ResourceStringTable.ReadString(402045);
						// The filter section opens with string 343292 here instead of 347967, and
						// there are no extra columns, extra conditions or zone, region and branch
						// lists in this family.
						lcSql = lcSql + ResourceStringTable.ReadString(343292) + lcStartdate + lcExchangecode;
						lcSql = lcSql + lcEntirebooktype + lcSettlementno + lcFirmfilter + lcBranchidfilter;
						lcSql = lcSql + tcMainstring + tcSubstring + lcBranchcur + ResourceStringTable.ReadString(13298);
						// The five field strings are each wrapped in 402112 … 386 in the order 4,
						// 5, 2, 1, 3; reordering these lines changes the query text.
						lcSql = lcSql + ResourceStringTable.ReadString(402112) + lcField4 + ResourceStringTable.ReadString(386);
						lcSql = lcSql + ResourceStringTable.ReadString(402112) + lcField5 + ResourceStringTable.ReadString(386);
						lcSql = lcSql + ResourceStringTable.ReadString(402112) + lcField2 + ResourceStringTable.ReadString(386);
						lcSql = lcSql + ResourceStringTable.ReadString(402112) + lcField1 + ResourceStringTable.ReadString(386);
						lcSql = lcSql + ResourceStringTable.ReadString(402112) + lcField3 + ResourceStringTable.ReadString(386);
						lcSql = lcSql + ResourceStringTable.ReadString(393806) + lcMainstring + ResourceStringTable.ReadString(386);
						lcSql = lcSql + ResourceStringTable.ReadString(393806) + lcSubstring + ResourceStringTable.ReadString(287657);
						// lcMainstringNSE is wrapped with string 402165, after lcSubstring, which
						// this family closes with string 287657 rather than 386.
						lcSql = lcSql + ResourceStringTable.ReadString(402165) + lcMainstringNSE + ResourceStringTable.ReadString(386);
						lcSql = lcSql + ResourceStringTable.ReadString(402222) + lcSalescondition + ResourceStringTable.ReadString(13298) + lcEntireproduct;
						lcSql += ResourceStringTable.ReadString(402281);
						lcSql += ResourceStringTable.ReadString(402376);
						lcSql += ResourceStringTable.ReadString(402463);
						lcSql += ResourceStringTable.ReadString(402484);
						if ( tnAngleselection == 1013 || tnAngleselection == 1213 )
						{
							lcSql += ResourceStringTable.ReadString(402527);
						}
						break;
					// The 14 query has no prefix, extra columns or zone lists; its filters follow
					// the wrapped lcMainstring and lcSubstring, and the product list comes before
					// tcMainstring instead of near the end.
					case 14 : 
						lcSql += ResourceStringTable.ReadString(402568);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(341596);
						lcSql += ResourceStringTable.ReadString(341111);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(402633);
						lcSql += ResourceStringTable.ReadString(393431);
						lcSql += ResourceStringTable.ReadString(402690);
						lcSql = lcSql + ResourceStringTable.ReadString(393806) + lcMainstring + ResourceStringTable.ReadString(402846);
						lcSql = lcSql + ResourceStringTable.ReadString(393806) + lcSubstring + ResourceStringTable.ReadString(386) + lcStartdate + lcExchangecode;
						lcSql = lcSql + lcEntirebooktype + lcSettlementno + lcFirmfilter + lcBranchidfilter + lcEntireproduct;
						lcSql = lcSql + tcMainstring + tcSubstring + lcBranchcur + lcSalescondition + ResourceStringTable.ReadString(400624);
						// Ends with string 389705, the same tail selector 9 uses.
						lcSql += ResourceStringTable.ReadString(389705);
						break;
					// Selector 15 runs with column reference 387789, reserved for it, so every
					// fragment built above refers to that reference. The text has four blocks,
					// each containing string 340896 followed by string 403097, lcEntireexchange
					// and string 403174.
					case 15 : 
						lcSql += ResourceStringTable.ReadString(402945);
						lcSql += ResourceStringTable.ReadString(403020);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql = lcSql + ResourceStringTable.ReadString(403097) + lcEntireexchange + ResourceStringTable.ReadString(403174);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(345021);
						lcSql += ResourceStringTable.ReadString(403189);
						lcSql += ResourceStringTable.ReadString(403298);
						lcSql += ResourceStringTable.ReadString(403363);
						lcSql += ResourceStringTable.ReadString(403497);
						lcSql += ResourceStringTable.ReadString(403578);
						lcSql += ResourceStringTable.ReadString(403718);
						lcSql += ResourceStringTable.ReadString(403870);
						lcSql += ResourceStringTable.ReadString(403957);
						lcSql += ResourceStringTable.ReadString(404117);
						lcSql += ResourceStringTable.ReadString(404196);
						lcSql += ResourceStringTable.ReadString(404267);
						lcSql += ResourceStringTable.ReadString(404455);
						lcSql += ResourceStringTable.ReadString(398367);
						lcSql += ResourceStringTable.ReadString(73403);
						lcSql += ResourceStringTable.ReadString(404518);
						lcSql += ResourceStringTable.ReadString(404565);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql = lcSql + ResourceStringTable.ReadString(403097) + lcEntireexchange + ResourceStringTable.ReadString(403174);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(345021);
						lcSql += ResourceStringTable.ReadString(404624);
						lcSql += ResourceStringTable.ReadString(403298);
						lcSql += ResourceStringTable.ReadString(404735);
						lcSql += ResourceStringTable.ReadString(403497);
						lcSql += ResourceStringTable.ReadString(404883);
						lcSql += ResourceStringTable.ReadString(405033);
						lcSql += ResourceStringTable.ReadString(405130);
						lcSql += ResourceStringTable.ReadString(405286);
						lcSql += ResourceStringTable.ReadString(405454);
						lcSql += ResourceStringTable.ReadString(405557);
						lcSql += ResourceStringTable.ReadString(405733);
						lcSql += ResourceStringTable.ReadString(403870);
						lcSql += ResourceStringTable.ReadString(405828);
						lcSql += ResourceStringTable.ReadString(404117);
						lcSql += ResourceStringTable.ReadString(404196);
						lcSql += ResourceStringTable.ReadString(406032);
						lcSql += ResourceStringTable.ReadString(404455);
						lcSql += ResourceStringTable.ReadString(398367);
						lcSql += ResourceStringTable.ReadString(73403);
						lcSql += ResourceStringTable.ReadString(404518);
						lcSql += ResourceStringTable.ReadString(406107);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql = lcSql + ResourceStringTable.ReadString(403097) + lcEntireexchange + ResourceStringTable.ReadString(403174);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(345021);
						lcSql += ResourceStringTable.ReadString(404624);
						lcSql += ResourceStringTable.ReadString(403298);
						lcSql += ResourceStringTable.ReadString(406172);
						lcSql += ResourceStringTable.ReadString(403497);
						lcSql += ResourceStringTable.ReadString(404883);
						lcSql += ResourceStringTable.ReadString(405033);
						lcSql += ResourceStringTable.ReadString(405130);
						lcSql += ResourceStringTable.ReadString(405286);
						lcSql += ResourceStringTable.ReadString(405454);
						lcSql += ResourceStringTable.ReadString(405557);
						lcSql += ResourceStringTable.ReadString(405733);
						lcSql += ResourceStringTable.ReadString(403870);
						lcSql += ResourceStringTable.ReadString(405828);
						lcSql += ResourceStringTable.ReadString(404117);
						lcSql += ResourceStringTable.ReadString(404196);
						lcSql += ResourceStringTable.ReadString(406032);
						lcSql += ResourceStringTable.ReadString(404455);
						lcSql += ResourceStringTable.ReadString(398367);
						lcSql += ResourceStringTable.ReadString(73403);
						lcSql += ResourceStringTable.ReadString(404518);
						lcSql += ResourceStringTable.ReadString(406320);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql = lcSql + ResourceStringTable.ReadString(403097) + lcEntireexchange + ResourceStringTable.ReadString(403174);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(406383);
						lcSql += ResourceStringTable.ReadString(406428);
						lcSql += ResourceStringTable.ReadString(406541);
						lcSql += ResourceStringTable.ReadString(406602);
						lcSql += ResourceStringTable.ReadString(406721);
						lcSql += ResourceStringTable.ReadString(406853);
						lcSql += ResourceStringTable.ReadString(406920);
						lcSql += ResourceStringTable.ReadString(407060);
						lcSql += ResourceStringTable.ReadString(69306);
						lcSql += ResourceStringTable.ReadString(407119);
						lcSql += ResourceStringTable.ReadString(407285);
						lcSql += ResourceStringTable.ReadString(407328);
						lcSql += ResourceStringTable.ReadString(407389);
						lcSql += ResourceStringTable.ReadString(407434);
						// Filter section as in the 13 family, opened by string 343292; the sales
						// condition follows the branch pieces directly, and no product list is
						// spliced in.
						lcSql = lcSql + ResourceStringTable.ReadString(343292) + lcStartdate + lcExchangecode;
						lcSql = lcSql + lcEntirebooktype + lcSettlementno + lcFirmfilter + lcBranchidfilter;
						lcSql = lcSql + tcMainstring + tcSubstring + lcBranchcur + lcSalescondition + ResourceStringTable.ReadString(13298);
						lcSql += ResourceStringTable.ReadString(407513);
						lcSql += ResourceStringTable.ReadString(407624);
						lcSql += ResourceStringTable.ReadString(407725);
						lcSql += ResourceStringTable.ReadString(407818);
						lcSql += ResourceStringTable.ReadString(348722);
						lcSql += ResourceStringTable.ReadString(407883);
						lcSql += ResourceStringTable.ReadString(407932);
						break;
					// The 20, 21, 22, 31 and 34 families share one body; the inner switch sets
					// columns, tail, extra pieces and the zone, region and branch lists, and the
					// prefix is picked after it.
					case 20 : 
					case 21 : 
					case 22 : 
					case 31 : 
					case 34 : 
					case 220 : 
					case 221 : 
					case 222 : 
					case 231 : 
					case 234 : 
					case 1020 : 
					case 1021 : 
					case 1022 : 
					case 1031 : 
					case 1034 : 
					case 1220 : 
					case 1221 : 
					case 1222 : 
					case 1231 : 
					case 1234 : 
						// Cleared so the 21 form, whose zone and region blocks append with +=,
						// starts from empty strings.
						lcExtracolumns = "";
						lcExtraconditions = "";
						switch(lnAngleselection)
						{
							case 20 : 
							case 220 : 
							case 1020 : 
							case 1220 : 
								// The 20 family's column list is the 7 family's list with string
								// 388426 in place of 388731 at the front.
								lcColumnlist = ResourceStringTable.ReadString(388426);
								if ( tnAngleselection == 1020 || tnAngleselection == 1220 )
								{
									lcColumnlist += ResourceStringTable.ReadString(388792);
								}
								lcColumnlist += ResourceStringTable.ReadString(357441);
								lcColumnlist += ResourceStringTable.ReadString(357534);
								lcColumnlist += ResourceStringTable.ReadString(357627);
								lcColumnlist += ResourceStringTable.ReadString(357716);
								lcColumnlist += ResourceStringTable.ReadString(357805);
								lcColumnlist += ResourceStringTable.ReadString(359803);
								lcColumnlist += ResourceStringTable.ReadString(357963);
								lcColumnlist += ResourceStringTable.ReadString(358036);
								lcColumnlist += ResourceStringTable.ReadString(358109);
								lcColumnlist += ResourceStringTable.ReadString(358188);
								lcColumnlist += ResourceStringTable.ReadString(358271);
								lcColumnlist += ResourceStringTable.ReadString(358348);
								lcColumnlist += ResourceStringTable.ReadString(358429);
								lcColumnlist += ResourceStringTable.ReadString(358520);
								lcColumnlist += ResourceStringTable.ReadString(358619);
								if ( tnAngleselection == 1020 || tnAngleselection == 1220 )
								{
									lcTailclause = ResourceStringTable.ReadString(407979);
									lcTailclause += ResourceStringTable.ReadString(388890);
								}
								else
								{
									lcTailclause = ResourceStringTable.ReadString(389734);
								}
								// Extra column 408014 and the financial-year condition come first,
								// then column 296763 and the four condition strings are always
								// added; the flags below only build the filter lists.
								lcExtracolumns = ResourceStringTable.ReadString(408014);
								lcExtraconditions = ResourceStringTable.ReadString(343623) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
								lcExtracolumns += ResourceStringTable.ReadString(296763);
								lcExtraconditions += ResourceStringTable.ReadString(333037);
								lcExtraconditions += ResourceStringTable.ReadString(297307);
								lcExtraconditions += ResourceStringTable.ReadString(297497);
								lcExtraconditions += ResourceStringTable.ReadString(297618);
								if ( tnEntireZone == 0 )
								{
									lcEntireZone = ResourceStringTable.ReadString(297723) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
								}
								if ( tnEntireregion == 0 )
								{
									lcEntireregion = ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
								}
								if ( tnEntirebranch == 0 )
								{
									lcEntirebranch = lcEntirebranch + ResourceStringTable.ReadString(333189) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(333228)) + ResourceStringTable.ReadString(1158);
								}
								break;
							case 21 : 
							case 221 : 
							case 1021 : 
							case 1221 : 
								// The 21 family reuses the 5 family's column list 388273 and tail
								// 388332, but unlike 5 it builds zone, region and branch lists
								// under the add-once rule.
								lcColumnlist = ResourceStringTable.ReadString(388273);
								if ( tnAngleselection == 1021 || tnAngleselection == 1221 )
								{
									lcColumnlist += ResourceStringTable.ReadString(388792);
								}
								lcTailclause = ResourceStringTable.ReadString(388332);
								if ( tnAngleselection == 1021 || tnAngleselection == 1221 )
								{
									lcTailclause += ResourceStringTable.ReadString(389916);
								}
								if ( tnEntireZone == 0 )
								{
									lcExtracolumns += ResourceStringTable.ReadString(296763);
									lcExtraconditions += ResourceStringTable.ReadString(333037);
									lcExtraconditions += ResourceStringTable.ReadString(297307);
									lcExtraconditions += ResourceStringTable.ReadString(297497);
									lcExtraconditions += ResourceStringTable.ReadString(297618);
									lcEntireZone = ResourceStringTable.ReadString(297723) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
								}
								if ( tnEntireregion == 0 )
								{
									if ( tnEntireZone == 0 )
									{
										lcEntireregion = ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
									}
									else
									{
										lcExtracolumns += ResourceStringTable.ReadString(389561);
										lcExtraconditions += ResourceStringTable.ReadString(333037);
										lcExtraconditions += ResourceStringTable.ReadString(297307);
										lcEntireregion = ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
									}
								}
								if ( tnEntirebranch == 0 )
								{
									lcEntirebranch = lcEntirebranch + ResourceStringTable.ReadString(333189) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(333228)) + ResourceStringTable.ReadString(1158);
								}
								break;
							case 22 : 
							case 222 : 
							case 1022 : 
							case 1222 : 
								// The 22 family follows the add-once rule with its own strings:
								// its base condition is already 333037, so the zone block adds
								// column 362772 and strings 297307, 297497 and 297618, and a
								// region-only filter adds column 408160 and string 297307.
								lcColumnlist = ResourceStringTable.ReadString(408045);
								if ( tnAngleselection == 1022 || tnAngleselection == 1222 )
								{
									lcColumnlist += ResourceStringTable.ReadString(388792);
								}
								lcColumnlist += ResourceStringTable.ReadString(357805);
								if ( tnAngleselection == 1022 || tnAngleselection == 1222 )
								{
									lcTailclause = ResourceStringTable.ReadString(408098);
									lcTailclause += ResourceStringTable.ReadString(388890);
								}
								else
								{
									lcTailclause = ResourceStringTable.ReadString(389887);
								}
								lcExtracolumns = ResourceStringTable.ReadString(408129);
								lcExtraconditions = ResourceStringTable.ReadString(333037);
								if ( tnEntireZone == 0 )
								{
									lcExtracolumns += ResourceStringTable.ReadString(362772);
									lcExtraconditions += ResourceStringTable.ReadString(297307);
									lcExtraconditions += ResourceStringTable.ReadString(297497);
									lcExtraconditions += ResourceStringTable.ReadString(297618);
									lcEntireZone = ResourceStringTable.ReadString(297723) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
								}
								if ( tnEntireregion == 0 )
								{
									if ( tnEntireZone == 0 )
									{
										lcEntireregion = ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
									}
									else
									{
										lcExtracolumns += ResourceStringTable.ReadString(408160);
										lcExtraconditions += ResourceStringTable.ReadString(297307);
										lcEntireregion = ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
									}
								}
								if ( tnEntirebranch == 0 )
								{
									lcEntirebranch = lcEntirebranch + ResourceStringTable.ReadString(333189) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(333228)) + ResourceStringTable.ReadString(1158);
								}
								break;
							case 34 : 
							case 234 : 
							case 1034 : 
							case 1234 : 
								// The 34 and 31 families always add column 296763 and strings
								// 333037, 297307 and 362899, like the 17 and 30 families.
								lcColumnlist = ResourceStringTable.ReadString(363198);
								lcColumnlist += ResourceStringTable.ReadString(362618);
								if ( tnAngleselection == 1034 || tnAngleselection == 1234 )
								{
									lcColumnlist += ResourceStringTable.ReadString(388792);
								}
								lcTailclause = ResourceStringTable.ReadString(378564);
								if ( tnAngleselection == 1034 || tnAngleselection == 1234 )
								{
									lcTailclause += ResourceStringTable.ReadString(389916);
								}
								lcExtracolumns = ResourceStringTable.ReadString(296763);
								lcExtraconditions = ResourceStringTable.ReadString(333037);
								lcExtraconditions += ResourceStringTable.ReadString(297307);
								lcExtraconditions += ResourceStringTable.ReadString(362899);
								if ( tnEntireZone == 0 )
								{
									lcEntireZone = ResourceStringTable.ReadString(297723) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
								}
								if ( tnEntireregion == 0 )
								{
									lcEntireregion = ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
								}
								if ( tnEntirebranch == 0 )
								{
									lcEntirebranch = lcEntirebranch + ResourceStringTable.ReadString(333189) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(333228)) + ResourceStringTable.ReadString(1158);
								}
								break;
							case 31 : 
							case 231 : 
							case 1031 : 
							case 1231 : 
								lcColumnlist = ResourceStringTable.ReadString(363123);
								lcColumnlist += ResourceStringTable.ReadString(362450);
								if ( tnAngleselection == 1031 || tnAngleselection == 1231 )
								{
									lcColumnlist += ResourceStringTable.ReadString(388792);
								}
								lcTailclause = ResourceStringTable.ReadString(378639);
								if ( tnAngleselection == 1031 || tnAngleselection == 1231 )
								{
									lcTailclause += ResourceStringTable.ReadString(389916);
								}
								lcExtracolumns = ResourceStringTable.ReadString(296763);
								lcExtraconditions = ResourceStringTable.ReadString(333037);
								lcExtraconditions += ResourceStringTable.ReadString(297307);
								lcExtraconditions += ResourceStringTable.ReadString(362899);
								if ( tnEntireZone == 0 )
								{
									lcEntireZone = ResourceStringTable.ReadString(297723) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
								}
								if ( tnEntireregion == 0 )
								{
									lcEntireregion = ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
								}
								if ( tnEntirebranch == 0 )
								{
									lcEntirebranch = lcEntirebranch + ResourceStringTable.ReadString(333189) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(333228)) + ResourceStringTable.ReadString(1158);
								}
								break;
						}
						// The 20 family takes 390143 and the rest 390228, but only when glOleclass
						// is false or llSwitch is true; otherwise the prefix is string 13298. The
						// 20/220 test uses Math.Abs while 1020/1220 compare the signed value, so
						// -1020 gets the plain 20 columns from the switch above and prefix 390228.
						if ( Math.Abs(tnAngleselection) == 20 || Math.Abs(tnAngleselection) == 220 || tnAngleselection == 1020 || tnAngleselection == 1220 )
						{
							lcPrefix = ( !loVelmera.glOleclass || llSwitch ) ? ResourceStringTable.ReadString(390143) : ResourceStringTable.ReadString(13298);
						}
						else
						{
							lcPrefix = ( !loVelmera.glOleclass || llSwitch ) ? ResourceStringTable.ReadString(390228) : ResourceStringTable.ReadString(13298);
						}
						lcSql = lcSql + ResourceStringTable.ReadString(150949) + lcPrefix + ResourceStringTable.ReadString(13298) + lcColumnlist;
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(390269);
						lcSql += ResourceStringTable.ReadString(341111);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(408225);
						lcSql += ResourceStringTable.ReadString(408296);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(390514);
						lcSql += ResourceStringTable.ReadString(341111);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(408351);
						lcSql += ResourceStringTable.ReadString(408422);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(341596);
						lcSql += ResourceStringTable.ReadString(341111);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(408477);
						lcSql += ResourceStringTable.ReadString(408544);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(341596);
						lcSql += ResourceStringTable.ReadString(341111);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(341734);
						lcSql += ResourceStringTable.ReadString(341957);
						lcSql += ResourceStringTable.ReadString(390881);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(391029);
						lcSql += ResourceStringTable.ReadString(391183);
						lcSql += ResourceStringTable.ReadString(391343);
						lcSql += ResourceStringTable.ReadString(391446);
						lcSql += ResourceStringTable.ReadString(391604);
						lcSql += ResourceStringTable.ReadString(391758);
						lcSql += ResourceStringTable.ReadString(391918);
						lcSql += ResourceStringTable.ReadString(392021);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(347708);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(391029);
						lcSql += ResourceStringTable.ReadString(392228);
						lcSql += ResourceStringTable.ReadString(391343);
						lcSql += ResourceStringTable.ReadString(392382);
						lcSql += ResourceStringTable.ReadString(391604);
						lcSql += ResourceStringTable.ReadString(392534);
						lcSql += ResourceStringTable.ReadString(391918);
						lcSql += ResourceStringTable.ReadString(392688);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(408597);
						lcSql += ResourceStringTable.ReadString(408714);
						lcSql += ResourceStringTable.ReadString(341957);
						lcSql += ResourceStringTable.ReadString(390881);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(391029);
						lcSql += ResourceStringTable.ReadString(391183);
						lcSql += ResourceStringTable.ReadString(391343);
						lcSql += ResourceStringTable.ReadString(391446);
						lcSql += ResourceStringTable.ReadString(391604);
						lcSql += ResourceStringTable.ReadString(391758);
						lcSql += ResourceStringTable.ReadString(391918);
						lcSql += ResourceStringTable.ReadString(392021);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(347708);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(391029);
						lcSql += ResourceStringTable.ReadString(392228);
						lcSql += ResourceStringTable.ReadString(391343);
						lcSql += ResourceStringTable.ReadString(392382);
						lcSql += ResourceStringTable.ReadString(391604);
						lcSql += ResourceStringTable.ReadString(392534);
						lcSql += ResourceStringTable.ReadString(391918);
						lcSql += ResourceStringTable.ReadString(392688);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(392840);
						lcSql += ResourceStringTable.ReadString(408767);
						lcSql += ResourceStringTable.ReadString(408830);
						lcSql += ResourceStringTable.ReadString(392949);
						lcSql += ResourceStringTable.ReadString(408891);
						lcSql += ResourceStringTable.ReadString(408976);
						lcSql += ResourceStringTable.ReadString(409045);
						lcSql += ResourceStringTable.ReadString(409128);
						lcSql += ResourceStringTable.ReadString(393004);
						lcSql += ResourceStringTable.ReadString(409197);
						lcSql += ResourceStringTable.ReadString(409258);
						lcSql += ResourceStringTable.ReadString(409313);
						lcSql += ResourceStringTable.ReadString(409374);
						lcSql += ResourceStringTable.ReadString(409433);
						lcSql += ResourceStringTable.ReadString(409482);
						lcSql += ResourceStringTable.ReadString(409539);
						// Filter order matches the 7 family up to the extra conditions, which are
						// closed here by string 396462; after the wrapped lcMainstring,
						// lcSubstring, sales condition and product list, the zone, region and
						// branch lists come last, each preceded by string 13298.
						lcSql = lcSql + ResourceStringTable.ReadString(393431) + lcExtracolumns + ResourceStringTable.ReadString(347967) + lcStartdate + lcExchangecode;
						lcSql = lcSql + lcEntirebooktype + lcSettlementno + lcFirmfilter + lcBranchidfilter;
						lcSql = lcSql + tcMainstring + tcSubstring + lcBranchcur + lcExtraconditions + ResourceStringTable.ReadString(396462);
						lcSql = lcSql + ResourceStringTable.ReadString(409592) + lcMainstring + ResourceStringTable.ReadString(168322);
						lcSql += ResourceStringTable.ReadString(409677);
						lcSql = lcSql + ResourceStringTable.ReadString(409774) + lcSubstring + ResourceStringTable.ReadString(168322);
						lcSql = lcSql + ResourceStringTable.ReadString(409813) + lcSalescondition + ResourceStringTable.ReadString(13298) + lcEntireproduct;
						lcSql = lcSql + ResourceStringTable.ReadString(13298) + lcEntireZone + ResourceStringTable.ReadString(13298) + lcEntireregion + ResourceStringTable.ReadString(13298) + lcEntirebranch;
						lcSql = lcSql + ResourceStringTable.ReadString(343987) + lcTailclause;
						break;
					// The 25, 35, 55 and 56 families are told apart by the absolute selector, so
					// unlike most groups a negative value such as -1025 still takes the 1000-range
					// column list with string 388792 and tail piece 388890.
					case 25 : 
					case 35 : 
					case 55 : 
					case 56 : 
					case 225 : 
					case 235 : 
					case 255 : 
					case 256 : 
					case 1025 : 
					case 1035 : 
					case 1055 : 
					case 1056 : 
					case 1225 : 
					case 1235 : 
					case 1255 : 
					case 1256 : 
						if ( Math.Abs(tnAngleselection) == 25 || Math.Abs(tnAngleselection) == 225 || Math.Abs(tnAngleselection) == 1025 || Math.Abs(tnAngleselection) == 1225 )
						{
							if ( Math.Abs(tnAngleselection) == 1025 || Math.Abs(tnAngleselection) == 1225 )
							{
								lcColumnlist = ResourceStringTable.ReadString(409900);
								lcColumnlist += ResourceStringTable.ReadString(409965);
								lcColumnlist += ResourceStringTable.ReadString(388792);
								lcColumnlist += ResourceStringTable.ReadString(362150);
								lcTailclause = ResourceStringTable.ReadString(410042);
								lcTailclause += ResourceStringTable.ReadString(388890);
							}
							else
							{
								lcColumnlist = ResourceStringTable.ReadString(409900);
								lcColumnlist += ResourceStringTable.ReadString(409965);
								lcColumnlist += ResourceStringTable.ReadString(362150);
								lcTailclause = ResourceStringTable.ReadString(380101);
							}
							// Each branch sets its own prefix pair; when glOleclass is set and the
							// probe found no rows, every branch of this family falls back to
							// string 13298.
							lcPrefix = ( !loVelmera.glOleclass || llSwitch ) ? ResourceStringTable.ReadString(410075) : ResourceStringTable.ReadString(13298);
							lcExtracolumns = ResourceStringTable.ReadString(410186);
							lcExtraconditions = ResourceStringTable.ReadString(343623) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
							lcExtraconditions += ResourceStringTable.ReadString(379243);
						}
						else if ( Math.Abs(tnAngleselection) == 56 || Math.Abs(tnAngleselection) == 256 || Math.Abs(tnAngleselection) == 1056 || Math.Abs(tnAngleselection) == 1256 )
						{
							if ( Math.Abs(tnAngleselection) == 1056 || Math.Abs(tnAngleselection) == 1256 )
							{
								lcColumnlist = ResourceStringTable.ReadString(410245);
								lcColumnlist += ResourceStringTable.ReadString(410320);
								lcColumnlist += ResourceStringTable.ReadString(388792);
								lcColumnlist += ResourceStringTable.ReadString(362150);
								lcTailclause = ResourceStringTable.ReadString(410433);
								lcTailclause += ResourceStringTable.ReadString(388890);
							}
							else
							{
								lcColumnlist = ResourceStringTable.ReadString(410476);
								lcColumnlist += ResourceStringTable.ReadString(410320);
								lcColumnlist += ResourceStringTable.ReadString(362150);
								lcTailclause = ResourceStringTable.ReadString(380378);
							}
							lcPrefix = ( !loVelmera.glOleclass || llSwitch ) ? ResourceStringTable.ReadString(410551) : ResourceStringTable.ReadString(13298);
							lcExtracolumns = ResourceStringTable.ReadString(410676);
							// The 56 and 55 branches start their conditions with string 410763 and
							// put the financial year between string 379411 and a branch-specific
							// closing string, 410915 or 411503.
							lcExtraconditions = ResourceStringTable.ReadString(410763);
							lcExtraconditions = lcExtraconditions + ResourceStringTable.ReadString(379411) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(410915);
							lcExtraconditions += ResourceStringTable.ReadString(380479);
						}
						else if ( Math.Abs(tnAngleselection) == 55 || Math.Abs(tnAngleselection) == 255 || Math.Abs(tnAngleselection) == 1055 || Math.Abs(tnAngleselection) == 1255 )
						{
							if ( Math.Abs(tnAngleselection) == 1055 || Math.Abs(tnAngleselection) == 1255 )
							{
								lcColumnlist = ResourceStringTable.ReadString(411034);
								lcColumnlist += ResourceStringTable.ReadString(411125);
								lcColumnlist += ResourceStringTable.ReadString(388792);
								lcColumnlist += ResourceStringTable.ReadString(362150);
								lcTailclause = ResourceStringTable.ReadString(411238);
								lcTailclause += ResourceStringTable.ReadString(388890);
							}
							else
							{
								lcColumnlist = ResourceStringTable.ReadString(411034);
								lcColumnlist += ResourceStringTable.ReadString(411125);
								lcColumnlist += ResourceStringTable.ReadString(362150);
								lcTailclause = ResourceStringTable.ReadString(381022);
							}
							lcPrefix = ( !loVelmera.glOleclass || llSwitch ) ? ResourceStringTable.ReadString(411289) : ResourceStringTable.ReadString(13298);
							lcExtracolumns = ResourceStringTable.ReadString(411414);
							lcExtraconditions = ResourceStringTable.ReadString(410763);
							lcExtraconditions = lcExtraconditions + ResourceStringTable.ReadString(379411) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(411503);
							lcExtraconditions += ResourceStringTable.ReadString(381131);
						}
						else
						{
							// The remaining values are the 35 variants; 1035 and 1235 take the
							// 1000-range columns, while 35 and 235 use a different three-piece
							// list.
							if ( Math.Abs(tnAngleselection) == 1235 || Math.Abs(tnAngleselection) == 1035 )
							{
								lcColumnlist = ResourceStringTable.ReadString(411622);
								lcColumnlist += ResourceStringTable.ReadString(362055);
								lcColumnlist += ResourceStringTable.ReadString(388792);
								lcColumnlist += ResourceStringTable.ReadString(362150);
								lcTailclause = ResourceStringTable.ReadString(411695);
								lcTailclause += ResourceStringTable.ReadString(388890);
							}
							else
							{
								lcColumnlist = ResourceStringTable.ReadString(411736);
								lcColumnlist += ResourceStringTable.ReadString(381482);
								lcColumnlist += ResourceStringTable.ReadString(380038);
								lcTailclause = ResourceStringTable.ReadString(411803);
							}
							lcPrefix = ( !loVelmera.glOleclass || llSwitch ) ? ResourceStringTable.ReadString(411838) : ResourceStringTable.ReadString(13298);
							lcExtracolumns = ResourceStringTable.ReadString(411949);
							lcExtraconditions = ResourceStringTable.ReadString(343623) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
							lcExtraconditions += ResourceStringTable.ReadString(381646);
						}
						// All four branches then share the add-once zone and region rule and the
						// branch list.
						if ( tnEntireZone == 0 )
						{
							lcExtracolumns += ResourceStringTable.ReadString(296763);
							lcExtraconditions += ResourceStringTable.ReadString(333037);
							lcExtraconditions += ResourceStringTable.ReadString(297307);
							lcExtraconditions += ResourceStringTable.ReadString(297497);
							lcExtraconditions += ResourceStringTable.ReadString(297618);
							lcEntireZone = ResourceStringTable.ReadString(297723) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
						}
						if ( tnEntireregion == 0 )
						{
							if ( tnEntireZone == 0 )
							{
								lcEntireregion = ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
							}
							else
							{
								lcExtracolumns += ResourceStringTable.ReadString(389561);
								lcExtraconditions += ResourceStringTable.ReadString(333037);
								lcExtraconditions += ResourceStringTable.ReadString(297307);
								lcEntireregion = ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
							}
						}
						if ( tnEntirebranch == 0 )
						{
							lcEntirebranch = lcEntirebranch + ResourceStringTable.ReadString(333189) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(333228)) + ResourceStringTable.ReadString(1158);
						}
						lcSql = lcSql + ResourceStringTable.ReadString(150949) + lcPrefix + ResourceStringTable.ReadString(13298) + lcColumnlist;
						lcSql += ResourceStringTable.ReadString(412010);
						lcSql += ResourceStringTable.ReadString(412045);
						lcSql += ResourceStringTable.ReadString(412229);
						lcSql += ResourceStringTable.ReadString(347708);
						lcSql += ResourceStringTable.ReadString(74538);
						lcSql += ResourceStringTable.ReadString(412326);
						lcSql += ResourceStringTable.ReadString(412010);
						lcSql += ResourceStringTable.ReadString(412391);
						lcSql += ResourceStringTable.ReadString(412229);
						lcSql += ResourceStringTable.ReadString(347708);
						lcSql += ResourceStringTable.ReadString(74538);
						lcSql += ResourceStringTable.ReadString(412575);
						lcSql += ResourceStringTable.ReadString(412010);
						lcSql += ResourceStringTable.ReadString(412640);
						lcSql += ResourceStringTable.ReadString(412229);
						lcSql += ResourceStringTable.ReadString(347708);
						lcSql += ResourceStringTable.ReadString(74538);
						lcSql += ResourceStringTable.ReadString(412780);
						lcSql += ResourceStringTable.ReadString(412010);
						lcSql += ResourceStringTable.ReadString(412045);
						lcSql += ResourceStringTable.ReadString(412229);
						lcSql += ResourceStringTable.ReadString(412391);
						lcSql += ResourceStringTable.ReadString(412841);
						lcSql += ResourceStringTable.ReadString(347708);
						lcSql += ResourceStringTable.ReadString(74538);
						lcSql += ResourceStringTable.ReadString(412944);
						lcSql += ResourceStringTable.ReadString(341957);
						lcSql += ResourceStringTable.ReadString(390881);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(391029);
						lcSql += ResourceStringTable.ReadString(391183);
						lcSql += ResourceStringTable.ReadString(391343);
						lcSql += ResourceStringTable.ReadString(391446);
						lcSql += ResourceStringTable.ReadString(391604);
						lcSql += ResourceStringTable.ReadString(391758);
						lcSql += ResourceStringTable.ReadString(391918);
						lcSql += ResourceStringTable.ReadString(392021);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(347708);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(391029);
						lcSql += ResourceStringTable.ReadString(392228);
						lcSql += ResourceStringTable.ReadString(391343);
						lcSql += ResourceStringTable.ReadString(392382);
						lcSql += ResourceStringTable.ReadString(391604);
						lcSql += ResourceStringTable.ReadString(392534);
						lcSql += ResourceStringTable.ReadString(391918);
						lcSql += ResourceStringTable.ReadString(392688);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(392840);
						lcSql += ResourceStringTable.ReadString(392949);
						lcSql += ResourceStringTable.ReadString(393004);
						lcSql += ResourceStringTable.ReadString(393081);
						lcSql += ResourceStringTable.ReadString(393144);
						lcSql += ResourceStringTable.ReadString(393203);
						lcSql += ResourceStringTable.ReadString(393270);
						lcSql += ResourceStringTable.ReadString(393331);
						lcSql += ResourceStringTable.ReadString(413009);
						lcSql = lcSql + ResourceStringTable.ReadString(413058) + lcExtracolumns;
						lcSql = lcSql + ResourceStringTable.ReadString(347967) + lcStartdate + lcExchangecode;
						lcSql = lcSql + lcEntirebooktype + lcSettlementno + lcFirmfilter + lcBranchidfilter;
						// In this family the extra conditions and the zone, region and branch
						// lists follow the branch id fragment and come before tcMainstring, unlike
						// the other families, which place them after tcSubstring.
						lcSql = lcSql + lcExtraconditions + lcEntireZone + lcEntireregion + lcEntirebranch;
						lcSql = lcSql + tcMainstring + tcSubstring + lcBranchcur + ResourceStringTable.ReadString(13298);
						lcSql += ResourceStringTable.ReadString(413091);
						lcSql = lcSql + ResourceStringTable.ReadString(413146) + lcMainstring + ResourceStringTable.ReadString(386);
						lcSql += ResourceStringTable.ReadString(413199);
						lcSql += ResourceStringTable.ReadString(413254);
						lcSql = lcSql + ResourceStringTable.ReadString(413146) + lcSubstring + ResourceStringTable.ReadString(386);
						lcSql += ResourceStringTable.ReadString(413309);
						// Sales condition and product list, then string 313858 and the tail chosen
						// in the branches above.
						lcSql = lcSql + ResourceStringTable.ReadString(413364) + lcSalescondition + ResourceStringTable.ReadString(13298) + lcEntireproduct;
						lcSql += ResourceStringTable.ReadString(313858);
						lcSql += lcTailclause;
						break;
					// The same text is built for 26, 226, 1026 and 1226, because nothing in this
					// case looks at the selector. There is no column list or tail variable; extra
					// columns and conditions come only from the zone and region blocks, so with
					// tnEntireZone and tnEntireregion both nonzero they stay empty.
					case 26 : 
					case 226 : 
					case 1026 : 
					case 1226 : 
						if ( tnEntireZone == 0 )
						{
							lcExtracolumns += ResourceStringTable.ReadString(296763);
							lcExtraconditions += ResourceStringTable.ReadString(333037);
							lcExtraconditions += ResourceStringTable.ReadString(297307);
							lcExtraconditions += ResourceStringTable.ReadString(297497);
							lcExtraconditions += ResourceStringTable.ReadString(297618);
							lcEntireZone = ResourceStringTable.ReadString(297723) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
						}
						if ( tnEntireregion == 0 )
						{
							if ( tnEntireZone == 0 )
							{
								lcEntireregion = ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
							}
							else
							{
								lcExtracolumns += ResourceStringTable.ReadString(389561);
								lcExtraconditions += ResourceStringTable.ReadString(333037);
								lcExtraconditions += ResourceStringTable.ReadString(297307);
								lcEntireregion = ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
							}
						}
						if ( tnEntirebranch == 0 )
						{
							lcEntirebranch = lcEntirebranch + ResourceStringTable.ReadString(333189) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(333228)) + ResourceStringTable.ReadString(1158);
						}
						// Prefix 390228, or string 13298 when glOleclass is set and the probe
						// found no rows.
						lcPrefix = ( !loVelmera.glOleclass || llSwitch ) ? ResourceStringTable.ReadString(390228) : ResourceStringTable.ReadString(13298);
						lcSql = lcSql + ResourceStringTable.ReadString(150949) + lcPrefix + ResourceStringTable.ReadString(13298);
						lcSql += ResourceStringTable.ReadString(413419);
						lcSql += ResourceStringTable.ReadString(413508);
						lcSql += ResourceStringTable.ReadString(412010);
						lcSql += ResourceStringTable.ReadString(412045);
						lcSql += ResourceStringTable.ReadString(412229);
						lcSql += ResourceStringTable.ReadString(347708);
						lcSql += ResourceStringTable.ReadString(74538);
						lcSql += ResourceStringTable.ReadString(413597);
						lcSql += ResourceStringTable.ReadString(412010);
						lcSql += ResourceStringTable.ReadString(412391);
						lcSql += ResourceStringTable.ReadString(412229);
						lcSql += ResourceStringTable.ReadString(347708);
						lcSql += ResourceStringTable.ReadString(74538);
						lcSql += ResourceStringTable.ReadString(413670);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(341596);
						lcSql += ResourceStringTable.ReadString(341111);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(408477);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql += ResourceStringTable.ReadString(341596);
						lcSql += ResourceStringTable.ReadString(341111);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(341734);
						lcSql += ResourceStringTable.ReadString(341957);
						lcSql += ResourceStringTable.ReadString(390881);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(391029);
						lcSql += ResourceStringTable.ReadString(391183);
						lcSql += ResourceStringTable.ReadString(391343);
						lcSql += ResourceStringTable.ReadString(391446);
						lcSql += ResourceStringTable.ReadString(391604);
						lcSql += ResourceStringTable.ReadString(391758);
						lcSql += ResourceStringTable.ReadString(391918);
						lcSql += ResourceStringTable.ReadString(392021);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(347708);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(391029);
						lcSql += ResourceStringTable.ReadString(392228);
						lcSql += ResourceStringTable.ReadString(391343);
						lcSql += ResourceStringTable.ReadString(392382);
						lcSql += ResourceStringTable.ReadString(391604);
						lcSql += ResourceStringTable.ReadString(392534);
						lcSql += ResourceStringTable.ReadString(391918);
						lcSql += ResourceStringTable.ReadString(392688);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(408597);
						lcSql += ResourceStringTable.ReadString(341957);
						lcSql += ResourceStringTable.ReadString(390881);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(391029);
						lcSql += ResourceStringTable.ReadString(391183);
						lcSql += ResourceStringTable.ReadString(391343);
						lcSql += ResourceStringTable.ReadString(391446);
						lcSql += ResourceStringTable.ReadString(391604);
						lcSql += ResourceStringTable.ReadString(391758);
						lcSql += ResourceStringTable.ReadString(391918);
						lcSql += ResourceStringTable.ReadString(392021);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(347708);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(391029);
						lcSql += ResourceStringTable.ReadString(392228);
						lcSql += ResourceStringTable.ReadString(391343);
						lcSql += ResourceStringTable.ReadString(392382);
						lcSql += ResourceStringTable.ReadString(391604);
						lcSql += ResourceStringTable.ReadString(392534);
						lcSql += ResourceStringTable.ReadString(391918);
						lcSql += ResourceStringTable.ReadString(392688);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(392840);
						lcSql += ResourceStringTable.ReadString(413743);
						lcSql = lcSql + ResourceStringTable.ReadString(413830) + lcExtracolumns;
						lcSql = lcSql + ResourceStringTable.ReadString(413923) + lcStartdate + lcExchangecode;
						lcSql = lcSql + lcEntirebooktype + lcSettlementno + lcFirmfilter + lcBranchidfilter;
						lcSql = lcSql + tcMainstring + tcSubstring + lcBranchcur + lcExtraconditions + ResourceStringTable.ReadString(13298);
						lcSql = lcSql + lcEntireZone + lcEntireregion + lcEntirebranch;
						lcSql += ResourceStringTable.ReadString(413948);
						lcSql = lcSql + ResourceStringTable.ReadString(414011) + lcMainstring + ResourceStringTable.ReadString(287657);
						lcSql += ResourceStringTable.ReadString(414072);
						lcSql += ResourceStringTable.ReadString(414135);
						lcSql = lcSql + ResourceStringTable.ReadString(414011) + lcSubstring + ResourceStringTable.ReadString(287657);
						lcSql += ResourceStringTable.ReadString(414198);
						lcSql = lcSql + ResourceStringTable.ReadString(414261) + lcSalescondition + ResourceStringTable.ReadString(13298);
						lcSql += ResourceStringTable.ReadString(414324);
						lcSql += ResourceStringTable.ReadString(414419);
						lcSql += ResourceStringTable.ReadString(414506);
						lcSql += ResourceStringTable.ReadString(414609);
						// The financial year is written near the end of this text, between strings
						// 414700 and 13298, rather than through lcExtraconditions.
						lcSql = lcSql + ResourceStringTable.ReadString(414700) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
						lcSql += ResourceStringTable.ReadString(348722);
						lcSql += ResourceStringTable.ReadString(414775);
						break;
					// One text serves all six values; it adds no extra columns or zone lists and
					// puts tdEnddate, not the start date, into two fixed places in the body.
					case 29 : 
					case 36 : 
					case 37 : 
					case 229 : 
					case 236 : 
					case 237 : 
						lcPrefix = ( !loVelmera.glOleclass || llSwitch ) ? ResourceStringTable.ReadString(390228) : ResourceStringTable.ReadString(13298);
						lcSql = lcSql + ResourceStringTable.ReadString(150949) + lcPrefix + ResourceStringTable.ReadString(13298);
						lcSql += ResourceStringTable.ReadString(414834);
						lcSql += ResourceStringTable.ReadString(414897);
						lcSql += ResourceStringTable.ReadString(340896);
						// tdEnddate uses the same string 6135 pattern and invariant culture as the
						// date filter, closed by string 314563 here and by string 415519 in its
						// second use.
						lcSql = lcSql + ResourceStringTable.ReadString(414988) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
						// lcEntireexchange appears twice in this family, each time between its own
						// opening string and string 415158.
						lcSql = lcSql + ResourceStringTable.ReadString(415075) + lcEntireexchange + ResourceStringTable.ReadString(415158);
						lcSql += ResourceStringTable.ReadString(415219);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(415322);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql = lcSql + ResourceStringTable.ReadString(415383) + lcEntireexchange + ResourceStringTable.ReadString(415158);
						lcSql += ResourceStringTable.ReadString(341111);
						lcSql += ResourceStringTable.ReadString(341206);
						lcSql += ResourceStringTable.ReadString(341245);
						lcSql += ResourceStringTable.ReadString(415458);
						lcSql += ResourceStringTable.ReadString(340896);
						lcSql = lcSql + ResourceStringTable.ReadString(414988) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(415519);
						lcSql += ResourceStringTable.ReadString(415562);
						lcSql += ResourceStringTable.ReadString(415613);
						lcSql += ResourceStringTable.ReadString(415726);
						lcSql += ResourceStringTable.ReadString(415793);
						lcSql += ResourceStringTable.ReadString(415963);
						lcSql += ResourceStringTable.ReadString(416139);
						lcSql += ResourceStringTable.ReadString(416258);
						lcSql += ResourceStringTable.ReadString(416432);
						lcSql += ResourceStringTable.ReadString(416602);
						lcSql += ResourceStringTable.ReadString(416778);
						lcSql += ResourceStringTable.ReadString(416897);
						lcSql += ResourceStringTable.ReadString(417071);
						lcSql += ResourceStringTable.ReadString(398367);
						lcSql += ResourceStringTable.ReadString(415726);
						lcSql += ResourceStringTable.ReadString(415793);
						lcSql += ResourceStringTable.ReadString(417136);
						lcSql += ResourceStringTable.ReadString(416139);
						lcSql += ResourceStringTable.ReadString(417306);
						lcSql += ResourceStringTable.ReadString(416432);
						lcSql += ResourceStringTable.ReadString(417474);
						lcSql += ResourceStringTable.ReadString(416778);
						lcSql += ResourceStringTable.ReadString(417644);
						lcSql += ResourceStringTable.ReadString(417071);
						lcSql += ResourceStringTable.ReadString(417812);
						lcSql += ResourceStringTable.ReadString(72388);
						lcSql += ResourceStringTable.ReadString(74538);
						lcSql += ResourceStringTable.ReadString(417907);
						lcSql += ResourceStringTable.ReadString(341957);
						lcSql += ResourceStringTable.ReadString(390881);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(391029);
						lcSql += ResourceStringTable.ReadString(391183);
						lcSql += ResourceStringTable.ReadString(391343);
						lcSql += ResourceStringTable.ReadString(391446);
						lcSql += ResourceStringTable.ReadString(391604);
						lcSql += ResourceStringTable.ReadString(391758);
						lcSql += ResourceStringTable.ReadString(391918);
						lcSql += ResourceStringTable.ReadString(392021);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(347708);
						lcSql += ResourceStringTable.ReadString(390978);
						lcSql += ResourceStringTable.ReadString(391029);
						lcSql += ResourceStringTable.ReadString(392228);
						lcSql += ResourceStringTable.ReadString(391343);
						lcSql += ResourceStringTable.ReadString(392382);
						lcSql += ResourceStringTable.ReadString(391604);
						lcSql += ResourceStringTable.ReadString(392534);
						lcSql += ResourceStringTable.ReadString(391918);
						lcSql += ResourceStringTable.ReadString(392688);
						lcSql += ResourceStringTable.ReadString(392179);
						lcSql += ResourceStringTable.ReadString(417968);
						lcSql += ResourceStringTable.ReadString(418077);
						lcSql += ResourceStringTable.ReadString(418136);
						lcSql += ResourceStringTable.ReadString(418191);
						lcSql += ResourceStringTable.ReadString(418246);
						lcSql += ResourceStringTable.ReadString(418295);
						lcSql += ResourceStringTable.ReadString(418350);
						lcSql += ResourceStringTable.ReadString(418405);
						lcSql += ResourceStringTable.ReadString(418462);
						lcSql += ResourceStringTable.ReadString(418517);
						lcSql += ResourceStringTable.ReadString(393331);
						lcSql += ResourceStringTable.ReadString(393384);
						lcSql += ResourceStringTable.ReadString(418584);
						lcSql = lcSql + ResourceStringTable.ReadString(343292) + lcStartdate + lcExchangecode;
						lcSql = lcSql + lcEntirebooktype + lcSettlementno + lcFirmfilter + lcBranchidfilter;
						lcSql = lcSql + tcMainstring + tcSubstring + lcBranchcur + ResourceStringTable.ReadString(13298);
						lcSql += ResourceStringTable.ReadString(418647);
						lcSql = lcSql + ResourceStringTable.ReadString(393806) + lcMainstring + ResourceStringTable.ReadString(386);
						lcSql += ResourceStringTable.ReadString(418708);
						lcSql += ResourceStringTable.ReadString(418769);
						lcSql = lcSql + ResourceStringTable.ReadString(393806) + lcSubstring + ResourceStringTable.ReadString(386);
						lcSql += ResourceStringTable.ReadString(418830);
						lcSql = lcSql + ResourceStringTable.ReadString(393865) + lcSalescondition + lcEntireproduct;
						lcSql += ResourceStringTable.ReadString(343987);
						lcSql += ResourceStringTable.ReadString(418891);
						break;
					// Any other absolute selector, such as 1 or 23, adds nothing, so the empty
					// lcSql is still handed to the adapter below; whatever the provider does with
					// it decides the outcome, and an exception goes to the catch block.
					default : 
						break;
				}

				// A new OracleDataAdapter on the shared connection replaces the one left by the
				// probe; its select text is the query built above.
				loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSql,loVelmera.gcConn) ;
				// Fill adds the rows to loResult; if it throws, table1 keeps its earlier value
				// because the assignments below never run.
				loVelmera.moDataadapter.Fill(loResult);
				table1 = new DataTable();
				// table1 ends up referring to loResult itself, the same instance Fill populated.
				table1 = loResult;
				// On success the status text is string 16686 followed by the row count, for
				// example string 16686 then "42" for 42 rows, so gcErrormessage carries a message
				// even when nothing failed.
				loVelmera.gcErrormessage = ResourceStringTable.ReadString(16686) + loResult.Rows.Count.ToString(); 
			} 
			catch ( Exception loe )
			{
				int lnLineNumber;
				// Stays 0, which is what the message shows, when the stack trace yields no number.
				lnLineNumber = 0;
				// A number is looked for only when pattern 16693 matches the stack trace at a
				// position after its first character; a match starting at index 0 counts as no
				// match.
				if ( Regex.IsMatch(loe.StackTrace, ResourceStringTable.ReadString(16693)) == true &&
					Regex.Match(loe.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0 )
				{
					// Conversion.Val reads the leading numeric part of the text starting 6
					// characters past the first occurrence of string 16704 and stops at the first
					// character that can't continue a number, so trailing text is ignored and no
					// digits gives 0.
					lnLineNumber = Convert.ToInt32( Microsoft.VisualBasic.Conversion.Val(loe.StackTrace.Substring((loe.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6)) ));
				}
				// The error text joins string 16717, the exception message, a newline, string
				// 16764, this method's name from reflection, string 16783 and lnLineNumber,
				// replacing any status set earlier.
				loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + loe.Message + System.Environment.NewLine + ResourceStringTable.ReadString(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(16783) + lnLineNumber;
				// The shared connection is closed after any failure, so the next call returns at
				// the open-state check until the connection is opened again.
				if ( loVelmera.gcConn.State == System.Data.ConnectionState.Open )
				{
					loVelmera.gcConn.Close();
				}
				// The log entry gets label 418930, the stack trace, the composed message, the firm
				// number, the user id joined directly to the login address, and lcSql as it stood
				// at the failure: the probe text if the probe failed, empty if filter preparation
				// failed, or the main query text if building or running it failed.
				loVelmera.WriteToErrorLog( ResourceStringTable.ReadString(418930), loe.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSql );
			}
		}
	}
}
