/*
 * Builds and runs one of two large Oracle queries, parameterised by three account code lists, a
 * date range and a financial year, and returns the rows as a DataTable or null on failure.
 * getServicetaxPayable requires the caller to have opened loVelmera.gcConn already, and it stops
 * if a 32-bit process is running on a 64-bit OS. It turns each comma-separated code argument into
 * a quoted SQL list, then concatenates numbered entries read from ResourceStringTable, splicing
 * the lists, formatted dates and financial year between them; tcScripcharges chooses which
 * sequence of entries is used. Results are reported through shared state on loVelmera:
 * gcErrormessage receives either a row count or an error text, moDataadapter holds the adapter
 * that ran the query, and the connection is closed on every exit after it was found open.
 */
using System;
using Oracle.DataAccess.Client;
using System.Data;
using System.Data.OleDb;
using Brokerage;
using em = Velmera;

namespace AldeRia
{
    #region branomex
    public partial class branomex
    {
        #region TaxPayable
     /// <summary>
     /// Returns the filled table, or null when the connection is not open, when a 32-bit process
     /// runs on a 64-bit OS, or when anything in the body throws. The dates and code lists are
     /// inserted as text rather than bind parameters. tcMultiFirm, tcTrxcharge and tcSebiFees must
     /// each be a non-blank, comma-separated list, because a blank or null one throws while being
     /// trimmed and so also ends in null. The caller must reopen gcConn before each call, because
     /// every path after the first check closes it.
     /// </summary>
     public DataTable getServicetaxPayable(DateTime tdFromdate, DateTime tdTodate, string tcScripcharges,string tcTrxcharge,string tcSebiFees,string tcMultiFirm, string tcFinancialyear, Velmera.branomex loVelmera)
        {
            // Declared outside the try so the catch block can pass the SQL built so far to the
            // error log. It is still empty if the failure happens before query assembly starts,
            // for example during list trimming.
            string lcSqlcommand = string.Empty;
            try
            {
                #region"Code"
                // Each of these becomes a quoted SQL list built from one of the code arguments,
                // and it is spliced into the query text exactly as built.
                string lcServicetaxAccountCode = "";
                string lcSrachargesAccountCode = "";
                string lcSebichargesAccountCode = "";
                // The method never opens the connection itself. Any state other than Open,
                // including Broken, yields null with the error text set, and the connection is
                // left untouched.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = em.ClsErrorDescription.OConnectionfailed;
                    return null;
                }
                //.............Check for the process with x86
                if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    loVelmera.gcErrormessage = em.ClsErrorDescription.ONot64bitProcess;
                    // Unlike the first check, this one closes an open connection before returning,
                    // so a retry must reopen it.
                    if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
                    return null;
                }

                lcServicetaxAccountCode = "";
                // Only the emptiness test trims the argument, so spaces around individual codes
                // are kept in the list.
                if (tcMultiFirm.Trim() != string.Empty)
                {
                    // Doubling single quotes keeps an embedded quote from ending the SQL literal.
                    // Turning each comma into ',' puts every item between quotes, so A1,B2,
                    // becomes 'A1','B2','.
                    lcServicetaxAccountCode = lcServicetaxAccountCode + "'" + tcMultiFirm.Replace("'", "''").Replace(",", "','");
                }
                // Dropping the last two characters turns that example into 'A1','B2. Input without
                // a trailing comma, such as A1,B2, loses its last code and leaves 'A1','. A blank
                // tcMultiFirm leaves the string empty, so Substring receives length -2, throws
                // ArgumentOutOfRangeException, and the catch returns null.
                lcServicetaxAccountCode = lcServicetaxAccountCode.Trim().Substring(0, lcServicetaxAccountCode.Trim().Length - 2);

                lcSrachargesAccountCode = "";
                // The same quoting and two-character trim apply to the transaction charge codes. A
                // blank or null tcTrxcharge therefore also lands in the catch.
                if (tcTrxcharge.Trim() != string.Empty)
                {
                    lcSrachargesAccountCode = lcSrachargesAccountCode + "'" + tcTrxcharge.Replace("'", "''").Replace(",", "','");
                }
                lcSrachargesAccountCode = lcSrachargesAccountCode.Trim().Substring(0, lcSrachargesAccountCode.Trim().Length - 2);

                lcSebichargesAccountCode = "";
                // The same steps apply to tcSebiFees, with the same need for a non-blank list.
                if (tcSebiFees.Trim() != string.Empty)
                {
                    lcSebichargesAccountCode = lcSebichargesAccountCode + "'" + tcSebiFees.Replace("'", "''").Replace(",", "','");
                }
                lcSebichargesAccountCode = lcSebichargesAccountCode.Trim().Substring(0, lcSebichargesAccountCode.Trim().Length - 2);

