using System.Data;
using Xunit;

namespace Datum.Tests
{
    // Shortage.Shortdelivery.InternalmarketShortage (issue 8), settlement BSE/RL/101. Its report statement always reads
    // " and s.dpid is not null" + " group by " + " " + " or" + "))" ... (1883834 ...) and ", (case when ... > 0" + " then"
    // + ")" (1908237, 1917847 ...): no operand before "or" / after "then", so with its filters, settlement and affix rows
    // read the job ends in its own error path.
    public class InternalmarketShortageTests
    {
        static void Setup(bool tlAffix)
        {
            Db.Exec("delete from settlementmaster where firmnumber = '0001';\ndelete from shortageaffixformat where firmnumber = '0001';\n" +
                "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, closeflag, payindate, payoutdate) values ('0001', 2024, 'BSE', 'RL', 101, 'CM', 0, date '2024-06-26', date '2024-06-27');\n" +
                (tlAffix ? "insert into shortageaffixformat (firmnumber, affixformat) values ('0001', 'AF1');" : ""));
        }

        static DataTable Run(Velmera.branomex loVelmera, string tcNodelfilter)
        {
            return new Shortage.Shortdelivery().InternalmarketShortage(5, 1, "ORACLE", "", "", 0, "BSE", "RL", 101, tcNodelfilter, " and 1 = 1", " and 1 = 1",
                loVelmera, " and sm.settlementno = 101", new AldeRia.branomex());
        }

        [Fact]
        public void InternalmarketShortage_ReportStatement_ErrorPath()
        {
            Setup(true);
            Velmera.branomex loVelmera = Db.Login();
            Assert.Null(Run(loVelmera, " and nvl(a.nodelivery, 0) = 0"));
            Assert.StartsWith("Error!!! while getting - ORA-00900: syntax error at or near \"or\"", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        [Fact]
        public void InternalmarketShortageStopsOnMissingFilterAndMissingAffixFormat()
        {
            Setup(false);
            Velmera.branomex loVelmera = Db.Login();
            Assert.Null(Run(loVelmera, ""));
            Assert.Equal("Nodelfilter Not Provided", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            Assert.Null(Run(loVelmera, " and 1 = 1"));
            Assert.Equal("No Data Found", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }
    }
}
