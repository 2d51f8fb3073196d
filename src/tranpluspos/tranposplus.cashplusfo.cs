/*
 * Builds and runs two reports over the cashtrades and fotrades tables on the session's shared
 * connection: net open positions and a list of trades. Each public method checks the connection
 * and the process first. It then joins a cash select and an F&O select with union all, narrows
 * both with Tradefilter and with SQL fragments the caller passes in, and wraps the result in an
 * outer select that groups or orders it. The rows are filled into a DataTable through
 * loVelmera.moDataadapter, and gcErrormessage gets a text followed by the row count. On any
 * exception the message and the SQL go to the error log, the connection is closed and null is
 * returned, so later calls on that session stop at the open check until it is opened again.
 */
using System;
using System.Data;
using Oracle.DataAccess.Client;
using Brokerage;

namespace tranpluspos
{
    public partial class tranposplus
    {
        // Cash (cashtrades, alias ct) and futures and options (fotrades, alias ft) trades of the firm.
        // The settlement filters come from the callers, built from the open settlements:
        // " and ((ct.exchange = 'NSE' and ct.booktype = '1' and ct.settlementno = 101) or(...))".
        private static string Tradefilter(string tcAlias, string tcClientfilter, string tcScripfilter, string tcTransactiontype)
        {
            string lcFilter = string.Empty;
            // A null, empty or blank filter adds nothing, so every client is kept; the scrip and
            // transaction type filters below work the same way.
            if (!string.IsNullOrWhiteSpace(tcClientfilter))
            {
                // Quotes are doubled before the comma split, so "A1,B'2" becomes in ('A1','B''2').
                // Items are not trimmed, so "A1, B2" matches ' B2' and not 'B2'.
                lcFilter += " and " + tcAlias + ".clientcode in ('" + string.Join("','", tcClientfilter.Replace("'", "''").Split(',')) + "')";
            }
            if (!string.IsNullOrWhiteSpace(tcScripfilter))
            {
                lcFilter += " and " + tcAlias + ".scripcode in ('" + string.Join("','", tcScripfilter.Replace("'", "''").Split(',')) + "')";
            }
            if (!string.IsNullOrWhiteSpace(tcTransactiontype))
            {
                // Unlike the lists, the transaction type is trimmed and taken as one value, e.g. "
                // B" gives buysell = 'B'.
                lcFilter += " and " + tcAlias + ".buysell = '" + tcTransactiontype.Trim().Replace("'", "''") + "'";
            }
            return lcFilter;
        }

        // Net outstanding position of the clients in the open cash and F&O settlements: tnAngleselection 13
        // gives one row a client and segment (positions and their net value), any other one row a position.
        public DataTable cashplusfonetoutstandingposition(int tnAngleselection, string tcClientfilter, string tcScripfilter, string tcCashhavingfilter, string tcFohavingfilter,
            string tcCashTransactiontype, string tcFoTransactiontype, string tcFosettlementfilter, string tcCashsettlementfilter, Velmera.branomex loVelmera, string tcNotionalfilter, bool tlIncludebf)
        {
            string lcSqlstatement = string.Empty;
            try
            {
                // With no open connection this returns message 1 and null, and nothing is closed.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
                    return null;
                }
                // A 32-bit process on a 64-bit system gets message 205, and in this case the open
                // connection is closed as well.
                if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }

