/*
 * Builds and runs one Oracle query comparing brokerage between a current and a previous date
 * range. Transaction rows from both ranges are unioned, joined to a summary view filtered to the
 * previous range, and summed per firm, exchange, branch, broker code and saudatype. Filter
 * fragments are each built as strings that start with "and" and are appended in a fixed order
 * before the group by. The connection, branch and filter settings, error text and error log come
 * from the passed-in loVelmera object. The filled table goes to table7 or table8, chosen by
 * tnPreviousyear.
 */
using System;
using System.Linq;

using System.Data.OleDb;
using System.Data;
using System.Deployment.Application;
using Microsoft.VisualBasic;
using System.Text.RegularExpressions;
using System.Security.Cryptography;

using Oracle.DataAccess.Client;


namespace brokerage
{
    public partial class brokqry
    {
        /// <summary>
        /// Nothing is returned: callers read table7 or table8 for data and loVelmera.gcErrormessage
        /// for either "RECORDS COUNT = n" or the error text. tcMainstring and tcSubstring are
        /// appended to the WHERE clause verbatim, so they must be empty or start with "and".
        /// </summary>
        public void getcashbrokdatecompare(
             Int32 tnEntireexchange, string tcExchangecode, Int32 tnEntirebooktype, string tcBooktypecode, Int32 tnStartsettlement,
            Int32 tnEndsettlement, DateTime tdStartdate, DateTime tdEnddate,
            DateTime tdPrevstartdate, DateTime tdPrevenddate,
            Int32 tnIgnorefirmnumber, Int32 tnAngleselection,
            Int32 tnDatasessionid, string tcBackend, string tcDbfalias,
            string tcMainstring, string tcSubstring, string tcSaudatype, string tcMethodofdisplay, Int32 tnDeductSubbrokerage, Int32 tnPreviousyear,
            Velmera.branomex loVelmera, string tcFirmFilter)
        {
            // Declared outside the try so the catch block can pass the query text built so far to
            // the error log; it stays empty if the failure comes before the query is built.
            string mysql = string.Empty;
            try
            {
                // Returns early with only the message set and neither table touched, so a caller
                // may still see the table left by an earlier call.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "DBCONNECTION CLOSED"; return;
                }
            
                // Stays empty, adding no branch restriction, unless the user's branch id starts
                // with "H" and is not exactly "HO".
                string subbranch_filter = string.Empty;

               
                if (loVelmera.gcBranchid.Substring(0, 1) == "H")
                {
                    if (loVelmera.gcBranchid != "HO")
                    {
                        // With gnSubho set, the filter comes from the sub-branch arrays. Otherwise
                        // it is limited to the user's own branch code.
                        if (loVelmera.gnSubho == 1)
                        {
                            {
                                int i = 0;
                                // Arrays end early at the first blank entry: for {"A","B",""} the
                                // loop gives "and branch in ('A','B')". The comma or closing
                                // parenthesis is chosen by looking one element ahead.
                                subbranch_filter = "and branch in ("; for (i = 0; i <= loVelmera.gaSubbranchho.Length - 1; i++)
                                {
                                    subbranch_filter = subbranch_filter + "'" + loVelmera.gaSubbranchho[i] + "'"; if ((i + 1) <= loVelmera.gaSubbranchho.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchho[i + 1].Trim() != string.Empty)
                                        {
                                            subbranch_filter = subbranch_filter + ","; }  
                                            else
                                        { subbranch_filter = subbranch_filter + ")"; break; }  }                 }        }
                            // Only one column kind is used per call, in priority order family, sub
                            // family, dealer, current dealer, cross dealer, team leader,
                            // introducer. When gnRelationshipfilter is the only flag set, the
                            // chain falls through to plain branch matches.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 
                                || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1
                                || loVelmera.gnCrossdealerfilter == 1)
                                 
                            {
                                int i = 0;
                                // Appended straight after the "branch in" list, so with both parts
                                // in use the two conditions are ANDed.
                                subbranch_filter += "and ("; 
                                for (i = 0; i <= loVelmera.gaSubbranchcode.Length - 1; i++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                        { subbranch_filter = subbranch_filter + " family_head_code = '" + loVelmera.gaSubbranchcode[i] + "'";  }
                                    else  if (loVelmera.gnSubFamilyfilter == 1)
                                        { subbranch_filter = subbranch_filter + " subhead_code = '" + loVelmera.gaSubbranchcode[i] + "'"; }
                                    else  if (loVelmera.gnDealerfilter == 1)
                                        { subbranch_filter = subbranch_filter + " dealer_code = '" + loVelmera.gaSubbranchcode[i] + "'"; }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    { subbranch_filter = subbranch_filter + " cur_dealer_code = '" + loVelmera.gaSubbranchcode[i] + "'";  }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                        { subbranch_filter = subbranch_filter + " dealer_code = '" + loVelmera.gaSubbranchcode[i]  + "' and cur_dealer_code = '" + loVelmera.gaSubbranchcode[i] + "'";  }
                                    else 
                                    if (loVelmera.gnTeamleaderfilter == 1)
                                        { subbranch_filter = subbranch_filter + " team_leader_code = '" + loVelmera.gaSubbranchcode[i] + "'"; }
                                    else
                                        if (loVelmera.gnIntroducerfilter == 1)
                                    { subbranch_filter = subbranch_filter + " introducer_code = '" + loVelmera.gaSubbranchcode[i] + "'"; }
                                    else
                                    {subbranch_filter = subbranch_filter + " branch = '" + loVelmera.gaSubbranchcode[i] + "'";}
                                    // As in the branch list, a blank next entry closes the group.
                                    // For {"X","Y"," "} with the dealer flag this yields "and (
                                    // dealer_code = 'X' or dealer_code = 'Y')".
                                    if ((i + 1) <= loVelmera.gaSubbranchcode.Length - 1) { if ((loVelmera.gaSubbranchcode[i + 1].Trim() != string.Empty)) { subbranch_filter = subbranch_filter + " or "; }
                                        else
                                        { subbranch_filter = subbranch_filter + ")"; break; } } }        }     } 
                            else { subbranch_filter = "and branch = '" + loVelmera.gcBranchcode + "'"; }
                        }   }
                string exchange = string.Empty; string booktype = string.Empty;
                if ((!string.IsNullOrWhiteSpace(tcExchangecode)))
                {
                    {
                        // A comma list is turned into a quoted IN list: "E1,E2" becomes "and
                        // exchange in ('E1','E2')". Choosing the entire exchange drops the filter.
                        exchange = tnEntireexchange == 0 ? "and exchange in ('" + tcExchangecode.Replace(",", "','") + "')" : "";
                    }}
                if ((!string.IsNullOrWhiteSpace(tcBooktypecode)))
                {
                    {
                        // Book type is filtered only when neither the entire exchange nor the
                        // entire book type was chosen.
                        booktype = tnEntireexchange == 0 && tnEntirebooktype == 0 ? "and booktype in ('" + tcBooktypecode.Replace(",", "','") + "')" : "";
                    }}
                string settlement = "";
                // Settlement numbers are skipped for the entire exchange and for angle 6 or -6;
                // the sign of tnAngleselection is ignored here and below. Start 101 and end 101
                // give "and br.settno = 101"; 101 and 105 give a BETWEEN range.
                if (tnEntireexchange == 0 && (Math.Abs(tnAngleselection) != 6))
                {
                    if (tnStartsettlement == tnEndsettlement)
                        settlement = "and br.settno = " + tnStartsettlement + "";
                    else
                        settlement = "and br.settno between " + tnStartsettlement + " and " + tnEndsettlement + "";
                }
                #region ignore for some customer
                string firmnumber = "", legstatus = "'K','X'";
                // Book type "PT", unless the entire book type was chosen, uses the fixed legstatus
                // list. Otherwise the user's firm list is used, or, when tnIgnorefirmnumber is
                // set, the caller's comma list quoted like the exchange codes.
                if (tnEntirebooktype == 0 && tcBooktypecode == "PT")
                { firmnumber = tnIgnorefirmnumber == 0 ? "and firmnumber in (" + legstatus + ")" : ""; }
                else
                { firmnumber = tnIgnorefirmnumber == 0 ? "and firmnumber in (" + loVelmera.gcFirmnumber + ")" : "and firmnumber in ('" + tcFirmFilter.Replace(",", "','") + "')"; }
                #endregion
                string adjfilter = string.Empty, selection = "sum(br.diff_brok) BROK, ";
                string saudatypeFilter = "";
                // Each known option maps to one stored saudatype code. Any other text, including
                // empty, leaves adjfilter empty so all saudatypes are included.
                switch (tcSaudatype.Trim())
                {
                    case "NON-SOLE":
                        saudatypeFilter = "'NONSOLE'";
                        adjfilter = "and saudatype in (" + saudatypeFilter + ")";
                        break;
                    case "SOLE":
                        saudatypeFilter = "'SOLE'";
                        adjfilter = "and saudatype in (" + saudatypeFilter + ")";
                        break;
                    case "NON-SOLE-CALL":
                        saudatypeFilter = "'NSOLECALL'";
                        adjfilter = "and saudatype in (" + saudatypeFilter + ")";
                        break;
                    case "OPTIONS":
                        saudatypeFilter = "'OPTIONS'";
                        adjfilter = "and saudatype in (" + saudatypeFilter + ")";
                        break;
                }
                #region scriptname
                string monthViewSql = string.Empty, joinfilter = string.Empty, previous_selection = string.Empty,
                 brokcolumns = string.Empty, groupby = string.Empty;
                // Angle 1 sums the aggregated brokerage (selected as diff_brok) against the month
                // view matched on settlement number and type, limited to the previous range by
                // DealDate.
                if (Math.Abs(tnAngleselection) == 1)
                {
                    monthViewSql = "vw_exchange_wise_summary_m";
                    joinfilter = " and br.settNo = dp.settNo";
                    joinfilter += " and br.settype = dp.settype ";
                    // Dates are written as day, three-letter English month and four-digit year
                    // with the invariant culture, so Oracle's 'dd-mon-yyyy' mask parses them
                    // whatever the machine's locale.
                    previous_selection = " dp where dp.DealDate >= to_date('" + tdPrevstartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','dd-mon-yyyy')";
                    previous_selection = previous_selection + " and dp.DealDate <= to_date('" + tdPrevenddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','dd-mon-yyyy')";
                }
                else
                {
                    // Every other angle sums deal brokerage and also matches on script name and
                    // description, filtering the view by TradeDate instead of DealDate.
                    selection = "sum(br.deal_brok) BROK, ";
                    monthViewSql = "vw_exchange_wise_summary_ms";
                    joinfilter = " and br.settNo = dp.settNo";
                    joinfilter += " and br.settype = dp.settype ";
                    joinfilter += " and br.script_name = dp.script_name";
                    joinfilter += " and br.scriptdesc = dp.scriptdesc ";
                    previous_selection = " dp where dp.TradeDate >= to_date('" + tdPrevstartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','dd-mon-yyyy')";
                    previous_selection = previous_selection + " and dp.TradeDate <= to_date('" + tdPrevenddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','dd-mon-yyyy')";
                }
                // These five columns must match the group by list below, or Oracle rejects the
                // non-aggregated columns.
                brokcolumns = "br.FirmNumber, ";
                brokcolumns += "br.Exchange, ";
                brokcolumns += "br.Branch, ";
                brokcolumns += "br.BrokerCode, ";
                brokcolumns += "br.Saudatype ";
                groupby = " group by br.FirmNumber, br.Exchange,";
                groupby += " br.Branch, br.BrokerCode,";
                groupby += " br.Saudatype";
                #endregion
                // Only one of the two tables is filled, according to tnPreviousyear.
                DataTable dt_month = new DataTable(); DataTable dtprevYear = new DataTable();
                string yearMonthViewSql = string.Empty;  mysql = string.Empty;
                if (tnPreviousyear == 1)
                {
                    // In previous-year mode the view changes to the year-level one: angle 1 uses
                    // the plain view, other angles the _y view. The joins and the
                    // DealDate/TradeDate choice stay as set above.
                    if (Math.Abs(tnAngleselection) == 1)
                    { yearMonthViewSql = "vw_exchange_wise_summary"; }
                    else { yearMonthViewSql = "vw_exchange_wise_summary_y"; }
                    // The derived table br takes rows with mapled_status 'L' from the current
                    // range and, by UNION ALL, from the previous range. It is then joined by comma
                    // to the view dp. The text right after the view name supplies "dp where ..."
                    // and joinfilter continues with "and".
                    mysql = mysql + @"
                                    select " + selection + brokcolumns + @"
                                    from
                                    (
                                    select FirmNumber, Exchange, SettType settype, BookType booktype, settno settNo, Branch, BrokerCode,
                                       family_head_code, subhead_code, Dealer_Code, cur_dealer_code, TL_Code team_leader_code, Introducer_Code,
                                       Saudatype, DEAL_BROK deal_brok, aggr_deal_brok diff_brok, script_name, scriptdesc
                                    from vw_brokeragetransaction
                                    where TRADINGDATE >= to_date('" + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','dd-mon-yyyy') and TRADINGDATE <= to_date('" + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + @"','dd-mon-yyyy')
                                    and mapled_status = 'L'
                                    union all
                                    select FirmNumber, Exchange, SettType settype, BookType booktype, settno settNo, Branch, BrokerCode,
                                       family_head_code, subhead_code, Dealer_Code, cur_dealer_code, TL_Code team_leader_code, Introducer_Code,
                                       Saudatype, DEAL_BROK deal_brok, aggr_deal_brok diff_brok, script_name, scriptdesc
                                    from vw_brokeragetransaction
                                    where TRADINGDATE >= to_date('" + tdPrevstartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','dd-mon-yyyy') and TRADINGDATE <= to_date('" + tdPrevenddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + @"','dd-mon-yyyy')
                                    and mapled_status = 'L'
                                    ) br, " + yearMonthViewSql + previous_selection + @"
                                    " + joinfilter + exchange + booktype + settlement + firmnumber + tcMainstring + tcSubstring;
                    // Fragment order has to stay: where conditions, then saudatype and branch
                    // filters, then group by last.
                    mysql = mysql + adjfilter + subbranch_filter + groupby;
                }
                else
                {
                    // Same statement as the previous-year branch except that the month-level view
                    // chosen by the angle is joined.
                    mysql = mysql + @"
                                    select " + selection + brokcolumns + @"
                                    from
                                    (
                                    select FirmNumber, Exchange, SettType settype, BookType booktype, settno settNo, Branch, BrokerCode,
                                       family_head_code, subhead_code, Dealer_Code, cur_dealer_code, TL_Code team_leader_code, Introducer_Code,
                                       Saudatype, DEAL_BROK deal_brok, aggr_deal_brok diff_brok, script_name, scriptdesc
                                    from vw_brokeragetransaction
                                    where TRADINGDATE >= to_date('" + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','dd-mon-yyyy') and TRADINGDATE <= to_date('" + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + @"','dd-mon-yyyy')
                                    and mapled_status = 'L'
                                    union all
                                    select FirmNumber, Exchange, SettType settype, BookType booktype, settno settNo, Branch, BrokerCode,
                                       family_head_code, subhead_code, Dealer_Code, cur_dealer_code, TL_Code team_leader_code, Introducer_Code,
                                       Saudatype, DEAL_BROK deal_brok, aggr_deal_brok diff_brok, script_name, scriptdesc
                                    from vw_brokeragetransaction
                                    where TRADINGDATE >= to_date('" + tdPrevstartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','dd-mon-yyyy') and TRADINGDATE <= to_date('" + tdPrevenddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + @"','dd-mon-yyyy')
                                    and mapled_status = 'L'
                                    ) br, " + monthViewSql + previous_selection + @"
                                    " + joinfilter + exchange + booktype + settlement + firmnumber;
                    mysql = mysql + tcMainstring + tcSubstring + adjfilter + subbranch_filter + groupby;
                }
                // The adapter is kept on loVelmera, replacing any earlier one, and uses its
                // already open connection. Fill opens nothing here, which is why the state check
                // above is needed.
                loVelmera.moDataadapter = new OracleDataAdapter(mysql, loVelmera.gcConn);
                
