/*
 * These methods check a date against lock data held in the database and match a caller's DataTable
 * against rows fetched for the current user. Both read the shared connection gcConn, which the
 * caller must open first, and both refuse to run as a 32-bit process on a 64-bit OS. Each builds
 * its SQL from resource strings, doubles the quotes in the values it passes through QuoteSqlValue,
 * and runs the query through the shared moDataadapter. Results and messages go back through
 * gcErrormessage. On any exception a method closes gcConn, writes to the error log and returns its
 * failure value.
 */
namespace Velmera
{
    public partial class branomex
    {
        /// <summary>
        /// Returns 1 when the date may be used and 0 when it is blocked or the check fails;
        /// gcErrormessage holds the reason. tdFinancedate is only compared when tlFinance is true.
        /// </summary>
        public int checklockstatus(string tcFieldname, string tcExchange, string tcBooktypecode, int tnVallan, string tcDbfalias, System.DateTime tdFinancedate, bool tlFinance)
        {
            string strSql = string.Empty;
            try {
                // The method never opens the connection itself, and on this path nothing is
                // logged.
                if (this.gcConn.State != System.Data.ConnectionState.Open) {
                    this.gcErrormessage = "Connection to database needs to be open";
                    return 0;
                }
                // When a 32-bit process runs on a 64-bit OS, the connection is closed before
                // returning, so the caller has to reopen it before making another call.
                if (System.Environment.Is64BitOperatingSystem) {
                    if ((System.Environment.Is64BitProcess == false)) {
                        this.gcErrormessage = ("Client/Aspx Page should be set to target x64 Platform" + (System.Environment.NewLine + "Set in Project Setting | Build Tab Setting"));
                        if (this.gcConn.State == System.Data.ConnectionState.Open) {
                            this.gcConn.Close();
                        }
                        return 0;
                    }
                }
                System.Data.DataTable lodtReturntable = new System.Data.DataTable();
                // tcFieldname and tnVallan are concatenated as they are, while the firm number,
                // exchange and book type have their quotes doubled. The finance branch uses a
                // different firm clause and ends without repeating tcFieldname.
                if ((tlFinance == false)) {
                    strSql = (Brokerage.ResourceStringTable.ReadString(150949) + (tcFieldname + Brokerage.ResourceStringTable.ReadString(1689997)));
                    strSql = (strSql
                            + (Brokerage.ResourceStringTable.ReadString(1690070) + (this.QuoteSqlValue(this.gcFirmnumber) + Brokerage.ResourceStringTable.ReadString(168322))));
                    strSql = (strSql
                            + (Brokerage.ResourceStringTable.ReadString(1690139) + (this.QuoteSqlValue(tcExchange) + (Brokerage.ResourceStringTable.ReadString(1690192) + (tnVallan + Brokerage.ResourceStringTable.ReadString(13298))))));
                    strSql = (strSql
                            + (Brokerage.ResourceStringTable.ReadString(1690251) + (this.QuoteSqlValue(tcBooktypecode) + (Brokerage.ResourceStringTable.ReadString(388049) + (tcFieldname + Brokerage.ResourceStringTable.ReadString(1690320))))));
                }
                else {
                    strSql = (Brokerage.ResourceStringTable.ReadString(150949) + (tcFieldname + Brokerage.ResourceStringTable.ReadString(1689997)));
                    strSql = (strSql
                            + (Brokerage.ResourceStringTable.ReadString(1690331) + (this.QuoteSqlValue(this.gcFirmnumber) + Brokerage.ResourceStringTable.ReadString(168322))));
                    strSql = (strSql
                            + (Brokerage.ResourceStringTable.ReadString(1690139) + (this.QuoteSqlValue(tcExchange) + (Brokerage.ResourceStringTable.ReadString(1690192) + (tnVallan + Brokerage.ResourceStringTable.ReadString(13298))))));
                    strSql = (strSql
                            + (Brokerage.ResourceStringTable.ReadString(1690251) + (this.QuoteSqlValue(tcBooktypecode) + Brokerage.ResourceStringTable.ReadString(386))));
                }
                this.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(strSql, this.gcConn);
                int lnAdpRowCount = this.moDataadapter.Fill(lodtReturntable);
                // An empty result means no lock row matched, so 1 is returned at once and
                // gcErrormessage keeps whatever value it held before.
                if ((lodtReturntable.Rows.Count == 0)) {
                    return 1;
                }
                // In the non-finance case any returned row blocks the date. Because the empty case
                // has already returned, the inner row test is always true here.
                if ((tlFinance == false)) {
                    if ((lodtReturntable.Rows.Count != 0)) {
                        this.gcErrormessage = "Date is before books were locked up to please Select another date";
                        return 0;
                    }
                }
                else {
                    // Only the first returned row is read, and the field name is compared trimmed
                    // and upper-cased. A date on or before the stored date is blocked; for
                    // example, if LockedDate is day D at midnight, a tdFinancedate of day D at
                    // midnight returns 0, and one a day later falls through to 1. A DBNull date
                    // blocks nothing, and an unlisted field name also ends in success. If the
                    // needed column is not in the result, an exception is thrown and caught, and 0
                    // is returned.
                    switch (tcFieldname.ToUpper().Trim()) {
                        case "LOCKED":
                            if ((!System.Convert.IsDBNull(lodtReturntable.Rows[0]["LockedDate"]) 
                                        && (tdFinancedate <= System.Convert.ToDateTime(lodtReturntable.Rows[0]["LockedDate"])))) {
                                this.gcErrormessage = "Date is before books were locked up to please Select another date";
                                return 0;
                            }
                            break;
                        case "FINALISED":
                            if ((!System.Convert.IsDBNull(lodtReturntable.Rows[0][Brokerage.ResourceStringTable.ReadString(1690655)]) 
                                        && (tdFinancedate <= System.Convert.ToDateTime(lodtReturntable.Rows[0][Brokerage.ResourceStringTable.ReadString(1690655)])))) {
                                this.gcErrormessage = "Date is before books were locked up to please Select another date";
                                return 0;
                            }
                            break;
                        case "FINALISEDATE":
                            if ((!System.Convert.IsDBNull(lodtReturntable.Rows[0]["FinaliseDate"])
                                        && (tdFinancedate <= System.Convert.ToDateTime(lodtReturntable.Rows[0]["FinaliseDate"])))) {
                                this.gcErrormessage = "Date is before books were locked up to please Select another date";
                                return 0;
                            }
                            break;
                    }
                }
                // Success message for the case where rows were found but no date check blocked the
                // date.
                this.gcErrormessage = Brokerage.ResourceStringTable.ReadString(16686);
                return 1;
            }
            catch (System.Exception ex) {
                int lnLineNumber = 0;
                // Takes the number after ":line" in the stack trace; when the trace carries no
                // line information, lnLineNumber stays 0.
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, @":line (\d)+")) {
                    if ((Microsoft.VisualBasic.Conversion.Val(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line (\d)+").Index) > 0)) {
                        lnLineNumber = System.Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }
                this.gcErrormessage = ("Error while executing function "
                            + (ex.Message + (System.Environment.NewLine
                            + ("Reflection Method Name: "
                            + (System.Reflection.MethodBase.GetCurrentMethod().Name + (" Error Line Number: " + lnLineNumber))))));
                // The connection is closed on every error, so callers must reopen it. The log gets
                // the user id joined directly to the login IP address, plus the SQL text, which is
                // still empty if the failure came before the SQL was built.
                if (this.gcConn.State == System.Data.ConnectionState.Open) {
                    this.gcConn.Close();
                }
                this.WriteToErrorLog("Locks", ex.StackTrace, this.gcErrormessage, this.gcFirmnumber, (this.gcUserid + this.gcLoginipaddress), strSql);
                return 0;
            }
        }
        /// <summary>
        /// Returns the rows fetched for the current user and firm, or null on failure, and changes
        /// tcCurdbfalias in place for each of its rows whose tcfieldname value matches a fetched
        /// userid.
        /// </summary>
        public System.Data.DataTable ClientSecurity(System.Data.DataTable tcCurdbfalias, int tnDatasessionid, int tnOperationtype, string tcCallingprogram, int tnAngleselection, string tcfieldname, bool tlJustdownload, int tnSeclevel, string tcAdditionalfilter)
        {
            string strSql = string.Empty;
            try {
                if (this.gcConn.State != System.Data.ConnectionState.Open) {
                    this.gcErrormessage = "Connection to database needs to be open";
                    return null;
                }
                if (System.Environment.Is64BitOperatingSystem) {
                    if ((System.Environment.Is64BitProcess == false)) {
                        this.gcErrormessage = ("Client/Aspx Page should be set to target x64 Platform" + (System.Environment.NewLine + "Set in Project Setting | Build Tab Setting"));
                        if (this.gcConn.State == System.Data.ConnectionState.Open) {
                            this.gcConn.Close();
                        }
                        return null;
                    }
                }
                string lcUserwhere;
                string lcSeclevelwhere;
                lcUserwhere = "";
                lcSeclevelwhere = "";
                System.Data.DataTable lodtDetail = new System.Data.DataTable();
                // Values 1 to 8 choose a pair of clause fragments, and several levels share the
                // same security-level clause. Any other value leaves both fragments empty.
                switch (tnSeclevel) {
                    case 1:
                        lcUserwhere = Brokerage.ResourceStringTable.ReadString(1690760);
                        lcSeclevelwhere = Brokerage.ResourceStringTable.ReadString(1690835);
                        break;
                    case 2:
                        lcUserwhere = Brokerage.ResourceStringTable.ReadString(1691205);
                        lcSeclevelwhere = Brokerage.ResourceStringTable.ReadString(1690835);
                        break;
                    case 3:
                        lcUserwhere = Brokerage.ResourceStringTable.ReadString(1691282);
                        lcSeclevelwhere = Brokerage.ResourceStringTable.ReadString(1691363);
                        break;
                    case 4:
                        lcUserwhere = Brokerage.ResourceStringTable.ReadString(1691735);
                        lcSeclevelwhere = Brokerage.ResourceStringTable.ReadString(1690835);
                        break;
                    case 5:
                        lcUserwhere = Brokerage.ResourceStringTable.ReadString(1691812);
                        lcSeclevelwhere = Brokerage.ResourceStringTable.ReadString(1690835);
                        break;
                    case 6:
                        lcUserwhere = Brokerage.ResourceStringTable.ReadString(1691964);
                        lcSeclevelwhere = Brokerage.ResourceStringTable.ReadString(1690835);
                        break;
                    case 7:
                        lcUserwhere = Brokerage.ResourceStringTable.ReadString(1692118);
                        lcSeclevelwhere = Brokerage.ResourceStringTable.ReadString(1691363);
                        break;
                    case 8:
                        lcUserwhere = Brokerage.ResourceStringTable.ReadString(1692276);
                        lcSeclevelwhere = Brokerage.ResourceStringTable.ReadString(1692504);
                        break;
                }
                // tcAdditionalfilter is inserted word for word right after lcUserwhere, with no
                // quoting.
                strSql = (Brokerage.ResourceStringTable.ReadString(1692742) + (lcSeclevelwhere + Brokerage.ResourceStringTable.ReadString(13298)));
                strSql = (strSql
                            + (Brokerage.ResourceStringTable.ReadString(1692843) + (this.QuoteSqlValue(this.gcFirmnumber) + Brokerage.ResourceStringTable.ReadString(737813))));
                strSql = (strSql
                            + (Brokerage.ResourceStringTable.ReadString(1692989) + (this.QuoteSqlValue(this.gcUserid) + (Brokerage.ResourceStringTable.ReadString(737813) 
                            + (lcUserwhere + (tcAdditionalfilter + Brokerage.ResourceStringTable.ReadString(13298)))))));
                strSql = (strSql + Brokerage.ResourceStringTable.ReadString(1693052));
                moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(strSql, this.gcConn);
                int lnAdpRowCount = this.moDataadapter.Fill(lodtDetail);
                // Setting a primary key on userid throws if the column is missing or if any userid
                // repeats; the catch then returns null.
                lodtDetail.PrimaryKey = new System.Data.DataColumn[] {
                        lodtDetail.Columns["userid"]};
                System.Data.DataRow[] foundRows;
                int lnCounterrows2;
                int lnCounterrows;
                string lcKeyvalue = tcfieldname;
                foundRows = null;
                // Rows.Count is read again on each pass, so the bound follows any change that
                // Delete makes to the collection.
                for (lnCounterrows = 0; (lnCounterrows <= (tcCurdbfalias.Rows.Count - 1)); lnCounterrows++) {
                    // The value has its quotes doubled and is wrapped in single quotes, as
                    // DataTable.Select expressions expect; for example, AB'C becomes 'AB''C'. A
                    // DBNull value converts to an empty string and gives ''.
                    lcKeyvalue = "'" + this.QuoteSqlValue(System.Convert.ToString(tcCurdbfalias.Rows[lnCounterrows][tcfieldname])) + "'";
                    foundRows = lodtDetail.Select(("userid =" + lcKeyvalue));
                    if ((foundRows.Length > 0)) {
                        // Operation type 1 calls Delete on each matched caller row. Any other
                        // value fills that row's blank cells instead.
                        if ((tnOperationtype == 1)) {
                            tcCurdbfalias.Rows[lnCounterrows].Delete();
                        }
                        else {
                            for (lnCounterrows2 = 0; (lnCounterrows2 <= (tcCurdbfalias.Columns.Count - 1)); lnCounterrows2++) {
                                if ((System.Convert.ToString(tcCurdbfalias.Rows[lnCounterrows][lnCounterrows2]) == string.Empty)) {
                                    string lcBlankstr;
                                    // Blank cells, including DBNull ones, get '~' repeated up to
                                    // the column's MaxLength, so a MaxLength of 5 gives "~~~~~". A
                                    // MaxLength of -1, which means no limit, is clamped to 0 and
                                    // gives an empty string.
                                    lcBlankstr = new string('~', System.Math.Max(0, tcCurdbfalias.Columns[lnCounterrows2].MaxLength));
                                    tcCurdbfalias.Rows[lnCounterrows][lnCounterrows2] = lcBlankstr;
                                }
                            }
                        }
                    }
                }
                // The count appended is the number of fetched rows in lodtDetail, not of the rows
                // in the caller's table.
                this.gcErrormessage = (Brokerage.ResourceStringTable.ReadString(16686) + System.Convert.ToString(lodtDetail.Rows.Count));
                return lodtDetail;
            }
            catch (System.Exception ex) {
                int lnLineNumber = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, @":line (\d)+")) {
                    // Same line-number extraction as in checklockstatus, except that the match
                    // index is compared directly.
                    if ((System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line (\d)+").Index > 0)) {
                        lnLineNumber = System.Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }
                this.gcErrormessage = ("Error while executing function "
                            + (ex.Message + (System.Environment.NewLine
                            + ("Reflection Method Name: "
                            + (System.Reflection.MethodBase.GetCurrentMethod().Name + (" Error Line Number: " + lnLineNumber))))));
                if (this.gcConn.State == System.Data.ConnectionState.Open) {
                    this.gcConn.Close();
                }
                // Logged under its own tag, so entries from this method can be told apart from
                // lock-check errors.
                this.WriteToErrorLog("Client Security Procedure", ex.StackTrace, this.gcErrormessage, this.gcFirmnumber, (this.gcUserid + this.gcLoginipaddress), strSql);
                return null;
            }
        }
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL or DataTable literal,
        /// and passes null through unchanged. It does not add the surrounding quotes.
        /// </summary>
        private string QuoteSqlValue(string tcValue)
        {
            if (tcValue == null) {
                return null;
            }
            return tcValue.Replace("'", "''");
        }
    }
}