                string lcFirm = loVelmera.gcFirmnumber.Replace("'", "''");
                // Each branch sums one position, with buys counted as plus and sells as minus. For
                // example, B 100 at 10 and S 40 at 12 give buyqty 100, sellqty 40, netqty 60 and
                // netvalue 1000 - 480 = 520. The having clause drops positions whose netqty is 0.
                // The caller's having filter follows "<> 0 ", and the settlement and notional
                // filters are pasted in raw too, so each must start with "and". Cash rows carry a
                // null expiry, strike 0 and a blank option type so that their columns line up with
                // the F&O rows.
                lcSqlstatement = "select 'CASH' segment, ct.exchange, ct.booktype, ct.settlementno, ct.clientcode, ct.scripcode, cast(null as date) expirydate, 0 strikeprice, ' ' optiontype,"
                    + " sum(case when ct.buysell = 'B' then ct.quantity else 0 end) buyqty, sum(case when ct.buysell = 'S' then ct.quantity else 0 end) sellqty,"
                    + " sum(case when ct.buysell = 'B' then ct.quantity else -ct.quantity end) netqty, sum(case when ct.buysell = 'B' then ct.quantity * ct.marketrate else -ct.quantity * ct.marketrate end) netvalue"
                    + " from cashtrades ct where ct.firmnumber = '" + lcFirm + "'" + Tradefilter("ct", tcClientfilter, tcScripfilter, tcCashTransactiontype) + tcCashsettlementfilter
                    + " group by ct.exchange, ct.booktype, ct.settlementno, ct.clientcode, ct.scripcode"
                    + " having sum(case when ct.buysell = 'B' then ct.quantity else -ct.quantity end) <> 0 " + tcCashhavingfilter
                    + " union all select 'FO' segment, ft.exchange, ft.booktype, ft.settlementno, ft.clientcode, ft.scripcode, ft.expirydate, ft.strikeprice, ft.optiontype,"
                    + " sum(case when ft.buysell = 'B' then ft.quantity else 0 end) buyqty, sum(case when ft.buysell = 'S' then ft.quantity else 0 end) sellqty,"
                    + " sum(case when ft.buysell = 'B' then ft.quantity else -ft.quantity end) netqty, sum(case when ft.buysell = 'B' then ft.quantity * ft.marketrate else -ft.quantity * ft.marketrate end) netvalue"
                    + " from fotrades ft where ft.firmnumber = '" + lcFirm + "'" + Tradefilter("ft", tcClientfilter, tcScripfilter, tcFoTransactiontype) + tcFosettlementfilter
                    + (tlIncludebf ? "" : " and ft.bfflag = 0") + tcNotionalfilter
                    + " group by ft.exchange, ft.booktype, ft.settlementno, ft.clientcode, ft.scripcode, ft.expirydate, ft.strikeprice, ft.optiontype"
                    + " having sum(case when ft.buysell = 'B' then ft.quantity else -ft.quantity end) <> 0 " + tcFohavingfilter;
                if (tnAngleselection == 13)
                {
                    // Angle 13 collapses the open positions to one row a client and segment:
                    // positions counts them and netvalue adds their values. For example, two open
                    // cash scrips of C1 worth 520 and -100 give C1, CASH, 2, 420.
                    lcSqlstatement = "select clientcode, segment, count(*) positions, sum(netvalue) netvalue from (" + lcSqlstatement + ") op group by clientcode, segment order by clientcode, segment";
                }
                else
                {
                    // Any other value of tnAngleselection gives the position rows themselves, with
                    // CASH before FO for each client.
                    lcSqlstatement = "select * from (" + lcSqlstatement + ") op order by clientcode, segment, exchange, scripcode, expirydate";
                }

