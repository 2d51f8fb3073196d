using System;
using System.Data;
using System.IO;
using Xunit;

namespace Datum.Tests
{
    // tranpluspos.tranposplus jobs of issue 15, part 3 (Strikemodification, Ps03Filegeneration, Confdigitalclientfilter,
    // Ps04Filegeneration). Each stops where its own code stops: the tests show that point and the checks before it.
    public class TranposplusPart3Tests
    {
        static string TempDir()
        {
            string lcDir = Path.Combine(Path.GetTempPath(), "i15d_" + Guid.NewGuid().ToString("N"));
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
        // "NEW" as its main filter: "select * from (...) cl NEW" is refused, and Strikemodification goes on only when the
        // message starts with "01", which getClientlisttable never gives ("No of Records : n" or "Error : ...").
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
    }
}
