/*
 * Tests of tranposplus.focloseout. Rows wipes and reseeds every table the close-out reads, and
 * each test then calls focloseout and checks two things: the returned DataSet (table 0 holds the
 * open positions, table 1 the written file name) and the text file written into a fresh temp
 * folder. The tests cover position netting and row order, branch and client/scrip filters, file
 * naming per exchange, the two refusals, and the quantity rule of each instrument kind. Rows must
 * run before each call, because every test relies on its exact seed.
 */
using System;
using System.Data;
using System.IO;
using Xunit;

namespace Datum.Tests
{
    // tranpluspos.tranposplus.focloseout: the close-out of the F&O positions expiring on a date, one line per
    // open position in the close-out file. Its closed-connection check is in TranposplusSummaryAndCloseoutChecksTests.
    public class FocloseoutTests
    {
        /// <summary>
        /// Matches the ex_dt and expirydate of every seeded contract and trade, so the positions
        /// fall on the close-out day.
        /// </summary>
        static readonly DateTime Expiry = new DateTime(2024, 6, 27);

        // Client C1 (branch 01): NIFTYFUT bought 100 and sold 40, NIFTY 22000 CE bought 25; client C2 (branch 03): NIFTYFUT sold 50.
        static void Rows(decimal tnFuturesettlementprice)
        {
            // The argument only sets the NIFTYFUT settlement price; the option keeps 12.5. Passing
            // 0 leaves the future without a usable price, as the third test needs. Seeded nets: C1
            // NIFTYFUT 100 - 40 = 60, C1 option +25, C2 NIFTYFUT -50. companydetails is cleared
            // only for Db.Year, so rows of other years stay.
            Db.Exec("delete from fotrades; delete from dt_i_usermaster; delete from contract; delete from closingrates; delete from settlementmaster;\n" +
                "delete from gttaxable_exposure_bm; delete from companydetails where financialyear = '" + Db.Year + "'; delete from branch;\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, branchid, familycode, subfamilycode, dealercode, teamleadercode, email, phone, pan, activeflag, clienttype) values " +
                "('0001', 20242025, 'C1', 'Asha Rao', '01', 'F1', 'SF1', 'D1', 'T1', 'a@x.in', '111', 'AAAPA1111A', 'Y', 'IND'), ('0001', 20242025, 'C2', 'Bala Iyer', '03', 'F2', 'SF2', 'D2', 'T2', 'b@x.in', '222', 'BBBPB2222B', 'Y', 'IND');\n" +
                "insert into contract (id, symbol, underly, scripname, segment, strikeprice, opttype, ex_dt, stl_price, len, uploadflag, multiplier, denominator, baseunit) values " +
                "('NIFTYFUT', 'NIFTY24JUN', 'NIFTY', 'NIFTY JUN FUT', 'F', 0, 'XX', '2024-06-27', " + tnFuturesettlementprice + ", 25, 0, 1, 1, 1), ('NIFTY22000CE', 'NIFTY24JUN', 'NIFTY', 'NIFTY 22000 CE', 'F', 22000, 'CE', '2024-06-27', 12.5, 25, 0, 1, 1, 1);\n" +
                "insert into fotrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, expirydate, strikeprice, optiontype, buysell, quantity, marketrate, bfflag, branchcode) values " +
                "('0001', 'NSE', 'FO', 1, '2024-06-20', 'C1', 'NIFTYFUT', '2024-06-27', 0, 'XX', 'B', 100, 200, 0, '01'), ('0001', 'NSE', 'FO', 1, '2024-06-21', 'C1', 'NIFTYFUT', '2024-06-27', 0, 'XX', 'S', 40, 210, 0, '01'),\n" +
                "('0001', 'NSE', 'FO', 1, '2024-06-21', 'C1', 'NIFTY22000CE', '2024-06-27', 22000, 'CE', 'B', 25, 80, 0, '01'), ('0001', 'NSE', 'FO', 1, '2024-06-24', 'C2', 'NIFTYFUT', '2024-06-27', 0, 'XX', 'S', 50, 205, 0, '03');\n" +
                "insert into gttaxable_exposure_bm (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, expirydate, buyqty, buyvalue, sellqty, sellvalue, brokerage, csrmtrade) values " +
                "('0001', 'NSE', 'FO', 1, '2024-06-24', 'C1', 'NIFTYFUT', '2024-06-27', 100, 20000, 40, 8400, 10, 5), ('0001', 'NSE', 'FO', 1, '2024-06-24', 'C2', 'NIFTYFUT', '2024-06-27', 0, 0, 50, 10250, 5, 5);\n" +
                "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, settlementtype, startdate, enddate, closingdate, closeflag, status, payindate, payoutdate, workdate, description) values " +
                "('0001', 20242025, 'NSE', 'FO', 1, 'FO', 'F', '2024-06-20', '2024-06-27', '2024-06-27', 0, 'O', '2024-06-28', '2024-06-28', '2024-06-27', 'JUNE EXPIRY');\n" +
                "insert into companydetails (firmnumber, financialyear, companyname) values ('0001', '" + Db.Year + "', 'Datum Broking');\n" +
                "insert into branch (branchcode, branchdesc) values ('01', 'North'), ('03', 'South');\n");
        }

