using System;
using System.Data;
using Xunit;

namespace Datum.Tests
{
    // Velrevel.Brisalioexternal.Grossledgerplusnetposition (src/source/Brisalioexternal.cs): the job passes its firm list
    // through SqlLiteral, which doubles the leading quote that the shared firm filters ("and ... firmnumber in (" + list + "')")
    // expect, so a quoted firm list ('0001) ends in a syntax error at the first firm filter. getRMreport's error path
    // (the trade member's ")" 341206) is asserted in BrisalioReportsTests.
    public class GrossledgerRmreportTests
    {
        static readonly DateTime Day = new DateTime(2024, 6, 28);

        [Fact]
        public void Grossledgerplusnetposition_QuotedFirmList_ErrorPath()
        {
            Db.Exec("delete from sbucutoff; insert into sbucutoff values ('0001', '20242025', 'N', null, null), ('0002', '20242025', 'N', null, null);");
            Velmera.branomex loVelmera = Db.Login();
            Assert.Null(new Velrevel.Brisalioexternal().Grossledgerplusnetposition(Day, Day, 0, 1, 1, "", "", "'0001", "NSE", "BSE", "", "", "", "", "", "", "", "",
                1, "", 1, "", 1, "", loVelmera, 0, Day, 0, Day, 0));
            Assert.StartsWith("Exception occurred while processing, Err:ORA-00900: syntax error at or near \"0001\"", loVelmera.gcErrormessage);
            Assert.Contains("MethodName:Grossledgerplusnetposition", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }
    }
}
