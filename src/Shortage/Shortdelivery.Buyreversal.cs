/*
 * Builds one Oracle query for buy reversals, runs it on the connection held by a Velmera.branomex
 * object, and returns the fetched rows as a DataTable, or null with a message. The method first
 * checks that the connection is open, that a 64-bit OS is not running the code as a 32-bit
 * process, and that a buy-in code was given. It then turns the branch and sub-branch settings on
 * loVelmera into SQL condition strings. tnAngleselection picks one of two query texts, each
 * assembled from numbered ResourceStringTable fragments. The firm number, dates, terminal numbers,
 * times, buy-in code, markup and average values and those conditions are spliced into that text.
 * Results and failures are reported through loVelmera.gcErrormessage, and an open connection is
 * closed before each return.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Reflection;
using Oracle.DataAccess.Client;
using System.Data.OleDb;
using System.IO.Compression;
using System.Text.RegularExpressions;
using Brokerage;
namespace Shortage
{
    public partial class Shortdelivery
    {
        #region buy reversal
        /// <summary>
        /// Returns null when the connection is not open, when a 64-bit OS runs this as a 32-bit
        /// process, when tcBuyincode is null or empty, when the query yields no rows, or when any
        /// exception is thrown. The caller tells these cases apart only by
        /// loVelmera.gcErrormessage. On success the rows come back as a fresh table copied from
        /// DefaultView. gcConn must already be open on entry, and every path that finds it open
        /// closes it, so a caller has to reopen it before making another call on it.
        /// </summary>
        public DataTable Buyreversal(Int32 tnAngleselection, Int32 tnDatasessionid, string tcBackend, string tcMainstring, string tcSubstring, Int32 tnDratleastavg, Velmera.branomex loVelmera, AldeRia.branomex loAldeRia, double tnMarkuppercentage, DateTime tdTransactiondate, DateTime tdReversaldate,               Int32 tnApplystdrate, Int32 tnInternalshortage,string tcBuyincode, string tcBseTerminalnumber, Int32 tnReversalTime, string tcStartTime, string tcEndTime, string tcNseTerminalnumber)
        {
            // lcStr starts as null and grows by concatenation, and C# treats the null as empty on
            // the first append. It is declared outside the try so that the catch can log however
            // much SQL had been built when the failure happened, or null if the failure came
            // before the first fragment was read.
            string lcStr=null;
         
            // lcBrwhere and lcBrwherealias always carry the same branch codes with the same or and
            // bracket layout. The alias form puts b. in front of each column for the query parts
            // that refer to the column through that alias.
            string lcBrwhere = null;
            // lcSbwhere holds the sub-branch condition picked by the first filter flag that is set
            // on loVelmera. Wherever lcBrwhere is spliced into a query, lcSbwhere is appended
            // directly after it, so the two filters always travel together.
            string lcSbwhere = null;
            string lcBrwherealias = null;
            int lnCnt = 0;
            DataTable loDatatable = new DataTable();
           
            // The early validation returns also sit inside the try. Any exception from the filter
            // building, the resource reads or the database call therefore ends in the catch, which
            // turns it into a logged message and a null result instead of passing it to the
            // caller.
            try
            {
                        // Nothing is closed on this path because the connection is not open. Every
                        // later exit checks State and closes the connection itself.
                        if (loVelmera.gcConn.State != ConnectionState.Open)
                        {
                            loVelmera.gcErrormessage = "Connection failed or already closed";
                            return null;
                        }
                        // This test fails only when the OS is 64-bit and the process is not. On a
                        // 32-bit OS, or in a 64-bit process, execution continues to the buy-in
                        // check.
                        if (Environment.Is64BitOperatingSystem && Environment.Is64BitProcess == false)
                        {
                            loVelmera.gcErrormessage = "Rmlplus requires 64bit .net framework installed on this Computer/System. Please contact Northwind support for more details...";
                            // The connection was found open a moment earlier, so it is closed
                            // before the null return. It is never left open on a refused call.
                            if (loVelmera.gcConn.State == ConnectionState.Open)
                            {
                                loVelmera.gcConn.Close();
                            }
                            return null;
                        }
                        // Both query forms put tcBuyincode into a condition, so a null or empty
                        // code stops the method here with a prompt in gcErrormessage. Because of
                        // this guard, the later IsNullOrEmpty test in the second form always
                        // passes.
                        if(String.IsNullOrEmpty(tcBuyincode))
                        {
                           loVelmera.gcErrormessage = "Please select Upload Buyincode";
                           if (loVelmera.gcConn.State == ConnectionState.Open)
                            {
                                loVelmera.gcConn.Close();
                            }
                           return null;

                        }
                   
                        // The three filters are reset to empty strings, which adds nothing when
                        // they are spliced into the query. When gcBranchid does not start with F,
                        // or is exactly F0000, they stay empty and the query gets no branch or
                        // sub-branch condition at all.
                        lcBrwhere = string.Empty;
                        lcSbwhere = string.Empty;
                        lcBrwherealias = string.Empty;
                        // Substring(0, 1) throws on an empty gcBranchid, and a null id throws as
                        // well. The catch turns either case into a null result with the error
                        // logged. Only ids that start with F and are not F0000 receive a filter.
                        if (loVelmera.gcBranchid.Substring(0, 1)=="F")
                        {
                            if (loVelmera.gcBranchid != "F0000")
                            {
                                // When gnSubho is 1, the or-list is built from gaSubbranchho, plus
                                // a sub-branch list if any filter flag is 1. Any other gnSubho
                                // value uses only the single list in gcBranchcode and leaves
                                // lcSbwhere empty.
                                if (loVelmera.gnSubho == 1)
                                {
                                    lnCnt = 1;
                                    // Each array entry is placed inside in ( ) as it stands, so
                                    // the entry itself must already be valid list content, such as
                                    // one or more quoted codes separated by commas.
                                    lcBrwhere = " and (";
                                    lcBrwherealias = " and (";


                                    // Entries are joined with or. The closing bracket is written
                                    // only when a blank entry follows a filled one, and that also
                                    // ends the loop, so entries after the first blank are never
                                    // read. Example: with gaSubbranchho = {"'A'", "'B'", ""}, step
                                    // 0 adds branchcode in ('A') and then or, because entry 1 is
                                    // filled. Step 1 adds branchcode in ('B') and then ), and
                                    // breaks, because entry 2 is blank. The result is and (
                                    // branchcode in ('A') or branchcode in ('B') ).
                                    for (lnCnt = 0; lnCnt <= loVelmera.gaSubbranchho.Length - 1; lnCnt++)
                                    {
                                        lcBrwhere = lcBrwhere + " branchcode in (" + loVelmera.gaSubbranchho[lnCnt] + ") ";
                                        // The aliased string is extended in the same step as the
                                        // plain one, so each or and each bracket appears in both.
                                        // This keeps the two forms matched even when the loop
                                        // breaks early.
                                        lcBrwherealias = lcBrwherealias + " b.branchcode in (" + loVelmera.gaSubbranchho[lnCnt] + ") ";
                                        if ((lnCnt + 1) <= loVelmera.gaSubbranchho.Length - 1)
                                        {
                                            if (loVelmera.gaSubbranchho[lnCnt + 1].Trim() != string.Empty)
                                            {
                                                lcBrwhere = lcBrwhere + " or ";
                                                lcBrwherealias = lcBrwherealias + " or ";
                                            }
                                            else
                                            {
                                                lcBrwhere = lcBrwhere + ")";
                                                lcBrwherealias = lcBrwherealias + ")";
                                                break;
                                            }
                                        }
                                    }
                                    // The sub-branch condition is built only when at least one of
                                    // the eight filter flags is 1. Inside the loop one column is
                                    // chosen for each entry by a fixed precedence: family,
                                    // sub-family, dealer, current dealer, cross dealer, team
                                    // leader, introducer, and otherwise relationship. If several
                                    // flags are 1, the earliest in that order wins, and the
                                    // relationship column is used only when the flag test passed
                                    // through gnRelationshipfilter alone.
                                    if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter ==1)
                                    {
                                        lnCnt = 0;
                                        lcSbwhere = lcSbwhere + " and (";
                                        // This loop joins entries the same way as the branch list:
                                        // or between entries, and ) followed by break when the
                                        // next entry is blank. Example: with gaSubbranchcode =
                                        // {"'S1'", ""} and gnDealerfilter set to 1, step 0 adds
                                        // dealersbrcode in ('S1'), sees a blank entry next, and
                                        // closes, giving and ( dealersbrcode in ('S1') ).
                                        for (lnCnt = 0; lnCnt <= loVelmera.gaSubbranchcode.Length - 1; lnCnt++)
                                        {
                                            if (loVelmera.gnFamilyfilter == 1)
                                            {
                                                lcSbwhere = lcSbwhere + " parsubbrokercode in (" + loVelmera.gaSubbranchcode[lnCnt] + ") ";
                                            }
                                            else if (loVelmera.gnSubFamilyfilter == 1)
                                            {
                                                lcSbwhere = lcSbwhere + " subbrokercode in (" + loVelmera.gaSubbranchcode[lnCnt] + ") ";
                                            }
                                            else if (loVelmera.gnDealerfilter == 1)
                                            {
                                                lcSbwhere = lcSbwhere + " dealersbrcode in (" + loVelmera.gaSubbranchcode[lnCnt] + ") ";
                                            }
                                            else if (loVelmera.gnCurDealerfilter == 1)
                                            {
                                                lcSbwhere = lcSbwhere + " currdealersbrcode in (" + loVelmera.gaSubbranchcode[lnCnt] + ") ";
                                            }
                                            else if (loVelmera.gnCrossdealerfilter == 1)
                                            {
                                                // The cross-dealer form adds a second, unbracketed
                                                // equality on the same entry. SQL and binds tighter
                                                // than or, so each entry's in and equality pair
                                                // still stays grouped between the or joins.
                                                lcSbwhere = lcSbwhere + " dealersbrcode in (" + loVelmera.gaSubbranchcode[lnCnt] + ") and difdealersbrcode=" + loVelmera.gaSubbranchcode[lnCnt] + "";
                                            }
                                            else if (loVelmera.gnTeamleaderfilter == 1)
                                            {
                                                lcSbwhere = lcSbwhere + " teamleadersbrcode in (" + loVelmera.gaSubbranchcode[lnCnt] + ") ";
                                            }
                                            else if (loVelmera.gnIntroducerfilter == 1)
                                            {
                                                lcSbwhere = lcSbwhere + " introsbrcode in (" + loVelmera.gaSubbranchcode[lnCnt] + ") ";
                                            }
                                            else
                                            {
                                                lcSbwhere = lcSbwhere + " relativesbrcode in (" + loVelmera.gaSubbranchcode[lnCnt] + ") ";
                                            }
                                            if ((lnCnt + 1) <= loVelmera.gaSubbranchcode.Length - 1)
                                            {
                                                if (loVelmera.gaSubbranchcode[lnCnt + 1].Trim() != string.Empty)
                                                {
                                                    lcSbwhere = lcSbwhere + " or ";
                                                }
                                                else
                                                {
                                                    lcSbwhere = lcSbwhere + ")";
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                     // This path has no sub-branch heads, so the filter is the
                                     // single list in gcBranchcode, in plain and b.-prefixed
                                     // forms. lcSbwhere stays empty here, even if filter flags are
                                     // set.
                                     lcBrwhere = " and branchcode in (" + loVelmera.gcBranchcode + ") ";
                                     lcBrwherealias = " and b.branchcode in (" + loVelmera.gcBranchcode + ") ";
                                }
                            }
                        }
                        // Fill later adds the query's columns and rows to this empty table. The
                        // table does not need a schema beforehand.
                        loDatatable = new DataTable();

                        // A tnAngleselection of 1 selects the first query text. Any other value,
                        // including zero or a negative number, selects the second. Both texts are
                        // assembled from numbered ResourceStringTable fragments, and many fragment
                        // numbers are shared within and between the two forms, so changing the
                        // text of one fragment changes every place where that number is read.
                        if (tnAngleselection == 1)
                        {
                            // Fragments are concatenated in strict order with no separators added,
                            // so spacing and SQL syntax depend entirely on each fragment's own
                            // text. Inserting, removing or reordering a single line changes the
                            // statement that reaches the database.
                            lcStr = lcStr + ResourceStringTable.ReadString(2038253);
                            lcStr = lcStr + ResourceStringTable.ReadString(1950516);
                            lcStr = lcStr + ResourceStringTable.ReadString(1950611);
                            lcStr = lcStr + ResourceStringTable.ReadString(1950710);
                            lcStr = lcStr + ResourceStringTable.ReadString(1950805);
                            lcStr = lcStr + ResourceStringTable.ReadString(1950995);
                            lcStr = lcStr + ResourceStringTable.ReadString(1951092);
                            lcStr = lcStr + ResourceStringTable.ReadString(1951199);
                            lcStr = lcStr + ResourceStringTable.ReadString(2038300);
                            lcStr = lcStr + ResourceStringTable.ReadString(2038419);
                            lcStr = lcStr + ResourceStringTable.ReadString(2038575);
                            lcStr = lcStr + ResourceStringTable.ReadString(2038727);
                            lcStr = lcStr + ResourceStringTable.ReadString(2038879);
                            lcStr = lcStr + ResourceStringTable.ReadString(1952122);
                            lcStr = lcStr + ResourceStringTable.ReadString(1952276);
                            lcStr = lcStr + ResourceStringTable.ReadString(1952426);
                            lcStr = lcStr + ResourceStringTable.ReadString(1952576);
                            lcStr = lcStr + ResourceStringTable.ReadString(1952728);
                            lcStr = lcStr + ResourceStringTable.ReadString(2039033);
                            // The firm number passes through Escapeliteral, which doubles single
                            // quotes, and fragment 386 follows it. Fragment 386 closes most of the
                            // escaped values in both forms, while the two terminal numbers use
                            // their own closing fragments.
                            lcStr = lcStr + ResourceStringTable.ReadString(2039136) + Escapeliteral(loVelmera.gcFirmnumber) + ResourceStringTable.ReadString(386);
                            lcStr = lcStr + ResourceStringTable.ReadString(2039227);
                            lcStr = lcStr + ResourceStringTable.ReadString(2039352);
                            lcStr = lcStr + ResourceStringTable.ReadString(2039469);
                            lcStr = lcStr + ResourceStringTable.ReadString(2039584);
                            // Dates are formatted with the pattern read from fragment 6135 under
                            // the invariant culture, so digits and month names do not depend on
                            // the machine's regional settings. Fragment 314563 closes every date
                            // in both forms.
                            lcStr = lcStr + ResourceStringTable.ReadString(2039693) + tdTransactiondate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                            lcStr = lcStr + ResourceStringTable.ReadString(2039786);
                            lcStr = lcStr + ResourceStringTable.ReadString(731798);
                            lcStr = lcStr + ResourceStringTable.ReadString(2039881);
                            lcStr = lcStr + ResourceStringTable.ReadString(2039948);
                            lcStr = lcStr + ResourceStringTable.ReadString(2040011);
                            lcStr = lcStr + ResourceStringTable.ReadString(2040074);
                            lcStr = lcStr + ResourceStringTable.ReadString(2040139);
                            lcStr = lcStr + ResourceStringTable.ReadString(2040202);
                            lcStr = lcStr + ResourceStringTable.ReadString(2040223);
                            lcStr = lcStr + ResourceStringTable.ReadString(2040270);
                            lcStr = lcStr + ResourceStringTable.ReadString(2040369);
                            lcStr = lcStr + ResourceStringTable.ReadString(2040472);
                            lcStr = lcStr + ResourceStringTable.ReadString(2040571);
                            lcStr = lcStr + ResourceStringTable.ReadString(2040674);
                            lcStr = lcStr + ResourceStringTable.ReadString(2040775);
                            lcStr = lcStr + ResourceStringTable.ReadString(2040890);
                            lcStr = lcStr + ResourceStringTable.ReadString(2041003);
                            lcStr = lcStr + ResourceStringTable.ReadString(2041128);
                            lcStr = lcStr + ResourceStringTable.ReadString(1951646);
                            lcStr = lcStr + ResourceStringTable.ReadString(1951804);
                            lcStr = lcStr + ResourceStringTable.ReadString(1951962);
                            lcStr = lcStr + ResourceStringTable.ReadString(2041290);
                            lcStr = lcStr + ResourceStringTable.ReadString(1929521);
                            lcStr = lcStr + ResourceStringTable.ReadString(1929677);
                            lcStr = lcStr + ResourceStringTable.ReadString(2041450);
                            lcStr = lcStr + ResourceStringTable.ReadString(2041608);
                            // The fragments from 2039033 through 2040202 repeat the run read
                            // earlier in this form, with the same firm number and transaction
                            // date. The only difference is that 2041804 replaces 2039786. Editing
                            // any shared fragment changes both copies.
                            lcStr = lcStr + ResourceStringTable.ReadString(2039033);
                            lcStr = lcStr + ResourceStringTable.ReadString(2039136) + Escapeliteral(loVelmera.gcFirmnumber) + ResourceStringTable.ReadString(386);
                            lcStr = lcStr + ResourceStringTable.ReadString(2039227);
                            lcStr = lcStr + ResourceStringTable.ReadString(2039352);
                            lcStr = lcStr + ResourceStringTable.ReadString(2039469);
                            lcStr = lcStr + ResourceStringTable.ReadString(2039584);
                            lcStr = lcStr + ResourceStringTable.ReadString(2039693) + tdTransactiondate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                            lcStr = lcStr + ResourceStringTable.ReadString(2041804);
                            lcStr = lcStr + ResourceStringTable.ReadString(731798);
                            lcStr = lcStr + ResourceStringTable.ReadString(2039881);
                            lcStr = lcStr + ResourceStringTable.ReadString(2039948);
                            lcStr = lcStr + ResourceStringTable.ReadString(2040011);
                            lcStr = lcStr + ResourceStringTable.ReadString(2040074);
                            lcStr = lcStr + ResourceStringTable.ReadString(2040139);
                            lcStr = lcStr + ResourceStringTable.ReadString(2040202);
                            lcStr = lcStr + ResourceStringTable.ReadString(2041901);
                            // Fragments 2041932 to 2042327 are read again, in the same order,
                            // further down in this form.
                            lcStr = lcStr + ResourceStringTable.ReadString(2041932);
                            lcStr = lcStr + ResourceStringTable.ReadString(2042009);
                            lcStr = lcStr + ResourceStringTable.ReadString(2042090);
                            lcStr = lcStr + ResourceStringTable.ReadString(2042167);
                            lcStr = lcStr + ResourceStringTable.ReadString(2042248);
                            lcStr = lcStr + ResourceStringTable.ReadString(2042327);
                            lcStr = lcStr + ResourceStringTable.ReadString(2042368);
                            lcStr = lcStr + ResourceStringTable.ReadString(2042475);
                            // The trio 27857, 462802 and 2042645 occurs three times in this form,
                            // and each occurrence is followed by different fragments.
                            lcStr = lcStr + ResourceStringTable.ReadString(27857);
                            lcStr = lcStr + ResourceStringTable.ReadString(462802);
                            lcStr = lcStr + ResourceStringTable.ReadString(2042645);
                            lcStr = lcStr + ResourceStringTable.ReadString(2042686);
                            lcStr = lcStr + ResourceStringTable.ReadString(2042749);
                            lcStr = lcStr + ResourceStringTable.ReadString(2042830);
                            lcStr = lcStr + ResourceStringTable.ReadString(2042935);
                            lcStr = lcStr + ResourceStringTable.ReadString(2043067);
                            lcStr = lcStr + ResourceStringTable.ReadString(2043194);
                            lcStr = lcStr + ResourceStringTable.ReadString(2043321);
                            lcStr = lcStr + ResourceStringTable.ReadString(2043451);
                            lcStr = lcStr + ResourceStringTable.ReadString(2043581);
                            lcStr = lcStr + ResourceStringTable.ReadString(2043706);
                            lcStr = lcStr + ResourceStringTable.ReadString(2043831);
                            lcStr = lcStr + ResourceStringTable.ReadString(2043958);
                            lcStr = lcStr + ResourceStringTable.ReadString(2044152);
                            lcStr = lcStr + ResourceStringTable.ReadString(2044275);
                            lcStr = lcStr + ResourceStringTable.ReadString(2044388);
                            lcStr = lcStr + ResourceStringTable.ReadString(2044501);
                            lcStr = lcStr + ResourceStringTable.ReadString(2044606);
                            lcStr = lcStr + ResourceStringTable.ReadString(2044709);
                            lcStr = lcStr + ResourceStringTable.ReadString(2044776);
                            lcStr = lcStr + ResourceStringTable.ReadString(2044845);
                            lcStr = lcStr + ResourceStringTable.ReadString(2044934);
                            lcStr = lcStr + ResourceStringTable.ReadString(1768077) + Escapeliteral(loVelmera.gcFirmnumber) + ResourceStringTable.ReadString(386);
                            lcStr = lcStr + ResourceStringTable.ReadString(2044989);
                            lcStr = lcStr + ResourceStringTable.ReadString(2045074);
                            lcStr = lcStr + ResourceStringTable.ReadString(2045157);
                            lcStr = lcStr + ResourceStringTable.ReadString(2045234);
                            // The branch and sub-branch conditions are appended directly after
                            // fragment 2045327. Each of them begins with and when it is filled.
                            // When no branch rule applied, both are empty and the fragment stands
                            // on its own.
                            lcStr = lcStr + ResourceStringTable.ReadString(2045327) + lcBrwhere + lcSbwhere;
                            // The reversal date uses the same pattern, culture and closing
                            // fragment as the transaction date, so both dates reach the SQL in one
                            // format.
                            lcStr = lcStr + ResourceStringTable.ReadString(2045410) + tdReversaldate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                            lcStr = lcStr + ResourceStringTable.ReadString(2045481);
                            lcStr = lcStr + ResourceStringTable.ReadString(2045594);
                            lcStr = lcStr + ResourceStringTable.ReadString(2045691);
                            lcStr = lcStr + ResourceStringTable.ReadString(2045772);
                            lcStr = lcStr + ResourceStringTable.ReadString(2045831);
                            lcStr = lcStr + ResourceStringTable.ReadString(2045902);
                            // Terminal conditions are added only when both the BSE and NSE
                            // terminal numbers are given. If either one is null or empty, neither
                            // condition is added.
                            if (!String.IsNullOrEmpty(tcBseTerminalnumber))
                            {
                                if (!String.IsNullOrEmpty(tcNseTerminalnumber))
                                {
                                    // Each terminal number sits between its own opening and
                                    // closing fragments. These same four fragments are reused by
                                    // the second form.
                                    lcStr = lcStr + ResourceStringTable.ReadString(2045969) + Escapeliteral(tcBseTerminalnumber) + ResourceStringTable.ReadString(2046018);
                                    lcStr = lcStr + ResourceStringTable.ReadString(2046085) + Escapeliteral(tcNseTerminalnumber) + ResourceStringTable.ReadString(2046134);
                                }
                            }
                            lcStr = lcStr + ResourceStringTable.ReadString(2046197);
                            lcStr = lcStr + ResourceStringTable.ReadString(2046312);
                            // Only the value 1 adds the start and end time bounds. Any other
                            // tnReversalTime leaves the query without a time range, and
                            // tcStartTime and tcEndTime are then not read.
                            if (tnReversalTime == 1)
                            {
                                lcStr = lcStr + ResourceStringTable.ReadString(2046435) + Escapeliteral(tcStartTime) + ResourceStringTable.ReadString(386);
                                lcStr = lcStr + ResourceStringTable.ReadString(2046506) + Escapeliteral(tcEndTime) + ResourceStringTable.ReadString(386);
                            }
                            // The buy-in code is added with no null check here because the guard
                            // at the top has already refused a null or empty tcBuyincode.
                            lcStr = lcStr + ResourceStringTable.ReadString(2046577) + Escapeliteral(tcBuyincode) + ResourceStringTable.ReadString(386);
                            lcStr = lcStr + ResourceStringTable.ReadString(2046628);
                            lcStr = lcStr + ResourceStringTable.ReadString(665892);
                            lcStr = lcStr + ResourceStringTable.ReadString(1769142);
                            lcStr = lcStr + ResourceStringTable.ReadString(974688);
                            lcStr = lcStr + ResourceStringTable.ReadString(1769085);
                            lcStr = lcStr + ResourceStringTable.ReadString(2046685);
                            lcStr = lcStr + ResourceStringTable.ReadString(2046772);
                            lcStr = lcStr + ResourceStringTable.ReadString(2046859);
                            lcStr = lcStr + ResourceStringTable.ReadString(2046942);
                            lcStr = lcStr + ResourceStringTable.ReadString(2047027);
                            lcStr = lcStr + ResourceStringTable.ReadString(2047072);
                            lcStr = lcStr + ResourceStringTable.ReadString(2047171);
                            lcStr = lcStr + ResourceStringTable.ReadString(2047286);
                            lcStr = lcStr + ResourceStringTable.ReadString(2047393);
                            lcStr = lcStr + ResourceStringTable.ReadString(2047496);
                            lcStr = lcStr + ResourceStringTable.ReadString(2047589);
                            lcStr = lcStr + ResourceStringTable.ReadString(2047745);
                            lcStr = lcStr + ResourceStringTable.ReadString(2047838);
                            lcStr = lcStr + ResourceStringTable.ReadString(2047976);
                            lcStr = lcStr + ResourceStringTable.ReadString(2048065);
                            lcStr = lcStr + ResourceStringTable.ReadString(2048158);
                            lcStr = lcStr + ResourceStringTable.ReadString(2048265);
                            lcStr = lcStr + ResourceStringTable.ReadString(2048364);
                            lcStr = lcStr + ResourceStringTable.ReadString(2048467);
                            lcStr = lcStr + ResourceStringTable.ReadString(2048568);
                            lcStr = lcStr + ResourceStringTable.ReadString(2048714);
                            lcStr = lcStr + ResourceStringTable.ReadString(2048811);
                            lcStr = lcStr + ResourceStringTable.ReadString(2048912);
                            lcStr = lcStr + ResourceStringTable.ReadString(2049640);
                            lcStr = lcStr + ResourceStringTable.ReadString(2049727);
                            lcStr = lcStr + ResourceStringTable.ReadString(2049830);
                            lcStr = lcStr + ResourceStringTable.ReadString(2049941);
                            lcStr = lcStr + ResourceStringTable.ReadString(2050044);
                            lcStr = lcStr + ResourceStringTable.ReadString(2050147);
                            lcStr = lcStr + ResourceStringTable.ReadString(2050242);
                            lcStr = lcStr + ResourceStringTable.ReadString(2050335);
                            lcStr = lcStr + ResourceStringTable.ReadString(2050418);
                            lcStr = lcStr + ResourceStringTable.ReadString(2050517);
                            lcStr = lcStr + ResourceStringTable.ReadString(2050653);
                            lcStr = lcStr + ResourceStringTable.ReadString(2050793);
                            lcStr = lcStr + ResourceStringTable.ReadString(2050892);
                            lcStr = lcStr + ResourceStringTable.ReadString(2051048);
                            lcStr = lcStr + ResourceStringTable.ReadString(2051143);
                            lcStr = lcStr + ResourceStringTable.ReadString(2051329);
                            lcStr = lcStr + ResourceStringTable.ReadString(2041932);
                            lcStr = lcStr + ResourceStringTable.ReadString(2042009);
                            lcStr = lcStr + ResourceStringTable.ReadString(2042090);
                            lcStr = lcStr + ResourceStringTable.ReadString(2042167);
                            lcStr = lcStr + ResourceStringTable.ReadString(2042248);
                            lcStr = lcStr + ResourceStringTable.ReadString(2042327);
                            lcStr = lcStr + ResourceStringTable.ReadString(2051358);
                            lcStr = lcStr + ResourceStringTable.ReadString(2051423);
                            lcStr = lcStr + ResourceStringTable.ReadString(2051544);
                            lcStr = lcStr + ResourceStringTable.ReadString(404196);
                            lcStr = lcStr + ResourceStringTable.ReadString(406032);
                            lcStr = lcStr + ResourceStringTable.ReadString(2051645);
                            lcStr = lcStr + ResourceStringTable.ReadString(2051728);
                            lcStr = lcStr + ResourceStringTable.ReadString(2051423);
                            lcStr = lcStr + ResourceStringTable.ReadString(2051793);
                            lcStr = lcStr + ResourceStringTable.ReadString(404196);
                            lcStr = lcStr + ResourceStringTable.ReadString(406032);
                            lcStr = lcStr + ResourceStringTable.ReadString(2051925);
                            lcStr = lcStr + ResourceStringTable.ReadString(2052010);
                            lcStr = lcStr + ResourceStringTable.ReadString(2052152);
                            lcStr = lcStr + ResourceStringTable.ReadString(879676);
                            lcStr = lcStr + ResourceStringTable.ReadString(879767);
                            lcStr = lcStr + ResourceStringTable.ReadString(2052273);
                            lcStr = lcStr + ResourceStringTable.ReadString(27857);
                            lcStr = lcStr + ResourceStringTable.ReadString(462802);
                            lcStr = lcStr + ResourceStringTable.ReadString(2042645);
                            lcStr = lcStr + ResourceStringTable.ReadString(2052358);
                            lcStr = lcStr + ResourceStringTable.ReadString(2042327);
                            // This run mirrors the one that starts at fragment 2051358 above, with
                            // 2052427 in place of 2051423 and a different closing run. A change to
                            // a fragment shared by both copies reaches both of them.
                            lcStr = lcStr + ResourceStringTable.ReadString(2051358);
                            lcStr = lcStr + ResourceStringTable.ReadString(2052427);
                            lcStr = lcStr + ResourceStringTable.ReadString(2051544);
                            lcStr = lcStr + ResourceStringTable.ReadString(404196);
                            lcStr = lcStr + ResourceStringTable.ReadString(406032);
                            lcStr = lcStr + ResourceStringTable.ReadString(2051645);
                            lcStr = lcStr + ResourceStringTable.ReadString(2051728);
                            lcStr = lcStr + ResourceStringTable.ReadString(2052427);
                            lcStr = lcStr + ResourceStringTable.ReadString(2051793);
                            lcStr = lcStr + ResourceStringTable.ReadString(404196);
                            lcStr = lcStr + ResourceStringTable.ReadString(406032);
                            lcStr = lcStr + ResourceStringTable.ReadString(2052548);
                            lcStr = lcStr + ResourceStringTable.ReadString(2052635);
                            lcStr = lcStr + ResourceStringTable.ReadString(2052779);
                            lcStr = lcStr + ResourceStringTable.ReadString(30915);
                            lcStr = lcStr + ResourceStringTable.ReadString(878461);
                            lcStr = lcStr + ResourceStringTable.ReadString(2052902);
                            lcStr = lcStr + ResourceStringTable.ReadString(27857);
                            lcStr = lcStr + ResourceStringTable.ReadString(462802);
                            lcStr = lcStr + ResourceStringTable.ReadString(2042645);
                            lcStr = lcStr + ResourceStringTable.ReadString(2052989);
                            lcStr = lcStr + ResourceStringTable.ReadString(2053058);
                            // This part repeats the firm-number, branch-condition and
                            // transaction-date splices with its own opening fragments. lcBrwhere
                            // and lcSbwhere are appended a second time here, so both places always
                            // receive the same filter.
                            lcStr = lcStr + ResourceStringTable.ReadString(1858659) + Escapeliteral(loVelmera.gcFirmnumber) + ResourceStringTable.ReadString(386);
                            lcStr = lcStr + ResourceStringTable.ReadString(2053131);
                            lcStr = lcStr + ResourceStringTable.ReadString(2053236);
                            lcStr = lcStr + ResourceStringTable.ReadString(2053333);
                            lcStr = lcStr + ResourceStringTable.ReadString(2053428) + lcBrwhere + lcSbwhere;
                            lcStr = lcStr + ResourceStringTable.ReadString(2053517) + tdTransactiondate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                            lcStr = lcStr + ResourceStringTable.ReadString(2053600);
                            lcStr = lcStr + ResourceStringTable.ReadString(665892);
                            lcStr = lcStr + ResourceStringTable.ReadString(1769142);
                            lcStr = lcStr + ResourceStringTable.ReadString(974688);
                            lcStr = lcStr + ResourceStringTable.ReadString(2053657);
                            lcStr = lcStr + ResourceStringTable.ReadString(2053714);
                            lcStr = lcStr + ResourceStringTable.ReadString(2053811);
                            lcStr = lcStr + ResourceStringTable.ReadString(1782054);
                            lcStr = lcStr + ResourceStringTable.ReadString(2053924);
                            lcStr = lcStr + ResourceStringTable.ReadString(2054029);
                            lcStr = lcStr + ResourceStringTable.ReadString(2054138);
                            lcStr = lcStr + ResourceStringTable.ReadString(2054229);
                            lcStr = lcStr + ResourceStringTable.ReadString(2054320);
                            lcStr = lcStr + ResourceStringTable.ReadString(2054433);
                            lcStr = lcStr + ResourceStringTable.ReadString(2054526);
                            lcStr = lcStr + ResourceStringTable.ReadString(2054615);
                            lcStr = lcStr + ResourceStringTable.ReadString(1859785);
                            // Fragments 2054716 to 2055395 form a run that is read three times in
                            // a row. Each copy ends with a different fragment: 2055504, 2055573
                            // and 2055636.
                            lcStr = lcStr + ResourceStringTable.ReadString(2054716);
                            lcStr = lcStr + ResourceStringTable.ReadString(2054815);
                            lcStr = lcStr + ResourceStringTable.ReadString(2054924);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055031);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055140);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055298);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055395);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055504);
                            lcStr = lcStr + ResourceStringTable.ReadString(2054716);
                            lcStr = lcStr + ResourceStringTable.ReadString(2054815);
                            lcStr = lcStr + ResourceStringTable.ReadString(2054924);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055031);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055140);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055298);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055395);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055573);
                            lcStr = lcStr + ResourceStringTable.ReadString(2054716);
                            lcStr = lcStr + ResourceStringTable.ReadString(2054815);
                            lcStr = lcStr + ResourceStringTable.ReadString(2054924);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055031);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055140);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055298);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055395);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055636);
                            // The run from 2055697 to 2057688 is read twice in succession. The
                            // second copy ends with 2057912 instead of 2057688.
                            lcStr = lcStr + ResourceStringTable.ReadString(2055697);
                            lcStr = lcStr + ResourceStringTable.ReadString(2054815);
                            lcStr = lcStr + ResourceStringTable.ReadString(2054924);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055031);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055140);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055298);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055796);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055942);
                            lcStr = lcStr + ResourceStringTable.ReadString(2056134);
                            lcStr = lcStr + ResourceStringTable.ReadString(2056334);
                            lcStr = lcStr + ResourceStringTable.ReadString(2056530);
                            lcStr = lcStr + ResourceStringTable.ReadString(2056722);
                            lcStr = lcStr + ResourceStringTable.ReadString(2056912);
                            lcStr = lcStr + ResourceStringTable.ReadString(2057110);
                            lcStr = lcStr + ResourceStringTable.ReadString(2057304);
                            lcStr = lcStr + ResourceStringTable.ReadString(2057496);
                            lcStr = lcStr + ResourceStringTable.ReadString(2057688);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055697);
                            lcStr = lcStr + ResourceStringTable.ReadString(2054815);
                            lcStr = lcStr + ResourceStringTable.ReadString(2054924);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055031);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055140);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055298);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055796);
                            lcStr = lcStr + ResourceStringTable.ReadString(2055942);
                            lcStr = lcStr + ResourceStringTable.ReadString(2056134);
                            lcStr = lcStr + ResourceStringTable.ReadString(2056334);
                            lcStr = lcStr + ResourceStringTable.ReadString(2056530);
                            lcStr = lcStr + ResourceStringTable.ReadString(2056722);
                            lcStr = lcStr + ResourceStringTable.ReadString(2056912);
                            lcStr = lcStr + ResourceStringTable.ReadString(2057110);
                            lcStr = lcStr + ResourceStringTable.ReadString(2057304);
                            lcStr = lcStr + ResourceStringTable.ReadString(2057496);
                            lcStr = lcStr + ResourceStringTable.ReadString(2057912);
                            lcStr = lcStr + ResourceStringTable.ReadString(2058126);
                            lcStr = lcStr + ResourceStringTable.ReadString(2058247);
                            lcStr = lcStr + ResourceStringTable.ReadString(2058360);
                            lcStr = lcStr + ResourceStringTable.ReadString(2058542);
                            lcStr = lcStr + ResourceStringTable.ReadString(2058665);
                            lcStr = lcStr + ResourceStringTable.ReadString(2058782);
                            lcStr = lcStr + ResourceStringTable.ReadString(2058899);
                            lcStr = lcStr + ResourceStringTable.ReadString(2059008);
                            lcStr = lcStr + ResourceStringTable.ReadString(2059117);
                            // tnMarkuppercentage is concatenated as a number, without quotes or
                            // escaping, here and in three more places below, each time between its
                            // own pair of fragments. tnDratleastavg is inserted once in the same
                            // way. Only the first form uses either of these values.
                            lcStr = lcStr + ResourceStringTable.ReadString(2059212) + tnMarkuppercentage + ResourceStringTable.ReadString(2059319);
                            lcStr = lcStr + ResourceStringTable.ReadString(32787);
                            lcStr = lcStr + ResourceStringTable.ReadString(2059384) + tnDratleastavg + ResourceStringTable.ReadString(2059427);
                            lcStr = lcStr + ResourceStringTable.ReadString(406383);
                            lcStr = lcStr + ResourceStringTable.ReadString(2059510);
                            lcStr = lcStr + ResourceStringTable.ReadString(2059640) + tnMarkuppercentage + ResourceStringTable.ReadString(2059782);
                            lcStr = lcStr + ResourceStringTable.ReadString(2059809);
                            lcStr = lcStr + ResourceStringTable.ReadString(2059936);
                            lcStr = lcStr + ResourceStringTable.ReadString(2060063);
                            lcStr = lcStr + ResourceStringTable.ReadString(69306);
                            lcStr = lcStr + ResourceStringTable.ReadString(2060245);
                            lcStr = lcStr + ResourceStringTable.ReadString(2060377) + tnMarkuppercentage + ResourceStringTable.ReadString(2060521);
                            lcStr = lcStr + ResourceStringTable.ReadString(451848);
                            lcStr = lcStr + ResourceStringTable.ReadString(422294);
                            lcStr = lcStr + ResourceStringTable.ReadString(2060546);
                            lcStr = lcStr + ResourceStringTable.ReadString(2060655) + tnMarkuppercentage + ResourceStringTable.ReadString(2060791);
                            lcStr = lcStr + ResourceStringTable.ReadString(2060814);
                            lcStr = lcStr + ResourceStringTable.ReadString(2060881);
                            lcStr = lcStr + ResourceStringTable.ReadString(2060930);
                            lcStr = lcStr + ResourceStringTable.ReadString(2061035);
                            lcStr = lcStr + ResourceStringTable.ReadString(2061183);
                            lcStr = lcStr + ResourceStringTable.ReadString(2061347);
                            lcStr = lcStr + ResourceStringTable.ReadString(2061503);
                            lcStr = lcStr + ResourceStringTable.ReadString(2061655);
                            // The firm number is spliced four more times in close succession. Each
                            // time it has its own opening fragment and the common closing fragment
                            // 386.
                            lcStr = lcStr + ResourceStringTable.ReadString(2061726) + Escapeliteral(loVelmera.gcFirmnumber) + ResourceStringTable.ReadString(386);
                            lcStr = lcStr + ResourceStringTable.ReadString(2061805);
                            lcStr = lcStr + ResourceStringTable.ReadString(2061928);
                            lcStr = lcStr + ResourceStringTable.ReadString(2062070);
                            lcStr = lcStr + ResourceStringTable.ReadString(2062131) + Escapeliteral(loVelmera.gcFirmnumber) + ResourceStringTable.ReadString(386);
                            lcStr = lcStr + ResourceStringTable.ReadString(2062210);
                            lcStr = lcStr + ResourceStringTable.ReadString(2062331);
                            lcStr = lcStr + ResourceStringTable.ReadString(2062388) + Escapeliteral(loVelmera.gcFirmnumber) + ResourceStringTable.ReadString(386);
                            lcStr = lcStr + ResourceStringTable.ReadString(2062465);
                            // gnFinancialyear is written directly between fragments 87733 and
                            // 13298, followed by the b.-prefixed branch condition. The second form
                            // follows the same pattern with 39287 in place of 87733.
                            lcStr = lcStr + ResourceStringTable.ReadString(87733) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298) + lcBrwherealias;
                            lcStr = lcStr + ResourceStringTable.ReadString(2062592);
                            lcStr = lcStr + ResourceStringTable.ReadString(2062651) + Escapeliteral(loVelmera.gcFirmnumber) + ResourceStringTable.ReadString(386);
                            lcStr = lcStr + ResourceStringTable.ReadString(2062728);
                            // Here the aliased branch condition is rewritten by Replace, and both
                            // the text to find and its replacement are read from the resource
                            // table. When lcBrwherealias is empty, there is nothing for the
                            // Replace to change.
                            lcStr = lcStr + ResourceStringTable.ReadString(2062853) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298) + lcBrwherealias.Replace(ResourceStringTable.ReadString(79896), ResourceStringTable.ReadString(2062936));
                            lcStr = lcStr + ResourceStringTable.ReadString(2062953);
                            lcStr = lcStr + ResourceStringTable.ReadString(2063044);
                            lcStr = lcStr + ResourceStringTable.ReadString(2063182);
                            lcStr = lcStr + ResourceStringTable.ReadString(2063336);
                            lcStr = lcStr + ResourceStringTable.ReadString(2063482);
                            lcStr = lcStr + ResourceStringTable.ReadString(2063628);
                            lcStr = lcStr + ResourceStringTable.ReadString(2063770);
                            lcStr = lcStr + ResourceStringTable.ReadString(2063859);
                            lcStr = lcStr + ResourceStringTable.ReadString(2064003);
                            lcStr = lcStr + ResourceStringTable.ReadString(2064163);
                            lcStr = lcStr + ResourceStringTable.ReadString(2064315);
                            lcStr = lcStr + ResourceStringTable.ReadString(2064463);
                            lcStr = lcStr + ResourceStringTable.ReadString(2064611);
                            lcStr = lcStr + ResourceStringTable.ReadString(2064763);
                            lcStr = lcStr + ResourceStringTable.ReadString(2064850);
                            lcStr = lcStr + ResourceStringTable.ReadString(2064939);
                            lcStr = lcStr + ResourceStringTable.ReadString(2065079);
                            lcStr = lcStr + ResourceStringTable.ReadString(2065156);
                            lcStr = lcStr + ResourceStringTable.ReadString(2065241);
                            lcStr = lcStr + ResourceStringTable.ReadString(1144034);
                            // This is the last fragment of the first form. The statement then goes
                            // to the adapter without any further suffix.
                            lcStr = lcStr + ResourceStringTable.ReadString(2065322);
                        }
                        else
                        {
                            // The second form shares its opening fragments 1950516 to 1951092 with
                            // the first form and then diverges. It takes no markup or average
                            // values.
                            lcStr = lcStr + ResourceStringTable.ReadString(2065379);
                            lcStr = lcStr + ResourceStringTable.ReadString(1950516);
                            lcStr = lcStr + ResourceStringTable.ReadString(1950611);
                            lcStr = lcStr + ResourceStringTable.ReadString(1950710);
                            lcStr = lcStr + ResourceStringTable.ReadString(1950805);
                            lcStr = lcStr + ResourceStringTable.ReadString(1950995);
                            lcStr = lcStr + ResourceStringTable.ReadString(1951092);
                            lcStr = lcStr + ResourceStringTable.ReadString(2065420);
                            lcStr = lcStr + ResourceStringTable.ReadString(2065531);
                            lcStr = lcStr + ResourceStringTable.ReadString(2065650);
                            lcStr = lcStr + ResourceStringTable.ReadString(2065806);
                            lcStr = lcStr + ResourceStringTable.ReadString(2065960);
                            lcStr = lcStr + ResourceStringTable.ReadString(1952426);
                            lcStr = lcStr + ResourceStringTable.ReadString(2066110);
                            lcStr = lcStr + ResourceStringTable.ReadString(2066304);
                            lcStr = lcStr + ResourceStringTable.ReadString(2066425);
                            lcStr = lcStr + ResourceStringTable.ReadString(2066583);
                            lcStr = lcStr + ResourceStringTable.ReadString(2066739);
                            lcStr = lcStr + ResourceStringTable.ReadString(2038727);
                            lcStr = lcStr + ResourceStringTable.ReadString(2066891);
                            lcStr = lcStr + ResourceStringTable.ReadString(2067087);
                            // The firm number and the transaction date are spliced in as in the
                            // first form, each with an opening fragment that belongs to this form.
                            lcStr = lcStr + ResourceStringTable.ReadString(2067188) + Escapeliteral(loVelmera.gcFirmnumber) + ResourceStringTable.ReadString(386);
                            lcStr = lcStr + ResourceStringTable.ReadString(2067277);
                            lcStr = lcStr + ResourceStringTable.ReadString(2067400);
                            lcStr = lcStr + ResourceStringTable.ReadString(2067515);
                            lcStr = lcStr + ResourceStringTable.ReadString(2067628);
                            lcStr = lcStr + ResourceStringTable.ReadString(2067735) + tdTransactiondate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                            lcStr = lcStr + ResourceStringTable.ReadString(2067826);
                            lcStr = lcStr + ResourceStringTable.ReadString(731798);
                            lcStr = lcStr + ResourceStringTable.ReadString(2039881);
                            lcStr = lcStr + ResourceStringTable.ReadString(2039948);
                            lcStr = lcStr + ResourceStringTable.ReadString(2040011);
                            lcStr = lcStr + ResourceStringTable.ReadString(2040074);
                            lcStr = lcStr + ResourceStringTable.ReadString(2040139);
                            lcStr = lcStr + ResourceStringTable.ReadString(2040202);
                            lcStr = lcStr + ResourceStringTable.ReadString(2067988);
                            lcStr = lcStr + ResourceStringTable.ReadString(2068033);
                            lcStr = lcStr + ResourceStringTable.ReadString(2068126);
                            lcStr = lcStr + ResourceStringTable.ReadString(2068223);
                            lcStr = lcStr + ResourceStringTable.ReadString(2068316);
                            lcStr = lcStr + ResourceStringTable.ReadString(2068413);
                            lcStr = lcStr + ResourceStringTable.ReadString(2068508);
                            lcStr = lcStr + ResourceStringTable.ReadString(2068609);
                            lcStr = lcStr + ResourceStringTable.ReadString(2068807) + Escapeliteral(loVelmera.gcFirmnumber) + ResourceStringTable.ReadString(386);
                            lcStr = lcStr + ResourceStringTable.ReadString(2068894);
                            lcStr = lcStr + ResourceStringTable.ReadString(2069015);
                            lcStr = lcStr + ResourceStringTable.ReadString(2069128);
                            lcStr = lcStr + ResourceStringTable.ReadString(2069239);
                            // In this form the reversal date comes before the branch conditions,
                            // which is the reverse of the order in the first form.
                            lcStr = lcStr + ResourceStringTable.ReadString(2069344) + tdReversaldate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                            lcStr = lcStr + ResourceStringTable.ReadString(2069443);
                            lcStr = lcStr + ResourceStringTable.ReadString(2069530);
                            lcStr = lcStr + ResourceStringTable.ReadString(2069655);
                            // The branch and sub-branch conditions appear only once in this form,
                            // compared with twice in the first.
                            lcStr = lcStr + ResourceStringTable.ReadString(2069764) + lcBrwhere + lcSbwhere;
                            lcStr = lcStr + ResourceStringTable.ReadString(2069863);
                            lcStr = lcStr + ResourceStringTable.ReadString(2070013);
                            lcStr = lcStr + ResourceStringTable.ReadString(2070171);
                            lcStr = lcStr + ResourceStringTable.ReadString(2070266);
                            // This single combined test has the same effect as the nested tests of
                            // the first form: both terminal numbers must be present for either
                            // condition to be added.
                            if (!String.IsNullOrEmpty(tcBseTerminalnumber) && !String.IsNullOrEmpty(tcNseTerminalnumber))
                            {
                                lcStr = lcStr + ResourceStringTable.ReadString(2045969) + Escapeliteral(tcBseTerminalnumber) + ResourceStringTable.ReadString(2046018);
                                lcStr = lcStr + ResourceStringTable.ReadString(2046085) + Escapeliteral(tcNseTerminalnumber) + ResourceStringTable.ReadString(2046134);
                            }
                            // This follows the same rule as the first form, but uses this form's
                            // own time fragments 2070408 and 2070507.
                            if (tnReversalTime == 1)
                            {
                                lcStr = lcStr + ResourceStringTable.ReadString(2070408) + Escapeliteral(tcStartTime) + ResourceStringTable.ReadString(386);
                                lcStr = lcStr + ResourceStringTable.ReadString(2070507) + Escapeliteral(tcEndTime) + ResourceStringTable.ReadString(386);
                            }
                            // This test is always true at this point, because an empty tcBuyincode
                            // already caused an earlier return. The code is still added with this
                            // form's fragment 2070606.
                            if (!String.IsNullOrEmpty(tcBuyincode))
                            {
                                lcStr = lcStr + ResourceStringTable.ReadString(2070606) + Escapeliteral(tcBuyincode) + ResourceStringTable.ReadString(386);
                            }
                            lcStr = lcStr + ResourceStringTable.ReadString(2070677);
                            lcStr = lcStr + ResourceStringTable.ReadString(2070746);
                            lcStr = lcStr + ResourceStringTable.ReadString(2070811);
                            lcStr = lcStr + ResourceStringTable.ReadString(2070876);
                            lcStr = lcStr + ResourceStringTable.ReadString(2070945);
                            lcStr = lcStr + ResourceStringTable.ReadString(2071016);
                            lcStr = lcStr + ResourceStringTable.ReadString(2071103);
                            lcStr = lcStr + ResourceStringTable.ReadString(46831);
                            lcStr = lcStr + ResourceStringTable.ReadString(2071206);
                            lcStr = lcStr + ResourceStringTable.ReadString(2071301);
                            lcStr = lcStr + ResourceStringTable.ReadString(46987);
                            lcStr = lcStr + ResourceStringTable.ReadString(1792158);
                            lcStr = lcStr + ResourceStringTable.ReadString(1792225);
                            lcStr = lcStr + ResourceStringTable.ReadString(1792300);
                            lcStr = lcStr + ResourceStringTable.ReadString(1792379);
                            lcStr = lcStr + ResourceStringTable.ReadString(1129991);
                            lcStr = lcStr + ResourceStringTable.ReadString(1129890);
                            lcStr = lcStr + ResourceStringTable.ReadString(1792462);
                            lcStr = lcStr + ResourceStringTable.ReadString(2071366);
                            lcStr = lcStr + ResourceStringTable.ReadString(2071451);
                            lcStr = lcStr + ResourceStringTable.ReadString(46908);
                            lcStr = lcStr + ResourceStringTable.ReadString(2071542);
                            lcStr = lcStr + ResourceStringTable.ReadString(24933);
                            lcStr = lcStr + ResourceStringTable.ReadString(2071641);
                            lcStr = lcStr + ResourceStringTable.ReadString(2071805);
                            lcStr = lcStr + ResourceStringTable.ReadString(25179);
                            lcStr = lcStr + ResourceStringTable.ReadString(25758);
                            lcStr = lcStr + ResourceStringTable.ReadString(2071886);
                            lcStr = lcStr + ResourceStringTable.ReadString(2072120);
                            lcStr = lcStr + ResourceStringTable.ReadString(634286);
                            lcStr = lcStr + ResourceStringTable.ReadString(462802);
                            lcStr = lcStr + ResourceStringTable.ReadString(1879881);
                            lcStr = lcStr + ResourceStringTable.ReadString(2072344);
                            lcStr = lcStr + ResourceStringTable.ReadString(2072395);
                            lcStr = lcStr + ResourceStringTable.ReadString(24933);
                            lcStr = lcStr + ResourceStringTable.ReadString(2072498);
                            lcStr = lcStr + ResourceStringTable.ReadString(2072664);
                            lcStr = lcStr + ResourceStringTable.ReadString(2072747);
                            lcStr = lcStr + ResourceStringTable.ReadString(25758);
                            lcStr = lcStr + ResourceStringTable.ReadString(2072778);
                            lcStr = lcStr + ResourceStringTable.ReadString(2073016);
                            lcStr = lcStr + ResourceStringTable.ReadString(634286);
                            lcStr = lcStr + ResourceStringTable.ReadString(462802);
                            lcStr = lcStr + ResourceStringTable.ReadString(1879881);
                            lcStr = lcStr + ResourceStringTable.ReadString(2073244);
                            lcStr = lcStr + ResourceStringTable.ReadString(24933);
                            lcStr = lcStr + ResourceStringTable.ReadString(2073297);
                            lcStr = lcStr + ResourceStringTable.ReadString(2073398);
                            lcStr = lcStr + ResourceStringTable.ReadString(25179);
                            lcStr = lcStr + ResourceStringTable.ReadString(25210);
                            lcStr = lcStr + ResourceStringTable.ReadString(2073491);
                            lcStr = lcStr + ResourceStringTable.ReadString(2073540);
                            lcStr = lcStr + ResourceStringTable.ReadString(2073603);
                            lcStr = lcStr + ResourceStringTable.ReadString(2073690);
                            lcStr = lcStr + ResourceStringTable.ReadString(2073945);
                            lcStr = lcStr + ResourceStringTable.ReadString(120636);
                            // Near the end of this form the firm number is spliced three times,
                            // and each time the common fragment 386 closes it.
                            lcStr = lcStr + ResourceStringTable.ReadString(2074070) + Escapeliteral(loVelmera.gcFirmnumber) + ResourceStringTable.ReadString(386);
                            lcStr = lcStr + ResourceStringTable.ReadString(2074145);
                            lcStr = lcStr + ResourceStringTable.ReadString(2074250);
                            lcStr = lcStr + ResourceStringTable.ReadString(87393);
                            lcStr = lcStr + ResourceStringTable.ReadString(2074373) + Escapeliteral(loVelmera.gcFirmnumber) + ResourceStringTable.ReadString(386);
                            lcStr = lcStr + ResourceStringTable.ReadString(2074446);
                            // Only the aliased branch condition reaches this part. Unlike the
                            // similar splice in the first form, it is not rewritten by Replace.
                            lcStr = lcStr + ResourceStringTable.ReadString(39287) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298) + lcBrwherealias;
                            lcStr = lcStr + ResourceStringTable.ReadString(91727);
                            lcStr = lcStr + ResourceStringTable.ReadString(2074561) + Escapeliteral(loVelmera.gcFirmnumber) + ResourceStringTable.ReadString(386);
                            lcStr = lcStr + ResourceStringTable.ReadString(2074636);
                            lcStr = lcStr + ResourceStringTable.ReadString(2074751);
                            lcStr = lcStr + ResourceStringTable.ReadString(2074772);
                            lcStr = lcStr + ResourceStringTable.ReadString(558153);
                            lcStr = lcStr + ResourceStringTable.ReadString(2074833);
                            lcStr = lcStr + ResourceStringTable.ReadString(97164);
                            lcStr = lcStr + ResourceStringTable.ReadString(97215);
                        }
                        // The adapter is stored on loVelmera.moDataadapter and replaces whatever
                        // adapter that field held before. The object therefore keeps a reference
                        // to this query's adapter after the method returns. The adapter runs on
                        // the already open gcConn.
                        loVelmera.moDataadapter = new OracleDataAdapter(lcStr, loVelmera.gcConn);
                        // The connection was open before Fill, and Fill leaves it open, which is
                        // why every exit below closes it explicitly. A database error thrown here
                        // goes to the catch, which logs the complete statement.
                        loVelmera.moDataadapter.Fill(loDatatable);
                        // An empty result is reported with a message and null, the same return
                        // value as a failure. Callers must read gcErrormessage to know which of
                        // the two occurred.
                        if (loDatatable.Rows.Count == 0)
                        {
                            loVelmera.gcErrormessage = "No data found";
                            if (loVelmera.gcConn.State == ConnectionState.Open)
                            {
                                loVelmera.gcConn.Close();
                            }
                            return null;
                        }
                        // The success path closes the connection before copying the rows. The copy
                        // works only on the table already filled in memory and needs no database
                        // access.
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        // DefaultView.ToTable copies the rows that the default view shows into a
                        // new DataTable. No sort or filter is set on the view here, so the copy
                        // holds every fetched row in the order it was fetched.
                        return loDatatable.DefaultView.ToTable();
            }
            catch (Exception tempError)
            {
                // The catch builds a message from the exception and from any text found after the
                // RM_EXCEPTION_STR marker in the stack trace. It logs that message with the SQL
                // built so far, closes the connection and returns null, so no exception reaches
                // the caller.
                string lcRM_EXCEPTION_STR = string.Empty;
                // The marker text is extracted only when the marker appears past the first
                // character of the stack trace. Regex.Match returns the first occurrence, and its
                // Index must be above zero.
                if (Regex.IsMatch(tempError.StackTrace, @"RM_EXCEPTION_STR"))
                {
                    if (Regex.Match(tempError.StackTrace, @"RM_EXCEPTION_STR").Index > 0)
                    {
                        // The slice starts six characters after the beginning of the first
                        // occurrence of RM_EXCEPTION_STR: found by IndexOf, and it runs to the end
                        // of the stack trace.
                        lcRM_EXCEPTION_STR = tempError.StackTrace.Substring(tempError.StackTrace.IndexOf("RM_EXCEPTION_STR:", 0) + 6);
                    }
                }
                // The message joins the exception text, a newline, the current method's name
                // obtained through reflection, and the extracted marker text. It overwrites any
                // earlier gcErrormessage.
                loVelmera.gcErrormessage ="Error:" + tempError.Message + Environment.NewLine + "LINE_NO:" + MethodBase.GetCurrentMethod().Name + "CLASS:=>" + lcRM_EXCEPTION_STR;
                // WriteToErrorLog receives the method name, the stack trace, the composed message,
                // an empty string, a fixed text and lcStr. lcStr holds partial SQL if the failure
                // came during building, or the whole statement if it came from Fill.
                loVelmera.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, tempError.StackTrace, loVelmera.gcErrormessage, "", "3.5.8.6", lcStr);
                // The connection is closed here if it is still open, so an open connection is
                // closed before a null return on this path too, as on the other paths.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }

        /// <summary>
        /// Doubles every single quote so that the value stays inside one quoted SQL literal. For
        /// example, a'b becomes a''b, and a value without quotes is returned unchanged. Every
        /// quoted value spliced into the query in this method passes through here.
        /// </summary>
        private static string Escapeliteral(string tcValue)
        {
            // A null input returns null. String concatenation in the query builder turns that null
            // into nothing, so the literal placed between the fragments ends up empty.
            if (tcValue == null)
            {
                return null;
            }
            return tcValue.Replace("'", "''");
        }
        #endregion
    }
}
