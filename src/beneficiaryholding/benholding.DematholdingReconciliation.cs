/*
 * Builds one Oracle query for a demat holding reconciliation over a date range and returns its
 * rows as a DataTable, or null on any failure. The query text comes from fixed resource-table
 * fragments, with the dates, the firm number, the caller's beneficiary and scrip filters, and
 * branch or group restrictions inserted between them. The restrictions come from the login
 * context's branch id and sub-branch arrays. All shared state lives on the passed lobranomex
 * object: its connection must already be open, and the method leaves it closed on every return.
 * Its gcErrormessage holds a row-count note on success or the error text on failure, so each call
 * needs the connection reopened beforehand.
 */
using System;
using System.Data;
using System.Data.OleDb;
using Oracle.DataAccess.Client;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Reflection;
using Brokerage;

namespace beneficiaryholding
{
    public partial class benholding
    {
        /// <summary>
        /// tcBeneficiaryfilter is pasted into the SQL as a ready-made fragment and must not be
        /// null. tcScripfilter is optional and becomes the body of an IN list. A null result means
        /// the reason is in lobranomex.gcErrormessage.
        /// </summary>
        public System.Data.DataTable DematholdingReconciliation(int tnAngleselection,  DateTime tdStartdate, DateTime tdEnddate, Velmera.branomex lobranomex, string tcBeneficiaryfilter, string tcScripfilter)
        {
            string lcSql = string.Empty;
            int lnLinenumber = 0;
            try
            {
                // Nothing is closed on this path because the connection is not open. Every later
                // exit closes it.
                if (lobranomex.gcConn.State != ConnectionState.Open)
                {
                    lobranomex.gcErrormessage = "The connection is closed";
                    return null;
                }
                // A 32-bit process on a 64-bit OS is refused with a resource message, and the
                // connection is closed first. On a 32-bit OS this check does not apply.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        lobranomex.gcErrormessage = ResourceStringTable.ReadString(205);
                        if (lobranomex.gcConn.State == ConnectionState.Open)
                        {
                            lobranomex.gcConn.Close();
                        }
                        return null;
                    }
                }
                DataTable loDatatable = new DataTable();

