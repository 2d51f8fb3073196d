/*
 * Builds the text of a client-list SQL query from fragments read out of ResourceStringTable, runs
 * it on the connection held by lobranomex through an OracleDataAdapter, and returns the filled
 * DataTable. Three filter strings are built first: one from the caller's client filter and code
 * and name ranges, one for branches and one for the client hierarchy, both from lobranomex state.
 * tnAngleselection picks one of three query templates, and the filters and an ordering clause are
 * appended to it. Problems are reported through lobranomex.gcErrormessage rather than thrown, and
 * the caller must open lobranomex.gcConn first.
 */
using System;
using System.Data;
using Microsoft.VisualBasic;
using Oracle.DataAccess.Client;
using System.Reflection;
using Brokerage;

namespace Turnoverdetails
{
    public partial class Turnover
    {
        /// <summary>
        /// Returns the filled table, or null when the connection is not open, the process is 32-bit
        /// on a 64-bit OS, or any exception is raised. tcClientfilter is dereferenced with no null
        /// check, so a null value ends in the catch block and returns null. A status or error text
        /// is always left in lobranomex.gcErrormessage.
        /// </summary>
        public DataTable getClientlisttable( int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcOrdercriteria, Velmera.branomex lobranomex, string tcStartclientcode, string tcEndclientcode, string tcStartclientname, string tcEndclientname, string tcClientfilter )
        {
            // Declared outside the try block so the catch block can pass whatever query text was
            // built so far to the error log.
            string clientlistperiodsql = string.Empty;

            try
            {
                // Fails fast with resource message 1 and leaves the connection as it is, because
                // it is not open.
                if (lobranomex.gcConn.State != ConnectionState.Open)
                {
                    lobranomex.gcErrormessage = ResourceStringTable.ReadString(1);
                    return null;
                }

                // A 32-bit process on a 64-bit OS is rejected with resource message 205, and the
                // connection is closed before null is returned.
                if ( Environment.Is64BitOperatingSystem ) 
				{
					if (!Environment.Is64BitProcess)
					{
                        lobranomex.gcErrormessage = ResourceStringTable.ReadString(205);
                        if (lobranomex.gcConn.State == ConnectionState.Open)
                            lobranomex.gcConn.Close();
                        return null;
					}
				}
              				string lcBackstroringcompcodes = string.Empty;

				lcBackstroringcompcodes = string.Empty;
				// Doubling single quotes lets the filter text sit inside a SQL string literal. For
				// example, O'Neil becomes O''Neil. The range bounds below are escaped the same way
				// when they are appended.
				tcClientfilter = tcClientfilter.Replace("'", "''");

				// Only exactly 3 takes this branch. A value of -3 uses the else-branch fragments
				// here but still reaches case 3 of the switch below, because the switch uses
				// Math.Abs.
				if(tnAngleselection==3)
				{
					if ( tcClientfilter.Trim() != string.Empty )
					{
						// Before it is wrapped, occurrences of resource 809 in the filter are
						// replaced with resource 1856015. The else branch replaces them with
						// 1855576 instead, so the same filter text is rewritten differently for
						// each template.
						lcBackstroringcompcodes =lcBackstroringcompcodes + ResourceStringTable.ReadString(1855966) + tcClientfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1856015)) + ResourceStringTable.ReadString(1158);
					}

					// The code range is added only when both bounds are present. A start code
					// without an end code adds nothing.
					if ( ! string.IsNullOrEmpty(tcStartclientcode) )
					{
						if ( ! string.IsNullOrEmpty(tcEndclientcode) )
						{
							lcBackstroringcompcodes = lcBackstroringcompcodes
								+ ResourceStringTable.ReadString(1856299)
								+ tcStartclientcode.Replace("'", "''")
								+ ResourceStringTable.ReadString(1856348)
								+ tcEndclientcode.Replace("'", "''")
								+ ResourceStringTable.ReadString(386);
						}
					}

					// Like the code range, the name range needs both bounds, and a single bound is
					// ignored.
					if ( ! string.IsNullOrEmpty(tcStartclientname) && ! string.IsNullOrEmpty(tcEndclientname) )
					{
						lcBackstroringcompcodes = lcBackstroringcompcodes
							+ ResourceStringTable.ReadString(1856399)
							+ tcStartclientname.Replace("'", "''")
							+ ResourceStringTable.ReadString(1856448)
							+ tcEndclientname.Replace("'", "''")
							+ ResourceStringTable.ReadString(386);
					}
				}
				else
				{
					if ( tcClientfilter.Trim() != string.Empty )
					{
						lcBackstroringcompcodes =lcBackstroringcompcodes + ResourceStringTable.ReadString(2612490) + tcClientfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1855576)) + ResourceStringTable.ReadString(1158);
					}

