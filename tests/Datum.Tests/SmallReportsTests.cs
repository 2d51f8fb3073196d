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
        static readonly DateTime Jun01 = new DateTime(2024, 6, 1), Jun28 = new DateTime(2024, 6, 28), Jun30 = new DateTime(2024, 6, 30);

        static string[] Column(DataTable loTable, string tcColumn)
        {
            return loTable.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[tcColumn]).Trim()).ToArray();
        }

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
            DataTable loRates = loMarket.getmarketclprice(loVelmera, Jun01, Jun30, "", 1, "", 0, 0);
            Assert.Equal("Total rows value : 3", loVelmera.gcErrormessage);
            Assert.Equal(new[] { 50m, 100m, 110m }, loRates.Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["CLOSEPRICE"])).OrderBy(x => x).ToArray());

            loVelmera = Db.Login();
            loRates = loMarket.getmarketclprice(loVelmera, Jun01, Jun30, "", 0, "INE002A01012", 0, 0);
            Assert.Equal(new[] { "INE002A01012" }, Column(loRates, "ISIN_CODE"));

            loVelmera = Db.Login();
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
            DataTable loRates = loMarket.getmarketclprice(loVelmera, Jun01, Jun30, "", 1, "", 0, 1);
            Assert.Equal(new[] { "INE003A01013" }, Column(loRates, "ISIN_CODE"));

            loVelmera = Db.Login();
            loRates = loMarket.getmarketclprice(loVelmera, Jun01, Jun30, "", 1, "", 1, 1);
            Assert.Equal(7m, Convert.ToDecimal(loRates.Rows[0]["CLOSEPRICE"]));

            loVelmera.gcConn.Close();
            Assert.Null(loMarket.getmarketclprice(loVelmera, Jun01, Jun30, "", 1, "", 0, 0));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }

        [Fact]
        public void StockLimitDetailsOfTheLoginAndDay()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec("delete from ldlimitbal_tmp;\ninsert into ldlimitbal_tmp values ('0001', 'C1', 'S1', date '2024-06-28', '" + loVelmera.gcUserid + "'), ('0001', 'C2', 'S2', date '2024-06-28', '" + loVelmera.gcUserid + "'), " +
                "('0001', 'C3', 'S3', date '2024-06-28', 'OTHER'), ('0001', 'C4', 'S4', date '2024-06-27', '" + loVelmera.gcUserid + "'), ('0002', 'C5', 'S5', date '2024-06-28', '" + loVelmera.gcUserid + "')");
            Stockacrosscategories.stkacross loStock = new Stockacrosscategories.stkacross();
            DataTable loLimits = loStock.getStockLimitDetails(Jun28, loVelmera, null, null);
            Assert.Equal("OK: 2", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1", "C2" }, Column(loLimits, "accode").OrderBy(x => x).ToArray());

            loLimits = loStock.getStockLimitDetails(Jun30, loVelmera, null, null);
            Assert.Empty(loLimits.Rows);
            Assert.Equal("No stock limit details found", loVelmera.gcErrormessage);
        }
    }
}
