/*
 * Exports a closeout run to flat text files and returns the rows and file paths. A single method
 * first checks the passed-in connection and process bitness. It then builds one long query from
 * resource-table fragments plus the caller's exchange, book type, settlement, date and filter
 * values, and fills a table from it. Next it walks the rows from last to first, converts their
 * quantities by instrument code, and writes one formatted line per row with a non-zero quantity,
 * either into one file or into a new file each time the split column's value changes. The branomex
 * object carries the shared connection, adapter and error message; each explicit failure path sets
 * its gcErrormessage and returns null.
 */
namespace tranpluspos
{
    using Brokerage;
    using Velmera;
    using System;
    using System.Data;
    using System.IO;
    using System.Text.RegularExpressions;

    public partial class tranposplus
    {
        /// <summary>
        /// Returns a DataSet whose first table holds the queried rows, with quantity columns
        /// rewritten in place, and whose second table lists each file path written; failures return
        /// null with loVelmera.gcErrormessage set. The caller must pass an already open
        /// loVelmera.gcConn, and the method closes it on every exit that finds it open. A
        /// tnSeperatefile of 1 splits output by the split column. A value of 0 writes one file; any
        /// other value changes the query tail and file name but never opens a second file.
        /// </summary>
        public DataSet focloseout(int tnAngleselection, string tcClientfilter, string tcScripfilter, DateTime tdCloseoutdate, string tcFohavingfilter, string tcExchangecode, string tcBooktypecode, int tnSettlement, string tcFilepath, branomex loVelmera, int tnSeperatefile)
        {
            // writer and lcSql are declared outside the try so that the catch block can close a
            // half-written file and log whichever query text was assigned last.
            StreamWriter writer = null;
            string lcSql = string.Empty;
            DataSet resultSet = new DataSet();
            try
            {
                string folderPath;
                // Precondition: the connection must already be open. This is the only failure that
                // appends to an existing gcErrormessage instead of overwriting it, and it leaves
                // the connection as it found it.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = loVelmera.gcErrormessage + ResourceStringTable.ReadString(329329);
                    return null;
                }
                // A 32-bit process on a 64-bit operating system is refused before any query runs;
                // unlike the check above, this path closes the connection it was given.
                if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                // primaryTable and secondaryTable are table names spliced into the query text many
                // times below, sometimes in one order and sometimes in the other, so changing
                // either resource changes every piece of the query that names it.
                string primaryTable = ResourceStringTable.ReadString(171454);
                string secondaryTable = ResourceStringTable.ReadString(171459);
                string clientFilter = string.Empty;
                // The client filter is optional: a blank or whitespace-only value leaves
                // clientFilter empty and adds nothing to the query. A null value throws at Trim,
                // lands in the catch block and yields a null result.
                if (tcClientfilter.Trim() != string.Empty)
                {
                    // Single quotes are doubled so the value stays inside a SQL string literal.
                    // Each occurrence of ReadString(809), the same string later used as the output
                    // field separator, is then replaced by ReadString(2277507), and the result is
                    // wrapped between the clause prefix and ReadString(1158).
                    clientFilter = clientFilter + ResourceStringTable.ReadString(2277458) + tcClientfilter.Replace("'", "''").Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(2277507)) + ResourceStringTable.ReadString(1158);
                }
                // ssql holds an optional branch restriction that is appended after the settlement
                // number; it stays empty unless gcBranchid starts with ReadString(326) and is not
                // exactly ReadString(329).
                string ssql = "";
                // Substring(0, 1) requires gcBranchid to hold at least one character; an empty
                // branch id throws, and the whole export ends in the catch block with a null
                // result.
                if (loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
                {
                    if (loVelmera.gcBranchid != ResourceStringTable.ReadString(329))
                    {
                        // With gnSubho equal to 1 the restriction covers the list of sub-branches
                        // in gaSubbranchho; any other value restricts the query to the single
                        // gcBranchcode.
                        if (loVelmera.gnSubho == 1)
                        {
                            ssql = ResourceStringTable.ReadString(403);
                            // Each entry is wrapped between ReadString(332806) and
                            // ReadString(386). The joiner ReadString(391) follows an entry when
                            // the next entry is non-blank. At the first blank next entry, the
                            // fragment ReadString(400) is appended and the loop stops. For {"A",
                            // "B", "", "C"} the text is prefix, A, joiner, B, then
                            // ReadString(400), and C is never read.
                            for (int index = 0; index <= (loVelmera.gaSubbranchho.Length - 1); index++)
                            {
                                ssql = ssql + ResourceStringTable.ReadString(332806) + loVelmera.gaSubbranchho[index] + ResourceStringTable.ReadString(386);
                                // This guard keeps the look-ahead at index + 1 inside the array;
                                // the last entry has no successor to inspect.
                                if ((index + 1) <= (loVelmera.gaSubbranchho.Length - 1))
                                {
                                    // The look-ahead uses Trim, so an entry made only of spaces
                                    // counts as blank and ends the list there.
                                    if (loVelmera.gaSubbranchho[index + 1].Trim() != string.Empty)
                                    {
                                        ssql = ssql + ResourceStringTable.ReadString(391);
                                    }
                                    else
                                    {
                                        ssql = ssql + ResourceStringTable.ReadString(400);
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // In the single-branch form, gcBranchcode sits between
                            // ReadString(332933) and the same closing fragment ReadString(386)
                            // used after each sub-branch entry.
                            ssql = ResourceStringTable.ReadString(332933) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                        }
                    }
                }
                // A blank tcFilepath sends output to the user's temp folder. The folder is later
                // joined to the file name by plain concatenation, so a supplied path needs its own
                // trailing directory separator for the file to land inside it; Path.GetTempPath
                // already returns one.
                if ((tcFilepath.Trim() == ""))
                {
                    folderPath = Path.GetTempPath();
                }
                else
                {
                    folderPath = tcFilepath.Trim();
                }
                // The output folder is created on demand. If creation fails, nothing has been
                // queried yet and lcSql is still empty when it is logged.
                if (!Directory.Exists(folderPath))
                {
                    try
                    {
                        Directory.CreateDirectory(folderPath);
                    }
                    catch (Exception exception)
                    {
                        // The message names the folder between two fragments. WriteToErrorLog
                        // receives the method tag ReadString(2437246), the stack trace, the
                        // message and the firm number, followed by ReadString(13298) where the
                        // catch block passes user and address, and the empty lcSql.
                        loVelmera.gcErrormessage = ResourceStringTable.ReadString(1686233) + folderPath + ResourceStringTable.ReadString(1686260);
                        loVelmera.WriteToErrorLog(ResourceStringTable.ReadString(2437246), exception.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, ResourceStringTable.ReadString(13298), lcSql);
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }
                // The scrip filter is built like clientFilter, except that separator occurrences
                // become ReadString(776411); a blank scrip filter adds no clause.
                string scripFilter = string.Empty;
                if (tcScripfilter.Trim() != string.Empty)
                {
                    scripFilter = scripFilter + ResourceStringTable.ReadString(776362) + tcScripfilter.Replace("'", "''").Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(776411)) + ResourceStringTable.ReadString(1158);
                }
                // closeoutTable receives the main query result. Its rows are later rewritten in
                // place, accepted and returned as the first table of the DataSet.
                DataTable closeoutTable = new DataTable();
                // The main query is assembled purely by concatenation onto an empty lcSql, so the
                // order of these appends is the query text itself; moving, dropping or duplicating
                // a fragment changes the SQL. Fragments such as ReadString(810483) and
                // ReadString(811155) recur as joiners between pieces that differ mainly in which
                // table name is spliced in and which suffix follows it.
                lcSql = lcSql + ResourceStringTable.ReadString(1054665);
                lcSql = lcSql + ResourceStringTable.ReadString(291039);
                lcSql = lcSql + ResourceStringTable.ReadString(757358);
                lcSql = lcSql + ResourceStringTable.ReadString(1054746);
                lcSql = lcSql + ResourceStringTable.ReadString(1054811);
                lcSql = lcSql + ResourceStringTable.ReadString(291432);
                lcSql = lcSql + ResourceStringTable.ReadString(757433);
                lcSql = lcSql + ResourceStringTable.ReadString(757510);
                lcSql = lcSql + ResourceStringTable.ReadString(288523);
                lcSql = lcSql + ResourceStringTable.ReadString(288424);
                lcSql = lcSql + ResourceStringTable.ReadString(288606);
                lcSql = lcSql + ResourceStringTable.ReadString(808784);
                lcSql = lcSql + ResourceStringTable.ReadString(1054880);
                lcSql = lcSql + ResourceStringTable.ReadString(808861);
                lcSql = lcSql + ResourceStringTable.ReadString(1055092);
                lcSql = lcSql + ResourceStringTable.ReadString(291282);
                lcSql = lcSql + ResourceStringTable.ReadString(1055246);
                lcSql = lcSql + ResourceStringTable.ReadString(1055313);
                lcSql = lcSql + ResourceStringTable.ReadString(1055388);
                lcSql = lcSql + ResourceStringTable.ReadString(2090222);
                lcSql = lcSql + ResourceStringTable.ReadString(2090428);
                lcSql = lcSql + ResourceStringTable.ReadString(809359);
                lcSql = lcSql + ResourceStringTable.ReadString(809438);
                lcSql = lcSql + ResourceStringTable.ReadString(809515);
                lcSql = lcSql + ResourceStringTable.ReadString(809628);
                lcSql = lcSql + ResourceStringTable.ReadString(809725);
                lcSql = lcSql + ResourceStringTable.ReadString(809818);
                lcSql = lcSql + ResourceStringTable.ReadString(809919);
                lcSql = lcSql + ResourceStringTable.ReadString(810028);
                lcSql = lcSql + ResourceStringTable.ReadString(810137);
                lcSql = lcSql + ResourceStringTable.ReadString(809110);
                lcSql = lcSql + ResourceStringTable.ReadString(809278);
                lcSql = lcSql + ResourceStringTable.ReadString(2437267);
                lcSql = lcSql + ResourceStringTable.ReadString(2437298);
                lcSql = lcSql + ResourceStringTable.ReadString(2437458);
                lcSql = lcSql + ResourceStringTable.ReadString(2026339);
                lcSql = lcSql + ResourceStringTable.ReadString(473706);
                lcSql = lcSql + ResourceStringTable.ReadString(2437499);
                lcSql = lcSql + ResourceStringTable.ReadString(2437578);
                lcSql = lcSql + ResourceStringTable.ReadString(2437740);
                lcSql = lcSql + ResourceStringTable.ReadString(2437898);
                lcSql = lcSql + ResourceStringTable.ReadString(2438030);
                lcSql = lcSql + ResourceStringTable.ReadString(810254);
                // Each table name is wrapped between a leading fragment and one of three suffixes:
                // ReadString(810410), ReadString(810554) or ReadString(810920). The same leading
                // fragment is paired with different suffixes in different blocks, so a table name
                // and its suffix have to be edited together.
                lcSql = lcSql + ResourceStringTable.ReadString(810287) + primaryTable + ResourceStringTable.ReadString(810410);
                lcSql = lcSql + ResourceStringTable.ReadString(810483);
                lcSql = lcSql + ResourceStringTable.ReadString(810287) + secondaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(810483);
                lcSql = lcSql + ResourceStringTable.ReadString(810627);
                lcSql = lcSql + ResourceStringTable.ReadString(810483);
                lcSql = lcSql + ResourceStringTable.ReadString(810797) + secondaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(810483);
                lcSql = lcSql + ResourceStringTable.ReadString(810797) + primaryTable + ResourceStringTable.ReadString(810920);
                lcSql = lcSql + ResourceStringTable.ReadString(810483);
                lcSql = lcSql + ResourceStringTable.ReadString(424591);
                lcSql = lcSql + ResourceStringTable.ReadString(473706);
                lcSql = lcSql + ResourceStringTable.ReadString(789480);
                lcSql = lcSql + ResourceStringTable.ReadString(810993);
                lcSql = lcSql + ResourceStringTable.ReadString(811030) + primaryTable + ResourceStringTable.ReadString(810410);
                lcSql = lcSql + ResourceStringTable.ReadString(811155);
                lcSql = lcSql + ResourceStringTable.ReadString(811030) + secondaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(811155);
                lcSql = lcSql + ResourceStringTable.ReadString(811228);
                lcSql = lcSql + ResourceStringTable.ReadString(811155);
                lcSql = lcSql + ResourceStringTable.ReadString(811400) + secondaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(811155);
                lcSql = lcSql + ResourceStringTable.ReadString(811400) + primaryTable + ResourceStringTable.ReadString(810920);
                lcSql = lcSql + ResourceStringTable.ReadString(811155);
                lcSql = lcSql + ResourceStringTable.ReadString(341206);
                lcSql = lcSql + ResourceStringTable.ReadString(341245);
                lcSql = lcSql + ResourceStringTable.ReadString(811525);
                lcSql = lcSql + ResourceStringTable.ReadString(811564);
                lcSql = lcSql + ResourceStringTable.ReadString(811599);
                lcSql = lcSql + ResourceStringTable.ReadString(345021);
                lcSql = lcSql + ResourceStringTable.ReadString(811702) + primaryTable + ResourceStringTable.ReadString(810410);
                lcSql = lcSql + ResourceStringTable.ReadString(403298);
                lcSql = lcSql + ResourceStringTable.ReadString(811844);
                lcSql = lcSql + ResourceStringTable.ReadString(811967);
                lcSql = lcSql + ResourceStringTable.ReadString(404196);
                lcSql = lcSql + ResourceStringTable.ReadString(812113);
                lcSql = lcSql + ResourceStringTable.ReadString(404455);
                lcSql = lcSql + ResourceStringTable.ReadString(811702) + secondaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(403298);
                lcSql = lcSql + ResourceStringTable.ReadString(811844);
                lcSql = lcSql + ResourceStringTable.ReadString(811967);
                lcSql = lcSql + ResourceStringTable.ReadString(404196);
                lcSql = lcSql + ResourceStringTable.ReadString(812113);
                lcSql = lcSql + ResourceStringTable.ReadString(404455);
                lcSql = lcSql + ResourceStringTable.ReadString(812267);
                lcSql = lcSql + ResourceStringTable.ReadString(403298);
                lcSql = lcSql + ResourceStringTable.ReadString(811844);
                lcSql = lcSql + ResourceStringTable.ReadString(812509);
                lcSql = lcSql + ResourceStringTable.ReadString(404196);
                lcSql = lcSql + ResourceStringTable.ReadString(812610);
                lcSql = lcSql + ResourceStringTable.ReadString(404455);
                lcSql = lcSql + ResourceStringTable.ReadString(812719);
                lcSql = lcSql + ResourceStringTable.ReadString(403298);
                lcSql = lcSql + ResourceStringTable.ReadString(811844);
                lcSql = lcSql + ResourceStringTable.ReadString(812509);
                lcSql = lcSql + ResourceStringTable.ReadString(404196);
                lcSql = lcSql + ResourceStringTable.ReadString(812610);
                lcSql = lcSql + ResourceStringTable.ReadString(404455);
                lcSql = lcSql + ResourceStringTable.ReadString(812877) + secondaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(403298);
                lcSql = lcSql + ResourceStringTable.ReadString(811844);
                lcSql = lcSql + ResourceStringTable.ReadString(813019);
                lcSql = lcSql + ResourceStringTable.ReadString(404196);
                lcSql = lcSql + ResourceStringTable.ReadString(813165);
                lcSql = lcSql + ResourceStringTable.ReadString(404455);
                lcSql = lcSql + ResourceStringTable.ReadString(812877) + primaryTable + ResourceStringTable.ReadString(810920);
                lcSql = lcSql + ResourceStringTable.ReadString(403298);
                lcSql = lcSql + ResourceStringTable.ReadString(811844);
                lcSql = lcSql + ResourceStringTable.ReadString(813019);
                lcSql = lcSql + ResourceStringTable.ReadString(404196);
                lcSql = lcSql + ResourceStringTable.ReadString(813165);
                lcSql = lcSql + ResourceStringTable.ReadString(404455);
                // The trio ReadString(73348), ReadString(73403), ReadString(404518) closes this
                // block and recurs at the end of several later blocks built the same way.
                lcSql = lcSql + ResourceStringTable.ReadString(73348);
                lcSql = lcSql + ResourceStringTable.ReadString(73403);
                lcSql = lcSql + ResourceStringTable.ReadString(404518);
                lcSql = lcSql + ResourceStringTable.ReadString(341206);
                lcSql = lcSql + ResourceStringTable.ReadString(345021);
                lcSql = lcSql + ResourceStringTable.ReadString(811702) + primaryTable + ResourceStringTable.ReadString(810410);
                lcSql = lcSql + ResourceStringTable.ReadString(813319);
                lcSql = lcSql + ResourceStringTable.ReadString(811702) + secondaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(813319);
                lcSql = lcSql + ResourceStringTable.ReadString(812267);
                lcSql = lcSql + ResourceStringTable.ReadString(813453);
                lcSql = lcSql + ResourceStringTable.ReadString(812719);
                lcSql = lcSql + ResourceStringTable.ReadString(813453);
                lcSql = lcSql + ResourceStringTable.ReadString(812877) + secondaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(813542);
                lcSql = lcSql + ResourceStringTable.ReadString(812877) + primaryTable + ResourceStringTable.ReadString(810920);
                lcSql = lcSql + ResourceStringTable.ReadString(813542);
                lcSql = lcSql + ResourceStringTable.ReadString(73348);
                lcSql = lcSql + ResourceStringTable.ReadString(73403);
                lcSql = lcSql + ResourceStringTable.ReadString(404518);
                // A second group starts here that reuses the earlier fragments with primaryTable
                // and secondaryTable in swapped positions. For instance, ReadString(810797) now
                // precedes secondaryTable followed by ReadString(810410) instead of
                // ReadString(810554).
                lcSql = lcSql + ResourceStringTable.ReadString(813676);
                lcSql = lcSql + ResourceStringTable.ReadString(813707);
                lcSql = lcSql + ResourceStringTable.ReadString(810254);
                lcSql = lcSql + ResourceStringTable.ReadString(810797) + secondaryTable + ResourceStringTable.ReadString(810410);
                lcSql = lcSql + ResourceStringTable.ReadString(810483);
                lcSql = lcSql + ResourceStringTable.ReadString(810797) + primaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(810483);
                lcSql = lcSql + ResourceStringTable.ReadString(814248);
                lcSql = lcSql + ResourceStringTable.ReadString(810483);
                lcSql = lcSql + ResourceStringTable.ReadString(810287) + primaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(810483);
                lcSql = lcSql + ResourceStringTable.ReadString(810287) + secondaryTable + ResourceStringTable.ReadString(810920);
                lcSql = lcSql + ResourceStringTable.ReadString(810483);
                lcSql = lcSql + ResourceStringTable.ReadString(424591);
                lcSql = lcSql + ResourceStringTable.ReadString(473706);
                lcSql = lcSql + ResourceStringTable.ReadString(790342);
                lcSql = lcSql + ResourceStringTable.ReadString(810993);
                lcSql = lcSql + ResourceStringTable.ReadString(814418) + secondaryTable + ResourceStringTable.ReadString(810410);
                lcSql = lcSql + ResourceStringTable.ReadString(814545);
                lcSql = lcSql + ResourceStringTable.ReadString(814418) + primaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(814545);
                lcSql = lcSql + ResourceStringTable.ReadString(814620);
                lcSql = lcSql + ResourceStringTable.ReadString(814545);
                lcSql = lcSql + ResourceStringTable.ReadString(814794) + primaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(814545);
                lcSql = lcSql + ResourceStringTable.ReadString(814794) + secondaryTable + ResourceStringTable.ReadString(810920);
                lcSql = lcSql + ResourceStringTable.ReadString(814545);
                lcSql = lcSql + ResourceStringTable.ReadString(347708);
                lcSql = lcSql + ResourceStringTable.ReadString(74538);
                lcSql = lcSql + ResourceStringTable.ReadString(811525);
                lcSql = lcSql + ResourceStringTable.ReadString(8457);
                lcSql = lcSql + ResourceStringTable.ReadString(814921);
                lcSql = lcSql + ResourceStringTable.ReadString(345021);
                lcSql = lcSql + ResourceStringTable.ReadString(812877) + secondaryTable + ResourceStringTable.ReadString(810410);
                lcSql = lcSql + ResourceStringTable.ReadString(403298);
                lcSql = lcSql + ResourceStringTable.ReadString(811844);
                lcSql = lcSql + ResourceStringTable.ReadString(813019);
                lcSql = lcSql + ResourceStringTable.ReadString(404196);
                lcSql = lcSql + ResourceStringTable.ReadString(813165);
                lcSql = lcSql + ResourceStringTable.ReadString(404455);
                lcSql = lcSql + ResourceStringTable.ReadString(812877) + primaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(403298);
                lcSql = lcSql + ResourceStringTable.ReadString(811844);
                lcSql = lcSql + ResourceStringTable.ReadString(811967);
                lcSql = lcSql + ResourceStringTable.ReadString(404196);
                lcSql = lcSql + ResourceStringTable.ReadString(812113);
                lcSql = lcSql + ResourceStringTable.ReadString(404455);
                lcSql = lcSql + ResourceStringTable.ReadString(815022);
                lcSql = lcSql + ResourceStringTable.ReadString(403298);
                lcSql = lcSql + ResourceStringTable.ReadString(811844);
                lcSql = lcSql + ResourceStringTable.ReadString(812509);
                lcSql = lcSql + ResourceStringTable.ReadString(404196);
                lcSql = lcSql + ResourceStringTable.ReadString(812610);
                lcSql = lcSql + ResourceStringTable.ReadString(404455);
                lcSql = lcSql + ResourceStringTable.ReadString(815264);
                lcSql = lcSql + ResourceStringTable.ReadString(403298);
                lcSql = lcSql + ResourceStringTable.ReadString(811844);
                lcSql = lcSql + ResourceStringTable.ReadString(812509);
                lcSql = lcSql + ResourceStringTable.ReadString(404196);
                lcSql = lcSql + ResourceStringTable.ReadString(812610);
                lcSql = lcSql + ResourceStringTable.ReadString(404455);
                lcSql = lcSql + ResourceStringTable.ReadString(811702) + primaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(403298);
                lcSql = lcSql + ResourceStringTable.ReadString(811844);
                lcSql = lcSql + ResourceStringTable.ReadString(813019);
                lcSql = lcSql + ResourceStringTable.ReadString(404196);
                lcSql = lcSql + ResourceStringTable.ReadString(813165);
                lcSql = lcSql + ResourceStringTable.ReadString(404455);
                lcSql = lcSql + ResourceStringTable.ReadString(811702) + secondaryTable + ResourceStringTable.ReadString(810920);
                lcSql = lcSql + ResourceStringTable.ReadString(403298);
                lcSql = lcSql + ResourceStringTable.ReadString(811844);
                lcSql = lcSql + ResourceStringTable.ReadString(811967);
                lcSql = lcSql + ResourceStringTable.ReadString(404196);
                lcSql = lcSql + ResourceStringTable.ReadString(812113);
                lcSql = lcSql + ResourceStringTable.ReadString(404455);
                lcSql = lcSql + ResourceStringTable.ReadString(73348);
                lcSql = lcSql + ResourceStringTable.ReadString(73403);
                lcSql = lcSql + ResourceStringTable.ReadString(404518);
                lcSql = lcSql + ResourceStringTable.ReadString(341206);
                lcSql = lcSql + ResourceStringTable.ReadString(345021);
                lcSql = lcSql + ResourceStringTable.ReadString(812877) + secondaryTable + ResourceStringTable.ReadString(810410);
                lcSql = lcSql + ResourceStringTable.ReadString(813542);
                lcSql = lcSql + ResourceStringTable.ReadString(812877) + primaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(813542);
                lcSql = lcSql + ResourceStringTable.ReadString(815022);
                lcSql = lcSql + ResourceStringTable.ReadString(813453);
                lcSql = lcSql + ResourceStringTable.ReadString(815264);
                lcSql = lcSql + ResourceStringTable.ReadString(813453);
                lcSql = lcSql + ResourceStringTable.ReadString(811702) + primaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(813319);
                lcSql = lcSql + ResourceStringTable.ReadString(811702) + secondaryTable + ResourceStringTable.ReadString(810920);
                lcSql = lcSql + ResourceStringTable.ReadString(813319);
                lcSql = lcSql + ResourceStringTable.ReadString(73348);
                lcSql = lcSql + ResourceStringTable.ReadString(73403);
                lcSql = lcSql + ResourceStringTable.ReadString(404518);
                lcSql = lcSql + ResourceStringTable.ReadString(813676);
                lcSql = lcSql + ResourceStringTable.ReadString(815422);
                lcSql = lcSql + ResourceStringTable.ReadString(815713);
                lcSql = lcSql + ResourceStringTable.ReadString(811030) + primaryTable + ResourceStringTable.ReadString(810410);
                lcSql = lcSql + ResourceStringTable.ReadString(811155);
                lcSql = lcSql + ResourceStringTable.ReadString(811030) + secondaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(811155);
                lcSql = lcSql + ResourceStringTable.ReadString(811228);
                lcSql = lcSql + ResourceStringTable.ReadString(811155);
                lcSql = lcSql + ResourceStringTable.ReadString(811400) + secondaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(811155);
                lcSql = lcSql + ResourceStringTable.ReadString(811400) + primaryTable + ResourceStringTable.ReadString(810920);
                lcSql = lcSql + ResourceStringTable.ReadString(811155);
                lcSql = lcSql + ResourceStringTable.ReadString(341206);
                lcSql = lcSql + ResourceStringTable.ReadString(341245);
                lcSql = lcSql + ResourceStringTable.ReadString(815748);
                lcSql = lcSql + ResourceStringTable.ReadString(815795) + secondaryTable + ResourceStringTable.ReadString(810410);
                lcSql = lcSql + ResourceStringTable.ReadString(815933);
                lcSql = lcSql + ResourceStringTable.ReadString(815795) + primaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(815933);
                lcSql = lcSql + ResourceStringTable.ReadString(816018);
                lcSql = lcSql + ResourceStringTable.ReadString(815933);
                lcSql = lcSql + ResourceStringTable.ReadString(816202) + primaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(815933);
                lcSql = lcSql + ResourceStringTable.ReadString(816202) + secondaryTable + ResourceStringTable.ReadString(810920);
                lcSql = lcSql + ResourceStringTable.ReadString(815933);
                lcSql = lcSql + ResourceStringTable.ReadString(69306);
                lcSql = lcSql + ResourceStringTable.ReadString(69357);
                lcSql = lcSql + ResourceStringTable.ReadString(816340);
                lcSql = lcSql + ResourceStringTable.ReadString(810993);
                lcSql = lcSql + ResourceStringTable.ReadString(814794) + primaryTable + ResourceStringTable.ReadString(810410);
                lcSql = lcSql + ResourceStringTable.ReadString(814545);
                lcSql = lcSql + ResourceStringTable.ReadString(814794) + secondaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(814545);
                lcSql = lcSql + ResourceStringTable.ReadString(816411);
                lcSql = lcSql + ResourceStringTable.ReadString(814545);
                lcSql = lcSql + ResourceStringTable.ReadString(814418) + secondaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(814545);
                lcSql = lcSql + ResourceStringTable.ReadString(814418) + primaryTable + ResourceStringTable.ReadString(810920);
                lcSql = lcSql + ResourceStringTable.ReadString(814545);
                lcSql = lcSql + ResourceStringTable.ReadString(347708);
                lcSql = lcSql + ResourceStringTable.ReadString(74538);
                lcSql = lcSql + ResourceStringTable.ReadString(811525);
                lcSql = lcSql + ResourceStringTable.ReadString(811564);
                lcSql = lcSql + ResourceStringTable.ReadString(811599);
                lcSql = lcSql + ResourceStringTable.ReadString(390978);
                lcSql = lcSql + ResourceStringTable.ReadString(816585) + primaryTable + ResourceStringTable.ReadString(810410);
                lcSql = lcSql + ResourceStringTable.ReadString(415726);
                lcSql = lcSql + ResourceStringTable.ReadString(816729);
                lcSql = lcSql + ResourceStringTable.ReadString(816854);
                lcSql = lcSql + ResourceStringTable.ReadString(472337);
                lcSql = lcSql + ResourceStringTable.ReadString(817002);
                lcSql = lcSql + ResourceStringTable.ReadString(417071);
                lcSql = lcSql + ResourceStringTable.ReadString(816585) + secondaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(415726);
                lcSql = lcSql + ResourceStringTable.ReadString(816729);
                lcSql = lcSql + ResourceStringTable.ReadString(816854);
                lcSql = lcSql + ResourceStringTable.ReadString(472337);
                lcSql = lcSql + ResourceStringTable.ReadString(817002);
                lcSql = lcSql + ResourceStringTable.ReadString(417071);
                lcSql = lcSql + ResourceStringTable.ReadString(817158);
                lcSql = lcSql + ResourceStringTable.ReadString(415726);
                lcSql = lcSql + ResourceStringTable.ReadString(816729);
                lcSql = lcSql + ResourceStringTable.ReadString(817348);
                lcSql = lcSql + ResourceStringTable.ReadString(472337);
                lcSql = lcSql + ResourceStringTable.ReadString(817451);
                lcSql = lcSql + ResourceStringTable.ReadString(417071);
                lcSql = lcSql + ResourceStringTable.ReadString(817562) + secondaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(415726);
                lcSql = lcSql + ResourceStringTable.ReadString(816729);
                lcSql = lcSql + ResourceStringTable.ReadString(817706);
                lcSql = lcSql + ResourceStringTable.ReadString(472337);
                lcSql = lcSql + ResourceStringTable.ReadString(817854);
                lcSql = lcSql + ResourceStringTable.ReadString(417071);
                lcSql = lcSql + ResourceStringTable.ReadString(817562) + primaryTable + ResourceStringTable.ReadString(810920);
                lcSql = lcSql + ResourceStringTable.ReadString(415726);
                lcSql = lcSql + ResourceStringTable.ReadString(816729);
                lcSql = lcSql + ResourceStringTable.ReadString(817706);
                lcSql = lcSql + ResourceStringTable.ReadString(472337);
                lcSql = lcSql + ResourceStringTable.ReadString(817854);
                lcSql = lcSql + ResourceStringTable.ReadString(417071);
                lcSql = lcSql + ResourceStringTable.ReadString(398367);
                lcSql = lcSql + ResourceStringTable.ReadString(398424);
                lcSql = lcSql + ResourceStringTable.ReadString(392179);
                lcSql = lcSql + ResourceStringTable.ReadString(72388);
                lcSql = lcSql + ResourceStringTable.ReadString(390978);
                lcSql = lcSql + ResourceStringTable.ReadString(816585) + primaryTable + ResourceStringTable.ReadString(810410);
                lcSql = lcSql + ResourceStringTable.ReadString(818010);
                lcSql = lcSql + ResourceStringTable.ReadString(816585) + secondaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(818010);
                lcSql = lcSql + ResourceStringTable.ReadString(818146);
                lcSql = lcSql + ResourceStringTable.ReadString(818390);
                lcSql = lcSql + ResourceStringTable.ReadString(818481);
                lcSql = lcSql + ResourceStringTable.ReadString(818390);
                lcSql = lcSql + ResourceStringTable.ReadString(817562) + secondaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(818641);
                lcSql = lcSql + ResourceStringTable.ReadString(817562) + primaryTable + ResourceStringTable.ReadString(810920);
                lcSql = lcSql + ResourceStringTable.ReadString(818641);
                lcSql = lcSql + ResourceStringTable.ReadString(398367);
                lcSql = lcSql + ResourceStringTable.ReadString(398424);
                lcSql = lcSql + ResourceStringTable.ReadString(392179);
                lcSql = lcSql + ResourceStringTable.ReadString(818777);
                lcSql = lcSql + ResourceStringTable.ReadString(818969) + secondaryTable + ResourceStringTable.ReadString(810410);
                lcSql = lcSql + ResourceStringTable.ReadString(819099);
                lcSql = lcSql + ResourceStringTable.ReadString(818969) + primaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(819099);
                lcSql = lcSql + ResourceStringTable.ReadString(819176);
                lcSql = lcSql + ResourceStringTable.ReadString(819099);
                lcSql = lcSql + ResourceStringTable.ReadString(819352) + primaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(819099);
                lcSql = lcSql + ResourceStringTable.ReadString(819352) + secondaryTable + ResourceStringTable.ReadString(810920);
                lcSql = lcSql + ResourceStringTable.ReadString(819099);
                lcSql = lcSql + ResourceStringTable.ReadString(72388);
                lcSql = lcSql + ResourceStringTable.ReadString(72431);
                lcSql = lcSql + ResourceStringTable.ReadString(819482);
                lcSql = lcSql + ResourceStringTable.ReadString(811564);
                lcSql = lcSql + ResourceStringTable.ReadString(811599);
                lcSql = lcSql + ResourceStringTable.ReadString(390978);
                lcSql = lcSql + ResourceStringTable.ReadString(817562) + secondaryTable + ResourceStringTable.ReadString(810410);
                lcSql = lcSql + ResourceStringTable.ReadString(415726);
                lcSql = lcSql + ResourceStringTable.ReadString(816729);
                lcSql = lcSql + ResourceStringTable.ReadString(817706);
                lcSql = lcSql + ResourceStringTable.ReadString(472337);
                lcSql = lcSql + ResourceStringTable.ReadString(817854);
                lcSql = lcSql + ResourceStringTable.ReadString(417071);
                lcSql = lcSql + ResourceStringTable.ReadString(817562) + primaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(415726);
                lcSql = lcSql + ResourceStringTable.ReadString(816729);
                lcSql = lcSql + ResourceStringTable.ReadString(816854);
                lcSql = lcSql + ResourceStringTable.ReadString(472337);
                lcSql = lcSql + ResourceStringTable.ReadString(817002);
                lcSql = lcSql + ResourceStringTable.ReadString(417071);
                lcSql = lcSql + ResourceStringTable.ReadString(819523);
                lcSql = lcSql + ResourceStringTable.ReadString(415726);
                lcSql = lcSql + ResourceStringTable.ReadString(816729);
                lcSql = lcSql + ResourceStringTable.ReadString(817348);
                lcSql = lcSql + ResourceStringTable.ReadString(472337);
                lcSql = lcSql + ResourceStringTable.ReadString(817451);
                lcSql = lcSql + ResourceStringTable.ReadString(417071);
                lcSql = lcSql + ResourceStringTable.ReadString(816585) + primaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(415726);
                lcSql = lcSql + ResourceStringTable.ReadString(816729);
                lcSql = lcSql + ResourceStringTable.ReadString(817706);
                lcSql = lcSql + ResourceStringTable.ReadString(472337);
                lcSql = lcSql + ResourceStringTable.ReadString(817854);
                lcSql = lcSql + ResourceStringTable.ReadString(417071);
                lcSql = lcSql + ResourceStringTable.ReadString(816585) + secondaryTable + ResourceStringTable.ReadString(810920);
                lcSql = lcSql + ResourceStringTable.ReadString(415726);
                lcSql = lcSql + ResourceStringTable.ReadString(816729);
                lcSql = lcSql + ResourceStringTable.ReadString(816854);
                lcSql = lcSql + ResourceStringTable.ReadString(472337);
                lcSql = lcSql + ResourceStringTable.ReadString(817002);
                lcSql = lcSql + ResourceStringTable.ReadString(417071);
                lcSql = lcSql + ResourceStringTable.ReadString(398367);
                lcSql = lcSql + ResourceStringTable.ReadString(398424);
                lcSql = lcSql + ResourceStringTable.ReadString(392179);
                lcSql = lcSql + ResourceStringTable.ReadString(347708);
                lcSql = lcSql + ResourceStringTable.ReadString(390978);
                lcSql = lcSql + ResourceStringTable.ReadString(817562) + secondaryTable + ResourceStringTable.ReadString(810410);
                lcSql = lcSql + ResourceStringTable.ReadString(818641);
                lcSql = lcSql + ResourceStringTable.ReadString(817562) + primaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(818641);
                lcSql = lcSql + ResourceStringTable.ReadString(819713);
                lcSql = lcSql + ResourceStringTable.ReadString(818390);
                lcSql = lcSql + ResourceStringTable.ReadString(819957);
                lcSql = lcSql + ResourceStringTable.ReadString(818390);
                lcSql = lcSql + ResourceStringTable.ReadString(816585) + primaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(818010);
                lcSql = lcSql + ResourceStringTable.ReadString(816585) + secondaryTable + ResourceStringTable.ReadString(810920);
                lcSql = lcSql + ResourceStringTable.ReadString(818010);
                lcSql = lcSql + ResourceStringTable.ReadString(398367);
                lcSql = lcSql + ResourceStringTable.ReadString(398424);
                lcSql = lcSql + ResourceStringTable.ReadString(392179);
                lcSql = lcSql + ResourceStringTable.ReadString(820117);
                lcSql = lcSql + ResourceStringTable.ReadString(820293);
                lcSql = lcSql + ResourceStringTable.ReadString(2438188);
                lcSql = lcSql + ResourceStringTable.ReadString(2438305);
                lcSql = lcSql + ResourceStringTable.ReadString(2438467);
                lcSql = lcSql + ResourceStringTable.ReadString(2090984);
                lcSql = lcSql + ResourceStringTable.ReadString(2289511);
                lcSql = lcSql + ResourceStringTable.ReadString(426978);
                lcSql = lcSql + ResourceStringTable.ReadString(2438599);
                lcSql = lcSql + ResourceStringTable.ReadString(2438672);
                lcSql = lcSql + ResourceStringTable.ReadString(2438793);
                lcSql = lcSql + ResourceStringTable.ReadString(2438925);
                lcSql = lcSql + ResourceStringTable.ReadString(2438994);
                lcSql = lcSql + ResourceStringTable.ReadString(2439111);
                lcSql = lcSql + ResourceStringTable.ReadString(2439220);
                lcSql = lcSql + ResourceStringTable.ReadString(2439331);
                lcSql = lcSql + ResourceStringTable.ReadString(2439430);
                lcSql = lcSql + ResourceStringTable.ReadString(2439541);
                lcSql = lcSql + ResourceStringTable.ReadString(2439650);
                lcSql = lcSql + ResourceStringTable.ReadString(2439786);
                lcSql = lcSql + ResourceStringTable.ReadString(2439843);
                lcSql = lcSql + ResourceStringTable.ReadString(2439948);
                lcSql = lcSql + ResourceStringTable.ReadString(2440045);
                lcSql = lcSql + ResourceStringTable.ReadString(2440138);
                lcSql = lcSql + ResourceStringTable.ReadString(2440227);
                lcSql = lcSql + ResourceStringTable.ReadString(2440324);
                lcSql = lcSql + ResourceStringTable.ReadString(2440387);
                lcSql = lcSql + ResourceStringTable.ReadString(2440492);
                lcSql = lcSql + ResourceStringTable.ReadString(2440581);
                lcSql = lcSql + ResourceStringTable.ReadString(2440690);
                lcSql = lcSql + ResourceStringTable.ReadString(2440795);
                lcSql = lcSql + ResourceStringTable.ReadString(2440866);
                lcSql = lcSql + ResourceStringTable.ReadString(2440931);
                lcSql = lcSql + ResourceStringTable.ReadString(2441042);
                lcSql = lcSql + ResourceStringTable.ReadString(2441145);
                lcSql = lcSql + ResourceStringTable.ReadString(2441246);
                lcSql = lcSql + ResourceStringTable.ReadString(2441349);
                lcSql = lcSql + ResourceStringTable.ReadString(2441438);
                lcSql = lcSql + ResourceStringTable.ReadString(2441576);
                // gcFinancialyear from the shared object is inserted between ReadString(2441714)
                // and ReadString(386), the same closing fragment used after the branch codes.
                lcSql = lcSql + ResourceStringTable.ReadString(2441714) + loVelmera.gcFinancialyear + ResourceStringTable.ReadString(386);
                lcSql = lcSql + ResourceStringTable.ReadString(2089040);
                lcSql = lcSql + ResourceStringTable.ReadString(2441807);
                lcSql = lcSql + ResourceStringTable.ReadString(2441912);
                lcSql = lcSql + ResourceStringTable.ReadString(2442009);
                lcSql = lcSql + ResourceStringTable.ReadString(2442058);
                lcSql = lcSql + ResourceStringTable.ReadString(2442165);
                lcSql = lcSql + ResourceStringTable.ReadString(2442264);
                lcSql = lcSql + ResourceStringTable.ReadString(2442315);
                lcSql = lcSql + ResourceStringTable.ReadString(2442424);
                lcSql = lcSql + ResourceStringTable.ReadString(2442517);
                lcSql = lcSql + ResourceStringTable.ReadString(2442566);
                lcSql = lcSql + ResourceStringTable.ReadString(2442673);
                lcSql = lcSql + ResourceStringTable.ReadString(2442764);
                lcSql = lcSql + ResourceStringTable.ReadString(2442861);
                lcSql = lcSql + ResourceStringTable.ReadString(2442912);
                lcSql = lcSql + ResourceStringTable.ReadString(2443021);
                // gcFirmnumber is spliced in between ReadString(1238978) and ReadString(287657),
                // so the query sees only rows tied to the firm of the shared object.
                lcSql = lcSql + ResourceStringTable.ReadString(1238978) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
                lcSql = lcSql + ResourceStringTable.ReadString(2443122);
                lcSql = lcSql + ResourceStringTable.ReadString(2443197);
                lcSql = lcSql + ResourceStringTable.ReadString(2443262);
                // The exchange and book type codes have their single quotes doubled but are not
                // trimmed. Surrounding spaces therefore reach the query, while the file names
                // below use the trimmed forms.
                lcSql = lcSql + ResourceStringTable.ReadString(2443347) + tcExchangecode.Replace("'", "''") + ResourceStringTable.ReadString(386);
                lcSql = lcSql + ResourceStringTable.ReadString(2443406) + tcBooktypecode.Replace("'", "''") + ResourceStringTable.ReadString(386);
                // The settlement number is written with int.ToString. ReadString(13298) then
                // separates it from ssql, which stays empty unless the branch checks above
                // produced a restriction.
                lcSql = lcSql + ResourceStringTable.ReadString(2443461) + tnSettlement.ToString() + ResourceStringTable.ReadString(13298) + ssql;
                // The close-out date clause is added when at least one of the two filters is null
                // or empty, and omitted when both are given. For example, client "C1" with scrip
                // "" adds the clause, while client "C1" with scrip "X" does not. A filter of only
                // spaces adds no filter clause above yet counts as given here.
                if ((string.IsNullOrEmpty(tcClientfilter) || string.IsNullOrEmpty(tcScripfilter)))
                {
                    // The date is formatted with the ReadString(6135) pattern under the invariant
                    // culture, so the text does not vary with regional settings; one output layout
                    // below uses the same pattern for its dates.
                    lcSql = lcSql + ResourceStringTable.ReadString(2443514) + tdCloseoutdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                }
                // Both filter clauses are appended unconditionally; an absent filter contributes
                // an empty string, leaving just the ReadString(13298) joiners in place.
                lcSql = lcSql + ResourceStringTable.ReadString(13298) + clientFilter + ResourceStringTable.ReadString(13298) + scripFilter;
                lcSql = lcSql + ResourceStringTable.ReadString(343987);
                lcSql = lcSql + ResourceStringTable.ReadString(2290771);
                lcSql = lcSql + ResourceStringTable.ReadString(2443585);
                lcSql = lcSql + ResourceStringTable.ReadString(2290822);
                lcSql = lcSql + ResourceStringTable.ReadString(2290873);
                lcSql = lcSql + ResourceStringTable.ReadString(2290918);
                lcSql = lcSql + ResourceStringTable.ReadString(2290965);
                lcSql = lcSql + ResourceStringTable.ReadString(2291010);
                lcSql = lcSql + ResourceStringTable.ReadString(2384718);
                lcSql = lcSql + ResourceStringTable.ReadString(2291112);
                lcSql = lcSql + ResourceStringTable.ReadString(2291165);
                lcSql = lcSql + ResourceStringTable.ReadString(2291220);
                lcSql = lcSql + ResourceStringTable.ReadString(2291283);
                lcSql = lcSql + ResourceStringTable.ReadString(2291350);
                lcSql = lcSql + ResourceStringTable.ReadString(2291401);
                lcSql = lcSql + ResourceStringTable.ReadString(544237);
                lcSql = lcSql + ResourceStringTable.ReadString(558153);
                lcSql = lcSql + ResourceStringTable.ReadString(544335);
                lcSql = lcSql + ResourceStringTable.ReadString(2291456);
                lcSql = lcSql + ResourceStringTable.ReadString(2291507);
                lcSql = lcSql + ResourceStringTable.ReadString(2291564);
                lcSql = lcSql + ResourceStringTable.ReadString(2443646);
                lcSql = lcSql + ResourceStringTable.ReadString(2443709);
                lcSql = lcSql + ResourceStringTable.ReadString(2291619);
                lcSql = lcSql + ResourceStringTable.ReadString(2291672);
                lcSql = lcSql + ResourceStringTable.ReadString(2291725);
                lcSql = lcSql + ResourceStringTable.ReadString(2291796);
                lcSql = lcSql + ResourceStringTable.ReadString(2291859);
                lcSql = lcSql + ResourceStringTable.ReadString(2291920);
                lcSql = lcSql + ResourceStringTable.ReadString(2291985);
                lcSql = lcSql + ResourceStringTable.ReadString(2292054);
                lcSql = lcSql + ResourceStringTable.ReadString(2292123);
                lcSql = lcSql + ResourceStringTable.ReadString(2443824);
                lcSql = lcSql + ResourceStringTable.ReadString(2384971);
                lcSql = lcSql + ResourceStringTable.ReadString(2292196);
                lcSql = lcSql + ResourceStringTable.ReadString(2292251);
                lcSql = lcSql + ResourceStringTable.ReadString(2292306);
                lcSql = lcSql + ResourceStringTable.ReadString(352550);
                // From here, the fragments repeat those that follow ReadString(815713) earlier in
                // the query, up to ReadString(69357); only the fragment after that differs.
                lcSql = lcSql + ResourceStringTable.ReadString(815713);
                lcSql = lcSql + ResourceStringTable.ReadString(811030) + primaryTable + ResourceStringTable.ReadString(810410);
                lcSql = lcSql + ResourceStringTable.ReadString(811155);
                lcSql = lcSql + ResourceStringTable.ReadString(811030) + secondaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(811155);
                lcSql = lcSql + ResourceStringTable.ReadString(811228);
                lcSql = lcSql + ResourceStringTable.ReadString(811155);
                lcSql = lcSql + ResourceStringTable.ReadString(811400) + secondaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(811155);
                lcSql = lcSql + ResourceStringTable.ReadString(811400) + primaryTable + ResourceStringTable.ReadString(810920);
                lcSql = lcSql + ResourceStringTable.ReadString(811155);
                lcSql = lcSql + ResourceStringTable.ReadString(341206);
                lcSql = lcSql + ResourceStringTable.ReadString(341245);
                lcSql = lcSql + ResourceStringTable.ReadString(815748);
                lcSql = lcSql + ResourceStringTable.ReadString(815795) + secondaryTable + ResourceStringTable.ReadString(810410);
                lcSql = lcSql + ResourceStringTable.ReadString(815933);
                lcSql = lcSql + ResourceStringTable.ReadString(815795) + primaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(815933);
                lcSql = lcSql + ResourceStringTable.ReadString(816018);
                lcSql = lcSql + ResourceStringTable.ReadString(815933);
                lcSql = lcSql + ResourceStringTable.ReadString(816202) + primaryTable + ResourceStringTable.ReadString(810554);
                lcSql = lcSql + ResourceStringTable.ReadString(815933);
                lcSql = lcSql + ResourceStringTable.ReadString(816202) + secondaryTable + ResourceStringTable.ReadString(810920);
                lcSql = lcSql + ResourceStringTable.ReadString(815933);
                lcSql = lcSql + ResourceStringTable.ReadString(69306);
                lcSql = lcSql + ResourceStringTable.ReadString(69357);
                lcSql = lcSql + ResourceStringTable.ReadString(835927);
                lcSql = lcSql + ResourceStringTable.ReadString(96987);
                // This is the only query difference between the two output modes: a nonzero
                // tnSeperatefile inserts ReadString(835045) ahead of the shared closing fragments.
                // The splitting loop relies on rows with the same split value being adjacent. A
                // value that reappears after a different one starts a fresh StreamWriter on a path
                // already written, which replaces that file's content and adds a second fileTable
                // row.
                if (tnSeperatefile == 0)
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(2443943);
                    lcSql = lcSql + ResourceStringTable.ReadString(2444002);
                    lcSql = lcSql + ResourceStringTable.ReadString(835802);
                    lcSql = lcSql + ResourceStringTable.ReadString(835857);
                }
                else
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(835045);
                    lcSql = lcSql + ResourceStringTable.ReadString(2443943);
                    lcSql = lcSql + ResourceStringTable.ReadString(2444002);
                    lcSql = lcSql + ResourceStringTable.ReadString(835802);
                    lcSql = lcSql + ResourceStringTable.ReadString(835857);
                }
                // The adapter is stored in the shared loVelmera.moDataadapter field and replaced
                // for the second query, so afterwards that field holds the second adapter. Every
                // column name fetched through ResourceStringTable below must match a column this
                // query returns; otherwise the DataRow indexer throws ArgumentException and the
                // run ends in the catch block.
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSql, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(closeoutTable);
                // An empty result counts as an error, not as an empty export: no file is created,
                // the connection is closed and null is returned.
                if (closeoutTable.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1126373);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                // fileTable takes its schema, and any rows, from a second query. That result must
                // contain the column named by fileColumn, because each written path is stored
                // there after whatever rows the query returned.
                DataTable fileTable = new DataTable();
                lcSql = ResourceStringTable.ReadString(1924884);
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSql, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(fileTable);
                // splitColumn names the row value that decides file boundaries and file-name
                // suffixes; in one layout it also chooses the segment code, and several layouts
                // write it out as a field.
                string splitColumn = ResourceStringTable.ReadString(2444075);
                string fileColumn = ResourceStringTable.ReadString(293957);
                string fileName = string.Empty;
                // A file name is built as folder + ReadString(2444063) + trimmed exchange +
                // ReadString(293796) + trimmed book type + ReadString(293796) + settlement +
                // ReadString(2444066). For any nonzero tnSeperatefile, a further
                // ReadString(293796) and the trimmed split value of the last row go before the
                // final fragment, which matches the row the backward loop handles first.
                if (tnSeperatefile == 0)
                {
                    fileName = string.Concat(folderPath, ResourceStringTable.ReadString(2444063), tcExchangecode.Trim(), ResourceStringTable.ReadString(293796), tcBooktypecode.Trim(), ResourceStringTable.ReadString(293796), tnSettlement.ToString(), ResourceStringTable.ReadString(2444066));
                }
                else
                {
                    fileName = string.Concat(folderPath, ResourceStringTable.ReadString(2444063), tcExchangecode.Trim(), ResourceStringTable.ReadString(293796), tcBooktypecode.Trim(), ResourceStringTable.ReadString(293796), tnSettlement.ToString(), ResourceStringTable.ReadString(293796), Convert.ToString(closeoutTable.Rows[closeoutTable.Rows.Count - 1][splitColumn]).Trim(), ResourceStringTable.ReadString(2444066));
                }
                // A leftover file with the first name is removed before writing. Files for later
                // split values are not deleted first, but each is opened with new
                // StreamWriter(path), which replaces any existing content.
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                // The first path is recorded before any line is written, so it appears in
                // fileTable even if every row is skipped for a zero quantity and the file stays
                // empty.
                DataRow row = fileTable.NewRow();
                row[fileColumn] = fileName;
                fileTable.Rows.Add(row);

                // Column names and fixed strings are read once here rather than per row.
                // quantityColumns lists the three columns that the per-instrument conversion
                // rewrites; only the first of them, quantityColumn, decides side and skipping.
                string instrumentColumn = ResourceStringTable.ReadString(285670);
                string quantityColumn = ResourceStringTable.ReadString(992858);
                string[] quantityColumns = new string[] { quantityColumn, ResourceStringTable.ReadString(992820), ResourceStringTable.ReadString(992839) };
                string lotColumn = ResourceStringTable.ReadString(171568);
                string separator = ResourceStringTable.ReadString(809);
                string blank = ResourceStringTable.ReadString(13298);
                // closeStamp is formatted with the current culture, while closeDate and closeDay
                // use the invariant culture, so only closeStamp can change with regional settings.
                // closeStamp prefixes the padded trade and order numbers in most layouts.
                string closeStamp = tdCloseoutdate.ToString(ResourceStringTable.ReadString(293799));
                string closeDate = tdCloseoutdate.ToString(ResourceStringTable.ReadString(2083690), System.Globalization.CultureInfo.InvariantCulture);
                string closeDay = tdCloseoutdate.ToString(ResourceStringTable.ReadString(2037636), System.Globalization.CultureInfo.InvariantCulture);

                // tradeNumber and orderNumber start at 1 and rise together once per row, including
                // rows skipped for a zero quantity. They are not reset when a new file begins.
                // With three rows where the middle one is zero, the written lines carry 1 and 3.
                int tradeNumber = 1;
                int orderNumber = 1;
                // The first file is opened before the loop. In split mode, further files are
                // opened inside the loop, each replacing writer after the previous file is closed.
                writer = new StreamWriter(fileName);
                // splitValue is kept untrimmed for the comparison in the loop, while file names
                // use its trimmed form.
                string splitValue = Convert.ToString(closeoutTable.Rows[closeoutTable.Rows.Count - 1][splitColumn]);
                // Rows are processed from last to first. The counters advance in the for-iterator,
                // so continue still increments them.
                for (int i = closeoutTable.Rows.Count - 1; i >= 0; tradeNumber++, orderNumber++, i--)
                {
                    DataRow current = closeoutTable.Rows[i];
                    // Only a tnSeperatefile of exactly 1 splits output. When the value changes,
                    // the current file is closed and a new path is built from the new value,
                    // recorded in fileTable and opened. Split values A, A, B, B, read from the
                    // end, give two files, A's first and then B's.
                    if ((tnSeperatefile == 1) && (splitValue != Convert.ToString(current[splitColumn])))
                    {
                        if (writer != null)
                        {
                            writer.Close();
                        }
                        splitValue = Convert.ToString(current[splitColumn]);
                        fileName = string.Concat(folderPath, ResourceStringTable.ReadString(2444063), tcExchangecode.Trim(), ResourceStringTable.ReadString(293796), tcBooktypecode.Trim(), ResourceStringTable.ReadString(293796), tnSettlement.ToString(), ResourceStringTable.ReadString(293796), splitValue.Trim(), ResourceStringTable.ReadString(2444066));
                        row = fileTable.NewRow();
                        row[fileColumn] = fileName;
                        fileTable.Rows.Add(row);
                        writer = new StreamWriter(fileName);
                    }
                    // The trimmed instrument code selects both the quantity conversion below and
                    // the output layout after it; codes not listed in any conversion branch keep
                    // the quantities exactly as queried.
                    string instrument = Convert.ToString(current[instrumentColumn]).Trim();
                    if (instrument == ResourceStringTable.ReadString(172131) || instrument == ResourceStringTable.ReadString(172134) || instrument == ResourceStringTable.ReadString(172139) || instrument == ResourceStringTable.ReadString(172142))
                    {
                        // Each of the three quantity columns is replaced by the result of
                        // loVelmera.Qtytounitconversion. The call receives the quantity, two
                        // trimmed text columns, a numeric column and the untrimmed instrument code
                        // from the same row. The converted values stay in the row and reach the
                        // caller.
                        foreach (string column in quantityColumns)
                        {
                            double quantity = loVelmera.Qtytounitconversion(Convert.ToDouble(current[column]), Convert.ToString(current[ResourceStringTable.ReadString(172168)]).Trim(), Convert.ToString(current[ResourceStringTable.ReadString(172197)]).Trim(), Convert.ToDouble(current[ResourceStringTable.ReadString(172234)]), Convert.ToString(current[instrumentColumn]));
                            current[column] = quantity;
                        }
                    }
                    else if (instrument == ResourceStringTable.ReadString(172152) || instrument == ResourceStringTable.ReadString(172155) || instrument == ResourceStringTable.ReadString(285691) || instrument == ResourceStringTable.ReadString(172160))
                    {
                        foreach (string column in quantityColumns)
                        {
                            double quantity = Convert.ToDouble(current[column]) * Convert.ToDouble(current[ResourceStringTable.ReadString(172276)]) / (Convert.ToDouble(current[ResourceStringTable.ReadString(172315)]) * Convert.ToDouble(current[ResourceStringTable.ReadString(172350)]));
                            current[column] = quantity;
                        }
                    }
                    else if (instrument == ResourceStringTable.ReadString(172165))
                    {
                        foreach (string column in quantityColumns)
                        {
                            // This is the previous formula with one more factor on each side:
                            // column ReadString(172377) multiplies the numerator and column
                            // ReadString(172412) joins the denominator. For example, 20 × 5 × 3 /
                            // (10 × 2 × 6) = 2.5.
                            double quantity = Convert.ToDouble(current[column]) * Convert.ToDouble(current[ResourceStringTable.ReadString(172276)]) * Convert.ToDouble(current[ResourceStringTable.ReadString(172377)]) / (Convert.ToDouble(current[ResourceStringTable.ReadString(172315)]) * Convert.ToDouble(current[ResourceStringTable.ReadString(172350)]) * Convert.ToDouble(current[ResourceStringTable.ReadString(172412)]));
                            current[column] = quantity;
                        }
                    }
                    else if (instrument == ResourceStringTable.ReadString(172147))
                    {
                        foreach (string column in quantityColumns)
                        {
                            // Quantity divided by column ReadString(172234), the same column
                            // passed as the numeric argument to Qtytounitconversion; for example,
                            // 300 / 100 = 3.
                            double quantity = Convert.ToDouble(current[column]) / Convert.ToDouble(current[ResourceStringTable.ReadString(172234)]);
                            current[column] = quantity;
                        }
                    }

                    // Side and skipping are decided on the converted first quantity column. Only
                    // an exact 0 writes no line; a tiny non-zero result from the division formulas
                    // is still written.
                    double tradeQty = Convert.ToDouble(current[quantityColumn]);
                    if (tradeQty == 0d)
                    {
                        continue;
                    }
                    // absQty is the magnitude written in the quantity field. The sign is expressed
                    // instead through the side text or through which slot of each paired field
                    // gets filled.
                    double absQty = tradeQty < 0d ? tradeQty * -1d : tradeQty;
                    // lotValue decides the account field and, in several layouts, the participant
                    // and id fields too. A zero lot takes the account from column
                    // ReadString(2108995), which must then be numerically non-zero. Any non-zero
                    // lot writes the fixed ReadString(2137334) instead.
                    double lotValue = Convert.ToDouble(current[lotColumn]);
                    string accountValue = string.Empty;
                    if (lotValue == 0d)
                    {
                        accountValue = Convert.ToString(current[ResourceStringTable.ReadString(2108995)]);
                        if (Convert.ToDouble(current[ResourceStringTable.ReadString(2108995)]) == 0d)
                        {
                            if (writer != null)
                            {
                                writer.Close();
                            }
                            loVelmera.gcErrormessage = ResourceStringTable.ReadString(2444096) + Convert.ToString(current[ResourceStringTable.ReadString(171224)]) + blank;
                            if (loVelmera.gcConn.State == ConnectionState.Open)
                            {
                                loVelmera.gcConn.Close();
                            }
                            return null;
                        }
                    }
                    else
                    {
                        accountValue = ResourceStringTable.ReadString(2137334);
                    }

                    string line = string.Empty;
                    // The first layout family covers codes ReadString(572227) and
                    // ReadString(1673317); both share idPart but build differently shaped lines.
                    if (instrument == ResourceStringTable.ReadString(572227) || instrument == ResourceStringTable.ReadString(1673317))
                    {
                        string idPart = string.Empty;
                        if (lotValue == 0d)
                        {
                            // With a zero lot, the id is the raw symbol column
                            // ReadString(2444165).
                            idPart = Convert.ToString(current[ResourceStringTable.ReadString(2444165)]);
                        }
                        else if (Convert.ToString(current[ResourceStringTable.ReadString(171593)]) == ResourceStringTable.ReadString(2444202))
                        {
                            // A non-zero lot builds the id from the symbol's first three
                            // characters, a marker chosen by whether column ReadString(171593)
                            // equals ReadString(2444202), characters five to nine, and the lot
                            // rounded to an integer and zero-padded to five digits. Symbol
                            // "ABCDEFGHI" with lot 250 gives "ABC" + marker + "EFGHI" + "00250".
                            // The symbol needs at least nine characters or Substring throws.
                            // Convert.ToInt32 rounds halves to even, so 2.5 becomes 2.
                            idPart = Convert.ToString(current[ResourceStringTable.ReadString(2444165)]).Substring(0, 3) + ResourceStringTable.ReadString(1673283) + Convert.ToString(current[ResourceStringTable.ReadString(2444165)]).Substring(4, 5) + Convert.ToString(Convert.ToInt32(current[lotColumn])).Trim().PadLeft(5, '0');
                        }
                        else
                        {
                            idPart = Convert.ToString(current[ResourceStringTable.ReadString(2444165)]).Substring(0, 3) + ResourceStringTable.ReadString(1673289) + Convert.ToString(current[ResourceStringTable.ReadString(2444165)]).Substring(4, 5) + Convert.ToString(Convert.ToInt32(current[lotColumn])).Trim().PadLeft(5, '0');
                        }
                        // The full layout applies to code ReadString(572227) only. Its segment is
                        // chosen from the trimmed split column, with three recognised values and
                        // ReadString(2444362) for anything else.
                        if (instrument == ResourceStringTable.ReadString(572227))
                        {
                            string segment;
                            string exchange = Convert.ToString(current[splitColumn]).Trim();
                            if (exchange == ResourceStringTable.ReadString(2444308))
                            {
                                segment = ResourceStringTable.ReadString(2444347);
                            }
                            else if (exchange == ResourceStringTable.ReadString(2444321))
                            {
                                segment = ResourceStringTable.ReadString(2444352);
                            }
                            else if (exchange == ResourceStringTable.ReadString(2444334))
                            {
                                segment = ResourceStringTable.ReadString(2444357);
                            }
                            else
                            {
                                segment = ResourceStringTable.ReadString(2444362);
                            }
                            // price and dealer come from columns ReadString(2083644) and
                            // ReadString(1564402); this branch trims the dealer, while the other
                            // branches write it untrimmed.
                            string price = Convert.ToString(current[ResourceStringTable.ReadString(2083644)]);
                            string dealer = Convert.ToString(current[ResourceStringTable.ReadString(1564402)]).Trim();
                            // Fields come in pairs for the two sides. When tradeQty is negative,
                            // the first slot of each pair is filled and the second left blank;
                            // when it is positive, the reverse. Because zero rows were skipped,
                            // exactly one slot per pair is filled. The order number leads the
                            // line, and the lot is again rounded to an integer.
                            line = string.Concat(new string[] {
                                Convert.ToString(orderNumber).Trim(), separator, closeDate, ResourceStringTable.ReadString(2444367),
                                lotValue == 0d ? ResourceStringTable.ReadString(2444380) : ResourceStringTable.ReadString(1673292), separator,
                                segment, separator, idPart, separator,
                                Convert.ToString(current[ResourceStringTable.ReadString(2444165)]).Trim(), separator, closeDate, separator,
                                Convert.ToString(Convert.ToInt32(current[lotColumn])).Trim(), separator,
                                Convert.ToString(current[ResourceStringTable.ReadString(171593)]).Trim(), ResourceStringTable.ReadString(2444383),
                                tradeQty < 0d ? price : blank, separator,
                                tradeQty > 0d ? price : blank, separator,
                                accountValue, separator,
                                Convert.ToString(absQty).Trim(), ResourceStringTable.ReadString(2444390),
                                tradeQty < 0d ? price : blank, ResourceStringTable.ReadString(2444401),
                                tradeQty > 0d ? price : blank, ResourceStringTable.ReadString(2444408),
                                tradeQty < 0d ? ResourceStringTable.ReadString(172165) : blank, separator,
                                tradeQty > 0d ? ResourceStringTable.ReadString(172165) : blank, ResourceStringTable.ReadString(2444427),
                                tradeQty < 0d ? ResourceStringTable.ReadString(2137334) : blank, separator,
                                tradeQty > 0d ? ResourceStringTable.ReadString(2137334) : blank, separator,
                                tradeQty < 0d ? Convert.ToString(tradeNumber).Trim() : blank, separator,
                                tradeQty > 0d ? Convert.ToString(tradeNumber).Trim() : blank, separator,
                                tradeQty < 0d ? dealer : blank, separator,
                                tradeQty > 0d ? dealer : blank, ResourceStringTable.ReadString(2444446),
                                tradeQty < 0d ? ResourceStringTable.ReadString(1673292) : blank, separator,
                                tradeQty > 0d ? ResourceStringTable.ReadString(1673292) : blank, separator,
                                tradeQty < 0d ? ResourceStringTable.ReadString(1673283) : blank, separator,
                                tradeQty > 0d ? ResourceStringTable.ReadString(1673283) : blank, separator,
                                tradeQty < 0d ? ResourceStringTable.ReadString(2444457) : blank, separator,
                                tradeQty > 0d ? ResourceStringTable.ReadString(2444457) : blank, separator,
                                tradeQty < 0d ? ResourceStringTable.ReadString(2137334) : blank, separator,
                                tradeQty > 0d ? ResourceStringTable.ReadString(2137334) : blank
                            });
                        }
                        else
                        {
                            // In this short layout, the three leading fields depend only on
                            // whether the lot is zero, and the direction word depends on the sign.
                            // The close-out date appears twice in the same invariant pattern used
                            // in the query. absQty goes through Convert.ToString, which uses the
                            // current culture's decimal mark for fractional values.
                            line = string.Concat(new string[] {
                                lotValue == 0d ? ResourceStringTable.ReadString(2444511) : ResourceStringTable.ReadString(2444498), separator,
                                lotValue == 0d ? ResourceStringTable.ReadString(2444357) : ResourceStringTable.ReadString(2444362), separator,
                                lotValue == 0d ? ResourceStringTable.ReadString(2444529) : ResourceStringTable.ReadString(2444524), separator,
                                idPart, separator,
                                tradeQty < 0d ? ResourceStringTable.ReadString(572227) : ResourceStringTable.ReadString(1673308), separator,
                                Convert.ToString(absQty), separator,
                                accountValue, separator,
                                Convert.ToString(current[ResourceStringTable.ReadString(1564402)]), ResourceStringTable.ReadString(2444534),
                                Convert.ToString(orderNumber), separator,
                                tdCloseoutdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture), ResourceStringTable.ReadString(2444545),
                                tdCloseoutdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture), ResourceStringTable.ReadString(2444545),
                                Convert.ToString(tradeNumber), ResourceStringTable.ReadString(2444566)
                            });
                        }
                    }
                    else if (instrument == ResourceStringTable.ReadString(172147))
                    {
                        // For code ReadString(172147), a zero lot gives a participant of two
                        // spaces, because padding the empty string to width 2 yields spaces.
                        // Otherwise column ReadString(171593) is used with every uppercase O
                        // replaced by E; the swap is case-sensitive, per character.
                        string participant = string.Empty;
                        if (lotValue == 0d)
                        {
                            participant = participant.PadLeft(2, ' ');
                        }
                        else
                        {
                            participant = Convert.ToString(current[ResourceStringTable.ReadString(171593)]).Replace('O', 'E');
                        }
                        string price = Convert.ToString(current[ResourceStringTable.ReadString(2083644)]);
                        string dealer = Convert.ToString(current[ResourceStringTable.ReadString(1564402)]);
                        // closeDay is upper-cased wherever it appears. The final field formats the
                        // date with ReadString(2444702) under the invariant culture and then
                        // upper-cases it. The lot is written from the double via Convert.ToString,
                        // so 50 prints as "50" and 0.5 uses the current culture's decimal mark.
                        line = string.Concat(new string[] {
                            Convert.ToString(orderNumber), separator,
                            closeDay.ToUpper(), ResourceStringTable.ReadString(2444571),
                            Convert.ToString(current[splitColumn]), separator,
                            Convert.ToString(current[ResourceStringTable.ReadString(2444165)]), separator,
                            closeDay.ToUpper(), separator,
                            Convert.ToString(lotValue), separator,
                            participant, ResourceStringTable.ReadString(2444401),
                            tradeQty < 0d ? price : blank, separator,
                            tradeQty > 0d ? price : blank, separator,
                            accountValue, separator,
                            closeDay.ToUpper(), ResourceStringTable.ReadString(2444584),
                            Math.Abs(tradeQty).ToString(), ResourceStringTable.ReadString(2444605),
                            tradeQty < 0d ? price : blank, separator,
                            tradeQty > 0d ? price : blank, ResourceStringTable.ReadString(2444616),
                            tradeQty < 0d ? Convert.ToString(tradeNumber) : blank, separator,
                            tradeQty > 0d ? Convert.ToString(tradeNumber) : blank, separator,
                            tradeQty < 0d ? dealer : blank, separator,
                            tradeQty > 0d ? dealer : blank, ResourceStringTable.ReadString(2444671),
                            closeDay.ToUpper(), ResourceStringTable.ReadString(2444584),
                            tdCloseoutdate.ToString(ResourceStringTable.ReadString(2444702), System.Globalization.CultureInfo.InvariantCulture).ToUpper(), ResourceStringTable.ReadString(2444584)
                        });
                    }
                    else
                    {
                        // The remaining codes share an expiry text from column ReadString(171690).
                        // When flag column ReadString(2444207) is 1 and the instrument does not
                        // start with ReadString(172152), ReadString(172142) uses the closeDate
                        // pattern and other codes the closeDay pattern, both invariant. In every
                        // other case the expiry uses ReadString(2444723) with the current culture.
                        string expiry = string.Empty;
                        if (Convert.ToInt16(current[ResourceStringTable.ReadString(2444207)]) == 1 && Convert.ToString(current[instrumentColumn]).Substring(0, 1) != ResourceStringTable.ReadString(172152))
                        {
                            if (Convert.ToString(current[instrumentColumn]) == ResourceStringTable.ReadString(172142))
                            {
                                expiry = Convert.ToDateTime(current[ResourceStringTable.ReadString(171690)]).ToString(ResourceStringTable.ReadString(2083690), System.Globalization.CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                expiry = Convert.ToDateTime(current[ResourceStringTable.ReadString(171690)]).ToString(ResourceStringTable.ReadString(2037636), System.Globalization.CultureInfo.InvariantCulture);
                            }
                        }
                        else
                        {
                            expiry = Convert.ToDateTime(current[ResourceStringTable.ReadString(171690)]).ToString(ResourceStringTable.ReadString(2444723));
                        }
                        // The participant follows the same rule as the previous branch: two spaces
                        // for a zero lot, otherwise column ReadString(171593) with O replaced by
                        // E.
                        string participant = string.Empty;
                        if (lotValue == 0d)
                        {
                            participant = participant.PadLeft(2, ' ');
                        }
                        else
                        {
                            participant = Convert.ToString(current[ResourceStringTable.ReadString(171593)]).Replace('O', 'E');
                        }
                        // uploadFlag reads the same flag column as the expiry test and picks
                        // between two layouts in several branches below. side is
                        // ReadString(803079) for a negative quantity and ReadString(2083611)
                        // otherwise.
                        bool uploadFlag = Convert.ToInt16(current[ResourceStringTable.ReadString(2444207)]) == 1;
                        string side = tradeQty < 0d ? ResourceStringTable.ReadString(803079) : ResourceStringTable.ReadString(2083611);
                        string exchangeValue = Convert.ToString(current[splitColumn]);
                        string symbol = Convert.ToString(current[ResourceStringTable.ReadString(2444165)]);
                        string lotText = Convert.ToString(lotValue);
                        string strike = Convert.ToString(current[ResourceStringTable.ReadString(171631)]);
                        string dealer = Convert.ToString(current[ResourceStringTable.ReadString(1564402)]);
                        string price = Convert.ToString(current[ResourceStringTable.ReadString(2083644)]);
                        string branch = Convert.ToString(current[ResourceStringTable.ReadString(2444283)]);
                        // Trade and order numbers are left-padded with zeros to seven characters,
                        // so 42 becomes "0000042"; PadLeft never truncates, so numbers above
                        // 9999999 widen the field.
                        string tradePad = tradeNumber.ToString().PadLeft(7, '0');
                        string orderPad = orderNumber.ToString().PadLeft(7, '0');
                        // Codes ReadString(172155) and ReadString(1673320) get two layouts. The
                        // upload form omits accountValue and price, writes column
                        // ReadString(2444808) and the branch before the dealer, and formats both
                        // dates with ReadString(2444833) under the current culture. The other form
                        // ends with the column ReadString(285743) integer plus a trailing
                        // separator. Both forms write that column through Convert.ToInt32, which
                        // rounds.
                        if (instrument == ResourceStringTable.ReadString(172155) || instrument == ResourceStringTable.ReadString(1673320))
                        {
                            if (uploadFlag)
                            {
                                line = string.Concat(new string[] {
                                    closeStamp, tradePad, ResourceStringTable.ReadString(2444742),
                                    exchangeValue, separator, symbol, separator, expiry, ResourceStringTable.ReadString(2444757),
                                    Convert.ToString(current[lotColumn]), separator, participant, separator, strike, ResourceStringTable.ReadString(2444762),
                                    side, separator, Convert.ToString(absQty).Trim(), ResourceStringTable.ReadString(2444801),
                                    Convert.ToString(current[ResourceStringTable.ReadString(2444808)]), separator, branch, ResourceStringTable.ReadString(2444757),
                                    dealer, ResourceStringTable.ReadString(2444757),
                                    tdCloseoutdate.ToString(ResourceStringTable.ReadString(2444833)), ResourceStringTable.ReadString(2444584),
                                    tdCloseoutdate.ToString(ResourceStringTable.ReadString(2444833)), ResourceStringTable.ReadString(2444584),
                                    closeStamp, orderPad, ResourceStringTable.ReadString(2444854),
                                    Convert.ToString(Convert.ToInt32(current[ResourceStringTable.ReadString(285743)]))
                                });
                            }
                            else
                            {
                                line = string.Concat(new string[] {
                                    closeStamp, tradePad, ResourceStringTable.ReadString(2444742),
                                    exchangeValue, separator, symbol, separator, expiry, ResourceStringTable.ReadString(2444757),
                                    Convert.ToString(current[lotColumn]), separator, participant, separator, strike, ResourceStringTable.ReadString(2444877),
                                    side, separator, Convert.ToString(absQty).Trim(), separator, accountValue, ResourceStringTable.ReadString(2444801),
                                    dealer, separator, price, ResourceStringTable.ReadString(2444757),
                                    branch, ResourceStringTable.ReadString(2444757),
                                    closeDate, ResourceStringTable.ReadString(2444584), closeDate, ResourceStringTable.ReadString(2444584),
                                    closeStamp, orderPad, ResourceStringTable.ReadString(2444906),
                                    closeDate, ResourceStringTable.ReadString(2444919),
                                    Convert.ToInt32(current[ResourceStringTable.ReadString(285743)]) + separator
                                });
                            }
                        }
                        else if (instrument == ResourceStringTable.ReadString(172142))
                        {
                            // Code ReadString(172142) writes the expiry twice and puts column
                            // ReadString(2083553) where other layouts put the symbol. Paired side
                            // slots carry dealer, price, a closeStamp-plus-order-number reference
                            // and column ReadString(2445032). The unused slot of each pair here is
                            // the literal empty string rather than blank.
                            line = string.Concat(new string[] {
                                closeStamp, tradePad, separator, expiry, ResourceStringTable.ReadString(2444954),
                                exchangeValue, separator, Convert.ToString(current[ResourceStringTable.ReadString(2083553)]), separator,
                                expiry, separator, lotText, separator, participant, ResourceStringTable.ReadString(2444383),
                                tradeQty < 0d ? dealer : "", separator,
                                tradeQty > 0d ? dealer : "", separator,
                                accountValue, separator, absQty.ToString().Trim(), separator,
                                side, ResourceStringTable.ReadString(2444757),
                                tradeQty < 0d ? price : "", separator,
                                tradeQty > 0d ? price : "", ResourceStringTable.ReadString(2444977),
                                tradeQty < 0d ? closeStamp + orderPad : "", separator,
                                tradeQty > 0d ? closeStamp + orderPad : "", separator,
                                tradeQty < 0d ? Convert.ToString(current[ResourceStringTable.ReadString(2445032)]) : "", separator,
                                tradeQty > 0d ? Convert.ToString(current[ResourceStringTable.ReadString(2445032)]) : "", ResourceStringTable.ReadString(2445057),
                                closeDate, ResourceStringTable.ReadString(2444584), closeDate, ResourceStringTable.ReadString(2445084)
                            });
                        }
                        else if (instrument == ResourceStringTable.ReadString(172152) || instrument == ResourceStringTable.ReadString(172165))
                        {
                            // Codes ReadString(172152) and ReadString(172165) read column
                            // ReadString(285743) through Convert.ToUInt16, so a negative value or
                            // one above 65535 throws OverflowException and the export ends in the
                            // catch block. The upload form writes dealer twice and includes column
                            // ReadString(2444808). The other form follows the field order of the
                            // non-upload form above but writes lotText in place of the raw lot
                            // column.
                            if (uploadFlag)
                            {
                                line = string.Concat(new string[] {
                                    closeStamp, tradePad, ResourceStringTable.ReadString(2444742),
                                    exchangeValue, separator, symbol, separator, expiry, ResourceStringTable.ReadString(2444757),
                                    lotText, separator, participant, separator, strike, ResourceStringTable.ReadString(2445111),
                                    dealer, ResourceStringTable.ReadString(2445132),
                                    side, separator, Convert.ToString(absQty), separator, accountValue, ResourceStringTable.ReadString(2444801),
                                    Convert.ToString(current[ResourceStringTable.ReadString(2444808)]), separator, branch, ResourceStringTable.ReadString(2444757),
                                    dealer, ResourceStringTable.ReadString(2444757),
                                    closeDate, ResourceStringTable.ReadString(2444584), closeDate, ResourceStringTable.ReadString(2444584),
                                    closeStamp, orderNumber.ToString().Trim().PadLeft(7, '0'), ResourceStringTable.ReadString(2445141),
                                    Convert.ToString(Convert.ToUInt16(current[ResourceStringTable.ReadString(285743)]))
                                });
                            }
                            else
                            {
                                line = string.Concat(new string[] {
                                    closeStamp, tradePad, ResourceStringTable.ReadString(2444742),
                                    exchangeValue, separator, symbol, separator, expiry, ResourceStringTable.ReadString(2444757),
                                    lotText, separator, participant, separator, strike, ResourceStringTable.ReadString(2444877),
                                    side, separator, absQty.ToString(), separator, accountValue, ResourceStringTable.ReadString(2444801),
                                    dealer, separator, price, ResourceStringTable.ReadString(2444757),
                                    branch, ResourceStringTable.ReadString(2444757),
                                    closeDate, ResourceStringTable.ReadString(2444584), closeDate, ResourceStringTable.ReadString(2444584),
                                    closeStamp, orderPad, ResourceStringTable.ReadString(2444906),
                                    closeDate, ResourceStringTable.ReadString(2444919),
                                    Convert.ToString(Convert.ToUInt16(current[ResourceStringTable.ReadString(285743)])), separator
                                });
                            }
                        }
                        else if (instrument == ResourceStringTable.ReadString(285691))
                        {
                            // Code ReadString(285691) has a single layout regardless of
                            // uploadFlag. It ends with ReadString(2445164) and the column
                            // ReadString(285743) value, which goes through Convert.ToUInt16 with
                            // the same 0 to 65535 range limit.
                            line = string.Concat(new string[] {
                                closeStamp, tradePad, ResourceStringTable.ReadString(2444742),
                                exchangeValue, separator, symbol, separator, expiry, ResourceStringTable.ReadString(2444757),
                                lotText, separator, participant, separator, strike, ResourceStringTable.ReadString(2444877),
                                side, separator, absQty.ToString(), separator, accountValue, ResourceStringTable.ReadString(2444801),
                                dealer, separator, price, ResourceStringTable.ReadString(2444757),
                                branch, ResourceStringTable.ReadString(2444757),
                                closeDate, ResourceStringTable.ReadString(2444584), closeDate, ResourceStringTable.ReadString(2444584),
                                closeStamp, orderPad, ResourceStringTable.ReadString(2444906),
                                closeDate, ResourceStringTable.ReadString(2445164),
                                Convert.ToString(Convert.ToUInt16(current[ResourceStringTable.ReadString(285743)]))
                            });
                        }
                        else if (uploadFlag)
                        {
                            // For other codes with the flag set, firstTrade comes from column
                            // ReadString(2444246). When true, it swaps price for column
                            // ReadString(2445206) and dealer for column ReadString(2444808) in the
                            // side slots. The order reference, closeStamp plus padded order
                            // number, is written twice, and closeDay follows the padded trade
                            // number directly.
                            bool firstTrade = Convert.ToInt16(current[ResourceStringTable.ReadString(2444246)]) == 1;
                            string tradePadTrimmed = tradeNumber.ToString().Trim().PadLeft(7, '0');
                            string orderPadTrimmed = orderNumber.ToString().Trim().PadLeft(7, '0');
                            line = string.Concat(new string[] {
                                closeStamp, tradePadTrimmed, closeDay, ResourceStringTable.ReadString(2445195),
                                exchangeValue, separator, Convert.ToString(current[ResourceStringTable.ReadString(2083553)]), separator,
                                expiry, separator, lotText, separator, participant, ResourceStringTable.ReadString(2444383),
                                tradeQty < 0d ? (firstTrade ? Convert.ToString(current[ResourceStringTable.ReadString(2445206)]) : price) : "", separator,
                                tradeQty > 0d ? (firstTrade ? Convert.ToString(current[ResourceStringTable.ReadString(2445206)]) : price) : "", separator,
                                accountValue, separator, closeDate, ResourceStringTable.ReadString(2444584),
                                absQty.ToString(), ResourceStringTable.ReadString(2445243),
                                tradeQty < 0d ? branch : "", separator,
                                tradeQty > 0d ? branch : "", ResourceStringTable.ReadString(2445252),
                                tradeQty < 0d ? price : "", separator,
                                tradeQty > 0d ? price : "", separator,
                                closeStamp, orderPadTrimmed, separator,
                                closeStamp, orderPadTrimmed, separator,
                                tradeQty < 0d ? (firstTrade ? Convert.ToString(current[ResourceStringTable.ReadString(2444808)]) : dealer) : "", separator,
                                tradeQty > 0d ? (firstTrade ? Convert.ToString(current[ResourceStringTable.ReadString(2444808)]) : dealer) : "", separator,
                                tradeQty < 0d ? strike : "", separator,
                                tradeQty > 0d ? strike : "", ResourceStringTable.ReadString(2445287),
                                closeStamp, ResourceStringTable.ReadString(2445296)
                            });
                        }
                        else
                        {
                            // This is the fallback for every other code without the flag. The
                            // final field writes column ReadString(285743) as text with no integer
                            // conversion, so no range limit applies here.
                            line = string.Concat(new string[] {
                                closeStamp, tradeNumber.ToString().Trim().PadLeft(7, '0'), ResourceStringTable.ReadString(2083544),
                                exchangeValue, separator, symbol, separator, expiry, separator,
                                lotText, separator, participant, separator, strike, ResourceStringTable.ReadString(2445111),
                                branch, ResourceStringTable.ReadString(2445132),
                                side, separator, absQty.ToString(), separator, accountValue, ResourceStringTable.ReadString(2444801),
                                dealer, separator, price, ResourceStringTable.ReadString(2445315),
                                closeDate, ResourceStringTable.ReadString(2444584), closeDate, ResourceStringTable.ReadString(2444584),
                                closeStamp, orderNumber.ToString().Trim().PadLeft(7, '0'), ResourceStringTable.ReadString(2445346),
                                closeDate, ResourceStringTable.ReadString(2444584),
                                Convert.ToString(current[ResourceStringTable.ReadString(285743)]), separator
                            });
                        }
                    }
                    // StreamWriter writes UTF-8 without a byte-order mark, and WriteLine ends each
                    // line with Environment.NewLine, so the line ending follows the platform the
                    // export runs on.
                    writer.WriteLine(line);
                }
                // AcceptChanges makes the in-place quantity conversions the rows' original values,
                // so the caller sees Unchanged rows rather than Modified ones.
                closeoutTable.AcceptChanges();
                // On success the shared connection is left closed. Running another export means
                // reopening it first, since the opening check refuses a connection that is not
                // open.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                if (writer != null)
                {
                    writer.Close();
                }
                // The table order is part of the result: index 0 holds the converted query rows
                // and index 1 the file paths, in the order the files were opened.
                resultSet.Tables.Add(closeoutTable);
                resultSet.Tables.Add(fileTable);
                return resultSet;
            }
            catch (Exception error)
            {
                // The line number is taken from the exception's stack trace. If pattern
                // ReadString(16693) matches past the start of the trace, the text beginning six
                // characters after marker ReadString(16704) is searched for its first run of
                // digits. If nothing parses, lineNumber stays 0.
                int lineNumber = 0;
                if (Regex.IsMatch(error.StackTrace, ResourceStringTable.ReadString(16693)) && (Regex.Match(error.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0))
                {
                    int.TryParse(Regex.Match(error.StackTrace.Substring(error.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6), "\\d+").Value, out lineNumber);
                }
                // This message replaces any earlier gcErrormessage. It combines the exception
                // text, this method's name obtained through reflection, and the extracted line
                // number.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + error.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(16783) + Convert.ToString(lineNumber);
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // The log entry records gcUserid joined directly to gcLoginipaddress, and lcSql as
                // last assigned: the main query text or, once that has run, the second query's
                // text.
                loVelmera.WriteToErrorLog(ResourceStringTable.ReadString(2437246), error.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSql);
                // A file that was being written when the exception struck is closed but left on
                // disk, as are earlier files; the caller sees only null and the error message.
                if (writer != null)
                {
                    writer.Close();
                }
                return null;
            }
        }
    }
}
