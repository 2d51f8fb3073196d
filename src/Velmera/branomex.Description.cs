/*
 * Looks up a display description for a script code in one of two caller-supplied DataTables. It
 * returns the stored column text, an "ERROR-" message string, an empty string for codes it does
 * not handle, or null after an exception. The LDSEC, LDNEWSEC and LDCAMASN codes read the first
 * row of the first table. LDCACNY instead searches the second table for a row whose CHR_ACTNCOD
 * equals the code and reads that row's Name. A normal return clears the shared gcErrormessage
 * field, while the exception path fills it and hands it, with the stack trace, to WriteToErrorLog,
 * so callers can tell the outcomes apart by the return value alone.
 */
using System;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Velmera
{
    public partial class branomex
    {

        /// <summary>
        /// The trimmed tcScripcode picks the branch. toDbfalias is read for LDSEC, LDNEWSEC and
        /// LDCAMASN, and toChgDbfalias only for LDCACNY. The row count of toDbfalias is read before
        /// branching, so it must be non-null even for codes that never use it. A null there, or a
        /// null tcScripcode, ends in the catch block and a null return. Results are the raw column
        /// text, an "ERROR" string, "" for any other code, or null on exception.
        /// </summary>
        public string getdescription(string tcScripcode, DataTable toDbfalias, DataTable toChgDbfalias)
        {

            // Holds the value handed back on a normal return; every branch of the switch assigns
            // it.
            string lcGetdescription;
            // Refers to whichever table is being read: toDbfalias at first, then toChgDbfalias
            // once the LDCACNY branch switches over.
            DataTable loConvdt = new DataTable();
            // Index of the row to read; stays 0 everywhere except after a successful match in the
            // LDCACNY branch.
            int lnRecNo = 0;
            // Row count of the table in loConvdt, tested before any Rows[...] access because
            // indexing an empty Rows collection throws.
            long lnCount = 0;
            // Receives the rows returned by DataTable.Select in the LDCACNY branch.
            DataRow[] lorows;


            // The whole lookup sits in the try so that a missing column, a null table or any other
            // failure turns into a logged message and a null result instead of an exception
            // reaching the caller.
            try
            {
                lcGetdescription = "";
                loConvdt = new DataTable();
                lnRecNo = 0;
                lnCount = 0;

                // This is a reference assignment, so every later read goes straight to the
                // caller's table; no rows are copied.
                loConvdt = toDbfalias;
                // This count serves the three branches that read toDbfalias; the LDCACNY branch
                // recounts after changing tables, because its checks must describe the other
                // table.
                lnCount = loConvdt.Rows.Count;
                lnRecNo = 0;

                //Position to the correct record
                switch (tcScripcode.Trim())
                {

                    // For example, a row 0 whose CHR_SECRTYNME is "  Bond A " passes the blank
                    // test and "  Bond A " is returned with its padding, since only the test
                    // trims.
                    case "LDSEC":
                        if (lnCount == 0)
                        {
                            lcGetdescription = "ERROR- Record not found in Security Description File";
                        }
                        else
                        {
                            // DBNull.ToString() yields "", so a DBNull value counts as blank, just
                            // like "" or a value made only of spaces; each gives the same message
                            // as an empty table.
                            if (string.IsNullOrEmpty(loConvdt.Rows[0]["CHR_SECRTYNME"].ToString().Trim()))
                            {
                                lcGetdescription = "ERROR- Record not found in Security Description File";
                            }
                            else
                            {
                                // lnRecNo is still 0 here, so this reads the same row the blank
                                // test just checked.
                                lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["CHR_SECRTYNME"]);
                            }
                        }
                        break;

                    // Applies the LDSEC rule to the "Name" column of toDbfalias instead, and
                    // returns the same security-file message for both an empty table and a blank
                    // Name.
                    case "LDNEWSEC":
                        if (lnCount == 0)
                        {
                            lcGetdescription = "ERROR- Record not found in Security Description File";
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(loConvdt.Rows[0]["Name"].ToString().Trim()))
                            {
                                lcGetdescription = "ERROR- Record not found in Security Description File";
                            }
                            else
                            {
                                lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                            }
                        }
                        break;


                    // Unlike the security branches, a blank INSTID gets its own message, so the
                    // caller can tell an empty event table from a row that lacks an event id.
                    case "LDCAMASN":
                        if (lnCount == 0)
                        {
                            lcGetdescription = "ERROR - Record not found in Event Table File";
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(loConvdt.Rows[0]["INSTID"].ToString().Trim()))
                            {
                                lcGetdescription = "ERROR- Event Id is missing, update INSTID in Event Table";
                            }
                            else
                            {
                                // Returns INSTID from row 0 without trimming; a column missing
                                // from the table makes this read throw and the method returns
                                // null.
                                lcGetdescription = Convert.ToString(loConvdt.Rows[0]["INSTID"]);
                            }
                        }
                        break;
                    // This branch reads the second table only; toDbfalias was counted earlier but
                    // plays no part in the result here.
                    case "LDCACNY":
                        loConvdt = new DataTable();
                        loConvdt = toChgDbfalias;
                        // The count and row index are reset for the change table, because the
                        // checks below must refer to its rows and not to those of toDbfalias.
                        lnCount = loConvdt.Rows.Count;
                        lnRecNo = 0;


                        lorows = null;
                        // The filter is built from the untrimmed tcScripcode, so any padding
                        // around the code ends up inside the quoted value. For a code of "LDCACNY"
                        // the filter is CHR_ACTNCOD='LDCACNY'. If the table has no CHR_ACTNCOD
                        // column, Select throws and the catch path returns null.
                        lorows = loConvdt.Select("CHR_ACTNCOD='" + tcScripcode + "'");
                        if (lorows.Length > 0)
                        {
                            // Maps the first matched row back to its position in Rows, so that the
                            // Rows[lnRecNo] reads below target that row and not row 0. For
                            // example, with three rows coded X, LDCACNY, Y, lorows holds one row
                            // and lnRecNo becomes 1, so row 1's Name is returned.
                            lnRecNo = loConvdt.Rows.IndexOf(lorows[0]);

                            // Branches again on the trimmed code. Every arm below works on the
                            // matched row at lnRecNo and, apart from LDMETN, returns its Name or
                            // the Corporate Action File message.
                            switch (tcScripcode.Trim())
                            {
                                // A blank Name, whether "", spaces or DBNull, gives the same
                                // message as an empty table, so the caller cannot tell which of
                                // the two happened.
                                case "LDDBTN":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // Same rule as LDDBTN: trimmed Name tested, untrimmed Name
                                // returned.
                                case "LDDTEN":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // Here the blank test has no Trim, so a Name made only of spaces
                                // passes and those spaces are returned; a DBNull or "" Name still
                                // gives the error text.
                                case "LDDVCY":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(Convert.ToString(loConvdt.Rows[lnRecNo]["Name"])))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // Returns the Corporate Action File message without reading any
                                // row, whatever the table holds.
                                case "LDMETN":
                                    lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    break;
                                // Convert.ToString on the return line would turn DBNull into "",
                                // but the blank test above has already sent DBNull to the error
                                // message, so a returned value is never empty.
                                case "LDBBAT":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // Same Name rule on the matched row.
                                case "LDBHT":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // The seven labels share one body; a code added to this list gets
                                // the Name rule unchanged.
                                case "LDBHTS":
                                case "LDEBHT":
                                case "LDOFIN":
                                case "LDCVBB":
                                case "LDCVS":
                                case "LDCVHT":
                                case "LDCVSRU":
                                    // lnCount is the total row count of the change table, not the
                                    // number of Select matches.
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // The change table must have a "Name" column; if it does not, this
                                // read throws an ArgumentException and the caller gets null with
                                // gcErrormessage set.
                                case "LDCVSHR":
                                case "LDCVUSR":
                                case "LDVOLUN":
                                case "LDVCHT":
                                case "LDVCBB":
                                case "LDVFMHT":
                                    // Same test order as the other arms: the count is checked
                                    // first, so Rows[lnRecNo] is only reached when the table has
                                    // rows.
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // Worked case: a matched row whose Name is " Voluntary " passes
                                // the trimmed test and " Voluntary " is returned with its spaces.
                                case "LDVODT":
                                case "LDVSHT":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // Same Name rule; the single label here behaves like any label in
                                // the grouped arms.
                                case "LDVSRU":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // Shares the Name rule; grouping labels only avoids repeating the
                                // body and does not change the result.
                                case "LDVTERM":
                                case "LDVUSRS":
                                case "LDVWT":
                                case "LDVWNS":
                                case "LDVX":
                                case "LDNCNG":
                                case "LDTOFC":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // The message text is the same for an empty table and for a blank
                                // Name.
                                case "LDINESC":
                                case "LDCD":
                                case "LDBESC":
                                case "LDISTT":
                                case "LDCASH":
                                case "LDT":
                                case "LDST":
                                case "LDSFI":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // Same rule; the value returned is exactly what the column holds,
                                // with no trimming or formatting.
                                case "LDBST":
                                case "LDADS":
                                case "LDACK":
                                case "LDACCT":
                                case "LDACTV":
                                case "LDBB":
                                case "LDTSCT":
                                case "LDTRFL":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // Same Name rule for these six labels.
                                case "LDTMFC":
                                case "LDTMBB":
                                case "LDTMHT":
                                case "LDTM":
                                case "LDTSHA":
                                case "LDTSHA4":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // Same Name rule; a DBNull Name is treated as blank.
                                case "LDSPLF":
                                case "LDMA":
                                case "LDMA2":
                                case "LDOPRT":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // Same Name rule for these three labels.
                                case "LDPIL":
                                case "LDPILB":
                                case "LDODCT":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // Same Name rule for these three labels.
                                case "LDFSPL":
                                case "LDRITO":
                                case "LDSA":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // Same Name rule for these seven labels.
                                case "LDSE1A":
                                case "LDSEA":
                                case "LDSECR":
                                case "LDSOFF":
                                case "LDLFIN":
                                case "LDESST":
                                case "LDOOFI":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // Same Name rule for these seven labels.
                                case "LDSPRT":
                                case "LDEPRT":
                                case "LDSHFL":
                                case "LDSHCL":
                                case "LDSU":
                                case "LDEWAS":
                                case "LDSC":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // Same Name rule for these eight labels.
                                case "LDSMHT":
                                case "LDSMT":
                                case "LDSPHT":
                                case "LDSSH":
                                case "LDSST":
                                case "LDSV":
                                case "LDSWNS":
                                case "LDSWAP":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // Same Name rule for these eight labels.
                                case "LDCAP":
                                case "LDDVCA":
                                case "LDCCAA":
                                case "LDCDIV":
                                case "LDMFDD":
                                case "LDSFDD":
                                case "LDPRRT":
                                case "LDDIV":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // Same Name rule for these three labels.
                                case "LDSMAL":
                                case "LDTHY":
                                case "LDDVA":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // Same Name rule for these seven labels.
                                case "LDNOC":
                                case "LDNEXD":
                                case "LDNEXD4":
                                case "LDNXVA4":
                                case "LDNAMC":
                                case "LDNRD":
                                case "LDNRVA4":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // Same Name rule for these five labels.
                                case "LDMMA":
                                case "LDMMAT":
                                case "LDMMAC":
                                case "LDSMHA":
                                case "LDSMNC":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // Same Name rule for these four labels.
                                case "LDMERG":
                                case "LDMFFT":
                                case "LDMER":
                                case "LDMXN":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // Same Name rule for these seven labels.
                                case "LDMXAG":
                                case "LDIV":
                                case "LDIB":
                                case "LDINB":
                                case "LDINBB":
                                case "LDINC":
                                case "LDSCR":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // Same Name rule; the NCNG label has no LD prefix, unlike the
                                // other labels in this switch.
                                case "LDSCPH":
                                case "LDIN":
                                case "LDEXFLP":
                                case "NCNG":
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                                // Any trimmed code not listed above lands here and gets the same
                                // trimmed-test, untrimmed-return Name rule on the matched row.
                                default:
                                    if (lnCount == 0)
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["Name"].ToString().Trim()))
                                    {
                                        lcGetdescription = "ERROR- Record not found in Corporate Action File";
                                    }
                                    else
                                    {
                                        lcGetdescription = Convert.ToString(loConvdt.Rows[lnRecNo]["Name"]);
                                    }
                                    break;
                            } // End of Case
                        }

                        else
                        {
                            // No row matched the filter, so lnRecNo is still 0. All three outcomes
                            // give the same message, but when the table has rows, row 0's
                            // CHR_ACTNCOD is still read, so a missing column throws and the call
                            // returns null.
                            if (lnCount == 0)
                            {
                                lcGetdescription = "ERROR- Record not found in Corporate Action File";
                            }
                            else if (string.IsNullOrEmpty(loConvdt.Rows[lnRecNo]["CHR_ACTNCOD"].ToString().Trim()))
                            {
                                lcGetdescription = "ERROR- Record not found in Corporate Action File";
                            }
                            else
                            {
                                lcGetdescription = "ERROR- Record not found in Corporate Action File";
                            }
                        }

                        // Leaves the outer switch for the common tail that clears gcErrormessage
                        // and returns.
                        break;
                    // Codes outside the four handled ones return "" rather than an "ERROR" string,
                    // so an unknown code can be told apart from a failed lookup.
                    default:
                        lcGetdescription = "";
                        break;

                }
                // Cleared on every normal return so that a message left by an earlier failed call
                // does not linger into this one.
                gcErrormessage = "";
                // This value is the raw column text, an "ERROR" string or "", and is never null,
                // which keeps null reserved for the exception path.
                return lcGetdescription;
            }
            catch (Exception ex)
            {
                // Stays 0 when the stack trace carries no file and line information, for instance
                // when no debug symbols are available.
                int lnLineNumber = 0;

                if (Regex.IsMatch(ex.StackTrace, @"in [^\n]+:line (\d+)"))
                {
                    // The match must start after the beginning of the text, which holds for a
                    // normal trace since every frame begins with "   at".
                    if (Regex.Match(ex.StackTrace, @"in [^\n]+:line (\d+)").Index > 0)
                    {
                        lnLineNumber = Convert.ToInt32(Regex.Match(ex.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }

                // MethodBase.GetCurrentMethod().Name evaluates to "getdescription" here, so the
                // message names this method even though it is built inside the catch.
                gcErrormessage = "Error raised in this function: " + ex.Message + Environment.NewLine + "Method Name: " +
                                 MethodBase.GetCurrentMethod().Name + "--" +"Error Line Number: " + lnLineNumber;
                // Passes a fixed function label, the full stack trace and the composed message,
                // with three empty strings for the remaining arguments.
                WriteToErrorLog("Error Function: getdescription", ex.StackTrace, gcErrormessage, "", "", "");
                // Null is the only return that signals an exception; the detail is left in
                // gcErrormessage for the caller to read.
                return null;
            }
        }
    }
}
