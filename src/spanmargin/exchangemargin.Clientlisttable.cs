/*
 * Reads per-client margin rows from an Oracle connection held by the branomex object into a
 * DataTable, picking one of three queries by the absolute value of tnAngleselection. Before
 * querying, it checks the connection and process bitness, then builds up to two filter fragments
 * from the branch, sub-branch and filter-flag fields of that object and appends them after WHERE
 * 1=1. The branomex object is shared state both ways: it supplies connection, firm, year and
 * filter arrays, and receives the adapter, a status or error text in gcErrormessage, and error-log
 * entries. Values taken from the arrays pass through lfSqlquote, which doubles single quotes.
 */
#pragma warning disable 168

#pragma warning disable 219

using System;


using System.Linq;


using System.Data;


using System.Text.RegularExpressions;

using System.Data.OleDb;


namespace spanmargin
{
    public partial class exchangemargin
    {


        /// <summary>
        /// Returns the filled table, or null after writing the reason to loVelmera.gcErrormessage;
        /// on success gcErrormessage holds the row count instead, e.g. "Rows Fetched=12".
        /// tcMainfilter is pasted verbatim after "where 1=1 " in cases 18 and 19, so it must be
        /// empty or start with a conjunction such as "and".
        /// </summary>
        public DataTable getClientlisttable(Int32 tnAngleselection, Velmera.branomex loVelmera, String tcMainfilter, String tcClientcode, String tcScripcode)
        {
            DataTable loDs;
            String lcSql = string.Empty, lcLabelnew, lcLabelnew1;
            int lnI;
            int lnClmnCnt;
            try

            {

                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "OPEN CONNECTION FAILED - CHECK USER ID / PASSWORD";
                    return null;

                }
                // Taken only by a 32-bit process on a 64-bit OS; unlike the check above, this path
                // closes the connection before returning null.
                if (System.Environment.Is64BitOperatingSystem == true && System.Environment.Is64BitProcess == false)
                {
                    loVelmera.gcErrormessage = "CREATE OBJECT FAILED (MSWINSCK.OCX) - 32BIT?";

                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {

                        loVelmera.gcConn.Close();

                    }

                    return null;
                }
                lcLabelnew = "";
                lcLabelnew1 = "";
                lnClmnCnt = 0;
                // Filters are built only for branch ids starting with "p", except "p0000030"; any
                // other id leaves both fragments empty. An empty gcBranchid makes Substring throw,
                // which the catch block turns into a null return.
                if (loVelmera.gcBranchid.Substring(0, 1) == "p")
                {
                    if (loVelmera.gcBranchid != "p0000030")
                    {
                        // With gnSubho set, lcLabelnew becomes an OR list over gaSubbranchho, e.g.
                        // {"A","B",""} yields " and ( subbrho= 'A' or subbrho= 'B') ": at lnI=1
                        // the next entry is blank, so ") " is added and the loop breaks.
                        if (loVelmera.gnSubho == 1)
                        {
                            lnClmnCnt = 0;
                            lcLabelnew += " and (";
                            lnClmnCnt = 0;
                            for (lnI = 0; lnI <= loVelmera.gaSubbranchho.Length - 1; lnI++)
                            {
                                lcLabelnew = lcLabelnew + " subbrho= '" + lfSqlquote(loVelmera.gaSubbranchho[lnI]) + "'";
                                // The first entry is always written; each later entry is checked
                                // as its predecessor's successor, so a blank entry ends the list
                                // and nothing after it is used.
                                if ((lnI + 1) <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if ((loVelmera.gaSubbranchho[lnI + 1]).Trim() != string.Empty)
                                    {
                                        lcLabelnew += " or";
                                    }
                                    else
                                    {
                                        lcLabelnew += ") ";
                                        break;
                                    }
                                }
                            }
                            // lnI is past the end only when the loop ran out without meeting a
                            // blank, e.g. {"A","B"} leaves lnI=2; after a break lnI is still in
                            // range, so the parenthesis is not closed twice.
                            if (lnI > loVelmera.gaSubbranchho.Length - 1)
                            {
                                lcLabelnew += ") ";
                            }
                            // A second OR list over gaSubbranchcode with the same stop-at-blank
                            // rule, on one column chosen by the first set flag in this order:
                            // family, subfamily, dealer, curdealer, crossdealer, teamleader,
                            // introducer; if only gnRelationshipfilter is set, the column falls
                            // back to clcode.
                            if (loVelmera.gnFamilyfilter == 1 | loVelmera.gnSubFamilyfilter == 1 | loVelmera.gnDealerfilter == 1 | loVelmera.gnTeamleaderfilter == 1 | loVelmera.gnIntroducerfilter == 1 | loVelmera.gnRelationshipfilter == 1 | loVelmera.gnCurDealerfilter == 1 | loVelmera.gnCrossdealerfilter == 1)
                            {
                                lnClmnCnt = 0;
                                lcLabelnew1 += " and (";
                                lnClmnCnt = 0;
                                for (lnI = 0; lnI <= loVelmera.gaSubbranchcode.Length - 1; lnI++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcLabelnew1 = lcLabelnew1 + " family= '" + lfSqlquote(loVelmera.gaSubbranchcode[lnI]) + "'";
                                    }
                                    else
                                    {
                                        if (loVelmera.gnSubFamilyfilter == 1)
                                        {
                                            lcLabelnew1 = lcLabelnew1 + " subfamily= '" + lfSqlquote(loVelmera.gaSubbranchcode[lnI]) + "'";
                                        }
                                        else
                                        {
                                            if (loVelmera.gnDealerfilter == 1)
                                            {
                                                lcLabelnew1 = lcLabelnew1 + " dealer= '" + lfSqlquote(loVelmera.gaSubbranchcode[lnI]) + "'";
                                            }
                                            else
                                            {
                                                if (loVelmera.gnCurDealerfilter == 1)
                                                {
                                                    lcLabelnew1 = lcLabelnew1 + " curdealer= '" + lfSqlquote(loVelmera.gaSubbranchcode[lnI]) + "'";
                                                }
                                                else
                                                {
                                                    if (loVelmera.gnCrossdealerfilter == 1)
                                                    {
                                                        // Matches each code in either dealer or subbrcode,
                                                        // so codes X and Y give " and ( dealer= 'X' or
                                                        // subbrcode= 'X' or dealer= 'Y' or subbrcode= 'Y')
                                                        // ".
                                                        lcLabelnew1 = lcLabelnew1 + " dealer= '" + lfSqlquote(loVelmera.gaSubbranchcode[lnI]) + "'" + " or subbrcode= '" + lfSqlquote(loVelmera.gaSubbranchcode[lnI]) + "'";
                                                    }
                                                    else
                                                    {
                                                        if (loVelmera.gnTeamleaderfilter == 1)
                                                        {
                                                            lcLabelnew1 = lcLabelnew1 + " teamleader= '" + lfSqlquote(loVelmera.gaSubbranchcode[lnI]) + "'";
                                                        }
                                                        else
                                                        {
                                                            if (loVelmera.gnIntroducerfilter == 1)
                                                            {
                                                                lcLabelnew1 = lcLabelnew1 + " introducer= '" + lfSqlquote(loVelmera.gaSubbranchcode[lnI]) + "'";
                                                            }
                                                            else
                                                            {
                                                                lcLabelnew1 = lcLabelnew1 + " clcode= '" + lfSqlquote(loVelmera.gaSubbranchcode[lnI]) + "'";
                                                            }
                                                        }

                                                    }
                                                }
                                            }
                                        }
                                    }
                                    if ((lnI + 1) <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if ((loVelmera.gaSubbranchcode[lnI + 1]).Trim() != string.Empty)
                                        {
                                            lcLabelnew1 += " or";
                                        }
                                        else
                                        {
                                            lcLabelnew1 += ") ";
                                            break;
                                        }
                                    }
                                }
                                if (lnI > loVelmera.gaSubbranchcode.Length - 1)
                                {
                                    lcLabelnew1 += ") ";
                                }
                            }
                        }
                        else
                        {
                            // Without gnSubho the restriction is just gcBranchcode, and no column
                            // filter is built even when filter flags are set.
                            lcLabelnew += " and subbrho='" + lfSqlquote(loVelmera.gcBranchcode) + "'";

                        }
                    }
                }


