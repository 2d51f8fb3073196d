using System;
using System.Data;
using Xunit;

namespace Datum.Tests
{
    // Velrevel.Brisalioexternal.cashplusfonetoutstandingposition (src/Brisalioexternal.2.cs): the open settlements
    // of the day (AldeRia.getSettlementmaster angle 509, "No of records fetched - n") give the cash and F&O
    // settlement filters, then one statement of cash and F&O positions is built from the string table.
    public class CashplusfoTests
    {
        static readonly DateTime Jun28 = new DateTime(2024, 6, 28);

        // Open cash (NSE/1 101, BSE/1 101) and F&O (NSE/F 201) settlements; cash and F&O trades of clients C1 and C2.
        const string Rows =
            "delete from settlementmaster; delete from cashtrades; delete from fotrades;\n" +
            "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, startdate, enddate, payoutdate, closeflag, status) values " +
            "('0001', 2024, 'NSE', '1', 101, 'CSH', date '2024-06-24', date '2024-06-28', date '2024-07-01', 0, 'O'), ('0001', 2024, 'BSE', '1', 101, 'CSH', date '2024-06-24', date '2024-06-28', date '2024-07-01', 0, 'O'), " +
            "('0001', 2024, 'NSE', 'F', 201, 'FO', date '2024-06-01', date '2024-06-27', date '2024-06-30', 0, 'O');\n" +
            "insert into cashtrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, buysell, quantity, marketrate) values " +
            "('0001', 'NSE', '1', 101, date '2024-06-25', 'C1', 'INFY', 'B', 100, 10), ('0001', 'BSE', '1', 101, date '2024-06-26', 'C2', 'TCS', 'S', 5, 300);\n" +
            "insert into fotrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, expirydate, buysell, quantity, marketrate, bfflag) values " +
            "('0001', 'NSE', 'F', 201, date '2024-06-20', 'C1', 'NIFTY', date '2024-06-27', 'B', 50, 200, 0), ('0001', 'NSE', 'F', 201, date '2024-06-21', 'C2', 'NIFTY', date '2024-06-27', 'S', 25, 210, 0);\n";

        static DataTable Position(Velmera.branomex loVelmera, int tnAngleselection, string tcClientfilter, string tcScripfilter)
        {
            return new Velrevel.Brisalioexternal().cashplusfonetoutstandingposition(tnAngleselection, tcClientfilter, tcScripfilter, "", "", Jun28, 1, "", "NSE", loVelmera, "", true,
                new AldeRia.branomex(), 1, "", 1, "", 1, "", "", 0, "", "");
        }

        // Past the settlement check, the statement's own fixed texts (" as" then ", abs(0" in the cash part,
        // "(select clientcode, scripcode, sum((" then ", abs((0" in the F&O part) cannot make valid SQL: every
        // angle and filter ends in the code's error path (a syntax error), the connection closed.
        [Fact]
        public void cashplusfonetoutstandingposition_StatementErrorPath()
        {
            Db.Exec(Rows);
            foreach (var loCase in new[] { Tuple.Create(1, "C1?~C2", "INFY?~NIFTY"), Tuple.Create(2, "", "") })
            {
                Velmera.branomex loVelmera = Db.Login();
                Assert.Null(Position(loVelmera, loCase.Item1, loCase.Item2, loCase.Item3));
                Assert.StartsWith("Error : ", loVelmera.gcErrormessage);
                Assert.Contains("syntax error", loVelmera.gcErrormessage);
                Assert.Contains("Error in Function : cashplusfonetoutstandingposition", loVelmera.gcErrormessage);
                Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            }
        }
    }
}
