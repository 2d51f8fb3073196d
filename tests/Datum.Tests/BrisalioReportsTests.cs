using System;
using System.Data;
using Xunit;

namespace Datum.Tests
{
    // Velrevel.Brisalioexternal.getRMreport (src/Brisalioexternal.3.cs) and Grossledgerplusnetposition
    // (src/source/Brisalioexternal.cs): with the firm's cut-off row read, both report statements are malformed, so each
    // job ends in its own error path (the firm filter is passed with its leading quote, "'0001").
    public class BrisalioReportsTests
    {
        static readonly DateTime Day = new DateTime(2024, 6, 28);

        // getRMreport's trade member reads " DT_I_USERMASTER.ACTIVEFLAG" (2348208) + ")" (341206) + " activeflag,":
        // that ")" closes the outer "from (" early, and the parser stops at "0 openingqty" further on (its holding member
        // reads " as" there and is fine).
        [Fact]
        public void getRMreport_ReportStatement_ErrorPath()
        {
            Db.Exec("delete from sbucutoff; insert into sbucutoff values ('0001', '20242025', 'N', null, null);");
            Velmera.branomex loVelmera = Db.Login();
            Assert.Null(new Velrevel.Brisalioexternal().getRMreport(Day, Day, 0, 1, "", "'0001", "NSE", "BSE", "", 1, "", 1, "", 1, "", 1, "", loVelmera, 0, Day, 0));
            Assert.StartsWith("Error : ORA-00900: syntax error at or near \"0\"", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        // Grossledgerplusnetposition: 828655 (" ") leaves "decode(exchange, 'NSE', 3,  end)", " sum(case when a.buysell =
        // 'B' then ... else 0 end" is followed by " end" and an alias inside the open sum(, and the firm filters
        // 331705/331562 ("in (") meet a firm list the job quotes itself (SqlLiteral).
        [Fact]
        public void Grossledgerplusnetposition_ReportStatement_ErrorPath()
        {
            Db.Exec("delete from sbucutoff; insert into sbucutoff values ('0001', '20242025', 'N', null, null);");
            Velmera.branomex loVelmera = Db.Login();
            Assert.Null(new Velrevel.Brisalioexternal().Grossledgerplusnetposition(Day, Day, 0, 1, 1, "", "", "0001", "NSE", "BSE", "", "", "", "", "", "", "", "",
                1, "", 1, "", 1, "", loVelmera, 0, Day, 0, Day, 0));
            Assert.StartsWith("Exception occurred while processing, Err:ORA-00900: syntax error", loVelmera.gcErrormessage);
            Assert.Contains("MethodName:Grossledgerplusnetposition", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }
    }
}