                //Subbroker Filter
                string lcSubbranchselection = "";
                string lcGroupselection = "";
                // Branch or group restriction applies only to branch ids starting with "P", except
                // exactly "PRO". Every other id leaves both fragments empty, so the query covers
                // the whole firm. An empty gcBranchid makes Substring throw, and the catch returns
                // null.
                if ((lobranomex.gcBranchid.Substring(0, 1) == "P" && lobranomex.gcBranchid != "PRO"))
                {
                    if (lobranomex.gnSubho == 1)
                    {
                        int i = 0;
                        // The loop joins one equality per sub-branch with " or " and stops at the
                        // first blank entry, which adds the closing ")". For example, {"A","B",""}
                        // appends "branchwise.branchcode = 'A' or branchwise.branchcode = 'B')".
                        // Entries after a blank are never read.
                        lcSubbranchselection = ResourceStringTable.ReadString(340);
                        for (i = 0; i <= (lobranomex.gaSubbranchho.Length - 1); i++)
                        {
                            lcSubbranchselection = lcSubbranchselection + "branchwise.branchcode = '" + lobranomex.gaSubbranchho[i] + "'";
                            if (i + 1 <= (lobranomex.gaSubbranchho.Length - 1))
                            {
                                if (lobranomex.gaSubbranchho[i + 1].Trim() != string.Empty)
                                {
                                    lcSubbranchselection = lcSubbranchselection + " or ";
                                }
                                else
                                {
                                    lcSubbranchselection = lcSubbranchselection + ")";
                                    break;
                                }
                            }
                        }

                        //Dealer,Teamleader,Family,SubFamilyfilter

                        if ((lobranomex.gnFamilyfilter == 1) || (lobranomex.gnSubFamilyfilter == 1) || (lobranomex.gnDealerfilter == 1) || (lobranomex.gnTeamleaderfilter == 1) || (lobranomex.gnIntroducerfilter == 1) || (lobranomex.gnRelationshipfilter == 1) || (lobranomex.gnCurDealerfilter == 1))
                        {
                            // Only one grouping kind is used even if several flags are set. The
                            // precedence is family, sub-family, dealer, current dealer, team
                            // leader, introducer, and otherwise the resource-672 form. This order
                            // differs from the order in the condition above.
                            i = 0;
                            // The group clause opens with " and (" and is closed only when a blank
                            // entry follows, as in the sub-branch loop.
                            lcGroupselection = lcGroupselection + " and (";
                            for (i = 0; i <= (lobranomex.gaSubbranchcode.Length - 1); i++)
                            {
                                if ((lobranomex.gnFamilyfilter == 1))
                                {
                                    lcGroupselection = lcGroupselection + ResourceStringTable.ReadString(416) + lobranomex.gaSubbranchcode[i] + "'";
                                }
                                else if ((lobranomex.gnSubFamilyfilter == 1))
                                {
                                    lcGroupselection = lcGroupselection + ResourceStringTable.ReadString(449) + lobranomex.gaSubbranchcode[i] + "'";
                                }
                                else if ((lobranomex.gnDealerfilter == 1))
                                {
                                    lcGroupselection = lcGroupselection + ResourceStringTable.ReadString(488) + lobranomex.gaSubbranchcode[i] + "'";
                                }
                                else if ((lobranomex.gnCurDealerfilter == 1))
                                {
                                    lcGroupselection = lcGroupselection + ResourceStringTable.ReadString(529) + lobranomex.gaSubbranchcode[i] + "'";
                                }
                                else if ((lobranomex.gnTeamleaderfilter == 1))
                                {
                                    lcGroupselection = lcGroupselection + ResourceStringTable.ReadString(578) + lobranomex.gaSubbranchcode[i] + "'";
                                }
                                else if ((lobranomex.gnIntroducerfilter == 1))
                                {
                                    lcGroupselection = lcGroupselection + ResourceStringTable.ReadString(621) + lobranomex.gaSubbranchcode[i] + "'";
                                }
                                else
                                {
                                    lcGroupselection = lcGroupselection + ResourceStringTable.ReadString(672) + lobranomex.gaSubbranchcode[i] + "'";
                                }
                                if (i + 1 <= (lobranomex.gaSubbranchcode.Length - 1))
                                {
                                    if (lobranomex.gaSubbranchcode[i + 1].Trim() != string.Empty)
                                    {
                                        lcGroupselection = lcGroupselection + " or ";
                                    }
                                    else
                                    {
                                        lcGroupselection = lcGroupselection + ")";
                                        break;
                                    }
                                }
                            }
                        }
                        //End
                    }
                    else
                    {
                        //Subbroker wise Seperate Filter

                        lcSubbranchselection = " and branchwise.branchcode in ('" + lobranomex.gcBranchcode + "')";
                    }
                }

                // Fragments are plain text joined in a fixed order, so inserting or moving one
                // shifts the meaning of every fragment after it.
                lcSql = lcSql + ResourceStringTable.ReadString(47682);
                lcSql = lcSql + ResourceStringTable.ReadString(47731);
                lcSql = lcSql + ResourceStringTable.ReadString(47834);
                lcSql = lcSql + ResourceStringTable.ReadString(47935);
                // Dates are written as eight digits, year then month then day, with no separators.
                // This matches the format used at every other date position in this query.
                lcSql = lcSql + ResourceStringTable.ReadString(47970) + tdEnddate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(48025);
                lcSql = lcSql + ResourceStringTable.ReadString(48126);
                lcSql = lcSql + ResourceStringTable.ReadString(48189) + tdEnddate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(48276);
                lcSql = lcSql + ResourceStringTable.ReadString(48321) + tdStartdate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(48374);
                lcSql = lcSql + ResourceStringTable.ReadString(48465);
                lcSql = lcSql + ResourceStringTable.ReadString(48599);
                // SqlLiteral doubles any quote in the firm number, and the appended quote closes
                // the literal.
                lcSql = lcSql + ResourceStringTable.ReadString(48733) + SqlLiteral(lobranomex.gcFirmnumber) + "'";
                lcSql = lcSql + ResourceStringTable.ReadString(48836);
                lcSql = lcSql + ResourceStringTable.ReadString(48976);
                lcSql = lcSql + ResourceStringTable.ReadString(49091);
                lcSql = lcSql + ResourceStringTable.ReadString(49172);
                lcSql = lcSql + ResourceStringTable.ReadString(49255);
                lcSql = lcSql + ResourceStringTable.ReadString(49346) + lcSubbranchselection + lcGroupselection;
                lcSql = lcSql + ResourceStringTable.ReadString(49463);
                lcSql = lcSql + ResourceStringTable.ReadString(49558);
                lcSql = lcSql + ResourceStringTable.ReadString(49651);
                lcSql = lcSql + ResourceStringTable.ReadString(49778);
                lcSql = lcSql + ResourceStringTable.ReadString(49831);
                lcSql = lcSql + ResourceStringTable.ReadString(49900);
                lcSql = lcSql + ResourceStringTable.ReadString(49977);
                lcSql = lcSql + ResourceStringTable.ReadString(50123);
                lcSql = lcSql + ResourceStringTable.ReadString(50259);
                lcSql = lcSql + ResourceStringTable.ReadString(50386) + SqlLiteral(lobranomex.gcFirmnumber) + "'";
                lcSql = lcSql + ResourceStringTable.ReadString(50455);
                // This first use takes the beneficiary filter unchanged. The later part uses a
                // rewritten copy.
                lcSql = lcSql + ResourceStringTable.ReadString(50582) + tcBeneficiaryfilter;

