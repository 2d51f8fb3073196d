using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // tranpluspos.tranposplus jobs (issue 15).
    public class TranposplusTests
    {
        static string TempFile(string tcName, string tcText)
        {
            string lcFile = Path.Combine(Path.GetTempPath(), "i15_" + tcName);
            File.WriteAllText(lcFile, tcText);
            return lcFile;
        }

        // A table of string columns written with its schema (as the jobs' XML files are read by DataTable.ReadXml).
        static string XmlFile(string tcName, string tcColumns, params string[] taRows)
        {
            DataTable loTable = new DataTable("Row");
            foreach (string lcColumn in tcColumns.Split(','))
                loTable.Columns.Add(lcColumn);
            foreach (string lcRow in taRows)
                loTable.Rows.Add(lcRow.Split(','));
            string lcFile = Path.Combine(Path.GetTempPath(), "i15_" + tcName);
            loTable.WriteXml(lcFile, XmlWriteMode.WriteSchema);
            return lcFile;
        }

        // Three bar codes in the XML: a parent pack (alt 0, default pack 0), a single bar code (alt 0,
        // default pack 1) and an alternate code (prefix + the code padded to 15 behind the alternate digit, first and last character cut); a fourth row is of another sell price.
        [Fact]
        public void UpdatecommoditydeliverymarkingMarksTheRowsOfTheXml()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec("delete from barinvntry;\n" +
                "insert into barinvntry (firmnumber_str, keyfield_str, parent_str, sellind_num, ship_ind, delivery_rate) values " +
                "('0001', 'P1', 'P1', 10, 'N', 0), ('0001', 'B2', 'PX', 20, 'N', 0), ('0001', 'PF00000000000007', 'PY', 30, 'N', 0), ('0001', 'B2', 'PX', 99, 'N', 0)");
            string lcXml = XmlFile("delivery.xml", "Barcode_str,Firmnumber_str,Alt_Barcode_str,Prefix,DefaultPack_num,Sellprice_lon,Delivery_rate",
                "P1,0001,0,,0,10,1.5", "B2,0001,0,,1,20,2.5", "77,0001,9,PF,0,30,3.5");
            tranpluspos.tranposplus loPos = new tranpluspos.tranposplus();

            Assert.True(loPos.Updatecommoditydeliverymarking(loVelmera, lcXml, 0, "RATE"), loVelmera.gcErrormessage);
            Assert.Equal(" 3", loVelmera.gcErrormessage);
            DataTable loRows = Db.Query("select keyfield_str, sellind_num, ship_ind, delivery_rate from barinvntry order by sellind_num");
            Assert.Equal(new[] { "Y1.5", "Y2.5", "Y3.5", "N0" }, loRows.Rows.Cast<DataRow>().Select(r => (Convert.ToString(r["ship_ind"]) == "1" ? "Y" : "N") + Convert.ToDecimal(r["delivery_rate"]).ToString("0.#")).ToArray());

            // BARCODE: one rate for all rows given by the caller
            loVelmera = Db.Login();
            Assert.True(loPos.Updatecommoditydeliverymarking(loVelmera, lcXml, 4, "barcode"), loVelmera.gcErrormessage);
            Assert.Equal(3, Db.Query("select * from barinvntry where delivery_rate = 4").Rows.Count);
        }

        [Fact]
        public void UpdatecommoditydeliverymarkingChecksTheFileAndTheConnection()
        {
            tranpluspos.tranposplus loPos = new tranpluspos.tranposplus();
            Velmera.branomex loVelmera = Db.Login();
            Assert.False(loPos.Updatecommoditydeliverymarking(loVelmera, "", 0, "RATE"));
            Assert.Equal("No file name. Aborting process...", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            Assert.False(loPos.Updatecommoditydeliverymarking(loVelmera, "/tmp/i15_none.xml", 0, "RATE"));
            Assert.Equal("The file /tmp/i15_none.xml was not found. Aborting process...", loVelmera.gcErrormessage);
            Assert.False(loPos.Updatecommoditydeliverymarking(loVelmera, "/tmp/i15_none.xml", 0, "RATE"));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }

        // Futures of NIFTY expiring on the day: client C1 long 15 (two buys, one sell), C2 short 5, C3 flat;
        // an option and a future of another expiry stay out. Adjust factor 2 doubles the quantity, halves the rate.
        [Fact]
        public void CopyTradeFiletoServerCopiesTheExpiringPositionsAsDeliveryTrades()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec("delete from fotrades;\ndelete from cashtrades;\n" +
                "insert into fotrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, expirydate, strikeprice, optiontype, buysell, quantity, marketrate, brokerage, bfflag) values " +
                "('0001', 'NFO', 'FO', 7, date '2024-06-20', 'C1', 'NIFTY', date '2024-06-27', 0, 'XX', 'B', 10, 100, 0, 0), ('0001', 'NFO', 'FO', 7, date '2024-06-21', 'C1', 'NIFTY', date '2024-06-27', 0, 'XX', 'B', 10, 130, 0, 0), " +
                "('0001', 'NFO', 'FO', 7, date '2024-06-22', 'C1', 'NIFTY', date '2024-06-27', 0, 'XX', 'S', 5, 120, 0, 0), ('0001', 'NFO', 'FO', 7, date '2024-06-22', 'C2', 'NIFTY', date '2024-06-27', 0, 'XX', 'S', 5, 90, 0, 0), " +
                "('0001', 'NFO', 'FO', 7, date '2024-06-22', 'C3', 'NIFTY', date '2024-06-27', 0, 'XX', 'B', 5, 90, 0, 0), ('0001', 'NFO', 'FO', 7, date '2024-06-23', 'C3', 'NIFTY', date '2024-06-27', 0, 'XX', 'S', 5, 95, 0, 0), " +
                "('0001', 'NFO', 'FO', 7, date '2024-06-22', 'C1', 'NIFTY', date '2024-06-27', 22000, 'CE', 'B', 50, 10, 0, 0), ('0001', 'NFO', 'FO', 7, date '2024-06-22', 'C1', 'NIFTY', date '2024-07-25', 0, 'XX', 'B', 50, 10, 0, 0)");
            tranpluspos.tranposplus loPos = new tranpluspos.tranposplus();

            Assert.True(loPos.CopyTradeFiletoServer("NIFTY", loVelmera, "NFO", "FO", 7, new DateTime(2024, 6, 27), 2), loVelmera.gcErrormessage);
            Assert.Equal("File Copied successfully.", loVelmera.gcErrormessage);
            DataTable loRows = Db.Query("select clientcode, buysell, tradetype, quantity, marketrate, settlementno from cashtrades order by clientcode");
            Assert.Equal(new[] { "C1 B L 30 56.67", "C2 S L 10 45" }, loRows.Rows.Cast<DataRow>().Select(r => r["clientcode"] + " " + r["buysell"] + " " + r["tradetype"] + " " + Convert.ToDecimal(r["quantity"]).ToString("0.##") + " " + Convert.ToDecimal(r["marketrate"]).ToString("0.##")).ToArray());

            // a second run replaces the copied rows; an adjust factor of 0 is refused by the procedure and rolled back
            Assert.True(loPos.CopyTradeFiletoServer("NIFTY", loVelmera, "NFO", "FO", 7, new DateTime(2024, 6, 27), 1), loVelmera.gcErrormessage);
            Assert.Equal("15 5", string.Join(" ", Db.Query("select quantity from cashtrades order by clientcode").Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r[0]).ToString("0.##"))));
            Assert.False(loPos.CopyTradeFiletoServer("NIFTY", loVelmera, "NFO", "FO", 7, new DateTime(2024, 6, 27), 0));
            Assert.Equal("No_Data exists", loVelmera.gcErrormessage);
            Assert.Equal(2, Db.Query("select * from cashtrades").Rows.Count);
            // the connection is closed now
            Assert.False(loPos.CopyTradeFiletoServer("NIFTY", loVelmera, "NFO", "FO", 7, new DateTime(2024, 6, 27), 1));
            Assert.StartsWith("Error in TRANSPLUSPOS / ", loVelmera.gcErrormessage);
        }
    }
}
