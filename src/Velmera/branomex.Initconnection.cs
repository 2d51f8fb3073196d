/*
 * Logs a user into an Oracle database and loads the session-wide fields the rest of this partial
 * class reads. Initconnection opens gcConn and copies the firm, year, login date, user and branch
 * into fields. It rejects bad input, checks the user, reads a dump directory and reads the user's
 * display options. Only when tlOleclass is true does it read the branch setup and, depending on
 * SUBHOLOGIN and the first filter flag set, fill gaSubbranchcode, gaSubbranchho,
 * gaSubbranchclient, gaRegionfilter and gaZonalfilter, each ending in one extra empty string. It
 * then records the process id, firm and user in a committed transaction and returns "LOGIN",
 * leaving gcConn open.
 */
using System;
using System.Data;
using System.Diagnostics;
using Oracle.DataAccess.Client;
using Strings = Brokerage.ResourceStringTable;

namespace Velmera
{
    public partial class branomex
    {
        /// <summary>
        /// The return value tells the caller which way the login ended. "LOGIN" means success, and
        /// the same text is also left in gcErrormessage. Null means a lookup came back empty or a
        /// non-Oracle exception was caught. Resource entry 1655287 is returned when the branch,
        /// firm number or user name is rejected, and entry 1655627 when the connection reports
        /// Broken. "LDERROR123" is returned for any OracleException. Apart from the success case,
        /// the detail is in gcErrormessage, so callers must read that field rather than the return
        /// value.
        /// </summary>
        public string Initconnection(string tcSqlsource, string tcSqluser, string tcSQlpassword, string tcFirmnumber,
                   string tcFinancialyear, string tcExtension, string tcDatadirectory, int tndatasessionid,
                    DateTime tdlogindate, string tcBranchid, bool tlOleclass, string tcIpaddress, int tnCloudcomputing)
        {
            // Declared outside the try block so the general catch can hand the last query text to
            // WriteToErrorLog. It stays null until it is reset to an empty string before the first
            // lookup, so a failure while opening the connection or parsing the year logs a null
            // query.
            string lcQuery = null;

            try
            {
                string lcConnstring = null;
                // The source, user and password are inserted as given between the keyword labels.
                // Resource entry 1655147 is appended directly after the password text with no
                // separator added here, so whatever that entry holds becomes part of the same
                // connection string.
                lcConnstring = "Data Source=" + tcSqlsource + "; " + "User ID=" + tcSqluser + "; " + "Password=" + tcSQlpassword + Strings.ReadString(1655147);
                // Each call replaces gcConn with a new connection object, so any connection held
                // from an earlier call is no longer referenced by this field after this line.
                gcConn = new Oracle.DataAccess.Client.OracleConnection(lcConnstring);
                // Open runs before any of the input checks below. A failed open, for example for
                // wrong credentials or an unreachable source, throws an OracleException, skips
                // everything else and ends in the Oracle catch, which returns "LDERROR123".
                gcConn.Open();
                // The firm, year, login date and user are stored before they are validated. A call
                // that is later rejected still leaves these fields holding the new, rejected
                // values rather than those of an earlier successful login.
                gcFirmnumber = tcFirmnumber;
                gcFinancialyear = tcFinancialyear;
                // Only the first four characters are parsed. A year text of "4321abcd" gives 4321,
                // and later queries append "00" to this number, producing "432100". A text shorter
                // than four characters throws ArgumentOutOfRangeException, and non-digits throw
                // FormatException. Both end in the general catch, which logs the error and returns
                // null.
                gnFinancialyear = Convert.ToInt32(tcFinancialyear.Substring(0, 4));
                gdlogindate = tdlogindate;
                gcUserid = tcSqluser;
                // When tlOleclass is true a branch id is mandatory. A blank or whitespace-only id
                // is rejected here with resource entry 1655287. Because of this, the tlOleclass
                // block further down always runs with a non-blank tcBranchid. A null tcBranchid
                // throws at Trim and ends in the general catch.
                if (tlOleclass == true)
                {
                    if (string.IsNullOrEmpty(tcBranchid.Trim()))
                    {
                        gcErrormessage = "Invalid Branch Code ";
                        return Strings.ReadString(1655287);
                    }
                }

                //Only 10 char in the database.
                if (tcFirmnumber.Length > 10 || tcFirmnumber.Contains("'"))
                {
                    gcErrormessage = "Invalid From Mumber " + tcFirmnumber + "";
                    return Strings.ReadString(1655287);
                }

                // The user name is spliced into several query strings and also bound as a
                // parameter at the end. Rejecting an apostrophe here keeps it from closing a
                // quoted literal in those concatenated queries. Unlike the firm number, no length
                // limit is applied.
                if (tcSqluser.Contains("'"))
                {
                    gcErrormessage = "Invalid User Name ";
                    return Strings.ReadString(1655287);
                }

                // Trim is used only for the test; the stored gcBranchid keeps any surrounding
                // spaces. gcBranchcode is gcBranchid without its first character, so "A12" gives
                // id "A12" and code "12", and a one-character id gives an empty code. Substring(1)
                // on a string that is all spaces but non-empty cannot fail, since the test already
                // excluded it.
                if (!string.IsNullOrEmpty(tcBranchid.Trim()))
                {
                    gcBranchid = tcBranchid;
                    gcBranchcode = tcBranchid.Substring(1);
                }
                else
                {

                    // Without a branch id, both the id and the code default to "00". This path is
                    // reachable only when tlOleclass is false, because the earlier check rejects a
                    // blank branch for tlOleclass true.
                    gcBranchid = "00";
                    gcBranchcode = "00";
                }
                         
                // gcGlobalonMarket gets "N" here so that it has a value even when the options
                // query below returns no row. When a row is found, its GLOBALONMARKET column
                // overwrites this default.
                gnCloudcomputing = tnCloudcomputing;
                gcGlobalonMarket = "N";
           
                glOleclass = tlOleclass;

                // This is the only connection-state check before the queries start. Only the
                // Broken state is tested; any other state, including Closed, passes and lets the
                // first Fill below open and close the connection on its own.
                if (gcConn.State == ConnectionState.Broken)
                {
                    gcErrormessage = " Connection Not Open ";
                    return Strings.ReadString(1655627);
                }

                //dbmodatatype
                int lnMinuserid = -1;
                // These tables are created once per call. dtFilter is reused for every
                // access-filter query in the branch-setup block and is cleared between queries,
                // while the other tables each receive a single result.
                System.Data.DataTable dtMaster = new System.Data.DataTable();
                System.Data.DataTable dtDatasource = new System.Data.DataTable();
                System.Data.DataTable dtOptions = new System.Data.DataTable();
                System.Data.DataTable dtLoginfrom = new System.Data.DataTable();
                System.Data.DataTable dtFilter = new System.Data.DataTable();
                // lcQuery is reset here and rebuilt before every query, so at any failure it holds
                // the text of the query that was running, which the general catch writes to the
                // error log.
                lcQuery = "";

                lcQuery += Strings.ReadString(1655748);
                lcQuery += Strings.ReadString(1655886);
                // lnMinuserid is -1 and is converted to text at the end of the query, so the query
                // ends in "-1". Nothing in this method changes it before this point.
                lcQuery = lcQuery + Strings.ReadString(1656009) + lnMinuserid;

                // moDataadapter is a field, and every query replaces it with a new adapter bound
                // to gcConn. Because gcConn is already open, Fill leaves the connection open after
                // each query instead of closing it, which the later transaction depends on.
                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                moDataadapter.Fill(dtMaster);
                // No row means the user check failed. The connection is closed before returning
                // null, and the caller must read gcErrormessage for the reason. The state test
                // keeps Close from being attempted on a connection that is no longer open.
                if (dtMaster.Rows.Count == 0)
                {
                    gcErrormessage = "Invalid User Name & Password";
                    if (gcConn.State == ConnectionState.Open)
                    {
                        gcConn.Close();
                    }
                    return null;
                }

                // gcLoginipaddress takes the ServerDate column of the first row, converted with
                // ToString. The value is appended to gcUserid in the error-log call at the end of
                // the method.
                gcLoginipaddress = dtMaster.Rows[0]["ServerDate"].ToString();

                //dbmodatasource
                lcQuery = "";
                lcQuery += "SELECT SYS_CONTEXT('USERENV', 'SERVICE_NAME') FROM dual";

                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                moDataadapter.Fill(dtDatasource);

                System.Data.DataTable dtReportpath = new System.Data.DataTable();

                lcQuery = "";
                // This query reads the 'udump' value from v$parameter, joined with
                // dbms_metadata.schema_export_objects rows whose schema_path is 'ORACLE_DBA' and
                // whose object_path is added on the next line. The column is aliased
                // ORACLE_DMP_DIR so it can be read by name below.
                lcQuery = "SELECT value as ORACLE_DMP_DIR from v$parameter t,dbms_metadata.schema_export_objects o where lower(t.name)='udump'  and o.schema_path = 'ORACLE_DBA'";
                lcQuery += " and  o.object_path = 'DIRECTORY'";

                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                moDataadapter.Fill(dtReportpath);
                // Rows[0] is read without a row-count check. An empty result throws
                // IndexOutOfRangeException and ends in the general catch with a null return. Only
                // a returned row whose value is null or empty reaches the message below.
                // Convert.ToString turns DBNull into an empty string, so a DBNull value also takes
                // this branch.
                if (string.IsNullOrEmpty(Convert.ToString(dtReportpath.Rows[0]["ORACLE_DMP_DIR"])))
                {
                    gcErrormessage = "Define Destination Directory Not available in Database Login";
                    if (gcConn.State == ConnectionState.Open)
                    {
                        gcConn.Close();
                    }
                    return null;
                }


                // gcOracledmpdir holds the first row's directory value. Any further rows the join
                // might return are ignored.
                gcOracledmpdir = Convert.ToString(dtReportpath.Rows[0]["ORACLE_DMP_DIR"]);

                lcQuery = "";
                // The display-options query is assembled from resource fragments. The firm number
                // and user name are spliced between them at the last two steps, each closed by its
                // own resource fragment.
                lcQuery = Strings.ReadString(1656683);
                lcQuery += Strings.ReadString(1656784);
                lcQuery += Strings.ReadString(1656891);
                lcQuery += Strings.ReadString(1656992);
                lcQuery += Strings.ReadString(1657095);
                lcQuery += Strings.ReadString(1657206);
                lcQuery += Strings.ReadString(1657331);
                lcQuery += Strings.ReadString(1657394) + gcFirmnumber + Strings.ReadString(168322);
                lcQuery += Strings.ReadString(1657469) + tcSqluser + Strings.ReadString(386);

                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                moDataadapter.Fill(dtOptions);
                // Only the first row is used. With no row, every option field except
                // gcGlobalonMarket keeps whatever it held before this call, since none is reset
                // here. Each column is read with ToString, so a DBNull value becomes an empty
                // string.
                if (dtOptions.Rows.Count > 0)
                {
                    gcReportorder = dtOptions.Rows[0]["REPORTORDER"].ToString();
                    gcIgnoredecimal = dtOptions.Rows[0]["IGNOREDECIMAL"].ToString();
                    gcRunningbalance = dtOptions.Rows[0]["RUNNINGBALANCE"].ToString();
                    gcGlobalonMarket = dtOptions.Rows[0]["GLOBALONMARKET"].ToString();
                    gcGlobalosonly = dtOptions.Rows[0]["GLOBALOSONLY"].ToString();
                    gcFinancialsorting = dtOptions.Rows[0]["FINANCIALSORTING"].ToString();
                }

                int lnProcessid = 0;
                // The operating-system id of the current process is captured here and bound as the
                // first parameter of the session record inserted at the end, for both values of
                // tlOleclass.
                lnProcessid = Process.GetCurrentProcess().Id;
                // Everything from here to the session insert runs only for tlOleclass true. With
                // tlOleclass false, no branch setup is read, no filter array is filled, and the
                // method goes straight to the session insert.
                if (tlOleclass == true)
                {
                    //To check branch

                    lcQuery = "";
                    // The branch-setup query is built from fifteen resource fragments followed by
                    // the firm number and the user name. Its single row supplies BRANCHCODE,
                    // SUBHOLOGIN and the eight filter flag columns read below.
                    lcQuery = Strings.ReadString(1657722);
                    lcQuery += Strings.ReadString(1657817);
                    lcQuery += Strings.ReadString(1657906);
                    lcQuery += Strings.ReadString(1657987);
                    lcQuery += Strings.ReadString(1658092);
                    lcQuery += Strings.ReadString(1658165);
                    lcQuery += Strings.ReadString(1658242);
                    lcQuery += Strings.ReadString(1658331);
                    lcQuery += Strings.ReadString(1658408);
                    lcQuery += Strings.ReadString(1658497);
                    lcQuery += Strings.ReadString(1658594);
                    lcQuery += Strings.ReadString(1658687);
                    lcQuery += Strings.ReadString(1658780);
                    lcQuery += Strings.ReadString(1658895);
                    lcQuery += Strings.ReadString(1658954) + gcFirmnumber + Strings.ReadString(386);
                    lcQuery += Strings.ReadString(1659027) + tcSqluser + Strings.ReadString(386);

                    moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                    moDataadapter.Fill(dtLoginfrom);

                    // Having no branch-setup row for this firm and user ends the login with the
                    // connection closed and a null return.
                    if (dtLoginfrom.Rows.Count == 0)
                    {
                        gcErrormessage = "Login Error.Kindly check Branch Setup";
                        if (gcConn.State == ConnectionState.Open)
                        {
                            gcConn.Close();
                        }
                        return null;
                    }

                    if (dtLoginfrom.Rows.Count != 0)
                    {
                        // An empty BRANCHCODE leaves the branch id and code from the input
                        // untouched. A non-empty one is used only when the input branch id was
                        // blank; in that case gcBranchid becomes resource entry 326 followed by
                        // the code, and gcBranchcode becomes the bare code.
                        if (dtLoginfrom.Rows[0]["BRANCHCODE"].ToString() != string.Empty)
                        {
                            if (tcBranchid.Trim() == string.Empty)
                            {
                                gcBranchid = Strings.ReadString(326) + dtLoginfrom.Rows[0]["BRANCHCODE"].ToString();
                                gcBranchcode = dtLoginfrom.Rows[0]["BRANCHCODE"].ToString();
                            }
                        }

                        // SUBHOLOGIN is converted with Convert.ToInt16, so a DBNull or non-numeric
                        // value throws and ends in the general catch. Values other than 0 and 1
                        // pass both checks below and fall into the final else branch near the end.
                        gnSubho = Convert.ToInt16(dtLoginfrom.Rows[0]["SUBHOLOGIN"]);
                        // 0-Login from Head Office,1-Login from Sub Branch
                        if (gnSubho == 0)
                        {
                            // A head-office login is refused when any of the eight flags equals 1.
                            // Each flag is converted separately, so a DBNull in any column tested
                            // before a 1 is found throws instead of being treated as zero. The ||
                            // stops at the first flag that is 1.
                            if ((Convert.ToInt16(dtLoginfrom.Rows[0]["FAMILYFILTER"]) == 1) ||
                                (Convert.ToInt16(dtLoginfrom.Rows[0]["SUBFAMILYFILTER"]) == 1) ||
                                (Convert.ToInt16(dtLoginfrom.Rows[0]["DEALERFILTER"]) == 1) ||
                                (Convert.ToInt16(dtLoginfrom.Rows[0]["TEAMLEADERFILTER"]) == 1) ||
                                (Convert.ToInt16(dtLoginfrom.Rows[0]["INTRODUCERFILTER"]) == 1) ||
                                (Convert.ToInt16(dtLoginfrom.Rows[0]["RELATIONSHIPFILTER"]) == 1) ||
                                (Convert.ToInt16(dtLoginfrom.Rows[0]["CURDEALERFILTER"]) == 1) ||
                                (Convert.ToInt16(dtLoginfrom.Rows[0]["CROSSDEALERFILTER"]) == 1))
                            {
                                gcErrormessage = "Privileges Not give to Login to H.O";
                                if (gcConn.State == ConnectionState.Open)
                                {
                                    gcConn.Close();
                                }
                                return null;
                            }
                        }
                        //0-Login from HO,1-Login from SB
                        if (gnSubho == 1)
                        {
                            // The same eight flags decide whether this sub-branch login is
                            // restricted. The last flag is read through the column name held in
                            // resource entry 1659596, not the literal used in the head-office
                            // test. Any flag equal to 1 marks the login as individual and loads
                            // the gaSubbranchcode list.
                            if ((Convert.ToInt16(dtLoginfrom.Rows[0]["FAMILYFILTER"]) == 1) ||
                                (Convert.ToInt16(dtLoginfrom.Rows[0]["SUBFAMILYFILTER"]) == 1) ||
                                (Convert.ToInt16(dtLoginfrom.Rows[0]["DEALERFILTER"]) == 1) ||
                                (Convert.ToInt16(dtLoginfrom.Rows[0]["TEAMLEADERFILTER"]) == 1) ||
                                (Convert.ToInt16(dtLoginfrom.Rows[0]["INTRODUCERFILTER"]) == 1) ||
                                (Convert.ToInt16(dtLoginfrom.Rows[0]["RELATIONSHIPFILTER"]) == 1) ||
                                (Convert.ToInt16(dtLoginfrom.Rows[0]["CURDEALERFILTER"]) == 1) ||
                                (Convert.ToInt16(dtLoginfrom.Rows[0][Strings.ReadString(1659596)]) == 1))
                            {

                                gnIndividuallogin = 1;

                                //No restriction given for branch only restriction given Branch under Branch then all branch visible

                                lcQuery = Strings.ReadString(1659621);
                                // The firm number and user name are again spliced between fixed
                                // fragments. The firm number is closed by entry 168322 and the
                                // user name by entry 386; those two closing entries follow every
                                // firm and user value in this block.
                                lcQuery += Strings.ReadString(1659718);
                                lcQuery += Strings.ReadString(1659789) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1659852) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1659911);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                // An individual login with no rows is refused. Note that
                                // gnIndividuallogin has already been set to 1 above, so it stays 1
                                // even after this failure.
                                if (dtFilter.Rows.Count == 0)
                                {
                                    gcErrormessage = "Individual Login,Kindly check user access";
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }
                                // Every list in this method uses the same layout. The array is one
                                // longer than the row count, the loop copies rows 0 to n-1, and
                                // internalCode, a field rather than a local, finishes at n, where
                                // an empty string is stored. With 3 rows, the array has length 4,
                                // indices 0 to 2 hold IMEINO values, and index 3 holds "".
                                gaSubbranchcode = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaSubbranchcode[internalCode] = dtFilter.Rows[internalCode]["IMEINO"].ToString();
                                }
                                //Blank value
                                gaSubbranchcode[internalCode] = "";
                                // Clear removes the rows but keeps the columns. The next Fill into
                                // dtFilter therefore starts from zero rows; without this, the next
                                // row count and copy loop would also include these rows.
                                dtFilter.Clear();
                            }

                            // Only the first flag found set in this order is loaded: FAMILYFILTER,
                            // INTRODUCERFILTER, RELATIONSHIPFILTER, TEAMLEADERFILTER,
                            // DEALERFILTER, CURDEALERFILTER, CROSSDEALERFILTER, SUBFAMILYFILTER.
                            // For example, with DEALERFILTER and INTRODUCERFILTER both 1, only the
                            // introducer lists are loaded and gnDealerfilter is not set. With none
                            // set, the final else branch loads the branch's own lists.
                            if (Convert.ToInt16(dtLoginfrom.Rows[0]["FAMILYFILTER"]) == 1)
                            {
                                // The stored value is always 1 here because the condition above
                                // already required it. Each of the other filter branches likewise
                                // sets only its own gn field.
                                gnFamilyfilter = Convert.ToInt16(dtLoginfrom.Rows[0]["FAMILYFILTER"]);
                                // This is the branch list for the family filter. The year
                                // condition uses gnFinancialyear followed by "00", so a year of
                                // 4321 is spliced in as 432100. Fragment 1660310 is the only piece
                                // that differs from the same query in the other filter branches.
                                lcQuery = Strings.ReadString(1660118);
                                lcQuery += Strings.ReadString(1660209) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(39287) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1660310);
                                lcQuery += Strings.ReadString(1660375);
                                lcQuery += Strings.ReadString(1660474);
                                lcQuery += Strings.ReadString(1659789) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1659852) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1660549);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                // For every filter branch, an empty branch list or an empty client
                                // list ends the login with the connection closed. The region and
                                // zone lists loaded afterwards may be empty without failing.
                                if (dtFilter.Rows.Count == 0)
                                {
                                    gcErrormessage = "Combined Family Login,Kindly check user access";
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                // BRANCHCODE values fill gaSubbranchho with the usual trailing
                                // empty string. This replaces any array left from an earlier call,
                                // so only this login's branches remain.
                                gaSubbranchho = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaSubbranchho[internalCode] = dtFilter.Rows[internalCode]["BRANCHCODE"].ToString();
                                }
                                //Blank value
                                gaSubbranchho[internalCode] = "";
                                dtFilter.Clear();