                if (!string.IsNullOrEmpty(tcScripfilter))
                {
                    // Column references written with the "i." prefix are renamed to "udiacses."
                    // for this part of the query, for example "i.scripcode" becomes
                    // "udiacses.scripcode". An empty or null filter adds nothing.
                    lcSql = lcSql + "and  udiacses.scripcode in (" + tcScripfilter.Replace("i.", "udiacses.") + ")";
                }

                lcSql = lcSql + ResourceStringTable.ReadString(50661);
                lcSql = lcSql + ResourceStringTable.ReadString(50708);
                lcSql = lcSql + ResourceStringTable.ReadString(50769);
                lcSql = lcSql + ResourceStringTable.ReadString(50832);
                lcSql = lcSql + ResourceStringTable.ReadString(50915);
                lcSql = lcSql + ResourceStringTable.ReadString(50984);
                lcSql = lcSql + ResourceStringTable.ReadString(51053);
                lcSql = lcSql + ResourceStringTable.ReadString(51106);
                lcSql = lcSql + ResourceStringTable.ReadString(51195);
                lcSql = lcSql + ResourceStringTable.ReadString(51292);
                lcSql = lcSql + ResourceStringTable.ReadString(51397);
                lcSql = lcSql + ResourceStringTable.ReadString(51506);
                lcSql = lcSql + ResourceStringTable.ReadString(51611) + lcSubbranchselection + lcGroupselection;
                lcSql = lcSql + ResourceStringTable.ReadString(51789);
                lcSql = lcSql + ResourceStringTable.ReadString(51866) + SqlLiteral(lobranomex.gcFirmnumber) + "'";

                // Two resource-defined substitutions adapt the beneficiary filter for the later
                // part. A null filter throws here, and the catch returns null.
                string lcBeneficiaryfilter = tcBeneficiaryfilter.Replace(ResourceStringTable.ReadString(51955), ResourceStringTable.ReadString(51980));
                lcBeneficiaryfilter = lcBeneficiaryfilter.Replace(ResourceStringTable.ReadString(52021), ResourceStringTable.ReadString(52042));

                if (!string.IsNullOrEmpty(tcScripfilter))
                {
                    // The scrip filter is reused with a different replacement for the "i." prefix,
                    // and the trailing ")" closes the fragment opened by resource 52079.
                    lcSql = lcSql + ResourceStringTable.ReadString(52079) + tcScripfilter.Replace("i.", ResourceStringTable.ReadString(52142)) + ")";
                }

