using System;
using System.Data;
using Xunit;

namespace Datum.Tests
{
    // Velrevel.Brisalioexternal.getRMreport (src/Velrevel/Brisalioexternal.RMreport.cs) and Grossledgerplusnetposition
    // (src/Velrevel/Brisalioexternal.Grossledgerplusnetposition.cs): with the firm's cut-off row read, both report statements are malformed, so each
    // job ends in its own error path (the firm filter is passed with its leading quote, "'0001").
    public class BrisalioReportsTests
    {
        static readonly DateTime Day = new DateTime(2024, 6, 28);

        // getRMreport: one row per client delivery obligation of the firm and year (clientdelivery), with the client's
        // name from the user master and the quantity still short on a pay-in; firm 0002's row is not selected.
        [Fact]
        public void getRMreport_ReturnsObligationRows()
        {
            // The cut-off is not locked. Only R1 and R2 are removed from the user master, keeping
            // the login's own rows; R2 gets none.
            Db.Exec("delete from sbucutoff; insert into sbucutoff values ('0001', '20242025', 'N', null, null);\n" +
                "delete from clientdelivery;\ndelete from dt_i_usermaster where clientkeyname in ('R1', 'R2');\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, branchid) values ('0001', 2024, 'R1', 'Client R1', '01');\n" +
                "insert into clientdelivery (firmnumber, finyear, exchange, settlement_type, recordno, clientcode, scripcode, obligationqty, deliveredqty, marketrate) values " +
                "('0001', 2024, 'NSE', 'N', 301, 'R1', 'INFY', 100, 40, 1500), ('0001', 2024, 'NSE', 'N', 301, 'R2', 'TCS', -50, 0, 3000), ('0002', 2024, 'NSE', 'N', 301, 'R1', 'TCS', 10, 0, 1);");
            Velmera.branomex loVelmera = Db.Login();
            // The firm filter keeps its leading quote, "'0001".
            DataTable loData = new Velrevel.Brisalioexternal().getRMreport(Day, Day, 0, 1, "", "'0001", "NSE", "BSE", "", 1, "", 1, "", 1, "", 1, "", loVelmera, 0, Day, 0);
            Assert.Equal(2, loData.Rows.Count);
            // Numeric columns come back as decimals. Short quantity 100 - 40 = 60.
            Assert.Equal(new object[] { "R1", "NSE", "N", 301m, "INFY", "0001", "Client R1", 100m, 60m },
                new object[] { loData.Rows[0]["clientcode"], loData.Rows[0]["exchange"], loData.Rows[0]["settlement_type"], loData.Rows[0]["recordno"], loData.Rows[0]["scripcode"],
                    loData.Rows[0]["firmnumber"], loData.Rows[0]["clientname"], loData.Rows[0]["obligationqty"], loData.Rows[0]["shortqty"] });
            // R2's obligation is negative, so nothing is short (0), and without a user master row
            // its name is DBNull.
            Assert.Equal(new object[] { "R2", "TCS", -50m, 0m, DBNull.Value },
                new object[] { loData.Rows[1]["clientcode"], loData.Rows[1]["scripcode"], loData.Rows[1]["obligationqty"], loData.Rows[1]["shortqty"], loData.Rows[1]["clientname"] });
        }

        // Grossledgerplusnetposition: the firm list goes through SqlLiteral (src/Velrevel/Brisalioexternal.Grossledgerplusnetposition.cs:81), which
        // doubles the leading quote that the shared "in (" texts (737664, 331705, ... also read by getRMreport) expect, so
        // a bare "0001" reads "firmnumber in (0001')". Its bsense column also reads "decode(exchange, 'NSE', 3," + 828655
        // (" ") + 451680 (" end"), both shared with uses that need just those, after 810920 ("', 3,", ~60 uses).
        [Fact]
        public void Grossledgerplusnetposition_ReportStatement_ErrorPath()
        {
            // An unlocked cut-off row for firm 0001, so the job gets past its checks to the report
            // statement.
            Db.Exec("delete from sbucutoff; insert into sbucutoff values ('0001', '20242025', 'N', null, null);");
            Velmera.branomex loVelmera = Db.Login();
            Assert.Null(new Velrevel.Brisalioexternal().Grossledgerplusnetposition(Day, Day, 0, 1, 1, "", "", "0001", "NSE", "BSE", "", "", "", "", "", "", "", "",
                1, "", 1, "", 1, "", loVelmera, 0, Day, 0, Day, 0));
            Assert.StartsWith("Exception occurred while processing, Err:ORA-00900: syntax error", loVelmera.gcErrormessage);
            // The error message also names the method.
            Assert.Contains("MethodName:Grossledgerplusnetposition", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }
    }
}
