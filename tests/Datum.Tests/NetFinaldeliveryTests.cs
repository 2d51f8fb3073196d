using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // NetFinaldelivery of Shortage.Shortdelivery (PMS/Program/Shortageclass/Shortassesment.cs, issue 8) and of
    // Velrevel.Brisalioexternal (Tradeconfirmationdeliverystatus_API.cs, issue 10): per firm, client and scrip the
    // confirmed trades, the DP holdings (when the firm's delivery parameter counts them), the pending exchange
    // obligations, the stock holdings and the unsettled trade entries, netted into the final deliverable quantity.
    // The firm openers (331562 ...) carry no opening quote: the caller passes it ("'0001?~0002").
    public class NetFinaldeliveryTests
    {
        static readonly DateTime Day = new DateTime(2024, 6, 28);
        const string Firms = "'0001?~0002";

        const string Data_Sql = @"delete from sbucutoff; insert into sbucutoff values ('0001', '20242025', 'N', null, null);
delete from deliveryparameter; insert into deliveryparameter values ('0001', 'Y');
delete from tradeconfirmation;
insert into tradeconfirmation (firmnumber, clientcode, scripcode, exchange, settlementno, buysell, quantity, marketrate, productcode, branchcode, trandate, tradestatus) values
 ('0001', 'C1', 'S1', 'NSE', 101, 'B', 100, 10, 1, 'B1', '2024-06-27', 'N'), ('0001', 'C1', 'S1', 'NSE', 101, 'S', 30, 11, 1, 'B1', '2024-06-27', 'N'),
 ('0001', 'C2', 'S2', 'NSE', 101, 'S', 50, 20, 1, 'B1', '2024-06-27', 'N'), ('0001', 'C2', 'S2', 'NSE', 101, 'B', 7, 20, 1, 'B1', '2024-06-27', 'C');
delete from dpholding; insert into dpholding values ('0001', 'C1', 'S1', '20240627', 40, 'F'), ('0001', 'C2', 'S2', '20240627', 10, 'F'), ('0001', 'C2', 'S2', '20240627', 5, 'P');
delete from clientdelivery; insert into clientdelivery (firmnumber, finyear, exchange, settlement_type, recordno, clientcode, scripcode, isin, branchcode, productcode, obligationqty, deliveredqty, marketrate, deliverydate, nodelivery) values
 ('0001', 2024, 'NSE', 'N', 101, 'C2', 'S2', 'INE002', 'B1', 1, 50, 0, 20, '2024-06-28', 0);
delete from settlementmaster; insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, workdate, closeflag) values ('0001', 20242025, 'NSE', 'N', 101, '2024-06-27', 0);
delete from dt_i_usermaster where clientkeyname in ('C1', 'C2');
insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, branchid, clientname) values ('0001', 2024, 'C1', 'B1', 'RAM'), ('0001', 2024, 'C2', 'B1', 'SITA');
delete from stockholding; insert into stockholding (firmnumber, clientcode, scripcode, holdingdate, quantity) values ('0001', 'C1', 'S1', '2024-06-01', 20);
delete from csrmtrade; insert into csrmtrade (firmnumber, clientcode, scripcode, buysell, quantity, marketrate, tradedate, cancelled) values ('0001', 'C2', 'S2', 'B', 10, 20, '2024-06-27', 'N');
delete from poadata; delete from closingrates; delete from illiquidscrip; delete from clientcollateral;
delete from scripmst where scripcode in ('S1', 'S2'); insert into scripmst values ('NSE', 'S1', 'ALPHA LTD', 'Y'), ('NSE', 'S2', 'BETA LTD', 'Y');";

        static DataTable Shortage(Velmera.branomex loVelmera, int tnAngleselection = 1, int tnProductgroup = 0, int tnLoginfirm = 0, string tcProducts = "")
        {
            return new Shortage.Shortdelivery().NetFinaldelivery(tnAngleselection, Firms, Day, tnProductgroup, "", "", loVelmera, tnLoginfirm, tcProducts, new AldeRia.branomex());
        }

        static decimal Val(DataTable loTable, string tcClient, string tcColumn)
        {
            return Convert.ToDecimal(loTable.Select("clientcode = '" + tcClient + "'")[0][tcColumn]);
        }

        // C1/S1: bought 100, sold 30 (net 70), 40 free in the DP, 20 in stock: 130 to deliver, nothing pending.
        // C2/S2: sold 50 (the cancelled buy is left out), 10 free + 5 pool in the DP, an unsettled entry buy of 10 and
        // 50 still owed to the exchange: 10 - 35 - 50 = -75, a shortage of 75.
        [Fact]
        public void Shortage_NetFinaldelivery_nets_trades_holdings_and_obligations()
        {
            Db.Exec(Data_Sql);
            Velmera.branomex loVelmera = Db.Login();
            DataTable loTable = Shortage(loVelmera);
            Assert.Equal("No of Records : ", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1", "C2" }, Db.Col(loTable, "clientcode"));
            Assert.Equal(new[] { "ALPHA LTD", "BETA LTD" }, Db.Col(loTable, "scripname"));
            Assert.Equal(40m, Val(loTable, "C1", "openingqty"));
            Assert.Equal(90m, Val(loTable, "C1", "netqty"));
            Assert.Equal(130m, Val(loTable, "C1", "finalqty"));
            Assert.Equal(670m, Val(loTable, "C1", "netvalue"));
            Assert.Equal(10m, Val(loTable, "C2", "openingqty"));
            Assert.Equal(-35m, Val(loTable, "C2", "netqty"));
            Assert.Equal(50m, Val(loTable, "C2", "pendingqty"));
            Assert.Equal(75m, Val(loTable, "C2", "shortageqty"));
            Assert.Equal("SHORT", loTable.Select("clientcode = 'C2'")[0]["deliverystatus"]);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        // The firm's delivery parameter decides whether DP holdings count; the logged-in firm's own rows give the same
        // net; a product-group run splits each scrip by segment; a product filter keeps that product's trades and
        // obligations (the stock rows carry no product here); a cut-off inside the last 12 hours leaves today's
        // confirmed trades out.
        [Fact]
        public void Shortage_NetFinaldelivery_holdings_loginfirm_productgroup_and_cutoff()
        {
            Db.Exec(Data_Sql + "\nupdate deliveryparameter set includeholding = 'N';\n" +
                "insert into tradeconfirmation (firmnumber, clientcode, scripcode, exchange, settlementno, buysell, quantity, marketrate, productcode, branchcode, trandate, tradestatus) values ('0001', 'C1', 'S1', 'NSE', 102, 'B', 5, 10, 1, 'B1', localtimestamp - interval '1 minute', 'N');");
            Velmera.branomex loVelmera = Db.Login();
            DataTable loTable = Shortage(loVelmera, 1, 0, 1);
            Assert.Equal(0m, Val(loTable, "C1", "openingqty"));
            Assert.Equal(95m, Val(loTable, "C1", "netqty"));
            Assert.Equal(-90m, Val(loTable, "C2", "finalqty"));
            loVelmera = Db.Login();
            Assert.Equal(5, Shortage(loVelmera, 1, 1).Rows.Count);
            loVelmera = Db.Login();
            loTable = Shortage(loVelmera, 1, 0, 0, "1");
            Assert.Equal(75m, Val(loTable, "C1", "finalqty"));
            Assert.Equal(-90m, Val(loTable, "C2", "finalqty"));
            Db.Exec("delete from sbucutoff; insert into sbucutoff values ('0001', '20242025', 'Y', localtimestamp - interval '1 hour', localtimestamp - interval '1 hour');");
            loVelmera = Db.Login();
            Assert.Equal(90m, Val(Shortage(loVelmera), "C1", "netqty"));
        }

        // A branch login (branch 01) keeps its own clients' trades, holdings, obligations, stock and entries; C3 of
        // branch B2 drops out. The stock and entry parts then also need the branch's mapping row for the year.
        [Fact]
        public void Shortage_NetFinaldelivery_of_a_branch_login()
        {
            Db.Exec(Data_Sql + "\ndelete from dt_i_usermaster where clientkeyname = 'C3'; insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, branchid, clientname) values ('0001', 2024, 'C3', 'B2', 'GITA');\n" +
                "insert into tradeconfirmation (firmnumber, clientcode, scripcode, exchange, settlementno, buysell, quantity, marketrate, productcode, branchcode, trandate, tradestatus) values ('0001', 'C3', 'S1', 'NSE', 101, 'B', 9, 10, 1, 'B2', '2024-06-27', 'N');\n" +
                "delete from gl_updownmacmapping; insert into gl_updownmacmapping (financialyear, jvmacname, jvmaccode, parentcode) values (2024, '01', 'J1', 'HO');\n" +
                "update tradeconfirmation set branchcode = '01' where clientcode <> 'C3'; update clientdelivery set branchcode = '01'; update dt_i_usermaster set branchid = '01' where clientkeyname in ('C1', 'C2');");
            Velmera.branomex loVelmera = Db.BranchLogin("C01", "01", 0);
            DataTable loTable = Shortage(loVelmera);
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1", "C2" }, Db.Col(loTable, "clientcode"));
            Assert.Equal(130m, Val(loTable, "C1", "finalqty"));
            Assert.Equal(-75m, Val(loTable, "C2", "finalqty"));
        }

        // The Brisalio version always carries the client's user columns and maps branches through gl_updownmacmapping:
        // the same net for C1/C2 (holdings not counted here) with their branch.
        [Fact]
        public void Brisalio_NetFinaldelivery_nets_with_the_user_columns()
        {
            Db.Exec(Data_Sql + "\nupdate deliveryparameter set includeholding = 'N';\n" +
                "delete from gl_updownmacmapping; insert into gl_updownmacmapping (financialyear, jvmacname, jvmaccode, parentcode) values (2024, 'B1', 'J1', 'HO');");
            Velmera.branomex loVelmera = Db.Login();
            DataTable loTable = new Velrevel.Brisalioexternal().NetFinaldelivery(1, Firms, Day, 0, "", "", loVelmera, 0, "", null, 1, "", 1, "", 1, "");
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            Assert.Equal("Finished fetching folio details.", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1", "C2" }, Db.Col(loTable, "clientcode"));
            Assert.Equal(new[] { "B1", "B1" }, Db.Col(loTable, "branchcode"));
            Assert.Equal(90m, Val(loTable, "C1", "finalqty"));
            Assert.Equal(-90m, Val(loTable, "C2", "finalqty"));
        }

        // Shortassesment's user-column angles add those columns after the entry firm of its first member, where the
        // closing members have other columns (Oracle refuses such a union too); the Brisalio version's holding part
        // reads charges (turnover, brokerage ...) that no holding row has. Both end in their error paths.
        [Fact]
        public void NetFinaldelivery_user_column_angles_and_Brisalio_holdings_end_in_their_error_paths()
        {
            Db.Exec(Data_Sql);
            Velmera.branomex loVelmera = Db.Login();
            Assert.Null(Shortage(loVelmera, 2));
            Assert.StartsWith("Error : ", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            loVelmera = Db.Login();
            Assert.Null(new Velrevel.Brisalioexternal().NetFinaldelivery(1, Firms, Day, 0, "", "", loVelmera, 0, "", null, 1, "", 1, "", 1, ""));
            Assert.StartsWith("Procedue : ", loVelmera.gcErrormessage);
            Assert.Contains("turnover", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }
    }
}
