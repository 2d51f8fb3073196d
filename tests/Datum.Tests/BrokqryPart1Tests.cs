using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // brokerage.brokqry, part 1: getBooktypeTurn, getAutojvEntry, getSubbrokerage.
    public class BrokqryPart1Tests
    {
        static readonly DateTime Jun01 = new DateTime(2024, 6, 1), Jun30 = new DateTime(2024, 6, 30);
        static readonly brokerage.brokqry Brokqry = new brokerage.brokqry();

        static int Count(DataTable loTable, string tcFilter)
        {
            return loTable.Select(tcFilter).Length;
        }

        // Contracts of firm 0001 (a future and an option in June, a future in July) and one of firm 0002;
        // the future's voucher line carries brokerage, the option's has no narration.
        const string BooktypeRows =
            "delete from acccodes; delete from vouchdetail;\n" +
            "insert into acccodes (firmcode, finyear, seqnumber, vouchercode, vouchdetailno, exchange, booktype, family, authoriseddate, scriptname, contractsize, optiontype, noofcontracts, bookvalue_cur, totalbrokerage, orderstatus, audited, balanceqty) values\n" +
            " ('0001', 2024, 1, 'V1', 1, 'NSE', 'FX', 'F1', date '2024-06-10', 'USDINR', 1000, 'FUT', 10, 830000, 100, 'O', 0, 10),\n" +
            " ('0001', 2024, 2, 'V2', 1, 'NSE', 'FX', 'F2', date '2024-06-20', 'EURINR', 1000, 'AC', 5, 450000, 50, 'O', 1, 5),\n" +
            " ('0001', 2024, 4, 'V4', 1, 'NSE', 'FX', 'F1', date '2024-07-05', 'USDINR', 1000, 'FUT', 2, 166000, 20, 'O', 0, 2),\n" +
            " ('0002', 2024, 3, 'V3', 1, 'NSE', 'FX', 'F3', date '2024-06-12', 'GBPINR', 1000, 'FUT', 1, 105000, 10, 'O', 0, 1);\n" +
            "insert into vouchdetail (vouchercode, vouchdetailno, voucherdate, valuedate, hddcbuysell, qty, brokerage1, narration) values\n" +
            " ('V1', 1, date '2024-06-11', date '2024-06-12', 'B', 10, 12.5, 'Brokerage June'), ('V2', 1, date '2024-06-21', date '2024-06-22', 'S', 5, 7, null), ('V3', 1, date '2024-06-13', date '2024-06-14', 'B', 1, 3, 'Other firm');\n";

        [Fact]
        public void BooktypeTurnOfTheFirmAndPeriod()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec(BooktypeRows);
            DataTable loTurn = Brokqry.getBooktypeTurn("", 0, Jun01, Jun30, 0, "", 1, 0, 0, "", "", loVelmera);
            Assert.True(loTurn != null, loVelmera.gcErrormessage);
            Assert.Equal(17, loTurn.Rows.Count);
            Assert.Equal(new[] { "V1", "V2" }, loTurn.Select("record_no = 4", "voucher_no").Select(r => (string)r["voucher_no"]).ToArray());
            Assert.Equal(12, Count(loTurn, "record_no = 3"));
            DataRow loBrok = loTurn.Select("record_no = 10").Single();
            Assert.Equal("Brokerage Charges for Executed", loBrok["family"]);
            Assert.Equal(12.5m, Convert.ToDecimal(loBrok["totalbrokerage"]));

            // options only; another firm picked through the firm filter ("P" + firm)
            loTurn = Brokqry.getBooktypeTurn("", 0, Jun01, Jun30, 1, "P0002", 1, 0, 1, "", "", loVelmera);
            Assert.Equal(4, Count(loTurn, "record_no = 3"));
            Assert.Equal("Other firm", loTurn.Select("record_no = 10").Single()["narration"]);
            Assert.Equal("V3", loTurn.Select("record_no = 4").Single()["voucher_no"]);
        }

        [Fact]
        public void BooktypeTurnNeedsAFirmFilterAndAConnection()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec(BooktypeRows);
            DataTable loTurn = Brokqry.getBooktypeTurn("", 1, Jun01, Jun30, 1, " ", 1, 0, 0, "", "", loVelmera);
            Assert.Equal("Appropriate filter needs to be selected", loVelmera.gcErrormessage);
            Assert.Equal(4, Count(loTurn, "record_no = 4"));

            loVelmera.gcConn.Close();
            Assert.Null(Brokqry.getBooktypeTurn("", 0, Jun01, Jun30, 0, "", 1, 0, 0, "", "", loVelmera));
            Assert.Equal("Database connection not available, Please try after sometime.", loVelmera.gcErrormessage);
        }
            // Bills of firm 0001 in June (client C1 twice on NSE, C2 on BSE, one already posted) and outside
        // (July, firm 0002); the JV accounts are set for NSE only.
        const string AutojvRows =
            "delete from clientbrokerage; delete from autojvsetup; delete from dt_i_usermaster;\n" +
            "insert into clientbrokerage values ('0001', 2024, 'NSE', 'C1', date '2024-06-10', 100, 18, 2, 'N'), ('0001', 2024, 'NSE', 'C1', date '2024-06-20', 50, 9, 1, null),\n" +
            " ('0001', 2024, 'BSE', 'C2', date '2024-06-15', 40, 7.2, 0, 'N'), ('0001', 2024, 'NSE', 'C2', date '2024-06-18', 30, 5.4, 0.5, 'Y'),\n" +
            " ('0001', 2024, 'NSE', 'C1', date '2024-07-02', 10, 1.8, 0, 'N'), ('0002', 2024, 'NSE', 'C3', date '2024-06-12', 70, 12.6, 1, 'N');\n" +
            "insert into dt_i_usermaster (firmnumber, clientkeyname, clientname) values ('0001', 'C1', 'Client one'), ('0001', 'C2', 'Client two'), ('0002', 'C3', 'Client three');\n" +
            "insert into autojvsetup values ('0001', '20242025', 'NSE', 'BRKNSE', 'Brokerage NSE', 'STAX', 'Service tax', 'STAMP', 'Stamp duty', 'Y');\n";

        [Fact]
        public void AutojvEntryDebitsClientsAndCreditsTheSetAccounts()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec(AutojvRows);
            DataTable loJv = Brokqry.getAutojvEntry(loVelmera, Jun01, Jun30);
            Assert.True(loJv != null, loVelmera.gcErrormessage);
            Assert.Equal("No of Records : 7", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "D C1 180", "D C2 47.2", "C BRKNSE 150", "C STAX 27", "C STAMP 3", "T  227.2", "E C2 40" },
                loJv.Rows.Cast<DataRow>().Select(r => r["drcr"] + " " + r["accountcode"] + " " + Convert.ToDecimal(r["amount"]).ToString("0.##")).ToArray());
            Assert.Equal("Client one", loJv.Rows[0]["accountname"]);
            Assert.Equal("No account set for BSE", loJv.Rows[6]["narration"]);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        [Fact]
        public void AutojvEntryWithoutBillsOrConnection()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec(AutojvRows);
            Assert.Null(Brokqry.getAutojvEntry(loVelmera, new DateTime(2024, 5, 1), new DateTime(2024, 5, 31)));
            Assert.Equal("[ Error ] No Records Found in ..", loVelmera.gcErrormessage);
            Assert.Null(Brokqry.getAutojvEntry(loVelmera, Jun01, Jun30));
            Assert.StartsWith("[ Error ] Low disk space", loVelmera.gcErrormessage);
        }
    }
}
