using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // Shortage.Shortdelivery jobs: each job through a logged-in Velmera.branomex.
    public class ShortdeliveryListsAndInternalShortageTests
    {
        readonly Shortage.Shortdelivery loShortage = new Shortage.Shortdelivery();

        [Fact]
        public void Demattransaction_lists_the_vouchers_of_the_settlement_by_transaction_type()
        {
            Db.Exec(@"delete from demattrans; delete from client1; delete from scrip2;
insert into demattrans (firmnumber, finyear, exchgseg_code, booktype, sett_no, party_code, scrip_cd, qty, trans_cat, tmcode, dptype, sub_broker) values ('0001', 2024, 'BSE', 'RL', 101, 'C1', 'S1', 10, 'T', 1, 'NSDL', 'SB1');
insert into demattrans (firmnumber, finyear, exchgseg_code, booktype, sett_no, party_code, scrip_cd, qty, trans_cat, tmcode, dptype, sub_broker) values ('0001', 2024, 'BSE', 'RL', 101, 'C2', 'S2', -5, 'T', 1, 'CDSL', 'SB1');
insert into demattrans (firmnumber, finyear, exchgseg_code, booktype, sett_no, party_code, scrip_cd, qty, trans_cat, tmcode, dptype) values ('0001', 2024, 'BSE', 'RL', 101, 'C3', 'S1', 7, 'F', 1, 'NSDL');
insert into demattrans (firmnumber, finyear, exchgseg_code, booktype, sett_no, party_code, scrip_cd, qty, trans_cat, tmcode, dptype) values ('0001', 2024, 'BSE', 'RL', 101, 'C4', 'S1', 9, 'T', 7, 'NSDL');
insert into demattrans (firmnumber, finyear, exchgseg_code, booktype, sett_no, party_code, scrip_cd, qty, trans_cat, tmcode, dptype) values ('0001', 2024, 'BSE', 'RL', 102, 'C1', 'S1', 3, 'T', 1, 'NSDL');
insert into client1 (cl_code, long_name, sub_broker) values ('C1', 'RAM', 'SB1'), ('C2', 'SITA', 'SB1'), ('C3', 'GITA', 'SB2');
insert into scrip2 (scrip_cd, long_name) values ('S1', 'ALPHA LTD'), ('S2', 'BETA LTD');");
            Velmera.branomex loVelmera = Db.Login();
            DataTable loTable = loShortage.demattransaction(" and dh.sett_no = 101", 7, "", "", loVelmera, "", "", "", "", "", "", "", "");
            Assert.Equal(new[] { "C1", "C2" }, Db.Col(loTable, "party_code"));
            Assert.Equal("Record found for Shortage Delivery Voucher Sheet : 2", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1", "C2" }, Db.Col(loShortage.demattransaction(" and dh.sett_no = 101", -7, "", "", loVelmera, "", "", "", "", "", "", "", ""), "party_code"));
            Assert.Equal(new[] { "C3" }, Db.Col(loShortage.demattransaction(" and dh.sett_no = 101", 5, "", "", loVelmera, "", "", "", "", "", "", "", ""), "party_code"));
            Assert.Equal(new[] { "C2" }, Db.Col(loShortage.demattransaction(" and dh.sett_no = 101", 7, "('C2','C3')", "", loVelmera, "", "", "", "", "S2", "S9", "BETA", "BZ"), "party_code"));
            loVelmera.gcBranchid = "S01";
            loVelmera.gnSubho = 1;
            loVelmera.gaSubbranchho = new[] { "SB2", "SB3", "" };
            Assert.Equal(new[] { "C3" }, Db.Col(loShortage.demattransaction(" and dh.sett_no = 101", 5, "", "", loVelmera, "", "", "", "", "", "", "", ""), "party_code"));
            Assert.Empty(Db.Col(loShortage.demattransaction(" and dh.sett_no = 101", 7, "", "", loVelmera, "", "", "", "", "", "", "", ""), "party_code"));
        }

        const string Poa_Sql = @"delete from members; delete from poadata; delete from branch where branchnumber in ('B1', 'B2');
delete from dt_i_usermaster where clientkeyname in ('A1', 'A2', 'A3'); delete from clientmst where cstaccno in ('A1', 'A2', 'A3'); delete from familymaster where familycode = 'F1';
insert into branch (branchnumber, branchname) values ('B1', 'FORT'), ('B2', 'ANDHERI');
insert into members (firmnumber, membercode, accno, name, branchnumber) values ('0001', 'M1', 'A1', 'RAM', 'B1'), ('0001', 'M2', 'A2', 'SITA', 'B2'), ('0001', 'M3', 'A3', 'GITA', 'B9'), ('0002', 'M4', 'A1', 'OTHER', 'B1');
insert into poadata (finyear, accno, poadate, poastatus, pospullvalue) values (2024, 'A1', '2024-04-01', 'A', 500), (2024, 'A2', '2024-05-01', 'P', 0), (2024, 'A3', '2024-06-01', 'A', 0), (2023, 'A2', '2023-05-01', 'A', 0);
insert into dt_i_usermaster (firmnumber, clientkeyname, clientname, clienttype) values ('0001', 'A1', 'RAM', 'IND'), ('0001', 'A2', 'SITA', 'IND'), ('0001', 'A3', 'GITA', 'ERR');
insert into clientmst (cstfirmnumber, cstaccno, cstfmcode) values ('0001', 'A1', 'F1'), ('0001', 'A2', 'F1');
insert into familymaster (firmnumber, familycode, familyname) values ('0001', 'F1', 'FAMILY ONE');";

        [Fact]
        public void Clientlisttable_lists_the_poa_clients_of_each_angle()
        {
            Db.Exec(Poa_Sql);
            Velmera.branomex loVelmera = Db.Login();
            DataTable loTable = loShortage.getClientlisttable(16, 1, "", "Acount", "", "", "ORACLE", loVelmera, new DateTime(2024, 6, 28));
            Assert.Equal(new[] { "A1", "A3" }, Db.Col(loTable, "accno"));
            Assert.Equal(new[] { "FORT", "" }, Db.Col(loTable, "branchname"));
            Assert.Equal("Number of records affected 2", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "A1" }, Db.Col(loShortage.getClientlisttable(17, 1, "", "Name", "", "", "ORACLE", loVelmera, new DateTime(2024, 6, 28)), "accno"));
            Assert.Equal(new[] { "A2" }, Db.Col(loShortage.getClientlisttable(21, 1, "", "", "", "", "ORACLE", loVelmera, new DateTime(2024, 6, 28)), "accno"));
            Assert.Equal(new[] { "A1", "A2" }, Db.Col(loShortage.getClientlisttable(18, 1, "", "", "", "", "ORACLE", loVelmera, new DateTime(2024, 6, 28)), "accno"));
            Assert.Equal(new[] { "A1" }, Db.Col(loShortage.getClientlisttable(19, 1, "", "", "", "", "ORACLE", loVelmera, new DateTime(2024, 6, 28)), "accno"));
            Assert.Equal(new[] { "A1" }, Db.Col(loShortage.getClientlisttable(20, 1, "", "", "", "", "ORACLE", loVelmera, new DateTime(2024, 6, 28)), "accno"));
            loVelmera.gcConn.Close();
        }

        static string Shortxml(string tcDir)
        {
            DataTable loXml = new DataTable("shortage");
            foreach (string lcCol in new[] { "exchange", "booktype_cd", "clientcode", "scripcode", "clientname", "segment", "isin", "symbol", "series" })
                loXml.Columns.Add(lcCol);
            foreach (string lcCol in new[] { "settlementno", "shortqty", "buyqty", "sellqty", "deliveredqty", "markettype" })
                loXml.Columns.Add(lcCol, typeof(long));
            loXml.Rows.Add("BSE", "RL", "C1", "S1", "RAM", "B", "INE001", "", "", 101, 5, 10, 0, 5, 1);
            loXml.Rows.Add("BSE", "RL", "C2", "S2", "SITA", "B", "INE002", "", "", 101, 0, 4, 0, 4, 1);
            loXml.Rows.Add("NSE", "N", "C1", "S1", "RAM", "N", "", "ALPHA", "EQ", 202, 3, 3, 0, 0, 2);
            string lcFile = Path.Combine(tcDir, "shortage.xml");
            loXml.WriteXml(lcFile, XmlWriteMode.WriteSchema);
            return lcFile;
        }

        [Fact]
        public void UpdateInternalMktShortage_writes_a_file_per_settlement_and_merges_the_rows()
        {
            string lcDir = Path.Combine(Path.GetTempPath(), "datum_ims" + Guid.NewGuid().ToString("N")) + "/";
            Db.Exec("delete from internalmktshortage;");
            Velmera.branomex loVelmera = Db.Login();
            string lcXml = Shortxml(Directory.CreateDirectory(lcDir).FullName);
            DataTable loFiles = loShortage.updateInternalMktShortage(loVelmera, lcXml, lcDir, "");
            Assert.Equal("No of Records : 2", loVelmera.gcErrormessage);
            string[] laFiles = Db.Col(loFiles, "filename");
            Assert.Equal(new[] { lcDir + "IMSHORT_BSERL101" + loVelmera.gcUserid.Trim() + ".txt", lcDir + "IMSHORT_NSEN202" + loVelmera.gcUserid.Trim() + ".txt" }, laFiles);
            Assert.Equal(new[] { "B|5|5|INE001|RAM|" }, File.ReadAllLines(laFiles[0]));
            Assert.Equal(new[] { "N,1      ,ALPHA?~EQ,3,RAM," }, File.ReadAllLines(laFiles[1]));
            loVelmera.gcConn.Close();
            loVelmera = Db.Login();
            loShortage.updateInternalMktShortage(loVelmera, lcXml, lcDir, "INT9");
            loVelmera.gcConn.Close();
            Assert.Equal(new[] { "B|5|5|INE001|INT9|" }, File.ReadAllLines(laFiles[0]));
            DataTable loRows = Db.Query("select clientcode, shortqty, buyqty from internalmktshortage order by exchange, clientcode");
            Assert.Equal(new[] { "C1", "C2", "C1" }, Db.Col(loRows, "clientcode"));
            Assert.Equal(new[] { "5", "0", "3" }, Db.Col(loRows, "shortqty"));
        }

        const string Delivery_Sql = @"delete from clientdelivery; delete from shortageaffixformat; delete from companydetails where firmnumber = '0001';
delete from dt_i_usermaster where clientkeyname in ('C1', 'C2', 'C3'); delete from scripmst where scripcode in ('S1', 'S2');
insert into shortageaffixformat values ('0001', 'SHORT');
insert into companydetails (firmnumber, financialyear, companyname, mailformat, shortagemailheader, shortagemailfooter) values ('0001', '20242025', 'DATUM BROKING', 6, 'Dear #CREDIT# (#DEBIT#)', 'Regards');
insert into dt_i_usermaster (firmnumber, clientkeyname, clientname, email, emailflag) values ('0001', 'C1', 'RAM', 'ram@example.com', 'Y'), ('0001', 'C2', 'SITA', null, 'N'), ('0001', 'C3', 'GITA', 'gita@example.com', 'Y');
insert into scripmst (exchangecode, scripcode, scripname) values ('BSE', 'S1', 'ALPHA LTD'), ('BSE', 'S2', 'BETA LTD');
insert into clientdelivery (firmnumber, exchange, settlement_type, recordno, clientcode, scripcode, isin, obligationqty, deliveredqty, marketrate) values
 ('0001', 'BSE', 'RL', 101, 'C1', 'S1', 'INE001', 10, 4, 50), ('0001', 'BSE', 'RL', 101, 'C1', 'S2', 'INE002', 5, 5, 20),
 ('0001', 'BSE', 'RL', 101, 'C2', 'S1', 'INE001', 8, 0, 50), ('0001', 'BSE', 'RL', 102, 'C3', 'S1', 'INE001', 3, 0, 50), ('0002', 'BSE', 'RL', 101, 'C1', 'S1', 'INE001', 9, 0, 50);";

        DataTable Deliveries(int tnAngle, Velmera.branomex loVelmera, string tcCriteria = "Shortage", string tcSettlement = " and a.recordno = 101") =>
            loShortage.Shortagedeliveries(tnAngle, 1, "ORACLE", "", "", 0, tcCriteria, "BSE", "RL", 101, " and nvl(a.nodelivery,0) = 0", " ", " ", loVelmera, tcSettlement, "", new AldeRia.branomex(), "", "", "", new DateTime(2024, 6, 28));

        [Fact]
        public void Shortagedeliveries_lists_the_short_deliveries_with_what_came_in()
        {
            Db.Exec(Delivery_Sql + @"
delete from physicaldelivery; delete from dematdelivery; delete from settlementmaster where firmnumber = '0001';
insert into physicaldelivery (firmnumber, finyear, exchange, settlement_type, recordno, clientcode, scripcode, quantity, deliverydate) values ('0001', 2024, 'BSE', 'RL', 101, 'C1', 'S1', 3, '2024-06-20'), ('0001', 2024, 'BSE', 'RL', 101, 'C1', 'S1', 2, null);
insert into dematdelivery (firmnumber, finyear, exchange, settlement_type, recordno, clientcode, scripcode, isin, quantity, deliverydate, dpid) values ('0001', 2024, 'BSE', 'RL', 101, 'C2', 'S1', 'INE001', 5, '2024-06-21', 'IN300');
insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, startdate, enddate) values ('0001', 2024, 'BSE', 'RL', 101, 'CM', '2024-06-17', '2024-06-21');");
            Velmera.branomex loVelmera = Db.Login();
            DataTable loTable = Deliveries(31, loVelmera);
            Assert.Equal(new[] { "C1", "C2" }, Db.Col(loTable, "clientcode"));
            Assert.Equal(new[] { "6", "8" }, Db.Col(loTable, "shortqty"));
            Assert.Equal(new[] { "300.0000", "400.0000" }, Db.Col(loTable, "shortvalue"));
            Assert.Equal(new[] { "3", "0" }, Db.Col(loTable, "physicalqty"));
            Assert.Equal(new[] { "2", "0" }, Db.Col(loTable, "physicalpendingqty"));
            Assert.Equal(new[] { "0", "5" }, Db.Col(loTable, "dematqty"));
            Assert.Equal(new[] { "RAM", "SITA" }, Db.Col(loTable, "clientname"));
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            Assert.Equal(new[] { "C1" }, Db.Col(Deliveries(32, Db.Login()), "clientcode"));
        }

        [Fact]
        public void Jobs_refuse_a_closed_connection_and_missing_inputs()
        {
            Assert.Null(loShortage.getClientlisttable(16, 1, "", "", "", "", "ORACLE", Db.Closed(), DateTime.Today));
            Velmera.branomex loVelmera = Db.Closed();
            Assert.Null(loShortage.updateInternalMktShortage(loVelmera, "x.xml", "", ""));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            Assert.Null(loShortage.updateInternalMktShortage(loVelmera, "/nonexistent/short.xml", Path.GetTempPath(), ""));
            Assert.Equal("The file /nonexistent/short.xml was not found. Aborting process...", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            Assert.Null(loShortage.updateInternalMktShortage(loVelmera, "", Path.GetTempPath(), ""));
            Assert.Equal("Please select the internal market shortage XML file", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            Assert.Null(loShortage.demattransaction(" and dh.sett_no = ", 5, "", "", loVelmera, "", "", "", "", "", "", "", ""));
            Assert.StartsWith("Error while filling data into rsh_main in", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            loVelmera = Db.Login();
            Assert.Null(loShortage.InternalmarketShortage(1, 1, "ORACLE", "", "", 0, "BSE", "RL", 101, " ", " ", " ", loVelmera, "", new AldeRia.branomex()));
            Assert.Equal("SettlementNo Not Provided", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            Assert.Null(Deliveries(1, loVelmera, "Surplus"));
            Assert.Equal("Invalid Shortage Criteria", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            Assert.Null(Deliveries(1, loVelmera, "Shortage", ""));
            Assert.Equal("SettlementNo Not Provided", loVelmera.gcErrormessage);
            loVelmera = Db.Closed();
            Assert.Null(Deliveries(1, loVelmera));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
            Db.Exec("delete from sbucutoff; insert into sbucutoff values ('0001', '20242025', 'Y', '2024-06-28 15:30:00', '2024-06-28');");
            loVelmera = Db.Login();
            Assert.Null(loShortage.NetFinaldelivery(1, "", DateTime.Today, 0, "", "", loVelmera, 0, "", new AldeRia.branomex()));
            Assert.Equal("Please select the firm", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            loVelmera = Db.Closed();
            Assert.Null(loShortage.NetFinaldelivery(1, "0001", DateTime.Today, 0, "", "", loVelmera, 0, "", new AldeRia.branomex()));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }
    }
}
