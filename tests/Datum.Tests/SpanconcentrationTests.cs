using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    public class SpanconcentrationTests
    {
        private readonly spanmargin.exchangemargin goMargin = new spanmargin.exchangemargin();
        private static readonly DateTime gdStart = new DateTime(2024, 6, 1), gdEnd = new DateTime(2024, 6, 30);

        // Three clients of two branches, their margin file rows of June (and one of July, outside the period) and trades.
        private static void WriteRows()
        {
            // NSE margin per client and day is span plus exposure. C1 has 800 and 400, C2 has 200
            // and 600, and C3 has 100. The 9000 row of July lies outside the period.
            Db.Exec(@"delete from fospanmargin; delete from clientmaster; delete from branchmaster; delete from fotrades; delete from csrmtrade;
insert into clientmaster (firmnumber, financialyear, clientcode, clientname, branchid, branchho) values ('0001', 2024, 'C1', 'Client One', 'B1', 5), ('0001', 2024, 'C2', 'Client Two', 'B1', 5), ('0001', 2024, 'C3', 'Client Three', 'B2', 7);
insert into branchmaster (firmnumber, branchcode, branchname) values ('0001', 'B1', 'Main branch'), ('0001', 'B2', 'Other branch');
insert into fospanmargin (firmnumber, exchange, segment, margindate, clientcode, spanmargin, exposuremargin) values ('0001', 'NSE', 'FO', date '2024-06-03', 'C1', 600, 200), ('0001', 'NSE', 'FO', date '2024-06-03', 'C2', 150, 50), ('0001', 'NSE', 'FO', date '2024-06-04', 'C1', 300, 100), ('0001', 'NSE', 'FO', date '2024-06-04', 'C2', 450, 150), ('0001', 'NSE', 'FO', date '2024-06-03', 'C3', 100, 0), ('0001', 'MCX', 'COM', date '2024-06-03', 'C1', 50, 50), ('0001', 'NSE', 'FO', date '2024-07-01', 'C3', 9000, 0);
insert into fotrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, buysell, quantity, marketrate, strikeprice, optiontype) values ('0001', 'NSE', 'N', 1, date '2024-06-03', 'C1', 'B', 10, 100, 0, 'FF'), ('0001', 'NSE', 'N', 1, date '2024-06-04', 'C2', 'S', 5, 40, 0, 'FF');
insert into csrmtrade (firmnumber, exchange, booktype, settlementno, tradedate, clientcode, saudatype, turnover, cancelled) values ('0001', 'NSE', 'N', 1, date '2024-06-04', 'C1', 'B', 500, 'N');");
        }

        private static decimal Value(DataRow toRow, string tcColumn)
        {
            // Rounding to 2 places lets 800/1500 % compare as 53.33.
            return Math.Round(Convert.ToDecimal(toRow[tcColumn]), 2);
        }

        [Fact]
        public void Spanconcentration_gives_each_clients_peak_margin_and_share_per_exchange()
        {
            WriteRows();
            Velmera.branomex loVelmera = Db.Login();
            DataTable loRows = goMargin.Spanconcentration(gdStart, gdEnd, 1, "", "", loVelmera);
            Assert.True(loRows != null, loVelmera.gcErrormessage);
            // There are four rows: C1, C2 and C3 on NSE, plus C1 on MCX.
            Assert.Equal("No of count4", loVelmera.gcErrormessage);
            DataRow loTop = loRows.Rows[0];
            Assert.Equal("C1", loTop["CLIENTCODE"]);
            Assert.Equal("Main branch", loTop["BRANCHNAME"]);
            Assert.Equal(800m, Value(loTop, "PEAKMARGIN"));
            // The NSE exchange margin is the sum of client peaks, 800 + 600 + 100 = 1500. The top
            // share is 800 / 1500 = 53.33 %.
            Assert.Equal(1500m, Value(loTop, "EXCHANGEMARGIN"));
            Assert.Equal(53.33m, Value(loTop, "TOPCLIENTSHARE"));
            // C1's turnover is the F&O trade 10 × 100 = 1000 plus csrmtrade 500.
            Assert.Equal(1500m, Value(loTop, "TOTALTURNOVER"));
            Assert.Equal(800m, Value(loTop, "NSEFOMARGIN"));
            Assert.Equal("C2", loRows.Rows[1]["CLIENTCODE"]);
            Assert.Equal(600m, Value(loRows.Rows[1], "PEAKMARGIN"));
            Assert.Equal("MCX", loRows.Rows[2]["EXCHANGE"]);
            Assert.Equal(100m, Value(loRows.Rows[2], "COMMODITYMARGIN"));
            Assert.Equal("C3", loRows.Rows[3]["CLIENTCODE"]);
        }

        [Fact]
        public void Spanconcentration_other_angle_sums_the_clients_of_each_exchange()
        {
            WriteRows();
            Velmera.branomex loVelmera = Db.Login();
            DataTable loRows = goMargin.Spanconcentration(gdStart, gdEnd, 2, "", "", loVelmera);
            Assert.True(loRows != null, loVelmera.gcErrormessage);
            Assert.Equal(2, loRows.Rows.Count);
            DataRow loNse = loRows.Rows[0];
            Assert.Equal("ALL", loNse["CLIENTCODE"]);
            Assert.Equal(3m, Value(loNse, "CLIENTS"));
            // 850 is the span of 3 June, 600 + 150 + 100. 4 June sums to 750.
            Assert.Equal(850m, Value(loNse, "SPANMARGIN"));
            Assert.Equal("C1", loNse["TOPCLIENT"]);
            // MCX has one client, so its row shows C1 and not ALL.
            Assert.Equal("C1", loRows.Rows[1]["CLIENTCODE"]);
        }

        [Fact]
        public void Spanconcentration_keeps_to_the_branch_and_needs_an_open_connection()
        {
            WriteRows();
            Velmera.branomex loVelmera = Db.Login();
            loVelmera.gcBranchid = "250";
            loVelmera.gnSubho = 0;
            // Branch code 5 is the branchho of C1 and C2. That gives 800 + 600 = 1400, and C3
            // (branchho 7) is left out.
            loVelmera.gcBranchcode = "5";
            DataTable loRows = goMargin.Spanconcentration(gdStart, gdEnd, 1, "", "", loVelmera);
            Assert.True(loRows != null, loVelmera.gcErrormessage);
            Assert.Equal(3, loRows.Rows.Count);
            Assert.Equal(1400m, Value(loRows.Rows[0], "EXCHANGEMARGIN"));
            Assert.Empty(loRows.Select("CLIENTCODE = 'C3'"));

            // a login over sub-branches: only the clients of branch B2
            loVelmera.gnSubho = 1;
            loVelmera.gaSubbranchho = new[] { "B2", "" };
            loRows = goMargin.Spanconcentration(gdStart, gdEnd, 1, "", "", loVelmera);
            Assert.True(loRows != null, loVelmera.gcErrormessage);
            Assert.Equal("C3", Assert.Single(loRows.Rows.Cast<DataRow>())["CLIENTCODE"]);
            Assert.Equal("Other branch", loRows.Rows[0]["BRANCHNAME"]);

            loVelmera.gcConn.Close();
            Assert.Null(goMargin.Spanconcentration(gdStart, gdEnd, 1, "", "", loVelmera));
            // This job's connection message differs from the one the other jobs return.
            Assert.Equal("Error in Connection...", loVelmera.gcErrormessage);
        }
    }
}
