using System;
using System.Data;
using Xunit;

namespace Datum.Tests
{
    // Velrevel.Brisalioexternal.getRMreport (src/Brisalioexternal.3.cs): the shortage deliveries of the period (sd), each
    // with its client's relationship manager, net position, brokerage and the closing part it shares with NetFinaldelivery
    // (POA holdings, unsettled trades, closing rates, collateral). The firm filter is passed with its leading quote ("'0001").
    public class BrisalioReportsTests
    {
        static readonly DateTime Day = new DateTime(2024, 6, 28);

        static void Rows()
        {
            Db.Exec("delete from sbucutoff; insert into sbucutoff values ('0001', '20242025', 'N', null, null);\n" +
                "delete from clientdelivery; delete from dt_i_usermaster; delete from gl_updownmacmapping; delete from branch; delete from zone;\n" +
                "delete from stockholding; delete from csrmtrade; delete from netposition; delete from poadata; delete from closingrates;\n" +
                "delete from illiquidscrip; delete from clientcollateral; delete from scripmst; delete from tradebook;\n" +
                "insert into clientdelivery (firmnumber, finyear, exchange, settlement_type, recordno, clientcode, scripcode, branchcode, productcode, obligationqty, deliveredqty, marketrate, deliverydate, nodelivery) values\n" +
                " ('0001', 2024, 'NSE', 'N', 1, 'C1', 'S1', '01', 1, 100, 60, 10, '2024-06-27', 0), ('0001', 2024, 'NSE', 'N', 2, 'C2', 'S1', '01', 1, -50, 0, 10, '2024-06-27', 0);\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, branchid, relationshipmgr, region, zone, activeflag) values\n" +
                " ('0001', 2024, 'C1', 'Client One', '01', 'RM1', 'NORTH', 'Z1', 'Y'), ('0001', 2024, 'C2', 'Client Two', '01', 'RM2', 'NORTH', 'Z1', 'Y');\n" +
                "insert into gl_updownmacmapping (financialyear, jvmacname, jvmaccode, parentcode) values (2024, '01', 'J01', '01');\n" +
                "insert into branch (branchcode, branchname, zonecode, regioncode) values ('01', 'Main', 'Z1', 'NORTH'); insert into zone (zonecode, zonedesc) values ('Z1', 'Zone one');\n" +
                "insert into stockholding (firmnumber, clientcode, scripcode, holdingdate, quantity) values ('0001', 'C1', 'S1', '2024-06-20', 10), ('0001', 'C1', 'S2', '2024-06-21', 5);\n" +
                "insert into csrmtrade (firmnumber, clientcode, scripcode, buysell, quantity, marketrate, tradedate, cancelled, exchange) values ('0001', 'C2', 'S1', 'B', 8, 10, '2024-06-27', 'N', 'NSE'), ('0001', 'C2', 'S1', 'S', 3, 11, '2024-06-27', 'N', 'NSE');\n" +
                "insert into netposition (firmnumber, clientcode, scripcode, exchange, positiondate, buyqty, sellqty, buyvalue, sellvalue, closerate, csrmtrade) values ('0001', 'C1', 'S1', 'NSE', '2024-06-28', 20, 5, 200, 55, 12, 1);\n" +
                "insert into poadata (accno, poadate, poastatus) values ('C1', '2024-01-01', 'A');\n" +
                "insert into closingrates (firmnumber, exchangecode, scripcode, ratedate, closerate) values ('0001', 'NSE', 'S1', '2024-06-28', 12);\n" +
                "insert into clientcollateral (firmnumber, clientcode, collateralvalue) values ('0001', 'C1', 5000);");
        }

        static DataTable Rmreport(Velmera.branomex loVelmera, int tnEntirezone, string tcZonefilter, int tnLoginfirm)
        {
            return new Velrevel.Brisalioexternal().getRMreport(Day, Day, 0, 1, "", "'0001", "NSE", "BSE", "", tnEntirezone, tcZonefilter, 1, "", 1, "", 1, "", loVelmera, 0, Day, tnLoginfirm);
        }

