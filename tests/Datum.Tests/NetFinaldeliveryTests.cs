using System;
using System.Data;
using Xunit;

namespace Datum.Tests
{
    // NetFinaldelivery of Shortage.Shortdelivery (PMS/Program/Shortageclass/Shortassesment.cs, issue 8) and of
    // Velrevel.Brisalioexternal (Tradeconfirmationdeliverystatus_API.cs, issue 10). Both statements always read
    // " isin," + " " (1827795) + " and" + " union all " + " " (1827888) + " sum(case ...": a select list that runs
    // into "and union all" is refused (Oracle too), so with the firm's cut-off and delivery parameter rows read each
    // job ends in its own error path. Their input checks are tested in ShortagePart1Tests / BrisalioPart1bTests.
    public class NetFinaldeliveryTests
    {
        static readonly DateTime Day = new DateTime(2024, 6, 28);
        const string Firms = "'0001?~0002";
        const string Data_Sql = "delete from sbucutoff; insert into sbucutoff values ('0001', '20242025', 'N', null, null);\n" +
            "delete from deliveryparameter; insert into deliveryparameter values ('0001', 'Y');";

        [Fact]
        public void Shortage_NetFinaldelivery_ReportStatement_ErrorPath()
        {
            Db.Exec(Data_Sql);
            Velmera.branomex loVelmera = Db.Login();
            Assert.Null(new Shortage.Shortdelivery().NetFinaldelivery(1, Firms, Day, 0, "", "", loVelmera, 0, "", new AldeRia.branomex()));
            Assert.StartsWith("Error : ORA-00900: syntax error at or near \"and\"", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        [Fact]
        public void Brisalio_NetFinaldelivery_ReportStatement_ErrorPath()
        {
            Db.Exec(Data_Sql);
            Velmera.branomex loVelmera = Db.Login();
            Assert.Null(new Velrevel.Brisalioexternal().NetFinaldelivery(1, Firms, Day, 0, "", "", loVelmera, 0, "", null, 1, "", 1, "", 1, ""));
            Assert.StartsWith("Procedue : ORA-00900: syntax error at or near \"and\"", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }
    }
}
