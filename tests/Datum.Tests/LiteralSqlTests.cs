/*
 * Calls report, lookup and error-mapping methods with a Velmera.branomex from Db.Login, then
 * compares their tables, the session's gcErrormessage and its connection state. Each test writes
 * its own rows through Db.Exec, deleting first from the tables it fills, and several tests log in
 * afresh before each further call. The message texts differ by class: count messages, "No Records
 * Found", a "RESULTSET:" form, per-class closed-connection texts and "Error : ORA-" error texts.
 * The tests match them exactly or by prefix.
 */
using System;
using System.Data;
using Xunit;

namespace Datum.Tests
{
    // The literal-SQL classes (Clientwisedetails, getsubbrokerage, OracleErrortrap,
    // Actualdelivery, ClientDemat), run from a logged-in session on rows each test writes.
    public class LiteralSqlTests
    {
        /// <summary>
        /// One financial year, April to March, is the period for the brokerage and detail calls;
        /// the rows below are of fin_year 2024, and the sequence rows are of '20242025'.
        /// </summary>
        static readonly DateTime Start = new DateTime(2024, 4, 1), End = new DateTime(2025, 3, 31);

        // Clients of firm 0001 in two branches (C1 custody NO, C2 YES, C3 NO) and one of firm 0002.
        static void Clients()
        {
            // C1 and C2 sit in branch B1, C3 in B2, and C4 in B2 under firm 0002. Every cldbf_acct
            // row has an exp_dt_date before Start, while each party_mst name stays valid well past
            // End.
            Db.Exec(@"delete from cldbf_acct; delete from pqr_acct_b; delete from party_mst; delete from mstapp.mst_firm;
delete from party_general; delete from party_br_mast; delete from party_br_type; delete from cldbf_bankdet; delete from bank_upd;
insert into mstapp.mst_firm values ('0001', 'Alpha Securities', 'Alpha');
insert into mstapp.mst_firm values ('0002', 'Beta Securities', 'Beta');
insert into pqr_acct_b values ('B1', 'Mumbai', date '2020-01-01', date '2030-12-31');
insert into pqr_acct_b values ('B2', 'Pune', date '2020-01-01', date '2030-12-31');
insert into party_mst (acc_cd, l_name, eff_fr_dt, eff_to_dt) values ('C1', 'Asha', date '2020-01-01', date '2030-12-31');
insert into party_mst (acc_cd, l_name, eff_fr_dt, eff_to_dt) values ('C2', 'Bala', date '2020-01-01', date '2030-12-31');
insert into party_mst (acc_cd, l_name, eff_fr_dt, eff_to_dt) values ('C3', 'Chitra', date '2020-01-01', date '2030-12-31');
insert into party_mst (acc_cd, l_name, eff_fr_dt, eff_to_dt) values ('C4', 'Dev', date '2020-01-01', date '2030-12-31');
insert into cldbf_acct (firm_cd, fin_year, branch_cd, cl_code, custodyclient, exp_dt_date) values ('0001', 2024, 'B1', 'C1', 'NO', date '2024-01-31');
insert into cldbf_acct (firm_cd, fin_year, branch_cd, cl_code, custodyclient, exp_dt_date) values ('0001', 2024, 'B1', 'C2', 'YES', date '2024-01-31');
insert into cldbf_acct (firm_cd, fin_year, branch_cd, cl_code, custodyclient, exp_dt_date) values ('0001', 2024, 'B2', 'C3', 'NO', date '2024-01-31');
insert into cldbf_acct (firm_cd, fin_year, branch_cd, cl_code, custodyclient, exp_dt_date) values ('0002', 2024, 'B2', 'C4', 'NO', date '2024-01-31')");
        }

        [Fact]
        public void Branchdetail_counts_clients_and_custody_per_branch_of_the_firm()
        {
            Clients();
            Velmera.branomex loVelmera = Db.Login();
            // The last argument 0 keeps to the login's firm, so branch B2's row counts C3 alone
            // and not firm 0002's C4.
            DataTable loTable = new Clientwisedetails.clientwisedetails().getbranchdetail(loVelmera, "", 0);
            Assert.Equal("No of Records fetched = 2", loVelmera.gcErrormessage);
            Assert.Equal(2, loTable.Rows.Count);
            DataRow loMumbai = loTable.Select("trn_branchname = 'Mumbai'")[0], loPune = loTable.Select("trn_branchname = 'Pune'")[0];
            Assert.Equal("Alpha Securities", loMumbai["firm_name1"]);
            // Branch B1 expects 2 clients, 1 wcclient and 1 custody client, since C2 is 'YES' and
            // C1 'NO'; branch B2 expects 1, 1 and 0 for C3.
            Assert.Equal(new object[] { 2m, 1m, 1m }, new object[] { Convert.ToDecimal(loMumbai["clients"]), Convert.ToDecimal(loMumbai["wcclient"]), Convert.ToDecimal(loMumbai["custodyclient"]) });
            Assert.Equal(new object[] { 1m, 1m, 0m }, new object[] { Convert.ToDecimal(loPune["clients"]), Convert.ToDecimal(loPune["wcclient"]), Convert.ToDecimal(loPune["custodyclient"]) });
            // The report leaves gcConn closed even after a successful read.
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        [Fact]
        public void Branchdetail_ignoring_the_firm_takes_every_firm_of_the_year()
        {
            Clients();
            // The sequence rows put both firms in '20242025'. With the last argument 1, the report
            // expects three branch rows: firm 0001's B1 and B2, plus firm 0002's B2 with its one
            // client, C4.
            Db.Exec(@"delete from sequence where firmnumber in ('0001', '0002');
insert into sequence (firmid, firmnumber, financialyear) values (1, '0001', '20242025'), (2, '0002', '20242025')");
            Velmera.branomex loVelmera = Db.Login();
            DataTable loTable = new Clientwisedetails.clientwisedetails().getbranchdetail(loVelmera, "", 1);
            Assert.Equal("No of Records fetched = 3", loVelmera.gcErrormessage);
            Assert.Equal("0002|Beta Securities|Pune|1", Db.Row(loTable.Select("trn_firmcd = '0002'")[0], "trn_firmcd", "firm_name1", "trn_branchname", "clients"));
        }

        [Fact]
        public void Branchdetail_of_a_firm_without_clients_says_no_records()
        {
            Clients();
            Db.Exec("delete from cldbf_acct where firm_cd = '0001'");
            Velmera.branomex loVelmera = Db.Login();
            // Only firm 0002's C4 remains, and the firm-only mode leaves it out, so the result is
            // null with "No Records Found", whose wording and case differ from the Cytarel
            // lookups' messages.
            Assert.Null(new Clientwisedetails.clientwisedetails().getbranchdetail(loVelmera, "", 0));
            Assert.Equal("No Records Found", loVelmera.gcErrormessage);
        }

        [Fact]
        public void Clientbrokerage_and_bank_details_of_expired_clients()
        {
            Clients();
            Db.Exec(@"insert into party_br_type values ('T1', 'Delivery');
insert into party_br_mast values ('C1', 'T1', 'D1', 'Delivery 0.5', 'Y', 0.5);
insert into party_br_mast values ('C3', 'T1', 'D2', 'Delivery 0.3', 'N', 0.3);
insert into party_br_mast values ('C4', 'T1', 'D3', 'Delivery 0.1', 'N', 0.1);
insert into bank_upd values ('400001', 'HD', 'HDFC Bank');
insert into cldbf_bankdet (party_code, micr_no, bank_acct_no, def_acc_flag) values ('C1', '400001', '111', 'Y');
insert into cldbf_bankdet (party_code, micr_no, bank_acct_no, def_acc_flag) values ('C2', '999999', '222', 'N')");
            Velmera.branomex loVelmera = Db.Login();
            Clientwisedetails.clientwisedetails loDetails = new Clientwisedetails.clientwisedetails();
            // Of the three party_br_mast rows, C4 belongs to firm 0002 and is left out, while C3
            // is kept even though its flag is 'N'; C1 comes first and C3 second.
            DataTable loBrok = loDetails.getclientBrdetail(loVelmera, 1, "", "", Start, End, 0);
            Assert.Equal("No of Records fetched = 2", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1|Asha|Delivery|0.5|Alpha Securities|Mumbai", "C3|Chitra|Delivery|0.3|Alpha Securities|Pune" },
                new[] { Db.Row(loBrok.Rows[0], "cl_code", "cl_name", "brtypename", "trn_frate", "firm_name1", "branch_name"), Db.Row(loBrok.Rows[1], "cl_code", "cl_name", "brtypename", "trn_frate", "firm_name1", "branch_name") });
            loVelmera = Db.Login();
            // C2's micr_no 999999 matches no bank_upd row, so trn_bankname and acccode come back
            // empty, and the expected text ends in "||" for those two columns.
            DataTable loBank = loDetails.getclientbankdet(loVelmera, 0, "C2", "", Start, End, 0);
            Assert.Equal("No of Records fetched = 1", loVelmera.gcErrormessage);
            Assert.Equal("C2|Bala|222||", Db.Row(loBank.Rows[0], "trn_client", "cl_name", "trn_bankacctno", "trn_bankname", "acccode"));
        }

        [Fact]
        public void Zone_region_and_isin_lists_of_the_firm()
        {
            Db.Exec(@"delete from pqr_cm_master; delete from pqr_zn_master; delete from t; delete from pqr_acct_b; delete from mstapp.mst_firm;
insert into mstapp.mst_firm values ('0001', 'Alpha Securities', 'Alpha');
insert into mstapp.mst_firm values ('0002', 'Beta Securities', 'Beta');
insert into pqr_acct_b values ('B1', 'Mumbai', date '2020-01-01', date '2030-12-31');
insert into pqr_cm_master values ('0001', 'Z2', 'B2', 'Pune', 'N', 'NSE');
insert into pqr_cm_master values ('0001', 'Z1', 'B1', 'Mumbai', 'N', 'BSE');
insert into pqr_cm_master values ('0002', 'Z1', 'B9', 'Delhi', 'N', 'NSE');
insert into pqr_zn_master values ('0001', 'Z1', 'West', 'R2', 'Goa', 'H1', 'Head');
insert into pqr_zn_master values ('0001', 'Z1', 'West', 'R1', 'Konkan', 'H1', 'Head');
insert into pqr_zn_master values ('0002', 'Z9', 'North', 'R9', 'Delhi', 'H9', 'Head');
insert into t values ('0001', 'INE002A01018', 'Reliance');
insert into t values ('0001', 'INE001A01036', 'HDFC');
insert into t values ('0001', 'INE001A01036', 'HDFC');
insert into t values ('0001', null, 'No ISIN');
insert into t values ('0002', 'INE009A01021', 'Infosys')");
            Clientwisedetails.clientwisedetails loDetails = new Clientwisedetails.clientwisedetails();
            Velmera.branomex loVelmera = Db.Login();
            // Only firm 0001's two pqr_cm_master rows are expected, Z1 ahead of Z2 though Z2 was
            // inserted first. firm_name1 holds the value from mst_firm's third column rather than
            // the full name in its second.
            DataTable loZone = loDetails.getclzonedetail(loVelmera, "", 0);
            Assert.Equal("No of Records fetched = 2", loVelmera.gcErrormessage);
            Assert.Equal("Z1|B1|Mumbai|Alpha", Db.Row(loZone.Rows[0], "trn_zonecd", "trn_branchcd", "trn_branchname", "firm_name1"));
            Assert.Equal("Z2|B2|Pune|Alpha", Db.Row(loZone.Rows[1], "trn_zonecd", "trn_branchcd", "trn_branchname", "firm_name1"));
            loVelmera = Db.Login();
            // The two Z1 regions of firm 0001 come back R1 before R2, again against insertion
            // order.
            DataTable loRegion = loDetails.getclregiondetail(loVelmera, "", 0);
            Assert.Equal(new[] { "R1|Konkan|West", "R2|Goa|West" }, new[] { Db.Row(loRegion.Rows[0], "trn_brancd", "trn_brandesc", "trn_zonename"), Db.Row(loRegion.Rows[1], "trn_brancd", "trn_brandesc", "trn_zonename") });
            loVelmera = Db.Login();
            // Of firm 0001's four ISIN rows, the repeated one appears once and the null one not at
            // all, giving two rows in code order.
            DataTable loIsin = loDetails.getIsinnast(loVelmera, "", 0);
            Assert.Equal("No of Records fetched = 2", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "INE001A01036|HDFC", "INE002A01018|Reliance" }, new[] { Db.Row(loIsin.Rows[0], "isin_cd", "isin_desc"), Db.Row(loIsin.Rows[1], "isin_cd", "isin_desc") });
        }

        [Fact]
        public void Clientwise_brokerage_slabs_with_the_catch_all_row()
        {
            Db.Exec(@"delete from cmpscrips; delete from mbrokslab;
insert into cmpscrips values ('0001', ' ', ' ', '36', 'B1', 'S1', 'C1', 'SL1');
insert into cmpscrips values ('0001', ' ', ' ', '36', 'B1', 'S1', 'C2', 'SL2');
insert into cmpscrips values ('0001', ' ', ' ', '35', 'B1', 'S1', 'C3', 'SL1');
insert into cmpscrips values ('0002', ' ', ' ', '36', 'B2', 'S2', 'C4', 'SL1');
insert into mbrokslab values ('SL1', 0, 1000, 0, 100000, 0.25);
insert into mbrokslab values ('SL1', 0, 1000, 0, 100000, 0.05)");
            getsubbrokerage.getbrokerage loBrok = new getsubbrokerage.getbrokerage();
            Velmera.branomex loVelmera = Db.Login();
            // Points the method at cmpscrips, where this test writes its rows; each new login in
            // this test sets it again.
            loVelmera.gcCmptable = "cmpscrips";
            // C1's rate of 0.3 is SL1's two slab rates, 0.25 and 0.05, added together. C2's SL2
            // has no mbrokslab row and gets 0. C3, with '35' where the others have '36', is left
            // out. A catch-all row with client code 'z' and rate 0 is part of the result.
            DataTable loSlabs = loBrok.getclientwisebrokslab(loVelmera, null, 1, "", Start, End, 0, "", "");
            // Sorting the default view and copying it with ToTable fixes the row order, so rows 0
            // to 2 can be compared by position.
            loSlabs.DefaultView.Sort = "scrips_clientcode";
            DataTable loSorted = loSlabs.DefaultView.ToTable();
            Assert.Equal(new[] { "C1|0.3", "C2|0", "z|0" }, new[] { Db.Row(loSorted.Rows[0], "scrips_clientcode", "brokerage_rate"), Db.Row(loSorted.Rows[1], "scrips_clientcode", "brokerage_rate"), Db.Row(loSorted.Rows[2], "scrips_clientcode", "brokerage_rate") });
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            // ignoring the firm takes firm 0002's slab too
            Db.Exec(@"delete from sequence where firmnumber in ('0001', '0002');
insert into sequence (firmid, firmnumber, financialyear) values (1, '0001', '20242025'), (2, '0002', '20242025')");
            loVelmera = Db.Login();
            loVelmera.gcCmptable = "cmpscrips";
            DataTable loFirms = loBrok.getclientwisebrokslab(loVelmera, null, 1, "", Start, End, 1, "", "");
            // With the seventh argument 1, all firms of the year count: C1, C2, firm 0002's C4 and
            // the catch-all row, four in all. C4 also uses SL1 and gets the same 0.3.
            Assert.Equal(4, loFirms.Rows.Count);
            Assert.Equal("C4|B2|0.3", Db.Row(loFirms.Select("scrips_clientcode = 'C4'")[0], "scrips_clientcode", "scrips_branchcode", "brokerage_rate"));
            // a client filter without a client code: only the catch-all row
            loVelmera = Db.Login();
            loVelmera.gcCmptable = "cmpscrips";
            // With the third argument 0 and an empty client code, no client qualifies and only the
            // 'z' row remains.
            DataTable loNone = loBrok.getclientwisebrokslab(loVelmera, null, 0, "", Start, End, 0, "", "");
            Assert.Equal("z", Db.Row(loNone.Rows[0], "scrips_clientcode"));
            Assert.Equal(1, loNone.Rows.Count);
        }

        // Two open settlements (NSE N 100, BSE B 200) and a closed one (NSE N 99), with their deliveries.
        [Fact]
        public void Actual_delivery_of_the_open_settlements()
        {
            Db.Exec(@"delete from settlementmaster; delete from bookhdr; delete from exchtab; delete from delhold;
insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, startdate, enddate, payoutdate, status, closeflag) values ('0001', 2024, 'NSE', 'N', 100, 'CM', date '2024-06-24', date '2024-06-28', date '2024-07-01', 'O', 0);
insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, startdate, enddate, payoutdate, status, closeflag) values ('0001', 2024, 'BSE', 'B', 200, 'CM', date '2024-06-27', date '2024-06-28', date '2024-07-02', 'O', 0);
insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, startdate, enddate, payoutdate, status, closeflag) values ('0001', 2024, 'NSE', 'N', 99, 'CM', date '2024-06-17', date '2024-06-21', date '2024-06-25', 'C', 0);
insert into exchtab values ('NSE', 'National', 'N1'); insert into exchtab values ('BSE', 'Bombay', 'B1');
insert into bookhdr values ('0001', 'NSE', 'N', 100); insert into bookhdr values ('0001', 'BSE', 'B', 200); insert into bookhdr values ('0001', 'NSE', 'N', 99);
insert into delhold values ('NSE', 'N', 100, 'C1', 'INFY', 10); insert into delhold values ('BSE', 'B', 200, 'C2', 'TCS', 5);
insert into delhold values ('NSE', 'N', 99, 'C3', 'SBIN', 7)");
            Actualdelivery.Actualdel loActual = new Actualdelivery.Actualdel();
            // The first call, with 1 and no exchange code, expects the deliveries of the open
            // settlements 100 and 200; the delivery of C3 in settlement 99, which is closed ('C')
            // and earlier, is not expected.
            DataTable loAll = loActual.getActualdel(new DateTime(2024, 6, 28), Db.Login(), new AldeRia.branomex(), 1, "", 1, "");
            loAll.DefaultView.Sort = "acctrno";
            loAll = loAll.DefaultView.ToTable();
            Assert.Equal(new[] { "C1|NSE|100|INFY|10", "C2|BSE|200|TCS|5" }, new[] { Db.Row(loAll.Rows[0], "acctrno", "exch_code", "book_no", "scrip_code", "qty"), Db.Row(loAll.Rows[1], "acctrno", "exch_code", "book_no", "scrip_code", "qty") });
            Velmera.branomex loVelmera = Db.Login();
            // With 0 and an exchange code, only settlement 100 is expected, with its exch_name
            // taken from exchtab, and the message takes the "RESULTSET:1" form instead of a count
            // text.
            DataTable loNse = loActual.getActualdel(new DateTime(2024, 6, 28), loVelmera, new AldeRia.branomex(), 1, "", 0, "NSE");
            Assert.Equal("RESULTSET:1", loVelmera.gcErrormessage);
            Assert.Equal("C1|National", Db.Row(loNse.Rows[0], "acctrno", "exch_name"));
            // a date after every settlement: the settlement master says so and nothing comes back
            loVelmera = Db.Login();
            // A run date after every settlement's dates gives null, and the message shows that
            // date in month/day/year form.
            Assert.Null(loActual.getActualdel(new DateTime(2024, 8, 30), loVelmera, new AldeRia.branomex(), 1, "", 1, ""));
            Assert.Equal("Settlement dates starting from and greater than 08/30/2024", loVelmera.gcErrormessage);
        }

        [Fact]
        public void Oracle_error_texts_map_to_the_session_message()
        {
            Velmera.branomex loVelmera = Db.Login();
            // ORA-00942 maps to "No_Data exists", and the error trap leaves the session's
            // connection open.
            OracleErrortrap.oraerror.Oraclegenericerror("ORA-00942: table or view does not exist", loVelmera);
            Assert.Equal("No_Data exists", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Open, loVelmera.gcConn.State);
            // a code of a later group gets that group's text; a code in no group keeps its Oracle text
            OracleErrortrap.oraerror.Oraclegenericerror("ORA-24372: invalid object for describe", loVelmera);
            Assert.Equal("Need_reboot", loVelmera.gcErrormessage);
            OracleErrortrap.oraerror.Oraclegenericerror("ORA-01403: no data found", loVelmera);
            // A code with no mapped text keeps its Oracle text with "ORA-" put in front once more,
            // so the message reads "ORA-ORA-01403: ...".
            Assert.Equal("ORA-ORA-01403: no data found", loVelmera.gcErrormessage);
            // ORA-28556 without an ORA-28557 keeps its Oracle text too
            OracleErrortrap.oraerror.Oraclegenericerror("ORA-28556: authorization insufficient", loVelmera);
            Assert.Equal("ORA-ORA-28556: authorization insufficient", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Open, loVelmera.gcConn.State);
        }

        [Fact]
        public void A_closed_connection_is_reported()
        {
            Velmera.branomex loVelmera = Db.Login();
            // After the close, each class reports it in its own words: the ERROR:99 text, "Please
            // connect to DB" or "Database connection has been closed.".
            loVelmera.gcConn.Close();
            Assert.Null(new Clientwisedetails.clientwisedetails().getIsinnast(loVelmera, "", 0));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
            Assert.Null(new getsubbrokerage.getbrokerage().getclientwisebrokslab(loVelmera, null, 1, "", Start, End, 0, "", ""));
            Assert.Equal("Please connect to DB", loVelmera.gcErrormessage);
            Assert.Null(new Actualdelivery.Actualdel().getActualdel(Start, loVelmera, null, 1, "", 1, ""));
            Assert.Equal("Database connection has been closed.", loVelmera.gcErrormessage);
            Assert.Null(new ClientDemat.ClientDematdet().getclientdemat(Start, loVelmera, null, null, 1, "", 1, ""));
            Assert.Equal("Database connection has been closed.", loVelmera.gcErrormessage);
            loVelmera.gcErrormessage = "";
            Assert.Null(new getsubbrokerage.getbrokerage().getclientsubbrok(loVelmera, null, 1, "", Start, End, 0, "", "", 1, ""));
            Assert.Equal("Please connect to DB", loVelmera.gcErrormessage);
            // At this point the leftover message is exactly the text expected next, so clearing it
            // keeps getclientbrokdet's check from passing on what getclientsubbrok set.
            loVelmera.gcErrormessage = "";
            Assert.Null(new getsubbrokerage.getbrokerage().getclientbrokdet(loVelmera, null, 1, "", Start, End, 0, "", "", 1, ""));
            Assert.Equal("Please connect to DB", loVelmera.gcErrormessage);
        }

        // Three detail reports whose literal SQL Oracle refuses too (tables outside their FROM, "FROM ( 2024"):
        // each takes the code's own error path.
        [Fact]
        public void Malformed_detail_reports_take_their_error_path()
        {
            Clients();
            Clientwisedetails.clientwisedetails loDetails = new Clientwisedetails.clientwisedetails();
            Velmera.branomex loVelmera = Db.Login();
            // Each of the three calls must return null with the "Error : ORA-" prefix, and each
            // runs on a fresh login.
            Assert.Null(loDetails.getclmastdetail(loVelmera, new AldeRia.branomex(), 1, "", "", Start, End, 0));
            Assert.StartsWith("Error : ORA-", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            Assert.Null(loDetails.getclExchsegmentdetail(loVelmera, 1, "", "", Start, End, 1, "", 0));
            Assert.StartsWith("Error : ORA-", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            Assert.Null(loDetails.getScripVardetail(loVelmera, "", 0));
            Assert.StartsWith("Error : ORA-", loVelmera.gcErrormessage);
        }
    }
}
