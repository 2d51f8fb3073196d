/*
 * Builds and runs an Oracle query that lists a brokerage's active clients, scoped by the caller's
 * branch hierarchy and by optional branch, region and zone filters. getActiveclientcode reads
 * session state from the Velmera.branomex object: its connection, branch id, sub-branch arrays and
 * filter flags. It joins a fixed query body read from ResourceStringTable entries, then appends a
 * branch subquery and a WHERE fragment built from that state. It fills a DataTable through an
 * OracleDataAdapter that it stores back on the same object, and reports results and failures
 * through that object's gcErrormessage field. EscapeSql doubles single quotes in every session
 * value spliced into the SQL text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Runtime;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using Oracle.DataAccess.Client;
using Brokerage;
namespace Velrevel
{
    public partial class Brisalioexternal
    {
        public Brisalioexternal()
        {
        }
        /// <summary>
        /// Returns the filled table, or null when the connection is not open, the process is 32-bit
        /// on a 64-bit OS, or any exception occurs, so the caller must open loVelmera.gcConn first.
        /// The connection is closed on the 64-bit and exception paths but left open on success. A
        /// tnEntire argument of 0 adds the matching filter, and any other value leaves it out.
        /// </summary>
        public DataTable getActiveclientcode (int tnAngleselection,Velmera.branomex loVelmera, int tnEntireBranch, string tcBranchcode , int tnEntireRegion , string tcRegioncode, int tnEntireZone, string tcZonefilter)
        {
            DataTable loDatatable = new DataTable();
            string lcQuery = string.Empty;  

            try
            {
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "DB Connection not open - Velrevel.Brisalioexternal.getActiveclientcode";
                    return null;
                }

                // Only a 64-bit OS is checked; on a 32-bit OS this check is skipped and the query
                // goes ahead.
                if (Environment.Is64BitOperatingSystem == true)
                {
                    if (Environment.Is64BitProcess == false)
                    {
                        loVelmera.gcErrormessage = "Application is not in 64-bit mode - Velrevel.Brisalioexternal.getActiveclientcode";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }

                // Both stay empty unless the branch id starts with R and is not RLJLV, so for
                // other users only the fixed query text and the area filters apply.
                string Branchstring = "";
                string Wherestring = "";

                // An empty gcBranchid makes Substring throw, and the catch block then logs it and
                // returns null.
                if (loVelmera.gcBranchid.Substring(0, 1) == "R")
                {

                    if (loVelmera.gcBranchid != "RLJLV")
                    {
                        if (loVelmera.gnSubho == 1)
                        {
                            int i = 1;
                            // Lists of 75 or fewer entries, or any list when gnIndividuallogin is
                            // 1, are inlined as a union of literal rows from dual; larger lists
                            // are read from product_pool_groups instead.
                            if (loVelmera.gaSubbranchho.Length <= 75 || loVelmera.gnIndividuallogin == 1)
                            {
                                Branchstring = "select subtradecode from (";
                                // Example: entries A, B and a blank give "select subtradecode from
                                // ( select 'A' subtradecode from dual union select 'B'
                                // subtradecode from dual ) ".
                                for (i = 0; i <= loVelmera.gaSubbranchho.Length - 1; i++)
                                {
                                    Branchstring = Branchstring + " select '" + EscapeSql(loVelmera.gaSubbranchho[i]) + "' subtradecode from dual ";
                                    // The list ends at the first blank entry after the current
                                    // one, where the closing parenthesis is added and the loop
                                    // stops.
                                    if (i + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchho[i + 1].Trim() != string.Empty)
                                        {
                                            Branchstring += " union ";
                                        }
                                        else
                                        {
                                            Branchstring += " ) ";
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Takes trade codes for user_id gcFirmnumber from the
                                // TBL_ACTIVE_CLIENTS rows whose cd_dt_tm_add equals the latest one
                                // recorded for brok_id gcUserid.
                                Branchstring = "select subtradecode from ( SELECT trade_codes subtradecode FROM product_pool_groups where user_id = '" + EscapeSql(loVelmera.gcFirmnumber) + "' and cd_dt_tm_add in  (" +
                                               " select max(cd_dt_tm_add) from product_pool_groups where product_id = 'TBL_ACTIVE_CLIENTS' and brok_id = '" + EscapeSql(loVelmera.gcUserid) + "')" +
                                              " and product_id = 'TBL_ACTIVE_CLIENTS')";

                            }

                            // Only one column is used per call even if several flags are 1. The
                            // chain below picks family, subfamily, dealer, current dealer, cross
                            // dealer, team leader and introducer in that order, with relationship
                            // last.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1
                                 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                i = 0;
                                Wherestring += " (";
                                for (i = 0; i <= loVelmera.gaSubbranchcode.Length - 1; i++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        Wherestring = Wherestring + " sm.family = '" + EscapeSql(loVelmera.gaSubbranchcode[i]) + "' or ";
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        Wherestring = Wherestring + " sm.subfamily = '" + EscapeSql(loVelmera.gaSubbranchcode[i]) + "' or ";
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        Wherestring = Wherestring + " sm.relsmcode = '" + EscapeSql(loVelmera.gaSubbranchcode[i]) + "' or ";
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        Wherestring = Wherestring + " sm.curRelsmcode = '" + EscapeSql(loVelmera.gaSubbranchcode[i]) + "' or ";
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // Cross dealer matches a code either as the related dealer
                                        // or as the touched dealer.
                                        Wherestring = Wherestring + " sm.relsmcode = '" + EscapeSql(loVelmera.gaSubbranchcode[i]) + "' or sm.touchedsm = '" + EscapeSql(loVelmera.gaSubbranchcode[i]) + "' or ";
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        Wherestring = Wherestring + " sm.relmanagerCode = '" + EscapeSql(loVelmera.gaSubbranchcode[i]) + "' or ";
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        Wherestring = Wherestring + " sm.relibrokcode = '" + EscapeSql(loVelmera.gaSubbranchcode[i]) + "' or ";
                                    }
                                    else
                                    {
                                        Wherestring = Wherestring + " sm.relationship = '" + EscapeSql(loVelmera.gaSubbranchcode[i]) + "' or ";
                                    }
                                    // Example: with the family filter and codes X and a blank, the
                                    // text is " ( sm.family = 'X' or ". Cutting three characters
                                    // drops "or " and yields " ( sm.family = 'X'  ) ".
                                    if (i + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[i + 1].Trim() != string.Empty)
                                        {
                                            Wherestring += " ";
                                        }
                                        else
                                        {
                                            Wherestring = Wherestring.Substring(0, Wherestring.Length - 3) + " ) ";
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without sub-HO access, the subquery holds only the user's own
                            // gcBranchcode.
                            Branchstring = "select subtradecode from ( select '" + EscapeSql(loVelmera.gcBranchcode) + "' subtradecode from dual )";
                        }
                    }
                }

                // The resource entries are read in this order and joined. Some ids repeat, so the
                // same text appears more than once in the query.
                int[] laQueryparts = { 2259199, 2259280, 2259478, 2259563, 2259642, 2259753, 2259840, 2259939, 2260034, 2260123,
                                       2260156, 2260368, 341206, 2260443, 2260490, 2260559, 2260604, 2260649, 2260730, 2260811,
                                       2260953, 2261012, 2261121, 2261309, 2261485, 2261594, 2261750, 2261958, 2262172, 2262267,
                                       2262370, 70204, 2262433, 2262496, 2260953, 2261012, 2262583, 2262767, 2262985, 2261485,
                                       2263151, 2263309, 2263503, 2262172, 2262267, 2262370, 70204, 2262433, 2263703, 2260953,
                                       2261012, 2262583, 2263788, 2263978, 2261485, 2263151, 2264144, 2264346, 2262172, 2262267,
                                       2262370, 70204, 2262433, 2264554, 2264633, 2264738, 2264807, 2264902, 2265038, 2265157,
                                       1147525, 2265313, 2265430, 2265529, 2265622, 2265707, 2265820 };
                foreach (int lnQuerypart in laQueryparts)
                {
                    lcQuery += ResourceStringTable.ReadString(lnQuerypart);
                }
                // The branch subquery and the WHERE fragment follow the text of this last entry
                // directly, with no separator added.
                lcQuery = lcQuery + ResourceStringTable.ReadString(2265919) + Branchstring + Wherestring;

                if (tnEntireBranch == 0)
                {
                    // Quotes in caller-supplied codes are doubled. A null code with its flag at 0
                    // throws and ends in the catch block.
                    lcQuery = lcQuery + " and awmbranch.branch_cd = '" + tcBranchcode.Replace("'", "''") + "'";
                }

                if (tnEntireRegion == 0)
                {
                    lcQuery = lcQuery + " and awmbranch.region_code = '" + tcRegioncode.Replace("'", "''") + "'";
                }

                if (tnEntireZone == 0)
                {
                    lcQuery = lcQuery + " and awmregioncode.zoneregcode = '" + tcZonefilter.Replace("'", "''") + "'";
                }

                // Always appended: keeps clients with status A, an account-opening date, and a row
                // with positive qty for the client's party code in CLIENT_OTHERS or
                // multiclisubsmapping.
                lcQuery += " and awmclient.active_status = 'A' and awmclient.accopendt is not null and exists (select 'X' from CLIENT_OTHERS where CLIENT_OTHERS.party_code =" +
                           " awmclient.party_code and qty > 0 union " +
                           " select 'X' from multiclisubsmapping where awmclient.party_code = multiclisubsmapping.MTPARTY_CODE and qty > 0)";
                


                // The adapter is stored on loVelmera and replaces any earlier one.
                loVelmera.moDataadapter = new OracleDataAdapter(lcQuery, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);
                // On success gcErrormessage holds the row count, for example "Number of Active
                // Clients : 42", rather than an error.
                loVelmera.gcErrormessage = "Number of Active Clients : " + loDatatable.Rows.Count.ToString();
                return loDatatable;
            }
            catch (Exception loError)
            {
                string lcStack = string.Empty;
                // Stack text is kept only when the namespace name is found after the first
                // character. It then starts six characters past the start of that match; otherwise
                // it stays empty.
                if (Regex.IsMatch(loError.StackTrace, "Velrevel"))
                {
                    if (Regex.Match(loError.StackTrace, "Velrevel").Index > 0)
                    {
                        lcStack = loError.StackTrace.Substring(Regex.Match(loError.StackTrace, "Velrevel").Index + 6);
                    }
                }
                loVelmera.gcErrormessage = "Exception in - Velrevel.Brisalioexternal.getActiveclientcode - " + loError.Message + Environment.NewLine +
                                            "Method name : " + System.Reflection.MethodBase.GetCurrentMethod().Name + " Stack : " + lcStack;
                // Closing here means the caller must reopen the connection before any further
                // query.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // The log gets the full stack trace, the built message, the firm number, the user
                // id joined with the login IP, and the query text built so far, which may be
                // partial.
                loVelmera.WriteToErrorLog (System.Reflection.MethodBase.GetCurrentMethod().Name, loError.StackTrace , loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress , lcQuery);
                return null;
            }
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside an SQL string literal; for example, O'Neil
        /// becomes O''Neil. A null value is returned as null.
        /// </summary>
        private static string EscapeSql(string tcValue)
        {
            return tcValue == null ? null : tcValue.Replace("'", "''");
        }
    }
}