        [Fact]
        public void getRMreport_DeliveriesWithManagerPositionHoldingsAndCollateral()
        {
            Rows();
            Velmera.branomex loVelmera = Db.Login();
            DataTable loData = Rmreport(loVelmera, 1, "", 0);
            Assert.Equal("No of Rows fetched2", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            Assert.Equal(new[] { "C1", "C2" }, Db.Column(loData, "clientcode"));
            Assert.Equal(new[] { "RM1", "RM2" }, Db.Column(loData, "relationshipmgr"));
            Assert.Equal(new[] { "40", "0" }, Db.Column(loData, "shortqty"));
            Assert.Equal(new[] { "A", "" }, Db.Column(loData, "poastatus"));
            Assert.Equal(new[] { "5000.00", "" }, Db.Column(loData, "collateral"));
            // C1: its obligation (100 x 10); C2: a payout (-500) plus a net bought 5 (8 x 10 - 3 x 11) stays below 0.
            Assert.Equal(new[] { "1000.0000", "0" }, Db.Column(loData, "unsettledvalue"));
            // 15 net at the closing rate 12 plus 200 - 55 bought over sold value.
            Assert.Equal(new[] { "325.00", "" }, Db.Column(loData, "positionvalue"));
        }

        // The login firm flag reads the logged-in firm instead of the firm list; a zone filter keeps the deliveries of
        // the branches in those zones only.
        [Fact]
        public void getRMreport_LoginFirmSubBranchFamilyAndZoneFilters()
        {
            Rows();
            Velmera.branomex loVelmera = Db.Login();
            Assert.Equal(new[] { "C1", "C2" }, Db.Column(Rmreport(loVelmera, 0, "Z1", 1), "clientcode"));
            // A sub-branch login "C01" with a family filter (FAM1) keeps the deliveries of its branches (not C3's, booked at
            // branch 05) and of its families (not C2's).
            Db.Exec("delete from dt_branchlogin; delete from dt_loginfilter; delete from dt_branchmaster;\n" +
                "insert into dt_branchlogin (firmnumber, userkey, branchcode, subhologin, familyfilter, subfamilyfilter, dealerfilter, teamleaderfilter, introducerfilter, relationshipfilter, curdealerfilter, crossdealerfilter) values ('0001', 'datum', '01', 1, 1, 0, 0, 0, 0, 0, 0, 0);\n" +
                "insert into dt_loginfilter (firmnumber, userkey, filtercode) values ('0001', 'datum', 'FAM1');\n" +
                "insert into dt_branchmaster (firmnumber, branchcode, hobranchcode, region) values ('0001', '01', '00', 'NORTH'), ('0001', '02', '01', 'WEST');");
            Db.Exec("update dt_i_usermaster set familycode = case clientkeyname when 'C1' then 'FAM1' else 'FAM2' end;\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, branchid, familycode) values ('0001', 202400, 'FAMILY', '01', 'FAM1');\n" +
                "insert into clientdelivery (firmnumber, finyear, exchange, settlement_type, recordno, clientcode, scripcode, branchcode, obligationqty, deliveredqty, marketrate) values ('0001', 2024, 'NSE', 'N', 3, 'C3', 'S1', '05', 10, 0, 10);");
            loVelmera = Db.Login("C01", true);
            Db.Exec("delete from dt_branchlogin;");
            Assert.Equal(new[] { "C1" }, Db.Column(Rmreport(loVelmera, 1, "", 0), "clientcode"));
            loVelmera = Db.Login();
            Assert.Null(Rmreport(loVelmera, 0, "Z9?~Z8", 0));
            Assert.Equal("No details found", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        // Grossledgerplusnetposition (src/source/Brisalioexternal.cs) cannot build valid SQL with the shared texts it reads:
        // 828655 (" ") leaves "decode(exchange, 'NSE', 3,  end)", " sum(case when a.buysell = 'B' then ... else 0 end" is
        // followed by " end" and an alias inside the open sum(, and the firm filters 331705/331562 ("in (") meet a firm list
        // the job quotes itself (SqlLiteral). With its cut-off and firm checks passed it ends in its own error path.
        [Fact]
        public void Grossledgerplusnetposition_ReportStatement_ErrorPath()
        {
            Rows();
            Velmera.branomex loVelmera = Db.Login();
            Assert.Null(new Velrevel.Brisalioexternal().Grossledgerplusnetposition(Day, Day, 0, 1, 1, "", "", "0001", "NSE", "BSE", "", "", "", "", "", "", "", "",
                1, "", 1, "", 1, "", loVelmera, 0, Day, 0, Day, 0));
            Assert.StartsWith("Exception occurred while processing, Err:ORA-00900: syntax error", loVelmera.gcErrormessage);
            Assert.Contains("MethodName:Grossledgerplusnetposition", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }
    }
}