                // Both branches fill this single table; only the query text differs between them.
                var dtServicetax = new DataTable();
                // This is an exact, case-sensitive comparison, so any other value, including null,
                // runs the second query.
                if (tcScripcharges == "SERVICETAXAGE")
                {
                    // Each branch concatenates a fixed sequence of entries in the order written.
                    // The only runtime variation inside a branch comes from the spliced lists,
                    // dates and financial year, so reordering or removing a line changes the
                    // statement itself.
                    lcSqlcommand = "";

                    // Several ids recur within this branch and in the other one, such as 46987,
                    // 1499089, 313858 and 120942. Editing one of those entries affects every place
                    // it is read.
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1498911);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1499000);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(46987);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1499089);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1499184);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1499279);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1499370);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1499536);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1499641);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(447347);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1499738);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1499819);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1499904);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1499999);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1500143);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1500345);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1500553);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1500715);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1499999);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1500845);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1500995);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1501155);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1501280);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1501432);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1501566);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1501679);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1501736);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(393431);
                    // The first splice of the list built from tcMultiFirm sits between entries
                    // 1501789 and 17334. Entry 17334 follows each splice of this list except the
                    // one closed by 1506890.
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1501789) + lcServicetaxAccountCode + ResourceStringTable.ReadString(17334);
                    // Dates are written as dd/MMM/yyyy with the invariant culture, so the month is
                    // always an English three-letter abbreviation regardless of the machine's
                    // culture. The time of day is dropped. Entry 6156 follows each date.
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1501854) + tdFromdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    // The upper bound uses the same format. Nothing here checks that tdTodate is
                    // not earlier than tdFromdate.
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1501931) + tdTodate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1502008);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(313858);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(395404);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1502071);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(120942);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1502114);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1502199);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1502288);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1502389);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1502537);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1502771);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1502894);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1503036);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1503216);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1503360);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1503512);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1503680);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1503868);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1503963);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1504123);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1504299);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1504465);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1504524);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(426978);
                    // This is the second splice of the same code list and date range, with
                    // different leading entries: 1504579, 1504648 and 1504729.
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1504579) + lcServicetaxAccountCode + ResourceStringTable.ReadString(17334);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1504648) + tdFromdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1504729) + tdTodate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1504810);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1504877);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1504932);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(120942);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1504985);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1505096);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1505209);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1218736);
                    // The transaction charge list is wrapped by entries 1505266 and 1505381,
                    // followed by 1505396. The SEBI list below uses the same three entries, so
                    // both lists enter the statement in the same form.
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1505266) + lcSrachargesAccountCode + ResourceStringTable.ReadString(1505381);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1505396);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1311543);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(74538);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1505515);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1218736);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1505266) + lcSebichargesAccountCode + ResourceStringTable.ReadString(1505381);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1505396);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1311543);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(74538);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1505584);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1505651);
                    // This is the third splice of the code list and dates, using leading entries
                    // 1505746, 1505839 and 1505946.
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1505746) + lcServicetaxAccountCode + ResourceStringTable.ReadString(17334);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1505839) + tdFromdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1505946) + tdTodate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(313858);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(787564);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(328904);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1506053);
                    // From entry 1506154 to the end, this branch reads exactly the same entries as
                    // the other branch, so a change to that tail must be made in both.
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1506154);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1506229);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(768802);
                    // Here the code list appears without a date range next to it.
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1506312) + lcServicetaxAccountCode + ResourceStringTable.ReadString(17334);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(313858);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1506379);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1506442);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1506567);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1506692);
                    // Here the list is closed by entry 1506890 instead of 17334.
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1506791) + lcServicetaxAccountCode + ResourceStringTable.ReadString(1506890);
                    // A null financial year becomes empty text. Single quotes are doubled before
                    // splicing, and entry 386 follows.
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1506903) + (tcFinancialyear ?? string.Empty).Replace("'", "''") + ResourceStringTable.ReadString(386);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(313858);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1506992);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1507124);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1507211);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(313858);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1507347);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1507400);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1461547);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1507457);

                    // The adapter is stored on loVelmera, replacing any earlier one, and runs on
                    // the shared open connection. Fill executes the statement and adds its rows to
                    // dtServicetax.
                    loVelmera.moDataadapter = new OracleDataAdapter(lcSqlcommand, loVelmera.gcConn);
                    // An Oracle error here propagates to the catch block, so any partly filled
                    // table is discarded and null is returned.
                    loVelmera.moDataadapter.Fill(dtServicetax);

                }

                else
                {
                    // The second query has the same splice points as the first but starts from
                    // different entries, 1507480 and 1507569 instead of 1498911 and 1499000, and
                    // many entries in between differ as well.
                    lcSqlcommand = "";

                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1507480);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1507569);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(46987);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1499089);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1507658);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1507751);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1507840);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1508004);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1499641);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(447347);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1499738);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1508107);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1499904);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1508190);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1508326);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1508544);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1508682);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1508820);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1508986);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1509124);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1509302);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1509458);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1509594);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1509792);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1509956);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1501679);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1501736);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(393431);
                    // The splice order matches the first branch: the code list, then dates using
                    // the same date entries 1501854 and 1501931.
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1510069) + lcServicetaxAccountCode + ResourceStringTable.ReadString(17334);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1501854) + tdFromdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1501931) + tdTodate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1502008);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(313858);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(395404);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1502071);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(120942);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1510132);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1510215);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1510302);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1510401);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1510484);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1510646);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1510832);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1510978);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1511142);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1511288);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1511490);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1511581);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1511142);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1511735);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1511929);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1512026);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1512198);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1512386);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1512554);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1512609);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1512660);
                    // The second list-and-date splice reuses the first branch's date entries
                    // 1504648 and 1504729 but has its own leading entry for the list.
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1512703) + lcServicetaxAccountCode + ResourceStringTable.ReadString(17334);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1504648) + tdFromdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1504729) + tdTodate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1504810);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(313858);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1123137);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1512770);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(120942);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1512817);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1512910);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1513007);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1218736);
                    // Both charge lists are opened here by 1513062 instead of 1505266 and followed
                    // by 1513153 instead of 1505396. They are still closed by 1505381.
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1513062) + lcSrachargesAccountCode + ResourceStringTable.ReadString(1505381);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1513153);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1311543);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(74538);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1505515);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1218736);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1513062) + lcSebichargesAccountCode + ResourceStringTable.ReadString(1505381);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1513153);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1311543);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(74538);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1505584);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1513289);
                    // The third list-and-date splice uses leading entries that appear only in this
                    // branch: 1513348, 1513423 and 1513512.
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1513348) + lcServicetaxAccountCode + ResourceStringTable.ReadString(17334);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1513423) + tdFromdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1513512) + tdTodate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(313858);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(783389);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(783275);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1513601);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1506154);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1506229);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(768802);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1506312) + lcServicetaxAccountCode + ResourceStringTable.ReadString(17334);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(313858);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1506379);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1506442);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1506567);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1506692);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1506791) + lcServicetaxAccountCode + ResourceStringTable.ReadString(1506890);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1506903) + (tcFinancialyear ?? string.Empty).Replace("'", "''") + ResourceStringTable.ReadString(386);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(313858);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1506992);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1507124);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1507211);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(313858);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1507347);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1507400);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1461547);
                    lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1507457);

                    // This works the same as in the first branch: a failure while filling reaches
                    // the catch and the method returns null.
                    loVelmera.moDataadapter = new OracleDataAdapter(lcSqlcommand, loVelmera.gcConn);
                    loVelmera.moDataadapter.Fill(dtServicetax);

                }

                // gcErrormessage is also set on success, to a row count such as Total Fetched
                // Records Count: 0 for an empty result. Only the null return value marks failure.
                loVelmera.gcErrormessage = "Total Fetched Records Count: " + dtServicetax.Rows.Count;
                // The connection is closed on success as well, so the next call needs it reopened.
                if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
                // DefaultView.ToTable returns a new DataTable copied through the default view. No
                // sort or filter is set here, so it holds the same rows and columns as
                // dtServicetax.
                return dtServicetax.DefaultView.ToTable();
                #endregion
            }
            catch (Exception exe)
            {
                // This stays empty unless the stack trace contains a line number, which .NET
                // includes only when line information is available, at a position past the trace's
                // start.
                string strStackTrace = string.Empty;
                if (System.Text.RegularExpressions.Regex.IsMatch(exe.StackTrace, "line (\\d+)"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(exe.StackTrace, "line (\\d+)").Index > 0)
                    {
                        // This keeps everything from six characters past the first colon in the
                        // trace to its end.
                        strStackTrace = exe.StackTrace.Substring(exe.StackTrace.IndexOf(":", 0) + 6);
                    }
                }
                // GetCurrentMethod().Name yields this method's own name. The message reads Error:
                // and the exception text, then a newline, then Method: getServicetaxPayable in and
                // the trace text.
                loVelmera.gcErrormessage = "Error: " + exe.Message + Environment.NewLine + "Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " in " + strStackTrace;

                // The log receives the fixed tag Datum, the full stack trace, the composed
                // message, the raw tcMultiFirm value, an empty string and the SQL assembled so
                // far. That SQL is empty if the failure came from list trimming, before assembly
                // began.
                loVelmera.WriteToErrorLog("Datum", exe.StackTrace, loVelmera.gcErrormessage, tcMultiFirm, "", lcSqlcommand);
                // The connection is closed only if it is still open, so a connection left broken
                // by the failure is not touched.
                if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
                // Null is the only failure signal returned to the caller; the details are in
                // gcErrormessage and the error log.
                return null;

            }

        }
        #endregion
    }
    #endregion
}
