/*
 * Calls InternalmarketShortage through Run on the one open settlement that Setup writes. It runs
 * once with obligations, physical and demat deliveries, an internal shortage and cash trades in
 * place, and once to reach its early stops. Only the session and tcNodelfilter change between
 * calls. Each case checks the returned rows or null, the message in gcErrormessage and, last, a
 * closed connection.
 */
using System.Data;
using Xunit;

namespace Datum.Tests
{
    // Shortage.Shortdelivery.InternalmarketShortage, settlement BSE/RL/101: each client's obligation less what
    // came in physically and in demat, with its internal shortage and cash-trade columns (t.*).
    public class InternalmarketShortageTests
    {
        /// <summary>
        /// Rewrites firm 0001's settlement master so that settlement 101 is the one open row
        /// (closeflag 0); tlAffix decides whether a shortage affix format row is written as well.
        /// </summary>
        static void Setup(bool tlAffix)
        {
            Db.Exec("delete from settlementmaster where firmnumber = '0001';\ndelete from shortageaffixformat where firmnumber = '0001';\n" +
                "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, closeflag, payindate, payoutdate) values ('0001', 2024, 'BSE', 'RL', 101, 'CM', 0, date '2024-06-26', date '2024-06-27');\n" +
                (tlAffix ? "insert into shortageaffixformat (firmnumber, affixformat) values ('0001', 'AF1');" : ""));
        }

        /// <summary>
        /// Every argument but the session and tcNodelfilter is fixed, including the
        /// settlement-number SQL fragment that matches the 101 written by Setup.
        /// </summary>
        static DataTable Run(Velmera.branomex loVelmera, string tcNodelfilter)
        {
            return new Shortage.Shortdelivery().InternalmarketShortage(5, 1, "ORACLE", "", "", 0, "BSE", "RL", 101, tcNodelfilter, " and 1 = 1", " and 1 = 1",
                loVelmera, " and sm.settlementno = 101", new AldeRia.branomex());
        }

        [Fact]
        public void InternalmarketShortage_lists_each_obligation_with_deliveries_and_trades()
        {
            Setup(true);
            // All these rows are for scrip S1 in settlement 101, so each delivery, shortage and
            // trade lands on one of the two client obligations.
            Db.Exec("delete from client2 where party_code in ('C1', 'C2');\ndelete from clientdelivery;\ndelete from physicaldelivery;\ndelete from dematdelivery;\n" +
                "delete from internalmktshortage;\ndelete from cashtrades;\ndelete from dt_i_usermaster where clientkeyname in ('C1', 'C2');\n" +
                "insert into client2 (party_code, party_name, branch_code) values ('C1', 'RAM', 'B1'), ('C2', 'SITA', 'B2');\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, email) values ('0001', 2024, 'C1', 'RAM', 'ram@example.com'), ('0001', 2024, 'C2', 'SITA', null);\n" +
                "insert into clientdelivery (firmnumber, finyear, exchange, settlement_type, recordno, clientcode, scripcode, obligationqty, deliveredqty) values " +
                "('0001', 2024, 'BSE', 'RL', 101, 'C1', 'S1', 10, 0), ('0001', 2024, 'BSE', 'RL', 101, 'C2', 'S1', 8, 0);\n" +
                "insert into physicaldelivery (firmnumber, finyear, exchange, settlement_type, recordno, clientcode, scripcode, quantity, deliverydate) values ('0001', 2024, 'BSE', 'RL', 101, 'C1', 'S1', 3, '2024-06-20');\n" +
                "insert into dematdelivery (firmnumber, finyear, exchange, settlement_type, recordno, clientcode, scripcode, isin, quantity, deliverydate, dpid) values ('0001', 2024, 'BSE', 'RL', 101, 'C2', 'S1', 'INE001', 5, '2024-06-21', 'IN300');\n" +
                "insert into internalmktshortage (firmnumber, exchange, booktypecode, settlementno, clientcode, scripcode, markettype, shortqty, deliveredqty) values ('0001', 'BSE', 'RL', 101, 'C1', 'S1', 'I', 4, 1);\n" +
                "insert into cashtrades (firmnumber, exchange, booktype, settlementno, clientcode, scripcode, buysell, tradetype, quantity, marketrate) values " +
                "('0001', 'BSE', 'RL', 101, 'C1', 'S1', 'B', 'I', 10, 50), ('0001', 'BSE', 'RL', 101, 'C2', 'S1', 'S', 'N', 8, 40);");
            Velmera.branomex loVelmera = Db.Login();
            DataTable loRows = Run(loVelmera, " and nvl(a.nodelivery, 0) = 0");
            Assert.Equal("No of Records : 2", loVelmera.gcErrormessage);
            // Sorting by party_code makes the row checks independent of the order in which the
            // query returns rows.
            loRows.DefaultView.Sort = "party_code";
            loRows = loRows.DefaultView.ToTable();
            string[] laCols = { "party_code", "shortqty", "physicalqty", "dematqty", "internalshortqty", "shortflag", "email", "affixformat", "internaladjustment", "auctionadjustment" };
            Assert.Equal("C1|7|3|0|4|S|ram@example.com|AF1|10|0", Db.Row(loRows.Rows[0], laCols));
            // C2 has an obligation of 8, less 5 delivered in demat, which leaves 3. It has no
            // internal shortage and an auction adjustment of 8 from its type N sell, and its null
            // email comes back empty.
            Assert.Equal("C2|3|0|5|0|S||AF1|0|8", Db.Row(loRows.Rows[1], laCols));
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        [Fact]
        public void InternalmarketShortageStopsOnMissingFilterAndMissingAffixFormat()
        {
            Setup(false);
            Velmera.branomex loVelmera = Db.Login();
            // An empty tcNodelfilter stops the method with null.
            Assert.Null(Run(loVelmera, ""));
            Assert.Equal("Nodelfilter Not Provided", loVelmera.gcErrormessage);
            // The second case uses a new session and passes a harmless filter. With Setup(false)
            // writing no affix format row, it expects null and No Data Found.
            loVelmera = Db.Login();
            Assert.Null(Run(loVelmera, " and 1 = 1"));
            Assert.Equal("No Data Found", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }
    }
}
