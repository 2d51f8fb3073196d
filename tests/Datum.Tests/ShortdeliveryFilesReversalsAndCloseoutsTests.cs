/*
 * Runs the Shortage.Shortdelivery jobs against a real database through the Db helper and checks
 * what each job returns, what it writes and the message it leaves on the login. Most tests seed
 * tables with one Db.Exec script, or write a DataTable to an XML file with its schema for the jobs
 * that import a file. They then call one job with a Velmera.branomex login and compare the
 * returned DataTable, the rows or files written, and gcErrormessage. Setup helpers begin by
 * deleting the rows they rely on, so each test rebuilds its own data. Failing calls return null or
 * false, and the tests check that gcConn is closed afterwards; several tests then call again with
 * that closed login to reach the job's connection check. The expected amounts are worked by hand
 * from the seeded quantities and rates, with markups given as a percentage such as 10.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // Shortage.Shortdelivery jobs.
    public class ShortdeliveryFilesReversalsAndCloseoutsTests
    {
        /// <summary>
        /// As-of date handed to most jobs here. Expected files show it as 28/06/2024 and stored
        /// vouchers as 2024-06-28. Against it the jobs decide which settlements, pay-in dates and
        /// earlier vouchers count.
        /// </summary>
        static readonly DateTime Jun28 = new DateTime(2024, 6, 28);

        // Revoked gold loans of firm 0001: two "D" loans of DG-lite code DG1 (one with internal shortage),
        // one "X" loan of DG2, one rejected (XXXX), one of another internal server, one of another year.
        static Velmera.branomex TradefileSetup()
        {
            // The login is taken here and returned, so the caller runs its job with the same
            // object whose gcUserid later appears in the expected file names.
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec("delete from dglite_connection;\ndelete from transit_revoke;\ndelete from schememaster;\ndelete from loanmaster;\ndelete from branchmaster where codeno is not null;\n" +
                "insert into branchmaster (firmno, codeno) values ('0001', 'BR1');\n" +
                "insert into schememaster (caseno, casereccode, company_id, dglitecode) values ('C1', 'R1', 11, 'DG1'), ('C2', 'R2', 11, 'DG1'), ('C3', 'R3', 12, 'DG2'), ('C4', 'R4', 11, 'DG1'), ('C5', 'R5', 11, 'DG1'), ('C6', 'R6', 11, 'DG1');\n" +
                "insert into loanmaster (firmno, finyear, caseno, company_id, companyrefno, branchcode, internalfilter, loanidwithoutseg, loantype) values " +
                "('0001', 2024, 'C1', 11, 'REF1', 'BR1', 'I1', 'L1', 'D'), ('0001', 2024, 'C2', 11, 'REF2', 'BR1', 'I1', 'L2', 'D'), ('0001', 2024, 'C3', 12, 'REF3', 'BR1', 'I1', 'L3', 'X'), " +
                "('0001', 2024, 'C4', 11, 'REF4', 'BR1', 'I1', 'L4', 'D'), ('0001', 2024, 'C5', 11, 'REF5', 'BR1', 'I2', 'L5', 'D'), ('0001', 2023, 'C6', 11, 'REF6', 'BR1', 'I1', 'L6', 'D');\n" +
                "insert into transit_revoke (firmno, finyear, caseno, revokedrecid, company_id, shorttype, shortwt, internalshortwt, settflag, ereject_flag, pledged_pouch, torevno) values " +
                "('0001', 2024, 'C1', 'R1', 11, 'E', 1.5, 0, 'S', '', 'P1', 2), ('0001', 2024, 'C2', 'R2', 11, 'I', 0.25, 0.5, 'S', '', 'P2', -3), ('0001', 2024, 'C3', 'R3', 12, 'E', 2, 0, 'T', '', 'P3', 4), " +
                "('0001', 2024, 'C4', 'R4', 11, 'E', 1, 0, 'S', 'XXXX', 'P4', 1), ('0001', 2024, 'C5', 'R5', 11, 'E', 1, 0, 'S', '', 'P5', 1), ('0001', 2023, 'C6', 'R6', 11, 'E', 1, 0, 'S', '', 'P6', 1)");
            return loVelmera;
        }

        /// <summary>
        /// One DG-lite file per code. The DG1 file holds only C1 and C2, even though C4 also maps
        /// to DG1.
        /// </summary>
        [Fact]
        public void ShortageTradefileWritesOneFileADgliteCode()
        {
            Velmera.branomex loVelmera = TradefileSetup();
            // A fresh folder under the temp path for each run, so files from earlier runs cannot
            // match the expected names.
            string lcPath = Path.Combine(Path.GetTempPath(), "datum_trade" + Guid.NewGuid().ToString("N"));
            DataTable loFiles;
            // The filter string uses the alias M, so it is appended to the job's query as written.
            // The argument 1 before the date keeps internal shorts; the next test passes 0 and
            // loses C2. The out table receives the written files in its PATHNAME column.
            DataTable loRows = new Shortage.Shortdelivery().ShortageTradefile(1, "", "", lcPath, " AND M.INTERNALFILTER = 'I1'", loVelmera, new AldeRia.branomex(), out loFiles, 1, Jun28);
            // C5 drops out through the I1 filter and C6 through its 2023 year. C4 is still
            // returned here, although it never reaches the DG1 file.
            Assert.Equal(new[] { "C1", "C2", "C3", "C4" }, Db.Column(loRows, "CASENO").OrderBy(x => x).ToArray());
            // The expected 0.75 for C2 is its shortwt 0.25 plus its internalshortwt 0.5.
            Assert.Equal(0.75m, Convert.ToDecimal(loRows.Select("CASENO = 'C2'")[0]["CLOSINGWT"]));
            string[] laFiles = Db.Column(loFiles, "PATHNAME").Select(Path.GetFileName).ToArray();
            // Names are the DG-lite code, firm 0001, the company id (11 or 12), an underscore and
            // the trimmed user id. The DG1 file ends in .txt and the DG2 file in .csv. The names
            // are sorted before comparing because the order of rows in loFiles is not checked.
            Assert.Equal(new[] { "DG1000111_" + loVelmera.gcUserid.Trim() + ".txt", "DG2000112_" + loVelmera.gcUserid.Trim() + ".csv" }, laFiles.OrderBy(x => x).ToArray());
            // C1 and C2 share the branch and company the rows are sorted by: each line is numbered in the order they come back
            string[] laD = Db.Column(loRows, "CASENO").Where(c => c == "C1" || c == "C2").ToArray();
            Assert.Equal(laD.Select((c, i) => c == "C1" ? "C1,REF1,28/06/2024," + (i + 1) + ",15000,2,28/06/2024,P1,Y,28/06/2024," + (i + 1) + ",S" : "C2,REF2,28/06/2024," + (i + 1) + ",7500,3,28/06/2024,P2,N,28/06/2024," + (i + 1) + ",S"),
                File.ReadAllLines(Path.Combine(lcPath, laFiles.First(f => f.EndsWith(".txt")))));
            // The DG2 file has the single C3 line.
            string lcX = File.ReadAllLines(Path.Combine(lcPath, laFiles.First(f => f.EndsWith(".csv"))))[0];
            // Only the start of the line is pinned: the date, serial 0000001, caseno, loan id L3,
            // REF3, the fixed RHC and REV fields, torevno 4 and pouch P3.
            Assert.StartsWith("28/06/2024,0000001,C3,L3,REF3,RHC,REV,4,,P3,,28/06/2024,", lcX);
            // The line ends with C3's settflag T.
            Assert.EndsWith(",T", lcX);
            // A successful run also leaves the connection closed.
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        [Fact]
        public void ShortageTradefileLeavesOutInternalShortsAndChecksItsFilter()
        {
            Velmera.branomex loVelmera = TradefileSetup();
            string lcPath = Path.Combine(Path.GetTempPath(), "datum_trade" + Guid.NewGuid().ToString("N"));
            DataTable loFiles;
            Shortage.Shortdelivery loShort = new Shortage.Shortdelivery();
            DataTable loRows = loShort.ShortageTradefile(1, "", "", lcPath, " AND M.INTERNALFILTER = 'I1'", loVelmera, new AldeRia.branomex(), out loFiles, 0, Jun28);
            Assert.Equal(new[] { "C1", "C3", "C4" }, Db.Column(loRows, "CASENO").OrderBy(x => x).ToArray());

            // A new login is needed because the previous call closed this one's connection.
            loVelmera = Db.Login();
            // No loan carries internal filter I9, so the job returns null instead of an empty
            // table.
            Assert.Null(loShort.ShortageTradefile(1, "", "", lcPath, " AND M.INTERNALFILTER = 'I9'", loVelmera, new AldeRia.branomex(), out loFiles, 0, Jun28));
            Assert.Equal("No data found to export", loVelmera.gcErrormessage);

            loVelmera = Db.Login();
            // An empty internal-server filter is refused, and the connection is closed as well.
            Assert.Null(loShort.ShortageTradefile(1, "", "", lcPath, "", loVelmera, new AldeRia.branomex(), out loFiles, 0, Jun28));
            Assert.Equal("Please send Internal server filter", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);

            // The same closed login is reused. The filter would pass this time, so the connection
            // check is what answers.
            Assert.Null(loShort.ShortageTradefile(1, "", "", lcPath, " AND 1 = 1", loVelmera, new AldeRia.branomex(), out loFiles, 0, Jun28));
            Assert.Equal("Connection with the server is lost. please reopen the application.", loVelmera.gcErrormessage);
        }

        // An additional-HO login of branch BR1 with a relationship filter (branches BR1, BR2): the branch list is closed,
        // the filter's conditions are joined by OR.
        [Fact]
        public void ShortageTradefileOfASubHoLoginWithAFilter()
        {
            Velmera.branomex loVelmera = TradefileSetup();
            // These fields are set straight on the login object, so no branch-login rows are
            // needed in the database.
            loVelmera.gcBranchid = "B1";
            loVelmera.gnSubho = 1;
            loVelmera.gnRelationshipfilter = 1;
            loVelmera.gaSubbranchho = new[] { "BR1", "" };
            loVelmera.gaSubbranchcode = new[] { "BR1", "BR2", "" };
            DataTable loFiles;
            DataTable loRows = new Shortage.Shortdelivery().ShortageTradefile(1, "", "", Path.Combine(Path.GetTempPath(), "datum_trade" + Guid.NewGuid().ToString("N")), " AND M.INTERNALFILTER = 'I1'", loVelmera, new AldeRia.branomex(), out loFiles, 1, Jun28);
            // The error message is passed as the assertion message, so a null result shows why the
            // job stopped.
            Assert.True(loRows != null, loVelmera.gcErrormessage);
            // BR1, the only branch in the seeded data, lies inside the filter, so the sub-HO login
            // sees the same four cases as the plain login with internal shorts kept.
            Assert.Equal(new[] { "C1", "C2", "C3", "C4" }, Db.Column(loRows, "CASENO").OrderBy(x => x).ToArray());
        }
            // Two bought bills to reverse (exchange BSE, book type N, bills 101 and 102), written as the
        // exported XML the job reads; the base invoices INC1/INC2 of book B01 and their settlements.
        static string BuyreversalSetup()
        {
            // Invoices INC1 (serial 7, CUST1) and INC2 (serial 8, CUST2) belong to book B01.
            // Settlements 101 and 102 of BSE book type N are one-day settlements on 3 and 4 June,
            // neither closed. The deletes clear only firm 0001's settlements and the two ldx
            // tables.
            Db.Exec("delete from ldx_mas1010;\ndelete from ldx_fin0070;\ndelete from settlementmaster where firmnumber = '0001';\n" +
                "insert into ldx_fin0070 values ('B01', '01', 2024), ('B02', '02', 2024);\n" +
                "insert into ldx_mas1010 (firmcode, bookcode, incode, invserial, custcode) values ('0001', 'B01', 'INC1', 7, 'CUST1'), ('0001', 'B01', 'INC2', 8, 'CUST2');\n" +
                "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, startdate, enddate, closeflag) values " +
                "('0001', 2024, 'BSE', 'N', 101, 'CM', date '2024-06-03', date '2024-06-03', 0), ('0001', 2024, 'BSE', 'N', 102, 'CM', date '2024-06-04', date '2024-06-04', 0)");
            // Every column is added untyped, so amounts such as 1000.50 are written to the XML as
            // text.
            DataTable loXml = new DataTable("buyreversal");
            foreach (string lcColumn in new[] { "igst", "cgst", "CESS", "userid", "bbillcode", "bbillno", "custcode", "invserial", "billamount", "rateperunit", "incode" })
                loXml.Columns.Add(lcColumn);
            // Each row matches the seed: bill number to a settlement number, and custcode,
            // invserial and incode to an ldx_mas1010 row.
            loXml.Rows.Add("", "", "", "U1", "BSE", "101", "CUST1", "7", "1000.50", "100.05", "INC1");
            loXml.Rows.Add("", "", "", "U1", "BSE", "102", "CUST2", "8", "250", "25", "INC2");
            string lcFile = Path.Combine(Path.GetTempPath(), "datum_buy" + Guid.NewGuid().ToString("N") + ".xml");
            // WriteSchema stores the column definitions with the rows, so the file reads back with
            // the same columns (the provauction test below reads and rewrites a file this way).
            loXml.WriteXml(lcFile, XmlWriteMode.WriteSchema);
            return lcFile;
        }

        // The bills' settlements come back from getSettlementmaster without the financial-year dates
        // (fydatefr / fydateto) the job compares the reversal date with: it ends in its error path.
        [Fact]
        public void SaveBuyreversalStopsAtTheMissingFinancialYearDates()
        {
            string lcFile = BuyreversalSetup();
            Velmera.branomex loVelmera = Db.Login();
            // INC1 exists and the file is present, so the job gets past its input checks and fails
            // later. Null is returned with a message starting "Exception Message : ".
            Assert.Null(new Shortage.Shortdelivery().SaveBuyreversal(loVelmera, lcFile, Jun28, "N", new AldeRia.branomex(), "INC1"));
            Assert.StartsWith("Exception Message : ", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        [Fact]
        public void SaveBuyreversalChecksFileInvoiceAndConnection()
        {
            string lcFile = BuyreversalSetup();
            Shortage.Shortdelivery loShort = new Shortage.Shortdelivery();
            Velmera.branomex loVelmera = Db.Login();
            // INC9 has no ldx_mas1010 row. The message joins the invoice and the question with no
            // separator.
            Assert.Null(loShort.SaveBuyreversal(loVelmera, lcFile, Jun28, "N", new AldeRia.branomex(), "INC9"));
            Assert.Equal("Basebill details not Found.Invoice Serial: INC9Do you want continue", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);

            loVelmera = Db.Login();
            // An empty file name is refused before anything else is looked at.
            Assert.Null(loShort.SaveBuyreversal(loVelmera, "", Jun28, "N", new AldeRia.branomex(), ""));
            Assert.Equal("Select Exported XML filename", loVelmera.gcErrormessage);

            loVelmera = Db.Login();
            // The ".none" suffix names a file that does not exist. The path is placed into the
            // message between fixed texts with no spacing.
            Assert.Null(loShort.SaveBuyreversal(loVelmera, lcFile + ".none", Jun28, "N", new AldeRia.branomex(), ""));
            Assert.Equal("Specified XML is not found" + lcFile + ".nonedo you want to continue ?", loVelmera.gcErrormessage);

            // Reusing the login closed by the previous call reaches the connection check.
            Assert.Null(loShort.SaveBuyreversal(loVelmera, lcFile, Jun28, "N", new AldeRia.branomex(), ""));
            Assert.Equal("gcConn Not Open", loVelmera.gcErrormessage);
        }
            // Demat charges to reverse of client C1 (internal code IC1): one NSE row of a normal settlement
        // (four book rows), one BSE row (two), one without brokerage (none).
        static string DematreversalSetup()
        {
            // The book counters start at max 500 and last 77. opbook is emptied so a later count
            // of zero shows that the failing job wrote no book rows.
            Db.Exec("delete from opbook;\ndelete from books;\ninsert into books (maxbooknum, lastbooknum) values (500, 77)");
            DataTable loXml = new DataTable("dematreversal");
            foreach (string lcColumn in new[] { "totalbrokerage", "id", "accode", "Accountcenter", "shareholdername", "dpid", "booktype", "branchcode", "Clientcenter", "settlement_Type" })
                loXml.Columns.Add(lcColumn);
            // An NSE row of settlement type N with brokerage 100, a BSE row of type R with 50, and
            // an NSE row with no brokerage.
            loXml.Rows.Add("100", "NSE", "A1", "AC1", "Holder One", "IN300001", "3", "BR1", "CC1", "N");
            loXml.Rows.Add("50", "BSE", "A2", "AC2", "Holder Two", "12000001", "4", "BR2", "CC2", "R");
            loXml.Rows.Add("0", "NSE", "A3", "AC3", "Holder Three", "IN300003", "3", "BR3", "CC3", "N");
            string lcFile = Path.Combine(Path.GetTempPath(), "datum_demat" + Guid.NewGuid().ToString("N") + ".xml");
            loXml.WriteXml(lcFile, XmlWriteMode.WriteSchema);
            return lcFile;
        }

        // The client lookup (AldeRia getClientlisttable, angle 1) gets "internalcode='IC1'" right after its
        // subquery alias, with no where: the SQL is refused and the job ends in the lookup's error path.
        [Fact]
        public void SaveDematreversalStopsAtTheClientLookupAndChecksItsInput()
        {
            string lcFile = DematreversalSetup();
            Shortage.Shortdelivery loShort = new Shortage.Shortdelivery();
            Velmera.branomex loVelmera = Db.Login();
            // The last three arguments are comma lists read pairwise: NSE with RN and 11, BSE with
            // RB and 12.
            Assert.Null(loShort.SaveDematreversal(loVelmera, lcFile, Jun28, "IC1", new AldeRia.branomex(), "NSE,BSE", "RN,RB", "11,12"));
            Assert.StartsWith("Error : ", loVelmera.gcErrormessage);
            Assert.Contains("getClientlisttable", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            // No opbook rows exist after the failure, so nothing was written before the client
            // lookup stopped the job.
            Assert.Equal(0, Db.Query("select * from opbook").Rows.Count);

            loVelmera = Db.Login();
            // An empty internal code is refused before the file is read.
            Assert.Null(loShort.SaveDematreversal(loVelmera, lcFile, Jun28, "", new AldeRia.branomex(), "NSE,BSE", "RN,RB", "11,12"));
            Assert.Equal("Please select the Internal code", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);

            // Same closed login again: with valid input the job stops at its connection check with
            // ERROR:99.
            Assert.Null(loShort.SaveDematreversal(loVelmera, lcFile, Jun28, "IC1", new AldeRia.branomex(), "NSE,BSE", "RN,RB", "11,12"));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }
            // Two closeouts of NSE settlements 101 and 102 (book type CO of firm 0001), as the closeout XML.
        static string CloseoutSetup()
        {
            // Book type CO exists for firm 0001. Settlement 101 runs 1–30 June and 102 runs 20
            // June–5 July, so 28 June falls inside both.
            Db.Exec("delete from positioncloseout;\ndelete from positionoccurrence;\ndelete from booktypemaster where firmnumber = '0001';\ndelete from settlementmaster where firmnumber = '0001';\n" +
                "insert into booktypemaster (firmnumber, booktypecode) values ('0001', 'CO'), ('0001', 'N');\n" +
                "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, startdate, enddate, closeflag) values " +
                "('0001', 2024, 'NSE', 'CO', 101, 'CM', date '2024-06-01', date '2024-06-30', 0), ('0001', 2024, 'NSE', 'CO', 102, 'CM', date '2024-06-20', date '2024-07-05', 0)");
            DataTable loXml = new DataTable("closeout");
            foreach (string lcColumn in new[] { "exchange", "recordno", "accountnumber", "accountname", "scripcode", "amount", "quantity", "linequantity", "slipno", "xmlfilename", "xmlrowno", "gridrowno" })
                loXml.Columns.Add(lcColumn);
            // Each row carries a quantity (10 and 5) and a line quantity (4 and 5). It also
            // carries the slip, file name, XML row and grid row that end up in the saved
            // closeouts.
            loXml.Rows.Add("NSE", "101", "A1", "Client One", "INFY", "1500.5", "10", "4", "S1", "co.xml", "1", "3");
            loXml.Rows.Add("NSE", "102", "A2", "Client Two", "TCS", "200", "5", "5", "S2", "co.xml", "2", "4");
            string lcFile = Path.Combine(Path.GetTempPath(), "datum_closeout" + Guid.NewGuid().ToString("N") + ".xml");
            loXml.WriteXml(lcFile, XmlWriteMode.WriteSchema);
            return lcFile;
        }

        [Fact]
        public void PositioncloseoutaddWritesTheCloseoutsAndTheirOccurrences()
        {
            string lcFile = CloseoutSetup();
            Velmera.branomex loVelmera = Db.Login();
            // True means saved. The message is passed so a failure shows the job's reason.
            Assert.True(new Shortage.Shortdelivery().Positioncloseoutadd(lcFile, loVelmera, new AldeRia.branomex(), Jun28, "CO"), loVelmera.gcErrormessage);
            Assert.Equal("OK: Position closeout saved", loVelmera.gcErrormessage);
            // The test closes gcConn itself before it queries through Db.
            loVelmera.gcConn.Close();
            // Rows are ordered by newrecord, then recordno, so the two type 1 rows come before the
            // two type 2 rows.
            DataTable loRows = Db.Query("select newrecord, recordno, accountnumber, transactiontype, ctrlunit, linequantity, slipno, rowno from positioncloseout order by newrecord, recordno");
            // Each XML row gives two closeouts. Record 1 is the account (A1), scrip, S, the
            // quantity 10, slip S1 and XML row 1. Record 2 puts the account name in accountnumber,
            // uses B and the line quantity 4, and stores the file name co.xml and grid row 3 in
            // the slip and row columns. Decimals are reformatted with 0.#### to drop trailing
            // zeros, and every value is trimmed because of padded columns.
            Assert.Equal(new[] { "1|101|A1|INFY|S|10|S1|1", "1|102|A2|TCS|S|5|S2|2", "2|101|Client One|INFY|B|4|co.xml|3", "2|102|Client Two|TCS|B|5|co.xml|4" },
                loRows.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray.Select(v => Convert.ToString(v is decimal ? (object)decimal.Parse(((decimal)v).ToString("0.####")) : v).Trim()))).ToArray());
            // One occurrence per XML row, keyed by its recordno and carrying the account name.
            Assert.Equal(new[] { "101|10150101|Client One", "102|10250103|Client Two" },
                Db.Column(Db.Query("select recordno || '|' || trim(occurno) || '|' || accountnumber x from positionoccurrence order by recordno"), "x"));
        }

        [Fact]
        public void PositioncloseoutaddChecksFileBooktypeDateAndConnection()
        {
            string lcFile = CloseoutSetup();
            Shortage.Shortdelivery loShort = new Shortage.Shortdelivery();
            Velmera.branomex loVelmera = Db.Login();
            // 10 June lies inside settlement 101 (1–30 June) but before 102's start of 20 June, so
            // the message names 102. The date text is built with Convert.ToString so it follows
            // the same culture as the job's message.
            Assert.False(loShort.Positioncloseoutadd(lcFile, loVelmera, new AldeRia.branomex(), new DateTime(2024, 6, 10), "CO"));
            Assert.Equal("Transaction date is not within the settlement. Exchange : NSE Settlement : 102 Book type : CO Start date : " + Convert.ToString(new DateTime(2024, 6, 20)), loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);

            loVelmera = Db.Login();
            // XX has no booktypemaster row for firm 0001, and no closeout rows are written.
            Assert.False(loShort.Positioncloseoutadd(lcFile, loVelmera, new AldeRia.branomex(), Jun28, "XX"));
            Assert.Equal("Closeout book type is not defined for the firm", loVelmera.gcErrormessage);
            Assert.Equal(0, Db.Query("select * from positioncloseout").Rows.Count);

            loVelmera = Db.Login();
            // An empty file name is refused with its own message.
            Assert.False(loShort.Positioncloseoutadd("", loVelmera, new AldeRia.branomex(), Jun28, "CO"));
            Assert.Equal("Please select the closeout XML file", loVelmera.gcErrormessage);

            loVelmera = Db.Login();
            // A missing file stops the job with its path in the message.
            Assert.False(loShort.Positioncloseoutadd(lcFile + ".none", loVelmera, new AldeRia.branomex(), Jun28, "CO"));
            Assert.Equal("The file " + lcFile + ".none was not found. Aborting process...", loVelmera.gcErrormessage);

            // The login closed by the previous call now fails at the connection check, even with a
            // valid file.
            Assert.False(loShort.Positioncloseoutadd(lcFile, loVelmera, new AldeRia.branomex(), Jun28, "CO"));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }
            // Three issue vouchers to reverse (issue 7 in two lines, issue 8), and two earlier reversal
        // vouchers of issue 7 (book type 20): the latest, 25 June, dates issue 7's new reversal.
        static string ProvauctionSetup()
        {
            // invsys holds an SM row (11, 12) and an XX row. The two earlier reversal vouchers of
            // issue 7 have no cdocno, so queries filtering on cdocno is not null leave them out.
            Db.Exec("delete from invsys;\ndelete from provauctiondr;\ndelete from provauctionstock;\ndelete from provauctionmodule;\n" +
                "insert into invsys values ('SM', 11, 12), ('XX', 1, 2);\n" +
                "insert into provauctiondr (cfirmnumber, cbookcode, cbooktype, nissuenos, dvoucherdate) values ('0001', 'B1', '20', 7, date '2024-06-20'), ('0001', 'B1', '20', 7, date '2024-06-25')");
            DataTable loXml = new DataTable("provauction");
            foreach (string lcColumn in new[] { "CBOOKCODE", "LSVOUCHERNO", "CDOCNO", "Ccompkey", "NISSUEQTY", "NRATEPERUNIT", "NISSUENOS", "VOUCHTYPE", "cstockexcode" })
                loXml.Columns.Add(lcColumn);
            // The value of each voucher is quantity times rate: 10 × 2.5 = 25, 4 × 10 = 40, 1 ×
            // 100 = 100. TFR1 rows come back as securities and GENV as accountwise.
            loXml.Rows.Add("B1", "LV1", "D1", "K1", "10", "2.5", "7", "19", "TFR1");
            loXml.Rows.Add("B1", "LV2", "D2", "K2", "4", "10", "7", "22", "GENV");
            loXml.Rows.Add("B2", "LV3", "D3", "K3", "1", "100", "8", "20", "TFR1");
            string lcFile = Path.Combine(Path.GetTempPath(), "datum_prov" + Guid.NewGuid().ToString("N") + ".xml");
            loXml.WriteXml(lcFile, XmlWriteMode.WriteSchema);
            return lcFile;
        }

        [Fact]
        public void SaveProvauctiondrWritesReversalVouchersDatedAfterTheLastOne()
        {
            string lcFile = ProvauctionSetup();
            Velmera.branomex loVelmera = Db.Login();
            // RV is the book type of the new vouchers. The 1 stores a stock exchange value; the
            // next test passes 0.
            string lcResult = new Shortage.Shortdelivery().SaveProvauctiondr(loVelmera, lcFile, "RV", 1, Jun28, Jun28);
            Assert.True(lcResult == "Saved Successfully", loVelmera.gcErrormessage);
            // The first three expected rows are the RV vouchers dated 28 June. Then comes one
            // voucher per XML row in book type 20 or 21. Issue 7's are dated 25 June, the later of
            // its two earlier vouchers. Issue 8 has none, so its voucher takes 28 June. Ordering
            // by the boolean cbooktype = 'RV' descending puts the RV rows first.
            Assert.Equal(new[] { "RV|7|D1|25|2024-06-28|securities", "RV|7|D2|40|2024-06-28|accountwise", "RV|8|D3|100|2024-06-28|securities",
                "20|7|D1|25|2024-06-25|securities", "21|7|D2|40|2024-06-25|accountwise", "20|8|D3|100|2024-06-28|securities" },
                Db.Column(Db.Query("select cbooktype || '|' || nissuenos || '|' || cdocno || '|' || trim(to_char(nvalue, 'FM9999990')) || '|' || to_char(dvoucherdate, 'YYYY-MM-DD') || '|' || cstockexcode x from provauctiondr where cdocno is not null order by cbooktype = 'RV' desc, cdocno, cbooktype"), "x"));
            // Six stock rows, two per XML row, all with p1access 11, the first number of invsys's
            // SM row.
            Assert.Equal(6, Db.Query("select * from provauctionstock where lsvoucherno like 'LV%' and p1access = 11").Rows.Count);
            // One module row per XML row, carrying the same book type and stock category as its
            // voucher.
            Assert.Equal(new[] { "20|70|securities", "21|71|accountwise", "20|82|securities" }, Db.Column(Db.Query("select cbooktype || '|' || ciedisno || '|' || cstockexcode x from provauctionmodule order by ciedisno"), "x"));
        }

        [Fact]
        public void SaveProvauctiondrWithoutStockExchangeAndItsChecks()
        {
            string lcFile = ProvauctionSetup();
            Shortage.Shortdelivery loShort = new Shortage.Shortdelivery();
            Velmera.branomex loVelmera = Db.Login();
            // With 0 as the stock exchange argument, every saved voucher stores nstockexchange 0.
            Assert.Equal("Saved Successfully", loShort.SaveProvauctiondr(loVelmera, lcFile, "RV", 0, Jun28, Jun28));
            Assert.Equal(new[] { "0" }, Db.Column(Db.Query("select distinct nstockexchange from provauctiondr where cdocno is not null"), "nstockexchange"));

            loVelmera = Db.Login();
            // An empty file name is refused.
            Assert.Null(loShort.SaveProvauctiondr(loVelmera, "", "RV", 0, Jun28, Jun28));
            Assert.Equal("Select Exported XML filename", loVelmera.gcErrormessage);

            loVelmera = Db.Login();
            // A missing file aborts with its path in the message and closes the connection.
            Assert.Null(loShort.SaveProvauctiondr(loVelmera, lcFile + ".none", "RV", 0, Jun28, Jun28));
            Assert.Equal("The file " + lcFile + ".none was not found. Aborting process...", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);

            // Reusing the closed login, a valid file fails at the connection check.
            Assert.Null(loShort.SaveProvauctiondr(loVelmera, lcFile, "RV", 0, Jun28, Jun28));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);

            // an insert that fails inside the transaction (a document number longer than its column): all of it is rolled back
            lcFile = ProvauctionSetup();
            DataTable loXml = new DataTable();
            loXml.ReadXml(lcFile);
            // Only the third row is changed, so the first two are inserted before the failure. The
            // zero count below shows that they were rolled back as well.
            loXml.Rows[2]["CDOCNO"] = "D3-2024-06-28-0000000001";
            loXml.WriteXml(lcFile, XmlWriteMode.WriteSchema);
            loVelmera = Db.Login();
            Assert.Null(loShort.SaveProvauctiondr(loVelmera, lcFile, "RV", 0, Jun28, Jun28));
            Assert.StartsWith("Error : ", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            Assert.Equal(0, Db.Query("select * from provauctiondr where cdocno is not null").Rows.Count);
        }
            // Short positions of firm 0001: internal (IC1) shorts of C1 in INFY and C3 in RELI, a flat C2, another
        // internal server's C6; cash shorts of C4 (settlement 201, pay-in 27 June) and C5 (202, pay-in 2 July).
        static Velmera.branomex PositioncloseoutSetup()
        {
            Velmera.branomex loVelmera = Db.Login();
            // Pay-in dates are 21 June for settlement 101, 27 June for 201 and 2 July for 202.
            // INFY closed at 105 on 20 June and 110 on 25 June; RELI and TCS have one close each.
            // Internal shorts: C1 in INFY sold 25 and bought 10, so short 15. C2 in TCS bought and
            // sold 5, so flat. C3 in RELI sold 4 and bought 2 at 300, so short 2. C6 belongs to
            // internal code IC2. The cash shorts are C4 (8 INFY in 201) and C5 (3 INFY in 202).
            Db.Exec("delete from shortpositions;\ndelete from positioncloseout;\ndelete from booklock where firmnumber = '0001';\ndelete from settlementmaster where firmnumber = '0001';\n" +
                "delete from sequence where firmnumber = '0001';\ndelete from closingrates where exchangecode = 'NSE';\n" +
                "insert into sequence (firmid, firmnumber, financialyear) values (1, '0001', '20242025');\n" +
                "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, payindate, closeflag) values " +
                "('0001', 2024, 'NSE', 'N', 101, 'CM', date '2024-06-21', 0), ('0001', 2024, 'NSE', 'N', 201, 'CM', date '2024-06-27', 0), ('0001', 2024, 'NSE', 'N', 202, 'CM', date '2024-07-02', 0);\n" +
                "insert into closingrates values ('NSE', 'INFY', date '2024-06-20', 105), ('NSE', 'INFY', date '2024-06-25', 110), ('NSE', 'RELI', date '2024-06-25', 250), ('NSE', 'TCS', date '2024-06-25', 500);\n" +
                "insert into shortpositions (firmnumber, exchangecode, booktypecode, settlementno, shorttype, internalcode, clientcode, clientname, scripcode, buysell, quantity, rate, transactiondate) values " +
                "('0001', 'NSE', 'N', 101, 'I', 'IC1', 'C1', 'Client One', 'INFY', 'B', 10, 100, date '2024-06-20'), ('0001', 'NSE', 'N', 101, 'I', 'IC1', 'C1', 'Client One', 'INFY', 'S', 25, 105, date '2024-06-20'), " +
                "('0001', 'NSE', 'N', 101, 'I', 'IC1', 'C2', 'Client Two', 'TCS', 'B', 5, 500, date '2024-06-20'), ('0001', 'NSE', 'N', 101, 'I', 'IC1', 'C2', 'Client Two', 'TCS', 'S', 5, 500, date '2024-06-20'), " +
                "('0001', 'NSE', 'N', 101, 'I', 'IC1', 'C3', 'Client Three', 'RELI', 'S', 4, 200, date '2024-06-20'), ('0001', 'NSE', 'N', 101, 'I', 'IC1', 'C3', 'Client Three', 'RELI', 'B', 2, 300, date '2024-06-20'), " +
                "('0001', 'NSE', 'N', 101, 'I', 'IC2', 'C6', 'Client Six', 'INFY', 'S', 1, 100, date '2024-06-20'), ('0001', 'NSE', 'N', 201, 'C', null, 'C4', 'Client Four', 'INFY', 'S', 8, 108, date '2024-06-26'), " +
                "('0001', 'NSE', 'N', 202, 'C', null, 'C5', 'Client Five', 'INFY', 'S', 3, 108, date '2024-06-26')");
            return loVelmera;
        }

        /// <summary>
        /// Builds "type|client|short qty|average|close|closeout rate" for each row. The 0.## format
        /// turns 121.00 into 121.
        /// </summary>
        static string[] Closeouts(DataTable loRows)
        {
            return loRows.Rows.Cast<DataRow>().Select(r => r["shorttype"] + "|" + r["clientcode"] + "|" + Convert.ToDecimal(r["shortqty"]).ToString("0.##") + "|" +
                Convert.ToDecimal(r["avgrate"]).ToString("0.##") + "|" + Convert.ToDecimal(r["closerate"]).ToString("0.##") + "|" + Convert.ToDecimal(r["closeoutrate"]).ToString("0.##")).ToArray();
        }

        [Fact]
        public void PositioncloseoutPricesShortsAtTheMarkedUpCloseOrTheAverage()
        {
            Velmera.branomex loVelmera = PositioncloseoutSetup();
            Shortage.Shortdelivery loShort = new Shortage.Shortdelivery();
            // Internal shorts are filtered by IC1, cash shorts by settlements 201 and 202, with a
            // markup of 10. The 1 before the filters decides how C3 is priced, as the call with 0
            // below shows.
            DataTable loRows = loShort.Positioncloseout(1, 0, "", "", "", 1, " and i.internalcode = 'IC1'", " and s.settlementno in (201, 202)", loVelmera, new AldeRia.branomex(), 10, Jun28);
            // C1: short 15, close 110 (INFY's latest close, not 105), 110 × 1.10 = 121, above its
            // average 100. C3: short 2, average 300, close 250; 250 × 1.10 = 275 is below 300, so
            // 300 is kept. C4's cash short has average 0 and gets 121. C5 is missing because its
            // pay-in of 2 July is after 28 June. C2 is flat and C6 is outside IC1.
            Assert.Equal(new[] { "I|C1|15|100|110|121", "I|C3|2|300|250|300", "C|C4|8|0|110|121" }, Closeouts(loRows));
            // 15 × 121 = 1815.
            Assert.Equal(1815m, Convert.ToDecimal(loRows.Rows[0]["markupvalue"]));
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);

            loVelmera = Db.Login();
            // With 0 and an as-of date of 5 July, C3 takes the marked-up close 275 instead of its
            // average, and C5 appears because its pay-in of 2 July has passed.
            loRows = loShort.Positioncloseout(1, 0, "", "", "", 0, " and i.internalcode = 'IC1'", " and s.settlementno in (201, 202)", loVelmera, new AldeRia.branomex(), 10, new DateTime(2024, 7, 5));
            Assert.Equal(new[] { "I|C1|15|100|110|121", "I|C3|2|300|250|275", "C|C4|8|0|110|121", "C|C5|3|0|110|121" }, Closeouts(loRows));
        }

        [Fact]
        public void PositioncloseoutLeavesOutClosedAndLockedPositionsAndChecksItsFilters()
        {
            Velmera.branomex loVelmera = PositioncloseoutSetup();
            // C1's INFY short in settlement 101 already has a closeout row, and settlement 201 is
            // locked with Y.
            Db.Exec("insert into positioncloseout (firmnumber, exchange, booktypecode, recordno, accountnumber, transactiontype) values ('0001', 'NSE', 'N', 101, 'C1', 'INFY');\n" +
                "insert into booklock (firmnumber, exchangecode, booktypecode, vallan, locked) values ('0001', 'NSE', 'N', 201, 'Y')");
            Shortage.Shortdelivery loShort = new Shortage.Shortdelivery();
            DataTable loRows = loShort.Positioncloseout(1, 0, "", "", "", 1, " and i.internalcode = 'IC1'", " and s.settlementno in (201, 202)", loVelmera, new AldeRia.branomex(), 10, Jun28);
            // C1 is left out for its existing closeout and C4 for the locked settlement 201; C5 is
            // still before its pay-in. Only C3 remains.
            Assert.Equal(new[] { "I|C3|2|300|250|300" }, Closeouts(loRows));

            loVelmera = Db.Login();
            // Nothing matches IC9 or settlement 203, so null is returned with "No Records Found".
            Assert.Null(loShort.Positioncloseout(1, 0, "", "", "", 1, " and i.internalcode = 'IC9'", " and s.settlementno in (203)", loVelmera, new AldeRia.branomex(), 10, Jun28));
            Assert.Equal("No Records Found", loVelmera.gcErrormessage);

            loVelmera = Db.Login();
            // The internal settlement filter is the seventh argument and is checked before the
            // cash one.
            Assert.Null(loShort.Positioncloseout(1, 0, "", "", "", 1, "", " and 1 = 1", loVelmera, new AldeRia.branomex(), 10, Jun28));
            Assert.Equal("Please select the internal settlement filter", loVelmera.gcErrormessage);

            loVelmera = Db.Login();
            // An empty cash settlement filter gets its own message and also closes the connection.
            Assert.Null(loShort.Positioncloseout(1, 0, "", "", "", 1, " and 1 = 1", "", loVelmera, new AldeRia.branomex(), 10, Jun28));
            Assert.Equal("Please select the cash settlement filter", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);

            // Reusing the closed login with both filters given reaches the connection check.
            Assert.Null(loShort.Positioncloseout(1, 0, "", "", "", 1, " and 1 = 1", " and 1 = 1", loVelmera, new AldeRia.branomex(), 10, Jun28));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }

        // Clients C1 (branch 01, family F1), C3 (02, F1) and C4 (01, F2): a login of branch 01 sees C1 and C4 only; a sub-HO
        // login of 01 with the family filter F1 (branches 01 and 02) sees C1 and C3 only.
        [Fact]
        public void PositioncloseoutOfABranchLoginKeepsToItsClients()
        {
            PositioncloseoutSetup();
            // These client rows use finyear 202400 and are the ones that place C1, C3 and C4 in
            // branches and families for the branch login.
            Db.Exec("delete from dt_i_usermaster where clientkeyname in ('C1', 'C3', 'C4');\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, branchid, familycode) values ('0001', 202400, 'C1', '01', 'F1'), ('0001', 202400, 'C3', '02', 'F1'), ('0001', 202400, 'C4', '01', 'F2')");
            Shortage.Shortdelivery loShort = new Shortage.Shortdelivery();
            // The branch login of 01 sees C1 and the cash short of C4. C3 of branch 02 drops out.
            DataTable loRows = loShort.Positioncloseout(1, 0, "", "", "", 1, " and i.internalcode = 'IC1'", " and s.settlementno in (201, 202)", Db.BranchLogin("C01", "01", 0), new AldeRia.branomex(), 10, Jun28);
            Assert.Equal(new[] { "I|C1|15|100|110|121", "C|C4|8|0|110|121" }, Closeouts(loRows));

            // A sub-HO branch login of 01 with only the family filter switched on, and F1 as its
            // filter code.
            Db.Exec("delete from dt_branchlogin;\ndelete from dt_loginfilter;\n" +
                "insert into dt_branchlogin (firmnumber, userkey, branchcode, subhologin, familyfilter, subfamilyfilter, dealerfilter, teamleaderfilter, introducerfilter, relationshipfilter, curdealerfilter, crossdealerfilter) values ('0001', 'datum', '01', 1, 1, 0, 0, 0, 0, 0, 0, 0);\n" +
                "insert into dt_loginfilter (firmnumber, userkey, filtercode) values ('0001', 'datum', 'F1')");
            // Db.Login with the branch code and true takes the branch-login path that reads the
            // dt_branchlogin and dt_loginfilter rows just inserted.
            Velmera.branomex loVelmera = Db.Login("C01", true);
            loRows = loShort.Positioncloseout(1, 0, "", "", "", 1, " and i.internalcode = 'IC1'", " and s.settlementno in (201, 202)", loVelmera, new AldeRia.branomex(), 10, Jun28);
            // Cleanup runs before the assertion, so a failing assert cannot leave branch-login and
            // filter rows behind for other tests.
            Db.Exec("delete from dt_branchlogin;\ndelete from dt_loginfilter;\ndelete from dt_i_usermaster where finyear = 202400 and clientkeyname in ('C1', 'C3', 'C4')");
            // C4 of family F2 drops out. C3, in branch 02 but family F1, is now kept at its
            // average 300.
            Assert.Equal(new[] { "I|C1|15|100|110|121", "I|C3|2|300|250|300" }, Closeouts(loRows));
        }
        // Deliveryposition checks its settlement and RMS filters and the connection before its SQL.
        [Fact]
        public void DeliverypositionChecksItsFilters()
        {
            Shortage.Shortdelivery loShort = new Shortage.Shortdelivery();
            Velmera.branomex loVelmera = Db.Login();
            // The tenth argument is the settlement filter. Empty here, it is refused even though
            // the other filters are given, and the connection is closed.
            Assert.Null(loShort.Deliveryposition(1, 0, "", "", "", " and 1 = 1", " and 1 = 1", " and 1 = 1", loVelmera, "", "", "", "", "", "", "", "", "", "", ""));
            Assert.Equal("Please Select atleast one item from the settlement filter.", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            loVelmera = Db.Login();
            // With the tenth argument given, an empty eighth argument fails as the RMS filter.
            Assert.Null(loShort.Deliveryposition(1, 0, "", "", "", " and 1 = 1", " and 1 = 1", "", loVelmera, " and 1 = 1", "", "", "", "", "", "", "", "", "", ""));
            Assert.Equal("Please Select atleast one item from the RMS filter.", loVelmera.gcErrormessage);
            // All filters given on the closed login: the job stops at opening its connection.
            Assert.Null(loShort.Deliveryposition(1, 0, "", "", "", " and 1 = 1", " and 1 = 1", " and 1 = 1", loVelmera, " and 1 = 1", "", "", "", "", "", "", "", "", "", ""));
            Assert.Equal("Error In Open Connection", loVelmera.gcErrormessage);
        }

        // Shortages of NSE settlement 101: C1 short 60 of INFY, C2 short 50 of TCS, C3 fully delivered; notional
        // demat transfers of sub-broker SB1 (C1, 70 shares) and SB2 (C2, 20 shares, segment S).
        static void NotionalSetup()
        {
            // C1's INFY obligation of 100 with 40 delivered leaves 60 short. C2's TCS obligation
            // of 50 with none delivered leaves 50 short. C3 delivered all 10. The notional
            // transfers are C1's 70 under sub-broker SB1 (code A, segment N) and C2's 20 under SB2
            // (code B, segment S).
            Db.Exec("delete from clientdelivery;\ndelete from physicaldelivery;\ndelete from dematdelivery;\ndelete from notionaldemat;\ndelete from tmp_filename;\n" +
                "delete from dt_i_usermaster where clientkeyname like 'C_';\ndelete from scripmst where exchangecode = 'NSE';\ndelete from companydetails where firmnumber = '0001';\n" +
                "delete from shortageaffixformat where firmnumber = '0001';\ndelete from settlementmaster;\n" +
                "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, closeflag) values ('0001', 2024, 'NSE', 'N', 101, 'CM', 0);\n" +
                "insert into companydetails (firmnumber, financialyear, companyname) values ('0001', '20242025', 'Datum Broking');\ninsert into shortageaffixformat values ('0001', 'NSE');\n" +
                "insert into scripmst (exchangecode, scripcode, scripname) values ('NSE', 'INFY', 'Infosys'), ('NSE', 'TCS', 'TCS'), ('NSE', 'RELI', 'Reliance');\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, email, emailflag, activeflag) values ('0001', 2024, 'C1', 'Client One', 'c1@x.in', 'Y', 'Y'), " +
                "('0001', 2024, 'C2', 'Client Two', 'c2@x.in', 'Y', 'Y'), ('0001', 2024, 'C3', 'Client Three', 'c3@x.in', 'Y', 'Y');\n" +
                "insert into clientdelivery (firmnumber, exchange, settlement_type, recordno, clientcode, scripcode, isin, branchcode, productcode, obligationqty, deliveredqty) values " +
                "('0001', 'NSE', 'N', 101, 'C1', 'INFY', 'INE009A01021', 'BR1', 1, 100, 40), ('0001', 'NSE', 'N', 101, 'C2', 'TCS', 'INE467B01029', 'BR1', 1, 50, 0), " +
                "('0001', 'NSE', 'N', 101, 'C3', 'RELI', 'INE002A01018', 'BR1', 1, 10, 10);\n" +
                "insert into notionaldemat values ('0001', 2024, 'C1', 'INFY', 'INE009A01021', 'NSE', 101, 'N', 'SB1', 'A', 'IN300001', 70), ('0001', 2024, 'C2', 'TCS', 'INE467B01029', 'NSE', 101, 'S', 'SB2', 'B', 'IN300002', 20)");
        }

        [Fact]
        public void NotionaldematfileWritesOneFileASubBroker()
        {
            NotionalSetup();
            Velmera.branomex loVelmera = Db.Login();
            string lcPath = Path.Combine(Path.GetTempPath(), "datum_notional" + Guid.NewGuid().ToString("N"));
            DataTable loFiles;
            // "Y" is the shortage-criteria argument the next test shows being refused as "N". NSE,
            // N and 101 name the settlement, and the recordno filter keeps it to 101.
            DataTable loRows = new Shortage.Shortdelivery().Notionaldematfile(1, 0, "", "", "", "Y", "NSE", "N", 101, " and a.exchange = 'NSE'", " and 1 = 1", " and 1 = 1", loVelmera, " and a.recordno in (101)", new AldeRia.branomex(), out loFiles, lcPath, Jun28);
            Assert.True(loRows != null, loVelmera.gcErrormessage);
            // C3 is fully delivered and has no notional row, so only C1 and C2 are returned.
            Assert.Equal(new[] { "C1", "C2" }, Db.Column(loRows, "clientkeyname"));
            string[] laFiles = Db.Column(loFiles, "filename");
            // One file per sub-broker: its code, the letter code, the settlement, -N-, the trimmed
            // user id and .csv. The order of the names is compared as returned.
            Assert.Equal(new[] { "SB1A101-N-" + loVelmera.gcUserid.Trim() + ".csv", "SB2B101-N-" + loVelmera.gcUserid.Trim() + ".csv" }, laFiles.Select(Path.GetFileName).ToArray());
            // C1's quantity is 60, its short, and not its notional 70. C2's is 20, its notional,
            // and not its short of 50. For C2's segment S row the settlement field reads 2425101
            // rather than 101.
            Assert.Equal(new[] { "1,C1,101,INE009A01021,1,28/06/2024,60,NSE,IN300001," }, File.ReadAllLines(laFiles[0]));
            Assert.Equal(new[] { "2,C2,2425101,INE467B01029,2,28/06/2024,20,NSE,IN300002," }, File.ReadAllLines(laFiles[1]));
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);

            loVelmera = Db.Login();
            // No settlement 102 rows exist, so null is returned. The message ends with a full
            // stop, unlike the other jobs' "No Records Found".
            Assert.Null(new Shortage.Shortdelivery().Notionaldematfile(1, 0, "", "", "", "Y", "NSE", "N", 101, " and a.exchange = 'NSE'", " and 1 = 1", " and 1 = 1", loVelmera, " and a.recordno in (102)", new AldeRia.branomex(), out loFiles, lcPath, Jun28));
            Assert.Equal("No Records Found.", loVelmera.gcErrormessage);
        }

        [Fact]
        public void NotionaldematfileChecksItsFiltersAndCriteria()
        {
            Shortage.Shortdelivery loShort = new Shortage.Shortdelivery();
            DataTable loFiles;
            Velmera.branomex loVelmera = Db.Login();
            // An empty settlement filter is the fourteenth argument, with no output path given.
            Assert.Null(loShort.Notionaldematfile(1, 0, "", "", "", "Y", "NSE", "N", 101, " and 1 = 1", " and 1 = 1", " and 1 = 1", loVelmera, "", new AldeRia.branomex(), out loFiles, "", Jun28));
            Assert.Equal("Settlement filter not found. Please contact software support.", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            // Criteria "N" is refused by name, and the connection is closed.
            Assert.Null(loShort.Notionaldematfile(1, 0, "", "", "", "N", "NSE", "N", 101, " and 1 = 1", " and 1 = 1", " and 1 = 1", loVelmera, " and 1 = 1", new AldeRia.branomex(), out loFiles, "", Jun28));
            Assert.Equal("Issue with parameter tcShortagecriteria - Notionaldematfile .  Contact Software Support", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            // Same closed login: the job reports that the connection cannot be opened.
            Assert.Null(loShort.Notionaldematfile(1, 0, "", "", "", "Y", "NSE", "N", 101, " and 1 = 1", " and 1 = 1", " and 1 = 1", loVelmera, " and 1 = 1", new AldeRia.branomex(), out loFiles, "", Jun28));
            Assert.Equal("ERROR_2 OPENING THE CONNECTION - Notionaldematfile ", loVelmera.gcErrormessage);
        }

        // Cash shorts of settlement 201 (C4 in INFY, C5 in TCS bought at 520), one of settlement 203 (not in the
        // filter), an internal short of C1 (IC1, settlement 101) and one of another internal server (IC2).
        static Velmera.branomex ProvisionalSetup()
        {
            // Cash shorts of settlement 201: C4 sold 8 INFY; C5 bought 2 TCS at 520 and sold 5 at
            // 510, so short 3. Settlement 203 is outside the filter. Internal: C1 short 15 INFY
            // for IC1, and C6 under IC2. INFY has a standard rate of 120 and TCS none. City and
            // branch come from dt_i_usermaster and client2.
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec("delete from shortpositions;\ndelete from positioncloseout;\ndelete from booklock where firmnumber = '0001';\ndelete from settlementmaster where firmnumber = '0001';\n" +
                "delete from closingrates where exchangecode = 'NSE';\ndelete from standardrates;\ndelete from client2 where party_code like 'C_';\ndelete from dt_i_usermaster where clientkeyname like 'C_';\n" +
                "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, closeflag) values ('0001', 2024, 'NSE', 'N', 101, 'CM', 0), ('0001', 2024, 'NSE', 'N', 201, 'CM', 0), ('0001', 2024, 'NSE', 'N', 203, 'CM', 0);\n" +
                "insert into closingrates values ('NSE', 'INFY', date '2024-06-20', 105), ('NSE', 'INFY', date '2024-06-25', 110), ('NSE', 'TCS', date '2024-06-25', 500);\n" +
                "insert into standardrates values ('NSE', 'INFY', 120);\n" +
                "insert into client2 (party_code, party_name, branch_code) values ('C1', 'Client One', 'BR1'), ('C4', 'Client Four', 'BR1'), ('C5', 'Client Five', 'BR2');\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, city) values ('0001', 2024, 'C1', 'Client One', 'Pune'), ('0001', 2024, 'C4', 'Client Four', 'Mumbai'), ('0001', 2024, 'C5', 'Client Five', 'Delhi');\n" +
                "insert into shortpositions (firmnumber, exchangecode, booktypecode, settlementno, shorttype, internalcode, clientcode, clientname, scripcode, buysell, quantity, rate, transactiondate) values " +
                "('0001', 'NSE', 'N', 201, 'C', null, 'C4', 'Client Four', 'INFY', 'S', 8, 108, date '2024-06-26'), ('0001', 'NSE', 'N', 201, 'C', null, 'C5', 'Client Five', 'TCS', 'B', 2, 520, date '2024-06-26'), " +
                "('0001', 'NSE', 'N', 201, 'C', null, 'C5', 'Client Five', 'TCS', 'S', 5, 510, date '2024-06-26'), ('0001', 'NSE', 'N', 203, 'C', null, 'C4', 'Client Four', 'INFY', 'S', 1, 108, date '2024-06-26'), " +
                "('0001', 'NSE', 'N', 101, 'I', 'IC1', 'C1', 'Client One', 'INFY', 'S', 25, 105, date '2024-06-20'), ('0001', 'NSE', 'N', 101, 'I', 'IC1', 'C1', 'Client One', 'INFY', 'B', 10, 100, date '2024-06-20'), " +
                "('0001', 'NSE', 'N', 101, 'I', 'IC2', 'C6', 'Client Six', 'INFY', 'S', 1, 100, date '2024-06-20')");
            return loVelmera;
        }

        /// <summary>
        /// Builds "type|party|short qty|standard auction rate|closeout rate|auction value|city" for
        /// each row, with 0.## to drop trailing zeros.
        /// </summary>
        static string[] Auctions(DataTable loRows)
        {
            return loRows.Rows.Cast<DataRow>().Select(r => r["shortagetype"] + "|" + r["party_code"] + "|" + Convert.ToDecimal(r["shortqty"]).ToString("0.##") + "|" + Convert.ToDecimal(r["stdauctionrate"]).ToString("0.##") + "|" +
                Convert.ToDecimal(r["closeoutrate"]).ToString("0.##") + "|" + Convert.ToDecimal(r["auctionvalue"]).ToString("0.##") + "|" + r["city"]).ToArray();
        }

        [Fact]
        public void ProvisionalauctiondrPricesSettlementAndAuctionShorts()
        {
            Velmera.branomex loVelmera = ProvisionalSetup();
            Shortage.Shortdelivery loShort = new Shortage.Shortdelivery();
            // With the sixth argument 1 and both trailing flags 1, a markup of 10 applies to
            // INFY's standard rate 120, giving 132.
            DataTable loRows = loShort.Provisionalauctiondr(1, 0, "", "", "", 1, " and i.internalcode = 'IC1'", " and i.settlementno in (201, 202)", loVelmera, new AldeRia.branomex(), 10, Jun28, 1, 1);
            // C1's internal short is priced as an Auction: 15 × 132 = 1980. C4: 8 × 132 = 1056.
            // C5's TCS, with no standard rate, shows 500 and a closeout of 520, its buy rate, with
            // a value of 3 × 500 = 1500.
            Assert.Equal(new[] { "Auction|C1|15|132|132|1980|Pune", "Settlement|C4|8|132|132|1056|Mumbai", "Settlement|C5|3|500|520|1500|Delhi" }, Auctions(loRows));
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);

            loVelmera = Db.Login();
            // With the sixth argument and both flags set to 0, C1's internal short drops out and
            // INFY is priced at its close 110 with no markup.
            loRows = loShort.Provisionalauctiondr(1, 0, "", "", "", 0, " and i.internalcode = 'IC1'", " and i.settlementno in (201, 202)", loVelmera, new AldeRia.branomex(), 10, Jun28, 0, 0);
            // C4: 8 × 110 = 880. C5 keeps 500 throughout and is still valued at 3 × 500 = 1500.
            Assert.Equal(new[] { "Settlement|C4|8|110|110|880|Mumbai", "Settlement|C5|3|500|500|1500|Delhi" }, Auctions(loRows));

            loVelmera = Db.Login();
            // Settlement 202 has no shorts, so null comes back. The message has a trailing space.
            Assert.Null(loShort.Provisionalauctiondr(1, 0, "", "", "", 0, " and i.internalcode = 'IC1'", " and i.settlementno in (202)", loVelmera, new AldeRia.branomex(), 10, Jun28, 0, 0));
            Assert.Equal("No record found ", loVelmera.gcErrormessage);
        }

        [Fact]
        public void ProvisionalauctiondrChecksItsSettlementFilters()
        {
            Shortage.Shortdelivery loShort = new Shortage.Shortdelivery();
            Velmera.branomex loVelmera = Db.Login();
            // An empty internal settlement filter is refused first.
            Assert.Null(loShort.Provisionalauctiondr(1, 0, "", "", "", 1, "", " and 1 = 1", loVelmera, new AldeRia.branomex(), 10, Jun28, 1, 0));
            Assert.Equal("Internal settlement can not pass empty.", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            // An empty cash settlement filter is refused and the connection closed.
            Assert.Null(loShort.Provisionalauctiondr(1, 0, "", "", "", 1, " and 1 = 1", "", loVelmera, new AldeRia.branomex(), 10, Jun28, 1, 0));
            Assert.Equal("Cash settlement can not pass empty.", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            // With both filters given on the closed login, the connection check answers.
            Assert.Null(loShort.Provisionalauctiondr(1, 0, "", "", "", 1, " and 1 = 1", " and 1 = 1", loVelmera, new AldeRia.branomex(), 10, Jun28, 1, 0));
            Assert.Equal("Connection is empty, Re-login.", loVelmera.gcErrormessage);
        }

        // ProbableShortagedeliveries reads the settlement (getSettlementmaster, "No of records fetched") and
        // then needs the firm's affix formats ("demat banks") before its report SQL.
        [Fact]
        public void ProbableShortagedeliveriesNeedsASettlementAndADematBank()
        {
            // The firm's affix formats are deleted, which leaves no demat bank for the job.
            Db.Exec("delete from settlementmaster where firmnumber = '0001';\ndelete from shortageaffixformat where firmnumber = '0001';\n" +
                "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, closeflag) values ('0001', 2024, 'NSE', 'N', 101, 'CM', 0), ('0001', 2024, 'NSE', 'N', 102, 'CM', 0)");
            Shortage.Shortdelivery loShort = new Shortage.Shortdelivery();
            Velmera.branomex loVelmera = Db.Login();
            // The settlement is found, but without affix formats the job stops with "No Demat Bank
            // Added". Its messages carry an OLD: prefix.
            Assert.Null(loShort.ProbableShortagedeliveries(1, 0, "", "", "", "NSE", "N", 101, " and 1 = 1", " and 1 = 1", " and 1 = 1", loVelmera, " and 1 = 1", new AldeRia.branomex(), Jun28, Jun28));
            Assert.Equal("OLD: No Demat Bank Added", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            loVelmera = Db.Login();
            // An empty thirteenth argument fails as the settlement party filter.
            Assert.Null(loShort.ProbableShortagedeliveries(1, 0, "", "", "", "NSE", "N", 101, " and 1 = 1", " and 1 = 1", " and 1 = 1", loVelmera, "", new AldeRia.branomex(), Jun28, Jun28));
            Assert.Equal("OLD: Select Atleast 1 party in settlement filter.", loVelmera.gcErrormessage);
            // Reusing the closed login reaches the connection check.
            Assert.Null(loShort.ProbableShortagedeliveries(1, 0, "", "", "", "NSE", "N", 101, " and 1 = 1", " and 1 = 1", " and 1 = 1", loVelmera, " and 1 = 1", new AldeRia.branomex(), Jun28, Jun28));
            Assert.Equal("OLD: Connection not available", loVelmera.gcErrormessage);
        }

        [Fact]
        public void DematreversalChecksItsFilters()
        {
            Shortage.Shortdelivery loShort = new Shortage.Shortdelivery();
            Velmera.branomex loVelmera = Db.Login();
            // The internal settlement filter is the sixth argument and the demat one the seventh;
            // each empty value gets its own message.
            Assert.Null(loShort.Dematreversal(1, 0, "", "", "", "", " and 1 = 1", loVelmera, new AldeRia.branomex(), "IC1"));
            Assert.Equal("Please select the internal settlement filter", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            Assert.Null(loShort.Dematreversal(1, 0, "", "", "", " and 1 = 1", "", loVelmera, new AldeRia.branomex(), "IC1"));
            Assert.Equal("Please select the demat settlement filter", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            // Both filters given on the closed login: the connection check answers with ERROR:99.
            Assert.Null(loShort.Dematreversal(1, 0, "", "", "", " and 1 = 1", " and 1 = 1", loVelmera, new AldeRia.branomex(), "IC1"));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }

        // Demat charges of firm 0001 (settlements 101/102) against internal settlements 201 (NSE, D1 -> IC1) and
        // 202 (BSE, D2 -> IC2; D2 inactive): D1's two NSE charges, D2's BSE charge; D3 has no internal settlement.
        static void DematreversalSetup2()
        {
            // D1's NSE charges are 80 + 15 + 5 on 12 June and 20 on 13 June. D2's BSE charge is 50
            // with book type 4 and branch 02. D3 has an NSE charge but no internal settlement.
            // demataccount gives NSE the account centre AC1.
            Db.Exec("delete from internalsettlement;\ndelete from dematcharges;\ndelete from demataccount;\n" +
                "delete from dt_i_usermaster where clientkeyname in ('D1', 'D2', 'D3');\ndelete from settlementmaster where firmnumber = '0001';\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, branchid, clientname, activeflag) values ('0001', 2024, 'D1', '01', 'Client One', 'Y'), ('0001', 2024, 'D2', '02', 'Client Two', 'N'), ('0001', 2024, 'D3', '01', 'Client Three', 'Y');\n" +
                "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno) values ('0001', 2024, 'NSE', 'N', 101), ('0001', 2024, 'BSE', 'N', 102);\n" +
                "insert into internalsettlement values ('0001', 2024, 'NSE', 201, 'N', 'IC1', 'D1', 100, 'A', date '2024-06-10'), ('0001', 2024, 'BSE', 202, 'N', 'IC2', 'D2', 50, 'A', date '2024-06-11');\n" +
                "insert into dematcharges values ('0001', 2024, 'NSE', 101, 'N', 'D1', 'IN300001', 3, '01', 80, 15, 5, date '2024-06-12'), ('0001', 2024, 'NSE', 101, 'N', 'D1', 'IN300001', 3, '01', 20, 0, 0, date '2024-06-13'), " +
                "('0001', 2024, 'BSE', 102, 'N', 'D2', '12000001', 4, '02', 50, 0, 0, date '2024-06-12'), ('0001', 2024, 'NSE', 101, 'N', 'D3', 'IN300003', 3, '01', 30, 0, 0, date '2024-06-12');\n" +
                "insert into demataccount values ('0001', 2024, 'NSE', 'AC1')");
        }

        [Fact]
        public void DematreversalSumsTheChargesToReverseAClient()
        {
            DematreversalSetup2();
            Velmera.branomex loVelmera = Db.Login();
            // An empty internal code puts no limit on the internal settlements, so both IC1 and
            // IC2 come back.
            DataTable loRows = new Shortage.Shortdelivery().Dematreversal(1, 0, "", "", "", " and i.settlementno in (201, 202)", " and y.settlementno in (101, 102)", loVelmera, new AldeRia.branomex(), "");
            // BSE comes before NSE in the returned order. D2 is listed although its activeflag is
            // N.
            Assert.Equal(new[] { "BSE", "NSE" }, Db.Column(loRows, "id"));
            Assert.Equal(new[] { "D2", "D1" }, Db.Column(loRows, "accode"));
            Assert.Equal(new[] { "IC2", "IC1" }, Db.Column(loRows, "branchcode"));
            // The BSE row shows its charge's branch 02. The NSE row shows AC1 from demataccount.
            Assert.Equal(new[] { "02", "AC1" }, Db.Column(loRows, "accountcenter"));
            // D1's total is 80 + 15 + 5 + 20 = 120.00. D2's is 50.00. D3 is absent because it has
            // no internal settlement.
            Assert.Equal(new[] { "50.00", "120.00" }, Db.Column(loRows, "totalbrokerage"));
            Assert.Equal(new[] { "4", "3" }, Db.Column(loRows, "booktype"));
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        [Fact]
        public void DematreversalKeepsToTheInternalCodeAndTheFilters()
        {
            DematreversalSetup2();
            Shortage.Shortdelivery loShort = new Shortage.Shortdelivery();
            Velmera.branomex loVelmera = Db.Login();
            // IC1 keeps only D1's internal settlement.
            DataTable loRows = loShort.Dematreversal(1, 0, "", "", "", " and i.settlementno in (201, 202)", " and y.settlementno in (101, 102)", loVelmera, new AldeRia.branomex(), "IC1");
            Assert.Equal(new[] { "D1" }, Db.Column(loRows, "accode"));

            // a login of branch 01 sees its own clients only
            Db.Exec("delete from dt_branchlogin;\ninsert into dt_branchlogin (firmnumber, userkey, branchcode, subhologin) values ('0001', 'datum', '01', 0)");
            loVelmera = Db.Login("C01");
            loRows = loShort.Dematreversal(1, 0, "", "", "", " and i.settlementno in (201, 202)", " and y.settlementno in (101, 102)", loVelmera, new AldeRia.branomex(), "");
            // Cleanup runs before the assertion, so a failure cannot leave the branch login
            // behind.
            Db.Exec("delete from dt_branchlogin");
            // D2 belongs to branch 02, and D3 has no internal settlement, so D1 is the only one
            // left.
            Assert.Equal(new[] { "D1" }, Db.Column(loRows, "accode"));

            // a sub-branch login with a family filter (family F1 of D1 and D9, branches 01 and 02) sees its family's clients only
            Db.Exec("delete from dt_branchlogin;\ndelete from dt_loginfilter;\ndelete from dt_i_usermaster where clientkeyname = 'D9';\nupdate dt_i_usermaster set familycode = 'F1' where clientkeyname = 'D1';\n" +
                "insert into dt_branchlogin (firmnumber, userkey, branchcode, subhologin, familyfilter, subfamilyfilter, dealerfilter, teamleaderfilter, introducerfilter, relationshipfilter, curdealerfilter, crossdealerfilter) values ('0001', 'datum', '01', 1, 1, 0, 0, 0, 0, 0, 0, 0);\n" +
                "insert into dt_loginfilter (firmnumber, userkey, filtercode) values ('0001', 'datum', 'F1');\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, branchid, familycode) values ('0001', 202400, 'D1', '01', 'F1'), ('0001', 202400, 'D9', '02', 'F1')");
            loVelmera = Db.Login("C01", true);
            loRows = loShort.Dematreversal(1, 0, "", "", "", " and i.settlementno in (201, 202)", " and y.settlementno in (101, 102)", loVelmera, new AldeRia.branomex(), "");
            Db.Exec("delete from dt_branchlogin;\ndelete from dt_loginfilter;\ndelete from dt_i_usermaster where finyear = 202400 and clientkeyname in ('D1', 'D9')");
            // Only D1 has charges and an internal settlement within the family, so it is the only
            // row.
            Assert.Equal(new[] { "D1" }, Db.Column(loRows, "accode"));

            loVelmera = Db.Login();
            // Settlement 103 has no charges, so null comes back with "No Records Found".
            Assert.Null(loShort.Dematreversal(1, 0, "", "", "", " and i.settlementno in (201, 202)", " and y.settlementno in (103)", loVelmera, new AldeRia.branomex(), ""));
            Assert.Equal("No Records Found", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);

            loVelmera = Db.Login();
            // A filter naming a column that does not exist makes the query fail. The job returns
            // null, with a message starting "Error", and closes the connection.
            Assert.Null(loShort.Dematreversal(1, 0, "", "", "", " and i.nosuchcolumn = 1", " and y.settlementno in (101)", loVelmera, new AldeRia.branomex(), ""));
            Assert.StartsWith("Error", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        // Internal shortages of 28/06 (C1 and C2 in NSE 301 SCR1 against IC1), the clients' short deliveries (C1 80, C2 30)
        // and IC1's buy-in trades of 01/07 under code B1 (50 @ 60 and 30 @ 70 at terminal T2), one under B2; C1 sold 100 @ 55.
        static Velmera.branomex BuyreversalRowsSetup()
        {
            // C1's obligation in SCR1 is 100 with 20 delivered, so short 80 at market rate 50.
            // C2's is 40 with 10 delivered, so short 30 at 80. IC1's B1 buy-ins on 1 July are 50
            // at 60 (10:00) and 30 at 70 (14:00). Settlement 302 has its own B2 buy-in. C1's sale
            // of 100 at 55 on 24 June is the only trade with no buy-in code.
            Db.Exec("delete from internalsettlement;\ndelete from clientdelivery;\ndelete from cashtrades;\ndelete from dt_i_usermaster where clientkeyname in ('C1', 'C2', 'IC1');\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, branchid, clientname, email, activeflag) values ('0001', 2024, 'C1', '01', 'Client One', 'c1@x.in', 'Y'), ('0001', 2024, 'C2', '02', 'Client Two', 'c2@x.in', 'Y'), ('0001', 2024, 'IC1', '01', 'Internal One', '', 'Y');\n" +
                "insert into internalsettlement (firmnumber, financialyear, exchange, settlementno, settlement_type, internalcode, clientcode, quantity, status, trandate, scripcode) values " +
                "('0001', 2024, 'NSE', 301, 'N', 'IC1', 'C1', 100, 'A', date '2024-06-28', 'SCR1'), ('0001', 2024, 'NSE', 301, 'N', 'IC1', 'C2', 40, 'A', date '2024-06-28', 'SCR1'), ('0001', 2024, 'NSE', 302, 'N', 'IC1', 'C2', 10, 'A', date '2024-06-27', 'SCR2');\n" +
                "insert into clientdelivery (firmnumber, finyear, exchange, settlement_type, recordno, clientcode, scripcode, branchcode, obligationqty, deliveredqty, marketrate, deliverydate) values " +
                "('0001', 2024, 'NSE', 'N', 301, 'C1', 'SCR1', 'B1', 100, 20, 50, date '2024-06-27'), ('0001', 2024, 'NSE', 'N', 301, 'C2', 'SCR1', 'B1', 40, 10, 80, date '2024-06-27'), ('0001', 2024, 'NSE', 'N', 302, 'C2', 'SCR2', 'B1', 10, 0, 5, date '2024-06-27');\n" +
                "insert into cashtrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, buysell, tradetype, quantity, marketrate, terminalid, tradetime, buyincode) values " +
                "('0001', 'NSE', 'N', 301, date '2024-07-01', 'IC1', 'SCR1', 'B', 'A', 50, 60, 'T2', timestamp '2024-07-01 10:00:00', 'B1'), ('0001', 'NSE', 'N', 301, date '2024-07-01', 'IC1', 'SCR1', 'B', 'A', 30, 70, 'T2', timestamp '2024-07-01 14:00:00', 'B1'), " +
                "('0001', 'NSE', 'N', 302, date '2024-07-01', 'IC1', 'SCR2', 'B', 'A', 10, 9, 'T2', timestamp '2024-07-01 10:00:00', 'B2'), ('0001', 'NSE', 'N', 301, date '2024-06-24', 'C1', 'SCR1', 'S', 'N', 100, 55, 'T2', timestamp '2024-06-24 10:00:00', null)");
            return Db.Login();
        }

        /// <summary>
        /// Rounds to four places so that rates read back from numeric columns compare equal to the
        /// decimals written in the test.
        /// </summary>
        static decimal[] Amounts(DataTable loTable, string tcColumn)
        {
            return loTable.Rows.Cast<DataRow>().Select(r => Math.Round(Convert.ToDecimal(r[tcColumn]), 4)).ToArray();
        }

        [Fact]
        public void BuyreversalPricesTheBoughtInShortsAtTheMarkedUpRate()
        {
            Velmera.branomex loVelmera = BuyreversalRowsSetup();
            // Buy-in code B1 on 1 July with a markup of 10, and no terminal or time limits.
            DataTable loRows = new Shortage.Shortdelivery().Buyreversal(1, 0, "", "", "", 1, loVelmera, new AldeRia.branomex(), 10, Jun28, new DateTime(2024, 7, 1), 1, 0, "B1", "", 0, "", "", "");
            Assert.Equal(new[] { "C1", "C2" }, Db.Column(loRows, "clientcode"));
            Assert.Equal(new[] { "Internal One", "Internal One" }, Db.Column(loRows, "internalname"));
            Assert.Equal(new[] { 80m, 30m }, Amounts(loRows, "reversalqty"));
            // C1's rate is the B1 average: (50 × 60 + 30 × 70) / 80 = 5100 / 80 = 63.75. C2's is
            // 80, its market rate.
            Assert.Equal(new[] { 63.75m, 80m }, Amounts(loRows, "buyrate"));
            // Each rate marked up by 10: 63.75 × 1.10 = 70.125 and 80 × 1.10 = 88.
            Assert.Equal(new[] { 70.125m, 88m }, Amounts(loRows, "markedrate"));
            // C1: 80 × 70.125 = 5610. C2: 30 × 80 = 2400, at the unmarked rate.
            Assert.Equal(new[] { 5610m, 2400m }, Amounts(loRows, "reversalamount"));
            // C1's sold quantity is 100, from its 24 June sale.
            Assert.Equal(100m, Convert.ToDecimal(loRows.Rows[0]["sellqty"]));
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        [Fact]
        public void BuyreversalKeepsToTheTerminalsAndTheTimeAndFindsNothingElse()
        {
            Shortage.Shortdelivery loShort = new Shortage.Shortdelivery();
            Velmera.branomex loVelmera = BuyreversalRowsSetup();
            // With the time window 09:00–12:00 and terminal T2, only the 10:00 buy of 50 at 60
            // counts.
            DataTable loRows = loShort.Buyreversal(1, 0, "", "", "", 0, loVelmera, new AldeRia.branomex(), 0, Jun28, new DateTime(2024, 7, 1), 1, 0, "B1", "T1", 1, "09:00:00", "12:00:00", "T2");
            Assert.Equal(new[] { 50m, 50m }, Amounts(loRows, "buyqty"));
            Assert.Equal(new[] { 60m, 60m }, Amounts(loRows, "buyrate"));
            // C1's reversal is limited to the 50 bought; C2's 30 fits within it.
            Assert.Equal(new[] { 50m, 30m }, Amounts(loRows, "reversalqty"));
            loVelmera = Db.Login();
            // No B1 trade was made at terminal T3, so null comes back with "No data found".
            Assert.Null(loShort.Buyreversal(1, 0, "", "", "", 0, loVelmera, new AldeRia.branomex(), 0, Jun28, new DateTime(2024, 7, 1), 1, 0, "B1", "T1", 0, "", "", "T3"));
            Assert.Equal("No data found", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        [Fact]
        public void BuyreversalNeedsTheBuyinCode()
        {
            Shortage.Shortdelivery loShort = new Shortage.Shortdelivery();
            Velmera.branomex loVelmera = Db.Login();
            // An empty buy-in code is refused before the query, and the connection is closed.
            Assert.Null(loShort.Buyreversal(1, 0, "", "", "", 1, loVelmera, new AldeRia.branomex(), 10, Jun28, Jun28, 1, 0, "", "", 0, "", "", ""));
            Assert.Equal("Please select Upload Buyincode", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            // Given a code, the closed login fails at the connection check.
            Assert.Null(loShort.Buyreversal(1, 0, "", "", "", 1, loVelmera, new AldeRia.branomex(), 10, Jun28, Jun28, 1, 0, "B1", "", 0, "", "", ""));
            Assert.Equal("Connection failed or already closed", loVelmera.gcErrormessage);
        }

        // Angles other than 1: the bought-in shorts client by client at the buy-in's average rate, with the
        // client's address; the statement ends in 97164 " " and 97215 " 1" after its order by.
        [Fact]
        public void BuyreversalOtherAnglesReverseTheShortsAtTheBuyinRate()
        {
            Shortage.Shortdelivery loShort = new Shortage.Shortdelivery();
            // Each angle gets a fresh setup and login, because each run closes its connection.
            foreach (int lnAngle in new[] { 2, 3, 4, 7 })
            {
                Velmera.branomex loVelmera = BuyreversalRowsSetup();
                // The window 09:00–15:00 at T2 covers both B1 buys, 80 shares in all.
                DataTable loRows = loShort.Buyreversal(lnAngle, 0, "", "", "", 1, loVelmera, new AldeRia.branomex(), 10, Jun28, new DateTime(2024, 7, 1), 1, 0, "B1", "T1", 1, "09:00:00", "15:00:00", "T2");
                Assert.Equal(new[] { "C1", "C2" }, Db.Column(loRows, "clientcode"));
                Assert.Equal(new[] { "IC1", "IC1" }, Db.Column(loRows, "internalcode"));
                Assert.Equal(new[] { 80m, 30m }, Amounts(loRows, "shortqty"));
                Assert.Equal(new[] { 80m, 80m }, Amounts(loRows, "buyqty"));
                // Every client is priced at the B1 average of 63.75, not at its own market rate.
                Assert.Equal(new[] { 63.75m, 63.75m }, Amounts(loRows, "buyrate"));
                Assert.Equal(new[] { 80m, 30m }, Amounts(loRows, "reversalqty"));
                // 80 × 63.75 = 5100 and 30 × 63.75 = 1912.5, with no markup applied in these
                // angles.
                Assert.Equal(new[] { 5100m, 1912.5m }, Amounts(loRows, "reversalamount"));
                Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            }
        }
    }
}
