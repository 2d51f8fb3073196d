/*
 * Builds one Oracle query for a stock ageing report on beneficiary holdings up to a given date,
 * runs it, and returns the rows as a DataTable, or null with a reason in
 * lobranomex.gcErrormessage. The session object lobranomex supplies the connection, firm number,
 * financial year, branch identity and sub-branch filter flags and arrays. The method first checks
 * the connection and process bitness, then derives branch, sub-branch, exchange, branch-list,
 * region and zone conditions. It then concatenates resource-table fragments and these conditions
 * in a fixed order. Once the connection check has passed, an open connection is closed on every
 * return path, including the error path.
 */
using System;
using System.Linq;
using System.Data;
using Oracle.DataAccess.Client;
using System.Text.RegularExpressions;
using System.Reflection;
using Velmera;
using Brokerage;

namespace beneficiaryholding
{
    public partial class benholding
    {
        /// <summary>
        /// Each tnEntire* flag set to 0 applies its matching tc filter, and any other value skips
        /// that filter. tcBeneficiaryfilter is always appended as given, so the caller supplies its
        /// full text or an empty string.
        /// </summary>
        public DataTable getStockAgeing(int tnAngleselection, int tnEntireexchange, String tcExchangecode, DateTime tdHoldingupto, Velmera.branomex lobranomex, String tcBeneficiaryfilter, int tnEntirebranch, String tcBranchfilter, int tnEntireregion, string tcRegionfilter, int tnEntirezone, string tcZonefilter)
        {
                // Declared outside the try so the catch block can pass the SQL built so far to the
                // error log.
                string lcSqlstatement = string.Empty;
            try
            {
                // Returns null without touching the connection, because it is not open.
                if (lobranomex.gcConn.State != ConnectionState.Open)
                {
                    lobranomex.gcErrormessage = "Database Not Connected";
                    return null;
                }

                // A 32-bit process on a 64-bit OS is refused and the connection is closed. On a
                // 32-bit OS this check is skipped entirely.
                if (Environment.Is64BitOperatingSystem == true)
                {
                    if (Environment.Is64BitProcess == false)
                    {
                        lobranomex.gcErrormessage = "Beneficiary holding cannot be processed because wmsexeuter program is not in 64 bit mode.";
                        if (lobranomex.gcConn.State == ConnectionState.Open)
                        {                           
                            lobranomex.gcConn.Close();
                        }
                        return null;
                    }
                }

                DataTable loDatatable = new DataTable();
                String lcBranchcond;
                String lcSubbranchcond;
                lcBranchcond = "";
                lcSubbranchcond = "";
                // Branch conditions are built only for ids starting with "H" other than "HO". "HO"
                // and ids without the "H" prefix leave both conditions empty. An empty gcBranchid
                // makes Substring throw, which lands in the catch block.
                if (lobranomex.gcBranchid.Substring(0, 1) == "H")
                {
                    if (lobranomex.gcBranchid != "HO")
                    {
                        // With gnSubho set to 1, an IN list is built from gaSubbranchho. Otherwise
                        // a single equality on gcBranchcode is used.
                        if (lobranomex.gnSubho == 1)
                        {
                            int n = 0;
                            lcBranchcond = "and gcbranchid in (";
                            // Each entry is appended, and separator 391 is added only when the
                            // next entry is non-blank. The first blank next entry appends ")))"
                            // and stops the loop. For example, {"H01","H02",""} appends H01 and a
                            // separator, then H02, then ")))". Without a blank entry the loop runs
                            // to the end and the ")))" is never added.
                            for (n = 0; n <= lobranomex.gaSubbranchho.Length - 1; n++)
                            {
                                lcBranchcond = lcBranchcond + "'" + lobranomex.gaSubbranchho[n] + ResourceStringTable.ReadString(386);
                                if (n + 1 <= lobranomex.gaSubbranchho.Length - 1)
                                {
                                    if (lobranomex.gaSubbranchho[n + 1].Trim() != string.Empty)
                                    {
                                        lcBranchcond = lcBranchcond + ResourceStringTable.ReadString(391);
                                    }
                                    else
                                    {
                                        lcBranchcond = lcBranchcond + ")))";
                                        break;
                                    }
                                }
                            }

                            // The column is chosen by the first flag equal to 1, checked in this
                            // order: family, subfamily, dealer, current dealer, team leader,
                            // introducer. The final else is reached only when gnRelationshipfilter
                            // alone is set, because the outer test guarantees that at least one
                            // flag is 1.
                            if (lobranomex.gnFamilyfilter == 1 || lobranomex.gnSubFamilyfilter == 1 || lobranomex.gnDealerfilter == 1 || lobranomex.gnTeamleaderfilter == 1 || lobranomex.gnIntroducerfilter == 1 || lobranomex.gnRelationshipfilter == 1 || lobranomex.gnCurDealerfilter == 1)
                            {
                                n = 0;
                                lcSubbranchcond = lcSubbranchcond + "and (";
                                for (n = 0; n <= lobranomex.gaSubbranchcode.Length - 1; n++)
                                {
                                    if (lobranomex.gnFamilyfilter == 1)
                                    {
                                        lcSubbranchcond = lcSubbranchcond + "familycode='" + lobranomex.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (lobranomex.gnSubFamilyfilter == 1)
                                    {
                                        lcSubbranchcond = lcSubbranchcond + "subfamilycode='" + lobranomex.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (lobranomex.gnDealerfilter == 1)
                                    {
                                        lcSubbranchcond = lcSubbranchcond + "dealercode='" + lobranomex.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (lobranomex.gnCurDealerfilter == 1)
                                    {
                                        lcSubbranchcond = lcSubbranchcond + "curdealercode='" + lobranomex.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }  
                                    else if (lobranomex.gnTeamleaderfilter == 1)
                                    {
                                        lcSubbranchcond = lcSubbranchcond + "teamleadercode='" + lobranomex.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (lobranomex.gnIntroducerfilter == 1)
                                    {
                                        lcSubbranchcond = lcSubbranchcond + "introducerwisesubbrokercode='" + lobranomex.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else
                                    {
                                        lcSubbranchcond = lcSubbranchcond + "relationshipmanagercode='" + lobranomex.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    // Same terminator rule as the branch list: a blank next code
                                    // closes the group with ")))" and ends the loop.
                                    if (n + 1 <= lobranomex.gaSubbranchcode.Length - 1)
                                    {
                                        if (lobranomex.gaSubbranchcode[n + 1].Trim() != string.Empty)
                                        {
                                            lcSubbranchcond = lcSubbranchcond + ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcSubbranchcond = lcSubbranchcond + ")))";
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Non-"HO" branches without sub-HO access are restricted to their own
                            // gcBranchcode.
                            lcBranchcond = "and gcbranchid='" + lobranomex.gcBranchcode + ResourceStringTable.ReadString(386);
                        }
                    }
                }
     
                String lcExchangefilter;
                lcExchangefilter = "";
                if (tnEntireexchange == 0)
                {
                    // Single quotes in tcExchangecode are replaced with resource text 1115 before
                    // the value is embedded in the SQL.
                    lcExchangefilter = lcExchangefilter + "and substrb(upper(exchangecode),1,upper(" + tcExchangecode.Replace("'", ResourceStringTable.ReadString(1115)) + ResourceStringTable.ReadString(1158);
                }
                String lcBranchfilter;
                lcBranchfilter = String.Empty;
                if (tnEntirebranch == 0)
                {
                    // tcBranchfilter is placed inside "in (...)", so the caller passes the list
                    // items without the parentheses.
                    lcBranchfilter = "and gcbranchid in (" + tcBranchfilter.Replace("'", ResourceStringTable.ReadString(812)) + ")";
                }

                  String lcRegionfilter;
                  lcRegionfilter = String.Empty;
                  if (tnEntireregion == 0)
                  {
                      // The region filter follows the branch-list pattern, with its own
                      // replacement text for quotes.
                      lcRegionfilter = "and gcregionid in (" + tcRegionfilter.Replace("'", ResourceStringTable.ReadString(903)) + ")";
                  }
                  String lcZonefilter;
                  lcZonefilter = String.Empty;
                  if (tnEntirezone == 0)
                  {
                      // The zone filter follows the same pattern as the region filter.
                      lcZonefilter = "and gczoneid in (" + tcZonefilter.Replace("'", ResourceStringTable.ReadString(1009)) + ")";
                  }
                  lcSqlstatement = String.Empty;

                  // Fragment ids are read and appended strictly in array order, and some ids
                  // repeat, so a fragment can appear more than once. Reordering or removing an
                  // entry changes the SQL text.
                  int[] laHoldingpart = { 55889, 55926, 56013, 56100, 56199, 56278, 56381, 56468, 56547, 56640,
                                          56733, 56838, 56970, 57108, 57235, 57385, 56838, 56970, 57108, 57490,
                                          57611, 57734, 57864, 57979, 58098, 58215, 58395, 58470, 4203, 4343,
                                          4473, 58604, 58729, 58861, 58978, 59099, 59218, 59400, 58470, 4203,
                                          4343, 4473, 58604, 58729, 58861, 58978, 59099, 59475, 59657 };
                  foreach (int lnStringid in laHoldingpart)
                  {
                      lcSqlstatement += ResourceStringTable.ReadString(lnStringid);
                  }
                  // The firm number sits between an opening fragment and fragment 386. The same
                  // pairing recurs at each point where the firm number is inserted.
                  lcSqlstatement += ResourceStringTable.ReadString(59766) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
                  lcSqlstatement += ResourceStringTable.ReadString(59835) + lcExchangefilter;
                  lcSqlstatement += ResourceStringTable.ReadString(59954) + tcBeneficiaryfilter;
                  // lcBranchcond is inserted only here, in the holdings part. lcSubbranchcond is
                  // inserted later, in the transaction part.
                  lcSqlstatement += ResourceStringTable.ReadString(60063) + lcBranchcond;
                  // The .NET format and the literal 'DD/MM/YYYY' mask must stay in step: both are
                  // day, month, then four-digit year. Changing one without the other breaks the
                  // date parsing.
                  lcSqlstatement += ResourceStringTable.ReadString(60164) + tdHoldingupto.ToString("dd/MM/yyyy") + "','DD/MM/YYYY') ";

                  int[] laWorkpart = { 60255, 60324, 60393, 60468, 60533, 60602, 60667, 60728, 60819, 60912,
                                       61015, 61116, 61219, 61306, 61385, 61476, 61563, 61660, 61773, 61894,
                                       61991, 62080, 62171 };
                  foreach (int lnStringid in laWorkpart)
                  {
                      lcSqlstatement += ResourceStringTable.ReadString(lnStringid);
                  }
                  // The holding date is used a second time here, with the same day, month and year
                  // format.
                  lcSqlstatement += ResourceStringTable.ReadString(62292) + tdHoldingupto.ToString("dd/MM/yyyy") + ResourceStringTable.ReadString(62335);

                  int[] laTransactionpart = { 62454, 62491, 62586, 62639, 62785, 62961, 63020, 63117, 63168, 62586,
                                              63211, 63367, 62961, 63555, 63117, 63662, 63721, 63766, 63869, 63930,
                                              64084, 64268, 64335, 64440, 64499, 63869, 64550, 64714, 64910, 64979,
                                              64440, 65094, 65173, 65290, 63721, 63766, 63869, 63930, 64084, 64268,
                                              65428, 64440, 64499, 63869, 64550, 64714, 64268, 64979, 64440, 65094,
                                              65533, 65675, 65760, 65805 };
                  foreach (int lnStringid in laTransactionpart)
                  {
                      lcSqlstatement += ResourceStringTable.ReadString(lnStringid);
                  }
                  // Firm number, fixed fragment and financial year are added in sequence before
                  // the sub-branch condition.
                  lcSqlstatement += ResourceStringTable.ReadString(65870) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
                  lcSqlstatement += ResourceStringTable.ReadString(65953);
                  lcSqlstatement += ResourceStringTable.ReadString(66074) + lobranomex.gnFinancialyear + ResourceStringTable.ReadString(13298);
                  // An empty string when no sub-branch filter flag is set, so nothing is added to
                  // the query.
                  lcSqlstatement += lcSubbranchcond;
                  lcSqlstatement += ResourceStringTable.ReadString(66163);
                  lcSqlstatement += ResourceStringTable.ReadString(66232) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);

                  // Fixed fragments appended in order, followed by the location filters.
                  int[] laFilterpart = { 66317, 66434, 66519, 66632, 66737, 66858, 66992, 67111, 67228, 67380,
                                         67516, 67597, 67749, 67830, 67909, 68073 };
                  foreach (int lnStringid in laFilterpart)
                  {
                      lcSqlstatement += ResourceStringTable.ReadString(lnStringid);
                  }
                  // Each location filter is either empty or begins with "and", so any combination
                  // can be appended after fragment 13298.
                  lcSqlstatement += ResourceStringTable.ReadString(13298) + lcZonefilter + lcRegionfilter + lcBranchfilter;

                  // Closing fragments must come last to complete the statement.
                  int[] laClosingpart = { 68150, 68219, 68294, 68365, 68432, 68499 };
                  foreach (int lnStringid in laClosingpart)
                  {
                      lcSqlstatement += ResourceStringTable.ReadString(lnStringid);
                  }

                  // The adapter is stored on lobranomex, so it remains reachable from the session
                  // object after this method returns. Fill uses the connection that is already
                  // open.
                  lobranomex.moDataadapter = new OracleDataAdapter(lcSqlstatement, lobranomex.gcConn);
                    lobranomex.moDataadapter.Fill(loDatatable);
           
                  // An empty result returns null, just like a failure. Callers can tell the two
                  // cases apart only through gcErrormessage.
                  if (loDatatable.Rows.Count == 0)
                  {
                      lobranomex.gcErrormessage = "There was no records exists";
                      if (lobranomex.gcConn.State == ConnectionState.Open)
                      {
                          lobranomex.gcConn.Close();
                      }
                      return null;
                  }
                  // On success the message carries the row count, for example resource text 16686
                  // followed by "42" for 42 rows.
                  lobranomex.gcErrormessage = ResourceStringTable.ReadString(16686) + Convert.ToString(loDatatable.Rows.Count);
                  if (lobranomex.gcConn.State == ConnectionState.Open)
                  {
                      lobranomex.gcConn.Close();
                  }
                  return loDatatable;
              }
              catch (Exception loerror)
              {
                  // Stays 0 when the stack trace has no line information.
                  int lnErrorline = 0;

                  // The line number is parsed only when "line" appears after the first character.
                  // The code finds the position of text 16704, skips six characters and reads the
                  // leading digits with Val, which stops at the first non-numeric character.
                  if (Regex.IsMatch(loerror.StackTrace, "line"))
                  {
                      if (Regex.Match(loerror.StackTrace, "line").Index > 0)
                      {
                          lnErrorline = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(loerror.StackTrace.Substring(loerror.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6)));
                      }
                  }

                  // The method name comes from reflection, so it is reported even though the stack
                  // trace line may be missing.
                  lobranomex.gcErrormessage = ResourceStringTable.ReadString(16717) + loerror.Message + Environment.NewLine + "Module : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "-" + "Line : " + lnErrorline;
                  
                  if (lobranomex.gcConn.State == ConnectionState.Open)
                  {
                      lobranomex.gcConn.Close();
                  }

                  // User id and login IP are joined into one argument. The logged SQL may be
                  // partial if the failure happened while the statement was still being built.
                  lobranomex.WriteToErrorLog("Beneficiary Holding Process Error-- " + System.Reflection.MethodBase.GetCurrentMethod().Name, loerror.StackTrace, lobranomex.gcErrormessage, lobranomex.gcFirmnumber, lobranomex.gcUserid + lobranomex.gcLoginipaddress, lcSqlstatement);

                  return null;
              }

        }         
    }
}
