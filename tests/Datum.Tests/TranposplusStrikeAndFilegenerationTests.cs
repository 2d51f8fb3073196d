using System;
using System.Data;
using System.IO;
using Xunit;

namespace Datum.Tests
{
    // tranpluspos.tranposplus jobs (Strikemodification, Ps03Filegeneration, Confdigitalclientfilter,
    // Ps04Filegeneration). Each stops where its own code stops: the tests show that point and the checks before it.
    public class TranposplusStrikeAndFilegenerationTests
    {
        static string TempDir()
        {
            string lcDir = Path.Combine(Path.GetTempPath(), "tranposplus_files_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(lcDir);
            return lcDir;
        }

        // An XML file as the product writes it (DataTable.WriteXml with its schema), one row per value array.
        static string XmlFile(string tcDir, string tcName, string[] taColumns, params object[][] taRows)
        {
            DataTable loTable = new DataTable(tcName);
            foreach (string lcColumn in taColumns)
            {
                loTable.Columns.Add(lcColumn, lcColumn.StartsWith("fn") ? typeof(double) : typeof(string));
            }
            foreach (object[] laRow in taRows)
            {
                loTable.Rows.Add(laRow);
            }
            string lcFile = Path.Combine(tcDir, tcName + ".xml");
            loTable.WriteXml(lcFile, XmlWriteMode.WriteSchema);
            return lcFile;
        }

        static readonly string[] Position_Columns = { "fcStkexcg", "fcBstrtypcode", "fcSeriesCode", "fnExtpflg", "fcInstrtype", "fnNetqty", "fnNetsttprice", "fcNeworder", "fcExtcode", "fcEpdcode", "fcBexcetype", "fnExtacsprc", "fnRegisval" };

        // The positions and strikes are read, then the registered client comes from AldeRia getClientlisttable(17) with
        // "NEW" as its main filter: "select * from (...) cl NEW" is refused, so the lookup says "Error : ..." and not its
        // "No of Records : n", on which alone Strikemodification goes on.
        [Fact]
        public void StrikemodificationStopsAtTheRegisteredClientLookup()
        {
            Db.Exec("delete from clientmst;\ninsert into clientmst (cstfirmnumber, cstaccno, cstname1, cstbranchcode) values ('0001', 'REG01', 'REGISTERED', '00'), ('0001', 'C1', 'RAM', '01');");
            string lcDir = TempDir();
            string lcPositions = XmlFile(lcDir, "Position", Position_Columns,
                new object[] { "NSE", "OPT", "CE", 1, "OPTIDX", 50, 10.5, "N1", "C1", "E1", "X", 18000, 0 },
                new object[] { "BSE", "OPT", "PE", 1, "OPTIDX", -25, 7.25, "N2", "C1", "E1", "X", 17500, 0 });
            string lcStrikes = XmlFile(lcDir, "Strike", new[] { "fnTheoratprice" }, new object[] { 18000 }, new object[] { 17500 });
            Velmera.branomex loVelmera = Db.Login();
            Assert.Null(new tranpluspos.tranposplus().Strikemodification(loVelmera, new DateTime(2024, 6, 27), lcPositions, lcStrikes, new AldeRia.branomex(), 0, 0, "NSE"));
            Assert.StartsWith("Error : ORA-00900: syntax error at or near \"NEW\"", loVelmera.gcErrormessage);
            Assert.Contains("getClientlisttable", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        // A closed session, then no or a missing position file, no or a missing strike file: each its own message, the session closed.
        [Fact]
        public void StrikemodificationChecksTheConnectionAndTheFiles()
        {
            tranpluspos.tranposplus loPos = new tranpluspos.tranposplus();
            string lcDir = TempDir();
            string lcPositions = XmlFile(lcDir, "Position", Position_Columns);
            string lcMissing = Path.Combine(lcDir, "none.xml");
            Velmera.branomex loClosed = Db.Closed();
            Assert.Null(loPos.Strikemodification(loClosed, DateTime.Today, lcPositions, lcPositions, new AldeRia.branomex(), 0, 0, "NSE"));
            Assert.Equal("UIConnectionError", loClosed.gcErrormessage);
            string[][] laCases = {
                new[] { "", lcPositions, "Position XML File  Does Not Exist" },
                new[] { lcMissing, lcPositions, "Position XML File " + lcMissing + " Does Not Exist" },
                new[] { lcPositions, "", "Strike XML File " + lcPositions + " Does Not Exist" },
                new[] { lcPositions, lcMissing, "Strike XML File " + lcMissing + " Does Not Exist" } };
            foreach (string[] laCase in laCases)
            {
                Velmera.branomex loVelmera = Db.Login();
                Assert.Null(loPos.Strikemodification(loVelmera, DateTime.Today, laCase[0], laCase[1], new AldeRia.branomex(), 0, 0, "NSE"));
                Assert.Equal(laCase[2], loVelmera.gcErrormessage);
                Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            }
        }

        // The output folder is made, then the financial year is read as two dates ("dd/mm/yyyy ..." Substring(0, 10) and
        // (11, 10)); the session's year is "20242025", so the job ends in its own catch before any SQL runs (the SQL
        // past that point unions 69 columns with 60 and reads columns neither part returns).
        [Fact]
        public void Ps03FilegenerationMakesTheFolderThenStopsAtTheFinancialYear()
        {
            string lcOut = Path.Combine(TempDir(), "ps03");
            Velmera.branomex loVelmera = Db.Login();
            Assert.Null(new tranpluspos.tranposplus().Ps03Filegeneration(1, new DateTime(2024, 6, 28), "", "NSE", "01", 7, lcOut, loVelmera));
            Assert.True(Directory.Exists(lcOut));
            Assert.StartsWith("StoreProc: Index and length must refer to a location within the string", loVelmera.gcErrormessage);
            Assert.Contains("StackTrace: Ps03Filegeneration,From Line: ", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        // Every mode (bounced only, failures only, the contract list, merged) builds a statement that is no SQL
        // ("... Max(X.Series) Series, From ..."): the job's catch message, no table, the session closed.
        [Fact]
        public void ConfdigitalclientfilterEndsInItsCatchInEveryMode()
        {
            int[][] laModes = { new[] { 0, 0, 0 }, new[] { 1, 0, 0 }, new[] { 0, 1, 0 }, new[] { 0, 0, 1 } };
            foreach (int[] laMode in laModes)
            {
                Velmera.branomex loVelmera = Db.Login();
                Assert.Null(new tranpluspos.tranposplus().Confdigitalclientfilter(new DateTime(2024, 6, 28), loVelmera, 1, 1, "C1,C2", "", "HDFC", TempDir(), laMode[0], laMode[1], new AldeRia.branomex(), "", "", 0, 0, laMode[2], 1, 0, 0, "", 0));
                Assert.StartsWith("386~\nFound Problem in ORA-00900: syntax error at or near \"From\"", loVelmera.gcErrormessage);
                Assert.Contains("\n80~\nFound error Module Name :- Confdigitalclientfilter\n570~", loVelmera.gcErrormessage);
                Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            }
        }

        // Ps04 asks AldeRia getExchangeparameter(2) for the exchange's row waiting for its checker and goes on on its
        // "DataTable Loaded with n" message; no such row is its own message; with one, the job reads "numericvalue", a
        // column the lookup never returns, and ends in its catch (the PS03/PS04 files are never read).
        [Fact]
        public void Ps04FilegenerationStopsAtTheExchangeParameterColumns()
        {
            Db.Exec(@"delete from exchangeparameter;
insert into exchangeparameter (firmnumber, cfinyear, excode, capptype, nsttbuy, cmaker, cchecker) values ('0001', '20242025', 'NSE', 'A', 0.1, 'U1', null), ('0001', '20242025', 'BSE', 'A', 0.2, 'U1', 'U2');");
            string lcDir = TempDir();
            string lcPs03 = Path.Combine(lcDir, "ps03.csv"), lcPs04 = Path.Combine(lcDir, "ps04.csv");
            File.WriteAllText(lcPs03, "28-06-2024,7,C1\n");
            File.WriteAllText(lcPs04, "28-06-2024,7,C2\n");
            Velmera.branomex loVelmera = Db.Login();
            Assert.Null(new tranpluspos.tranposplus().Ps04Filegeneration(0, new DateTime(2024, 6, 28), new AldeRia.branomex(), "BSE", "01", 7, lcPs03, lcPs04, lcDir, loVelmera, new Cytarel.branomex()));
            Assert.Equal("Exchange parameter not found for Exchange Code BSE", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            loVelmera = Db.Login();
            Assert.Null(new tranpluspos.tranposplus().Ps04Filegeneration(1, new DateTime(2024, 6, 28), new AldeRia.branomex(), "NSE", "01", 7, lcPs03, lcPs04, lcDir, loVelmera, new Cytarel.branomex()));
            Assert.Equal("Error: Column 'numericvalue' does not belong to table ." + Environment.NewLine + "Routine Name:Ps04Filegeneration Error Location :0", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            Assert.Equal(2, Directory.GetFiles(lcDir).Length);
        }

        // Closed sessions: each job's own message (Ps03 adds its line to the last message); Ps03 cannot make its folder
        // under a file: its message, the session closed.
        [Fact]
        public void Ps03Ps04AndConfdigitalclientfilterCheckTheConnectionAndThePath()
        {
            tranpluspos.tranposplus loPos = new tranpluspos.tranposplus();
            string lcDir = TempDir();
            Velmera.branomex loClosed = Db.Closed();
            loClosed.gcErrormessage = "LAST";
            Assert.Null(loPos.Ps03Filegeneration(1, DateTime.Today, "", "NSE", "01", 7, lcDir, loClosed));
            Assert.Equal("LAST" + Environment.NewLine + "InValid Database Connection", loClosed.gcErrormessage);
            Assert.Null(loPos.Ps04Filegeneration(0, DateTime.Today, new AldeRia.branomex(), "NSE", "01", 7, "", "", lcDir, loClosed, new Cytarel.branomex()));
            Assert.Equal("Oracle Connection Error", loClosed.gcErrormessage);
            Assert.Null(loPos.Confdigitalclientfilter(DateTime.Today, loClosed, 1, 1, "", "", "HDFC", lcDir, 0, 0, new AldeRia.branomex(), "", "", 0, 0, 0, 1, 0, 0, "", 0));
            Assert.Equal("49~Database not connected", loClosed.gcErrormessage);

            string lcFile = Path.Combine(lcDir, "afile");
            File.WriteAllText(lcFile, "x");
            string lcBad = Path.Combine(lcFile, "out");
            Velmera.branomex loVelmera = Db.Login();
            Assert.Null(loPos.Ps03Filegeneration(1, DateTime.Today, "", "NSE", "01", 7, lcBad, loVelmera));
            Assert.Equal("Invalid path: " + lcBad + Environment.NewLine + "Message: Unable to create new folder", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }
    }
}
