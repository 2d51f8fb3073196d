/*
 * Builds an Oracle query from text pieces read by id from ResourceStringTable, combined with
 * branch, sub-branch and client filters taken from the loVelmera session object. It runs that
 * query, then turns each returned row into a row of a second table whose columns come from a query
 * built from another id list. For each row it works out a PDF path from tcFilepath, the provider
 * code, the row's address4 value and the end date, and marks the row "Transferred" or "Not
 * Transferred" depending on whether that file exists. AppendResourceStrings joins the text for an
 * id array in array order, so the order of ids in the two static arrays is the order of text in
 * the SQL. The caller must open loVelmera.gcConn first; every exit after that check closes it, and
 * each failure returns null with a message in gcErrormessage.
 */
using System;
using System.Data;
using Oracle.DataAccess.Client;
using System.Security.Cryptography.X509Certificates;
using Chilkat;
using Brokerage;


namespace financialstatement
{
    public partial class financestmt
    {
        /// <summary>
        /// Fifty resource ids whose text, joined in this order, forms the column part of the main
        /// query. Angle selection 1 uses the list once; any other selection uses it in both halves
        /// of its two-part query, so reordering or editing it changes every variant.
        /// </summary>
        private static readonly int[] maSelectcolumnids =
        {
            291432, 757125, 757214, 757287, 757358, 757433, 757510, 288523, 288424, 288606,
            757591, 757721, 757851, 757981, 758102, 758215, 758310, 758435, 758585, 758735,
            758885, 759008, 759123, 759269, 759407, 759520, 759633, 772581, 759867, 759976,
            760067, 760174, 760310, 760403, 760496, 760611, 760726, 760841, 760975, 761105,
            761243, 761385, 761519, 761673, 761827, 761981, 291505, 772704, 772819, 762197
        };

        /// <summary>
        /// Twenty-two resource ids whose joined text is the second query, run only to fill
        /// loFinaldatatable. Its result columns give that table the names the per-row assignments
        /// further down write to. Any rows this query returns also stay in the table and reach the
        /// caller.
        /// </summary>
        private static readonly int[] maXmlftcolumnids =
        {
            292454, 292519, 292582, 292647, 292712, 292779, 292848, 292913, 292980, 293049, 293116,
            293177, 293244, 293307, 293374, 293443, 293488, 293549, 293610, 293681, 285542, 293742
        };

        /// <summary>
        /// Appends the resource text for each id to tcSqlstmt, first id first, and returns the
        /// result. An empty id array returns the input unchanged.
        /// </summary>
        private static string AppendResourceStrings(string tcSqlstmt, int[] taIds)
        {
            foreach (int lnId in taIds)
            {
                tcSqlstmt = tcSqlstmt + ResourceStringTable.ReadString(lnId);
            }
            return tcSqlstmt;
        }

        /// <summary>
        /// Returns one row per client row of the main query, or null in four cases: the connection
        /// is not open, the process is 32-bit on a 64-bit system, there are no rows, or any
        /// exception occurs. tnAngleselection 1 picks a single query and any other value picks a
        /// two-part one. tnSortorder 1 picks one ordering clause and any other value picks the
        /// other. tnOnlyclients 1 adds one more clause. A null or empty tcClientFilter adds a dated
        /// block bounded by tdStartdate and tdEnddate.
        /// </summary>
        public System.Data.DataTable Financedigitalclifilter(Velmera.branomex loVelmera, string tcClientFilter, int tnSortorder, System.DateTime tdStartdate, System.DateTime tdEnddate, int tnOnlyclients, int tnAngleselection, string tcClientnamefilter, string tcDigitalprovider, string tcFilepath, AldeRia.branomex loAldeRia)
        {

            // Declared outside the try so the catch block can pass whatever query text was built
            // so far to the error log.
            string lcSqlstmt = String.Empty;

            try
            {
                // The caller owns opening the connection. On this early return the message comes
                // from resource 1 and the connection is left as it is.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
                    return null;
                }

                // A 32-bit process on a 64-bit operating system is refused. The connection is
                // closed first, so the caller must reopen it before any further call.
                if (System.Environment.Is64BitOperatingSystem && !System.Environment.Is64BitProcess)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);

                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                string lcAnglebranchcodefilter;
                string lcBranchcodefilter;

