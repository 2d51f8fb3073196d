using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // The smaller report classes: Market.Marketprice, Stockacrosscategories.stkacross,
    // tradeconfirm.confirmation, foopenposition.FOposition, Clientholding, Clientbill.
    public class SmallReportsTests
    {
        /// <summary>
        /// June is the report period. Rates dated 1 July fall outside it.
        /// </summary>
        static readonly DateTime Jun01 = new DateTime(2024, 6, 1), Jun28 = new DateTime(2024, 6, 28), Jun30 = new DateTime(2024, 6, 30);

        // Closing rates of firm 0001 (two ISINs, one set-off row, one of another settlement type),
        // of firm 0002 (a firm of the year) and of firm 0009 (no firm of the year).
        static Velmera.branomex MarketSetup()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec("delete from tmarketrates;\ndelete from sequence where firmnumber in ('0001', '0002', '0009');\n" +
                "insert into sequence (firmid, firmnumber, financialyear) values (1, '0001', '" + Db.Year + "'), (2, '0002', '" + Db.Year + "');\n" +
                "insert into tmarketrates values ('0001', 'INE001A01011', date '2024-06-10', 100, 0, '002'), ('0001', 'INE001A01011', date '2024-06-20', 110, 0, '002'), " +
                "('0001', 'INE002A01012', date '2024-06-15', 50, 0, '002'), ('0001', 'INE002A01012', date '2024-06-18', 55, 1, '002'), ('0001', 'INE002A01012', date '2024-06-19', 56, 0, '001'), " +
                "('0001', 'INE001A01011', date '2024-07-01', 120, 0, '002'), ('0002', 'INE001A01011', date '2024-06-25', 999, 0, '002'), ('0009', 'INE003A01013', date '2024-06-12', 7, 0, '002')");
            return loVelmera;
        }

        [Fact]
        public void MarketpriceByPeriodScripAndLatest()
        {
            Velmera.branomex loVelmera = MarketSetup();
            Market.Marketprice loMarket = new Market.Marketprice();
            // Period mode returns 100 and 110 for INE001 and 50 for INE002. It leaves out the
            // set-off 55, the type 001 rate 56, the July 120 and the other firms.
            DataTable loRates = loMarket.getmarketclprice(loVelmera, Jun01, Jun30, "", 1, "", 0, 0);
            Assert.Equal("Total rows value : 3", loVelmera.gcErrormessage);
            Assert.Equal(new[] { 50m, 100m, 110m }, loRates.Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["CLOSEPRICE"])).OrderBy(x => x).ToArray());

            loVelmera = Db.Login();
            loRates = loMarket.getmarketclprice(loVelmera, Jun01, Jun30, "", 0, "INE002A01012", 0, 0);
            Assert.Equal(new[] { "INE002A01012" }, Db.Column(loRates, "ISIN_CODE"));

            loVelmera = Db.Login();
            // Latest mode gives one row per ISIN, and those rows are 120 of 1 July and 56 of type
            // 001, neither of which period mode returned.
            loRates = loMarket.getmarketclprice(loVelmera, Jun01, Jun30, "", 1, "", 1, 0);
            Assert.Equal("Total rows value : 2", loVelmera.gcErrormessage);
            Assert.Equal(120m, Convert.ToDecimal(loRates.Select("ISIN_CODE = 'INE001A01011'")[0]["CLOSEPRICE"]));
            Assert.Equal(56m, Convert.ToDecimal(loRates.Select("ISIN_CODE = 'INE002A01012'")[0]["CLOSEPRICE"]));
        }

        [Fact]
        public void MarketpriceIgnoringFirmTakesFirmsOutsideTheYearAndNeedsAConnection()
        {
            Velmera.branomex loVelmera = MarketSetup();
            Market.Marketprice loMarket = new Market.Marketprice();
            // The last argument set to 1 keeps only firm 0009, which has no sequence row for the
            // year. Firms 0001 and 0002 drop out.
            DataTable loRates = loMarket.getmarketclprice(loVelmera, Jun01, Jun30, "", 1, "", 0, 1);
            Assert.Equal(new[] { "INE003A01013" }, Db.Column(loRates, "ISIN_CODE"));

            loVelmera = Db.Login();
            loRates = loMarket.getmarketclprice(loVelmera, Jun01, Jun30, "", 1, "", 1, 1);
            Assert.Equal(7m, Convert.ToDecimal(loRates.Rows[0]["CLOSEPRICE"]));

            loVelmera.gcConn.Close();
            // The closed connection returns null before any query runs.
            Assert.Null(loMarket.getmarketclprice(loVelmera, Jun01, Jun30, "", 1, "", 0, 0));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }

        [Fact]
        public void StockLimitDetailsOfTheLoginAndDay()
        {
            Velmera.branomex loVelmera = Db.Login();
            // Only C1 and C2 match the firm, the day and the login user. C3 has another user, C4
            // another day, and C5 another firm.
            Db.Exec("delete from ldlimitbal_tmp;\ninsert into ldlimitbal_tmp values ('0001', 'C1', 'S1', date '2024-06-28', '" + loVelmera.gcUserid + "'), ('0001', 'C2', 'S2', date '2024-06-28', '" + loVelmera.gcUserid + "'), " +
                "('0001', 'C3', 'S3', date '2024-06-28', 'OTHER'), ('0001', 'C4', 'S4', date '2024-06-27', '" + loVelmera.gcUserid + "'), ('0002', 'C5', 'S5', date '2024-06-28', '" + loVelmera.gcUserid + "')");
            Stockacrosscategories.stkacross loStock = new Stockacrosscategories.stkacross();
            DataTable loLimits = loStock.getStockLimitDetails(Jun28, loVelmera, null, null);
            Assert.Equal("OK: 2", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1", "C2" }, Db.Column(loLimits, "accode").OrderBy(x => x).ToArray());

            // A day with no rows returns an empty table, not null, along with its own message.
            loLimits = loStock.getStockLimitDetails(Jun30, loVelmera, null, null);
            Assert.Empty(loLimits.Rows);
            Assert.Equal("No stock limit details found", loVelmera.gcErrormessage);
        }
            // Settlements of firm 0001 on 28 June 2024: NSE cash 101 and NSE F&O 201 open, BSE 102 closed, NSE 100 paid out;
        // client C1 active, C2 inactive; their cash and F&O trades in those settlements.
        static Velmera.branomex TradeSetup()
        {
            Velmera.branomex loVelmera = Db.Login();
            // Settlement 100 has status C and 102 has closeflag 1, so neither may show up. F&O 201
            // ends on 27 June but pays out on 30 June.
            Db.Exec("delete from settlementmaster;\ndelete from clientmst;\ndelete from cashtrades;\ndelete from fotrades;\n" +
                "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, startdate, enddate, payoutdate, closeflag, status) values " +
                "('0001', 2024, 'NSE', '1', 101, 'CSH', date '2024-06-24', date '2024-06-28', date '2024-07-01', 0, 'O'), ('0001', 2024, 'NSE', 'F', 201, 'FO', date '2024-06-01', date '2024-06-27', date '2024-06-30', 0, 'O'), " +
                "('0001', 2024, 'BSE', '1', 102, 'CSH', date '2024-06-24', date '2024-06-28', date '2024-07-01', 1, 'O'), ('0001', 2024, 'NSE', '1', 100, 'CSH', date '2024-06-17', date '2024-06-21', date '2024-06-25', 0, 'C'), " +
                "('0002', 2024, 'BSE', '1', 101, 'CSH', date '2024-06-24', date '2024-06-28', date '2024-07-01', 0, 'O');\n" +
                "insert into clientmst (cstfirmnumber, cstfinyear, cstaccno, cstname1, cstbranchcode, cststatus) values ('0001', 2024, 'C1', 'Alpha', 'B1', 'A'), ('0001', 2024, 'C2', 'Beta', 'B1', 'I');\n" +
                "insert into cashtrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, buysell, tradetype, quantity, marketrate, brokerage) values " +
                "('0001', 'NSE', '1', 101, date '2024-06-25', 'C1', 'INFY', 'B', 'N', 100, 10, 1), ('0001', 'NSE', '1', 101, date '2024-06-26', 'C1', 'INFY', 'S', 'N', 40, 12, 0.5), ('0001', 'NSE', '1', 101, date '2024-06-26', 'C1', 'TCS', 'B', 'N', 10, 300, 2), " +
                "('0001', 'NSE', '1', 100, date '2024-06-18', 'C1', 'INFY', 'B', 'N', 5, 9, 0), ('0001', 'BSE', '1', 102, date '2024-06-25', 'C1', 'INFY', 'B', 'N', 7, 9, 0), ('0001', 'NSE', '1', 101, date '2024-06-25', 'C2', 'INFY', 'B', 'N', 1, 1, 0);\n" +
                "insert into fotrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, expirydate, strikeprice, optiontype, buysell, quantity, marketrate, brokerage, bfflag) values " +
                "('0001', 'NSE', 'F', 201, date '2024-06-20', 'C1', 'NIFTY', date '2024-07-25', 0, 'FF', 'B', 50, 100, 1, 0), ('0001', 'NSE', 'F', 201, date '2024-06-21', 'C1', 'NIFTY', date '2024-07-25', 0, 'FF', 'S', 50, 105, 1, 0), " +
                "('0001', 'NSE', 'F', 201, date '2024-06-21', 'C1', 'BANKNIFTY', date '2024-07-25', 0, 'FF', 'S', 25, 200, 1, 0)");
            return loVelmera;
        }

        [Fact]
        public void TradedetailsOfAClientInTheOpenSettlements()
        {
            Velmera.branomex loVelmera = TradeSetup();
            DataTable loTrades = new tradeconfirm.confirmation().Tradedetails(Jun28, loVelmera, new AldeRia.branomex(), "C1");
            // Three cash trades in 101 plus three F&O trades in 201 give 6. The trades in 100 and
            // 102 and the C2 trade stay out.
            Assert.Equal("No of Records : 6", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "CASH", "CASH", "CASH", "FO", "FO", "FO" }, Db.Column(loTrades, "segment"));
            Assert.Equal(new[] { "101", "101", "101", "201", "201", "201" }, Db.Column(loTrades, "settlementno"));
            // TCS trade value is 10 × 300 = 3000.
            Assert.Equal(3000m, Convert.ToDecimal(loTrades.Select("scripcode = 'TCS'")[0]["tradevalue"]));

            // on 1 July only the cash settlement is still open: the F&O part takes no settlement
            loVelmera = Db.Login();
            loTrades = new tradeconfirm.confirmation().Tradedetails(new DateTime(2024, 7, 1), loVelmera, new AldeRia.branomex(), "C1");
            Assert.Equal(new[] { "CASH", "CASH", "CASH" }, Db.Column(loTrades, "segment"));
        }

        [Fact]
        public void TradedetailsAndOpenpositionRejectAnInactiveClientAndADayWithoutSettlements()
        {
            Velmera.branomex loVelmera = TradeSetup();
            Assert.Null(new tradeconfirm.confirmation().Tradedetails(Jun28, loVelmera, new AldeRia.branomex(), "C2"));
            Assert.Equal("Client : C2 not Active!.", loVelmera.gcErrormessage);

            loVelmera = Db.Login();
            Assert.Null(new foopenposition.FOposition().geFOOpenposition(Jun28, loVelmera, new AldeRia.branomex(), "C2", false));
            Assert.Equal("Client : C2 not Active!.", loVelmera.gcErrormessage);

            loVelmera = Db.Login();
            Assert.Null(new foopenposition.FOposition().geFOOpenposition(new DateTime(2024, 5, 2), loVelmera, new AldeRia.branomex(), "C1", false));
            // The message shows the date as month/day/year.
            Assert.Equal("Settlement dates starting from and greater than 05/02/2024", loVelmera.gcErrormessage);
        }

        [Fact]
        public void FOOpenpositionByPositionAndSummary()
        {
            Velmera.branomex loVelmera = TradeSetup();
            foopenposition.FOposition loPosition = new foopenposition.FOposition();
            DataTable loOpen = loPosition.geFOOpenposition(Jun28, loVelmera, new AldeRia.branomex(), "C1", false);
            // NIFTY nets 50 − 50 = 0 and is dropped. That leaves INFY at 100 − 40 = 60, TCS at 10
            // and BANKNIFTY at −25.
            Assert.Equal("No of Records : 3", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "BANKNIFTY", "INFY", "TCS" }, Db.Column(loOpen, "scripcode").OrderBy(x => x).ToArray());
            Assert.Equal(60m, Convert.ToDecimal(loOpen.Select("scripcode = 'INFY'")[0]["netqty"]));
            Assert.Equal(-25m, Convert.ToDecimal(loOpen.Select("scripcode = 'BANKNIFTY'")[0]["netqty"]));

            loVelmera = Db.Login();
            DataTable loSummary = loPosition.geFOOpenposition(Jun28, loVelmera, new AldeRia.branomex(), "C1", true);
            Assert.Equal(new[] { "CASH", "FO" }, Db.Column(loSummary, "segment"));
            Assert.Equal(new[] { 2m, 1m }, loSummary.Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["positions"])).ToArray());
            // For cash, INFY gives 1000 − 480 = 520, and adding TCS 3000 gives 3520. For F&O,
            // BANKNIFTY gives −25 × 200 = −5000. The closed NIFTY position adds no value.
            Assert.Equal(new[] { 3520m, -5000m }, loSummary.Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["netvalue"])).ToArray());
        }
    }
}