					if ( ! string.IsNullOrEmpty(tcStartclientcode) && ! string.IsNullOrEmpty(tcEndclientcode) )
					{
						lcBackstroringcompcodes = lcBackstroringcompcodes
							+ ResourceStringTable.ReadString(1855870)
							+ tcStartclientcode.Replace("'", "''")
							+ ResourceStringTable.ReadString(1855917)
							+ tcEndclientcode.Replace("'", "''")
							+ ResourceStringTable.ReadString(386);
					}

					if ( ! string.IsNullOrEmpty(tcStartclientname) && ! string.IsNullOrEmpty(tcEndclientname) )
					{
						lcBackstroringcompcodes = lcBackstroringcompcodes
							+ ResourceStringTable.ReadString(286530)
							+ tcStartclientname.Replace("'", "''")
							+ ResourceStringTable.ReadString(286577)
							+ tcEndclientname.Replace("'", "''")
							+ ResourceStringTable.ReadString(386);
					}
				}				 

				// Created before the query is built so the adapter can fill it once the switch has
				// produced the text.
				DataTable loClienttable = new DataTable();

				string lcBranchfilter="";
				string lcClientfilter="";

				int i=0;
				lcBranchfilter="";

				// Branch and hierarchy filters are built only when the first character of
				// gcBranchid matches resource 326 and the whole id differs from resource 329. An
				// empty gcBranchid makes Substring throw, which ends in the catch block.
				if(lobranomex.gcBranchid.Substring(0,1) == ResourceStringTable.ReadString(326))
				{
					if(lobranomex.gcBranchid != ResourceStringTable.ReadString(329))
					{
						// With gnSubho set to 1, a grouped condition over every entry of
						// gaSubbranchho is built. Otherwise, a single condition on gcBranchcode is
						// used.
						if(lobranomex.gnSubho==1)
						{
							i=0;
							lcBranchfilter = ResourceStringTable.ReadString(403);
							// Each entry adds a condition. The joiner 391 follows when the next
							// entry is non-blank, and when the next entry is blank the closer 400
							// is appended and the loop stops. For example, with A, B and a blank
							// entry, the result is opener, A, joiner, B, closer.
							for (i=0;i<=lobranomex.gaSubbranchho.Length - 1;i++)
							{
								lcBranchfilter = lcBranchfilter +  ResourceStringTable.ReadString(92134)  + lobranomex.gaSubbranchho[i] + ResourceStringTable.ReadString(386);
				
								if (i+1 <= lobranomex.gaSubbranchho.Length -1 )
								{
									if(lobranomex.gaSubbranchho[i+1].Trim() != string.Empty)
									{
										lcBranchfilter = lcBranchfilter +  ResourceStringTable.ReadString(391);
									}
									else
									{
										lcBranchfilter = lcBranchfilter +  ResourceStringTable.ReadString(400);
										break ; 
									}
								}				
							}
			
							// The hierarchy filter is built only when at least one of the seven
							// flags is 1, and it walks gaSubbranchcode in the same way as the
							// branch loop.
							if(lobranomex.gnFamilyfilter == 1 || lobranomex.gnSubFamilyfilter == 1 || lobranomex.gnDealerfilter == 1 || lobranomex.gnTeamleaderfilter == 1 || lobranomex.gnIntroducerfilter==1 || lobranomex.gnRelationshipfilter==1 || lobranomex.gnCurDealerfilter==1)
							{
								i=0;
								lcClientfilter = lcClientfilter + ResourceStringTable.ReadString(403);
								for (i=0;i<=lobranomex.gaSubbranchcode.Length - 1;i++)
								{
									// The first flag set in this fixed order picks the column
									// fragment for every entry: family, sub-family, dealer,
									// current dealer, team leader, introducer. The final else is
									// reached only when gnRelationshipfilter alone is set.
									if (lobranomex.gnFamilyfilter == 1)
									{
										lcClientfilter = lcClientfilter +  ResourceStringTable.ReadString(416)  + lobranomex.gaSubbranchcode[i]+ ResourceStringTable.ReadString(386);
									}
									else if (lobranomex.gnSubFamilyfilter == 1)
									{
										lcClientfilter = lcClientfilter +  ResourceStringTable.ReadString(449)  + lobranomex.gaSubbranchcode[i]+ ResourceStringTable.ReadString(386);
									}
									else if (lobranomex.gnDealerfilter == 1)
									{
										lcClientfilter = lcClientfilter +  ResourceStringTable.ReadString(488)  + lobranomex.gaSubbranchcode[i]+ ResourceStringTable.ReadString(386);
									}
									else if (lobranomex.gnCurDealerfilter == 1)
									{
										lcClientfilter = lcClientfilter +  ResourceStringTable.ReadString(738069)  + lobranomex.gaSubbranchcode[i]+ ResourceStringTable.ReadString(386);
									}
									else if (lobranomex.gnTeamleaderfilter == 1)
									{
										lcClientfilter = lcClientfilter +  ResourceStringTable.ReadString(578)  + lobranomex.gaSubbranchcode[i]+ ResourceStringTable.ReadString(386);
									}
									else if (lobranomex.gnIntroducerfilter == 1)
									{
										lcClientfilter = lcClientfilter +  ResourceStringTable.ReadString(621)  + lobranomex.gaSubbranchcode[i]+ ResourceStringTable.ReadString(386);
									}
									else
									{
										lcClientfilter = lcClientfilter +  ResourceStringTable.ReadString(672)  + lobranomex.gaSubbranchcode[i]+ ResourceStringTable.ReadString(386);
									}
			                
									// Same stopping rule as the branch list: a blank next entry
									// closes the group with resource 400 and ends the loop.
									if (i+1 <= lobranomex.gaSubbranchcode.Length -1 )
									{
										if(lobranomex.gaSubbranchcode[i+1].Trim() != string.Empty)
										{
											lcClientfilter = lcClientfilter +  ResourceStringTable.ReadString(391);
										}
										else
										{
											lcClientfilter = lcClientfilter +  ResourceStringTable.ReadString(400);
											break ; 
										}
									}
								}			
							}
						}
						else
						{
							// Used when gnSubho is not 1: the condition is on the single
							// gcBranchcode.
							lcBranchfilter = lcBranchfilter +  ResourceStringTable.ReadString(92167)  + lobranomex.gcBranchcode + ResourceStringTable.ReadString(386);
						}
					}  
				}

                // Math.Abs maps negative selections onto the same cases. Any value other than 1, 2
                // or 3 leaves clientlistperiodsql empty.
                int i_switch = Math.Abs(tnAngleselection);
				switch(i_switch)
				{
                    case 1:
                        {
                            // The template for selection 1 is assembled from fixed fragments, and
                            // then the firm number and financial year are spliced into it.
                            clientlistperiodsql = ResourceStringTable.ReadString(287815);
                            clientlistperiodsql += ResourceStringTable.ReadString(287848);
                            clientlistperiodsql += ResourceStringTable.ReadString(287919);
                            clientlistperiodsql += ResourceStringTable.ReadString(288002);

                            clientlistperiodsql += ResourceStringTable.ReadString(288065);

                            clientlistperiodsql += ResourceStringTable.ReadString(288128);
                            clientlistperiodsql += ResourceStringTable.ReadString(288203);
                            clientlistperiodsql += ResourceStringTable.ReadString(288270);
                            clientlistperiodsql += ResourceStringTable.ReadString(288345);
                            clientlistperiodsql += ResourceStringTable.ReadString(288424);
                            clientlistperiodsql += ResourceStringTable.ReadString(288523);
                            clientlistperiodsql += ResourceStringTable.ReadString(288606);
                            clientlistperiodsql += ResourceStringTable.ReadString(288713);
                            clientlistperiodsql += ResourceStringTable.ReadString(288832);
                            clientlistperiodsql += ResourceStringTable.ReadString(288947);
                            clientlistperiodsql += ResourceStringTable.ReadString(289064);

                            clientlistperiodsql += ResourceStringTable.ReadString(2612537);


                            // gcFirmnumber and gnFinancialyear are concatenated into the SQL text
                            // directly, between fixed fragments.
                            clientlistperiodsql = clientlistperiodsql + ResourceStringTable.ReadString(289412) + lobranomex.gcFirmnumber +
                                               ResourceStringTable.ReadString(168322) + ResourceStringTable.ReadString(289475) +
                                               lobranomex.gnFinancialyear + ResourceStringTable.ReadString(287664);

                            clientlistperiodsql += ResourceStringTable.ReadString(289544);
                            clientlistperiodsql += ResourceStringTable.ReadString(289663);
                            clientlistperiodsql += ResourceStringTable.ReadString(289774);
                            clientlistperiodsql += ResourceStringTable.ReadString(289910);
                            clientlistperiodsql += ResourceStringTable.ReadString(290044);
                            clientlistperiodsql += ResourceStringTable.ReadString(290169);
                            clientlistperiodsql += ResourceStringTable.ReadString(1126886);
                            clientlistperiodsql += ResourceStringTable.ReadString(2612773);

							// The filters always go in this order: branch, then hierarchy, then
							// the caller's client filter and ranges. Any of them may be empty.
							clientlistperiodsql = clientlistperiodsql + lcBranchfilter + lcClientfilter + lcBackstroringcompcodes;

							clientlistperiodsql = clientlistperiodsql + ResourceStringTable.ReadString(290793);

							// The ordering clause depends on tcOrdercriteria. It is compared with
							// two resource strings, and any other value, including null, gets the
							// default clause 290866.
							if (tcOrdercriteria == ResourceStringTable.ReadString(290814))
							{
								clientlistperiodsql = clientlistperiodsql + ResourceStringTable.ReadString(290848);
							}
							else if (tcOrdercriteria == ResourceStringTable.ReadString(290831))
							{
								clientlistperiodsql = clientlistperiodsql + ResourceStringTable.ReadString(290857);
							}
							else
							{
								clientlistperiodsql = clientlistperiodsql + ResourceStringTable.ReadString(290866);
							}
								break;
						}
							case 2:
								{

                        // Selection 2 shares its first ten fragments with selection 1 but differs
                        // in the next two. It also adds fragment 2612882 just before the filters.
                        clientlistperiodsql = ResourceStringTable.ReadString(287815);
                        clientlistperiodsql += ResourceStringTable.ReadString(287848);
                        clientlistperiodsql += ResourceStringTable.ReadString(287919);
                        clientlistperiodsql += ResourceStringTable.ReadString(288002);

                        clientlistperiodsql += ResourceStringTable.ReadString(288065);

                        clientlistperiodsql += ResourceStringTable.ReadString(288128);
                        clientlistperiodsql += ResourceStringTable.ReadString(288203);
                        clientlistperiodsql += ResourceStringTable.ReadString(288270);
                        clientlistperiodsql += ResourceStringTable.ReadString(288345);
                        clientlistperiodsql += ResourceStringTable.ReadString(288424);
                        clientlistperiodsql += ResourceStringTable.ReadString(288523);
                        clientlistperiodsql += ResourceStringTable.ReadString(1127310);
                        clientlistperiodsql += ResourceStringTable.ReadString(768802);


                        clientlistperiodsql = clientlistperiodsql + ResourceStringTable.ReadString(289412) + lobranomex.gcFirmnumber +
                                           ResourceStringTable.ReadString(168322) + ResourceStringTable.ReadString(289475) +
                                           lobranomex.gnFinancialyear + ResourceStringTable.ReadString(287664);



                        clientlistperiodsql = clientlistperiodsql + ResourceStringTable.ReadString(2612882);
                        clientlistperiodsql = clientlistperiodsql + lcBranchfilter + lcClientfilter + lcBackstroringcompcodes;

                        clientlistperiodsql = clientlistperiodsql + ResourceStringTable.ReadString(290793);

                        if (tcOrdercriteria == ResourceStringTable.ReadString(290814))
                        {
                            clientlistperiodsql = clientlistperiodsql + ResourceStringTable.ReadString(290848);
                        }
                        else if (tcOrdercriteria == ResourceStringTable.ReadString(290831))
                        {
                            clientlistperiodsql = clientlistperiodsql + ResourceStringTable.ReadString(290857);
                        }
                        else
                        {
                            clientlistperiodsql = clientlistperiodsql + ResourceStringTable.ReadString(290866);
                        }
                        break;

                                }


                           
							case 3:
								{
                        // Selection 3 uses its own template. It splices in only the firm number,
                        // not the financial year, and always ends with the fixed clause 1127020
                        // instead of honouring tcOrdercriteria.
                        clientlistperiodsql = ResourceStringTable.ReadString(287815);
                        clientlistperiodsql += ResourceStringTable.ReadString(1127488);
                        clientlistperiodsql += ResourceStringTable.ReadString(1127565);
                        clientlistperiodsql += ResourceStringTable.ReadString(1127654);
                        clientlistperiodsql += ResourceStringTable.ReadString(1127715);
                        clientlistperiodsql = clientlistperiodsql + ResourceStringTable.ReadString(1127863) + lobranomex.gcFirmnumber +
                                ResourceStringTable.ReadString(168322);
                        clientlistperiodsql += ResourceStringTable.ReadString(1127952);
                        clientlistperiodsql += ResourceStringTable.ReadString(1128079);
                        clientlistperiodsql += ResourceStringTable.ReadString(1128211);
                        clientlistperiodsql += ResourceStringTable.ReadString(1128345);

                        clientlistperiodsql = clientlistperiodsql + lcBranchfilter + lcClientfilter + lcBackstroringcompcodes;

                        clientlistperiodsql = clientlistperiodsql + ResourceStringTable.ReadString(290793);
                        clientlistperiodsql += ResourceStringTable.ReadString(1127020);

                        break;
                                }
			}
                // The adapter is stored on lobranomex.moDataadapter, replacing any adapter left
                // there by an earlier call.
                lobranomex.moDataadapter = new OracleDataAdapter(clientlistperiodsql, lobranomex.gcConn);
                lobranomex.moDataadapter.Fill(loClienttable);
                // On success the status message is resource 16686 followed by the row count. For
                // example, a table with 42 rows gives that text followed by "42".
                lobranomex.gcErrormessage = ResourceStringTable.ReadString(16686) + loClienttable.Rows.Count.ToString();

				return loClienttable;
				
			}
			catch (Exception ex)
			{

				// Stays 0 unless a number can be pulled from the stack trace below.
				int lnError=0;


                // When pattern 16693 matches the stack trace past its first character, the code
                // skips to six characters past the first occurrence of marker 16704. There it
                // parses the leading digits. For example, if the marker is at index 100, parsing
                // starts at index 106. If no digits are there, TryParse fails and lnError stays 0.
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, ResourceStringTable.ReadString(16693)))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0)
                    {
                        int.TryParse(System.Text.RegularExpressions.Regex.Match(ex.StackTrace.Substring(ex.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6), "^\\d+").Value, out lnError);
                    }
                }


				// The message joins resource 16717, the exception text, a newline, the method name
				// and the parsed number, so the caller sees where the failure happened.
				lobranomex.gcErrormessage =  ResourceStringTable.ReadString(16717) 
					+ ex.Message 
					+ System.Environment.NewLine 
					+ ResourceStringTable.ReadString(16764) 
					+ MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(16783)+lnError;



                // The connection is closed on any exception, so the caller has to reopen it before
                // the next query.
                if (lobranomex.gcConn.State == ConnectionState.Open)
                    lobranomex.gcConn.Close();




                // The log entry records the method name, stack trace, message, firm number, user
                // id joined to the login IP, and the partial or complete query text.
                lobranomex.WriteToErrorLog(ResourceStringTable.ReadString(2612955) + MethodBase.GetCurrentMethod().Name, ex.StackTrace, lobranomex.gcErrormessage
							, lobranomex.gcFirmnumber, lobranomex.gcUserid + lobranomex.gcLoginipaddress, clientlistperiodsql);
				// Returning null tells the caller that gcErrormessage now holds the failure
				// details.
				return null;
				
				
			}
		}
    }
}