                // In this part the scrip filter comes before the beneficiary filter, the reverse
                // of the first part.
                lcSql = lcSql + lcBeneficiaryfilter;
                lcSql = lcSql + ResourceStringTable.ReadString(52203) + tdEnddate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(6156);
                lcSql = lcSql + ResourceStringTable.ReadString(52310) + tdStartdate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(52417);
                lcSql = lcSql + ResourceStringTable.ReadString(52454);
                lcSql = lcSql + ResourceStringTable.ReadString(52608);
                lcSql = lcSql + ResourceStringTable.ReadString(52774);
                lcSql = lcSql + ResourceStringTable.ReadString(52956);
                lcSql = lcSql + ResourceStringTable.ReadString(53128);
                lcSql = lcSql + ResourceStringTable.ReadString(53221);
                lcSql = lcSql + ResourceStringTable.ReadString(53387);
                lcSql = lcSql + ResourceStringTable.ReadString(53502);
                lcSql = lcSql + ResourceStringTable.ReadString(53638);
                lcSql = lcSql + ResourceStringTable.ReadString(53820);
                lcSql = lcSql + ResourceStringTable.ReadString(53889);
                lcSql = lcSql + ResourceStringTable.ReadString(53984);
                lcSql = lcSql + ResourceStringTable.ReadString(54126);
                lcSql = lcSql + ResourceStringTable.ReadString(54262);
                lcSql = lcSql + ResourceStringTable.ReadString(54389);
                lcSql = lcSql + ResourceStringTable.ReadString(54525);
                lcSql = lcSql + ResourceStringTable.ReadString(54671);
                lcSql = lcSql + ResourceStringTable.ReadString(54752);
                lcSql = lcSql + ResourceStringTable.ReadString(54948) + SqlLiteral(lobranomex.gcFirmnumber) + "'";
                lcSql = lcSql + ResourceStringTable.ReadString(55029);
                lcSql = lcSql + ResourceStringTable.ReadString(55130);
                lcSql = lcSql + ResourceStringTable.ReadString(55245) + tdStartdate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(6156);
                lcSql = lcSql + ResourceStringTable.ReadString(55413) + tdEnddate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(6156);
                lcSql = lcSql + ResourceStringTable.ReadString(55581);
                lcSql = lcSql + ResourceStringTable.ReadString(55622);
                lcSql = lcSql + ResourceStringTable.ReadString(55661);
                lcSql = lcSql + ResourceStringTable.ReadString(55700);
                lcSql = lcSql + ResourceStringTable.ReadString(55739);

                // The adapter is kept on lobranomex, so it remains reachable after the method
                // returns.
                lobranomex.moDataadapter = new OracleDataAdapter(lcSql, lobranomex.gcConn);
                lobranomex.moDataadapter.Fill(loDatatable);
                // gcErrormessage is set on success too. Callers read it as a status line holding
                // the row count.
                lobranomex.gcErrormessage = "The number of rows returned was " + Convert.ToString(loDatatable.Rows.Count);
                // The connection is closed after Fill, so the next call needs it reopened.
                if (lobranomex.gcConn.State == ConnectionState.Open)
                {
                    lobranomex.gcConn.Close();
                }

                return loDatatable;
            }
            catch (Exception ex)
            {
                lnLinenumber = 0;
                // The line number is taken from the stack trace only when source line info is
                // present. Otherwise it stays 0. The dot in the pattern matches any character.
                if (Regex.IsMatch(ex.StackTrace, ".cs:line "))
                {
                    // The stack trace holds the line number after the source file name
                    if (Regex.Match(ex.StackTrace, ".cs:line ").Index > 0)
                    {
                        // Val reads the leading number after the offset, so "57" followed by a
                        // newline yields 57.
                        lnLinenumber = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(ex.StackTrace.Substring(ex.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6)));
                    }

                }
                // The method name is reported under the label "Class", together with the extracted
                // line, which may be 0.
                lobranomex.gcErrormessage = "The error reported was: " + ex.Message + Environment.NewLine + "The error came from Class: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " and line: " + lnLinenumber;
                if (lobranomex.gcConn.State == ConnectionState.Open)
                {
                    lobranomex.gcConn.Close();
                }
                // The log gets the user id joined directly to the login IP address, plus the SQL
                // text built so far. That text is partial when the failure happened during
                // assembly.
                lobranomex.WriteToErrorLog("Class: " + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, lobranomex.gcErrormessage, lobranomex.gcFirmnumber, lobranomex.gcUserid + lobranomex.gcLoginipaddress, lcSql);
                return null;
            }
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal, for example
        /// AB'C becomes AB''C. A null input returns null, which string concatenation treats as
        /// empty.
        /// </summary>
        private static string SqlLiteral(string tcValue)
        {
            return tcValue == null ? null : tcValue.Replace("'", "''");
        }
    }
}