                loDs = new DataTable();

                // The sign of tnAngleselection is ignored; any value other than 17, 18 or 19
                // leaves lcSql empty when it reaches the adapter.
                switch (Math.Abs(tnAngleselection))
                {


                    // Reads Curmarg with its own column names, largest Marginscan first;
                    // tcMainfilter is not applied here.
                    case 17:
                        lcSql = "Select ";
                        lcSql = lcSql + " Marginscan ";
                        lcSql = lcSql + "," + " 0 as premiumMargin ";
                        lcSql = lcSql + "," + " Bsloss ";
                        lcSql = lcSql + "," + " Bslscpln ";
                        lcSql = lcSql + "," + " Clcode ";
                        lcSql = lcSql + "," + " Status ";
                        lcSql = lcSql + "," + " Mglpcnt";
                        lcSql = lcSql + "," + " Mgldate ";
                        // Firm number and financial year are concatenated without quotes into the
                        // select list, giving every row the same constant columns.
                        lcSql = lcSql + "," + loVelmera.gcFirmnumber + "  as  Firmnumber ";
                        lcSql = lcSql + "," + loVelmera.gnFinancialyear + "  as FINANCIALYEAR ";
                        lcSql = lcSql + " ,';' as getcrp ";

                        lcSql = lcSql + " FROM Curmarg Where 1=1 " + lcLabelnew + lcLabelnew1;
                        lcSql += " ORDER BY Marginscan DESC ";
                        break;
                    // Aliases view columns to the names case 17 uses, filling zeros or a blank
                    // where the view has no match, and adds Userlongname; rows come back
                    // unordered.
                    case 18:
                        lcSql = "SELECT  ";
                        lcSql = lcSql + " Margin_curr1_4 as marginscan";
                        lcSql = lcSql + "," + " 0 as premiumMargin";
                        lcSql = lcSql + "," + " SBC_LOSSES_CURR as bsloss";
                        lcSql = lcSql + "," + " 0 as bslscpln";
                        lcSql = lcSql + "," + " clcode";
                        lcSql = lcSql + "," + " clstatus as Status";
                        lcSql = lcSql + "," + " 0 as Mglpcnt";
                        lcSql = lcSql + "," + " ' ' as Mgldate";
                        // DECODE gives '*' when COMPCODE is a single space, empty or NULL;
                        // otherwise it takes the username of one RELATIONSHIP_ONL row of usertype
                        // 'U' with the same compcode, firm and year, rownum=1 keeping the subquery
                        // to at most one row.
                        lcSql = lcSql + "," + " DECODE(COMPCODE,' ', '*', '', '*', NULL, '*', (SELECT cnt.username FROM RELATIONSHIP_ONL ";
                        lcSql += "cnt WHERE cnt.compcode=v.compcode AND cnt.FIRMNUMBER='" + loVelmera.gcFirmnumber + "' AND cnt.FINANCIALYEAR=v.FINANCIALYEAR AND cnt.usertype ='U' AND rownum=1)) as Userlongname ";
                        lcSql += "," + " FINANCIALYEAR ";   
                        lcSql += "," + " '' as getcrp ";   
                        lcSql = lcSql + "," + loVelmera.gcFirmnumber + "  as  Firmnumber ";
                        lcSql = lcSql + " from V_CURMARGIN_E v where 1=1";
                        lcSql = lcSql + " " + tcMainfilter + lcLabelnew + lcLabelnew1;

                        break;
                    // Sums the four margin_curr columns and leaves most columns unaliased, so
                    // readers of this table must go by position: margin, 0, SBC_LOSSES, 0, Clcode,
                    // status, 0, null, Firmnumber, '', '*'.
                    case 19:
                        lcSql = "SELECT  ";
                        lcSql = lcSql + " (Margin_curr1+margin_curr2+margin_curr3+margin_curr4) ";
                        lcSql = lcSql + "," + " 0 ";
                        lcSql = lcSql + "," + " SBC_LOSSES ";
                        lcSql = lcSql + "," + " 0 ";
                        lcSql = lcSql + "," + " Clcode";
                        lcSql = lcSql + "," + " clstatus as status";
                        lcSql = lcSql + "," + " 0 ";
                        lcSql = lcSql + "," + " null ";
                        lcSql = lcSql + "," + loVelmera.gcFirmnumber + "  as  Firmnumber ";
                        lcSql = lcSql + "," + " '' ";
                        lcSql = lcSql + "," + " '*' ";
                        lcSql = lcSql + " from V_CURMARGIN_E v where 1=1";
                        lcSql = lcSql + " " + tcMainfilter + lcLabelnew + lcLabelnew1;
                        break;
                }
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSql, loVelmera.gcConn);

