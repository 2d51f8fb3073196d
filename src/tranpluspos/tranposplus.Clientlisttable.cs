/*
 * Builds one Oracle query out of text fragments read from ResourceStringTable by numeric key, runs
 * it through an OracleDataAdapter on the connection held by the Velmera.branomex argument, and
 * returns the filled DataTable. The method first checks the connection state, the process bitness
 * and the two scope strings tcCashstring and tcFostring. It then turns its parameters and the
 * session fields of loVelmera into client, branch and group-code filter text. Finally it picks one
 * query shape from the absolute value of tnAngleselection. The loVelmera object is shared state
 * throughout: it supplies the connection and session values, and it receives the adapter, a status
 * or error message and any error-log entry, while every failure path returns null.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;

using Oracle.DataAccess.Client;

using Brokerage;


namespace tranpluspos
{
	public partial class tranposplus
	{
		#region get ClientListTable
		/// <summary>
		/// Expects loVelmera.gcConn to be open already, because the method never opens it, and
		/// returns null after any rejected check or caught exception. Only the absolute value of
		/// tnAngleselection is used, so -2 and 2 build the same query. The flags
		/// tnPrintbouncedcontract, tnOnlyfailures and tnMergeContract count as set only when equal
		/// to 1 (for tnMergeContract, only when 0 versus anything else). tcDbfalias and
		/// tnDatasessionid are not read in this body.
		/// </summary>
		public DataTable getClientlisttable(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcOrdercriteria, string tcCashstring, string tcFostring, string tcBackend, Velmera.branomex loVelmera, string tcStartclientcode, string tcEndclientcode, string tcStartclientname, string tcEndclientname, string tcClientfilter, int tnPrintbouncedcontract, int tnOnlyfailures, string tcDigitalfilter, int tnMergeContract, DateTime tdTransactiondate)
		{
			#region VariableDecalration
			// Assigned outside the try so the catch block can hand whatever query text was built
			// so far to WriteToErrorLog; C# requires a local to be definitely assigned before the
			// catch reads it. If the exception is thrown before any case runs, the log receives
			// the empty value.
			string lcActivecontractstring = string.Empty;
			#endregion

			// The locals below are declared without values; each one is assigned inside the try
			// before it is read, and the compiler enforces this for every path that reaches a
			// read.
			string lcActiveclientstring;
			string lcContractstring;
			DataTable rsContractactive;
			string lcActiveBranchstring;
			string lcBranchstring;
			string lcGroupCodestring;
			int lnloopcount;
			string lcBouncedaccountfilter;
			string lcOnlyfailuresfilter;
			// Holds the value returned at the single exit at the end: the filled table on success,
			// null on each early return and in the catch block.
			DataTable rsResults;
			try
			{
				#region CheckValidConnection
				// The connection is not opened here, so an Open connection is a precondition.
				// Nothing needs closing on this path, so the method only stores message 1 and
				// returns null.
				if (loVelmera.gcConn.State != ConnectionState.Open)
				{
                    
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);

					rsResults = null;
					return rsResults;
				}
				#endregion

				#region check32bitor64bit
				// A 32-bit process on a 64-bit operating system is rejected. Unlike the check
				// above, this path closes the open connection first, so the caller has to reopen
				// gcConn before the next call passes the first check.
				if (System.Environment.Is64BitOperatingSystem && !System.Environment.Is64BitProcess)
				{
                    
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);

					//Close the open Conection if it is not closed
					if (loVelmera.gcConn.State == ConnectionState.Open)
					{
						loVelmera.gcConn.Close();
					}

					rsResults = null;
					return rsResults;
				}
				#endregion

				#region ReturnBack
				// This runs before the default assignment below, so the defaults only ever fill
				// one missing side. If tcCashstring is empty and tcFostring is "X", the check
				// passes and only tcCashstring gets a default. If both are null or empty, the
				// method closes the connection and returns null with message 2417742.
				if (string.IsNullOrEmpty(tcCashstring))
				{
					if (string.IsNullOrEmpty(tcFostring))
					{
						loVelmera.gcErrormessage = ResourceStringTable.ReadString(2417742);

						//Close the open Conection if it is not closed
						if (loVelmera.gcConn.State == ConnectionState.Open)
						{
							loVelmera.gcConn.Close();
						}

						rsResults = null;
						return rsResults;
					}
				}
				#endregion

				#region DefaultValueAssignment
				// Absolute value 2 takes its defaults from keys 2369000 and 2369150. Every other
				// value, including 0 and values with no query case, uses keys 2277554 and 2277692.
				if (Math.Abs(tnAngleselection) == 2)
				{
					if (string.IsNullOrEmpty(tcCashstring))
					{
                        tcCashstring = ResourceStringTable.ReadString(2369000);
					}

					if (string.IsNullOrEmpty(tcFostring))
					{
						tcFostring = ResourceStringTable.ReadString(2369150);
					}
				}
				else
				{
					if (string.IsNullOrEmpty(tcCashstring))
					{
                        tcCashstring = ResourceStringTable.ReadString(2277554);
					}

					if (string.IsNullOrEmpty(tcFostring))
					{
                        tcFostring = ResourceStringTable.ReadString(2277692);
					}
				}
				#endregion

				// Both client strings start empty, and every later step only appends to them. When
				// no client filter, code range or name range is supplied, they add nothing to the
				// query. Further down, lcContractstring goes into the query part built with
				// tcCashstring, and lcActiveclientstring goes into the part built with tcFostring.
				lcActiveclientstring = string.Empty;
				lcContractstring = string.Empty;

				#region ClientFilter
				// tcClientfilter must not be null, because Trim on null throws and control jumps
				// to the catch block, which returns null. A value made only of whitespace skips
				// this block. That same whitespace value still counts as non-empty in the bounced
				// and failure filters further down, which test with IsNullOrEmpty and not with
				// Trim.
				if (!(tcClientfilter.Trim() == string.Empty))
				{
					// Doubles each single quote so the text can sit inside a quoted SQL literal;
					// for example a'b becomes a''b. Because tcClientfilter is overwritten here,
					// the bounced-account filters built later reuse this already doubled value and
					// must not double it again.
					tcClientfilter = tcClientfilter.Replace("'", "''");
					if (Math.Abs(tnAngleselection) == 2)
					{
						// The filter is rewritten by replacing every occurrence of the key 809
						// fragment with a key-specific fragment, then wrapped between a prefix and
						// key 1158. Each target string gets its own replacement and prefix keys,
						// so the same user text yields two different pieces of query text.
						lcActiveclientstring = lcActiveclientstring + ResourceStringTable.ReadString(775910) + tcClientfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(775963)) + ResourceStringTable.ReadString(1158);
						lcContractstring = lcContractstring + ResourceStringTable.ReadString(775814) + tcClientfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(775863)) + ResourceStringTable.ReadString(1158);
					}
					else
					{
						// Same construction as the branch for absolute value 2, but with the key
						// set used by all other angle values.
						lcActiveclientstring = lcActiveclientstring + ResourceStringTable.ReadString(2277458) + tcClientfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(2277507)) + ResourceStringTable.ReadString(1158);
						lcContractstring = lcContractstring + ResourceStringTable.ReadString(1764957) + tcClientfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1765002)) + ResourceStringTable.ReadString(1158);
					}
                }
				#endregion

				#region ClientCode
				// A code range is added only when both bounds are non-empty; a start without an
				// end, or an end without a start, adds nothing. Each bound is quote-doubled
				// separately. The keys do not depend on tnAngleselection, but the two strings use
				// different prefix and middle keys.
				if (!string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
				{
                    lcActiveclientstring = string.Concat(lcActiveclientstring, ResourceStringTable.ReadString(2386775), tcStartclientcode.Replace("'", "''"), ResourceStringTable.ReadString(993180), tcEndclientcode.Replace("'", "''"), ResourceStringTable.ReadString(386));
                    lcContractstring = string.Concat(lcContractstring, ResourceStringTable.ReadString(1855721), tcStartclientcode.Replace("'", "''"), ResourceStringTable.ReadString(993082), tcEndclientcode.Replace("'", "''"), ResourceStringTable.ReadString(386));
				}
				#endregion

				#region ClientName
				// The name range likewise needs both bounds. Unlike the code range, both target
				// strings use the same keys 286530 and 286577, so they receive identical name
				// text.
				if (!string.IsNullOrEmpty(tcStartclientname))
				{
					if (!string.IsNullOrEmpty(tcEndclientname))
					{
                        lcActiveclientstring = string.Concat(lcActiveclientstring, ResourceStringTable.ReadString(286530), tcStartclientname.Replace("'", "''"), ResourceStringTable.ReadString(286577), tcEndclientname.Replace("'", "''"), ResourceStringTable.ReadString(386));
                        lcContractstring = string.Concat(lcContractstring, ResourceStringTable.ReadString(286530), tcStartclientname.Replace("'", "''"), ResourceStringTable.ReadString(286577), tcEndclientname.Replace("'", "''"), ResourceStringTable.ReadString(386));
					}
				}
                #endregion

                #region VariableInit
                // This table is the one Fill loads and the one returned, so the caller receives
                // this instance.
                rsContractactive = new DataTable();
				lcActiveBranchstring = "";
				lcBranchstring = "";
				lcGroupCodestring = "";
				lnloopcount = 0;
				lcActiveBranchstring = "";
				#endregion

				#region BranchFilter
				// Substring(0, 1) throws when gcBranchid is empty, which ends in the catch block.
				// If the first character differs from the key 326 text, or gcBranchid equals the
				// key 329 text, all three branch and group strings stay empty and the query gets
				// no branch filtering.
				if (loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
				{
					if (loVelmera.gcBranchid != ResourceStringTable.ReadString(329))
					{
						// With gnSubho equal to 1, the filter comes from the gaSubbranchho and
						// gaSubbranchcode arrays. With any other value, only the single
						// gcBranchcode is used in the else branch at the bottom.
						if (loVelmera.gnSubho == 1)
						{
							lnloopcount = 0;

							// Up to 75 entries, or any count when gnIndividuallogin is 1, are
							// written out one by one. A list of 76 or more entries under another
							// login mode is replaced by the firm-and-user fragment in the else
							// branch.
							if (loVelmera.gaSubbranchho.Length <= 75 || loVelmera.gnIndividuallogin == 1)
							{
								lcActiveBranchstring = ResourceStringTable.ReadString(403);
								lcBranchstring = ResourceStringTable.ReadString(403);
								lnloopcount = 0;

								// Each entry is wrapped between a prefix key and key 386, after an
								// opening key 403. For gaSubbranchho {"A", "B", ""}, the first
								// pass adds the A item and separator 391 because "B" is not blank.
								// The second pass adds the B item, sees the blank next entry,
								// appends 400 and stops, giving 403, A item, 391, B item, 400.
								// When the last array element is not blank, no closing fragment is
								// added.
								for (; lnloopcount <= loVelmera.gaSubbranchho.Length - 1; lnloopcount++)
								{
									// Absolute values 1 and 3 share one pair of prefix keys and 2
									// has its own pair. The two target strings always differ in
									// their prefix keys.
									switch (Math.Abs(tnAngleselection))
									{
										case 1:
										case 3:
                                            lcActiveBranchstring = lcActiveBranchstring + ResourceStringTable.ReadString(332775) + loVelmera.gaSubbranchho[lnloopcount] + ResourceStringTable.ReadString(386);
                                            lcBranchstring = lcBranchstring + ResourceStringTable.ReadString(332806) + loVelmera.gaSubbranchho[lnloopcount] + ResourceStringTable.ReadString(386);
											break;
										case 2:
                                            lcActiveBranchstring = lcActiveBranchstring + ResourceStringTable.ReadString(774504) + loVelmera.gaSubbranchho[lnloopcount] + ResourceStringTable.ReadString(386);
                                            lcBranchstring = lcBranchstring + ResourceStringTable.ReadString(774539) + loVelmera.gaSubbranchho[lnloopcount] + ResourceStringTable.ReadString(386);
											break;
									}

									// Looks one entry ahead: a non-blank next entry gets separator
									// 391, and a blank one gets 400 and ends the loop. On the last
									// index, the condition is false and nothing is appended.
									if (lnloopcount + 1 <= loVelmera.gaSubbranchho.Length - 1)
									{
										if (loVelmera.gaSubbranchho[lnloopcount + 1].Trim() != string.Empty)
										{
                                            lcActiveBranchstring += ResourceStringTable.ReadString(391);
                                            lcBranchstring += ResourceStringTable.ReadString(391);
										}
										else
										{
                                            lcActiveBranchstring += ResourceStringTable.ReadString(400);
                                            lcBranchstring += ResourceStringTable.ReadString(400);
											// Breaking at the first blank entry ignores everything
											// after it, so a blank in the middle of the array cuts
											// the list short.
											break;
										}
									}
								}
							}
							else
							{
								// Instead of naming each entry, the text embeds gcFirmnumber and
								// gcUserid between keys 174369, 174442 and 386, then key 174503.
								// Only the leading fragment differs between the two strings and
								// between the angle groups.
								switch (Math.Abs(tnAngleselection))
								{
									case 1:
									case 3:

                                        lcBranchstring = ResourceStringTable.ReadString(468443);
                                        lcBranchstring = lcBranchstring + ResourceStringTable.ReadString(174369) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(174442) + loVelmera.gcUserid + ResourceStringTable.ReadString(386);
                                        lcBranchstring += ResourceStringTable.ReadString(174503);

                                        lcActiveBranchstring = ResourceStringTable.ReadString(461580);
                                        lcActiveBranchstring = lcActiveBranchstring + ResourceStringTable.ReadString(174369) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(174442) + loVelmera.gcUserid + ResourceStringTable.ReadString(386);
                                        lcActiveBranchstring += ResourceStringTable.ReadString(174503);
										break;
									case 2:
                                        lcBranchstring = ResourceStringTable.ReadString(774754);
                                        lcBranchstring = lcBranchstring + ResourceStringTable.ReadString(174369) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(174442) + loVelmera.gcUserid + ResourceStringTable.ReadString(386);
                                        lcBranchstring += ResourceStringTable.ReadString(174503);

                                        lcActiveBranchstring = ResourceStringTable.ReadString(774578);
                                        lcActiveBranchstring = lcActiveBranchstring + ResourceStringTable.ReadString(174369) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(174442) + loVelmera.gcUserid + ResourceStringTable.ReadString(386);
                                        lcActiveBranchstring += ResourceStringTable.ReadString(174503);
										break;
								}

							}

							// Group-code text is built whenever any of these eight flags equals 1.
							// This happens after either branch-list path, and its loop is not
							// limited by the 75-entry check.
							if (loVelmera.gnFamilyfilter == 1 ||
								loVelmera.gnSubFamilyfilter == 1 ||
								loVelmera.gnDealerfilter == 1 ||
								loVelmera.gnTeamleaderfilter == 1 ||
								loVelmera.gnIntroducerfilter == 1 ||
								loVelmera.gnRelationshipfilter == 1 ||
								loVelmera.gnCurDealerfilter == 1 ||
								loVelmera.gnCrossdealerfilter == 1)
							{
								lnloopcount = 0;
								// Appended with += onto the empty string set earlier, and opened
								// with the same key 403 as the branch lists.
								lcGroupCodestring += ResourceStringTable.ReadString(403);

								for (lnloopcount = 0; lnloopcount <= loVelmera.gaSubbranchcode.Length - 1; lnloopcount++)
								{
									// If several flags are set, the first one in this else-if
									// order decides the prefix for every element. The final else
									// is reached only when gnRelationshipfilter is the flag that
									// is set, because the outer condition guarantees that at least
									// one of the eight equals 1.
									if (loVelmera.gnFamilyfilter == 1)
									{
                                        lcGroupCodestring = lcGroupCodestring + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[lnloopcount] + ResourceStringTable.ReadString(386);
                                    }
									else if (loVelmera.gnSubFamilyfilter == 1)
									{
                                        lcGroupCodestring = lcGroupCodestring + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[lnloopcount] + ResourceStringTable.ReadString(386);
                                    }
									else if (loVelmera.gnDealerfilter == 1)
									{
                                        lcGroupCodestring = lcGroupCodestring + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnloopcount] + ResourceStringTable.ReadString(386);
                                    }
									else if (loVelmera.gnCurDealerfilter == 1)
									{
                                        lcGroupCodestring = lcGroupCodestring + ResourceStringTable.ReadString(738069) + loVelmera.gaSubbranchcode[lnloopcount] + ResourceStringTable.ReadString(386);
                                    }
									else if (loVelmera.gnCrossdealerfilter == 1)
									{
                                        // The cross-dealer form inserts each code twice, once
                                        // after key 488 and again after key 174760, before closing
                                        // with key 386.
                                        lcGroupCodestring = string.Concat(lcGroupCodestring, ResourceStringTable.ReadString(488), loVelmera.gaSubbranchcode[lnloopcount], ResourceStringTable.ReadString(174760), loVelmera.gaSubbranchcode[lnloopcount], ResourceStringTable.ReadString(386));
                                    }
									else if (loVelmera.gnTeamleaderfilter == 1)
									{
                                        lcGroupCodestring = lcGroupCodestring + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[lnloopcount] + ResourceStringTable.ReadString(386);
                                    }
									else if (loVelmera.gnIntroducerfilter == 1)
									{
                                        lcGroupCodestring = lcGroupCodestring + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[lnloopcount] + ResourceStringTable.ReadString(386);
                                    }
									else
									{
                                        lcGroupCodestring = lcGroupCodestring + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[lnloopcount] + ResourceStringTable.ReadString(386);
                                    }

									// Uses the same look-ahead rule as the branch loop: separator
									// 391 before a non-blank entry, and 400 plus a stop at the
									// first blank entry.
									if (lnloopcount + 1 <= loVelmera.gaSubbranchcode.Length - 1)
									{
										if (loVelmera.gaSubbranchcode[lnloopcount + 1].Trim() != string.Empty)
										{
                                            lcGroupCodestring += ResourceStringTable.ReadString(391);
                                        }
										else
										{
                                            lcGroupCodestring += ResourceStringTable.ReadString(400);
                                            break;
										}
									}
								}

							}
						}
						else
						{
							// Without sub-branch mode, a single gcBranchcode item is appended to
							// both strings. Absolute values 1 and 3 share keys, 2 has its own, and
							// other values add nothing here. lcGroupCodestring stays empty on this
							// path.
							switch (Math.Abs(tnAngleselection))
							{
								case 1:
								case 3:
                                    lcActiveBranchstring = lcActiveBranchstring + ResourceStringTable.ReadString(332894) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                                    lcBranchstring = lcBranchstring + ResourceStringTable.ReadString(332933) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
									break;
								case 2:
                                    lcActiveBranchstring = lcActiveBranchstring + ResourceStringTable.ReadString(1054575) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                                    lcBranchstring = lcBranchstring + ResourceStringTable.ReadString(1054618) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
									break;
							}
						}
					}
				}
                #endregion

                #region ContractFilter
                // Reset to empty for every call. It is filled only in the cases for absolute
                // values 1, 4, 7, 8 and 9, and only when one of the two failure flags is set.
                lcOnlyfailuresfilter = string.Empty;
				// Each case rebuilds lcActivecontractstring from scratch. An absolute value with
				// no case, such as 0 or 10, leaves it at its initial empty value, and that value
				// is then handed to the adapter.
				switch (Math.Abs(tnAngleselection))
				{
					case 1:
					case 4:

						// tnPrintbouncedcontract is tested first. When it and tnOnlyfailures are
						// both 1, only the bounced variant is built. Either flag alone then
						// decides below whether the filter is appended to the query.
						if (tnPrintbouncedcontract == 1)
						{
							lcBouncedaccountfilter = string.Empty;

							// Reuses the already quote-doubled tcClientfilter, with the key 809
							// text replaced by key 286779 and wrapped in keys 286704 and 1158. An
							// empty filter leaves lcBouncedaccountfilter empty, so nothing extra
							// is appended.
							if (!string.IsNullOrEmpty(tcClientfilter))
							{
                                lcBouncedaccountfilter = ResourceStringTable.ReadString(286704) + tcClientfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(286779)) + ResourceStringTable.ReadString(1158);
                            }

							// A tnMergeContract of 0 builds a filter that embeds tcDigitalfilter
							// twice and gcFirmnumber twice. Any other value builds a filter keyed
							// on tdTransactiondate instead, with no tcDigitalfilter text.
							if (tnMergeContract == 0)
							{
								lcOnlyfailuresfilter += ResourceStringTable.ReadString(286852);

                                lcOnlyfailuresfilter = string.Concat(lcOnlyfailuresfilter, ResourceStringTable.ReadString(287030), loVelmera.gcFirmnumber, ResourceStringTable.ReadString(386));
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2417829);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2417904);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2417979);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418066);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418153);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418240);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418327);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418414);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418503);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418592);

                                // tcDigitalfilter is inserted as given, with no quote doubling, so
                                // the caller must pass text that already fits the query.
                                lcOnlyfailuresfilter = string.Concat(lcOnlyfailuresfilter, tcDigitalfilter, ResourceStringTable.ReadString(13298), lcBouncedaccountfilter);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(287318);

                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(287333);
                                lcOnlyfailuresfilter = string.Concat(lcOnlyfailuresfilter, ResourceStringTable.ReadString(287523), loVelmera.gcFirmnumber, ResourceStringTable.ReadString(287588));

                                lcOnlyfailuresfilter = lcOnlyfailuresfilter + tcDigitalfilter + ResourceStringTable.ReadString(13298) + lcBouncedaccountfilter;
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(17334);
                            }
							else
							{
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2360095);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418677);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418796);

                                lcOnlyfailuresfilter = string.Concat(lcOnlyfailuresfilter, ResourceStringTable.ReadString(2418879), loVelmera.gcFirmnumber, ResourceStringTable.ReadString(386));
								lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418962);
								// The date is formatted with the key 6135 pattern under
								// InvariantCulture, so the digits and separators do not change
								// with the machine's regional settings. The same formatted date is
								// inserted a second time further down with different surrounding
								// keys.
								lcOnlyfailuresfilter = lcOnlyfailuresfilter + ResourceStringTable.ReadString(2419067) + tdTransactiondate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);

								lcOnlyfailuresfilter += ResourceStringTable.ReadString(2419174);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2419257);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2419340);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2419435);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2419530);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2419625);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2419720);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2419815);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2419912);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2420009);
                                // In the merge form, the bounced-account text appears in two
                                // places, once here after key 13298 and once at the end after key
                                // 2420528, each with the same filter value.
                                lcOnlyfailuresfilter = lcOnlyfailuresfilter + ResourceStringTable.ReadString(13298) + lcBouncedaccountfilter;

                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(287318);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(560831);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2420102);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418796);
                                lcOnlyfailuresfilter = string.Concat(lcOnlyfailuresfilter, ResourceStringTable.ReadString(2420223), loVelmera.gcFirmnumber, ResourceStringTable.ReadString(386));
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2420308);
                                lcOnlyfailuresfilter = lcOnlyfailuresfilter + ResourceStringTable.ReadString(2420417) + tdTransactiondate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
								lcOnlyfailuresfilter = lcOnlyfailuresfilter + ResourceStringTable.ReadString(2420528) + lcBouncedaccountfilter;

								lcOnlyfailuresfilter += ResourceStringTable.ReadString(17334);
							}
						}
						else if (tnOnlyfailures == 1)
						{
							// The failure-only variant builds a shorter filter from the same
							// pieces. It uses the same client-derived bounced-account text,
							// tcDigitalfilter for the non-merge form and tdTransactiondate for the
							// merge form.
							lcBouncedaccountfilter = string.Empty;

							if (!string.IsNullOrEmpty(tcClientfilter))
							{
                                lcBouncedaccountfilter = ResourceStringTable.ReadString(286704) + tcClientfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(286779)) + ResourceStringTable.ReadString(1158);
                            }

							if (tnMergeContract == 0)
							{
								lcOnlyfailuresfilter += ResourceStringTable.ReadString(286852);

								lcOnlyfailuresfilter = string.Concat(lcOnlyfailuresfilter, ResourceStringTable.ReadString(287030), loVelmera.gcFirmnumber, ResourceStringTable.ReadString(287657));

                                lcOnlyfailuresfilter = lcOnlyfailuresfilter + tcDigitalfilter + ResourceStringTable.ReadString(287664);
                                lcOnlyfailuresfilter = lcOnlyfailuresfilter + ResourceStringTable.ReadString(287675) + lcBouncedaccountfilter + ResourceStringTable.ReadString(17334);
                            }
							else
							{
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2360095);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2420609);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418796);
                                lcOnlyfailuresfilter = string.Concat(lcOnlyfailuresfilter, ResourceStringTable.ReadString(2420223), loVelmera.gcFirmnumber, ResourceStringTable.ReadString(386));
                                lcOnlyfailuresfilter = lcOnlyfailuresfilter + ResourceStringTable.ReadString(2419067) + tdTransactiondate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                                lcOnlyfailuresfilter = lcOnlyfailuresfilter + ResourceStringTable.ReadString(287664);
                                lcOnlyfailuresfilter = lcOnlyfailuresfilter + ResourceStringTable.ReadString(2420730) + lcBouncedaccountfilter + ResourceStringTable.ReadString(17334);
							}
						}

                        // Absolute values 1 and 4 produce two query parts joined by the key
                        // 1127007 fragment. The first part uses the cash-side values:
                        // tcCashstring, lcActiveBranchstring and lcContractstring.
                        lcActivecontractstring = ResourceStringTable.ReadString(287815);
                        lcActivecontractstring += ResourceStringTable.ReadString(287848);
                        lcActivecontractstring += ResourceStringTable.ReadString(287919);
                        lcActivecontractstring += ResourceStringTable.ReadString(288002);
                        lcActivecontractstring += ResourceStringTable.ReadString(288065);
                        lcActivecontractstring += ResourceStringTable.ReadString(288128);
                        lcActivecontractstring += ResourceStringTable.ReadString(288203);
                        lcActivecontractstring += ResourceStringTable.ReadString(288270);
                        lcActivecontractstring += ResourceStringTable.ReadString(288345);
                        lcActivecontractstring += ResourceStringTable.ReadString(288424);
                        lcActivecontractstring += ResourceStringTable.ReadString(288523);
                        lcActivecontractstring += ResourceStringTable.ReadString(288606);
                        lcActivecontractstring += ResourceStringTable.ReadString(288713);
                        lcActivecontractstring += ResourceStringTable.ReadString(288832);
                        lcActivecontractstring += ResourceStringTable.ReadString(288947);
                        lcActivecontractstring += ResourceStringTable.ReadString(289064);
                        lcActivecontractstring += ResourceStringTable.ReadString(2420892);
						// Absolute value 4 differs from 1 only by the extra fragments added here
						// and after the client strings, in both parts of the query.
						if (Math.Abs(tnAngleselection) == 4)
						{
							lcActivecontractstring += ResourceStringTable.ReadString(289373);
						}

						// gcFirmnumber and gnFinancialyear are inserted directly. string.Concat
						// turns gnFinancialyear into text with its default formatting.
						lcActivecontractstring = lcActivecontractstring + ResourceStringTable.ReadString(289412) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);

						lcActivecontractstring = string.Concat(lcActivecontractstring, ResourceStringTable.ReadString(289475), loVelmera.gnFinancialyear, ResourceStringTable.ReadString(287664));

						lcActivecontractstring += ResourceStringTable.ReadString(289544);
                        lcActivecontractstring += ResourceStringTable.ReadString(289663);
                        lcActivecontractstring += ResourceStringTable.ReadString(289774);
                        lcActivecontractstring += ResourceStringTable.ReadString(289910);
                        lcActivecontractstring += ResourceStringTable.ReadString(290044);
                        lcActivecontractstring += ResourceStringTable.ReadString(290169);
                        lcActivecontractstring += ResourceStringTable.ReadString(1811986);
                        // lcContractstring, the client text built for the cash side, is placed in
                        // this first part.
                        lcActivecontractstring = lcActivecontractstring + ResourceStringTable.ReadString(2421096) + lcContractstring;
						if (Math.Abs(tnAngleselection) == 4)
						{
                            lcActivecontractstring += ResourceStringTable.ReadString(290509);
                            lcActivecontractstring += ResourceStringTable.ReadString(290596);
                            lcActivecontractstring += ResourceStringTable.ReadString(290675);
                        }

						// The failure filter is added to both parts whenever either flag is 1. It
						// stays empty when neither flag is set, which is also why this guard is
						// needed.
						if (tnOnlyfailures == 1 || tnPrintbouncedcontract == 1)
						{
							lcActivecontractstring += ResourceStringTable.ReadString(290744) + lcOnlyfailuresfilter;
                        }

						// The cash scope string and the active-branch and group-code strings close
						// this first part. When no branch or group filtering applied, those
						// strings are empty and add nothing.
						lcActivecontractstring = lcActivecontractstring + tcCashstring + lcActiveBranchstring + lcGroupCodestring;

						// The key 1127007 fragment joins the first part to a second one. The
						// second part repeats most of the same fragments but uses tcFostring,
						// lcBranchstring and lcActiveclientstring.
						lcActivecontractstring += ResourceStringTable.ReadString(1127007);

                        lcActivecontractstring += ResourceStringTable.ReadString(287815);
                        lcActivecontractstring += ResourceStringTable.ReadString(287848);
                        lcActivecontractstring += ResourceStringTable.ReadString(287919);
                        lcActivecontractstring += ResourceStringTable.ReadString(288002);
                        lcActivecontractstring += ResourceStringTable.ReadString(288065);
                        lcActivecontractstring += ResourceStringTable.ReadString(288128);
                        lcActivecontractstring += ResourceStringTable.ReadString(288203);
                        lcActivecontractstring += ResourceStringTable.ReadString(288270);
                        lcActivecontractstring += ResourceStringTable.ReadString(288345);
                        lcActivecontractstring += ResourceStringTable.ReadString(288424);
                        lcActivecontractstring += ResourceStringTable.ReadString(288523);
                        lcActivecontractstring += ResourceStringTable.ReadString(288606);
                        lcActivecontractstring += ResourceStringTable.ReadString(288713);
                        lcActivecontractstring += ResourceStringTable.ReadString(288832);
                        lcActivecontractstring += ResourceStringTable.ReadString(288947);
                        lcActivecontractstring += ResourceStringTable.ReadString(289064);
                        // This key is the only one in the repeated block that differs from the
                        // first part, where key 2420892 stands in its place.
                        lcActivecontractstring += ResourceStringTable.ReadString(2421183);
                        if (Math.Abs(tnAngleselection) == 4)
						{
							lcActivecontractstring += ResourceStringTable.ReadString(289373);
                        }

						lcActivecontractstring = lcActivecontractstring + ResourceStringTable.ReadString(289412) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);

						lcActivecontractstring = string.Concat(lcActivecontractstring, ResourceStringTable.ReadString(289475), loVelmera.gnFinancialyear, ResourceStringTable.ReadString(287664));

						lcActivecontractstring += ResourceStringTable.ReadString(289544);
                        lcActivecontractstring += ResourceStringTable.ReadString(289663);
                        lcActivecontractstring += ResourceStringTable.ReadString(289774);
                        lcActivecontractstring += ResourceStringTable.ReadString(289910);
                        lcActivecontractstring += ResourceStringTable.ReadString(290044);
                        lcActivecontractstring += ResourceStringTable.ReadString(290169);
                        lcActivecontractstring += ResourceStringTable.ReadString(2421395);
                        lcActivecontractstring = lcActivecontractstring + ResourceStringTable.ReadString(2421502) + lcActiveclientstring;
						if (Math.Abs(tnAngleselection) == 4)
						{
                            lcActivecontractstring += ResourceStringTable.ReadString(290509);
                            lcActivecontractstring += ResourceStringTable.ReadString(290596);
                            lcActivecontractstring += ResourceStringTable.ReadString(290675);
                        }

						if (tnOnlyfailures == 1 || tnPrintbouncedcontract == 1)
						{
							lcActivecontractstring += ResourceStringTable.ReadString(290744) + lcOnlyfailuresfilter;
                        }

						// The FO-side counterparts close the second part, with lcGroupCodestring
						// shared unchanged by both parts.
						lcActivecontractstring = lcActivecontractstring + tcFostring + lcBranchstring + lcGroupCodestring;

						// Key 290793 follows the last part. The sort fragment chosen below is
						// appended after it, so it is the last text in the query.
						lcActivecontractstring += ResourceStringTable.ReadString(290793);

						// Compares tcOrdercriteria exactly, case included, against two key texts.
						// Anything else, including null or empty, falls to the key 290866
						// fragment.
						if (tcOrdercriteria == ResourceStringTable.ReadString(290814))
						{
							lcActivecontractstring += ResourceStringTable.ReadString(290848);
						}
						else if (tcOrdercriteria == ResourceStringTable.ReadString(290831))
						{
							lcActivecontractstring += ResourceStringTable.ReadString(290857);
						}
						else
						{
							lcActivecontractstring += ResourceStringTable.ReadString(290866);
						}
						break;
					// Absolute value 2 builds two parts without any failure filter or
					// financial-year text. Here lcContractstring comes after the group-code text
					// instead of sitting in the middle of the part.
					case 2:

                        lcActivecontractstring = ResourceStringTable.ReadString(287815);
                        lcActivecontractstring += ResourceStringTable.ReadString(287848);
                        lcActivecontractstring += ResourceStringTable.ReadString(287919);
                        lcActivecontractstring += ResourceStringTable.ReadString(288002);
                        lcActivecontractstring += ResourceStringTable.ReadString(288065);
                        lcActivecontractstring += ResourceStringTable.ReadString(288128);
                        lcActivecontractstring += ResourceStringTable.ReadString(288203);
                        lcActivecontractstring += ResourceStringTable.ReadString(288270);
                        lcActivecontractstring += ResourceStringTable.ReadString(288345);
                        lcActivecontractstring += ResourceStringTable.ReadString(288424);
                        lcActivecontractstring += ResourceStringTable.ReadString(288523);
                        lcActivecontractstring += ResourceStringTable.ReadString(1127310);

                        lcActivecontractstring += ResourceStringTable.ReadString(2421593);
						lcActivecontractstring = lcActivecontractstring + ResourceStringTable.ReadString(289412) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
						lcActivecontractstring += ResourceStringTable.ReadString(1810788);
                        lcActivecontractstring += ResourceStringTable.ReadString(2421664);
						lcActivecontractstring = lcActivecontractstring + tcCashstring + lcActiveBranchstring + lcGroupCodestring + lcContractstring;

						lcActivecontractstring += ResourceStringTable.ReadString(1127007);

                        lcActivecontractstring += ResourceStringTable.ReadString(287815);
                        lcActivecontractstring += ResourceStringTable.ReadString(287848);
                        lcActivecontractstring += ResourceStringTable.ReadString(287919);
                        lcActivecontractstring += ResourceStringTable.ReadString(288002);
                        lcActivecontractstring += ResourceStringTable.ReadString(288065);
                        lcActivecontractstring += ResourceStringTable.ReadString(288128);
                        lcActivecontractstring += ResourceStringTable.ReadString(288203);
                        lcActivecontractstring += ResourceStringTable.ReadString(288270);
                        lcActivecontractstring += ResourceStringTable.ReadString(288345);
                        lcActivecontractstring += ResourceStringTable.ReadString(288424);
                        lcActivecontractstring += ResourceStringTable.ReadString(288523);
                        lcActivecontractstring += ResourceStringTable.ReadString(1127310);

                        lcActivecontractstring += ResourceStringTable.ReadString(2421755);
						lcActivecontractstring = lcActivecontractstring + ResourceStringTable.ReadString(289412) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
						lcActivecontractstring += ResourceStringTable.ReadString(2421834);
                        lcActivecontractstring += ResourceStringTable.ReadString(2421945);
						// The second part uses the FO-side strings, ending with
						// lcActiveclientstring.
						lcActivecontractstring = lcActivecontractstring + tcFostring + lcBranchstring + lcGroupCodestring + lcActiveclientstring;
						lcActivecontractstring += ResourceStringTable.ReadString(290793);

						if (tcOrdercriteria == ResourceStringTable.ReadString(290814))
						{
							lcActivecontractstring += ResourceStringTable.ReadString(290848);
						}
						else if (tcOrdercriteria == ResourceStringTable.ReadString(290831))
						{
							lcActivecontractstring += ResourceStringTable.ReadString(290857);
						}
						else
						{
							lcActivecontractstring += ResourceStringTable.ReadString(290866);
						}

						break;
					// Absolute value 3 uses a shorter select from different keys and none of the
					// client strings, so client filter, code range and name range have no effect
					// on this query.
					case 3:
                        lcActivecontractstring = ResourceStringTable.ReadString(287815);
                        lcActivecontractstring += ResourceStringTable.ReadString(1628122);
                        lcActivecontractstring += ResourceStringTable.ReadString(2422040);
                        lcActivecontractstring += ResourceStringTable.ReadString(2422123);
                        lcActivecontractstring = lcActivecontractstring + ResourceStringTable.ReadString(2135449) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
						lcActivecontractstring += ResourceStringTable.ReadString(2422190);
                        lcActivecontractstring += ResourceStringTable.ReadString(2422295);
						lcActivecontractstring = lcActivecontractstring + tcCashstring + lcActiveBranchstring + lcGroupCodestring;

						lcActivecontractstring += ResourceStringTable.ReadString(1127007);

                        lcActivecontractstring += ResourceStringTable.ReadString(287815);
                        lcActivecontractstring += ResourceStringTable.ReadString(1628122);
                        lcActivecontractstring += ResourceStringTable.ReadString(2422040);
                        lcActivecontractstring += ResourceStringTable.ReadString(2422384);
                        lcActivecontractstring = lcActivecontractstring + ResourceStringTable.ReadString(2135449) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
						lcActivecontractstring += ResourceStringTable.ReadString(2422459);
                        lcActivecontractstring += ResourceStringTable.ReadString(2422568);
						lcActivecontractstring = lcActivecontractstring + tcFostring + lcBranchstring + lcGroupCodestring;
						lcActivecontractstring += ResourceStringTable.ReadString(290793);

						// Only two sort choices exist here: any tcOrdercriteria other than the key
						// 290814 text, including the key 290831 text, gets the key 290857
						// fragment.
						if (tcOrdercriteria == ResourceStringTable.ReadString(290814))
						{
							lcActivecontractstring += ResourceStringTable.ReadString(290848);
						}
						else
						{
							lcActivecontractstring += ResourceStringTable.ReadString(290857);
						}

						break;
					// Absolute value 5 builds a single part with no 1127007 join. That part uses
					// only the FO-side strings and lcActiveclientstring, so tcCashstring and
					// lcContractstring are ignored.
					case 5:
                        lcActivecontractstring = ResourceStringTable.ReadString(287815);
                        lcActivecontractstring += ResourceStringTable.ReadString(287848);
                        lcActivecontractstring += ResourceStringTable.ReadString(287919);
                        lcActivecontractstring += ResourceStringTable.ReadString(288002);
                        lcActivecontractstring += ResourceStringTable.ReadString(288065);
                        lcActivecontractstring += ResourceStringTable.ReadString(288128);
                        lcActivecontractstring += ResourceStringTable.ReadString(288203);
                        lcActivecontractstring += ResourceStringTable.ReadString(288270);
                        lcActivecontractstring += ResourceStringTable.ReadString(288345);
                        lcActivecontractstring += ResourceStringTable.ReadString(288424);
                        lcActivecontractstring += ResourceStringTable.ReadString(288523);
                        lcActivecontractstring += ResourceStringTable.ReadString(1127310);

                        lcActivecontractstring += ResourceStringTable.ReadString(1455222);
						lcActivecontractstring = lcActivecontractstring + ResourceStringTable.ReadString(289412) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);

						lcActivecontractstring = string.Concat(lcActivecontractstring, ResourceStringTable.ReadString(289475), loVelmera.gnFinancialyear, ResourceStringTable.ReadString(287664));

						lcActivecontractstring += ResourceStringTable.ReadString(2421395);
                        lcActivecontractstring += ResourceStringTable.ReadString(2421502);
						lcActivecontractstring = lcActivecontractstring + tcFostring + lcBranchstring + lcGroupCodestring + lcActiveclientstring;
						lcActivecontractstring += ResourceStringTable.ReadString(290793);

						if (tcOrdercriteria == ResourceStringTable.ReadString(290814))
						{
							lcActivecontractstring += ResourceStringTable.ReadString(290848);
						}
						else if (tcOrdercriteria == ResourceStringTable.ReadString(290831))
						{
							lcActivecontractstring += ResourceStringTable.ReadString(290857);
						}
						else
						{
							lcActivecontractstring += ResourceStringTable.ReadString(290866);
						}

						break;
					// Absolute value 6 is the second part of the value 3 query on its own: FO side
					// only, no client strings, and two sort choices.
					case 6:
                        lcActivecontractstring = ResourceStringTable.ReadString(287815);
                        lcActivecontractstring += ResourceStringTable.ReadString(1628122);
                        lcActivecontractstring += ResourceStringTable.ReadString(2422040);
                        lcActivecontractstring += ResourceStringTable.ReadString(2422384);
                        lcActivecontractstring = lcActivecontractstring + ResourceStringTable.ReadString(2135449) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
						lcActivecontractstring += ResourceStringTable.ReadString(2422459);
                        lcActivecontractstring += ResourceStringTable.ReadString(2422568);
						lcActivecontractstring = lcActivecontractstring + tcFostring + lcBranchstring + lcGroupCodestring;
						lcActivecontractstring += ResourceStringTable.ReadString(290793);

						if (tcOrdercriteria == ResourceStringTable.ReadString(290814))
						{
							lcActivecontractstring += ResourceStringTable.ReadString(290848);
						}
						else
						{
							lcActivecontractstring += ResourceStringTable.ReadString(290857);
						}

						break;
					case 7:
					case 8:
					case 9:

						// Absolute values 7, 8 and 9 build the same bounced or failure-only filter
						// as values 1 and 4, with identical keys and precedence.
						if (tnPrintbouncedcontract == 1)
						{
							lcBouncedaccountfilter = string.Empty;

							if (!string.IsNullOrEmpty(tcClientfilter))
							{
                                lcBouncedaccountfilter = ResourceStringTable.ReadString(286704) + tcClientfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(286779)) + ResourceStringTable.ReadString(1158);
                            }

							if (tnMergeContract == 0)
							{
								lcOnlyfailuresfilter += ResourceStringTable.ReadString(286852);

								lcOnlyfailuresfilter = string.Concat(lcOnlyfailuresfilter, ResourceStringTable.ReadString(287030), loVelmera.gcFirmnumber, ResourceStringTable.ReadString(386));
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2417829);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2417904);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2417979);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418066);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418153);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418240);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418327);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418414);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418503);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418592);

                                lcOnlyfailuresfilter = string.Concat(lcOnlyfailuresfilter, tcDigitalfilter, ResourceStringTable.ReadString(13298), lcBouncedaccountfilter);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(287318);

                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(287333);
                                lcOnlyfailuresfilter = string.Concat(lcOnlyfailuresfilter, ResourceStringTable.ReadString(287523), loVelmera.gcFirmnumber, ResourceStringTable.ReadString(287588));

                                lcOnlyfailuresfilter = lcOnlyfailuresfilter + tcDigitalfilter + ResourceStringTable.ReadString(13298) + lcBouncedaccountfilter;
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(17334);
                            }
							else
							{
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2360095);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418677);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418796);

                                lcOnlyfailuresfilter = string.Concat(lcOnlyfailuresfilter, ResourceStringTable.ReadString(2418879), loVelmera.gcFirmnumber, ResourceStringTable.ReadString(386));
								lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418962);
								lcOnlyfailuresfilter = lcOnlyfailuresfilter + ResourceStringTable.ReadString(2419067) + tdTransactiondate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);

								lcOnlyfailuresfilter += ResourceStringTable.ReadString(2419174);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2419257);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2419340);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2419435);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2419530);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2419625);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2419720);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2419815);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2419912);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2420009);
                                lcOnlyfailuresfilter = lcOnlyfailuresfilter + ResourceStringTable.ReadString(13298) + lcBouncedaccountfilter;

                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(287318);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(560831);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2420102);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418796);
                                lcOnlyfailuresfilter = string.Concat(lcOnlyfailuresfilter, ResourceStringTable.ReadString(2420223), loVelmera.gcFirmnumber, ResourceStringTable.ReadString(386));
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2420308);
                                lcOnlyfailuresfilter = lcOnlyfailuresfilter + ResourceStringTable.ReadString(2420417) + tdTransactiondate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
								lcOnlyfailuresfilter = lcOnlyfailuresfilter + ResourceStringTable.ReadString(2420528) + lcBouncedaccountfilter;

								lcOnlyfailuresfilter += ResourceStringTable.ReadString(17334);
							}
						}
						else if (tnOnlyfailures == 1)
						{
							lcBouncedaccountfilter = string.Empty;

							if (!string.IsNullOrEmpty(tcClientfilter))
							{
                                lcBouncedaccountfilter = ResourceStringTable.ReadString(286704) + tcClientfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(286779)) + ResourceStringTable.ReadString(1158);
                            }

							if (tnMergeContract == 0)
							{
								lcOnlyfailuresfilter += ResourceStringTable.ReadString(286852);

								lcOnlyfailuresfilter = string.Concat(lcOnlyfailuresfilter, ResourceStringTable.ReadString(287030), loVelmera.gcFirmnumber, ResourceStringTable.ReadString(287657));

                                lcOnlyfailuresfilter = lcOnlyfailuresfilter + tcDigitalfilter + ResourceStringTable.ReadString(287664);
                                lcOnlyfailuresfilter = lcOnlyfailuresfilter + ResourceStringTable.ReadString(287675) + lcBouncedaccountfilter + ResourceStringTable.ReadString(17334);
                            }
							else
							{
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2360095);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2420609);
                                lcOnlyfailuresfilter += ResourceStringTable.ReadString(2418796);
                                lcOnlyfailuresfilter = string.Concat(lcOnlyfailuresfilter, ResourceStringTable.ReadString(2420223), loVelmera.gcFirmnumber, ResourceStringTable.ReadString(386));
                                lcOnlyfailuresfilter = lcOnlyfailuresfilter + ResourceStringTable.ReadString(2419067) + tdTransactiondate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                                lcOnlyfailuresfilter = lcOnlyfailuresfilter + ResourceStringTable.ReadString(287664);
                                lcOnlyfailuresfilter = lcOnlyfailuresfilter + ResourceStringTable.ReadString(2420730) + lcBouncedaccountfilter + ResourceStringTable.ReadString(17334);
							}
						}

                        // The first part extends the shared select with extra keys. It embeds
                        // gcFirmnumber and gnFinancialyear twice each, once after keys 2423087 and
                        // 2423172 and once after keys 289412 and 289475.
                        lcActivecontractstring = ResourceStringTable.ReadString(287815);
                        lcActivecontractstring += ResourceStringTable.ReadString(287848);
                        lcActivecontractstring += ResourceStringTable.ReadString(287919);
                        lcActivecontractstring += ResourceStringTable.ReadString(288002);
                        lcActivecontractstring += ResourceStringTable.ReadString(288065);
                        lcActivecontractstring += ResourceStringTable.ReadString(288128);
                        lcActivecontractstring += ResourceStringTable.ReadString(288203);
                        lcActivecontractstring += ResourceStringTable.ReadString(288270);
                        lcActivecontractstring += ResourceStringTable.ReadString(288345);
                        lcActivecontractstring += ResourceStringTable.ReadString(288424);
                        lcActivecontractstring += ResourceStringTable.ReadString(288523);
                        lcActivecontractstring += ResourceStringTable.ReadString(288606);
                        lcActivecontractstring += ResourceStringTable.ReadString(288713);
                        lcActivecontractstring += ResourceStringTable.ReadString(288832);
                        lcActivecontractstring += ResourceStringTable.ReadString(288947);
                        lcActivecontractstring += ResourceStringTable.ReadString(289064);
                        lcActivecontractstring += ResourceStringTable.ReadString(2422661);
                        lcActivecontractstring += ResourceStringTable.ReadString(2422867);
                        lcActivecontractstring += ResourceStringTable.ReadString(2422990);
                        lcActivecontractstring = lcActivecontractstring + ResourceStringTable.ReadString(2423087) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);

						lcActivecontractstring = string.Concat(lcActivecontractstring, ResourceStringTable.ReadString(2423172), loVelmera.gnFinancialyear, ResourceStringTable.ReadString(13298));
                        lcActivecontractstring += ResourceStringTable.ReadString(2423269);
						lcActivecontractstring = lcActivecontractstring + ResourceStringTable.ReadString(289412) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);

						lcActivecontractstring = string.Concat(lcActivecontractstring, ResourceStringTable.ReadString(289475), loVelmera.gnFinancialyear, ResourceStringTable.ReadString(287664));

						lcActivecontractstring += ResourceStringTable.ReadString(289544);
                        lcActivecontractstring += ResourceStringTable.ReadString(289663);
                        lcActivecontractstring += ResourceStringTable.ReadString(289774);
                        lcActivecontractstring += ResourceStringTable.ReadString(289910);
                        lcActivecontractstring += ResourceStringTable.ReadString(290044);
                        lcActivecontractstring += ResourceStringTable.ReadString(290169);
                        lcActivecontractstring += ResourceStringTable.ReadString(1811986);
                        lcActivecontractstring += ResourceStringTable.ReadString(2421096);
                        lcActivecontractstring += ResourceStringTable.ReadString(2423429);
                        lcActivecontractstring += ResourceStringTable.ReadString(2423621);
                        lcActivecontractstring += ResourceStringTable.ReadString(2423710);
                        lcActivecontractstring += ResourceStringTable.ReadString(2423819);
						// Only 8 and 9 add client criteria to this first part, each with its own
						// leading fragment followed by lcContractstring. For 7 the cash-side part
						// carries no client filter, code range or name range.
						if (Math.Abs(tnAngleselection) == 8 || Math.Abs(tnAngleselection) == 9)
						{
							if (Math.Abs(tnAngleselection) == 8)
							{
                                lcActivecontractstring = lcActivecontractstring + ResourceStringTable.ReadString(2370916) + lcContractstring;
							}
							else if (Math.Abs(tnAngleselection) == 9)
							{
                                lcActivecontractstring = lcActivecontractstring + ResourceStringTable.ReadString(290675) + lcContractstring;
							}
						}

						// Unlike values 1 and 4, the scope, branch and group strings come before
						// key 2423920. The failure filter follows them instead of preceding them.
						lcActivecontractstring = lcActivecontractstring + tcCashstring + lcActiveBranchstring + lcGroupCodestring;
						lcActivecontractstring += ResourceStringTable.ReadString(2423920);

						if (tnOnlyfailures == 1 || tnPrintbouncedcontract == 1)
						{
							lcActivecontractstring += ResourceStringTable.ReadString(290744) + lcOnlyfailuresfilter;
                        }

						lcActivecontractstring += ResourceStringTable.ReadString(1127007);

                        lcActivecontractstring += ResourceStringTable.ReadString(287815);
                        lcActivecontractstring += ResourceStringTable.ReadString(287848);
                        lcActivecontractstring += ResourceStringTable.ReadString(287919);
                        lcActivecontractstring += ResourceStringTable.ReadString(288002);
                        lcActivecontractstring += ResourceStringTable.ReadString(288065);
                        lcActivecontractstring += ResourceStringTable.ReadString(288128);
                        lcActivecontractstring += ResourceStringTable.ReadString(288203);
                        lcActivecontractstring += ResourceStringTable.ReadString(288270);
                        lcActivecontractstring += ResourceStringTable.ReadString(288345);
                        lcActivecontractstring += ResourceStringTable.ReadString(288424);
                        lcActivecontractstring += ResourceStringTable.ReadString(288523);
                        lcActivecontractstring += ResourceStringTable.ReadString(288606);
                        lcActivecontractstring += ResourceStringTable.ReadString(288713);
                        lcActivecontractstring += ResourceStringTable.ReadString(288832);
                        lcActivecontractstring += ResourceStringTable.ReadString(288947);
                        lcActivecontractstring += ResourceStringTable.ReadString(289064);
                        lcActivecontractstring += ResourceStringTable.ReadString(2424017);
                        lcActivecontractstring += ResourceStringTable.ReadString(2422867);
                        lcActivecontractstring += ResourceStringTable.ReadString(2422990);
                        lcActivecontractstring = lcActivecontractstring + ResourceStringTable.ReadString(2423087) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);

						lcActivecontractstring = string.Concat(lcActivecontractstring, ResourceStringTable.ReadString(2423172), loVelmera.gnFinancialyear, ResourceStringTable.ReadString(13298));
                        lcActivecontractstring += ResourceStringTable.ReadString(2423269);
						lcActivecontractstring = lcActivecontractstring + ResourceStringTable.ReadString(289412) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);

						lcActivecontractstring = string.Concat(lcActivecontractstring, ResourceStringTable.ReadString(289475), loVelmera.gnFinancialyear, ResourceStringTable.ReadString(287664));

						lcActivecontractstring += ResourceStringTable.ReadString(289544);
                        lcActivecontractstring += ResourceStringTable.ReadString(289663);
                        lcActivecontractstring += ResourceStringTable.ReadString(289774);
                        lcActivecontractstring += ResourceStringTable.ReadString(289910);
                        lcActivecontractstring += ResourceStringTable.ReadString(290044);
                        lcActivecontractstring += ResourceStringTable.ReadString(290169);
                        lcActivecontractstring += ResourceStringTable.ReadString(2421395);
                        // For 7, 8 and 9 alike, the second part includes lcActiveclientstring. For
                        // 8 and 9, their extra fragments are added without lcContractstring.
                        lcActivecontractstring = lcActivecontractstring + ResourceStringTable.ReadString(2421502) + lcActiveclientstring;
                        lcActivecontractstring += ResourceStringTable.ReadString(2423710);
                        lcActivecontractstring += ResourceStringTable.ReadString(2423819);
                        lcActivecontractstring += ResourceStringTable.ReadString(2423429);
                        lcActivecontractstring += ResourceStringTable.ReadString(2424231);
						if (Math.Abs(tnAngleselection) == 8 || Math.Abs(tnAngleselection) == 9)
						{
							if (Math.Abs(tnAngleselection) == 8)
							{
								lcActivecontractstring += ResourceStringTable.ReadString(2370916);
							}

							if (Math.Abs(tnAngleselection) == 9)
							{
								lcActivecontractstring += ResourceStringTable.ReadString(290675);
							}
						}

						lcActivecontractstring += ResourceStringTable.ReadString(2423920);

						if (tnOnlyfailures == 1 || tnPrintbouncedcontract == 1)
						{
							lcActivecontractstring += ResourceStringTable.ReadString(290744) + lcOnlyfailuresfilter;
                        }

						// The FO scope, branch and group strings close the second part after the
						// failure filter.
						lcActivecontractstring = lcActivecontractstring + tcFostring + lcBranchstring + lcGroupCodestring;

						lcActivecontractstring += ResourceStringTable.ReadString(290793);

						if (tcOrdercriteria == ResourceStringTable.ReadString(290814))
						{
							lcActivecontractstring += ResourceStringTable.ReadString(290848);
						}
						else if (tcOrdercriteria == ResourceStringTable.ReadString(290831))
						{
							lcActivecontractstring += ResourceStringTable.ReadString(290857);
						}
						else
						{
							lcActivecontractstring += ResourceStringTable.ReadString(290866);
						}

						break;
				}
				#endregion

				#region OracleDataAdapter
				// The new adapter replaces any adapter left on loVelmera.moDataadapter by an
				// earlier call, so callers that read that field see the one for this query.
				loVelmera.moDataadapter = new OracleDataAdapter(lcActivecontractstring, loVelmera.gcConn);
				loVelmera.moDataadapter.Fill(rsContractactive);

                // gcErrormessage is also set on success, to a prefix plus the row count; for
                // example 12 rows gives the key 16686 text followed by "12". A non-empty
                // gcErrormessage therefore does not mean failure, and only a null return does.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16686) + rsContractactive.Rows.Count.ToString();

				// The connection is left open on success, while every error path above closes it.
				rsResults = rsContractactive;
                #endregion

            }
            #region catch
            #region CatchBlock
			catch (Exception ex)
			{

                // Stays 0 unless a line number can be read from the stack trace, and 0 is what
                // gets reported in that case.
                int ln_linenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, ResourceStringTable.ReadString(16693)))
				{
					// Reads a number only when the key 16693 pattern matches somewhere after the
					// first character of the trace. A match at index 0 leaves the line number at
					// 0.
					if (Regex.Match(ex.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0)
					{
                        // Skips six characters past the first occurrence of the key 16704 text and
                        // takes the leading digits with ^\d+. TryParse leaves 0 when no digits
                        // follow, so a failed parse cannot throw here.
                        int.TryParse(Regex.Match(ex.StackTrace.Substring(ex.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6), @"^\d+").Value, out ln_linenumber);
					}
				}

                // Replaces any earlier message with the exception message, a line break, the
                // current method name from reflection and the extracted line number.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + ex.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(16783) + ln_linenumber;

				//Close the open Conection if it is not closed
				if (loVelmera.gcConn.State == ConnectionState.Open)
				{
					// Closing here means the next call fails at the connection check until the
					// caller reopens gcConn. The log call that follows gets the partial query
					// text, the firm number and gcUserid joined directly to gcLoginipaddress.
					loVelmera.gcConn.Close();
				}
				//Write Error
                loVelmera.WriteToErrorLog(ResourceStringTable.ReadString(2424322) + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcActivecontractstring);

                // The caller sees null and has to read gcErrormessage for the reason.
                rsResults = null;

            }//catch block
            #endregion
            #endregion
            // The single exit for both the success path and the catch block, which is why
            // rsResults is assigned on each of those paths.
            return rsResults;
		}
		#endregion
    }
}