                DataTable loDatatable = new DataTable();
                // The adapter is kept on loVelmera and replaces the one from the previous report.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstatement, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);
                // On success gcErrormessage holds text 16686 followed by the row count, e.g. 0
                // when no position is open.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16686) + loDatatable.Rows.Count.ToString();
                return loDatatable;
            }
            catch (Exception loException)
            {
                // lcSqlstatement is still empty when the failure comes before the statement is
                // built, and the log then carries no SQL.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + loException.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name;
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, loException.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid, lcSqlstatement);
                if (loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();
                return null;
            }
        }

        // The cash and F&O trades of the clients in the open settlements, one row a trade, by segment and date
        // (the trade confirmation). tnIgnorefirmnumber 1 takes the firms of tcFirmfilter; tcExchangecode keeps one exchange.
        public DataTable cashplusfotransaction(int tnAngleselection, string tcClientfilter, string tcScripfilter, string tcCashTransactiontype, string tcFoTransactiontype, string tcCashtradefilter, string tcFotradefilter,
            string tcFosettlementfilter, string tcCashsettlementfilter, Velmera.branomex loVelmera, int tnIgnorefirmnumber, string tcFirmfilter, int tnEntireexchange, string tcExchangecode, string tcStartscripcode, string tcEndscripcode, string tcOrderby)
        {
            string lcSqlstatement = string.Empty;
            try
            {
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
                    return null;
                }
                if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }

                // tnIgnorefirmnumber 0 keeps the session's firm. Any other value splits
                // tcFirmfilter at commas, e.g. "01,02" gives in ('01','02'); a null tcFirmfilter
                // then throws into the catch below.
                string lcFirmcondition = tnIgnorefirmnumber == 0 ? " = '" + loVelmera.gcFirmnumber.Replace("'", "''") + "'" : " in ('" + string.Join("','", tcFirmfilter.Replace("'", "''").Split(',')) + "')";
                string lcCommon = string.Empty;
                // lcCommon is a template with {0} in place of the alias, filled below with ct and
                // then ft; tnEntireexchange 0 limits both segments to tcExchangecode.
                if (tnEntireexchange == 0)
                    lcCommon += " and {0}.exchange = '" + tcExchangecode.Replace("'", "''") + "'";
                // The scrip range is inclusive and compared as text; an end left blank stays open.
                if (!string.IsNullOrWhiteSpace(tcStartscripcode))
                    lcCommon += " and {0}.scripcode >= '" + tcStartscripcode.Replace("'", "''") + "'";
                if (!string.IsNullOrWhiteSpace(tcEndscripcode))
                    lcCommon += " and {0}.scripcode <= '" + tcEndscripcode.Replace("'", "''") + "'";

                // tradevalue is quantity times rate without a sign, e.g. 100 at 10.5 gives 1050
                // for a buy or a sell. The caller's trade filter goes in ahead of its settlement
                // filter, both raw, so each must start with "and".
                lcSqlstatement = "select 'CASH' segment, ct.exchange, ct.booktype, ct.settlementno, ct.transactiondate, ct.clientcode, ct.scripcode, cast(null as date) expirydate, 0 strikeprice, ' ' optiontype,"
                    + " ct.buysell, ct.quantity, ct.marketrate, ct.brokerage, ct.quantity * ct.marketrate tradevalue"
                    + " from cashtrades ct where ct.firmnumber" + lcFirmcondition + Tradefilter("ct", tcClientfilter, tcScripfilter, tcCashTransactiontype) + string.Format(lcCommon, "ct") + tcCashtradefilter + tcCashsettlementfilter
                    + " union all select 'FO' segment, ft.exchange, ft.booktype, ft.settlementno, ft.transactiondate, ft.clientcode, ft.scripcode, ft.expirydate, ft.strikeprice, ft.optiontype,"
                    + " ft.buysell, ft.quantity, ft.marketrate, ft.brokerage, ft.quantity * ft.marketrate tradevalue"
                    + " from fotrades ft where ft.firmnumber" + lcFirmcondition + Tradefilter("ft", tcClientfilter, tcScripfilter, tcFoTransactiontype) + string.Format(lcCommon, "ft") + tcFotradefilter + tcFosettlementfilter;
                // A non-blank tcOrderby replaces the whole default order and goes in as written,
                // so it may name only columns of the union.
                lcSqlstatement = "select * from (" + lcSqlstatement + ") tr order by " + (string.IsNullOrWhiteSpace(tcOrderby) ? "clientcode, segment, transactiondate, scripcode" : tcOrderby);

                DataTable loDatatable = new DataTable();
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstatement, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16686) + loDatatable.Rows.Count.ToString();
                return loDatatable;
            }
            catch (Exception loException)
            {
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + loException.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name;
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, loException.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid, lcSqlstatement);
                if (loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();
                return null;
            }
        }
    }
}