        static string Folder()
        {
            // Each call gives a new, not yet created path, so files from earlier calls never mix
            // into the one being read.
            return Path.Combine(Path.GetTempPath(), "focloseout_" + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void FocloseoutWritesOneLinePerOpenPosition()
        {
            Rows(250.5m);
            string lcFolder = Folder();
            tranpluspos.tranposplus loPos = new tranpluspos.tranposplus();
            // Arguments used here: client list, scrip, expiry, exchange, book type, settlement
            // number 1, output folder, login, and a last flag of 0, which keeps the exchange out
            // of the file name.
            DataSet loSet = loPos.focloseout(1, "", "", Expiry, "", "NSE", "FO", 1, lcFolder, Db.Login(), 0);
            Assert.NotNull(loSet);
            DataTable loRows = loSet.Tables[0];
            // One row per client and scrip with a nonzero net. They are ordered by client, then
            // scrip: the option sorts before NIFTYFUT because '2' precedes 'F'.
            Assert.Equal(3, loRows.Rows.Count);
            // zcompname carries the companydetails name seeded for Db.Year.
            Assert.Equal(new object[] { "C1", "NIFTY22000CE", 25d, "Datum Broking" }, new object[] { loRows.Rows[0]["clientcode"], loRows.Rows[0]["scripcode"], Convert.ToDouble(loRows.Rows[0]["netqty"]), loRows.Rows[0]["zcompname"] });
            // netqty is buys minus sells (100 - 40 = 60), and the sell quantity is kept beside it.
            Assert.Equal(new object[] { "C1", "NIFTYFUT", 60d, 40d }, new object[] { loRows.Rows[1]["clientcode"], loRows.Rows[1]["scripcode"], Convert.ToDouble(loRows.Rows[1]["netqty"]), Convert.ToDouble(loRows.Rows[1]["sellqty"]) });
            // A short position keeps its sign in netqty.
            Assert.Equal(new object[] { "C2", "NIFTYFUT", -50d }, new object[] { loRows.Rows[2]["clientcode"], loRows.Rows[2]["scripcode"], Convert.ToDouble(loRows.Rows[2]["netqty"]) });

            // The file, written from the last row up: the short position is bought back, the long ones sold.
            string lcFile = Convert.ToString(loSet.Tables[1].Rows[0]["filename"]);
            // Joined with a forward slash and named exchange_booktype_settlement, not built with
            // Path.Combine.
            Assert.Equal(lcFolder + "/NSE_FO_1.txt", lcFile);
            // The lines run in reverse of table 0, and the fields are separated by "?~". Each line
            // takes the opposite side with the absolute quantity, and the futures lines carry the
            // settlement price to four places. The running number 1..3 appears twice per line.
            Assert.Equal(new string[] {
                "FUTSTK?~MF?~FU?~NIFTY24JUN?~B?~50?~250.5000?~Bala Iyer?~CLOSE?~1?~27/Jun/2024 15:30:00?~27/Jun/2024 15:30:00?~1?~",
                "FUTSTK?~MF?~FU?~NIFTY24JUN?~S?~60?~250.5000?~Asha Rao?~CLOSE?~2?~27/Jun/2024 15:30:00?~27/Jun/2024 15:30:00?~2?~",
                "OPTSTK?~XF?~OP?~NIFCY24JU22000?~S?~25?~0?~Asha Rao?~CLOSE?~3?~27/Jun/2024 15:30:00?~27/Jun/2024 15:30:00?~3?~" }, File.ReadAllLines(lcFile));
        }

        // A branch login sees its branch's clients; a client and scrip filter (no expiry filter then); one file per exchange.
        [Fact]
        public void FocloseoutFiltersAndSeparateFiles()
        {
            Rows(250.5m);
            tranpluspos.tranposplus loPos = new tranpluspos.tranposplus();
            // The branch login of branch 01 sees only C1's two positions; C2 belongs to branch 03.
            DataSet loSet = loPos.focloseout(1, "", "", Expiry, "", "NSE", "FO", 1, Folder(), Db.BranchLogin("C01", "01", 0), 0);
            Assert.Equal(2, loSet.Tables[0].Rows.Count);
            Assert.All(loSet.Tables[0].Select(), r => Assert.Equal("C1", r["clientcode"]));

            string lcFolder = Folder();
            // C3 has no trades and the expiry is a day late, yet C2's NIFTYFUT still returns. The
            // last flag of 1 adds the exchange to the file name.
            loSet = loPos.focloseout(1, "C2?~C3", "NIFTYFUT", Expiry.AddDays(1), "", "NSE", "FO", 1, lcFolder, Db.Login(), 1);
            Assert.Equal(1, loSet.Tables[0].Rows.Count);
            Assert.Equal(lcFolder + "/NSE_FO_1_NSE.txt", loSet.Tables[1].Rows[0]["filename"]);
            Assert.StartsWith("FUTSTK?~MF?~FU?~NIFTY24JUN?~B?~50?~", File.ReadAllText(lcFolder + "/NSE_FO_1_NSE.txt"));
        }

        // No open position on that settlement; a futures contract without its settlement price.
        [Fact]
        public void FocloseoutChecksPositionsAndSettlementPrice()
        {
            // Seeds the future with price 0 for the second check below.
            Rows(0m);
            tranpluspos.tranposplus loPos = new tranpluspos.tranposplus();
            Velmera.branomex loVelmera = Db.Login();
            // Settlement 2 has no trades. The call returns null with this message and closes the
            // connection, before any price check is reached.
            Assert.Null(loPos.focloseout(1, "", "", Expiry, "", "NSE", "FO", 2, Folder(), loVelmera, 0));
            Assert.Equal("No open positions found for the close out", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);

            // A fresh login is needed, since the previous call closed the connection.
            loVelmera = Db.Login();
            Assert.Null(loPos.focloseout(1, "", "", Expiry, "", "NSE", "FO", 1, Folder(), loVelmera, 0));
            // The message names the first scrip without a price, with a trailing space; the option
            // has its 12.5, so only the future is named.
            Assert.Equal("Settlement price not found for scrip NIFTYFUT ", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        // Each instrument kind has its own quantity rule and line: currency (CD) lots to contracts, commodity (M) lots
        // through the unit of trading, the B kind a line by exchange segment (NF for NSE).
        [Fact]
        public void FocloseoutConvertsEachInstrumentKind()
        {
            Rows(250.5m);
            // Adds one contract each of segments CD, M and B, with the unit columns their
            // conversions read. C2 buys 5000 USDINR (lot 1000), sells 3 GOLDM and buys 2 SENSEX.
            Db.Exec("insert into contract (id, symbol, underly, scripname, segment, strikeprice, opttype, ex_dt, stl_price, len, uploadflag, multiplier, denominator, baseunit, equivalentunit, unitoftrading, unitofmeasurement) values " +
                "('USDINR', 'USDINR24JUN', 'USDINR', 'USDINR JUN FUT', 'CD', 0, 'XX', '2024-06-27', 83.25, 1000, 1, 1000, 1, 1, 1, 'MT', 'KG'), ('GOLDM', 'GOLDM24JUN', 'GOLD', 'GOLDM JUN FUT', 'M', 0, 'XX', '2024-06-27', 71000, 1, 0, 1, 1, 10, 1, 'MT', 'KG'),\n" +
                "('SENSEX', 'SENSEX24JUN', 'SENSEX', 'SENSEX JUN FUT', 'B', 0, 'XX', '2024-06-27', 78000, 1, 0, 1, 1, 1, 1, 'MT', 'KG');\n" +
                "insert into fotrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, expirydate, strikeprice, optiontype, buysell, quantity, marketrate, bfflag, branchcode) values " +
                "('0001', 'NSE', 'FO', 1, '2024-06-20', 'C2', 'USDINR', '2024-06-27', 0, 'XX', 'B', 5000, 83, 0, '03'), ('0001', 'NSE', 'FO', 1, '2024-06-20', 'C2', 'GOLDM', '2024-06-27', 0, 'XX', 'S', 3, 70000, 0, '03'),\n" +
                "('0001', 'NSE', 'FO', 1, '2024-06-20', 'C2', 'SENSEX', '2024-06-27', 0, 'XX', 'B', 2, 78000, 0, '03');\n" +
                "insert into gttaxable_exposure_bm (exchange, settlementno, clientcode, scripcode, csrmtrade) values ('NSE', 1, 'C2', 'USDINR', 1);\n");
            string lcFolder = Folder();
            // Filtering to C2 leaves four positions: three new ones plus NIFTYFUT -50.
            DataSet loSet = new tranpluspos.tranposplus().focloseout(1, "C2", "", Expiry, "", "NSE", "FO", 1, lcFolder, Db.Login(), 0);
            DataTable loRows = loSet.Tables[0];
            // Rows come in scrip order. The commodity net is fractional, so it is rounded to 4
            // places before comparing. 5000 USDINR over the lot of 1000 gives 5 contracts, and the
            // SENSEX stays at 2.
            Assert.Equal(new object[] { "GOLDM", -0.03, "NIFTYFUT", -50d, "SENSEX", 2d, "USDINR", 5d }, new object[] {
                loRows.Rows[0]["scripcode"], Math.Round(Convert.ToDouble(loRows.Rows[0]["netqty"]), 4), loRows.Rows[1]["scripcode"], Convert.ToDouble(loRows.Rows[1]["netqty"]),
                loRows.Rows[2]["scripcode"], Convert.ToDouble(loRows.Rows[2]["netqty"]), loRows.Rows[3]["scripcode"], Convert.ToDouble(loRows.Rows[3]["netqty"]) });
            // The file again runs from the last row up: USDINR, SENSEX, NIFTYFUT, GOLDM.
            string[] laLines = File.ReadAllLines(lcFolder + "/NSE_FO_1.txt");
            // The currency line has its own layout: the side spelled out (SELL), contracts 5, then
            // the dealer and branch codes of the client.
            Assert.StartsWith("202406270000001?~NSE?~USDINR24JUN?~27-06-2024?~0.0000?~  ?~USDINR JUN FUT?~0?~SELL?~5?~D2?~03?~", laLines[0]);
            // The B kind line carries NF for the NSE segment and the settlement price 78000 to
            // four places.
            Assert.StartsWith("2?~27-Jun-2024?~N?~F?~NF?~SENSEX24JUN?~SENSEX24JUN?~27-Jun-2024?~0?~XX?~1?~ ?~78000.0000?~", laLines[1]);
            Assert.StartsWith("FUTSTK?~MF?~FU?~NIFTY24JUN?~B?~50?~", laLines[2]);
            // The GOLDM short is closed with a BUY of 0.03 at the contract's settlement price.
            Assert.Contains("?~BUY?~0.03?~71000.0000?~", laLines[3]);
        }
    }
}
