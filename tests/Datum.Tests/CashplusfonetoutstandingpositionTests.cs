using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // Velrevel.Brisalioexternal.cashplusfonetoutstandingposition (src/Velrevel/Brisalioexternal.cashplusfonetoutstandingposition.cs): the open settlements of the
    // day (AldeRia.getSettlementmaster angle 509) give the cash and F&O settlement filters; one statement of the cash
    // positions (cashtrades) and the F&O positions (fotrades) follows, then the firm's mail format (companydetails)
    // and a mail line a position.
    public class CashplusfonetoutstandingpositionTests
    {
        // Open cash (NSE/1 101, BSE/1 101) and F&O (NSE/F 201) settlements; cash trades of C1 (NSE) and C2 (BSE),
        // F&O trades of C1 and C2 (clients with a mail address); the firm's mail format 5 ("|" between the parts of a mail line).
        const string Rows =
            "delete from settlementmaster; delete from cashtrades; delete from fotrades; delete from companydetails where firmnumber = '0001'; delete from dt_i_usermaster;\n" +
            "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, branchid, familycode, email) values ('0001', 2024, 'C1', 'Client one', '01', 'F1', 'c1@x.in'), ('0001', 2024, 'C2', 'Client two', '01', 'F2', 'c2@x.in');\n" +
            "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, startdate, enddate, payoutdate, closeflag, status) values " +
            "('0001', 2024, 'NSE', '1', 101, 'CSH', date '2024-06-24', date '2024-06-28', date '2024-07-01', 0, 'O'), ('0001', 2024, 'BSE', '1', 101, 'CSH', date '2024-06-24', date '2024-06-28', date '2024-07-01', 0, 'O'), " +
            "('0001', 2024, 'NSE', 'F', 201, 'FO', date '2024-06-01', date '2024-06-27', date '2024-06-30', 0, 'O');\n" +
            "insert into cashtrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, buysell, quantity, marketrate) values " +
            "('0001', 'NSE', '1', 101, date '2024-06-25', 'C1', 'INFY', 'B', 100, 10), ('0001', 'BSE', '1', 101, date '2024-06-26', 'C2', 'TCS', 'S', 5, 300);\n" +
            "insert into fotrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, expirydate, buysell, quantity, marketrate, bfflag) values " +
            "('0001', 'NSE', 'F', 201, date '2024-06-20', 'C1', 'NIFTY', date '2024-06-27', 'B', 50, 200, 0), ('0001', 'NSE', 'F', 201, date '2024-06-21', 'C2', 'NIFTY', date '2024-06-27', 'S', 25, 210, 0);\n" +
            "insert into companydetails (firmnumber, financialyear, companyname, mailformat) values ('0001', '" + Db.Year + "', 'Datum Broking', 5);\n";

        // Angle 13 on all clients gives every open position, one row a client, exchange, settlement and scrip (net quantity,
        // amounts, the booktype as booktype_cd); angle 1 with a client and scrip filter and F&O transaction type "NSE" keeps
        // the NSE cash trades only (C2's BSE trade is left out). Each row gets its mail line.
        [Fact]
        public void cashplusfonetoutstandingposition_CashAndFoPositions()
        {
            Db.Exec(Rows);
            foreach (var loCase in new[] { Tuple.Create(13, "", "", "", "C1 NSE 1 101 INFY 100 1000 B,C1 NSE F 201 NIFTY 50 10000 B,C2 BSE 1 101 TCS -5 -1500 S,C2 NSE F 201 NIFTY -25 -5250 S"),
                Tuple.Create(1, "C1?~C2", "INFY?~NIFTY", "NSE", "C1 NSE 1 101 INFY 100 1000 B,C1 NSE F 201 NIFTY 50 10000 B,C2 NSE F 201 NIFTY -25 -5250 S") })
            {
                Velmera.branomex loVelmera = Db.Login();
                DataTable loData = new Velrevel.Brisalioexternal().cashplusfonetoutstandingposition(loCase.Item1, loCase.Item2, loCase.Item3, "", "", new DateTime(2024, 6, 28), 1, "", loCase.Item4,
                    loVelmera, "", true, new AldeRia.branomex(), 1, "", 1, "", 1, "", "", 0, "", "");
                Assert.NotNull(loData);
                Assert.Equal(loCase.Item5, string.Join(",", loData.Rows.Cast<DataRow>().Select(r => Db.Row(r, "clientcode", "exchange", "booktype_cd", "settlementno", "scripcode", "netqty", "netamount", "position").Replace("|", " "))));
                Assert.StartsWith("Client : C1 |Exchange : NSE Type :  Settlement : 101|Scrip :  |Net Qty : 100", Convert.ToString(loData.Rows[0]["mailtemplate"]));
                Assert.Equal(new[] { "Datum Broking" }, Db.Column(loData, "companyname").Distinct());
                Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            }
        }

        // The cash having filter (long positions) is the cash part's and the F&O having filter (short positions) the F&O part's.
        [Fact]
        public void cashplusfonetoutstandingposition_HavingFilterOfEachPart()
        {
            Db.Exec(Rows);
            DataTable loData = new Velrevel.Brisalioexternal().cashplusfonetoutstandingposition(13, "", "", " having sum(decode(a.buysell, 'B', a.quantity, -a.quantity)) > 0", " having sum(decode(a.buysell, 'B', a.quantity, -a.quantity)) < 0",
                new DateTime(2024, 6, 28), 1, "", "", Db.Login(), "", true, new AldeRia.branomex(), 1, "", 1, "", 1, "", "", 0, "", "");
            Assert.Equal("C1 NSE 1 INFY 100,C2 NSE F NIFTY -25", string.Join(",", loData.Rows.Cast<DataRow>().Select(r => Db.Row(r, "clientcode", "exchange", "booktype_cd", "scripcode", "netqty").Replace("|", " "))));
        }

        // The firm filter "0001?~0002" (ignore the login firm): firm 0002's NSE trade of C1 is listed under its own firm,
        // with its own firm's company name and mail format (companydetails of 0002, not of the login firm 0001).
        // (The mail line itself is still built with the login firm's separator: src/Velrevel/Brisalioexternal.cashplusfonetoutstandingposition.cs:1127/1132 read one
        // mail format, of loVelmera.gcFirmnumber, for all rows.)
        // ADDRESS4 is the client's fourth address line; FLAGS is 1 for an NSE and 2 for a BSE cash position (0 for F&O).
        [Fact]
        public void cashplusfonetoutstandingposition_FirmFilterAddressAndFlags()
        {
            Db.Exec(Rows + "update dt_i_usermaster set address4 = 'Lane ' || clientkeyname;\n" +
                "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, startdate, enddate, payoutdate, closeflag, status) values " +
                "('0002', 2024, 'NSE', '1', 101, 'CSH', date '2024-06-24', date '2024-06-28', date '2024-07-01', 0, 'O');\n" +
                "insert into cashtrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, buysell, quantity, marketrate) values " +
                "('0002', 'NSE', '1', 101, date '2024-06-25', 'C1', 'INFY', 'B', 7, 10);\n" +
                "delete from companydetails where firmnumber = '0002'; insert into companydetails (firmnumber, financialyear, companyname, mailformat) values ('0002', '" + Db.Year + "', 'Datum Two', 6);\n");
            DataTable loData = new Velrevel.Brisalioexternal().cashplusfonetoutstandingposition(13, "", "", "", "", new DateTime(2024, 6, 28), 1, "", "", Db.Login(), "", true,
                new AldeRia.branomex(), 1, "", 1, "", 1, "", "", 1, "0001?~0002", "");
            Assert.Equal("0001|C1|NSE|1|100|Lane C1|1|Datum Broking|5,0001|C1|NSE|F|50|Lane C1|0|Datum Broking|5,0001|C2|BSE|1|-5|Lane C2|2|Datum Broking|5,0001|C2|NSE|F|-25|Lane C2|0|Datum Broking|5,0002|C1|NSE|1|7|Lane C1|1|Datum Two|6",
                string.Join(",", loData.Rows.Cast<DataRow>().Select(r => Db.Row(r, "firmnumber", "clientcode", "exchange", "booktype_cd", "netqty", "address4", "flags", "companyname", "mailformat")).OrderBy(s => s, StringComparer.Ordinal)));
        }
    }
}