                loVelmera.moDataadapter.Fill(loDs);

                loVelmera.gcErrormessage = "Rows Fetched=" + loDs.Rows.Count.ToString();
                return loDs;
            }


            catch (Exception ex)
            {
                lnI = 0;

                if (Regex.IsMatch(ex.StackTrace, @":line\s\d*"))
                {


                    if (Regex.Match(ex.StackTrace, @":line\s\d*").Index > 0)
                    {
                        lnI = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(ex.StackTrace.Substring(ex.StackTrace.IndexOf(":line ", 0) + 6)));
                    }
                }
                loVelmera.gcErrormessage = "EXCEPTION : " + ex.Message + System.Environment.NewLine + "METHOD : " + System.Reflection.MethodBase.GetCurrentMethod().Name + ".LINENO:" + lnI;
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }
                // User id and login address are joined with no separator; the logged SQL is empty
                // when the failure came before the switch.
                loVelmera.WriteToErrorLog("ERR:GET_CLIENT_LIST_Main " + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSql);

                return null;
            }

        }

        /// <summary>
        /// Doubles each single quote so a value stays inside its SQL literal: O'Neil becomes
        /// O''Neil. Null comes back as null, and concatenating it adds nothing, so the filter
        /// compares against ''.
        /// </summary>
        private static string lfSqlquote(string tcValue)
        {
            return tcValue == null ? tcValue : tcValue.Replace("'", "''");
        }
    }

}