                string lcBranchmstbranchcodefilter;
                string lcSubfamilyfilter;
                string lcClientnamefilter;
                // A null filter becomes empty, and each single quote is doubled (O'Neil becomes
                // O''Neil). This keeps a client value that is placed inside a quoted SQL literal
                // as one literal.
                string lcClientfilter = (tcClientFilter ?? String.Empty).Replace("'", "''");




                // All branch filters start empty. With empty filters the query has no branch
                // restriction, which is what happens unless gcBranchid starts with "0".
                lcAnglebranchcodefilter = "";
                lcBranchcodefilter = "";

                lcBranchmstbranchcodefilter = "";
                lcSubfamilyfilter = "";
                lcClientnamefilter = tcClientnamefilter;





                // An empty or null gcBranchid makes this test throw. Control then goes to the
                // catch block, and the method returns null.
                if (loVelmera.gcBranchid.Substring(0, 1) == "0")
                {
                    if (loVelmera.gcBranchid != "ALL")
                    {

                        // When gnSubho is 1, the branch filters are OR-lists built from
                        // gaSubbranchho. Otherwise each filter is a single equality on
                        // gcBranchcode.
                        if (loVelmera.gnSubho == 1)
                        {
                            int i;
                            // All three filters open with the text of resource 340 and then get
                            // one equality term per sub-branch. When a blank entry follows, the
                            // closing text of resource 400 is added and the loop stops. Example:
                            // {"A","B",""} gives 340 + " ldcmf.advisecode = 'A' or
                            // ldcmf.advisecode = 'B'" + 400.
                            lcAnglebranchcodefilter = ResourceStringTable.ReadString(340);
                            lcBranchcodefilter = ResourceStringTable.ReadString(340);
                            lcBranchmstbranchcodefilter = ResourceStringTable.ReadString(340);


                            i = 0;

                            // The bound of Length - 1 means the last array element is never added
                            // as a term. The lookahead at i + 1 always stays inside the array.
                            for (; i < loVelmera.gaSubbranchho.Length - 1; i++)
                            {
                                // The same code goes into three filters that differ only in their
                                // column reference: ldcmf.advisecode, asm.branchcode and an
                                // unqualified branchcode. Each filter is spliced into a different
                                // part of the query.
                                lcAnglebranchcodefilter = lcAnglebranchcodefilter + " ldcmf.advisecode = '" + loVelmera.gaSubbranchho[i] + "'";
                                lcBranchcodefilter = lcBranchcodefilter + " asm.branchcode = '" + loVelmera.gaSubbranchho[i] + "'";
                                lcBranchmstbranchcodefilter = lcBranchmstbranchcodefilter + " branchcode = '" + loVelmera.gaSubbranchho[i] + "'";

                                if (i + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[i + 1].Trim() != "")
                                    {
                                        lcAnglebranchcodefilter = lcAnglebranchcodefilter + " or ";
                                        lcBranchcodefilter = lcBranchcodefilter + " or ";
                                        lcBranchmstbranchcodefilter = lcBranchmstbranchcodefilter + " or ";
                                    }
                                    else
                                    {
                                        lcAnglebranchcodefilter = lcAnglebranchcodefilter + ResourceStringTable.ReadString(400);
                                        lcBranchcodefilter = lcBranchcodefilter + ResourceStringTable.ReadString(400);
                                        lcBranchmstbranchcodefilter = lcBranchmstbranchcodefilter + ResourceStringTable.ReadString(400);

                                        break;
                                    }
                                }
                            }
                            // When any of the eight flags is 1, a second OR-list over
                            // gaSubbranchcode is built, starting with " and ( ". The column is
                            // chosen by the first flag set in the order tested below, not the
                            // order tested here. For example, if gnDealerfilter and
                            // gnTeamleaderfilter are both 1, adv.advisecode is used. The final
                            // else case, ldmb.relmgrcode, is reached only when
                            // gnRelationshipfilter is the one flag set.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                i = 0;
                                lcSubfamilyfilter = lcSubfamilyfilter + " and ( ";
                                // This loop can reach the last element, and the guard at i + 1
                                // keeps the lookahead inside the array. The closing text of
                                // resource 400 is added only when a blank entry follows. Example:
                                // {"X",""} gives " and (  adv.Familycode = 'X'" + 400.
                                for (i = 0; i <= loVelmera.gaSubbranchcode.Length - 1; i++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcSubfamilyfilter = lcSubfamilyfilter + " adv.Familycode = '" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcSubfamilyfilter = lcSubfamilyfilter + " adv.Subfamily = '" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcSubfamilyfilter = lcSubfamilyfilter + " adv.advisecode = '" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcSubfamilyfilter = lcSubfamilyfilter + " adv.Curadvisecode = '" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // The cross-dealer term requires both advisecode and
                                        // Curadvisecode to equal the same code within one OR term.
                                        lcSubfamilyfilter = lcSubfamilyfilter + " adv.advisecode = '" + loVelmera.gaSubbranchcode[i] + "' and adv.Curadvisecode = '" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcSubfamilyfilter = lcSubfamilyfilter + " adv.Teamleader = '" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcSubfamilyfilter = lcSubfamilyfilter + " adv.Introducerid = '" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else
                                    {
                                        lcSubfamilyfilter = lcSubfamilyfilter + " ldmb.relmgrcode = '" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    if (i + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[i + 1].Trim() != "")
                                        {
                                            lcSubfamilyfilter = lcSubfamilyfilter + " or ";
                                        }
                                        else
                                        {
                                            lcSubfamilyfilter = lcSubfamilyfilter + ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }
                                }

                            }

                        }


                        else
                        {

                            // In the single-branch case, each filter starts with " and " and
                            // compares against gcBranchcode. The angle filter takes its closing
                            // text from resource 737813 rather than from a literal quote.
                            // lcSubfamilyfilter stays empty on this path.
                            lcAnglebranchcodefilter = " and ldcmf.advisecode = '" + loVelmera.gcBranchcode + ResourceStringTable.ReadString(737813);
                            lcBranchcodefilter = " and asm.branchcode = '" + loVelmera.gcBranchcode + "'";
                            lcBranchmstbranchcodefilter = " and branchcode  = '" + loVelmera.gcBranchcode + "'";
                        }
                    }

                }



