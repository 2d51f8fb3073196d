/*
 * Builds and runs one large Oracle query that returns a multi-part report for the selected firms,
 * with columns for an end date, six earlier weekdays and a last date. The query can be narrowed by
 * product, zone, region, branch, exchange, segment and the signed-in user's branch hierarchy, and
 * the rows come back as a DataTable. The single method reads session state from the passed
 * Velmera.branomex object: its open connection, firm number, financial year, branch id and
 * sub-branch arrays. It runs two small lookup queries first, then derives filter fragments and
 * weekday dates, and finally joins resource-table SQL fragments with those values in a fixed
 * order. Every exit reports through gcErrormessage: an error text, "No Records Found.", or the row
 * count on success. The connection must be open on entry and is closed on every exit after that
 * first check, so a caller has to reopen it before each call.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using Brokerage;

namespace Velrevel
{
    public partial class Brisalioexternal
    {
        /// <summary>
        /// Returns the filled table, or null on any failure with loVelmera.gcErrormessage
        /// explaining why. A query with zero rows also returns null. Date parameters are written
        /// into the SQL as day-month-year text. tdEnddate is first moved back off a weekend, and
        /// the six weekdays before it are derived from it. The tnEntire* flags choose between all
        /// codes (nonzero) and the matching comma-separated list (0). tnLoginfirm and
        /// tnAngleselection switch between alternative SQL fragments. tcMainstring and tcSubstring
        /// are spliced into the first query part exactly as given.
        /// </summary>
        public DataTable getCurrentandfuturedrcr(DateTime tdStartdate, DateTime tdEnddate, int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid, string tcBackend, string tcDbfalias, string tcMainstring, string tcSubstring, DateTime tdLastdate, int tnIgnoreexchange, string tcSegmentselection, string tcFirmfilter, string tcProductfilter, int tnEntirezone, string tcZonefilter, int tnEntireregion, string tcRegionfilter, int tnEntirebranch, string tcBranchfilter, int tnEntireexchange, string tcExchangecode, Velmera.branomex loVelmera, DateTime tdPoaorIlliquiddate, int tnLoginfirm, DateTime tdFopayindate, int tnIgnorespan)
        {
            // Only the success path returns this table. Every failure returns null instead, and so
            // does an empty result, so callers must test for null rather than for Rows.Count == 0.
            DataTable loDatatable = new DataTable();
            // Declared outside the try so the catch block can log whatever SQL text was being
            // built or run when the failure happened, including the lookup query text if the
            // failure came that early.
            string lcsqlstring = string.Empty;
            try
            {
                // Precondition: the caller opens gcConn. This first exit leaves the connection
                // untouched, since it is not open. Every later exit closes it.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Connection is closed.Please try again";
                    return null;
                }

                //******** Checking the connection issue for 64 bits
                if (System.Environment.Is64BitOperatingSystem)
                {
                    // A 32-bit process on a 64-bit operating system is refused: the message is
                    // set, the connection is closed and null is returned. On a 32-bit operating
                    // system this check is skipped entirely.
                    if (!System.Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = "Incompatible Server settings : Please contact IT team.";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        { loVelmera.gcConn.Close(); }
                        return null;
                    }
                }

                // Stays empty unless the cutover test below passes. It is appended into a later
                // query part, so an empty value simply adds no condition there.
                string bankdatestring = string.Empty;
                // loDatatable1 holds the single row of earliest payment times and loDatatable2
                // holds the lookup row with CUTOVERTIME. Both are read by the cutover test and by
                // nothing after it.
                System.Data.DataTable loDatatable1 = new System.Data.DataTable();
                System.Data.DataTable loDatatable2 = new System.Data.DataTable();
                // An aggregate with no GROUP BY always yields exactly one row, with nulls in both
                // columns when no tdclient row matches. That is why Rows[0] can be read below
                // without a count check. Firm number and financial year come from the session as
                // quoted text.
                lcsqlstring = " SELECT min(bankpaymentdate) bankpaymentdate ";
                lcsqlstring = lcsqlstring + " , min(paymentdate) paymentdate ";
                lcsqlstring = lcsqlstring + " FROM tdclient ";
                lcsqlstring = lcsqlstring + " WHERE firmnumber='" + loVelmera.gcFirmnumber + "'";
                lcsqlstring = lcsqlstring + " AND financialyear ='" + loVelmera.gcFinancialyear + "'";

                // Each query replaces moDataadapter on the shared session object, so the adapter
                // left there after this method is whichever query ran last.
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcsqlstring, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable1);

                // The text of this second lookup comes from the resource table, and its first row
                // must carry a CUTOVERTIME column. If it returns no rows, reading Rows[0] below
                // throws, and the catch block reports the error and returns null.
                lcsqlstring = ResourceStringTable.ReadString(1815432);
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcsqlstring, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable2);

                // Convert.ToString turns DBNull into an empty string. A null minimum, which
                // happens when no tdclient row matched, therefore fails this test and leaves
                // bankdatestring empty. The same applies to paymentdate in the nested test.
                if (!string.IsNullOrEmpty(Convert.ToString(loDatatable1.Rows[0]["bankpaymentdate"]).Trim()))
                {
                    if (!string.IsNullOrEmpty(Convert.ToString(loDatatable1.Rows[0]["paymentdate"]).Trim()))
                    {
                        // Two conditions must both hold: the earliest bank payment time is at or
                        // before the cutover, and the earliest payment time plus twelve hours
                        // reaches the cutover. Example with a cutover at 21:00 on the same day: a
                        // payment at 10:00 gives 22:00, so the condition is added. A payment at
                        // 08:00 gives 20:00, so it is not.
                        if (Convert.ToDateTime(loDatatable1.Rows[0]["bankpaymentdate"]) <= Convert.ToDateTime(loDatatable2.Rows[0]["CUTOVERTIME"]))
                        {
                            DateTime paymentdate = Convert.ToDateTime(loDatatable1.Rows[0]["paymentdate"]);
                            if (paymentdate.AddHours(12) >= Convert.ToDateTime(loDatatable2.Rows[0]["CUTOVERTIME"]))
                            {
                                // The date written into the SLCUTOFTIME condition is read from a
                                // column of the same lookup row, whose name comes from the
                                // resource table. It is formatted day-month-year with the
                                // invariant culture, so the month abbreviation does not depend on
                                // the machine's locale.
                                bankdatestring = " AND SLCUTOFTIME = To_date('" + Convert.ToDateTime(loDatatable2.Rows[0][ResourceStringTable.ReadString(1815743)]).ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                            }
                        }
                    }
                }

                // Cleared so the main query does not start with the lookup text that this variable
                // held a moment ago.
                lcsqlstring = string.Empty;
                string lcmainstring = string.Empty;
                // Bounds the first query part to DUEDATE on or before tdStartdate and LASTDATE on
                // or before tdLastdate. Invariant culture keeps "dd-MMM-yyyy" producing English
                // month abbreviations, which the 'DD-MON-yyyy' mask then reads back.
                lcmainstring = " AND DUEDATE <= to_date('" + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','DD-MON-yyyy')";
                lcmainstring = lcmainstring + " AND LASTDATE <= to_date('" + tdLastdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','DD-MON-yyyy')";
                // Each of these fragments applies the same firm list to a different column, so
                // each query part can filter on the column it joins by. Several are only filled
                // inside the firm-list branch below.
                string lcfirmstring = string.Empty;
                string lcfirmstring2 = string.Empty;
                string lcfirmstring3 = string.Empty;
                string lcfirmstring4 = string.Empty;
                string lcfirmstring5 = string.Empty;
                string lcfirmstring6 = string.Empty;
                string lcfirmstring7 = string.Empty;
                string lcfirmstring10 = string.Empty;
                string lcfirmstring11 = string.Empty;
                string lcfirmstring12 = string.Empty;
                // A firm list is mandatory. Quotes are stripped, so codes are compared as bare
                // values. Example: "'101','102'" gives " AND FIRMNUMBER IN (101,102)", and the
                // same list goes under IBROKER, PRINCIPAL, CLIENT, BUYER and SELLER.
                if (!string.IsNullOrEmpty(tcFirmfilter))
                {
                    lcfirmstring = " AND FIRMNUMBER IN (" + tcFirmfilter.Replace("\'", "") + ")";
                    lcfirmstring2 = lcfirmstring2 + " AND IBROKER IN (" + tcFirmfilter.Replace("\'", "") + ")";
                    lcfirmstring11 = lcfirmstring11 + " AND PRINCIPAL IN (" + tcFirmfilter.Replace("\'", "") + ")";
                    lcfirmstring3 = lcfirmstring3 + " AND CLIENT IN (" + tcFirmfilter.Replace("\'", "") + ")";
                    lcfirmstring4 = lcfirmstring4 + " AND BUYER IN (" + tcFirmfilter.Replace("\'", "") + ")";
                    lcfirmstring5 = lcfirmstring5 + " AND SELLER IN (" + tcFirmfilter.Replace("\'", "") + ")";
                    // These four fragments take both their prefix and their quote replacement from
                    // the resource table, so their exact SQL form is decided there rather than in
                    // this method.
                    lcfirmstring6 = lcfirmstring6 + ResourceStringTable.ReadString(1816175) + tcFirmfilter.Replace("\'", ResourceStringTable.ReadString(1783005)) + ")";
                    lcfirmstring7 = lcfirmstring7 + ResourceStringTable.ReadString(1816230) + tcFirmfilter.Replace("\'", ResourceStringTable.ReadString(1816281)) + ")";
                    lcfirmstring10 = lcfirmstring10 + ResourceStringTable.ReadString(1816527) + tcFirmfilter.Replace("\'", ResourceStringTable.ReadString(1816604)) + ")";
                    lcfirmstring12 = lcfirmstring12 + ResourceStringTable.ReadString(1816679) + tcFirmfilter.Replace("\'", ResourceStringTable.ReadString(1806041)) + ")";
                }
                else
                {
                    // Reached only when no firm list is given. The two lookup queries above have
                    // already run by this point. The connection is closed and null is returned.
                    loVelmera.gcErrormessage = "Valid Firm/abbr. not selected.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    { loVelmera.gcConn.Close(); }
                    return null;
                }

                // The product list narrows only the FIRMNUMBER fragment, so only the query parts
                // that use lcfirmstring see the category restriction. The IBROKER, CLIENT, BUYER
                // and other column fragments do not.
                if (!string.IsNullOrEmpty(tcProductfilter))
                {
                    lcfirmstring = lcfirmstring + " AND FIRMCATEGORY IN (" + tcProductfilter.Replace("\'", "") + ")";
                }

                // These stay empty for users whose branch id does not start with "9" and for the
                // id "99999". Those users get no hierarchy restriction from this block.
                string lcregionstring = string.Empty;
                string lczonestring = string.Empty;
                string lcbranchstring = string.Empty;
                // Substring(0, 1) needs gcBranchid to be at least one character long. An empty id
                // throws, and the catch block turns that into an error result.
                if (loVelmera.gcBranchid.Substring(0, 1) == "9")
                {
                    if (loVelmera.gcBranchid != "99999")
                    {
                        // A gnSubho of 1 means the user's scope is the list of zone codes in
                        // gaSubbranchho. Any other value restricts the user to the single zone
                        // gcBranchcode in the else branch below.
                        if (loVelmera.gnSubho == 1)
                        {
                            int i = 1;
                            lczonestring = " AND (";
                            // Builds one OR-joined group. Example: gaSubbranchho = {"N1","N2",""}
                            // gives " AND (H.ZONECODE  ='N1' OR H.ZONECODE  ='N2' ) ".
                            for (i = 0; i <= loVelmera.gaSubbranchho.Length - 1; i++)
                            {
                                lczonestring = lczonestring + "H.ZONECODE " + " ='" + loVelmera.gaSubbranchho[i] + "'";
                                // The closing parenthesis is added only when the next entry is
                                // blank, and the loop then stops. The array is therefore expected
                                // to end with a blank entry after the last code. Entries after the
                                // first blank are never read.
                                if (i + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[i + 1].Trim() != string.Empty)
                                    { lczonestring = lczonestring + " OR "; }
                                    else
                                    {
                                        lczonestring = lczonestring + "" + " ) ";
                                        break;
                                    }
                                }
                            }
                            // Any of eight flags adds a second group built over gaSubbranchcode.
                            // The column comes from the first flag set, checked in this order:
                            // family, sub-family, dealer, current dealer, cross dealer, team
                            // leader, introducer.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1
                                || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                i = 0;
                                // Appended rather than assigned. The group closes by the same
                                // blank-entry rule as the zone group, so gaSubbranchcode also
                                // needs a blank entry after its last code.
                                lcbranchstring = lcbranchstring + " AND (";
                                for (i = 0; i <= loVelmera.gaSubbranchcode.Length - 1; i++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        // The family filter compares against BRANCHCODE, not a
                                        // family column, so family scoping relies on the codes
                                        // stored in gaSubbranchcode being branch codes.
                                        lcbranchstring = lcbranchstring + "BRANCHCODE" + " ='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcbranchstring = lcbranchstring + "SUBFAMILYCODE" + " ='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcbranchstring = lcbranchstring + "DEALERCODE" + " ='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcbranchstring = lcbranchstring + "CURDEALERCODE" + " ='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // The cross-dealer case matches either column. Example
                                        // "D7" gives "DEALERCODE ='D7' or CROSSDEALERCODE='D7'".
                                        // This stays correct because the whole OR chain sits
                                        // inside the group's outer parentheses.
                                        lcbranchstring = lcbranchstring + "DEALERCODE" + " ='" + loVelmera.gaSubbranchcode[i] + "' or CROSSDEALERCODE='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcbranchstring = lcbranchstring + "TEAMLEADERCODE" + " ='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcbranchstring = lcbranchstring + "INTRODUCERCODE" + " ='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else
                                    {
                                        // Reached when only the relationship flag is set, so that
                                        // filter falls back to BRANCHCODE, the same column as the
                                        // family case.
                                        lcbranchstring = lcbranchstring + "BRANCHCODE" + " ='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }

                                    if (i + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[i + 1].Trim() != string.Empty)
                                        { lcbranchstring = lcbranchstring + " OR "; }
                                        else
                                        {
                                            lcbranchstring = lcbranchstring + "" + " ) ";
                                            break;
                                        }
                                    }

                                }
                            }
                        }
                        else
                        {
                            // A single-zone restriction with no group. It is still prefixed by
                            // AND, so it can be appended after the firm fragment like the grouped
                            // form.
                            lczonestring = " AND H.ZONECODE " + " ='" + loVelmera.gcBranchcode + "'";
                        }
                    }
                }

                // Used only in the first query part, right after the zone group.
                string segmentfilter = string.Empty;
                // Matching is exact and case-sensitive. Any other value, including null, leaves
                // segmentfilter empty, which means no segment restriction.
                switch (tcSegmentselection)
                {
                    case "Settlement":
                        // NVL defaults a null flag to 'C', so rows with no flag count as not 'D'.
                        // trunc compares calendar days only, and sysdate is the database server's
                        // clock, not the client's.
                        segmentfilter = " AND NVL(DR_CR_SET_FLAG,'C')<>'D' AND trunc(DUEDATE)<=trunc(sysdate) "; //Debit Note From SEBI not to be considered for Future Obligation and should be popped only once SEBI Autoded happens
                        break;
                    case "Due to Receive":
                        // A row passes if either flag is not 'D' or its due date is after today.
                        // It is dropped only when both flags are 'D' and the due date is today or
                        // earlier.
                        segmentfilter = " AND (NVL(DR_CR_COL_FLAG,'C') <> 'D' OR NVL(DR_CR_SET_FLAG,'C')       <> 'D' OR trunc(DUEDATE)>trunc(sysdate)) "; //Debit Note From SEBI not to be considered for Future Obligation and should be popped only once SEBI Autoded happens  
                        break;
                }


                // Moves a Saturday or Sunday end date back to the Friday before it. DayOfWeek enum
                // names are English whatever the culture, so these string comparisons behave the
                // same on any locale.
                while (tdEnddate.DayOfWeek.ToString().ToUpper() == "SUNDAY" || tdEnddate.DayOfWeek.ToString().ToUpper() == "SATURDAY")
                {
                    tdEnddate = tdEnddate.AddDays(-1);
                }
                // Derives the six weekdays before the adjusted end date, each one step back with
                // weekends skipped. Example: a Sunday end date becomes Friday, giving Thursday,
                // Wednesday, Tuesday, Monday, then the previous Friday and Thursday. Only
                // Saturdays and Sundays are skipped, so a public holiday still counts as a working
                // day.
                DateTime ldWorkingday = tdEnddate.AddDays(-1);
                while (ldWorkingday.DayOfWeek.ToString().ToUpper() == "SUNDAY" || ldWorkingday.DayOfWeek.ToString().ToUpper() == "SATURDAY")
                {
                    ldWorkingday = ldWorkingday.AddDays(-1);
                }
                DateTime ldWorkingday1 = ldWorkingday;

                // Each block below repeats the same step from the previous result, so the order of
                // the blocks fixes which day lands in which variable.
                ldWorkingday = ldWorkingday.AddDays(-1);
                while (ldWorkingday.DayOfWeek.ToString().ToUpper() == "SUNDAY" || ldWorkingday.DayOfWeek.ToString().ToUpper() == "SATURDAY")
                {
                    ldWorkingday = ldWorkingday.AddDays(-1);
                }
                DateTime ldWorkingday2 = ldWorkingday;


                ldWorkingday = ldWorkingday.AddDays(-1);
                while (ldWorkingday.DayOfWeek.ToString().ToUpper() == "SUNDAY" || ldWorkingday.DayOfWeek.ToString().ToUpper() == "SATURDAY")
                {
                    ldWorkingday = ldWorkingday.AddDays(-1);
                }
                DateTime ldWorkingday3 = ldWorkingday;

                ldWorkingday = ldWorkingday.AddDays(-1);
                while (ldWorkingday.DayOfWeek.ToString().ToUpper() == "SUNDAY" || ldWorkingday.DayOfWeek.ToString().ToUpper() == "SATURDAY")
                {
                    ldWorkingday = ldWorkingday.AddDays(-1);
                }
                DateTime ldWorkingday4 = ldWorkingday;

                ldWorkingday = ldWorkingday.AddDays(-1);
                while (ldWorkingday.DayOfWeek.ToString().ToUpper() == "SUNDAY" || ldWorkingday.DayOfWeek.ToString().ToUpper() == "SATURDAY")
                {
                    ldWorkingday = ldWorkingday.AddDays(-1);
                }
                DateTime ldWorkingday5 = ldWorkingday;

                ldWorkingday = ldWorkingday.AddDays(-1);
                while (ldWorkingday.DayOfWeek.ToString().ToUpper() == "SUNDAY" || ldWorkingday.DayOfWeek.ToString().ToUpper() == "SATURDAY")
                {
                    ldWorkingday = ldWorkingday.AddDays(-1);
                }
                DateTime ldWorkingday6 = ldWorkingday;

                // The part strings come from the resource table. Each filter string stays empty
                // when its matching Entire flag is nonzero.
                string lcpartstring1 = string.Empty;
                string lcpartstring2 = string.Empty;
                string lcpartstring3 = string.Empty;
                string lcExchangefilter = string.Empty;
                string lcBranchfilter = string.Empty;
                string lcZonefilter = string.Empty;
                string lcRegionfilter = string.Empty;

                // A flag of 0 restricts to the listed codes with quotes stripped. When the flag is
                // 0 the caller must pass a non-empty list: an empty one produces "IN ()", which
                // the database rejects and the catch block reports.
                if (tnEntirezone == 0)
                {
                    lcZonefilter = " AND ZONECODE IN (" + tcZonefilter.Replace("\'", "") + ")";
                }
                if (tnEntireregion == 0)
                {
                    lcRegionfilter = " AND REGIONCODE IN (" + tcRegionfilter.Replace("\'", "") + ")";
                }
                if (tnEntirebranch == 0)
                {
                    lcBranchfilter = " AND BRANCHCODE IN (" + tcBranchfilter.Replace("\'", "") + ")";
                }
                // The exchange restriction applies only to the first query part, where it follows
                // the fragment chosen by tnAngleselection.
                if (tnEntireexchange == 0)
                {
                    lcExchangefilter = " AND EXCHANGE IN (" + tcExchangecode.Replace("\'", "") + ")";
                }

                // lcpartstring3 is assembled from five fragments in this order. It and
                // lcpartstring2 are placed further into the first part, and lcpartstring1 goes in
                // almost immediately.
                lcpartstring1 = ResourceStringTable.ReadString(2359287);
                lcpartstring2 = ResourceStringTable.ReadString(2359509);
                lcpartstring3 = ResourceStringTable.ReadString(2359785);
                lcpartstring3 += ResourceStringTable.ReadString(2359949);
                lcpartstring3 += ResourceStringTable.ReadString(297307);
                lcpartstring3 += ResourceStringTable.ReadString(297497);
                lcpartstring3 += ResourceStringTable.ReadString(297618);

                // From here the statement is built as a sequence of resource-table fragments, and
                // their order is the order of the SQL text. Inserting, dropping or reordering a
                // fragment changes the statement.
                lcsqlstring += ResourceStringTable.ReadString(2360058);
                // fragment 13298 also serves as the separator between most spliced values further
                // down, so it is expected to be plain joining text.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(2360095) + lcpartstring1 + ResourceStringTable.ReadString(13298);
                lcsqlstring += ResourceStringTable.ReadString(2360112);
                lcsqlstring += ResourceStringTable.ReadString(2360191);
                lcsqlstring += ResourceStringTable.ReadString(339208);
                lcsqlstring += ResourceStringTable.ReadString(2360389);
                lcsqlstring += ResourceStringTable.ReadString(1109964);
                lcsqlstring += ResourceStringTable.ReadString(2360472);
                lcsqlstring += ResourceStringTable.ReadString(339653);
                lcsqlstring += ResourceStringTable.ReadString(1817913);
                lcsqlstring += ResourceStringTable.ReadString(339849);
                lcsqlstring += ResourceStringTable.ReadString(339960);
                // Some fragments in this run, such as 2348068, 2332752 and 451680, reappear in
                // later query parts. Each copy is a separate call, so editing one does not change
                // the others.
                lcsqlstring += ResourceStringTable.ReadString(2348068);
                lcsqlstring += ResourceStringTable.ReadString(2332752);
                lcsqlstring += ResourceStringTable.ReadString(2332869);
                lcsqlstring += ResourceStringTable.ReadString(451680);
                lcsqlstring += ResourceStringTable.ReadString(2332954);
                lcsqlstring += ResourceStringTable.ReadString(2333013);
                lcsqlstring += ResourceStringTable.ReadString(340079);
                lcsqlstring += ResourceStringTable.ReadString(340172);
                lcsqlstring += ResourceStringTable.ReadString(340269);
                lcsqlstring += ResourceStringTable.ReadString(340366);
                lcsqlstring += ResourceStringTable.ReadString(340461);
                lcsqlstring += ResourceStringTable.ReadString(340896);
                // This is the first of eight date groups. Each places a date between fragments
                // 2360559 and 415519, then adds the same three fragments and one fragment specific
                // to the group. The order is tdEnddate after the weekend roll-back, working days
                // one to six, then tdLastdate.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(2360559) + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(415519);
                lcsqlstring += ResourceStringTable.ReadString(2360650);
                lcsqlstring += ResourceStringTable.ReadString(341206);
                lcsqlstring += ResourceStringTable.ReadString(341245);
                lcsqlstring += ResourceStringTable.ReadString(2360749);
                lcsqlstring += ResourceStringTable.ReadString(340896);
                // The first weekday before the adjusted end date. With the Sunday example it is
                // Thursday.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(2360559) + ldWorkingday1.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(415519);
                lcsqlstring += ResourceStringTable.ReadString(2360650);
                lcsqlstring += ResourceStringTable.ReadString(341206);
                lcsqlstring += ResourceStringTable.ReadString(341245);
                lcsqlstring += ResourceStringTable.ReadString(2360812);
                lcsqlstring += ResourceStringTable.ReadString(340896);
                // With the Sunday example this is Wednesday.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(2360559) + ldWorkingday2.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(415519);
                lcsqlstring += ResourceStringTable.ReadString(2360650);
                lcsqlstring += ResourceStringTable.ReadString(341206);
                lcsqlstring += ResourceStringTable.ReadString(341245);
                lcsqlstring += ResourceStringTable.ReadString(2360877);
                lcsqlstring += ResourceStringTable.ReadString(340896);
                // With the Sunday example this is Tuesday.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(2360559) + ldWorkingday3.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(415519);
                lcsqlstring += ResourceStringTable.ReadString(2360650);
                lcsqlstring += ResourceStringTable.ReadString(341206);
                lcsqlstring += ResourceStringTable.ReadString(341245);
                lcsqlstring += ResourceStringTable.ReadString(2360942);
                lcsqlstring += ResourceStringTable.ReadString(340896);
                // With the Sunday example this is Monday.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(2360559) + ldWorkingday4.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(415519);
                lcsqlstring += ResourceStringTable.ReadString(2360650);
                lcsqlstring += ResourceStringTable.ReadString(341206);
                lcsqlstring += ResourceStringTable.ReadString(341245);
                lcsqlstring += ResourceStringTable.ReadString(2361007);
                lcsqlstring += ResourceStringTable.ReadString(340896);
                // With the Sunday example this is the previous week's Friday.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(2360559) + ldWorkingday5.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(415519);
                lcsqlstring += ResourceStringTable.ReadString(2360650);
                lcsqlstring += ResourceStringTable.ReadString(341206);
                lcsqlstring += ResourceStringTable.ReadString(341245);
                lcsqlstring += ResourceStringTable.ReadString(2361072);
                lcsqlstring += ResourceStringTable.ReadString(340896);
                // With the Sunday example this is the previous week's Thursday, the earliest
                // derived day.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(2360559) + ldWorkingday6.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(415519);
                lcsqlstring += ResourceStringTable.ReadString(2360650);
                lcsqlstring += ResourceStringTable.ReadString(341206);
                lcsqlstring += ResourceStringTable.ReadString(341245);
                lcsqlstring += ResourceStringTable.ReadString(2361137);
                lcsqlstring += ResourceStringTable.ReadString(340896);
                // The last group uses tdLastdate as given, without any weekend adjustment.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(2360559) + tdLastdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(415519);
                lcsqlstring += ResourceStringTable.ReadString(2360650);
                lcsqlstring += ResourceStringTable.ReadString(341206);
                lcsqlstring += ResourceStringTable.ReadString(341245);
                lcsqlstring += ResourceStringTable.ReadString(2361202);
                // The first part's conditions start here, in this order: date bounds, then firm
                // and product lists, zone group, segment, caller text and lcregionstring.
                // tcMainstring and tcSubstring are appended verbatim, so each must be either empty
                // or text that continues the WHERE clause.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(2361269) + lcpartstring2 + ResourceStringTable.ReadString(347967) + lcmainstring;
                lcsqlstring = lcsqlstring + lcfirmstring + lczonestring + segmentfilter + tcMainstring + tcSubstring + lcregionstring;
                lcsqlstring += ResourceStringTable.ReadString(2361280);
                lcsqlstring += ResourceStringTable.ReadString(2361371);
                // An angle value of 1 takes one fragment, and every other value takes the
                // alternative. The exchange restriction follows in both cases.
                if (tnAngleselection == 1)
                {
                    lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(2361454) + lcExchangefilter;
                }
                else
                {
                    lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(2361531) + lcExchangefilter;
                }
                // Joins lcpartstring3 and the zone, region and branch restrictions, with fragment
                // 13298 placed between each pair.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(13298) + lcpartstring3 + ResourceStringTable.ReadString(13298) + lcZonefilter + ResourceStringTable.ReadString(13298) + lcRegionfilter + ResourceStringTable.ReadString(13298) + lcBranchfilter;
                lcsqlstring += ResourceStringTable.ReadString(313858);
                lcsqlstring += ResourceStringTable.ReadString(2361608);

                // A second set of hierarchy fragments for later query parts. lczonestring2 goes
                // into the part with the IBROKER list, lczonestring3 into the part with the BUYER
                // list, and lczonestring4 into two later parts.
                string lczonestring1 = string.Empty;
                string lczonestring2 = string.Empty;
                string lczonestring3 = string.Empty;
                string lczonestring4 = string.Empty;
                // The same gate as the first hierarchy block: only branch ids starting with "9",
                // other than "99999", get these restrictions.
                if (loVelmera.gcBranchid.Substring(0, 1) == "9")
                {
                    if (loVelmera.gcBranchid != "99999")
                    {
                        if (loVelmera.gnSubho == 1)
                        {
                            int i = 1;
                            lczonestring1 = " AND (";
                            lczonestring2 = " AND (";
                            lczonestring3 = " AND (";
                            lczonestring4 = " AND (";
                            for (i = 0; i <= loVelmera.gaSubbranchho.Length - 1; i++)
                            {
                                // The resource prefixes supply the column and comparison text, and
                                // the code supplies each zone code and its closing quote. All four
                                // strings grow together, entry by entry.
                                lczonestring1 = lczonestring1 + ResourceStringTable.ReadString(332806) + loVelmera.gaSubbranchho[i] + "'";
                                lczonestring2 = lczonestring2 + ResourceStringTable.ReadString(332775) + loVelmera.gaSubbranchho[i] + "'";
                                lczonestring3 = lczonestring3 + ResourceStringTable.ReadString(355) + loVelmera.gaSubbranchho[i] + "'";
                                lczonestring4 = lczonestring4 + ResourceStringTable.ReadString(92134) + loVelmera.gaSubbranchho[i] + "'";
                                // The same blank-entry rule closes all four groups together.
                                // Without a trailing blank entry, none of them is closed.
                                if (i + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[i + 1].Trim() != string.Empty)
                                    {
                                        lczonestring1 = lczonestring1 + " OR ";
                                        lczonestring2 = lczonestring2 + " OR ";
                                        lczonestring3 = lczonestring3 + " OR ";
                                        lczonestring4 = lczonestring4 + " OR ";
                                    }
                                    else
                                    {
                                        lczonestring1 = lczonestring1 + " ) ";
                                        lczonestring2 = lczonestring2 + " ) ";
                                        lczonestring3 = lczonestring3 + " ) ";
                                        lczonestring4 = lczonestring4 + " ) ";
                                        break;
                                    }
                                }
                            }
                            // lcbranchstring is appended to rather than reset. When this branch
                            // runs it therefore holds the group from the earlier pass followed by
                            // this one, and every later use of lcbranchstring carries both groups.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1
                                || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                i = 0;
                                lcbranchstring = lcbranchstring + " AND (";
                                for (i = 0; i <= loVelmera.gaSubbranchcode.Length - 1; i++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcbranchstring = lcbranchstring + "BRANCHCODE" + " ='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcbranchstring = lcbranchstring + "SUBFAMILYCODE" + " ='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcbranchstring = lcbranchstring + "DEALERCODE" + " ='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcbranchstring = lcbranchstring + "CURDEALERCODE" + " ='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        lcbranchstring = lcbranchstring + "DEALERCODE" + " ='" + loVelmera.gaSubbranchcode[i] + "' or CROSSDEALERCODE='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcbranchstring = lcbranchstring + "TEAMLEADERCODE" + " ='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcbranchstring = lcbranchstring + "INTRODUCERCODE" + " ='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else
                                    {
                                        lcbranchstring = lcbranchstring + "BRANCHCODE" + " ='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }

                                    if (i + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[i + 1].Trim() != string.Empty)
                                        { lcbranchstring = lcbranchstring + " OR "; }
                                        else
                                        {
                                            // This closing comes from the resource table, where
                                            // the earlier pass used a literal " ) ".
                                            lcbranchstring = lcbranchstring + ResourceStringTable.ReadString(17334);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The single-zone form used when gnSubho is not 1. Each resource
                            // prefix is followed by gcBranchcode and a closing quote.
                            lczonestring1 = ResourceStringTable.ReadString(332933) + loVelmera.gcBranchcode + "'";
                            lczonestring2 = ResourceStringTable.ReadString(332894) + loVelmera.gcBranchcode + "'";
                            lczonestring3 = ResourceStringTable.ReadString(727) + loVelmera.gcBranchcode + "'";
                            lczonestring4 = ResourceStringTable.ReadString(92167) + loVelmera.gcBranchcode + "'";
                        }
                    }
                }

                string lcfilterstring1 = string.Empty;
                string lcfilterstring2 = string.Empty;
                string lcfilterstring3 = string.Empty;
                string lcfilterstring4 = string.Empty;
                string lcfilterstring5 = string.Empty;
                string lcfilterstring6 = string.Empty;
                string lcfilterstring7 = string.Empty;

                // A long run of fixed fragments with no values from the inputs. Its only rule is
                // text order.
                lcsqlstring += ResourceStringTable.ReadString(2325775);
                lcsqlstring += ResourceStringTable.ReadString(468646);
                lcsqlstring += ResourceStringTable.ReadString(2325806);
                lcsqlstring += ResourceStringTable.ReadString(2361657);
                lcsqlstring += ResourceStringTable.ReadString(2326014);
                lcsqlstring += ResourceStringTable.ReadString(2326115);
                lcsqlstring += ResourceStringTable.ReadString(2326224);
                lcsqlstring += ResourceStringTable.ReadString(2326333);
                lcsqlstring += ResourceStringTable.ReadString(2326442);
                lcsqlstring += ResourceStringTable.ReadString(2326567);
                lcsqlstring += ResourceStringTable.ReadString(2326674);
                lcsqlstring += ResourceStringTable.ReadString(2326799);
                lcsqlstring += ResourceStringTable.ReadString(2326933);
                lcsqlstring += ResourceStringTable.ReadString(2327042);
                lcsqlstring += ResourceStringTable.ReadString(2327135);
                lcsqlstring += ResourceStringTable.ReadString(2327228);
                lcsqlstring += ResourceStringTable.ReadString(2327321);
                // The short run that starts with fragments 8457 and 2327414 appears several times
                // below, with one or two fragments changed in each copy. An edit to one copy does
                // not carry over to the others.
                lcsqlstring += ResourceStringTable.ReadString(8457);
                lcsqlstring += ResourceStringTable.ReadString(2327414);
                lcsqlstring += ResourceStringTable.ReadString(2327594);
                lcsqlstring += ResourceStringTable.ReadString(2327816);
                lcsqlstring += ResourceStringTable.ReadString(2327998);
                lcsqlstring += ResourceStringTable.ReadString(341206);
                lcsqlstring += ResourceStringTable.ReadString(345021);
                lcsqlstring += ResourceStringTable.ReadString(2328254);
                lcsqlstring += ResourceStringTable.ReadString(2328450);
                lcsqlstring += ResourceStringTable.ReadString(2328682);
                lcsqlstring += ResourceStringTable.ReadString(2328880);
                lcsqlstring += ResourceStringTable.ReadString(73348);
                lcsqlstring += ResourceStringTable.ReadString(73403);
                lcsqlstring += ResourceStringTable.ReadString(404518);
                lcsqlstring += ResourceStringTable.ReadString(2329146);
                lcsqlstring += ResourceStringTable.ReadString(8457);
                lcsqlstring += ResourceStringTable.ReadString(2327414);
                lcsqlstring += ResourceStringTable.ReadString(2327594);
                lcsqlstring += ResourceStringTable.ReadString(2327816);
                lcsqlstring += ResourceStringTable.ReadString(2327998);
                lcsqlstring += ResourceStringTable.ReadString(341206);
                lcsqlstring += ResourceStringTable.ReadString(345021);
                lcsqlstring += ResourceStringTable.ReadString(2328254);
                lcsqlstring += ResourceStringTable.ReadString(2329239);
                lcsqlstring += ResourceStringTable.ReadString(2329477);
                lcsqlstring += ResourceStringTable.ReadString(2329683);
                lcsqlstring += ResourceStringTable.ReadString(73348);
                lcsqlstring += ResourceStringTable.ReadString(73403);
                lcsqlstring += ResourceStringTable.ReadString(404518);
                lcsqlstring += ResourceStringTable.ReadString(2329957);
                lcsqlstring += ResourceStringTable.ReadString(2330024);
                lcsqlstring += ResourceStringTable.ReadString(2330178);
                lcsqlstring += ResourceStringTable.ReadString(2330336);
                lcsqlstring += ResourceStringTable.ReadString(8457);
                lcsqlstring += ResourceStringTable.ReadString(2327414);
                lcsqlstring += ResourceStringTable.ReadString(2330492);
                lcsqlstring += ResourceStringTable.ReadString(2327816);
                lcsqlstring += ResourceStringTable.ReadString(2327998);
                lcsqlstring += ResourceStringTable.ReadString(341206);
                lcsqlstring += ResourceStringTable.ReadString(341245);
                lcsqlstring += ResourceStringTable.ReadString(2330794);
                lcsqlstring += ResourceStringTable.ReadString(8457);
                lcsqlstring += ResourceStringTable.ReadString(2327414);
                lcsqlstring += ResourceStringTable.ReadString(2327594);
                lcsqlstring += ResourceStringTable.ReadString(2327816);
                lcsqlstring += ResourceStringTable.ReadString(2330891);
                lcsqlstring += ResourceStringTable.ReadString(341206);
                lcsqlstring += ResourceStringTable.ReadString(345021);
                lcsqlstring += ResourceStringTable.ReadString(2328254);
                lcsqlstring += ResourceStringTable.ReadString(2329239);
                lcsqlstring += ResourceStringTable.ReadString(2328682);
                lcsqlstring += ResourceStringTable.ReadString(2331259);
                lcsqlstring += ResourceStringTable.ReadString(73348);
                lcsqlstring += ResourceStringTable.ReadString(73403);
                lcsqlstring += ResourceStringTable.ReadString(404518);
                lcsqlstring += ResourceStringTable.ReadString(2331643);
                lcsqlstring += ResourceStringTable.ReadString(8457);
                lcsqlstring += ResourceStringTable.ReadString(2327414);
                lcsqlstring += ResourceStringTable.ReadString(2331734);
                lcsqlstring += ResourceStringTable.ReadString(2327816);
                lcsqlstring += ResourceStringTable.ReadString(2327998);
                lcsqlstring += ResourceStringTable.ReadString(341206);
                lcsqlstring += ResourceStringTable.ReadString(341245);
                lcsqlstring += ResourceStringTable.ReadString(2332036);
                // Fragments 1856619 to 1856874 and the run that follows come from the resource
                // table unchanged. No session or parameter value enters the text until the zone,
                // region and branch lists.
                lcsqlstring += ResourceStringTable.ReadString(1835410);
                lcsqlstring += ResourceStringTable.ReadString(631380);
                lcsqlstring += ResourceStringTable.ReadString(1856619);
                lcsqlstring += ResourceStringTable.ReadString(1856704);
                lcsqlstring += ResourceStringTable.ReadString(1856787);
                lcsqlstring += ResourceStringTable.ReadString(1856874);
                lcsqlstring += ResourceStringTable.ReadString(2332121);
                lcsqlstring += ResourceStringTable.ReadString(2332220);
                lcsqlstring += ResourceStringTable.ReadString(2332319);
                lcsqlstring += ResourceStringTable.ReadString(2332416);
                lcsqlstring += ResourceStringTable.ReadString(2332511);
                lcsqlstring += ResourceStringTable.ReadString(2332606);
                lcsqlstring += ResourceStringTable.ReadString(2332709);
                lcsqlstring += ResourceStringTable.ReadString(2332752);
                lcsqlstring += ResourceStringTable.ReadString(2332869);
                lcsqlstring += ResourceStringTable.ReadString(451680);
                lcsqlstring += ResourceStringTable.ReadString(2332954);
                lcsqlstring += ResourceStringTable.ReadString(2333013);
                lcsqlstring += ResourceStringTable.ReadString(2333096);
                lcsqlstring += ResourceStringTable.ReadString(2333199);
                lcsqlstring += ResourceStringTable.ReadString(2333320);
                lcsqlstring += ResourceStringTable.ReadString(2333450);
                lcsqlstring += ResourceStringTable.ReadString(2333549);
                lcsqlstring += ResourceStringTable.ReadString(2333652);
                lcsqlstring += ResourceStringTable.ReadString(2333759);
                lcsqlstring += ResourceStringTable.ReadString(2333866);
                lcsqlstring += ResourceStringTable.ReadString(2333971);
                lcsqlstring += ResourceStringTable.ReadString(2334076);
                lcsqlstring += ResourceStringTable.ReadString(811564);
                lcsqlstring += ResourceStringTable.ReadString(791590);
                lcsqlstring += ResourceStringTable.ReadString(2334137);
                lcsqlstring += ResourceStringTable.ReadString(791813);
                lcsqlstring += ResourceStringTable.ReadString(1909792);
                lcsqlstring += ResourceStringTable.ReadString(2334319);
                lcsqlstring += ResourceStringTable.ReadString(1246092);
                lcsqlstring += ResourceStringTable.ReadString(2334428);
                lcsqlstring += ResourceStringTable.ReadString(2334541);
                lcsqlstring += ResourceStringTable.ReadString(2334671);
                lcsqlstring += ResourceStringTable.ReadString(791981);
                lcsqlstring += ResourceStringTable.ReadString(2334137);
                lcsqlstring += ResourceStringTable.ReadString(791813);
                lcsqlstring += ResourceStringTable.ReadString(1909792);
                lcsqlstring += ResourceStringTable.ReadString(2334319);
                lcsqlstring += ResourceStringTable.ReadString(2334750);
                lcsqlstring += ResourceStringTable.ReadString(2334847);
                lcsqlstring += ResourceStringTable.ReadString(2334962);
                lcsqlstring += ResourceStringTable.ReadString(792386);
                lcsqlstring += ResourceStringTable.ReadString(1311543);
                lcsqlstring += ResourceStringTable.ReadString(74538);
                lcsqlstring += ResourceStringTable.ReadString(2335098);
                lcsqlstring += ResourceStringTable.ReadString(2335159);
                lcsqlstring += ResourceStringTable.ReadString(811564);
                lcsqlstring += ResourceStringTable.ReadString(791590);
                lcsqlstring += ResourceStringTable.ReadString(2335218);
                lcsqlstring += ResourceStringTable.ReadString(792905);
                lcsqlstring += ResourceStringTable.ReadString(1909792);
                lcsqlstring += ResourceStringTable.ReadString(2334319);
                lcsqlstring += ResourceStringTable.ReadString(2334750);
                lcsqlstring += ResourceStringTable.ReadString(2334847);
                lcsqlstring += ResourceStringTable.ReadString(2335400);
                lcsqlstring += ResourceStringTable.ReadString(2335534);
                lcsqlstring += ResourceStringTable.ReadString(2335611);
                lcsqlstring += ResourceStringTable.ReadString(2335668);
                lcsqlstring += ResourceStringTable.ReadString(2335848);
                lcsqlstring += ResourceStringTable.ReadString(10981);
                lcsqlstring += ResourceStringTable.ReadString(2335947);
                lcsqlstring += ResourceStringTable.ReadString(2334750);
                lcsqlstring += ResourceStringTable.ReadString(2334428);
                lcsqlstring += ResourceStringTable.ReadString(2335400);
                lcsqlstring += ResourceStringTable.ReadString(2336054);
                lcsqlstring += ResourceStringTable.ReadString(1311543);
                lcsqlstring += ResourceStringTable.ReadString(341245);
                lcsqlstring += ResourceStringTable.ReadString(2336111);
                lcsqlstring += ResourceStringTable.ReadString(2336170);
                lcsqlstring += ResourceStringTable.ReadString(2336227);
                lcsqlstring += ResourceStringTable.ReadString(2336286);
                lcsqlstring += ResourceStringTable.ReadString(2336339);
                lcsqlstring += ResourceStringTable.ReadString(2336398);
                lcsqlstring += ResourceStringTable.ReadString(2336515);
                lcsqlstring += ResourceStringTable.ReadString(2336645);
                lcsqlstring += ResourceStringTable.ReadString(2336817);
                lcsqlstring += ResourceStringTable.ReadString(2337001);
                lcsqlstring += ResourceStringTable.ReadString(2337072);
                lcsqlstring += ResourceStringTable.ReadString(2337151);
                lcsqlstring += ResourceStringTable.ReadString(2337242);
                lcsqlstring += ResourceStringTable.ReadString(2337321);
                lcsqlstring += ResourceStringTable.ReadString(2337398);
                lcsqlstring += ResourceStringTable.ReadString(2337489);
                lcsqlstring += ResourceStringTable.ReadString(2337596);
                lcsqlstring += ResourceStringTable.ReadString(2337695);
                lcsqlstring += ResourceStringTable.ReadString(2337825);
                lcsqlstring += ResourceStringTable.ReadString(2337940);
                lcsqlstring += ResourceStringTable.ReadString(2338088);
                lcsqlstring += ResourceStringTable.ReadString(2338220);
                // The same zone, region and branch restrictions are repeated for this part, with
                // prefixes from the resource table. Zone codes have quotes stripped, while region
                // and branch codes have quotes replaced by resource-supplied text.
                if (tnEntirezone == 0)
                {
                    lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(2338352) + tcZonefilter.Replace("\'", "") + ")";
                }
                if (tnEntireregion == 0)
                {
                    lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(2338431) + tcRegionfilter.Replace("\'", ResourceStringTable.ReadString(297906)) + ")";
                }
                if (tnEntirebranch == 0)
                {
                    lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(2338512) + tcBranchfilter.Replace("\'", ResourceStringTable.ReadString(333228)) + ")";
                }
                // Applies the firm list under IBROKER, the second-pass zone group and the
                // accumulated branch-column group to this part.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(13298) + lcfirmstring2 + lcfilterstring2 + lczonestring2 + lcbranchstring;
                lcsqlstring += ResourceStringTable.ReadString(2338571);
                lcsqlstring += ResourceStringTable.ReadString(2338678);
                // This part uses the numeric gnFinancialyear, while the first lookup query used
                // the text field gcFinancialyear.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(576232) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcsqlstring += ResourceStringTable.ReadString(2338777);
                lcsqlstring += ResourceStringTable.ReadString(2338864);
                // The cutover condition lands here. When bankdatestring is empty, this part has no
                // SLCUTOFTIME restriction.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(1971935) + bankdatestring;
                lcsqlstring += ResourceStringTable.ReadString(2338949);
                lcsqlstring += ResourceStringTable.ReadString(2339062);
                lcsqlstring += ResourceStringTable.ReadString(656101);
                lcsqlstring += ResourceStringTable.ReadString(974688);
                lcsqlstring += ResourceStringTable.ReadString(1769085);
                lcsqlstring += ResourceStringTable.ReadString(665835);
                lcsqlstring += ResourceStringTable.ReadString(665892);
                lcsqlstring += ResourceStringTable.ReadString(2339167);
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(1444969) + lcfilterstring1;
                lcsqlstring += ResourceStringTable.ReadString(100889);
                lcsqlstring += ResourceStringTable.ReadString(2339218);
                lcsqlstring += ResourceStringTable.ReadString(1954322);
                lcsqlstring += ResourceStringTable.ReadString(2339398);
                lcsqlstring += ResourceStringTable.ReadString(32335);
                lcsqlstring += ResourceStringTable.ReadString(32406);
                lcsqlstring += ResourceStringTable.ReadString(32485);
                lcsqlstring += ResourceStringTable.ReadString(2339475);
                lcsqlstring += ResourceStringTable.ReadString(2339566);
                lcsqlstring += ResourceStringTable.ReadString(2339659);
                lcsqlstring += ResourceStringTable.ReadString(2339750);
                lcsqlstring += ResourceStringTable.ReadString(2339839);
                lcsqlstring += ResourceStringTable.ReadString(2339928);
                lcsqlstring += ResourceStringTable.ReadString(2340025);
                lcsqlstring += ResourceStringTable.ReadString(2340062);
                lcsqlstring += ResourceStringTable.ReadString(2340173);
                lcsqlstring += ResourceStringTable.ReadString(72388);
                lcsqlstring += ResourceStringTable.ReadString(2340252);
                lcsqlstring += ResourceStringTable.ReadString(2340305);
                lcsqlstring += ResourceStringTable.ReadString(2340382);
                lcsqlstring += ResourceStringTable.ReadString(2340477);
                lcsqlstring += ResourceStringTable.ReadString(2340590);
                lcsqlstring += ResourceStringTable.ReadString(2340711);
                lcsqlstring += ResourceStringTable.ReadString(2340802);
                lcsqlstring += ResourceStringTable.ReadString(2340897);
                lcsqlstring += ResourceStringTable.ReadString(2340996);
                lcsqlstring += ResourceStringTable.ReadString(2341095);
                lcsqlstring += ResourceStringTable.ReadString(2341192);
                lcsqlstring += ResourceStringTable.ReadString(412010);
                lcsqlstring += ResourceStringTable.ReadString(2341289);
                lcsqlstring += ResourceStringTable.ReadString(2341489);
                lcsqlstring += ResourceStringTable.ReadString(2341616);
                lcsqlstring += ResourceStringTable.ReadString(2341782);
                lcsqlstring += ResourceStringTable.ReadString(1311543);
                lcsqlstring += ResourceStringTable.ReadString(74538);
                lcsqlstring += ResourceStringTable.ReadString(2341964);
                lcsqlstring += ResourceStringTable.ReadString(2342031);
                lcsqlstring += ResourceStringTable.ReadString(412010);
                lcsqlstring += ResourceStringTable.ReadString(2342078);
                lcsqlstring += ResourceStringTable.ReadString(2342218);
                lcsqlstring += ResourceStringTable.ReadString(2342348);
                lcsqlstring += ResourceStringTable.ReadString(2342469);
                lcsqlstring += ResourceStringTable.ReadString(990442);
                lcsqlstring += ResourceStringTable.ReadString(2342693);
                lcsqlstring += ResourceStringTable.ReadString(2342925);
                lcsqlstring += ResourceStringTable.ReadString(1167408);
                lcsqlstring += ResourceStringTable.ReadString(228699);
                lcsqlstring += ResourceStringTable.ReadString(1167605);
                lcsqlstring += ResourceStringTable.ReadString(1311543);
                lcsqlstring += ResourceStringTable.ReadString(990442);
                lcsqlstring += ResourceStringTable.ReadString(2343010);
                lcsqlstring += ResourceStringTable.ReadString(2343144);
                lcsqlstring += ResourceStringTable.ReadString(228699);
                lcsqlstring += ResourceStringTable.ReadString(1167408);
                lcsqlstring += ResourceStringTable.ReadString(2342925);
                lcsqlstring += ResourceStringTable.ReadString(1167605);
                lcsqlstring += ResourceStringTable.ReadString(2343298);
                lcsqlstring += ResourceStringTable.ReadString(2343363);
                lcsqlstring += ResourceStringTable.ReadString(412010);
                lcsqlstring += ResourceStringTable.ReadString(2342078);
                lcsqlstring += ResourceStringTable.ReadString(2342218);
                lcsqlstring += ResourceStringTable.ReadString(2342348);
                lcsqlstring += ResourceStringTable.ReadString(2343410);
                lcsqlstring += ResourceStringTable.ReadString(2343572);
                lcsqlstring += ResourceStringTable.ReadString(990442);
                lcsqlstring += ResourceStringTable.ReadString(2343722);
                lcsqlstring += ResourceStringTable.ReadString(2343956);
                lcsqlstring += ResourceStringTable.ReadString(1167408);
                lcsqlstring += ResourceStringTable.ReadString(228699);
                lcsqlstring += ResourceStringTable.ReadString(1167605);
                lcsqlstring += ResourceStringTable.ReadString(1311543);
                lcsqlstring += ResourceStringTable.ReadString(990442);
                lcsqlstring += ResourceStringTable.ReadString(2344047);
                lcsqlstring += ResourceStringTable.ReadString(2344205);
                lcsqlstring += ResourceStringTable.ReadString(2344351);
                lcsqlstring += ResourceStringTable.ReadString(2344489);
                lcsqlstring += ResourceStringTable.ReadString(2344721);
                lcsqlstring += ResourceStringTable.ReadString(2344822);
                lcsqlstring += ResourceStringTable.ReadString(1167408);
                lcsqlstring += ResourceStringTable.ReadString(1381557);
                lcsqlstring += ResourceStringTable.ReadString(2344913);
                lcsqlstring += ResourceStringTable.ReadString(1264894);
                lcsqlstring += ResourceStringTable.ReadString(1252642);
                lcsqlstring += ResourceStringTable.ReadString(2345157);
                lcsqlstring += ResourceStringTable.ReadString(2345264);
                lcsqlstring += ResourceStringTable.ReadString(1167605);
                lcsqlstring += ResourceStringTable.ReadString(2345331);
                lcsqlstring += ResourceStringTable.ReadString(412010);
                lcsqlstring += ResourceStringTable.ReadString(2345394);
                lcsqlstring += ResourceStringTable.ReadString(2341489);
                lcsqlstring += ResourceStringTable.ReadString(2345532);
                lcsqlstring += ResourceStringTable.ReadString(2345710);
                lcsqlstring += ResourceStringTable.ReadString(2345829);
                lcsqlstring += ResourceStringTable.ReadString(1311543);
                lcsqlstring += ResourceStringTable.ReadString(74538);
                lcsqlstring += ResourceStringTable.ReadString(2345926);
                lcsqlstring += ResourceStringTable.ReadString(2345991);
                lcsqlstring += ResourceStringTable.ReadString(412010);
                lcsqlstring += ResourceStringTable.ReadString(2345394);
                lcsqlstring += ResourceStringTable.ReadString(2341489);
                lcsqlstring += ResourceStringTable.ReadString(2346036);
                lcsqlstring += ResourceStringTable.ReadString(2346155);
                lcsqlstring += ResourceStringTable.ReadString(2345829);
                lcsqlstring += ResourceStringTable.ReadString(1311543);
                lcsqlstring += ResourceStringTable.ReadString(74538);
                lcsqlstring += ResourceStringTable.ReadString(2346274);
                lcsqlstring += ResourceStringTable.ReadString(2346339);
                lcsqlstring += ResourceStringTable.ReadString(2346448);
                lcsqlstring += ResourceStringTable.ReadString(2346584);
                lcsqlstring += ResourceStringTable.ReadString(2346714);
                lcsqlstring += ResourceStringTable.ReadString(2346825);
                lcsqlstring += ResourceStringTable.ReadString(2346995);
                lcsqlstring += ResourceStringTable.ReadString(2347056);
                lcsqlstring += ResourceStringTable.ReadString(2347115);
                // Wraps the BUYER firm list between two separator fragments.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(13298) + lcfirmstring4 + ResourceStringTable.ReadString(13298);
                lcsqlstring += ResourceStringTable.ReadString(2347174);
                lcsqlstring += ResourceStringTable.ReadString(2347241);
                lcsqlstring += ResourceStringTable.ReadString(2347352);
                // Brings the third zone group into this part.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(2347453) + lczonestring3;
                lcsqlstring += ResourceStringTable.ReadString(2347546);
                lcsqlstring += ResourceStringTable.ReadString(2347633);
                lcsqlstring += ResourceStringTable.ReadString(2347712);
                lcsqlstring += ResourceStringTable.ReadString(2347821);
                lcsqlstring += ResourceStringTable.ReadString(2268079);
                lcsqlstring += ResourceStringTable.ReadString(2268206);
                lcsqlstring += ResourceStringTable.ReadString(2347916);
                // The zone, region and branch restrictions are repeated again for this part, each
                // added only when its Entire flag is 0.
                if (tnEntirezone == 0)
                {
                    lcsqlstring = lcsqlstring + " AND ZONECODE IN (" + tcZonefilter.Replace("\'", "") + ")";
                }
                if (tnEntireregion == 0)
                {
                    lcsqlstring = lcsqlstring + " AND REGIONCODE IN (" + tcRegionfilter.Replace("\'", ResourceStringTable.ReadString(297906)) + ")";
                }
                if (tnEntirebranch == 0)
                {
                    lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(2348027) + tcBranchfilter.Replace("\'", ResourceStringTable.ReadString(2276415)) + ")";
                }
                // The branch-column group is applied to this part as well, including both passes'
                // groups when both ran.
                lcsqlstring += lcbranchstring;
                // A tnLoginfirm of 0 adds two fixed fragments. Any other value restricts this part
                // to the session's gcFirmnumber, written as a quoted literal. The same switch
                // recurs twice further down, each time with its own fragments.
                if (tnLoginfirm == 0)
                {
                    lcsqlstring += ResourceStringTable.ReadString(1845264);
                    lcsqlstring += ResourceStringTable.ReadString(1845351);
                }
                else
                {
                    lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(1845430) + loVelmera.gcFirmnumber + "'";
                    lcsqlstring += ResourceStringTable.ReadString(1845491);
                }
                lcsqlstring += ResourceStringTable.ReadString(1845576);
                lcsqlstring += ResourceStringTable.ReadString(1845657);
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(379411) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcsqlstring += ResourceStringTable.ReadString(1845736);
                lcsqlstring += ResourceStringTable.ReadString(1845803);
                lcsqlstring += lcfilterstring3;
                lcsqlstring += ResourceStringTable.ReadString(313858);
                lcsqlstring += ResourceStringTable.ReadString(1526704);
                lcsqlstring += ResourceStringTable.ReadString(1845949);
                lcsqlstring += ResourceStringTable.ReadString(120942);
                lcsqlstring += ResourceStringTable.ReadString(1845992);
                lcsqlstring += ResourceStringTable.ReadString(1846077);
                lcsqlstring += ResourceStringTable.ReadString(33786);
                lcsqlstring += ResourceStringTable.ReadString(33853);
                lcsqlstring += ResourceStringTable.ReadString(33928);
                lcsqlstring += ResourceStringTable.ReadString(1846158);
                lcsqlstring += ResourceStringTable.ReadString(1817824);
                lcsqlstring += ResourceStringTable.ReadString(1109964);
                lcsqlstring += ResourceStringTable.ReadString(339208);
                lcsqlstring += ResourceStringTable.ReadString(339293);
                lcsqlstring += ResourceStringTable.ReadString(339653);
                lcsqlstring += ResourceStringTable.ReadString(2348068);
                lcsqlstring += ResourceStringTable.ReadString(2348101);
                lcsqlstring += ResourceStringTable.ReadString(2348208);
                lcsqlstring += ResourceStringTable.ReadString(347708);
                lcsqlstring += ResourceStringTable.ReadString(2348283);
                lcsqlstring += ResourceStringTable.ReadString(2348332);
                lcsqlstring += ResourceStringTable.ReadString(1817913);
                lcsqlstring += ResourceStringTable.ReadString(339849);
                lcsqlstring += ResourceStringTable.ReadString(339960);
                lcsqlstring += ResourceStringTable.ReadString(1818006);
                lcsqlstring += ResourceStringTable.ReadString(340079);
                lcsqlstring += ResourceStringTable.ReadString(340172);
                lcsqlstring += ResourceStringTable.ReadString(340269);
                lcsqlstring += ResourceStringTable.ReadString(340366);
                lcsqlstring += ResourceStringTable.ReadString(340461);
                lcsqlstring += ResourceStringTable.ReadString(1846245);
                lcsqlstring += ResourceStringTable.ReadString(1846296);
                lcsqlstring += ResourceStringTable.ReadString(1846343);
                lcsqlstring += ResourceStringTable.ReadString(1846392);
                lcsqlstring += ResourceStringTable.ReadString(1846437);
                lcsqlstring += ResourceStringTable.ReadString(1846482);
                lcsqlstring += ResourceStringTable.ReadString(1846531);
                lcsqlstring += ResourceStringTable.ReadString(1846618);
                lcsqlstring += ResourceStringTable.ReadString(1846665);
                lcsqlstring += ResourceStringTable.ReadString(1846861);
                lcsqlstring += ResourceStringTable.ReadString(2348405);
                lcsqlstring += ResourceStringTable.ReadString(2348583);
                // tdPoaorIlliquiddate enters the query here, and twice more further down, always
                // in the same invariant day-month-year form.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(1847078) + tdPoaorIlliquiddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                lcsqlstring += ResourceStringTable.ReadString(1847151);
                // The financial year, the fourth zone group and the branch-column group are
                // applied here. The same trio is applied again to a later part.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(13298) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298) + lczonestring4 + lcbranchstring;
                lcsqlstring += ResourceStringTable.ReadString(2276565);
                lcsqlstring += ResourceStringTable.ReadString(297307);
                lcsqlstring += ResourceStringTable.ReadString(297497);
                lcsqlstring += ResourceStringTable.ReadString(297618);
                if (tnEntirezone == 0)
                {
                    lcsqlstring = lcsqlstring + " AND ZONECODE IN (" + tcZonefilter.Replace("\'", "") + ")";
                }
                if (tnEntireregion == 0)
                {
                    lcsqlstring = lcsqlstring + " AND REGIONCODE IN (" + tcRegionfilter.Replace("\'", ResourceStringTable.ReadString(297906)) + ")";
                }
                if (tnEntirebranch == 0)
                {
                    lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(297967) + tcBranchfilter.Replace("\'", ResourceStringTable.ReadString(298008)) + ")";
                }
                if (tnLoginfirm == 0)
                {
                    lcsqlstring += ResourceStringTable.ReadString(1847375);
                    lcsqlstring += ResourceStringTable.ReadString(1847472);
                }
                else
                {
                    lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(1847561) + loVelmera.gcFirmnumber + "'";
                    lcsqlstring += ResourceStringTable.ReadString(1847624);
                }
                lcsqlstring += ResourceStringTable.ReadString(2348739);
                lcsqlstring += lcfilterstring4;
                // Wraps the SELLER firm list between two separator fragments.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(13298) + lcfirmstring5 + ResourceStringTable.ReadString(13298);
                lcsqlstring += ResourceStringTable.ReadString(313858);
                lcsqlstring += ResourceStringTable.ReadString(1847719);
                lcsqlstring += ResourceStringTable.ReadString(1847772);
                lcsqlstring += ResourceStringTable.ReadString(120942);
                lcsqlstring += ResourceStringTable.ReadString(1847880);
                lcsqlstring += ResourceStringTable.ReadString(1847905);
                lcsqlstring += ResourceStringTable.ReadString(1848024);
                lcsqlstring += ResourceStringTable.ReadString(25179);
                lcsqlstring += ResourceStringTable.ReadString(1848091);
                lcsqlstring += ResourceStringTable.ReadString(1848156);
                lcsqlstring += ResourceStringTable.ReadString(1848211);
                lcsqlstring += ResourceStringTable.ReadString(33786);
                lcsqlstring += ResourceStringTable.ReadString(33853);
                lcsqlstring += ResourceStringTable.ReadString(33928);
                lcsqlstring += ResourceStringTable.ReadString(340698);
                lcsqlstring += ResourceStringTable.ReadString(1817824);
                lcsqlstring += ResourceStringTable.ReadString(1109964);
                lcsqlstring += ResourceStringTable.ReadString(339208);
                lcsqlstring += ResourceStringTable.ReadString(339293);
                lcsqlstring += ResourceStringTable.ReadString(339653);
                lcsqlstring += ResourceStringTable.ReadString(2348068);
                lcsqlstring += ResourceStringTable.ReadString(2348101);
                lcsqlstring += ResourceStringTable.ReadString(2348208);
                lcsqlstring += ResourceStringTable.ReadString(341206);
                lcsqlstring += ResourceStringTable.ReadString(2348283);
                lcsqlstring += ResourceStringTable.ReadString(2348332);
                lcsqlstring += ResourceStringTable.ReadString(1817913);
                lcsqlstring += ResourceStringTable.ReadString(339849);
                lcsqlstring += ResourceStringTable.ReadString(339960);
                lcsqlstring += ResourceStringTable.ReadString(1818006);
                lcsqlstring += ResourceStringTable.ReadString(340079);
                lcsqlstring += ResourceStringTable.ReadString(340172);
                lcsqlstring += ResourceStringTable.ReadString(340269);
                lcsqlstring += ResourceStringTable.ReadString(340366);
                lcsqlstring += ResourceStringTable.ReadString(340461);
                lcsqlstring += ResourceStringTable.ReadString(1846245);
                lcsqlstring += ResourceStringTable.ReadString(1846296);
                lcsqlstring += ResourceStringTable.ReadString(24933);
                lcsqlstring += ResourceStringTable.ReadString(1848290);
                lcsqlstring += ResourceStringTable.ReadString(1848339);
                lcsqlstring += ResourceStringTable.ReadString(73403);
                lcsqlstring += ResourceStringTable.ReadString(8956);
                lcsqlstring += ResourceStringTable.ReadString(1848481);
                lcsqlstring += ResourceStringTable.ReadString(1848572);
                lcsqlstring += ResourceStringTable.ReadString(584198);
                lcsqlstring += ResourceStringTable.ReadString(1848339);
                lcsqlstring += ResourceStringTable.ReadString(73403);
                lcsqlstring += ResourceStringTable.ReadString(8956);
                lcsqlstring += ResourceStringTable.ReadString(1848481);
                lcsqlstring += ResourceStringTable.ReadString(567750);
                lcsqlstring += ResourceStringTable.ReadString(25179);
                lcsqlstring += ResourceStringTable.ReadString(25210);
                lcsqlstring += ResourceStringTable.ReadString(1848635);
                lcsqlstring += ResourceStringTable.ReadString(1846392);
                lcsqlstring += ResourceStringTable.ReadString(24933);
                lcsqlstring += ResourceStringTable.ReadString(1848290);
                lcsqlstring += ResourceStringTable.ReadString(1848688);
                lcsqlstring += ResourceStringTable.ReadString(73403);
                lcsqlstring += ResourceStringTable.ReadString(8956);
                lcsqlstring += ResourceStringTable.ReadString(1848832);
                lcsqlstring += ResourceStringTable.ReadString(1848933);
                lcsqlstring += ResourceStringTable.ReadString(584198);
                lcsqlstring += ResourceStringTable.ReadString(1848688);
                lcsqlstring += ResourceStringTable.ReadString(73403);
                lcsqlstring += ResourceStringTable.ReadString(8956);
                lcsqlstring += ResourceStringTable.ReadString(1848832);
                lcsqlstring += ResourceStringTable.ReadString(567750);
                lcsqlstring += ResourceStringTable.ReadString(25179);
                lcsqlstring += ResourceStringTable.ReadString(25210);
                lcsqlstring += ResourceStringTable.ReadString(1848996);
                lcsqlstring += ResourceStringTable.ReadString(1846482);
                lcsqlstring += ResourceStringTable.ReadString(1849047);
                lcsqlstring += ResourceStringTable.ReadString(1849090);
                lcsqlstring += ResourceStringTable.ReadString(1846665);
                lcsqlstring += ResourceStringTable.ReadString(1846861);
                lcsqlstring += ResourceStringTable.ReadString(2348856);
                lcsqlstring += ResourceStringTable.ReadString(2348583);
                // lcfirmstring6 follows the firm condition in both cases. With a nonzero
                // tnLoginfirm, it comes directly after the quoted gcFirmnumber.
                if (tnLoginfirm == 0)
                {
                    lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(1849218) + lcfirmstring6;
                    lcsqlstring += ResourceStringTable.ReadString(1849315);
                }
                else
                {
                    lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(1849404) + loVelmera.gcFirmnumber + "'" + lcfirmstring6;
                    lcsqlstring += ResourceStringTable.ReadString(1849469);
                }
                // An angle value of 3 appends lcfilterstring5 alone. For any other value,
                // lcfilterstring5 and lcfilterstring6 are appended joined by OR, but only when
                // both are non-empty.
                if (tnAngleselection == 3)
                {
                    lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(13298) + lcfilterstring5;
                }
                else if (!string.IsNullOrEmpty(lcfilterstring5) && !string.IsNullOrEmpty(lcfilterstring6))
                {
                    lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(13298) + lcfilterstring5 + " OR " + lcfilterstring6 + ResourceStringTable.ReadString(13298);
                }
                // The second use of lczonestring4 and lcbranchstring, this time preceded by its
                // own financial-year fragment.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(1849564) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298) + lczonestring4 + lcbranchstring;
                lcsqlstring += ResourceStringTable.ReadString(2276565);
                lcsqlstring += ResourceStringTable.ReadString(297307);
                lcsqlstring += ResourceStringTable.ReadString(297497);
                lcsqlstring += ResourceStringTable.ReadString(297618);
                lcsqlstring += ResourceStringTable.ReadString(2349030);
                if (tnEntirezone == 0)
                {
                    lcsqlstring = lcsqlstring + " AND ZONECODE IN (" + tcZonefilter.Replace("\'", "") + ")";
                }
                if (tnEntireregion == 0)
                {
                    lcsqlstring = lcsqlstring + " AND REGIONCODE IN (" + tcRegionfilter.Replace("\'", ResourceStringTable.ReadString(297906)) + ")";
                }
                if (tnEntirebranch == 0)
                {
                    lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(297967) + tcBranchfilter.Replace("\'", ResourceStringTable.ReadString(298008)) + ")";
                }
                lcsqlstring += ResourceStringTable.ReadString(313858);
                lcsqlstring += ResourceStringTable.ReadString(777809);
                lcsqlstring += ResourceStringTable.ReadString(1849778);
                lcsqlstring += ResourceStringTable.ReadString(1849895);
                lcsqlstring += ResourceStringTable.ReadString(119114);
                lcsqlstring += ResourceStringTable.ReadString(1849960);
                lcsqlstring += ResourceStringTable.ReadString(1850023);
                lcsqlstring += ResourceStringTable.ReadString(1850046);
                // Both branches share four leading fragments and then diverge. A tnLoginfirm of 0
                // restricts this part by the PRINCIPAL firm list, while any other value restricts
                // it to the session's firm number, each after its own illiquid-date fragment.
                if (tnLoginfirm == 0)
                {
                    lcsqlstring += ResourceStringTable.ReadString(1850119);
                    lcsqlstring += ResourceStringTable.ReadString(1850220);
                    lcsqlstring += ResourceStringTable.ReadString(1850317);
                    lcsqlstring += ResourceStringTable.ReadString(1850434);
                    lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(1850477) + tdPoaorIlliquiddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(1850596);
                    lcsqlstring += ResourceStringTable.ReadString(1850641);
                    lcsqlstring += ResourceStringTable.ReadString(299997);
                    lcsqlstring += ResourceStringTable.ReadString(166694);
                    lcsqlstring += ResourceStringTable.ReadString(1850746);
                    lcsqlstring += ResourceStringTable.ReadString(1850821);
                    // When lcfilterstring7 is not blank after trimming, fragment 287664 joins it
                    // to the PRINCIPAL list. Otherwise the plain separator is used.
                    lcsqlstring = lcsqlstring + lcfirmstring11 + (lcfilterstring7.Trim() != string.Empty ? ResourceStringTable.ReadString(287664) : ResourceStringTable.ReadString(13298));
                    lcsqlstring = lcsqlstring + lcfilterstring7 + ResourceStringTable.ReadString(13298);
                    lcsqlstring += ResourceStringTable.ReadString(313858);
                    lcsqlstring += ResourceStringTable.ReadString(1850888);
                    lcsqlstring += ResourceStringTable.ReadString(1850955);
                }
                else
                {
                    lcsqlstring += ResourceStringTable.ReadString(1850119);
                    lcsqlstring += ResourceStringTable.ReadString(1850220);
                    lcsqlstring += ResourceStringTable.ReadString(1850317);
                    lcsqlstring += ResourceStringTable.ReadString(1850434);
                    lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(1851054) + tdPoaorIlliquiddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(1850596);
                    lcsqlstring += ResourceStringTable.ReadString(1851181);
                    lcsqlstring += ResourceStringTable.ReadString(451680);
                    lcsqlstring += ResourceStringTable.ReadString(535948);
                    lcsqlstring += ResourceStringTable.ReadString(1851294);
                    lcsqlstring += ResourceStringTable.ReadString(1850821);
                    // Here lcfilterstring7 is tested without trimming, and it decides whether the
                    // firm literal is closed by fragment 168322 with the extra filter after it, or
                    // by a bare quote.
                    if (!string.IsNullOrEmpty(lcfilterstring7))
                    {
                        lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(1851385) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                        lcsqlstring = lcsqlstring + lcfilterstring7 + ResourceStringTable.ReadString(13298);
                    }
                    else
                    {
                        lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(1851385) + loVelmera.gcFirmnumber + "'";
                    }
                    lcsqlstring += ResourceStringTable.ReadString(313858);
                    lcsqlstring += ResourceStringTable.ReadString(1850888);
                    lcsqlstring += ResourceStringTable.ReadString(1850955);
                }
                lcsqlstring += ResourceStringTable.ReadString(1851462);
                lcsqlstring += ResourceStringTable.ReadString(1851557);
                lcsqlstring += ResourceStringTable.ReadString(1851602);
                lcsqlstring += ResourceStringTable.ReadString(1851766);
                lcsqlstring += ResourceStringTable.ReadString(1851877);
                lcsqlstring += ResourceStringTable.ReadString(69306);
                lcsqlstring += ResourceStringTable.ReadString(69357);
                lcsqlstring += ResourceStringTable.ReadString(1851932);
                lcsqlstring += ResourceStringTable.ReadString(1682417);
                // Wraps the CLIENT firm list for this part.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(1852009) + lcfirmstring3 + ResourceStringTable.ReadString(13298);
                lcsqlstring += ResourceStringTable.ReadString(313858);
                lcsqlstring += ResourceStringTable.ReadString(1852088);
                lcsqlstring += ResourceStringTable.ReadString(1852173);
                lcsqlstring += ResourceStringTable.ReadString(1852280);
                lcsqlstring += ResourceStringTable.ReadString(1852407);
                lcsqlstring += ResourceStringTable.ReadString(1852532);
                // The illiquid date, the financial year and lcfirmstring10 are applied together to
                // this part, in that order.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(1852619) + tdPoaorIlliquiddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(1852726) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcsqlstring = lcsqlstring + lcfirmstring10 + ResourceStringTable.ReadString(13298);
                lcsqlstring += ResourceStringTable.ReadString(348722);
                lcsqlstring += ResourceStringTable.ReadString(1852821);
                lcsqlstring += ResourceStringTable.ReadString(1852922);
                lcsqlstring += ResourceStringTable.ReadString(1852999);
                lcsqlstring += ResourceStringTable.ReadString(1853082);
                // lcfirmstring12 is appended directly after its prefix fragment, with no
                // separator.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(1853117) + lcfirmstring12;
                lcsqlstring += ResourceStringTable.ReadString(1853190);
                lcsqlstring += ResourceStringTable.ReadString(1853279);
                lcsqlstring += ResourceStringTable.ReadString(1853304);
                lcsqlstring += ResourceStringTable.ReadString(1853371);
                lcsqlstring += ResourceStringTable.ReadString(1853430);
                lcsqlstring += ResourceStringTable.ReadString(1674995);
                // lcfirmstring7 is wrapped by its own prefix and a separator, like the BUYER and
                // CLIENT lists.
                lcsqlstring = lcsqlstring + ResourceStringTable.ReadString(1853505) + lcfirmstring7 + ResourceStringTable.ReadString(13298);
                lcsqlstring += ResourceStringTable.ReadString(348722);
                lcsqlstring += ResourceStringTable.ReadString(1853568);
                lcsqlstring += ResourceStringTable.ReadString(1853621);
                lcsqlstring += ResourceStringTable.ReadString(1853710);
                lcsqlstring += ResourceStringTable.ReadString(1853833);
                lcsqlstring += ResourceStringTable.ReadString(1853952);
                lcsqlstring += ResourceStringTable.ReadString(1854069);
                lcsqlstring += ResourceStringTable.ReadString(1854182);
                lcsqlstring += ResourceStringTable.ReadString(313858);
                // The closing fragments of the whole statement. No value from the inputs appears
                // after this point.
                lcsqlstring += ResourceStringTable.ReadString(2349141);
                lcsqlstring += ResourceStringTable.ReadString(17334);
                lcsqlstring += ResourceStringTable.ReadString(2361875);
                lcsqlstring += ResourceStringTable.ReadString(2362037);
                lcsqlstring += ResourceStringTable.ReadString(2362199);
                lcsqlstring += ResourceStringTable.ReadString(2362361);
                lcsqlstring += ResourceStringTable.ReadString(2362523);
                lcsqlstring += ResourceStringTable.ReadString(2362709);
                lcsqlstring += ResourceStringTable.ReadString(2362812);
                lcsqlstring += ResourceStringTable.ReadString(2362919);
                lcsqlstring += ResourceStringTable.ReadString(2363026);
                lcsqlstring += ResourceStringTable.ReadString(2363133);
                lcsqlstring += ResourceStringTable.ReadString(2363240);
                lcsqlstring += ResourceStringTable.ReadString(2363347);
                lcsqlstring += ResourceStringTable.ReadString(2363454);
                lcsqlstring += ResourceStringTable.ReadString(2363569);
                lcsqlstring += ResourceStringTable.ReadString(2363737);
                lcsqlstring += ResourceStringTable.ReadString(2363917);
                lcsqlstring += ResourceStringTable.ReadString(2364071);
                lcsqlstring += ResourceStringTable.ReadString(2364124);
                lcsqlstring += ResourceStringTable.ReadString(2364193);
                lcsqlstring += ResourceStringTable.ReadString(1446080);
                lcsqlstring += ResourceStringTable.ReadString(2364308);

                // The whole text runs as one statement on the same connection. A syntax or data
                // error thrown here goes to the catch block, which logs the full SQL text.
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcsqlstring, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);

                // An empty result is treated as a failure: the connection is closed, the message
                // is set and null is returned.
                if (loDatatable.Rows.Count == 0)
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    { loVelmera.gcConn.Close(); }
                    loVelmera.gcErrormessage = "No Records Found.";
                    return null;
                }
                else
                {
                    // On success, gcErrormessage carries the row count as text, so 42 rows gives
                    // "42". Callers must use the return value, not an empty message, to recognise
                    // success.
                    loVelmera.gcErrormessage = string.Empty + loDatatable.Rows.Count;
                }

                // The connection is closed on success as well, so the next call will fail its
                // first check unless the caller reopens it.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                { loVelmera.gcConn.Close(); }

            }
            catch (Exception err)
            {
                int lnLinenumber = 0;
                if (Regex.IsMatch(err.StackTrace, "line"))
                {
                    if (Regex.Match(err.StackTrace, "line").Index > 0)
                    { lnLinenumber = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(err.StackTrace.Substring(err.StackTrace.IndexOf("line", 0) + 5))); }
                }
                // The message combines the exception text, this method's name and the parsed line
                // number on a second line.
                loVelmera.gcErrormessage = "Error - " + err.Message + Environment.NewLine + "-In Procedure - " + System.Reflection.MethodBase.GetCurrentMethod().Name + " at line - " + lnLinenumber;
                // The log entry records the method name, stack trace, message, firm list, user id
                // and the SQL text built so far. That text may be only part of the statement if
                // the failure happened during assembly.
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, err.StackTrace, loVelmera.gcErrormessage, tcFirmfilter, loVelmera.gcUserid, lcsqlstring);
                // Closed here too, so every exit after the first check leaves the connection
                // closed.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                { loVelmera.gcConn.Close(); }
                return null;
            }
            // Reached only through the success path of the try block; every other exit has already
            // returned null.
            return loDatatable;
        }




    }
}