                if (tnPreviousyear == 1)
                {
                    // The filled table is exposed through table7 for previous-year requests and
                    // table8 otherwise; the other table field is left as it was.
                    loVelmera.moDataadapter.Fill(dtprevYear); table7 = dtprevYear;
                    // The message field also carries the success result, so callers must tell a
                    // count from an error by its text.
                    loVelmera.gcErrormessage = "RECORDS COUNT = " + dtprevYear.Rows.Count;
                }
                else
                {
                    loVelmera.moDataadapter.Fill(dt_month); table8 = dt_month;
                    loVelmera.gcErrormessage = "RECORDS COUNT = " + dt_month.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                int mylineno = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace,"line [0-9]+ "))
                { if ((Conversion.Val(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, "line [0-9]+ ").Index) > 0)) { mylineno = Convert.ToInt32(Conversion.Val(ex.StackTrace.Substring(ex.StackTrace.IndexOf(":line ", 0) + 6))); } }

                // The message records the exception text, the current method name and that line
                // number, and is what the caller sees after a failure.
                loVelmera.gcErrormessage = "ERRMSG : - " + ex.Message + "\r\n" +
                     "Called as :  \r\n" + System.Reflection.MethodBase.GetCurrentMethod().Name + "() lineno " +
                  mylineno;
                // On any failure the shared connection is closed, so a later call on the same
                // object fails the open-state check until it is reopened.
                if (loVelmera.gcConn.State == ConnectionState.Open) { loVelmera.gcConn.Close(); }
                // The log gets the method name, stack trace, message, firm list, user id joined
                // with login IP, and the SQL text, which helps rebuild the failing query.
                loVelmera.WriteToErrorLog(
                                        "getcashbrokdatecompare",
                                        ex.StackTrace,
                                        loVelmera.gcErrormessage,
                                        loVelmera.gcFirmnumber,
                                        loVelmera.gcUserid + loVelmera.gcLoginipaddress,
                                        mysql);
            }
        }
    }
}