                // Receives the rows of the main query. These rows drive the loop that builds the
                // output table.
                DataTable loDatatable = new DataTable();




                //Angel
                if (tnAngleselection == 1)
                {

                    // Angle selection 1 builds a single statement: header text, the column list
                    // from maSelectcolumnids, then the text of resource 762294.
                    lcSqlstmt = ResourceStringTable.ReadString(756784);
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(757042);
                    lcSqlstmt = AppendResourceStrings(lcSqlstmt, maSelectcolumnids);
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(762294);

                    // Without a client filter, a block limited by firm number and by the
                    // yyyy/MM/dd forms of tdStartdate and tdEnddate is inserted, with
                    // lcBranchcodefilter spliced in. The same emptiness test at the later check
                    // adds resource 763698, so both pieces appear together or not at all.
                    if (string.IsNullOrEmpty(tcClientFilter))
                    {
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(762436);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(754590);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(754657) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(755741) + tdStartdate.ToString("yyyy/MM/dd") + ResourceStringTable.ReadString(314563);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(762545) + tdEnddate.ToString("yyyy/MM/dd") + ResourceStringTable.ReadString(314563) + lcBranchcodefilter + ResourceStringTable.ReadString(13298);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(754454);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(754481);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(754590);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(754657) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(754722) + tdStartdate.ToString("yyyy/MM/dd") + ResourceStringTable.ReadString(314563);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(754799) + lcBranchcodefilter + ResourceStringTable.ReadString(13298);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(754818);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(754889);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(754958);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(755067);
                    }
                    // The firm number is closed by a literal quote. gnFinancialyear is inserted as
                    // a number between two resource pieces.
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(762624) + loVelmera.gcFirmnumber + "'";
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(762679);
                    // The angle filter and sub-family filter are appended back to back. Both are
                    // empty when no branch restriction applies.
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(762813) + lcAnglebranchcodefilter + lcSubfamilyfilter;
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(762938) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(763041);
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(763160);
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(763271) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(763360) + loVelmera.gcFirmnumber + "'";
                    // The escaped client filter and the raw client name filter are appended even
                    // when they are empty.
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(763419) + lcClientfilter;
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(763520) + lcClientnamefilter;

                    // Only the value 1 adds this clause. Every other value leaves the query
                    // unchanged.
                    if (tnOnlyclients == 1)
                    {

                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(763625);

                    }

                    if (string.IsNullOrEmpty(tcClientFilter))
                    {
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(763698);
                    }





                    // The ordering clause ends the statement. Value 1 picks resource 763787 and
                    // any other value picks 763852.
                    if (tnSortorder == 1)
                    {
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(763787);
                    }
                    else
                    {
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(763852);

                    }

                }
                else
                {
                    // Any other angle selection builds two statements joined by the text of
                    // resources 764819 and 764834. The first half follows the angle-1 shape but
                    // uses different header and date-block ids.
                    lcSqlstmt = ResourceStringTable.ReadString(756784);
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(763905);
                    lcSqlstmt = AppendResourceStrings(lcSqlstmt, maSelectcolumnids);
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(762294);

                    if (string.IsNullOrEmpty(tcClientFilter))
                    {
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(762436);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(754590);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(755674) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(763982) + tdStartdate.ToString("yyyy/MM/dd") + ResourceStringTable.ReadString(314563);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(764063) + tdEnddate.ToString("yyyy/MM/dd") + ResourceStringTable.ReadString(314563) + lcBranchcodefilter + ResourceStringTable.ReadString(13298);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(754454);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(754481);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(754590);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(754657) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(754722) + tdStartdate.ToString("yyyy/MM/dd") + ResourceStringTable.ReadString(314563);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(754799) + lcBranchcodefilter + ResourceStringTable.ReadString(13298);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(754818);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(754889);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(754958);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(764152);
                    }

                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(762624) + loVelmera.gcFirmnumber + "'";
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(764189);
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(764314) + lcAnglebranchcodefilter + lcSubfamilyfilter;
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(764431) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(764526);
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(764637);
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(764740) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(763360) + loVelmera.gcFirmnumber + "'";
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(763419) + lcClientfilter;
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(763520) + lcClientnamefilter;

                    if (tnOnlyclients == 1)
                    {

                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(763625);

                    }

                    if (string.IsNullOrEmpty(tcClientFilter))
                    {
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(763698);
                    }
                    // The second half starts here and repeats the full column list from
                    // maSelectcolumnids.
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(764819);
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(764834);
                    lcSqlstmt = AppendResourceStrings(lcSqlstmt, maSelectcolumnids);
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(764925);
                    // The second half's no-client block uses lcBranchmstbranchcodefilter, the
                    // unqualified branchcode form, and closes with resource 749953 instead of
                    // 13298.
                    if (string.IsNullOrEmpty(tcClientFilter))
                    {
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(765087);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(98131);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(765200) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(772932) + tdStartdate.ToString("yyyy/MM/dd") + ResourceStringTable.ReadString(314563);
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(773007) + tdEnddate.ToString("yyyy/MM/dd") + ResourceStringTable.ReadString(314563) + lcBranchmstbranchcodefilter + ResourceStringTable.ReadString(749953);
                    }

                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(762624) + loVelmera.gcFirmnumber + "'";
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(764189);
                    // In the second half, every occurrence of resource 765336's text in the angle
                    // filter is replaced by resource 606701's text before splicing. The sub-family
                    // filter is appended unchanged.
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(764314) + lcAnglebranchcodefilter.Replace(ResourceStringTable.ReadString(765336), ResourceStringTable.ReadString(606701)) + lcSubfamilyfilter;
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(764431) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(764526);
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(764637);
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(764740) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(763360) + loVelmera.gcFirmnumber + "'";
                    // The second half prefixes the client filters with resources 765383 and 765494
                    // instead of the ids used in the first half.
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(765383) + lcClientfilter;
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(765494) + lcClientnamefilter;

                    if (tnOnlyclients == 1)
                    {

                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(763625);

                    }
                    if (string.IsNullOrEmpty(tcClientFilter))
                    {
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(763698);
                    }



                    // The ordering clause is added once, after both halves, chosen from resources
                    // 765609 and 765634.
                    if (tnSortorder == 1)
                    {
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(765609);
                    }
                    else
                    {
                        lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(765634);

                    }

                }

