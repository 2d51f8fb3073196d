/*
 * Builds one Oracle SQL statement as text from the caller's filters and the session state held on
 * loVelmera, runs it, and returns the rows as a DataTable. getSubbrokerage first checks the shared
 * connection and the process bitness. It then turns the session's branch settings and the caller's
 * filter arguments into SQL condition fragments. Next it assembles the statement from numbered
 * resource strings, through AppendSubbrokerageParts, and splices the fragments, dates and
 * financial year in at fixed points. Any failure becomes null plus a message in
 * loVelmera.gcErrormessage, and the connection on loVelmera is closed before the error is logged.
 */
using System;
using System.Linq;
using System.Text;
namespace brokerage
{
	public partial class brokqry
	{
		/// <summary>
		/// Returns the filled table, or null in three cases: the connection is not open, a 32-bit
		/// process is running on a 64-bit OS, or any exception occurs. In every null case the
		/// reason is left in loVelmera.gcErrormessage, and the created data adapter is stored on
		/// loVelmera.
		/// </summary>
		public System.Data.DataTable getSubbrokerage(int tnEntireexchange, string tcExchangecode, int tnEntirebooktype, string tcBooktypecode, int tnStartsettlement, int tnEndSettlement, System.DateTime tdStartdate, System.DateTime tdEnddate, int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid, string tcBackend, string tcMainstring, string tcSubstring, string tcTransactiontype, int tnEntireZone, string tcZonefilter, int tnEntireregion, string tcRegionfilter, int tnEntirebranch, string tcBranchfilter, string tcFirmFilter, Velmera.branomex loVelmera)
		{
			// Declared outside the try so the catch block can pass whatever SQL was built so far
			// to the error log.
			var cSqlstring = string.Empty;
			try
			{
				// The connection must already be open, because this method never opens it. Here
				// the code is appended to any earlier message and the connection is left as it is.
				if (loVelmera.gcConn.State != System.Data.ConnectionState.Open)
				{
					loVelmera.gcErrormessage = loVelmera.gcErrormessage + "GCBITNESS";
					return null;
				}
				// Unlike the check above, this case replaces the message instead of appending to
				// it, and it also closes the connection.
				if (Environment.Is64BitOperatingSystem == true)
				{
					if (!Environment.Is64BitProcess)
					{
						loVelmera.gcErrormessage = "KGKGITNESS";
						if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
						{
							loVelmera.gcConn.Close();
						}
						return null;
					}
				}
				
				//localization of variables
				string lcwhereclausebranch = string.Empty;
				string lcexchangecondition = string.Empty;
				string lcbooktypecondition = string.Empty;
				string lcsettlementcondition = string.Empty;
				string lcfirmnumbercondition = string.Empty;
				string lctransactiondate = string.Empty;
				System.Data.DataTable lodataTable = new System.Data.DataTable();
				lcwhereclausebranch = "";
				string lcsubbranch = string.Empty;
				// The session branch restriction applies only when gcBranchid starts with "O" and
				// is not exactly "OTHER". An empty gcBranchid makes Substring throw, which ends in
				// the catch block.
				if (loVelmera.gcBranchid.Substring(0, 1) == "O")
				{
					if (loVelmera.gcBranchid != "OTHER")
					{
						if (loVelmera.gnSubho == 1)
						{
							int iterator = 0;
							lcwhereclausebranch = lcwhereclausebranch + " AND (";
							// Builds an OR list of BRANCHID prefix matches and stops at the first
							// blank entry. Example: ["A","B",""] gives " AND ( ...BRANCHID LIKE
							// 'A%' OR ...BRANCHID LIKE 'B%')", because the blank entry after "B"
							// closes the parenthesis and breaks the loop.
							for (iterator = 0; iterator <= loVelmera.gaSubbranchho.Length - 1; iterator++)
							{
								lcwhereclausebranch = lcwhereclausebranch + " DT_I_USERMASTER.BRANCHID LIKE '" + loVelmera.gaSubbranchho[iterator] + "%'";
								if (iterator + 1 <= loVelmera.gaSubbranchho.Length - 1)
								{
									if (loVelmera.gaSubbranchho[iterator + 1].Trim() != string.Empty)
									{
										lcwhereclausebranch = lcwhereclausebranch + " OR";
									}
									else
									{
										lcwhereclausebranch = lcwhereclausebranch + ")";
										break;
									}
								}
							}
							// Any one of the eight flags turns on a second OR list over
							// gaSubbranchcode. Only one column is used per entry, chosen by the
							// first set flag in this order: family, subfamily, dealer, current
							// dealer, cross dealer, team leader, introducer, and otherwise
							// relationship manager.
							if (loVelmera.gnFamilyfilter == 1 | loVelmera.gnSubFamilyfilter == 1 | loVelmera.gnDealerfilter == 1 | loVelmera.gnTeamleaderfilter == 1 | loVelmera.gnIntroducerfilter == 1 | loVelmera.gnRelationshipfilter == 1 | loVelmera.gnCurDealerfilter == 1 | loVelmera.gnCrossdealerfilter == 1)
							{
								iterator = 0;
								lcsubbranch = lcsubbranch + " AND (";
								for (iterator = 0; iterator <= loVelmera.gaSubbranchcode.Length - 1; iterator++)
								{
									if (loVelmera.gnFamilyfilter == 1)
									{
										lcsubbranch = lcsubbranch + " DT_I_USERMASTER.FAMILYCODE LIKE '" + loVelmera.gaSubbranchcode[iterator] + "%'";
									}
									else if (loVelmera.gnSubFamilyfilter == 1)
									{
										lcsubbranch = lcsubbranch + " DT_I_USERMASTER.SUBFAMILYCODE LIKE '" + loVelmera.gaSubbranchcode[iterator] + "%'";
									}
									else if (loVelmera.gnDealerfilter == 1)
									{
										lcsubbranch = lcsubbranch + " DT_I_USERMASTER.DEALERCODE LIKE '" + loVelmera.gaSubbranchcode[iterator] + "%'";
									}
									else if (loVelmera.gnCurDealerfilter == 1)
									{
										lcsubbranch = lcsubbranch + " DT_I_USERMASTER.CURDEALERCODE LIKE '" + loVelmera.gaSubbranchcode[iterator] + "%'";
									}
									else if (loVelmera.gnCrossdealerfilter == 1)
									{
										// Matches DEALERCODE exactly, with no wildcard, or
										// CURDEALERCODE by prefix. The pair is not bracketed, so
										// both alternatives join the surrounding OR list.
										lcsubbranch = lcsubbranch + " DT_I_USERMASTER.DEALERCODE LIKE '" + loVelmera.gaSubbranchcode[iterator] + "' OR DT_I_USERMASTER.CURDEALERCODE LIKE '" + loVelmera.gaSubbranchcode[iterator] + "%'";
									}
									else if (loVelmera.gnTeamleaderfilter == 1)
									{
										lcsubbranch = lcsubbranch + " DT_I_USERMASTER.TEAMLEADERCODE LIKE '" + loVelmera.gaSubbranchcode[iterator] + "%'";
									}
									else if (loVelmera.gnIntroducerfilter == 1)
									{
										lcsubbranch = lcsubbranch + " DT_I_USERMASTER.INTRODUCER LIKE '" + loVelmera.gaSubbranchcode[iterator] + "%'";
									}
									else
									{
										lcsubbranch = lcsubbranch + " DT_I_USERMASTER.RELATIONSHIPMGR LIKE '" + loVelmera.gaSubbranchcode[iterator] + "%'";
									}
									// Uses the same stop rule as the branch list: a blank next
									// entry closes the parenthesis and ends the loop.
									if (iterator + 1 <= loVelmera.gaSubbranchcode.Length - 1)
									{
										if (loVelmera.gaSubbranchcode[iterator + 1].Trim() != string.Empty)
										{
											lcsubbranch = lcsubbranch + " OR";
										}
										else
										{
											lcsubbranch = lcsubbranch + ")";
											break;
										}
									}
								}
							}
						}
						else
						{
							// Without the sub-HO setting, a single prefix match on the session
							// branch code is used instead of a list.
							lcwhereclausebranch = " AND DT_I_USERMASTER.BRANCHID LIKE '" + loVelmera.gcBranchcode + "%'";
						}
					}
				}
				// Multi-value filters arrive as underscore-separated codes and become a quoted IN
				// list, with single quotes doubled first. Example: "NSE_BSE" becomes "NSE','BSE",
				// which is wrapped into IN ('NSE','BSE'). Zone, region, branch and firm filters
				// use the same conversion.
				if (! string.IsNullOrWhiteSpace(tcExchangecode))
				{
					lcexchangecondition = " AND DT_I_MDTAN.BK_NSECODE IN ('" + tcExchangecode.Replace("'", "''").Replace("_", "','") + "') ";
				}
				if (! string.IsNullOrWhiteSpace(tcBooktypecode))
				{
					// The segment filter is added only when both tnEntireexchange and
					// tnEntirebooktype are 0, so a set flag drops it even when codes are given.
					lcbooktypecondition = (tnEntireexchange == 0 && tnEntirebooktype == 0 ? " AND DT_I_MDTAN.SEGMENT IN ('" + tcBooktypecode.Replace("'", "''").Replace("_", "','") + "') " : "");
				}
				
				lcsettlementcondition = "";
				// The settlement filter is used only for a specific exchange and when the angle
				// selection is not 6 or -6. Equal bounds use an equality test; otherwise an
				// inclusive numeric range is used, for example 5 and 9 give "between 5  and 9".
				if (tnEntireexchange == 0)
				{
					if (Math.Abs(tnAngleselection) != 6)
					{
						if (tnStartsettlement == tnEndSettlement)
						{
							lcsettlementcondition = " AND DT_I_MDTAN.SETTLEMENT_NO=" + tnStartsettlement + " ";
						}
						else
						{
							lcsettlementcondition = " AND to_number(DT_I_MDTAN.SETTLEMENT_NO) between " + tnStartsettlement + "  and " + tnEndSettlement + " ";
						}
					}
				}
				
				// When tnIgnorefirmnumber is 0, the rows are limited by prefix to the session firm
				// number. Otherwise tcFirmFilter supplies an explicit IN list, so it must not be
				// null on that path.
				lcfirmnumbercondition = (tnIgnorefirmnumber == 0 ? " AND DT_I_USERMASTER.FIRMNUMBER LIKE '" + loVelmera.gcFirmnumber + "%'" : " AND DT_I_USERMASTER.FIRMNUMBER IN ('" + tcFirmFilter.Replace("'", "''").Replace("_", "','") + "') ");
				lctransactiondate = "";
				// Chooses which date column must be non-null. Any other value, including null,
				// adds no condition.
				switch(tcTransactiontype)
				{
					case "P":
						lctransactiondate = " AND DT_I_MDTAN.POST_DT IS NOT NULL";
							
						break;
					case "D":
						lctransactiondate = " AND DT_I_MDTAN.SETTLEMENT_DATE IS NOT NULL";
							
						break;
					case "A":
						lctransactiondate = " AND DT_I_MDTAN.DELVRY_DT IS NOT NULL";
							
						break;
					case "T":
						lctransactiondate = " AND DT_I_MDTAN.TRADE_DATE IS NOT NULL";
							
						break;
				}
				string lczonecondition = string.Empty;
				string lcregioncondition = string.Empty;
				if (tnEntireZone == 0)
				{
					lczonecondition = " AND DT_I_USERMASTER.ZONE IN ('" + tcZonefilter.Replace("'", "''").Replace("_", "','") + "') ";
				}
				// The region condition is the same in both branches, so it depends only on
				// tnEntireregion and not on tnEntireZone.
				if (tnEntireregion == 0)
				{
					if (tnEntireZone == 0)
					{
						lcregioncondition = " AND DT_I_USERMASTER.REGION IN ('" + tcRegionfilter.Replace("'", "''").Replace("_", "','") + "') ";
					}
					else
					{
						lcregioncondition = " AND DT_I_USERMASTER.REGION IN ('" + tcRegionfilter.Replace("'", "''").Replace("_", "','") + "') ";
					}
				}
				// Appended to lcwhereclausebranch, so an explicit branch list combines with the
				// session branch restriction built above.
				if (tnEntirebranch == 0)
				{
					lcwhereclausebranch = lcwhereclausebranch + " AND DT_I_USERMASTER.BRANCHID IN ('" + tcBranchfilter.Replace("'", "''").Replace("_", "','") + "') ";
				}
				// Values 1 and 1001 share one statement shape, and 2 and 1002 share another. The
				// 1001 and 1002 variants insert extra fragments at three points. Any other value
				// leaves cSqlstring empty.
				switch(tnAngleselection)
				{
					case 1:
					case 1001:
						cSqlstring = cSqlstring + Brokerage.ResourceStringTable.ReadString(726957);
						if (tnAngleselection == 1001)
						{
							cSqlstring = cSqlstring + Brokerage.ResourceStringTable.ReadString(349370);
						}
						cSqlstring = AppendSubbrokerageParts(cSqlstring, 727054, 339208, 339293, 339378, 339469, 339564, 339653, 339746, 339849, 339960, 340079, 340172, 340269, 340366, 340461, 727151, 727266, 727307, 341245, 341206, 727424, 727517, 727588, 727307, 727627, 341206, 341245, 727722, 727266, 727797, 727627, 728019, 341245, 728064, 340896, 728129, 727627, 728019, 341245, 728353, 340896, 728418, 727627, 728019, 341245, 728744, 340896, 728815, 727627, 728019, 341245, 729143, 560848, 729216, 729540, 729633, 473706, 729676, 729751, 729790, 729540, 424591, 473706, 730118, 730193, 730331, 730503, 730628);
						cSqlstring = cSqlstring + Brokerage.ResourceStringTable.ReadString(39287) + loVelmera.gnFinancialyear;
						cSqlstring = AppendSubbrokerageParts(cSqlstring, 730745, 730868);
						// Invariant culture keeps the month abbreviation in the dd-MMM-yyyy text
						// independent of the thread's culture.
						cSqlstring = cSqlstring + Brokerage.ResourceStringTable.ReadString(730975) + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + Brokerage.ResourceStringTable.ReadString(314563);
						cSqlstring = cSqlstring + Brokerage.ResourceStringTable.ReadString(731074) + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + Brokerage.ResourceStringTable.ReadString(314563);
						cSqlstring = AppendSubbrokerageParts(cSqlstring, 731173, 731288, 731403, 40223, 731526);
						// In this shape tcMainstring is appended raw, right after the branch
						// conditions. Shape 2 wraps it instead, further down.
						cSqlstring = cSqlstring + Brokerage.ResourceStringTable.ReadString(40581) + lczonecondition + lcregioncondition + lcwhereclausebranch + tcMainstring;
						cSqlstring = cSqlstring + lctransactiondate + lcsubbranch + lcexchangecondition + lcbooktypecondition + lcsettlementcondition;
						cSqlstring = cSqlstring + lcfirmnumbercondition;
						cSqlstring = AppendSubbrokerageParts(cSqlstring, 635659, 731668);
						if (tnAngleselection == 1001)
						{
							cSqlstring = cSqlstring + Brokerage.ResourceStringTable.ReadString(731739);
						}
						cSqlstring = AppendSubbrokerageParts(cSqlstring, 731798, 731827);
						if (tnAngleselection == 1001)
						{
							cSqlstring = cSqlstring + Brokerage.ResourceStringTable.ReadString(731739);
						}
						break;
					case 2:
					case 1002:
						cSqlstring = cSqlstring + Brokerage.ResourceStringTable.ReadString(726957);
						if (tnAngleselection == 1002)
						{
							cSqlstring = cSqlstring + Brokerage.ResourceStringTable.ReadString(349370);
						}
						// Reuses most of shape 1's part ids, but differs in the opening parts and
						// in one part near the end.
						cSqlstring = AppendSubbrokerageParts(cSqlstring, 339117, 731892, 731983, 732072, 732157, 732242, 732333, 732428, 732517, 732610, 732713, 732824, 340079, 340172, 340269, 340366, 340461, 727151, 727266, 727307, 341245, 341206, 727424, 727517, 727588, 727307, 727627, 341206, 341245, 727722, 727266, 727797, 727627, 728019, 341245, 728064, 340896, 728129, 727627, 728019, 341245, 728353, 340896, 728418, 727627, 728019, 341245, 728744, 340896, 728815, 727627, 728019, 341245, 729143, 560848, 729216, 729540, 729633, 473706, 729676, 729751, 729790, 729540, 424591, 473706, 730118, 732943, 730331, 730503, 730628);
						cSqlstring = cSqlstring + Brokerage.ResourceStringTable.ReadString(39287) + loVelmera.gnFinancialyear;
						cSqlstring = AppendSubbrokerageParts(cSqlstring, 733109, 733234);
						// Shape 2 inserts the financial year a second time, after its own pair of
						// fixed parts.
						cSqlstring = cSqlstring + Brokerage.ResourceStringTable.ReadString(733353) + loVelmera.gnFinancialyear;
						cSqlstring = AppendSubbrokerageParts(cSqlstring, 730745, 730868);
						cSqlstring = cSqlstring + Brokerage.ResourceStringTable.ReadString(730975) + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + Brokerage.ResourceStringTable.ReadString(314563);
						cSqlstring = cSqlstring + Brokerage.ResourceStringTable.ReadString(731074) + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + Brokerage.ResourceStringTable.ReadString(314563);
						cSqlstring = AppendSubbrokerageParts(cSqlstring, 731173, 731288, 731403, 40223, 731526);
						cSqlstring = cSqlstring + Brokerage.ResourceStringTable.ReadString(40581) + lczonecondition + lcregioncondition + lcwhereclausebranch;
						cSqlstring = cSqlstring + lctransactiondate + lcsubbranch + lcexchangecondition + lcbooktypecondition + lcsettlementcondition;
						cSqlstring = cSqlstring + lcfirmnumbercondition;
						// Added only when non-empty. Its underscores are replaced by the separator
						// fragment, and the list is closed with "') ".
						if (!string.IsNullOrEmpty(tcMainstring))
						{
							cSqlstring = cSqlstring + Brokerage.ResourceStringTable.ReadString(733432) + tcMainstring.Replace("_", Brokerage.ResourceStringTable.ReadString(733501)) + "') ";
						}
						cSqlstring = AppendSubbrokerageParts(cSqlstring, 635659, 733556, 733623);
						if (tnAngleselection == 1002)
						{
							cSqlstring = cSqlstring + Brokerage.ResourceStringTable.ReadString(731739);
						}
						cSqlstring = AppendSubbrokerageParts(cSqlstring, 731798, 731827);
						if (tnAngleselection == 1002)
						{
							cSqlstring = cSqlstring + Brokerage.ResourceStringTable.ReadString(731739);
						}
						break;
				}
				
				// The adapter is kept on loVelmera rather than in a local, so it remains reachable
				// after the method returns.
				loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(cSqlstring, loVelmera.gcConn);
				loVelmera.moDataadapter.Fill(lodataTable);
				return lodataTable;
			}
			catch (Exception loerror)
			{
				int nLinenumber = 0;
				// Takes the first "line N" in the stack trace. nLinenumber stays 0 when the trace
				// carries no line information.
				if (System.Text.RegularExpressions.Regex.IsMatch(loerror.StackTrace, "line \\d+"))
				{
					System.Text.RegularExpressions.Match loLinematch = System.Text.RegularExpressions.Regex.Match(loerror.StackTrace, "line \\d+");
					if (loLinematch.Index > 0)
					{
						nLinenumber = Convert.ToInt32(loLinematch.Value.Substring("line ".Length));
						
					}
				}
				
				// The method name comes from reflection, while the module text is a fixed string.
				loVelmera.gcErrormessage = "Following Error Occured: " + loerror.Message + System.Environment.NewLine + "Error in: Form:" + System.Reflection.MethodBase.GetCurrentMethod().Name + " Module:" + "Brokerage/Methodregister.cs" + "Error Line No : " + nLinenumber;
				
				
				// The connection is closed on any error, so a caller must reopen it before the
				// next call; otherwise the open-state check at the top returns null.
				if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
				{
					loVelmera.gcConn.Close();
				}
				// The user id and login IP are joined into one argument. The SQL built up to the
				// failure is logged with them.
				loVelmera.WriteToErrorLog("ENGINEERING", loerror.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, cSqlstring);
				return null;
			}
		}
		
		/// <summary>
		/// Appends the resource string for each id, in the order given, to tcQuery and returns the
		/// result. With no ids, tcQuery comes back unchanged. A StringBuilder is used because some
		/// calls pass dozens of ids.
		/// </summary>
		private static string AppendSubbrokerageParts(string tcQuery, params int[] taPartids)
		{
			StringBuilder loQuery = new StringBuilder(tcQuery);
			foreach (int nPartid in taPartids)
			{
				loQuery.Append(Brokerage.ResourceStringTable.ReadString(nPartid));
			}
			return loQuery.ToString();
		}
		
	}
}