                                // The client list reuses the branch query's head and tail
                                // fragments, but starts from entry 1660756 and takes its firm and
                                // user conditions from the 1660851, 1660976 and 1661055 fragments.
                                // The rows are read from the CLIENTKEYNAME column.
                                lcQuery = Strings.ReadString(1660756);
                                lcQuery += Strings.ReadString(1660209) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(39287) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1660310);
                                lcQuery += Strings.ReadString(1660851);
                                lcQuery += Strings.ReadString(1660976) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1661055) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1661130);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                if (dtFilter.Rows.Count == 0)
                                {
                                    // The message text for an empty family client list comes from
                                    // resource entry 1661217 rather than an inline literal.
                                    gcErrormessage = Strings.ReadString(1661217);
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                // CLIENTKEYNAME values fill gaSubbranchclient. gnClientfilter is
                                // set to 1 only after at least one client row was copied, so it is
                                // never 1 alongside an empty client list from this branch.
                                gaSubbranchclient = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaSubbranchclient[internalCode] = dtFilter.Rows[internalCode]["CLIENTKEYNAME"].ToString();
                                }
                                //Blank value
                                gaSubbranchclient[internalCode] = "";
                                gnClientfilter = 1;
                                dtFilter.Clear();

                                // The region query splices the firm number twice and the year once
                                // (gnFinancialyear plus "00"). Fragment 1661788 is the
                                // family-specific part, and the result is read from the Region
                                // column.
                                lcQuery = string.Empty;
                                lcQuery = Strings.ReadString(1661318);
                                lcQuery += Strings.ReadString(1661403);
                                lcQuery += Strings.ReadString(1661454) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1661523);
                                lcQuery += Strings.ReadString(1661596);
                                lcQuery += Strings.ReadString(1661689) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1338609) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1661788);
                                lcQuery += Strings.ReadString(1661851);
                                lcQuery += Strings.ReadString(1661958);
                                lcQuery += Strings.ReadString(1662041) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1662114) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1662183);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                // Zero rows are accepted here. The array then has length 1, and
                                // index 0 holds only the empty terminator, which is how a login
                                // with no region restriction ends up represented.
                                gaRegionfilter = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaRegionfilter[internalCode] = dtFilter.Rows[internalCode]["Region"].ToString();
                                }
                                //Blank value
                                gaRegionfilter[internalCode] = "";
                                dtFilter.Clear();

                                // The zone query starts like the region query with extra leading
                                // fragments, repeats the family fragment 1661788, and ends with
                                // entry 1662867. Its rows are read from the Zone column.
                                lcQuery = string.Empty;
                                lcQuery = Strings.ReadString(1662278);
                                lcQuery += Strings.ReadString(1662381);
                                lcQuery += Strings.ReadString(1662468) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1662539);
                                lcQuery += Strings.ReadString(1662614);
                                lcQuery += Strings.ReadString(1662701) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1662802);
                                lcQuery += Strings.ReadString(1661596);
                                lcQuery += Strings.ReadString(1661689) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1338609) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1661788);
                                lcQuery += Strings.ReadString(1661851);
                                lcQuery += Strings.ReadString(1661958);
                                lcQuery += Strings.ReadString(1662041) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1662114) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1662867);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                // After this list, dtFilter is not cleared. Nothing else reads
                                // dtFilter in this branch, so its rows stay until the method
                                // returns.
                                gaZonalfilter = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaZonalfilter[internalCode] = dtFilter.Rows[internalCode]["Zone"].ToString();
                                }
                                //Blank value
                                gaZonalfilter[internalCode] = "";
                            }
                            else if (Convert.ToInt16(dtLoginfrom.Rows[0]["INTRODUCERFILTER"]) == 1)
                            {
                                // The introducer branch runs the same four queries as the family
                                // branch. Fragment 1662962 replaces the family part in the branch
                                // and client queries, and 1663333 does so in the region and zone
                                // queries. Its zone query ends with entry 1663414.
                                gnIntroducerfilter = Convert.ToInt16(dtLoginfrom.Rows[0]["INTRODUCERFILTER"]);
                                lcQuery = Strings.ReadString(1660118);
                                lcQuery += Strings.ReadString(1660209) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(39287) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1662962);
                                lcQuery += Strings.ReadString(1660375);
                                lcQuery += Strings.ReadString(1660474);
                                lcQuery += Strings.ReadString(1659789) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1659852) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1660549);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                if (dtFilter.Rows.Count == 0)
                                {
                                    // The introducer branch has its own resource entries for both
                                    // refusal messages: 1663045 here and 1663189 for an empty
                                    // client list.
                                    gcErrormessage = Strings.ReadString(1663045);
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                // As in every branch, the new array fully replaces any branch list
                                // from an earlier call, including one from a different filter
                                // type.
                                gaSubbranchho = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaSubbranchho[internalCode] = dtFilter.Rows[internalCode]["BRANCHCODE"].ToString();
                                }
                                //Blank value
                                gaSubbranchho[internalCode] = "";
                                dtFilter.Clear();

                                lcQuery = Strings.ReadString(1660756);
                                lcQuery += Strings.ReadString(1660209) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(39287) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1662962);
                                lcQuery += Strings.ReadString(1660851);
                                lcQuery += Strings.ReadString(1660976) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1661055) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1661130);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                if (dtFilter.Rows.Count == 0)
                                {
                                    gcErrormessage = Strings.ReadString(1663189);
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                gaSubbranchclient = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaSubbranchclient[internalCode] = dtFilter.Rows[internalCode]["CLIENTKEYNAME"].ToString();
                                }
                                //Blank value
                                gaSubbranchclient[internalCode] = "";
                                // gnClientfilter is set only after the client list is filled, so a
                                // refusal at the previous check leaves it as it was before this
                                // call.
                                gnClientfilter = 1;
                                dtFilter.Clear();

                                lcQuery = string.Empty;
                                lcQuery = Strings.ReadString(1661318);
                                lcQuery += Strings.ReadString(1661403);
                                lcQuery += Strings.ReadString(1661454) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1661523);
                                lcQuery += Strings.ReadString(1661596);
                                lcQuery += Strings.ReadString(1661689) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1338609) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1663333);
                                lcQuery += Strings.ReadString(1661851);
                                lcQuery += Strings.ReadString(1661958);
                                lcQuery += Strings.ReadString(1662041) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1662114) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1662183);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                // An empty region result gives an array that holds only the empty
                                // terminator, as in the family branch.
                                gaRegionfilter = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaRegionfilter[internalCode] = dtFilter.Rows[internalCode]["Region"].ToString();
                                }
                                //Blank value
                                gaRegionfilter[internalCode] = "";
                                dtFilter.Clear();

                                lcQuery = string.Empty;
                                lcQuery = Strings.ReadString(1662278);
                                lcQuery += Strings.ReadString(1662381);
                                lcQuery += Strings.ReadString(1662468) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1662539);
                                lcQuery += Strings.ReadString(1662614);
                                lcQuery += Strings.ReadString(1662701) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1662802);
                                lcQuery += Strings.ReadString(1661596);
                                lcQuery += Strings.ReadString(1661689) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1338609) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1663333);
                                lcQuery += Strings.ReadString(1661851);
                                lcQuery += Strings.ReadString(1661958);
                                lcQuery += Strings.ReadString(1662041) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1662114) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1663414);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                gaZonalfilter = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaZonalfilter[internalCode] = dtFilter.Rows[internalCode]["Zone"].ToString();
                                }
                                //Blank value
                                gaZonalfilter[internalCode] = "";
                            }
                            else if (Convert.ToInt16(dtLoginfrom.Rows[0]["RELATIONSHIPFILTER"]) == 1)
                            {
                                // The relationship branch uses fragment 1663511 in its branch and
                                // client queries and 1663894 in its region and zone queries. Its
                                // refusal messages are resource entries 1663598 and 1663746.
                                gnRelationshipfilter = Convert.ToInt16(dtLoginfrom.Rows[0]["RELATIONSHIPFILTER"]);
                                lcQuery = Strings.ReadString(1660118);
                                lcQuery += Strings.ReadString(1660209) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(39287) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1663511);
                                lcQuery += Strings.ReadString(1660375);
                                lcQuery += Strings.ReadString(1660474);
                                lcQuery += Strings.ReadString(1659789) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1659852) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1660549);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                if (dtFilter.Rows.Count == 0)
                                {
                                    gcErrormessage = Strings.ReadString(1663598);
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                // BRANCHCODE rows are copied with the shared layout; internalCode
                                // ends equal to the row count and marks the terminator slot.
                                gaSubbranchho = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaSubbranchho[internalCode] = dtFilter.Rows[internalCode]["BRANCHCODE"].ToString();
                                }
                                //Blank value
                                gaSubbranchho[internalCode] = "";
                                dtFilter.Clear();

                                lcQuery = Strings.ReadString(1660756);
                                lcQuery += Strings.ReadString(1660209) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(39287) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1663511);
                                lcQuery += Strings.ReadString(1660851);
                                lcQuery += Strings.ReadString(1660976) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1661055) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1661130);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                if (dtFilter.Rows.Count == 0)
                                {
                                    gcErrormessage = Strings.ReadString(1663746);
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                // The client rows go into gaSubbranchclient, and gnClientfilter
                                // becomes 1, matching every other filter branch.
                                gaSubbranchclient = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaSubbranchclient[internalCode] = dtFilter.Rows[internalCode]["CLIENTKEYNAME"].ToString();
                                }
                                //Blank value
                                gaSubbranchclient[internalCode] = "";
                                gnClientfilter = 1;
                                dtFilter.Clear();

                                lcQuery = string.Empty;
                                lcQuery = Strings.ReadString(1661318);
                                lcQuery += Strings.ReadString(1661403);
                                lcQuery += Strings.ReadString(1661454) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1661523);
                                lcQuery += Strings.ReadString(1661596);
                                lcQuery += Strings.ReadString(1661689) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1338609) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1663894);
                                lcQuery += Strings.ReadString(1661851);
                                lcQuery += Strings.ReadString(1661958);
                                lcQuery += Strings.ReadString(1662041) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1662114) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1662183);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                // A relationship login with no regions gets a one-element array
                                // holding only the empty string.
                                gaRegionfilter = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaRegionfilter[internalCode] = dtFilter.Rows[internalCode]["Region"].ToString();
                                }
                                //Blank value
                                gaRegionfilter[internalCode] = "";
                                dtFilter.Clear();

                                lcQuery = string.Empty;
                                lcQuery = Strings.ReadString(1662278);
                                lcQuery += Strings.ReadString(1662381);
                                lcQuery += Strings.ReadString(1662468) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1662539);
                                lcQuery += Strings.ReadString(1662614);
                                lcQuery += Strings.ReadString(1662701) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1662802);
                                lcQuery += Strings.ReadString(1661596);
                                lcQuery += Strings.ReadString(1661689) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1338609) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1663894);
                                lcQuery += Strings.ReadString(1661851);
                                lcQuery += Strings.ReadString(1661958);
                                lcQuery += Strings.ReadString(1662041) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1662114) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1663414);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                gaZonalfilter = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaZonalfilter[internalCode] = dtFilter.Rows[internalCode]["Zone"].ToString();
                                }
                                //Blank value
                                gaZonalfilter[internalCode] = "";
                            }
                            else if (Convert.ToInt16(dtLoginfrom.Rows[0]["TEAMLEADERFILTER"]) == 1)
                            {
                                // The team-leader branch uses fragment 1663979 in its branch and
                                // client queries and 1664344 in its region and zone queries. Its
                                // refusal messages come from entries 1664054 and 1664198.
                                gnTeamleaderfilter = Convert.ToInt16(dtLoginfrom.Rows[0]["TEAMLEADERFILTER"]);
                                lcQuery = Strings.ReadString(1660118);
                                lcQuery += Strings.ReadString(1660209) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(39287) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1663979);
                                lcQuery += Strings.ReadString(1660375);
                                lcQuery += Strings.ReadString(1660474);
                                lcQuery += Strings.ReadString(1659789) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1659852) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1660549);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                if (dtFilter.Rows.Count == 0)
                                {
                                    gcErrormessage = Strings.ReadString(1664054);
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                // Same array layout: for n rows, length n+1, with index n set to
                                // "".
                                gaSubbranchho = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaSubbranchho[internalCode] = dtFilter.Rows[internalCode]["BRANCHCODE"].ToString();
                                }
                                //Blank value
                                gaSubbranchho[internalCode] = "";
                                dtFilter.Clear();

                                lcQuery = Strings.ReadString(1660756);
                                lcQuery += Strings.ReadString(1660209) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(39287) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1663979);
                                lcQuery += Strings.ReadString(1660851);
                                lcQuery += Strings.ReadString(1660976) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1661055) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1661130);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                if (dtFilter.Rows.Count == 0)
                                {
                                    gcErrormessage = Strings.ReadString(1664198);
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                // A non-empty client list is required before gnClientfilter is set
                                // to 1.
                                gaSubbranchclient = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaSubbranchclient[internalCode] = dtFilter.Rows[internalCode]["CLIENTKEYNAME"].ToString();
                                }
                                //Blank value
                                gaSubbranchclient[internalCode] = "";
                                gnClientfilter = 1;
                                dtFilter.Clear();

                                lcQuery = string.Empty;
                                lcQuery = Strings.ReadString(1661318);
                                lcQuery += Strings.ReadString(1661403);
                                lcQuery += Strings.ReadString(1661454) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1661523);
                                lcQuery += Strings.ReadString(1661596);
                                lcQuery += Strings.ReadString(1661689) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1338609) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1664344);
                                lcQuery += Strings.ReadString(1661851);
                                lcQuery += Strings.ReadString(1661958);
                                lcQuery += Strings.ReadString(1662041) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1662114) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1662183);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                gaRegionfilter = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaRegionfilter[internalCode] = dtFilter.Rows[internalCode]["Region"].ToString();
                                }
                                //Blank value
                                gaRegionfilter[internalCode] = "";
                                dtFilter.Clear();

                                lcQuery = string.Empty;
                                lcQuery = Strings.ReadString(1662278);
                                lcQuery += Strings.ReadString(1662381);
                                lcQuery += Strings.ReadString(1662468) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1662539);
                                lcQuery += Strings.ReadString(1662614);
                                lcQuery += Strings.ReadString(1662701) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1662802);
                                lcQuery += Strings.ReadString(1661596);
                                lcQuery += Strings.ReadString(1661689) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1338609) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1664344);
                                lcQuery += Strings.ReadString(1661851);
                                lcQuery += Strings.ReadString(1661958);
                                lcQuery += Strings.ReadString(1662041) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1662114) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1663414);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                // The zone array is built even when the query returns nothing,
                                // leaving a single empty terminator.
                                gaZonalfilter = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaZonalfilter[internalCode] = dtFilter.Rows[internalCode]["Zone"].ToString();
                                }
                                //Blank value
                                gaZonalfilter[internalCode] = "";
                            }
                            else if (Convert.ToInt16(dtLoginfrom.Rows[0]["DEALERFILTER"]) == 1)
                            {
                                // The dealer branch uses fragment 1664417 in its branch and client
                                // queries and 1664762 in its region and zone queries. The zone
                                // query ends with entry 1662867, as in the family branch.
                                gnDealerfilter = Convert.ToInt16(dtLoginfrom.Rows[0]["DEALERFILTER"]);
                                lcQuery = Strings.ReadString(1660118);
                                lcQuery += Strings.ReadString(1660209) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(39287) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1664417);
                                lcQuery += Strings.ReadString(1660375);
                                lcQuery += Strings.ReadString(1660474);
                                lcQuery += Strings.ReadString(1659789) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1659852) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1660549);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                if (dtFilter.Rows.Count == 0)
                                {
                                    // The dealer branch's refusal messages are entries 1664490 and
                                    // 1664626. Both texts are also used by the CURDEALERFILTER and
                                    // CROSSDEALERFILTER branches.
                                    gcErrormessage = Strings.ReadString(1664490);
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                gaSubbranchho = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaSubbranchho[internalCode] = dtFilter.Rows[internalCode]["BRANCHCODE"].ToString();
                                }
                                //Blank value
                                gaSubbranchho[internalCode] = "";
                                dtFilter.Clear();

                                lcQuery = Strings.ReadString(1660756);
                                lcQuery += Strings.ReadString(1660209) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(39287) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1664417);
                                lcQuery += Strings.ReadString(1660851);
                                lcQuery += Strings.ReadString(1660976) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1661055) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1661130);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                if (dtFilter.Rows.Count == 0)
                                {
                                    gcErrormessage = Strings.ReadString(1664626);
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                gaSubbranchclient = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaSubbranchclient[internalCode] = dtFilter.Rows[internalCode]["CLIENTKEYNAME"].ToString();
                                }
                                //Blank value
                                gaSubbranchclient[internalCode] = "";
                                gnClientfilter = 1;
                                dtFilter.Clear();

                                lcQuery = string.Empty;
                                lcQuery = Strings.ReadString(1661318);
                                lcQuery += Strings.ReadString(1661403);
                                lcQuery += Strings.ReadString(1661454) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1661523);
                                lcQuery += Strings.ReadString(1661596);
                                lcQuery += Strings.ReadString(1661689) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1338609) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1664762);
                                lcQuery += Strings.ReadString(1661851);
                                lcQuery += Strings.ReadString(1661958);
                                lcQuery += Strings.ReadString(1662041) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1662114) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1662183);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                // As elsewhere, an empty region result is stored as an array
                                // holding only the empty string.
                                gaRegionfilter = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaRegionfilter[internalCode] = dtFilter.Rows[internalCode]["Region"].ToString();
                                }
                                //Blank value
                                gaRegionfilter[internalCode] = "";
                                dtFilter.Clear();

                                lcQuery = string.Empty;
                                lcQuery = Strings.ReadString(1662278);
                                lcQuery += Strings.ReadString(1662381);
                                lcQuery += Strings.ReadString(1662468) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1662539);
                                lcQuery += Strings.ReadString(1662614);
                                lcQuery += Strings.ReadString(1662701) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1662802);
                                lcQuery += Strings.ReadString(1661596);
                                lcQuery += Strings.ReadString(1661689) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1338609) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1664762);
                                lcQuery += Strings.ReadString(1661851);
                                lcQuery += Strings.ReadString(1661958);
                                lcQuery += Strings.ReadString(1662041) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1662114) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1662867);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                gaZonalfilter = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaZonalfilter[internalCode] = dtFilter.Rows[internalCode]["Zone"].ToString();
                                }
                                //Blank value
                                gaZonalfilter[internalCode] = "";
                            }
                            else if (Convert.ToInt16(dtLoginfrom.Rows[0]["CURDEALERFILTER"]) == 1)
                            {
                                // The CURDEALERFILTER branch uses fragment 1664833 throughout. Its
                                // second, third and fourth queries are assembled from the same
                                // tail fragments as its first query, ending with 1660549, 1664914
                                // and 1664987 respectively.
                                gnCurDealerfilter = Convert.ToInt16(dtLoginfrom.Rows[0]["CURDEALERFILTER"]);
                                lcQuery = Strings.ReadString(1660118);
                                lcQuery += Strings.ReadString(1660209) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(39287) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1664833);
                                lcQuery += Strings.ReadString(1660375);
                                lcQuery += Strings.ReadString(1660474);
                                lcQuery += Strings.ReadString(1659789) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1659852) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1660549);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                if (dtFilter.Rows.Count == 0)
                                {
                                    // The refusal messages here reuse the dealer branch's entries
                                    // 1664490 and 1664626, so the two branches cannot be told
                                    // apart from gcErrormessage alone.
                                    gcErrormessage = Strings.ReadString(1664490);
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                gaSubbranchho = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaSubbranchho[internalCode] = dtFilter.Rows[internalCode]["BRANCHCODE"].ToString();
                                }
                                //Blank value
                                gaSubbranchho[internalCode] = "";
                                dtFilter.Clear();

                                lcQuery = Strings.ReadString(1660756);
                                lcQuery += Strings.ReadString(1660209) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(39287) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1664833);
                                lcQuery += Strings.ReadString(1660375);
                                lcQuery += Strings.ReadString(1660474);
                                lcQuery += Strings.ReadString(1659789) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1659852) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1660549);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                if (dtFilter.Rows.Count == 0)
                                {
                                    gcErrormessage = Strings.ReadString(1664626);
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                // The client rows are read from CLIENTKEYNAME, and gnClientfilter
                                // is set once the copy finishes.
                                gaSubbranchclient = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaSubbranchclient[internalCode] = dtFilter.Rows[internalCode]["CLIENTKEYNAME"].ToString();
                                }
                                //Blank value
                                gaSubbranchclient[internalCode] = "";
                                gnClientfilter = 1;
                                dtFilter.Clear();

                                lcQuery = string.Empty;
                                lcQuery = Strings.ReadString(1661318);
                                lcQuery += Strings.ReadString(1661403);
                                lcQuery += Strings.ReadString(1661454) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1661523);
                                lcQuery += Strings.ReadString(1661596);
                                lcQuery += Strings.ReadString(1661689) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1338609) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1664833);
                                lcQuery += Strings.ReadString(1660375);
                                lcQuery += Strings.ReadString(1660474);
                                lcQuery += Strings.ReadString(1659789) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1659852) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1664914);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                // Region rows come from the Region column; zero rows still produce
                                // a one-element array.
                                gaRegionfilter = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaRegionfilter[internalCode] = dtFilter.Rows[internalCode]["Region"].ToString();
                                }
                                //Blank value
                                gaRegionfilter[internalCode] = "";
                                dtFilter.Clear();

                                lcQuery = string.Empty;
                                lcQuery = Strings.ReadString(1662278);
                                lcQuery += Strings.ReadString(1662381);
                                lcQuery += Strings.ReadString(1662468) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1662539);
                                lcQuery += Strings.ReadString(1662614);
                                lcQuery += Strings.ReadString(1662701) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1662802);
                                lcQuery += Strings.ReadString(1661596);
                                lcQuery += Strings.ReadString(1661689) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1338609) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1664833);
                                lcQuery += Strings.ReadString(1660375);
                                lcQuery += Strings.ReadString(1660474);
                                lcQuery += Strings.ReadString(1659789) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1659852) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1664987);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                gaZonalfilter = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaZonalfilter[internalCode] = dtFilter.Rows[internalCode]["Zone"].ToString();
                                }
                                //Blank value
                                gaZonalfilter[internalCode] = "";
                            }
                            else if (Convert.ToInt16(dtLoginfrom.Rows[0]["CROSSDEALERFILTER"]) == 1)
                            {
                                // The condition above tests the literal CROSSDEALERFILTER column,
                                // but the stored value is read through the column name in resource
                                // entry 1659596, the same entry used for the last flag in the
                                // sub-branch test.
                                gnCrossdealerfilter = Convert.ToInt16(dtLoginfrom.Rows[0][Strings.ReadString(1659596)]);
                                // The CROSSDEALERFILTER branch and client queries add the
                                // fragments 1665062, 1665137 and 1665230 and splice the firm
                                // number and user name twice each. Both queries end with entry
                                // 1664914.
                                lcQuery = Strings.ReadString(1660118);
                                lcQuery += Strings.ReadString(1660209) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(39287) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1665062);
                                lcQuery += Strings.ReadString(1660851);
                                lcQuery += Strings.ReadString(1660976) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1661055) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1665137);
                                lcQuery += Strings.ReadString(1665230);
                                lcQuery += Strings.ReadString(1660375);
                                lcQuery += Strings.ReadString(1660474);
                                lcQuery += Strings.ReadString(1659789) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1659852) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1664914);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                // An empty branch or client list here also reuses the dealer
                                // branch's messages 1664490 and 1664626.
                                if (dtFilter.Rows.Count == 0)
                                {
                                    gcErrormessage = Strings.ReadString(1664490);
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                gaSubbranchho = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaSubbranchho[internalCode] = dtFilter.Rows[internalCode]["BRANCHCODE"].ToString();
                                }
                                //Blank value
                                gaSubbranchho[internalCode] = "";
                                dtFilter.Clear();

                                lcQuery = Strings.ReadString(1660756);
                                lcQuery += Strings.ReadString(1660209) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(39287) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1665062);
                                lcQuery += Strings.ReadString(1660851);
                                lcQuery += Strings.ReadString(1660976) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1661055) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1665137);
                                lcQuery += Strings.ReadString(1665230);
                                lcQuery += Strings.ReadString(1660375);
                                lcQuery += Strings.ReadString(1660474);
                                lcQuery += Strings.ReadString(1659789) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1659852) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1664914);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                if (dtFilter.Rows.Count == 0)
                                {
                                    gcErrormessage = Strings.ReadString(1664626);
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                gaSubbranchclient = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaSubbranchclient[internalCode] = dtFilter.Rows[internalCode]["CLIENTKEYNAME"].ToString();
                                }
                                //Blank value
                                gaSubbranchclient[internalCode] = "";
                                gnClientfilter = 1;
                                dtFilter.Clear();

                                // The cross-dealer region query reuses the client-style conditions
                                // with fragment 1665062 and ends with entry 1664987. The zone
                                // query that follows instead uses the dealer fragment 1664762 and
                                // ends with 1662867.
                                lcQuery = string.Empty;
                                lcQuery = Strings.ReadString(1661318);
                                lcQuery += Strings.ReadString(1661403);
                                lcQuery += Strings.ReadString(1661454) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1661523);
                                lcQuery += Strings.ReadString(1661596);
                                lcQuery += Strings.ReadString(1661689) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1338609) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1665062);
                                lcQuery += Strings.ReadString(1660851);
                                lcQuery += Strings.ReadString(1660976) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1661055) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1665137);
                                lcQuery += Strings.ReadString(1665230);
                                lcQuery += Strings.ReadString(1660375);
                                lcQuery += Strings.ReadString(1660474);
                                lcQuery += Strings.ReadString(1659789) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1659852) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1664987);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                gaRegionfilter = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaRegionfilter[internalCode] = dtFilter.Rows[internalCode]["Region"].ToString();
                                }
                                //Blank value
                                gaRegionfilter[internalCode] = "";
                                dtFilter.Clear();

                                lcQuery = string.Empty;
                                lcQuery = Strings.ReadString(1662278);
                                lcQuery += Strings.ReadString(1662381);
                                lcQuery += Strings.ReadString(1662468) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1662539);
                                lcQuery += Strings.ReadString(1662614);
                                lcQuery += Strings.ReadString(1662701) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1662802);
                                lcQuery += Strings.ReadString(1661596);
                                lcQuery += Strings.ReadString(1661689) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1338609) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1664762);
                                lcQuery += Strings.ReadString(1661851);
                                lcQuery += Strings.ReadString(1661958);
                                lcQuery += Strings.ReadString(1662041) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1662114) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1662867);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                gaZonalfilter = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaZonalfilter[internalCode] = dtFilter.Rows[internalCode]["Zone"].ToString();
                                }
                                //Blank value
                                gaZonalfilter[internalCode] = "";
                            }
                            else if (Convert.ToInt16(dtLoginfrom.Rows[0]["SUBFAMILYFILTER"]) == 1)
                            {
                                // The SUBFAMILYFILTER branch uses fragment 1665303 in its branch
                                // and client queries and 1665662 in its region and zone queries.
                                // Its refusal messages are entries 1665374 and 1665518.
                                gnSubFamilyfilter = Convert.ToInt16(dtLoginfrom.Rows[0]["SUBFAMILYFILTER"]);
                                lcQuery = Strings.ReadString(1660118);
                                lcQuery += Strings.ReadString(1660209) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(39287) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1665303);
                                lcQuery += Strings.ReadString(1660375);
                                lcQuery += Strings.ReadString(1660474);
                                lcQuery += Strings.ReadString(1659789) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1659852) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1660549);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                if (dtFilter.Rows.Count == 0)
                                {
                                    gcErrormessage = Strings.ReadString(1665374);
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                gaSubbranchho = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaSubbranchho[internalCode] = dtFilter.Rows[internalCode]["BRANCHCODE"].ToString();
                                }
                                //Blank value
                                gaSubbranchho[internalCode] = "";
                                dtFilter.Clear();

                                lcQuery = Strings.ReadString(1660756);
                                lcQuery += Strings.ReadString(1660209) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(39287) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1665303);
                                lcQuery += Strings.ReadString(1660851);
                                lcQuery += Strings.ReadString(1660976) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1661055) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1661130);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                if (dtFilter.Rows.Count == 0)
                                {
                                    gcErrormessage = Strings.ReadString(1665518);
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                gaSubbranchclient = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaSubbranchclient[internalCode] = dtFilter.Rows[internalCode]["CLIENTKEYNAME"].ToString();
                                }
                                //Blank value
                                gaSubbranchclient[internalCode] = "";
                                gnClientfilter = 1;
                                dtFilter.Clear();

                                lcQuery = string.Empty;
                                lcQuery = Strings.ReadString(1661318);
                                lcQuery += Strings.ReadString(1661403);
                                lcQuery += Strings.ReadString(1661454) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1661523);
                                lcQuery += Strings.ReadString(1661596);
                                lcQuery += Strings.ReadString(1661689) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1338609) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1665662);
                                lcQuery += Strings.ReadString(1661851);
                                lcQuery += Strings.ReadString(1661958);
                                lcQuery += Strings.ReadString(1662041) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1662114) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1662183);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                // Region rows are copied as in the other branches; an empty result
                                // leaves just the terminator.
                                gaRegionfilter = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaRegionfilter[internalCode] = dtFilter.Rows[internalCode]["Region"].ToString();
                                }
                                //Blank value
                                gaRegionfilter[internalCode] = "";
                                dtFilter.Clear();

                                lcQuery = string.Empty;
                                lcQuery = Strings.ReadString(1662278);
                                lcQuery += Strings.ReadString(1662381);
                                lcQuery += Strings.ReadString(1662468) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1662539);
                                lcQuery += Strings.ReadString(1662614);
                                lcQuery += Strings.ReadString(1662701) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1662802);
                                lcQuery += Strings.ReadString(1661596);
                                lcQuery += Strings.ReadString(1661689) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1338609) + gnFinancialyear + "00";
                                lcQuery += Strings.ReadString(1665662);
                                lcQuery += Strings.ReadString(1661851);
                                lcQuery += Strings.ReadString(1661958);
                                lcQuery += Strings.ReadString(1662041) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1662114) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1663414);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                gaZonalfilter = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaZonalfilter[internalCode] = dtFilter.Rows[internalCode]["Zone"].ToString();
                                }
                                //Blank value
                                gaZonalfilter[internalCode] = "";
                            }
                            else
                            {
                                //If no option given, login from branch show  only that branchcode for that global user login

                                lcQuery = Strings.ReadString(1665731);
                                // This branch is reached for a sub-branch login with none of the
                                // eight flags set. It queries the branch list from fixed fragments
                                // plus the firm number and user name, without any year condition.
                                lcQuery += Strings.ReadString(1665826);
                                lcQuery += Strings.ReadString(1665901) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1665966) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1666027);
                                lcQuery += Strings.ReadString(1127007);
                                lcQuery += Strings.ReadString(1666110);
                                lcQuery += Strings.ReadString(1666203);
                                lcQuery += Strings.ReadString(1666276) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1666339) + tcSqluser + Strings.ReadString(386);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                // An empty branch list refuses the login with message entry
                                // 1666398. Unlike the filter branches, this branch never runs a
                                // client query, so gaSubbranchclient and gnClientfilter are left
                                // as they were.
                                if (dtFilter.Rows.Count == 0)
                                {
                                    gcErrormessage = Strings.ReadString(1666398);
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                // The Select filter is built from entry 1666493, the login's own
                                // gcBranchcode and entry 386. If no row matches, a row holding
                                // gcBranchcode is added. For example, with rows "01" and "02" and
                                // a gcBranchcode of "05", the list becomes "01", "02", "05" plus
                                // the empty terminator.
                                DataRow[] drBranches = dtFilter.Select(Strings.ReadString(1666493) + gcBranchcode + Strings.ReadString(386));
                                if (drBranches.Length == 0)
                                {
                                    DataRow drBranch = dtFilter.NewRow();
                                    drBranch["BRANCHCODE"] = gcBranchcode;
                                    dtFilter.Rows.Add(drBranch);
                                }

                                internalCode = 0;
                                // Because the own-branch row is added before the array is sized,
                                // it is counted in Rows.Count and copied like any queried row.
                                gaSubbranchho = new string[dtFilter.Rows.Count + 1];
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaSubbranchho[internalCode] = dtFilter.Rows[internalCode]["BRANCHCODE"].ToString();
                                }
                                //Blank value
                                gaSubbranchho[internalCode] = "";
                                dtFilter.Clear();

                                lcQuery = string.Empty;
                                lcQuery = Strings.ReadString(1661318);
                                lcQuery += Strings.ReadString(1666520);
                                // The region query for this branch closes the firm number with
                                // entry 1666622 and the user name with entry 1158. These closing
                                // entries are used nowhere else in the method.
                                lcQuery += Strings.ReadString(1666583) + gcFirmnumber + Strings.ReadString(1666622);
                                lcQuery += Strings.ReadString(1666677);
                                lcQuery += Strings.ReadString(1666774);
                                lcQuery += Strings.ReadString(1665901) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1665966) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1666027);
                                lcQuery += Strings.ReadString(1127007);
                                lcQuery += Strings.ReadString(1666110);
                                lcQuery += Strings.ReadString(1666853);
                                lcQuery += Strings.ReadString(1666276) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1666339) + tcSqluser + Strings.ReadString(1158);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                // Zero region rows are accepted, as in the filter branches,
                                // leaving an array that holds only "".
                                gaRegionfilter = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaRegionfilter[internalCode] = dtFilter.Rows[internalCode]["Region"].ToString();
                                }
                                //Blank value
                                gaRegionfilter[internalCode] = "";
                                dtFilter.Clear();

                                lcQuery = string.Empty;
                                lcQuery = Strings.ReadString(1662278);
                                lcQuery += Strings.ReadString(1662381);
                                // The zone query splices the firm number four times and the user
                                // name twice, and ends with entry 1667687 after the final user
                                // name.
                                lcQuery += Strings.ReadString(1666924) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1667015);
                                lcQuery += Strings.ReadString(1662614);
                                lcQuery += Strings.ReadString(1667106);
                                lcQuery += Strings.ReadString(1667165) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1667220);
                                lcQuery += Strings.ReadString(1666677);
                                lcQuery += Strings.ReadString(1667271);
                                lcQuery += Strings.ReadString(1667342) + gcFirmnumber + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1667421) + tcSqluser + Strings.ReadString(386);
                                lcQuery += Strings.ReadString(1667486);
                                lcQuery += Strings.ReadString(1127007);
                                lcQuery += Strings.ReadString(1666110);
                                lcQuery += Strings.ReadString(1667565);
                                lcQuery += Strings.ReadString(1666276) + gcFirmnumber + Strings.ReadString(168322);
                                lcQuery += Strings.ReadString(1667632) + tcSqluser + Strings.ReadString(1667687);

                                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                                moDataadapter.Fill(dtFilter);
                                // This is the last list filled for a sub-branch login. No clear
                                // follows because dtFilter is not read again on this path.
                                gaZonalfilter = new string[dtFilter.Rows.Count + 1];
                                internalCode = 0;
                                for (internalCode = 0; internalCode <= dtFilter.Rows.Count - 1; internalCode++)
                                {
                                    gaZonalfilter[internalCode] = dtFilter.Rows[internalCode]["Zone"].ToString();
                                }
                                //Blank value
                                gaZonalfilter[internalCode] = "";
                            }
                        }
                        else
                        {
                            // This branch runs when SUBHOLOGIN is not 1, which covers head-office
                            // logins that passed the flag check and any other value. It fills
                            // dtFilter with the branch query and appends a row for gcBranchcode,
                            // but copies nothing into the filter arrays.
                            lcQuery = Strings.ReadString(1666110);
                            lcQuery += Strings.ReadString(1666853);
                            lcQuery += Strings.ReadString(1666276) + gcFirmnumber + Strings.ReadString(168322);
                            lcQuery += Strings.ReadString(1666339) + tcSqluser + Strings.ReadString(386);

                            moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQuery, gcConn);
                            moDataadapter.Fill(dtFilter);
                            DataRow drOwnbranch = dtFilter.NewRow();
                            drOwnbranch["BRANCHCODE"] = gcBranchcode;
                            dtFilter.Rows.Add(drOwnbranch);
                        }
                    }
                }

                // The session record is written on the same open gcConn. This point is reached for
                // both values of tlOleclass once every earlier check has passed.
                OracleCommand loCommand = gcConn.CreateCommand();
                loCommand.CommandType = System.Data.CommandType.Text;
                OracleTransaction loTransaction = null;

                // The insert runs inside an explicit transaction. The success result is returned
                // only after Commit completes; a failure in ExecuteNonQuery or Commit jumps to the
                // Oracle catch without reaching the success lines.
                loTransaction = gcConn.BeginTransaction();
                loCommand.Transaction = loTransaction;
                // The command text comes from two resource entries joined without a separator, so
                // the second entry continues directly from the end of the first.
                loCommand.CommandText = Strings.ReadString(1667696);
                loCommand.CommandText += Strings.ReadString(1667864);

                // OracleCommand binds by position unless BindByName is set, and it is not set
                // here. The three values therefore match the placeholders in the order added:
                // process id, firm number, user name. Reordering these lines would change which
                // value lands in which column.
                loCommand.Parameters.Add("@ospid", lnProcessid);
                loCommand.Parameters.Add("@firmnumber", gcFirmnumber);
                loCommand.Parameters.Add("@userkey", tcSqluser);
                loCommand.ExecuteNonQuery();
                loTransaction.Commit();
                // Success is reported twice, in gcErrormessage and as the return value, both
                // "LOGIN". gcConn stays open for the rest of the class to use.
                gcErrormessage = "LOGIN";
                return gcErrormessage;
            }
            catch (Oracle.DataAccess.Client.OracleException E)
            {

                // Each recognised Oracle error number appends its own code, U001 to U012, to
                // gcErrormessage. Nothing earlier in the method clears that field, so a failure at
                // Open appends to whatever text an earlier call left. For example, Number 12154
                // appends "U008".
                if (E.Number == 19)//unique
                {
                    gcErrormessage += "U001";
                }
                else if (E.Number == 1005)
                {
                    gcErrormessage += "U002";
                }
                else if (E.Number == 1014 || E.ErrorCode == 1090)
                {
                    // This case matches on E.Number being 1014 or on E.ErrorCode, a different
                    // property, being 1090.
                    gcErrormessage += "U003";
                }
                else if (E.Number == 1017)
                {
                    gcErrormessage += "U004";
                }
                else if (E.Number == 1033)
                {
                    gcErrormessage += "U005";
                }
                else if (E.Number == 1045)
                {
                    gcErrormessage += "U006";
                }
                else if (E.Number == 1925)
                {
                    gcErrormessage += "U007";
                }
                else if (E.Number == 12154)
                {
                    gcErrormessage += "U008";
                }
                else if (E.Number == 12203)
                {
                    gcErrormessage += "U009";
                }
                else if (E.Number == 28000)
                {
                    gcErrormessage += "U010";
                }
                else if (E.Number == 28001)
                {
                    gcErrormessage += "U011";
                }
                else if (E.Number == 28002)
                {
                    gcErrormessage += "U012";
                }
                else
                {
                    // Unrecognised numbers append "U013 " followed by the exception message, so
                    // the only free-text detail from an OracleException appears in this case.
                    gcErrormessage = gcErrormessage + "U013 " + E.Message;
                }
                // Every OracleException returns the same fixed text, distinct from null and
                // "LOGIN", so callers can tell database errors from other failures and then read
                // the U code from gcErrormessage.
                return "LDERROR123";
            }
            catch (Exception erre)
            {
                // The line number stays 0 unless the stack trace ends in ":line" followed by
                // digits.
                int lnLinenumber = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(erre.StackTrace, @":line (?<int>\d+)$"))
                {
                    // Index > 0 only rules out a match at the very start of the trace. The number
                    // is then taken from the text after the first ":line " in the trace, which may
                    // be an earlier frame than the one the regex matched at the end.
                    if (System.Text.RegularExpressions.Regex.Match(erre.StackTrace, @":line (?<int>\d+)$").Index > 0)
                    {
                        // Val reads the leading numeric part of the remaining text and stops at
                        // the first character that cannot belong to a number. For example, a
                        // remainder of "57" gives 57. Convert.ToInt32 then turns Val's Double
                        // result into an int.
                        lnLinenumber = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(erre.StackTrace.Substring(erre.StackTrace.IndexOf(@":line ", 0) + 6)));
                    }
                }
                // gcErrormessage is overwritten here, not appended to. It combines the exception
                // message, the name of the running method taken by reflection and the extracted
                // line number.
                gcErrormessage = "FORM ERROR MESSAGE:  " + erre.Message + Environment.NewLine + "METHOD NAME: " + System.Reflection.MethodBase.GetCurrentMethod().Name + "  String PROBLEM  " + lnLinenumber;
                // The log call receives "0", the stack trace, the new message, the firm number,
                // the user name joined directly to gcLoginipaddress, and the last query text
                // built. That query is null if the failure happened before the first lookup.
                WriteToErrorLog("0", erre.StackTrace, gcErrormessage, gcFirmnumber, gcUserid + gcLoginipaddress, lcQuery);
                // A non-Oracle failure returns null, the same as a refused login, so
                // gcErrormessage is the only way to tell the two apart.
                return null;
            }
        }
    }
}
