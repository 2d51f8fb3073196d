/*
 * Builds an Oracle query from text fragments kept in a resource table, runs it over the open
 * connection held by the passed Velmera.branomex object, and returns the result as a DataTable.
 * That object is the shared state: its connection, firm number and financial year feed the query,
 * and its error message, data adapter and error log receive the results. Callers must open the
 * connection first. Every failure path returns null with a message set, and an exception also
 * closes the connection. In selection mode 1 an empty result is replaced by one default row, so
 * the caller still gets a row to work with.
 */
namespace AldeRia
{
    using System;
    using System.Data;
    using System.Reflection;
    using Oracle.DataAccess.Client;
    using System.Text.RegularExpressions;
    using Brokerage;

    public partial class branomex
    {
        /// <summary>
        /// Returns the fetched rows, or null on failure. The reason for a null is in
        /// loVelmera.gcErrormessage, and on success that field holds a row-count message, so a
        /// non-empty message alone does not mean an error. tnAngleselection chooses which fragment
        /// list forms the query. tcExchangecode adds an optional filter and also seeds the default
        /// row. tcOperation is used only in that default row. tcMainstring is appended as raw text
        /// at the end of the query.
        /// </summary>
        public DataTable getExchangeparameter(int tnAngleselection, int tnDatasessionid, string tcMainstring, string tcSubstring, string tcBackend, string tcDbfalias, string tcExchangecode, string tcOperation, Velmera.branomex loVelmera)
        {
            // Starts empty and is filled by string appends. It is declared outside the try so that
            // the catch block can log whatever query text had been built when the failure
            // happened.
            var lcSqlmainstring = string.Empty;
            DataTable loDatatable;
            DataRow loDatarow;
            int lnError;
            // Every exception raised below, including one from the adapter fill, from a missing
            // column in the default row or from a null exchange code, is handled by the catch
            // block, which turns it into a null return.
            try
            {
                // The method never opens the connection itself. A closed connection ends the call
                // early with null and leaves the connection untouched, so the caller has to open
                // it and call again.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "No database Connection Found.";
                    return null;
                }
                // The process bitness is checked only on a 64-bit operating system. On a 32-bit
                // system the check is skipped and the query runs.
                if (Environment.Is64BitOperatingSystem == true)
                {
                    // A 32-bit process on a 64-bit system is refused before any query is built,
                    // because the loaded Oracle client library is expected to be 64-bit here.
                    if (Environment.Is64BitProcess == false)
                    {
                        loVelmera.gcErrormessage = "Please run the Application as x64 to execute this.";
                        // This path closes the connection before it returns, unlike the
                        // closed-connection path above. After this refusal the caller must reopen
                        // the connection before calling again.
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }


                // The table is created empty, and Fill builds its columns from the query result.
                // The default-row code further down relies on those columns already existing.
                loDatatable = new DataTable();
                // Only values 1 and 2 build a query. Any other value leaves the query text empty,
                // and that empty string is what the adapter receives.
                switch (tnAngleselection)
                {
                    #region
                    // Mode 1 joins a long fixed list of fragments in the order shown. Reordering
                    // or dropping one changes the SQL text, because the fragments are joined with
                    // no separators added.
                    case 1:
                        // Each ReadString call returns one piece of the statement by its numeric
                        // key, and the pieces only form valid SQL when joined in this order.
                        lcSqlmainstring += ResourceStringTable.ReadString(1564421);
                        lcSqlmainstring += ResourceStringTable.ReadString(1564532);
                        lcSqlmainstring += ResourceStringTable.ReadString(1564645);
                        lcSqlmainstring += ResourceStringTable.ReadString(1564754);
                        lcSqlmainstring += ResourceStringTable.ReadString(1564894);
                        lcSqlmainstring += ResourceStringTable.ReadString(1565013);
                        lcSqlmainstring += ResourceStringTable.ReadString(1565128);
                        lcSqlmainstring += ResourceStringTable.ReadString(1565251);
                        lcSqlmainstring += ResourceStringTable.ReadString(1565383);
                        lcSqlmainstring += ResourceStringTable.ReadString(1565515);
                        lcSqlmainstring += ResourceStringTable.ReadString(1565645);
                        lcSqlmainstring += ResourceStringTable.ReadString(1565746);
                        lcSqlmainstring += ResourceStringTable.ReadString(1565867);
                        lcSqlmainstring += ResourceStringTable.ReadString(1565986);
                        lcSqlmainstring += ResourceStringTable.ReadString(1566105);
                        lcSqlmainstring += ResourceStringTable.ReadString(1566206);
                        lcSqlmainstring += ResourceStringTable.ReadString(1566325);
                        lcSqlmainstring += ResourceStringTable.ReadString(1566485);
                        lcSqlmainstring += ResourceStringTable.ReadString(1566617);
                        lcSqlmainstring += ResourceStringTable.ReadString(1566761);
                        lcSqlmainstring += ResourceStringTable.ReadString(1566905);
                        lcSqlmainstring += ResourceStringTable.ReadString(1567022);
                        lcSqlmainstring += ResourceStringTable.ReadString(1567139);
                        lcSqlmainstring += ResourceStringTable.ReadString(1567244);
                        lcSqlmainstring += ResourceStringTable.ReadString(1567394);
                        lcSqlmainstring += ResourceStringTable.ReadString(1567491);
                        lcSqlmainstring += ResourceStringTable.ReadString(1567625);
                        lcSqlmainstring += ResourceStringTable.ReadString(1567750);
                        lcSqlmainstring += ResourceStringTable.ReadString(1567855);
                        lcSqlmainstring += ResourceStringTable.ReadString(1567960);
                        lcSqlmainstring += ResourceStringTable.ReadString(1568073);
                        lcSqlmainstring += ResourceStringTable.ReadString(1568241);
                        lcSqlmainstring += ResourceStringTable.ReadString(1568383);
                        lcSqlmainstring += ResourceStringTable.ReadString(1568492);
                        lcSqlmainstring += ResourceStringTable.ReadString(1568601);
                        lcSqlmainstring += ResourceStringTable.ReadString(1568769);
                        lcSqlmainstring += ResourceStringTable.ReadString(1568911);
                        lcSqlmainstring += ResourceStringTable.ReadString(1569055);
                        lcSqlmainstring += ResourceStringTable.ReadString(1569170);
                        lcSqlmainstring += ResourceStringTable.ReadString(1569328);
                        lcSqlmainstring += ResourceStringTable.ReadString(1569488);
                        lcSqlmainstring += ResourceStringTable.ReadString(1569638);
                        lcSqlmainstring += ResourceStringTable.ReadString(1569739);
                        lcSqlmainstring += ResourceStringTable.ReadString(1569903);
                        lcSqlmainstring += ResourceStringTable.ReadString(1570035);
                        lcSqlmainstring += ResourceStringTable.ReadString(1570211);
                        lcSqlmainstring += ResourceStringTable.ReadString(1570371);
                        lcSqlmainstring += ResourceStringTable.ReadString(1570527);
                        lcSqlmainstring += ResourceStringTable.ReadString(1570683);
                        lcSqlmainstring += ResourceStringTable.ReadString(1570819);
                        lcSqlmainstring += ResourceStringTable.ReadString(1570961);
                        lcSqlmainstring += ResourceStringTable.ReadString(1571076);
                        lcSqlmainstring += ResourceStringTable.ReadString(1571195);
                        lcSqlmainstring += ResourceStringTable.ReadString(1571363);
                        lcSqlmainstring += ResourceStringTable.ReadString(1571551);
                        lcSqlmainstring += ResourceStringTable.ReadString(1571739);
                        lcSqlmainstring += ResourceStringTable.ReadString(1571885);
                        lcSqlmainstring += ResourceStringTable.ReadString(1572015);
                        lcSqlmainstring += ResourceStringTable.ReadString(1572217);
                        lcSqlmainstring += ResourceStringTable.ReadString(1572312);
                        lcSqlmainstring += ResourceStringTable.ReadString(1572444);
                        lcSqlmainstring += ResourceStringTable.ReadString(1572567);
                        lcSqlmainstring += ResourceStringTable.ReadString(1572690);
                        lcSqlmainstring += ResourceStringTable.ReadString(1572809);
                        lcSqlmainstring += ResourceStringTable.ReadString(1572949);
                        lcSqlmainstring += ResourceStringTable.ReadString(1573089);
                        lcSqlmainstring += ResourceStringTable.ReadString(1573225);
                        lcSqlmainstring += ResourceStringTable.ReadString(1573393);
                        lcSqlmainstring += ResourceStringTable.ReadString(1573492);
                        lcSqlmainstring += ResourceStringTable.ReadString(1573680);
                        lcSqlmainstring += ResourceStringTable.ReadString(1573783);
                        lcSqlmainstring += ResourceStringTable.ReadString(1573892);
                        lcSqlmainstring += ResourceStringTable.ReadString(1574001);
                        lcSqlmainstring += ResourceStringTable.ReadString(1574110);
                        lcSqlmainstring += ResourceStringTable.ReadString(1574219);
                        lcSqlmainstring += ResourceStringTable.ReadString(1574328);
                        lcSqlmainstring += ResourceStringTable.ReadString(1574460);
                        lcSqlmainstring += ResourceStringTable.ReadString(1574592);
                        lcSqlmainstring += ResourceStringTable.ReadString(1574715);
                        lcSqlmainstring += ResourceStringTable.ReadString(1574851);
                        lcSqlmainstring += ResourceStringTable.ReadString(1574985);
                        lcSqlmainstring += ResourceStringTable.ReadString(1575161);
                        lcSqlmainstring += ResourceStringTable.ReadString(1575260);
                        lcSqlmainstring += ResourceStringTable.ReadString(1575440);
                        lcSqlmainstring += ResourceStringTable.ReadString(1575567);
                        lcSqlmainstring += ResourceStringTable.ReadString(1575747);
                        lcSqlmainstring += ResourceStringTable.ReadString(1575866);
                        lcSqlmainstring += ResourceStringTable.ReadString(1575993);
                        lcSqlmainstring += ResourceStringTable.ReadString(1576129);
                        lcSqlmainstring += ResourceStringTable.ReadString(1576273);
                        lcSqlmainstring += ResourceStringTable.ReadString(1576417);
                        lcSqlmainstring += ResourceStringTable.ReadString(1576565);
                        lcSqlmainstring += ResourceStringTable.ReadString(1576701);
                        lcSqlmainstring += ResourceStringTable.ReadString(1576816);
                        lcSqlmainstring += ResourceStringTable.ReadString(1576927);
                        lcSqlmainstring += ResourceStringTable.ReadString(1577079);
                        lcSqlmainstring += ResourceStringTable.ReadString(1577198);
                        lcSqlmainstring += ResourceStringTable.ReadString(1577334);
                        lcSqlmainstring += ResourceStringTable.ReadString(1577461);
                        lcSqlmainstring += ResourceStringTable.ReadString(1577613);
                        lcSqlmainstring += ResourceStringTable.ReadString(1577761);
                        lcSqlmainstring += ResourceStringTable.ReadString(1577913);
                        lcSqlmainstring += ResourceStringTable.ReadString(1578085);
                        lcSqlmainstring += ResourceStringTable.ReadString(1578241);
                        lcSqlmainstring += ResourceStringTable.ReadString(1578417);
                        lcSqlmainstring += ResourceStringTable.ReadString(1506692);
                        // This is the firm filter. A null firm number becomes an empty string, and
                        // every single quote is doubled, which is how SQL writes a quote inside a
                        // string literal. For example, O'Neil becomes O''Neil, so the value cannot
                        // end the literal early. Fragment 386 is appended after each quoted value
                        // in this method.
                        lcSqlmainstring = lcSqlmainstring + ResourceStringTable.ReadString(1578542) + (loVelmera.gcFirmnumber ?? string.Empty).Replace("'", "''") + ResourceStringTable.ReadString(386);
                        // The financial-year filter uses the same null-to-empty and quote-doubling
                        // handling as the firm filter, so both of these values always appear in
                        // the query, even when they are empty.
                        lcSqlmainstring = lcSqlmainstring + ResourceStringTable.ReadString(1578635) + (loVelmera.gcFinancialyear ?? string.Empty).Replace("'", "''") + ResourceStringTable.ReadString(386);
                        // The exchange filter is added only when the code contains something other
                        // than whitespace. The test uses the trimmed value, but the untrimmed
                        // value is what gets appended. For example, " NSE " passes the test and is
                        // inserted with its spaces kept.
                        if (tcExchangecode.Trim() != string.Empty)
                        {
                            // The exchange code is quote-doubled like the other values, so A'B is
                            // inserted as A''B.
                            lcSqlmainstring = lcSqlmainstring + ResourceStringTable.ReadString(1578720) + tcExchangecode.Replace("'", "''") + ResourceStringTable.ReadString(386);
                        }
                        // The caller's text goes at the very end with no escaping or separator. It
                        // must therefore start with whatever spacing or keyword is needed to
                        // continue the statement built so far.
                        lcSqlmainstring += tcMainstring;
                        break;
                    #endregion
                    // Mode 2 reuses many of the mode 1 fragment keys, but in a different order and
                    // mixed with its own keys, so its result has a different shape from mode 1. An
                    // empty result here is returned empty, with no default row added.
                    case 2:
                        // These fragments are concatenated exactly as listed, so moving a shared
                        // key such as 1564645 from one mode to the other changes only that mode's
                        // statement.
                        lcSqlmainstring += ResourceStringTable.ReadString(1578803);
                        lcSqlmainstring += ResourceStringTable.ReadString(1564645);
                        lcSqlmainstring += ResourceStringTable.ReadString(24933);
                        lcSqlmainstring += ResourceStringTable.ReadString(1578916);
                        lcSqlmainstring += ResourceStringTable.ReadString(1579019);
                        lcSqlmainstring += ResourceStringTable.ReadString(1579060);
                        lcSqlmainstring += ResourceStringTable.ReadString(1579312);
                        lcSqlmainstring += ResourceStringTable.ReadString(30386);
                        lcSqlmainstring += ResourceStringTable.ReadString(1579355);
                        lcSqlmainstring += ResourceStringTable.ReadString(1579396);
                        lcSqlmainstring += ResourceStringTable.ReadString(1573783);
                        lcSqlmainstring += ResourceStringTable.ReadString(1573892);
                        lcSqlmainstring += ResourceStringTable.ReadString(1574001);
                        lcSqlmainstring += ResourceStringTable.ReadString(1574110);
                        lcSqlmainstring += ResourceStringTable.ReadString(1574219);
                        lcSqlmainstring += ResourceStringTable.ReadString(1575440);
                        lcSqlmainstring += ResourceStringTable.ReadString(1565128);
                        lcSqlmainstring += ResourceStringTable.ReadString(1565251);
                        lcSqlmainstring += ResourceStringTable.ReadString(1565383);
                        lcSqlmainstring += ResourceStringTable.ReadString(1565515);
                        lcSqlmainstring += ResourceStringTable.ReadString(1567491);
                        lcSqlmainstring += ResourceStringTable.ReadString(1570527);
                        lcSqlmainstring += ResourceStringTable.ReadString(1571551);
                        lcSqlmainstring += ResourceStringTable.ReadString(1570961);
                        lcSqlmainstring += ResourceStringTable.ReadString(1574328);
                        lcSqlmainstring += ResourceStringTable.ReadString(1574460);
                        lcSqlmainstring += ResourceStringTable.ReadString(1579453);
                        lcSqlmainstring += ResourceStringTable.ReadString(1575747);
                        lcSqlmainstring += ResourceStringTable.ReadString(1578417);
                        lcSqlmainstring += ResourceStringTable.ReadString(1579566);
                        // Mode 2 applies the firm and financial-year filters the same way as mode
                        // 1: null becomes empty and quotes are doubled.
                        lcSqlmainstring = lcSqlmainstring + ResourceStringTable.ReadString(1578542) + (loVelmera.gcFirmnumber ?? string.Empty).Replace("'", "''") + ResourceStringTable.ReadString(386);
                        lcSqlmainstring = lcSqlmainstring + ResourceStringTable.ReadString(1578635) + (loVelmera.gcFinancialyear ?? string.Empty).Replace("'", "''") + ResourceStringTable.ReadString(386);
                        // In mode 2 two more fixed fragments follow the financial-year filter and
                        // come before the optional exchange filter. In mode 1 the exchange filter
                        // follows the financial-year filter directly.
                        lcSqlmainstring += ResourceStringTable.ReadString(1579702);
                        lcSqlmainstring += ResourceStringTable.ReadString(1579834);
                        // The same whitespace-only test applies here: an empty or blank exchange
                        // code leaves the query unfiltered by exchange.
                        if (tcExchangecode.Trim() != string.Empty)
                        {
                            lcSqlmainstring = lcSqlmainstring + ResourceStringTable.ReadString(1578720) + tcExchangecode.Replace("'", "''") + ResourceStringTable.ReadString(386);
                        }
                        // The caller's text again closes the statement, so in both modes the
                        // caller controls whatever comes last in the query.
                        lcSqlmainstring += tcMainstring;
                        break;
                }

                

                // The adapter is stored on the passed object, not in a local, so each call
                // replaces any adapter left there by an earlier call. After this method returns,
                // that field holds the adapter for this query.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlmainstring, loVelmera.gcConn);
                // Fill runs the query over the already open connection and adds one DataTable row
                // per result row. Because the connection was open before the call, it is still
                // open afterwards.
                loVelmera.moDataadapter.Fill(loDatatable);

                // The default row is added only when mode 1 returns nothing. Mode 2, and mode 1
                // with at least one row, return exactly what the query produced.
                if (loDatatable.Rows.Count == 0 && tnAngleselection == 1)
                {
                    // NewRow takes the schema that Fill created, so each column name set below
                    // must exist in the result. A name that is missing, or a value that cannot be
                    // converted to the column type, throws and ends in the catch block.
                    loDatarow = loDatatable.NewRow();
                    // The selection column is set to a single space, which the default row also
                    // uses for its other text columns.
                    loDatarow["CSELECT"] = " ";
                    // The default row echoes the caller's exchange code exactly as given,
                    // untrimmed and without quote doubling, since it never goes into SQL.
                    loDatarow["EXCODE"] = tcExchangecode;
                    // tcOperation is used only here: it labels the default row with the caller's
                    // operation.
                    loDatarow["CAPPTYPE"] = tcOperation;
                    // Columns named through ReadString get either a fixed value from the resource
                    // table, a single space for text or zero for numbers. Each assignment names
                    // one column, so the order of these statements does not matter except where
                    // the same column is set twice, in which case the later value stays.
                    loDatarow[ResourceStringTable.ReadString(1579976)] = ResourceStringTable.ReadString(1579997);
                    loDatarow[ResourceStringTable.ReadString(1580006)] = ResourceStringTable.ReadString(662432);
                    // The financial year comes from the shared object without the quote doubling
                    // used for the query, so the row holds the raw value, which may be null.
                    loDatarow["CFINYEAR"] = loVelmera.gcFinancialyear;
                    loDatarow[ResourceStringTable.ReadString(1580034)] = ResourceStringTable.ReadString(168415);
                    loDatarow[ResourceStringTable.ReadString(1580047)] = ResourceStringTable.ReadString(169634);
                    loDatarow[ResourceStringTable.ReadString(1580070)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1580093)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1580112)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1580131)] = " ";
                    // Zero is assigned as an int and converted by the DataRow to the column's type
                    // when the row is filled.
                    loDatarow[ResourceStringTable.ReadString(1580144)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580153)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580164)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580175)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580006)] = ResourceStringTable.ReadString(1580198);
                    loDatarow[ResourceStringTable.ReadString(1580207)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580224)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580245)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1580272)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1580303)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1580334)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1580357)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1498549)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1580380)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580403)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1580426)] = ResourceStringTable.ReadString(168415);
                    loDatarow[ResourceStringTable.ReadString(1498558)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1580449)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1580466)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1580487)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580510)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580529)] = ResourceStringTable.ReadString(1498437);
                    loDatarow[ResourceStringTable.ReadString(1580548)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580567)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580588)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580611)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580636)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580651)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580672)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580695)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580714)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1580729)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580760)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580779)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580812)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580835)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580852)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580879)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1580912)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1580941)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1580964)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1580989)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1581018)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1581061)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1581120)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1581147)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1581172)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1581227)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1581240)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1581259)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1581286)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1581313)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1581338)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1581373)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1581408)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1581441)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1581474)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1581489)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1581532)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1581549)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1581568)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1581587)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1581606)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1581625)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1581644)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1581663)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1581682)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1581701)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1581722)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1581749)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1581786)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1581801)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1581840)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1581869)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1581908)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1581933)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1581962)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1581995)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1582032)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1582069)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1582110)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1582143)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1582166)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1582187)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1582228)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1582253)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1582286)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1582315)] = " ";
                    loDatarow[ResourceStringTable.ReadString(1582356)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1582395)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1582436)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1582487)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1582530)] = 0;
                    loDatarow[ResourceStringTable.ReadString(1582583)] = 0;
                    // The row is part of the table only after Rows.Add. From then on the count is
                    // 1, so the message below reports 1 even though the database returned nothing.
                    loDatatable.Rows.Add(loDatarow);
                }

                // The message is overwritten on every successful call, replacing any earlier error
                // text. For example, an empty mode 1 result gives "DataTable Loaded with 1", and
                // ten fetched rows give "DataTable Loaded with 10".
                loVelmera.gcErrormessage = "DataTable Loaded with " + loDatatable.Rows.Count.ToString();
                // The connection is left open on success, so the caller can keep using it.
                return loDatatable;
            }
            catch (Exception loError)
            {
                // The line number defaults to 0 and keeps that value when the stack trace has no
                // line information.
                lnError = 0;
                // Stack traces carry ":line N" markers only when line information is available.
                // Without a match, the reported line stays 0.
                if (Regex.IsMatch(loError.StackTrace, @":line \b\d+\b"))
                {
                    // A match that sits at the very start of the trace, with Index zero, is
                    // ignored, so the line number is read only from a marker that appears after
                    // some frame text.
                    if (Regex.Match(loError.StackTrace, @":line \b\d+\b").Index > 0)
                    {
                        lnError = Convert.ToInt32(Regex.Match(loError.StackTrace, @":line \b(\d+)\b").Groups[1].Value);
                    }
                }
                // The message joins the exception text, the current method name and the line
                // number found above. Callers read it through gcErrormessage after getting null.
                loVelmera.gcErrormessage = "Error................!" + loError.Message + Environment.NewLine + "Error in Method name : " + MethodBase.GetCurrentMethod().Name + " at Line : " + lnError;
                // The query text built up to the failure is written to the error log along with
                // the stack trace, the message and the firm number, so a failure during Fill shows
                // the exact SQL that was sent.
                loVelmera.WriteToErrorLog(ResourceStringTable.ReadString(1582612), loError.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, " ", lcSqlmainstring);
                // Any exception closes the shared connection. Because the method refuses to run on
                // a closed connection, the caller must reopen it before the next call.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // A null return is the only sign of failure that the caller sees, and the details
                // are in gcErrormessage and the error log.
                return null;
            }

        }
    }
}
