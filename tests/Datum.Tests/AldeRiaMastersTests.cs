/*
 * Tests the getter methods of AldeRia.branomex against tables seeded with SQL. Each test first
 * clears and refills the tables a getter reads. It then calls the getter with an angle number,
 * filter or order clauses and a Velmera.branomex, and checks the rows returned and the text the
 * call leaves in gcErrormessage. The message is read straight after the call that set it, and a
 * later call on the same Velmera.branomex replaces it. Most tests also pass a Velmera.branomex
 * from Db.Closed and expect a null result with a message specific to that getter.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // AldeRia.branomex jobs: each job through a logged-in Velmera.branomex.
    public class AldeRiaMastersTests
    {
        /// <summary>
        /// Shared by every call in a test. xUnit builds a new instance of the test class for each
        /// test, so no state carries from one test to the next through this field.
        /// </summary>
        readonly AldeRia.branomex loAldeRia = new AldeRia.branomex();

        [Fact]
        public void Benmaster_angles_filter_open_and_due_instructions()
        {
            // Four rows belong to '0001' and one to '0002'. The '0002' row (S9) is never expected
            // back, so the getter keeps to the login's firm. S4 is the only row ordered by HARI.
            Db.Exec(@"delete from vw_beninstructionmaster;
insert into vw_beninstructionmaster values ('0001', '2024-06-01', 1, 'D1', '2024-06-10', 'S1', 'RAM', 100, 10.5, 40);
insert into vw_beninstructionmaster values ('0001', '2024-06-02', 2, 'D2', null, 'S2', 'SITA', 50, 11, 0);
insert into vw_beninstructionmaster values ('0001', '2024-06-03', 3, 'D3', '2099-01-01', 'S3', 'GITA', 70, 12, 0);
insert into vw_beninstructionmaster values ('0001', '2024-06-04', 4, 'D4', '2024-06-11', 'S4', 'HARI', 30, 12, 30);
insert into vw_beninstructionmaster values ('0002', '2024-06-01', 1, 'D9', '2024-06-10', 'S9', 'OTHER', 100, 10, 0);");
            Velmera.branomex loVelmera = Db.Login();
            // The fourth argument is an SQL fragment starting with AND. Here it drops S4, which
            // leaves S1 to S3. The fifth argument is left empty.
            DataTable loAll = loAldeRia.getBenmaster(1, 1, "", " AND VW_BENINSTRUCTIONMASTER.INSORDBY <> 'HARI'", "", "ORACLE", loVelmera);
            // Sorted before comparing, because this check does not fix the order the getter
            // returns rows in.
            Assert.Equal(new[] { "S1", "S2", "S3" }, Db.Col(loAll, "INSSLIPNO").OrderBy(s => s).ToArray());
            Assert.Equal("No Of Rows Get Affected : 3", loVelmera.gcErrormessage);
            // Without the HARI filter, angle 2 still returns three of the four '0001' rows, so
            // this angle applies its own condition on top of the firm.
            Assert.Equal(3, loAldeRia.getBenmaster(2, 1, "", "", "", "ORACLE", loVelmera).Rows.Count);
            // Angle 3 narrows the same rows down to S1 alone.
            Assert.Equal(new[] { "S1" }, Db.Col(loAldeRia.getBenmaster(3, 1, "", "", "", "ORACLE", loVelmera), "INSSLIPNO"));
            Velmera.branomex loClosed = Db.Closed();
            // A Velmera.branomex from Db.Closed yields null rather than an empty table. Only the
            // start of the message is asserted, so any text after it may vary.
            Assert.Null(loAldeRia.getBenmaster(1, 1, "", "", "", "ORACLE", loClosed));
            Assert.StartsWith("Can Not Open The Data Connection", loClosed.gcErrormessage);
        }

        [Fact]
        public void Scripchgexception_joins_the_address_and_marks_same_day_changes()
        {
            // SL3 is the only row with yearmonth 2023. SL2 is the only one with a null address
            // line and with equal fromqty and toqty.
            Db.Exec(@"delete from vw_ncicpackcodechgexception;
insert into vw_ncicpackcodechgexception (firmno, yearmonth, deldate, interview_imot_comstartdt, slipno, subcode, fromqty, toqty, accname, accadd1, accadd2, acccity, accdist, accstate) values ('0001', 2024, '2024-06-05 10:30:00', 0, 'SL1', 'A1', 10, 12, 'RAM', 'MG ROAD', 'FORT', 'MUMBAI', 'MUMBAI', 'MH');
insert into vw_ncicpackcodechgexception (firmno, yearmonth, deldate, interview_imot_comstartdt, slipno, subcode, fromqty, toqty, accname, accadd1, accadd2, acccity, accdist, accstate) values ('0001', 2024, '2024-06-06 11:00:00', 1, 'SL2', 'A2', 5, 5, 'SITA', 'A', null, 'C', 'D', 'E');
insert into vw_ncicpackcodechgexception (firmno, yearmonth, deldate, interview_imot_comstartdt, slipno, subcode, accname, accadd1, accadd2, acccity, accdist, accstate) values ('0001', 2023, '2023-06-06', 0, 'SL3', 'A1', 'OLD', 'A', 'B', 'C', 'D', 'E');");
            Velmera.branomex loVelmera = Db.Login();
            // The fifth argument carries the ORDER BY. That is why the SLIPNO and CTYPE checks
            // below can compare in order without sorting.
            DataTable loTable = loAldeRia.getScripchgexception(1, 1, "", "", " ORDER BY SLIPNO", loVelmera);
            Assert.Equal(new[] { "SL1", "SL2" }, Db.Col(loTable, "SLIPNO"));
            // CTYPE is text, not a boolean. SL1 reads "TRUE" and SL2 "FALSE".
            Assert.Equal(new[] { "TRUE", "FALSE" }, Db.Col(loTable, "CTYPE"));
            // ACCNAME is rebuilt as the name plus the five address parts, with two spaces between
            // each. The original name column is not kept on its own.
            Assert.Equal("RAM  MG ROAD  FORT  MUMBAI  MUMBAI  MH", loTable.Rows[0]["ACCNAME"]);
            // accadd2 is null for SITA and becomes an empty piece, so "A" and "C" end up four
            // spaces apart: two separators around nothing.
            Assert.Equal("SITA  A    C  D  E", loTable.Rows[1]["ACCNAME"]);
            Assert.Equal("No Of Rows Get Affected : 2", loVelmera.gcErrormessage);
            // The same fourth-argument filter slot as in getBenmaster, here limiting the result to
            // subcode A2, which is SL2.
            Assert.Single(loAldeRia.getScripchgexception(1, 1, "", " And VW_NCICPACKCODECHGEXCEPTION.SUBCODE = 'A2'", "", loVelmera).Rows);
        }

        [Fact]
        public void Branchlimit_gives_the_firms_bank_branch_of_the_year()
        {
            // BR2 has the right firm but year 2023, and BR3 has the right year but firm '0002'.
            // Only BR1 matches both.
            Db.Exec(@"delete from bankbranch;
insert into bankbranch values ('SAV', 'BR1', 'HDFC FORT', '0001', 2024);
insert into bankbranch values ('CUR', 'BR2', 'HDFC FORT', '0001', 2023);
insert into bankbranch values ('CUR', 'BR3', 'SBI ANDHERI', '0002', 2024);");
            Velmera.branomex loVelmera = Db.Login();
            DataTable loTable = loAldeRia.getBranchlimit(1, 1, "", "", "", loVelmera);
            Assert.Equal(new[] { "BR1" }, Db.Col(loTable, "BRANCHCODE"));
            Assert.Equal("SAV", loTable.Rows[0]["BANKTYPE"]);
            // Each getter words its row-count message differently. This one is "Total Records
            // Selected------" followed by the count.
            Assert.Equal("Total Records Selected------1", loVelmera.gcErrormessage);
            // several branches of the firm in the year: the range runs from the first to the last
            Db.Exec("insert into bankbranch values ('CUR', 'BR4', 'ICICI PUNE', '0001', 2024);");
            // A fresh Velmera.branomex is used here. The result is sorted because this check does
            // not fix the order of BR1 and BR4.
            Assert.Equal(new[] { "BR1", "BR4" }, Db.Col(loAldeRia.getBranchlimit(1, 1, "", "", "", Db.Login()), "BRANCHCODE").OrderBy(s => s).ToArray());
            Velmera.branomex loClosed = Db.Closed();
            Assert.Null(loAldeRia.getBranchlimit(1, 1, "", "", "", loClosed));
            // The closed-connection message differs from the other getters' messages, so it is
            // asserted in full.
            Assert.Equal("Connection is not open,Check network", loClosed.gcErrormessage);
        }

        [Fact]
        public void Branchmaster_leaves_out_deleted_branches_on_angle_1_and_closes_the_connection()
        {
            // B2 is inserted before B1. The in-order check below therefore shows that angle 1
            // returns rows sorted by branch code, not in insertion order.
            Db.Exec(@"delete from rb_ld_branchmaster;
insert into rb_ld_branchmaster (day_id, firm_id, branchcode, description) values (1, 1, 'B2', 'ANDHERI');
insert into rb_ld_branchmaster (day_id, firm_id, branchcode, description) values (1, 1, 'B1', 'FORT');
insert into rb_ld_branchmaster (day_id, firm_id, branchcode, description, isdeleted) values (1, 1, 'B3', 'CLOSED', 'Y');
insert into rb_ld_branchmaster (day_id, firm_id, branchcode, description) values (1, 2, 'B9', 'OTHER FIRM');");
            Velmera.branomex loVelmera = Db.Login();
            DataTable loTable = loAldeRia.getBranchmaster(1, 1, "", "", "", "ORACLE", loVelmera);
            // B3 is marked isdeleted 'Y' and B9 belongs to firm 2, so neither is returned.
            Assert.Equal(new[] { "B1", "B2" }, Db.Col(loTable, "BRANCHCODE"));
            // The count is glued straight onto "datarows" with no separator.
            Assert.Equal("datarows2", loVelmera.gcErrormessage);
            // After returning its table, the getter leaves the connection closed. A later call on
            // the same Velmera.branomex would have to reopen it.
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            // Angle 4 keeps the deleted branch B3 but still leaves out the other firm's B9.
            Assert.Equal(new[] { "B1", "B2", "B3" }, Db.Col(loAldeRia.getBranchmaster(4, 1, "", "", "", "ORACLE", Db.Login()), "BRANCHCODE"));
            Velmera.branomex loClosed = Db.Closed();
            Assert.Null(loAldeRia.getBranchmaster(1, 1, "", "", "", "ORACLE", loClosed));
            Assert.Equal("No Connection with database : Datum", loClosed.gcErrormessage);
        }

        [Fact]
        public void Branchmaster_keeps_a_sub_branch_login_to_its_branches()
        {
            // Seeds a login that is restricted by branch. User 'datum' is tied to branch 01 with
            // subhologin and familyfilter set to 1, and the family filter is FAM1. Both FAM1
            // clients sit in branches 01 and 02, and branch 02 names 01 as its hobranchcode.
            // Branch 05 appears in none of these tables.
            Db.Exec(@"delete from rb_ld_branchmaster; delete from dt_branchlogin; delete from dt_loginfilter; delete from dt_i_usermaster; delete from dt_branchmaster; delete from dt_regionmaster;
insert into rb_ld_branchmaster (day_id, firm_id, branchcode, description) values (1, 1, '01', 'FORT'), (1, 1, '02', 'ANDHERI'), (1, 1, '05', 'PUNE');
insert into dt_branchlogin (firmnumber, userkey, branchcode, subhologin, familyfilter, subfamilyfilter, dealerfilter, teamleaderfilter, introducerfilter, relationshipfilter, curdealerfilter, crossdealerfilter) values ('0001', 'datum', '01', 1, 1, 0, 0, 0, 0, 0, 0, 0);
insert into dt_loginfilter (firmnumber, userkey, filtercode) values ('0001', 'datum', 'FAM1');
insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, branchid, familycode) values ('0001', 202400, 'CL1', '01', 'FAM1'), ('0001', 202400, 'CL2', '02', 'FAM1');
insert into dt_branchmaster (firmnumber, branchcode, hobranchcode, region) values ('0001', '01', '00', 'NORTH'), ('0001', '02', '01', 'WEST');
insert into dt_regionmaster (firmnumber, region, zone) values ('0001', 'NORTH', 'Z1'), ('0001', 'WEST', 'Z2');");
            Velmera.branomex loVelmera = Db.Login("C01", true);
            // Angle 7 leaves out branch 05, which is the one branch linked to the login by none of
            // the seeded tables.
            Assert.Equal(new[] { "01", "02" }, Db.Col(loAldeRia.getBranchmaster(7, 1, "", "", "", "ORACLE", loVelmera), "BRANCHCODE"));
            // Runs only if the assertion passes. It empties dt_branchlogin again for tests that
            // read it without clearing it first.
            Db.Exec("delete from dt_branchlogin;");
        }

        [Fact]
        public void Clientbankdetails_joins_bank_state_and_beneficiary()
        {
            // Clears every table the bank-details query joins, so rows left by other tests cannot
            // add matches. C3 is the only client in finyear 2023, and only C1 has bank, party,
            // remisier and beneficiary data.
            Db.Exec(@"delete from clientmst; delete from partymst; delete from statemst; delete from intb; delete from inte; delete from tagot; delete from clientbeneficiary; delete from dpmaster.cltstock; delete from vierstpr; delete from tblcity;
insert into clientmst (cstfirmnumber, cstfinyear, cstaccno, cstname1, cstname2, cstname3, cstshortname, cststate, cstfmcode, cstbankid, cstbrnid, cstbranchcode, cststatus, cstmisc18) values ('0001', 2024, 'C1', 'RAM', 'K', 'RAO', 'RAMU', 'MH', 'P1', 'HDFC', '001', 'B1', 'A', 'R1');
insert into clientmst (cstfirmnumber, cstfinyear, cstaccno, cstname1, cststate, cstbranchcode, cststatus) values ('0001', 2024, 'C2', 'SITA', 'KA', 'B2', 'A');
insert into clientmst (cstfirmnumber, cstfinyear, cstaccno, cstname1, cstbranchcode, cststatus) values ('0001', 2023, 'C3', 'OLD', 'B1', 'A');
insert into partymst values ('P1', 'PUNE');
insert into statemst values ('MH', 'MAHARASHTRA'), ('KA', 'KARNATAKA');
insert into intb values ('HDFC', 'HDFC BANK');
insert into inte values ('HDFC', '001', 'FORT BRANCH');
insert into dpmaster.cltstock values ('C', '1', 'VERIFIED', '2024-04-01');
insert into vierstpr values ('REMISIER_TYPE', 'R1', 'RETAIL');
insert into tblcity values ('MUM', 'MUMBAI');
insert into clientbeneficiary (cstaccno, cstbenname, cstbensex, cstbencity, cstbranchcode) values ('C1', ' LAXMI ', 'F', 'MUM', 'B1');");
            Velmera.branomex loVelmera = Db.Login();
            // The fourth argument is required by this getter (see the next test). Here it limits
            // the result to status 'A', which all three clients have.
            DataTable loTable = loAldeRia.getClientbankdetails(1, 1, "", " And mst.cststatus = 'A'", "", loVelmera);
            Assert.Equal(new[] { "C1", "C2" }, Db.Col(loTable, "CSTACCNO").OrderBy(s => s).ToArray());
            DataRow loRam = loTable.Select("CSTACCNO = 'C1'")[0], loSita = loTable.Select("CSTACCNO = 'C2'")[0];
            // Both clients get their state name from statemst through cststate, so the MH and KA
            // codes come back as full names.
            Assert.Equal(new object[] { "MAHARASHTRA", "KARNATAKA" }, new[] { loRam["FRMSTATE"], loSita["FRMSTATE"] });
            // Traced for C1: cstfmcode P1 gives PUNE, the bank id and branch id give the two bank
            // names, and the short name comes back in parentheses. The beneficiary name ' LAXMI '
            // is trimmed, sex 'F' becomes "Female", city code MUM becomes MUMBAI, and cstmisc18 R1
            // is looked up under REMISIER_TYPE.
            Assert.Equal(new object[] { "PUNE", "HDFC BANK", "FORT BRANCH", "VERIFIED", "(RAMU)", "LAXMI", "Female", "MUMBAI", "RETAIL" },
                new[] { "WITH_CITY", "INTBEDPNAME", "INTBDPTNAME", "KYCSTATUS", "CSTSHORTNAME", "CSTBENNAME", "CSTBENSEX", "CLN_BENCITY", "CLIENT_TYPE" }.Select(c => loRam[c]).ToArray());
            // C2 gets the literal "NA" for KYCSTATUS rather than a null.
            Assert.Equal("NA", loSita["KYCSTATUS"]);
            Assert.Equal("Total Records Got :2", loVelmera.gcErrormessage);
            // As with getBranchmaster, the connection is closed once the table is returned.
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            // a branch login sees only its branch's clients
            Db.Exec("update clientmst set cstsubho = '01' where cstaccno = 'C1';");
            // The same filter now returns only C1, the one client with cstsubho '01', matching the
            // branch given to Db.BranchLogin.
            loVelmera = Db.BranchLogin("001", "01", 0);
            Assert.Equal(new[] { "C1" }, Db.Col(loAldeRia.getClientbankdetails(1, 1, "", " And mst.cststatus = 'A'", "", loVelmera), "CSTACCNO"));
        }

        [Fact]
        public void Clientbankdetails_checks_the_select_string_and_reports_no_data()
        {
            Velmera.branomex loVelmera = Db.Login();
            // An empty fourth argument is rejected with this message before any rows are read, and
            // the result is null.
            Assert.Null(loAldeRia.getClientbankdetails(1, 1, "", "", "", loVelmera));
            Assert.Equal("Select String cannot be empty", loVelmera.gcErrormessage);
            // A new Velmera.branomex, so the next message cannot be confused with the one above.
            loVelmera = Db.Login();
            // A filter that matches no client gives null rather than an empty table. The message
            // names the getter in brackets.
            Assert.Null(loAldeRia.getClientbankdetails(-1, 1, "", " And mst.cstaccno = 'NOBODY'", "", loVelmera));
            Assert.Equal("No Data Found [BranoMex-getClientbankdetails.]", loVelmera.gcErrormessage);
        }

        [Fact]
        public void Exchangemaster_gives_exchanges_and_sectors_by_angle()
        {
            // Two firms' exchanges, one of them with a non-null last column (OLD), and four
            // sectors, one with a non-null last column (S4).
            Db.Exec(@"delete from exchange_master; delete from sector_tbl;
insert into exchange_master values ('0001', 'NSE', 'S1', 'NATIONAL', 'IND1', 'M1', null);
insert into exchange_master values ('0001', 'BSE', 'S2', 'BOMBAY', 'IND2', 'M2', null);
insert into exchange_master values ('0001', 'OLD', 'S2', 'CLOSED', 'IND2', 'M2', '2020-01-01');
insert into exchange_master values ('0002', 'MCX', 'S3', 'COMMODITY', 'IND3', 'M3', null);
insert into sector_tbl values ('S1', 'BANKING', null), ('S2', 'METALS', null), ('S3', 'ENERGY', null), ('S4', 'GONE', '2020-01-01');");
            Velmera.branomex loVelmera = Db.Login();
            // This getter takes no filter strings and returns a DataSet, one table per list.
            DataSet loAll = loAldeRia.getExchangemaster(1, 1, loVelmera);
            // OLD is left out, while firm '0002''s COMMODITY is included. With 1 as the second
            // argument the exchanges are not limited to the firm, and they come back sorted by
            // description.
            Assert.Equal(new[] { "BOMBAY", "COMMODITY", "NATIONAL" }, Db.Col(loAll.Tables[0], "EXCH_DESC"));
            // GONE, the sector with a non-null last column, is left out. The rest come back sorted
            // by description.
            Assert.Equal(new[] { "BANKING", "ENERGY", "METALS" }, Db.Col(loAll.Tables[1], "DESCRIPTION"));
            Assert.Equal("OK", loVelmera.gcErrormessage);
            DataSet loFirm = loAldeRia.getExchangemaster(1, 3, Db.Login());
            // With 3 as the second argument the DataSet holds six tables instead of two.
            Assert.Equal(6, loFirm.Tables.Count);
            Assert.Equal(new[] { "BOMBAY", "NATIONAL" }, Db.Col(loFirm.Tables[0], "EXCH_DESC"));
            // Only the sectors used by firm 0001's remaining exchanges come back, S1 and S2. S3
            // belongs only to MCX, and S4 is not returned.
            Assert.Equal(new[] { "S1", "S2" }, Db.Col(loFirm.Tables[1], "SECTOR").OrderBy(s => s).ToArray());
            // angle 3's market entry and industry tables: each value once, not an exchange row each
            Db.Exec("insert into exchange_master values ('0001', 'MSE', 'S2', 'METROPOLITAN', 'IND2', 'M2', null);");
            loFirm = loAldeRia.getExchangemaster(1, 3, Db.Login());
            Assert.Equal(new[] { "M1", "M2" }, Db.Col(loFirm.Tables[2], "MARKET_ENTRY"));
            Assert.Equal(new[] { "IND1", "IND2" }, Db.Col(loFirm.Tables[4], "INDUSTRY"));
            Velmera.branomex loClosed = Db.Closed();
            // With 2 as the second argument and a closed connection, the result is null and the
            // message ends in ERROR:99.
            Assert.Null(loAldeRia.getExchangemaster(1, 2, loClosed));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loClosed.gcErrormessage);
        }

        [Fact]
        public void Exchangeparameterchkmkr_gives_rows_or_a_blank_row_for_the_exchange()
        {
            // Three rows for year 20242025 (two NSE, one BSE) and one NSE row for 20232024.
            Db.Exec(@"delete from admn$echkmkr;
insert into admn$echkmkr (cclg_clg_id, year, cexchange_cd, cheq_num, nchk_rate) values ('0001', '20242025', 'NSE', 'CH1', 10.5);
insert into admn$echkmkr (cclg_clg_id, year, cexchange_cd, cheq_num, nchk_rate) values ('0001', '20242025', 'NSE', 'CH2', 11);
insert into admn$echkmkr (cclg_clg_id, year, cexchange_cd, cheq_num, nchk_rate) values ('0001', '20242025', 'BSE', 'CH3', 12);
insert into admn$echkmkr (cclg_clg_id, year, cexchange_cd, cheq_num, nchk_rate) values ('0001', '20232024', 'NSE', 'CH4', 13);");
            Velmera.branomex loVelmera = Db.Login();
            // The seventh argument names the exchange and the eighth the operation. CH4 is left
            // out because it belongs to 20232024.
            DataTable loNse = loAldeRia.getExchangeparameterchkmkr(1, 1, "", "", "ORACLE", "", "NSE", "ADD", loVelmera);
            Assert.Equal(new[] { "CH1", "CH2" }, Db.Col(loNse, "CHEQ_NUM").OrderBy(s => s).ToArray());
            Assert.Equal("Total Rows In DataTable: 2", loVelmera.gcErrormessage);
            // MCX has no rows. Instead of an empty table, angle 1 returns one blank row filled
            // from the arguments: the exchange, the operation 'EDIT' and the backend 'ORACLE'. It
            // also carries the year 20242025, which is not among the arguments.
            DataTable loBlank = loAldeRia.getExchangeparameterchkmkr(1, 1, "", "", "ORACLE", "", "MCX", "EDIT", Db.Login());
            Assert.Equal(new object[] { "MCX", "EDIT", "20242025", "ORACLE" }, new[] { "CEXCHANGE_CD", "COPERATION", "YEAR", "BACKEND" }.Select(c => loBlank.Rows[0][c]).ToArray());
            // Angle 2 ignores the exchange and returns all three 20242025 rows across NSE and BSE.
            Assert.Equal(3, loAldeRia.getExchangeparameterchkmkr(2, 1, "", "", "ORACLE", "", "", "", Db.Login()).Rows.Count);
            Db.Exec("delete from admn$echkmkr");
            loVelmera = Db.Login();
            // Once the table is empty, angle 2 gives null instead of a blank row like angle 1.
            Assert.Null(loAldeRia.getExchangeparameterchkmkr(2, 1, "", "", "ORACLE", "", "", "", loVelmera));
            Assert.Equal("No Data Found!", loVelmera.gcErrormessage);
        }

        [Fact]
        public void Booktypelookup_reads_the_schemas_item_table_and_refuses_a_bad_schema_name()
        {
            // Item values 1, 2 and 3 under 'V1', plus one more row keyed 'V2'. Only 1 and 2 have
            // descriptions in sil_ir_recd.
            Db.Exec(@"delete from itemtable; delete from sil_ir_recd;
insert into sil_ir_recd values (1, 'EQUITY BOOK'), (2, 'DEBT BOOK');
insert into itemtable values ('V1', 'V1', 'RVERSCD_IRECCTYP', 2, 10, 99, 50, 200);
insert into itemtable values ('V1', 'V1', 'RVERSCD_IRECCTYP', 1, null, 60, 50, 100);
insert into itemtable values ('V1', 'V1', 'RVERSCD_IRECCTYP', 3, 60, 99, 50, 300);
insert into itemtable values ('V2', 'V1', 'RVERSCD_IRECCTYP', 1, 0, 99, 50, 100);");
            Velmera.branomex loVelmera = Db.Login();
            // The fourth argument is a schema name. The query is expected to read itemtable and
            // sil_ir_recd in "public".
            DataTable loTable = loAldeRia.getbooktypelookup(1, 1, "", "public", "", "ORACLE", 0, loVelmera);
            // IRECCTYP comes back as text, ordered 1 then 2, although the value 2 row was inserted
            // first. Value 3 and the 'V2' row do not appear.
            Assert.Equal(new[] { "1", "2" }, Db.Col(loTable, "IRECCTYP"));
            Assert.Equal(new[] { "EQUITY BOOK", "DEBT BOOK" }, Db.Col(loTable, "DESCRIPTION"));
            Assert.Equal("Rows returned: 2", loVelmera.gcErrormessage);
            // A schema name containing "; " is refused before querying, with null and this
            // message. The same Velmera.branomex is still used for the call after it.
            Assert.Null(loAldeRia.getbooktypelookup(1, 1, "", "public; drop", "", "ORACLE", 0, loVelmera));
            Assert.Equal("Invalid schema name.", loVelmera.gcErrormessage);
            Db.Exec("insert into itemtable values ('V1', 'V1', 'RVERSCD_IRECCTYP', 2, 10, 99, 50, 250);");
            // A second value-2 row gives a second "2". Rows are not made distinct.
            Assert.Equal(new[] { "1", "2", "2" }, Db.Col(loAldeRia.getbooktypelookup(1, 1, "", "public", "", "ORACLE", 0, loVelmera), "IRECCTYP"));
            Velmera.branomex loClosed = Db.Closed();
            Assert.Null(loAldeRia.getbooktypelookup(1, 1, "", "public", "", "ORACLE", 0, loClosed));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loClosed.gcErrormessage);
        }

        [Fact]
        public void Companylisttable_filters_by_business_class_and_reports_a_bad_filter()
        {
            // Two firms, four business-class codes (e011, e012, e015 and e011 again) and three
            // company rows. C2's company row has 'Y' in its last column.
            Db.Exec(@"delete from structureversionlookup; delete from st01_lmhasexplanation;
insert into structureversionlookup values ('0001', 'e011', 'C1', ' ALPHA '), ('0001', 'e012', 'C2', 'BETA'), ('0001', 'e015', 'C3', 'GAMMA'), ('0002', 'e011', 'C9', 'OTHER');
insert into st01_lmhasexplanation values ('C1', 'ALPHA LTD', '0001', null), ('C2', 'BETA LTD', '0001', 'Y'), ('C9', 'OTHER LTD', '0001', null);");
            Velmera.branomex loVelmera = Db.Login();
            // Only C1 is returned. Its name ' ALPHA ' comes back trimmed.
            DataTable loTable = loAldeRia.getcompanylisttable(1, 1, "", "", "", "", loVelmera);
            Assert.Equal(new[] { "C1" }, Db.Col(loTable, "COMPANYCODE"));
            Assert.Equal("ALPHA", loTable.Rows[0]["COMPANYNAME"]);
            Assert.Equal("ROWS RETURNED: 1", loVelmera.gcErrormessage);
            // The fifth argument is an SQL fragment added to the query. Here it is ORDER BY 1,
            // which gives C1 then C2 for angle 5.
            Assert.Equal(new[] { "C1", "C2" }, Db.Col(loAldeRia.getcompanylisttable(5, 1, "", "", " ORDER BY 1", "", loVelmera), "COMPANYCODE"));
            // Angle 99 reads the names from st01_lmhasexplanation, so the name comes back as
            // "ALPHA LTD" rather than "ALPHA".
            Assert.Equal(new[] { "ALPHA LTD" }, Db.Col(loAldeRia.getcompanylisttable(99, 1, "", "", "", "", loVelmera), "COMPANYNAME"));
            // A clause naming a column that does not exist makes the query fail. The getter
            // returns null instead of throwing, and puts "CATCH ERROR: " at the start of the
            // message.
            Assert.Null(loAldeRia.getcompanylisttable(1, 1, "", "", " AND nosuchcolumn = 1", "", loVelmera));
            Assert.StartsWith("CATCH ERROR: ", loVelmera.gcErrormessage);
        }

        [Fact]
        public void Exchangeparameter_lists_the_years_parameters_or_a_blank_row_and_the_unchecked_ones()
        {
            // For firm '0001' in 20242025, NSE has no checker and BSE has checker U2. The 20232024
            // row and the '0002' row must never appear.
            Db.Exec(@"delete from exchangeparameter;
insert into exchangeparameter (firmnumber, cfinyear, excode, capptype, nsttbuy, cmaker, cchecker) values ('0001', '20242025', 'NSE', 'A', 0.1, 'U1', null);
insert into exchangeparameter (firmnumber, cfinyear, excode, capptype, nsttbuy, cmaker, cchecker) values ('0001', '20242025', 'BSE', 'A', 0.2, 'U1', 'U2');
insert into exchangeparameter (firmnumber, cfinyear, excode, capptype, nsttbuy, cmaker) values ('0001', '20232024', 'NSE', 'A', 0.3, 'U1');
insert into exchangeparameter (firmnumber, cfinyear, excode, capptype, nsttbuy, cmaker) values ('0002', '20242025', 'NSE', 'A', 0.4, 'U1');");
            Velmera.branomex loVelmera = Db.Login();
            // For this getter the ORDER BY goes in the third argument.
            Assert.Equal(new[] { "BSE", "NSE" }, Db.Col(loAldeRia.getExchangeparameter(1, 1, " order by excode", "", "ORACLE", "", "", "A", loVelmera), "EXCODE"));
            DataTable loNse = loAldeRia.getExchangeparameter(1, 1, "", "", "ORACLE", "", "NSE", "A", loVelmera);
            // NSTTBUY comes back as a decimal, so the expected value is written as 0.1m.
            Assert.Equal(0.1m, loNse.Rows[0]["NSTTBUY"]);
            // No MCX row exists. The blank row takes the exchange and the app type 'M' from the
            // arguments, together with the year 20242025. It also fills CSTATUS 'A', CENTRYMODE
            // 'ADD', CACTIVE 'Y' and a zero NSTTBUY.
            DataTable loBlank = loAldeRia.getExchangeparameter(1, 1, "", "", "ORACLE", "", "MCX", "M", loVelmera);
            Assert.Equal(new object[] { "MCX", "M", "20242025", "A", "ADD", "Y", 0m },
                new[] { "EXCODE", "CAPPTYPE", "CFINYEAR", "CSTATUS", "CENTRYMODE", "CACTIVE", "NSTTBUY" }.Select(c => loBlank.Rows[0][c]).ToArray());
            // The message counts the single blank row.
            Assert.Equal("DataTable Loaded with 1", loVelmera.gcErrormessage);
            DataTable loUnchecked = loAldeRia.getExchangeparameter(2, 1, "", "", "ORACLE", "", "", "A", loVelmera);
            // Angle 2 returns only NSE, the one row of the year with no cchecker. Its CSELECT is
            // set to "Y".
            Assert.Equal(new[] { "NSE" }, Db.Col(loUnchecked, "EXCODE"));
            Assert.Equal("Y", loUnchecked.Rows[0]["CSELECT"]);
            Velmera.branomex loClosed = Db.Closed();
            Assert.Null(loAldeRia.getExchangeparameter(1, 1, "", "", "ORACLE", "", "NSE", "A", loClosed));
            Assert.Equal("No database Connection Found.", loClosed.gcErrormessage);
        }

        /// <summary>
        /// Shared seed for both account tests. It ends in a semicolon, so further statements can be
        /// appended directly. C1 is the only account in acbranchmap. C1's 2024 closing is 100 and
        /// C2's is 0.
        /// </summary>
        const string Accounts_Sql = @"delete from acmaster; delete from acgroup; delete from acbranchmap; delete from acbalance;
insert into acgroup values ('0001', 'G1', 'CLIENTS', 'L', null), ('0001', 'G2', 'BANKS', 'A', null);
insert into acmaster (firmnumber, accode, acname, actype, groupcode, branchcode, active) values ('0001', 'C1', 'RAM', 'C', 'G1', '01', 'Y'), ('0001', 'C2', 'SITA', 'C', 'G1', '02', 'Y'), ('0001', 'B1', 'HDFC BANK', 'B', 'G2', '01', 'Y'), ('0002', 'B9', 'OTHER BANK', 'B', 'G2', '01', 'Y');
insert into acbranchmap values ('0001', 'C1', '01');
insert into acbalance values ('0001', 2024, '01', 'C1', 0, 100, 0, 100), ('0001', 2024, '02', 'C2', 0, 50, 50, 0), ('0001', 2023, '01', 'C1', 0, 70, 0, 70);";

        [Fact]
        public void Accountlisttable_lists_banks_mapped_accounts_and_the_years_balances()
        {
            Db.Exec(Accounts_Sql);
            Velmera.branomex loVelmera = Db.Login();
            // Angle 12 returns only B1, the '0001' account in the BANKS group. B9 belongs to firm
            // 0002.
            Assert.Equal(new[] { "B1" }, Db.Col(loAldeRia.getAccountlisttable(12, 1, "", "", "", "", loVelmera), "ACCODE"));
            Assert.Equal("No of Records : 1", loVelmera.gcErrormessage);
            // Angle 1 returns C1, the single account mapped in acbranchmap.
            Assert.Equal(new[] { "C1" }, Db.Col(loAldeRia.getAccountlisttable(1, 1, "", "", "", "", loVelmera), "ACCODE"));
            // Angle 5 reads the 2024 balances. It returns C1 with closing 100 and does not return
            // C2, whose closing is 0.
            DataTable loBalances = loAldeRia.getAccountlisttable(5, 1, "", "", "", "", loVelmera);
            Assert.Equal(new[] { "C1" }, Db.Col(loBalances, "ACCODE"));
            Assert.Equal(100m, loBalances.Rows[0]["CLOSING"]);
            // Angle 42 returns both client accounts, with the ORDER BY passed in the fifth
            // argument.
            Assert.Equal(new[] { "C1", "C2" }, Db.Col(loAldeRia.getAccountlisttable(42, 1, "", "", " order by b.accode", "", loVelmera), "ACCODE"));
            Velmera.branomex loClosed = Db.Closed();
            Assert.Null(loAldeRia.getAccountlisttable(12, 1, "", "", "", "", loClosed));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loClosed.gcErrormessage);
        }

        [Fact]
        public void Accountlisttable_keeps_a_branch_login_to_its_branch()
        {
            // Adds a branch login for user 'datum' tied to branch 02, with every other filter flag
            // set to 0.
            Db.Exec(Accounts_Sql + @"delete from dt_branchlogin; delete from dt_branchmaster;
insert into dt_branchlogin (firmnumber, userkey, branchcode, subhologin, familyfilter, subfamilyfilter, dealerfilter, teamleaderfilter, introducerfilter, relationshipfilter, curdealerfilter, crossdealerfilter) values ('0001', 'datum', '02', 0, 0, 0, 0, 0, 0, 0, 0, 0);");
            Velmera.branomex loVelmera = Db.Login("C02", true);
            // The branch-login row is deleted before the getters run. The branch-02 limit asserted
            // below therefore has to come from what this Velmera.branomex picked up when it was
            // created.
            Db.Exec("delete from dt_branchlogin;");
            // Only C2, the account in branch 02, is left.
            Assert.Equal(new[] { "C2" }, Db.Col(loAldeRia.getAccountlisttable(42, 1, "", "", "", "", loVelmera), "ACCODE"));
            // The same login on angle 5 gives an empty table, not null.
            Assert.Empty(loAldeRia.getAccountlisttable(5, 1, "", "", "", "", loVelmera).Rows);
        }

        /// <summary>
        /// Ends in a semicolon for the same reason as Accounts_Sql. C1 is active with a PAN, C2 is
        /// inactive, and C9 belongs to the other firm.
        /// </summary>
        const string Clients_Sql = @"delete from clientmst;
insert into clientmst (cstfirmnumber, cstfinyear, cstaccno, cstname1, cstbranchcode, cstfmcode, cststatus, cstpan) values ('0001', 2024, 'C1', 'RAM', '01', 'F1', 'A', 'ABCDE1234F'), ('0001', 2024, 'C2', 'SITA', '02', 'F1', 'I', null), ('0002', 2024, 'C9', 'OTHER', '01', 'F9', 'A', null);";

        [Fact]
        public void Clientlisttable_lists_the_firms_clients_and_the_active_ones()
        {
            Db.Exec(Clients_Sql);
            Velmera.branomex loVelmera = Db.Login();
            // Columns are renamed: cstaccno comes back as PARTY_CODE and cstpan as PAN.
            DataTable loAll = loAldeRia.getClientlisttable(2, 1, "", "", " order by party_code", "", "ORACLE", loVelmera);
            Assert.Equal(new[] { "C1", "C2" }, Db.Col(loAll, "PARTY_CODE"));
            // ACTIVE is text derived from cststatus: "1" for 'A' and "0" for 'I'.
            Assert.Equal(new[] { "1", "0" }, Db.Col(loAll, "ACTIVE"));
            Assert.Equal("ABCDE1234F", loAll.Rows[0]["PAN"]);
            Assert.Equal("No of Records : 2", loVelmera.gcErrormessage);
            // Angle 3 returns only the active client, C1.
            Assert.Equal(new[] { "C1" }, Db.Col(loAldeRia.getClientlisttable(3, 1, "", "", "", "", "ORACLE", loVelmera), "PARTY_CODE"));
            // For angle -3 only the shape of the result is checked, namely that a CITY column
            // exists.
            Assert.True(loAldeRia.getClientlisttable(-3, 1, "", "", "", "", "ORACLE", loVelmera).Columns.Contains("CITY"));
            Velmera.branomex loClosed = Db.Closed();
            Assert.Null(loAldeRia.getClientlisttable(2, 1, "", "", "", "", "ORACLE", loClosed));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loClosed.gcErrormessage);
        }

        [Fact]
        public void Clientlisttable_keeps_a_branch_login_to_its_branch()
        {
            // A branch-02 login like the one in the account test, cleared again right after
            // Db.Login.
            Db.Exec(Clients_Sql + @"delete from dt_branchlogin;
insert into dt_branchlogin (firmnumber, userkey, branchcode, subhologin, familyfilter, subfamilyfilter, dealerfilter, teamleaderfilter, introducerfilter, relationshipfilter, curdealerfilter, crossdealerfilter) values ('0001', 'datum', '02', 0, 0, 0, 0, 0, 0, 0, 0, 0);");
            Velmera.branomex loVelmera = Db.Login("C02", true);
            Db.Exec("delete from dt_branchlogin;");
            // Angle 9 returns only C2, the client with cstbranchcode '02'.
            Assert.Equal(new[] { "C2" }, Db.Col(loAldeRia.getClientlisttable(9, 1, "", "", "", "", "ORACLE", loVelmera), "PARTY_CODE"));
        }
    }
}