                // The adapter is stored on loVelmera and is replaced again for the second query.
                // The connection is already open here, so Fill uses it as it is.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstmt, loVelmera.gcConn);

                loVelmera.moDataadapter.Fill(loDatatable);


                // An empty result closes the connection and returns null, the same as an error.
                // Only gcErrormessage tells the two cases apart.
                if (loDatatable.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = "There are no records";

                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }


                // lcSqlstmt is reset, so an error from here on logs the second query rather than
                // the main one. If a column assigned below is missing from this query's result,
                // the DataRow indexer throws and the catch block returns null.
                DataTable loFinaldatatable = new System.Data.DataTable();
                lcSqlstmt = "";
                lcSqlstmt = AppendResourceStrings(lcSqlstmt, maXmlftcolumnids);


                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstmt, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loFinaldatatable);


                string lcfilepath;
                // Builds one output row per main-query row, kept in the same order as the main
                // query returned them.
                for (var i = 0; i <= loDatatable.Rows.Count - 1; i++)
                {

                    lcfilepath = string.Empty;
                    if (tnAngleselection == 1)
                    {
                        // A null tcDigitalprovider throws here. The path is plain concatenation,
                        // so tcFilepath needs its own trailing backslash. Example for "ND48" with
                        // tcFilepath "D:\out\" and address4 "C1": "D:\out\" + fixed folder +
                        // "\C1\" + end date as yyyyMMdd + "\C1.pdf".
                        var distributorCode = tcDigitalprovider.Trim();
                        switch (distributorCode)
                        {
                            case "ND48":
                                lcfilepath =  tcFilepath + @"Angelone\" + Convert.ToString(loDatatable.Rows[i]["address4"]).Trim() + @"\" + tdEnddate.ToString("yyyyMMdd") + @"\" + Convert.ToString(loDatatable.Rows[i]["address4"]).Trim() + @".pdf";

                                break;

                            case "ND50":
                                // "ND50" paths include the 1-based row position i + 1. Because
                                // rows are numbered in query order, tnSortorder changes which file
                                // each client is matched with.
                                lcfilepath = tcFilepath + Convert.ToString(loDatatable.Rows[i]["address4"]).Trim() + ResourceStringTable.ReadString(773220) + (i + 1).ToString().Trim() + @"\" + tdEnddate.ToString("yyyyMMdd") + @".pdf";

                                break;

                            default:
                                // Any other provider code appends address4 straight after the
                                // yyyyMMdd end date, with no separator between them.
                                lcfilepath = tcFilepath + ResourceStringTable.ReadString(773235) + tdEnddate.ToString("yyyyMMdd") + Convert.ToString(loDatatable.Rows[i]["address4"]).Trim() + @".pdf";
                                break;

                        }


                    }
                    else
                    {
                        // The same three cases as the angle-1 branch. Only the middle path text
                        // differs, read from resources 773248, 773273 and 773298.
                        var distributorCode = tcDigitalprovider.Trim();
                        switch (distributorCode)
                        {
                            case "ND48":
                                lcfilepath = tcFilepath + ResourceStringTable.ReadString(773248) + Convert.ToString(loDatatable.Rows[i]["address4"]).Trim() + @"\" + tdEnddate.ToString("yyyyMMdd") + @"\" + Convert.ToString(loDatatable.Rows[i]["address4"]).Trim() + @".pdf";

                                break;

                            case "ND50":
                                lcfilepath = tcFilepath + Convert.ToString(loDatatable.Rows[i]["address4"]).Trim() + ResourceStringTable.ReadString(773273) + (i + 1).ToString().Trim() + @"\" + tdEnddate.ToString("yyyyMMdd") + @".pdf";

                                break;

                            default:
                                lcfilepath = tcFilepath + ResourceStringTable.ReadString(773298) + tdEnddate.ToString("yyyyMMdd") + Convert.ToString(loDatatable.Rows[i]["address4"]).Trim() + @".pdf";
                                break;

                        }


                    }





                    // The new row takes its columns from loFinaldatatable, so every name written
                    // below must exist in the second query's result.
                    DataRow dr = loFinaldatatable.NewRow();


                    // The output uses gcFinancialyear, while the queries above use
                    // gnFinancialyear.
                    dr["firmnumber"] = loVelmera.gcFirmnumber;
                    dr["financialyear"] = loVelmera.gcFinancialyear;

                    // The address4 value copied here is the same value used to build the file
                    // path.
                    dr[ResourceStringTable.ReadString(293857)] = loDatatable.Rows[i]["address4"];
                    dr[ResourceStringTable.ReadString(293874)] = loDatatable.Rows[i][ResourceStringTable.ReadString(286051)];
                    // These columns get fixed values: the text of resource 773321, the end date,
                    // empty strings and zero.
                    dr[ResourceStringTable.ReadString(293891)] = ResourceStringTable.ReadString(773321);
                    dr[ResourceStringTable.ReadString(293919)] = tdEnddate;
                    dr[ResourceStringTable.ReadString(293938)] = "";
                    dr[ResourceStringTable.ReadString(171652)] = "";
                    dr[ResourceStringTable.ReadString(169611)] = 0;
                    dr[ResourceStringTable.ReadString(293957)] = lcfilepath;
                    dr[ResourceStringTable.ReadString(293976)] = "";
                    dr[ResourceStringTable.ReadString(293989)] = "";
                    // Where the source and target ids match, the value is copied into a column of
                    // the same name. Ids 294044, 294106 and 294136 are copied into columns with
                    // other names.
                    dr[ResourceStringTable.ReadString(294008)] = loDatatable.Rows[i][ResourceStringTable.ReadString(294008)];
                    dr[ResourceStringTable.ReadString(294025)] = loDatatable.Rows[i][ResourceStringTable.ReadString(294044)];
                    dr[ResourceStringTable.ReadString(294061)] = loDatatable.Rows[i][ResourceStringTable.ReadString(294061)];
                    dr[ResourceStringTable.ReadString(294074)] = 0;
                    dr[ResourceStringTable.ReadString(294093)] = loDatatable.Rows[i][ResourceStringTable.ReadString(294106)];
                    dr[ResourceStringTable.ReadString(294121)] = loDatatable.Rows[i][ResourceStringTable.ReadString(294136)];
                    dr[ResourceStringTable.ReadString(294159)] = loDatatable.Rows[i][ResourceStringTable.ReadString(294159)];

                    // File.Exists also returns false for a path it cannot check, such as an
                    // unreadable one. Such a path is reported as "Not Transferred".
                    bool exists = System.IO.File.Exists(lcfilepath);

                    if (!exists)
                    {
                        dr["filemoved"] = "Not Transferred";
                    }
                    else
                    {
                        dr["filemoved"] = "Transferred";
                    }

                    loFinaldatatable.Rows.Add(dr);
                }

                // The connection is closed on the success path, like every other exit after the
                // first check.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // DefaultView.ToTable returns a new table holding the rows visible in the view. No
                // filter or sort is set, so the copy keeps insertion order, including any rows the
                // second query itself returned.
                return loFinaldatatable.DefaultView.ToTable();
            }
            catch (Exception loEr)
            {
                // lcLinenumber stays empty unless the stack-trace match below sets it.
                String lcLinenumber = String.Empty;

                if (System.Text.RegularExpressions.Regex.IsMatch(loEr.StackTrace, @"^([a-zA-Z0-9# \.\-\s]+)(:[0-9]{3,})"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(loEr.StackTrace, @"^([a-zA-Z0-9# \.\-\s]+)(:[0-9]{3,})").Index > 0)
                    {
                        lcLinenumber = loEr.StackTrace.Substring(loEr.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6);
                    }

                }

                // The message combines the exception text with the method name found by
                // reflection.
                loVelmera.gcErrormessage = "ERROR : " + loEr.Message + System.Environment.NewLine + "FUNCTION : " + System.Reflection.MethodBase.GetCurrentMethod().Name + ": LINE " + lcLinenumber;

                // The log receives lcSqlstmt. This is the main query, or as much of it as was
                // built, if the failure came before the second query was set up, and the second
                // query's text afterwards.
                loVelmera.WriteToErrorLog (System.Reflection.MethodBase.GetCurrentMethod().Name, loEr.StackTrace, loVelmera.gcErrormessage,"", ResourceStringTable.ReadString(13298), lcSqlstmt);




                // The connection is closed here as well, so every failure after the first check
                // leaves it closed before null is returned.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                return null;
            }

        }

    }
}
