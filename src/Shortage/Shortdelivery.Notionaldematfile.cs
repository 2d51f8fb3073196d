/*
 * Builds one long Oracle SQL statement from numbered resource fragments, caller-supplied filter
 * text and clauses scoped to the login in loVelmera, then writes the result rows to CSV files. A
 * new file starts each time clg_subbroker_id changes from one row to the next. Before querying it
 * checks the connection, process bitness, each filter and tcShortagecriteria, and it asks
 * loAldeRia.getSettlementmaster to validate the settlement. Every failure leaves its reason in
 * loVelmera.gcErrormessage and returns null, closing the connection if it is open. On success it
 * returns a copy of the rows, and tblFilename lists the files written after the rows read from
 * tmp_filename.
 */
#pragma warning disable RCS1036

using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Brokerage;
using Oracle.DataAccess.Client;

namespace Shortage
{
    public partial class Shortdelivery
    {
        /// <summary>
        /// Expects loVelmera.gcConn to be open on entry and closes it on every exit after the first
        /// check. The result is either null, with the reason in loVelmera.gcErrormessage, or a copy
        /// of every row the query returned. That includes rows that produced no CSV line.
        /// </summary>
        public DataTable Notionaldematfile(int tnAngleselection, int tnDatasessionid, string tcBackend, string tcMainstring, string tcSubstring, string tcShortagecriteria, string tcExchangecode, string tcBooktypecode, int tnStartsettlement, string tcNodelfilter, string tcPhysicalfilter, string tcDematfilter, Velmera.branomex loVelmera, string tcSettlementfilter, AldeRia.branomex loAldeRia, out DataTable tblFilename, string tcFilepath, DateTime tdTransactiondate)
        {
            // The out parameter is assigned before any early return, so callers get an empty table
            // on validation failures. The catch block replaces it with null.
            tblFilename = new DataTable();
            // This stays null until the query is assembled, so a folder-creation failure logs null
            // as the statement.
            string lcSqlstatement = null;
            string lcFilename;
            string lcSubho;
            string lcSubbranch;
            string lcFamily;
            string lcSubfamily;
            string lcDealer;
            string lcIntroducer;
            // The writer is declared outside the try block so that the catch block can close a
            // half-written file.
            StreamWriter loWriter = null;
            try
            {
                // Unlike every later exit, this one does not try to close the connection, because
                // it is not open.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = ("ERROR_2 OPENING THE CONNECTION - Notionaldematfile ");
                    return null;
                }

                // Checking if O.S. & connection objects are of same bit type
                if (Environment.Is64BitOperatingSystem == true)
                {
                    // The check only applies on a 64-bit OS: a 32-bit process there is rejected.
                    // On a 32-bit OS the check is skipped entirely.
                    if ((Environment.Is64BitProcess == false))
                    {
                        loVelmera.gcErrormessage = ("Both Operating system & connection object bit type is not same.");
                        if ((loVelmera.gcConn.State == ConnectionState.Open))
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }

                // The four filters are appended to the SQL as given, so each must hold real text.
                // An empty one stops the run before any query.
                if (string.IsNullOrEmpty(tcSettlementfilter))
                {
                    loVelmera.gcErrormessage = ("Settlement filter not found. Please contact software support.");
                    if ((loVelmera.gcConn.State == ConnectionState.Open))
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                if (string.IsNullOrEmpty(tcNodelfilter))
                {
                    loVelmera.gcErrormessage = ("Consumer filter not found. Please contact software support.");
                    if ((loVelmera.gcConn.State == ConnectionState.Open))
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                if (string.IsNullOrEmpty(tcPhysicalfilter))
                {
                    loVelmera.gcErrormessage = ("Exchnage filter not found. Please contact software support.");
                    if ((loVelmera.gcConn.State == ConnectionState.Open))
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                if (string.IsNullOrEmpty(tcDematfilter))
                {
                    loVelmera.gcErrormessage = ("Demat filter not found. Please contact software support.");
                    if ((loVelmera.gcConn.State == ConnectionState.Open))
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                // Only the exact, case-sensitive value "Y" is accepted. Any other value, including
                // "y" or null, aborts.
                if ((tcShortagecriteria != "Y"))
                {
                    loVelmera.gcErrormessage = ("Issue with parameter tcShortagecriteria - Notionaldematfile .  Contact Software Support");
                    if ((loVelmera.gcConn.State == ConnectionState.Open))
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                // getSettlementmaster reports through loVelmera.gcErrormessage. A message
                // beginning with "No" counts as success, and any other message is left in place as
                // the failure reason. A null message, or one shorter than two characters, throws
                // here and is handled by the catch block.
                loAldeRia.getSettlementmaster(tnDatasessionid, 5, tcExchangecode, tcBooktypecode, tnStartsettlement, System.DateTime.Now, loVelmera);
                if ((loVelmera.gcErrormessage.Substring(0, 2) != "No"))
                {
                    if ((loVelmera.gcConn.State == ConnectionState.Open))
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                string lcFilepath;
                // A blank or all-space path falls back to the system temp folder. Any other path
                // is used trimmed.
                if ((tcFilepath.Trim() == ""))
                {
                    lcFilepath = Path.GetTempPath();
                }
                else
                {
                    lcFilepath = tcFilepath.Trim();
                }

                // A missing folder is created. If creation fails, the error is logged with the
                // firm number and the method returns null.
                if ((Directory.Exists(lcFilepath) == false))
                {
                    try
                    {
                        Directory.CreateDirectory(lcFilepath);
                    }
                    catch (Exception ex)
                    {
                        loVelmera.gcErrormessage = ("Physical Folder path not found. " + lcFilepath + " ");
                        loVelmera.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, "", lcSqlstatement);
                        if ((loVelmera.gcConn.State == ConnectionState.Open))
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }

                // All six clauses start empty, so the SQL fragments they follow are still appended
                // when no scoping applies. lcIntroducer is not assigned again in this method.
                lcSubho = string.Empty;
                lcSubbranch = string.Empty;
                lcFamily = string.Empty;
                lcSubfamily = string.Empty;
                lcDealer = string.Empty;
                lcIntroducer = string.Empty;
                // Scoping clauses are built only for branch ids starting with "*" other than "*P".
                // Any other id, including "*P", leaves them empty. An empty gcBranchid throws
                // here.
                if (loVelmera.gcBranchid.Substring(0, 1) == "*")
                {
                    if (loVelmera.gcBranchid != "*P")
                    {
                        // With gnSubho set, the clauses become OR lists over gaSubbranchho.
                        // Otherwise each is a single comparison against gcBranchcode, as in the
                        // else branch below.
                        if ((loVelmera.gnSubho == 1))
                        {
                            int lnCounter = 1;
                            lcSubho = "( ";
                            lcSubbranch = "( ";
                            lcFamily = "( ";
                            lcSubfamily = "( ";
                            // Lists of up to 75 entries, or any list under an individual login,
                            // are spelled out inline. Longer lists instead use a resource-built
                            // clause keyed on firm number and user id.
                            if ((loVelmera.gaSubbranchho.Length <= 75) | (loVelmera.gnIndividuallogin == 1))
                            {
                                lnCounter = 0;
                                // Each entry adds one comparison per clause. A non-blank next
                                // entry adds " OR ", while a blank next entry closes the
                                // parenthesis and stops the loop. For example, entries "A", "B",
                                // "" give lcSubho = "( e.clg_subbroker_id = '*JA'  OR
                                // e.clg_subbroker_id = '*JB'  ) ".
                                while (lnCounter <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    // lcSubho and lcSubbranch prefix the id with *J, and lcFamily
                                    // compares it bare. lcSubfamily compares the first
                                    // space-separated word of clg_sub_ac_sh_name.
                                    lcSubho = lcSubho + "e.clg_subbroker_id = '*J" + Quotesql(loVelmera.gaSubbranchho[lnCounter]) + "' ";
                                    lcSubbranch = lcSubbranch + "c.clg_subbroker_id = '*J" + Quotesql(loVelmera.gaSubbranchho[lnCounter]) + "' ";
                                    lcFamily = lcFamily + "c.clg_subbroker_id = '" + Quotesql(loVelmera.gaSubbranchho[lnCounter]) + "' ";
                                    lcSubfamily = lcSubfamily + "split_part(c.clg_sub_ac_sh_name, ' ', 1) = '" + Quotesql(loVelmera.gaSubbranchho[lnCounter]) + "' ";
                                    if ((lnCounter + 1 <= loVelmera.gaSubbranchho.Length - 1))
                                    {
                                        if ((loVelmera.gaSubbranchho[lnCounter + 1].Trim() != string.Empty))
                                        {
                                            lcSubho = lcSubho + " OR ";
                                            lcSubbranch = lcSubbranch + " OR ";
                                            lcFamily = lcFamily + " OR ";
                                            lcSubfamily = lcSubfamily + " OR ";
                                        }
                                        else
                                        {
                                            lcSubho = lcSubho + " ) ";
                                            lcSubbranch = lcSubbranch + " ) ";
                                            lcFamily = lcFamily + " ) ";
                                            lcSubfamily = lcSubfamily + " ) ";
                                            break;
                                        }
                                    }
                                    lnCounter++;
                                }
                            }
                            else
                            {
                                lcSubho = ResourceStringTable.ReadString(468443) + ResourceStringTable.ReadString(174369) + Quotesql(loVelmera.gcFirmnumber) + ResourceStringTable.ReadString(174442) + Quotesql(loVelmera.gcUserid) + "' " + ResourceStringTable.ReadString(174503);
                                lcSubbranch = ResourceStringTable.ReadString(461580) + ResourceStringTable.ReadString(174369) + Quotesql(loVelmera.gcFirmnumber) + ResourceStringTable.ReadString(174442) + Quotesql(loVelmera.gcUserid) + "' " + ResourceStringTable.ReadString(174503);
                                lcFamily = ResourceStringTable.ReadString(1764785) + ResourceStringTable.ReadString(174369) + Quotesql(loVelmera.gcFirmnumber) + ResourceStringTable.ReadString(174442) + Quotesql(loVelmera.gcUserid) + "' " + ResourceStringTable.ReadString(174503);
                                lcSubfamily = ResourceStringTable.ReadString(572326) + ResourceStringTable.ReadString(174369) + Quotesql(loVelmera.gcFirmnumber) + ResourceStringTable.ReadString(174442) + Quotesql(loVelmera.gcUserid) + "' " + ResourceStringTable.ReadString(174503);
                            }

                            // If any of the eight filter flags is set, lcDealer is built from
                            // gaSubbranchcode. The first flag that matches in the chain below
                            // picks the compared column for every entry. When only
                            // gnRelationshipfilter is set, the final else applies and
                            // sbma_login_id is compared.
                            if ((loVelmera.gnFamilyfilter == 1) | (loVelmera.gnSubFamilyfilter == 1) | (loVelmera.gnDealerfilter == 1) | (loVelmera.gnTeamleaderfilter == 1) | (loVelmera.gnIntroducerfilter == 1) | (loVelmera.gnRelationshipfilter == 1) | (loVelmera.gnCurDealerfilter == 1) | (loVelmera.gnCrossdealerfilter == 1))
                            {
                                lnCounter = 0;
                                lcDealer = lcDealer + "( ";
                                lnCounter = 0;
                                while (lnCounter <= loVelmera.gaSubbranchcode.Length - 1)
                                {
                                    if ((loVelmera.gnFamilyfilter == 1))
                                    {
                                        lcDealer = lcDealer + "z.clg_subbroker_id = '" + Quotesql(loVelmera.gaSubbranchcode[lnCounter]) + "' ";
                                    }
                                    else if ((loVelmera.gnSubFamilyfilter == 1))
                                    {
                                        lcDealer = lcDealer + "split_part(z.clg_sub_ac_sh_name, ' ', 1) = '" + Quotesql(loVelmera.gaSubbranchcode[lnCounter]) + "' ";
                                    }
                                    else if ((loVelmera.gnDealerfilter == 1))
                                    {
                                        lcDealer = lcDealer + "z.trm_login_id = '" + Quotesql(loVelmera.gaSubbranchcode[lnCounter]) + "' ";
                                    }
                                    else if ((loVelmera.gnCurDealerfilter == 1))
                                    {
                                        lcDealer = lcDealer + "j.login_id = '" + Quotesql(loVelmera.gaSubbranchcode[lnCounter]) + "' ";
                                    }
                                    else if ((loVelmera.gnCrossdealerfilter == 1))
                                    {
                                        // A cross-dealer entry matches rows whose trm_login_id
                                        // equals the code while sbma_login_id differs from it.
                                        lcDealer = lcDealer + "z.trm_login_id = '" + Quotesql(loVelmera.gaSubbranchcode[lnCounter]) + "' and z.sbma_login_id <> '" + Quotesql(loVelmera.gaSubbranchcode[lnCounter]) + "' ";
                                    }
                                    else if ((loVelmera.gnTeamleaderfilter == 1))
                                    {
                                        lcDealer = lcDealer + "upper(trim(h.relationship_person)) = '" + Quotesql(loVelmera.gaSubbranchcode[lnCounter]) + "' ";
                                    }
                                    else if ((loVelmera.gnIntroducerfilter == 1))
                                    {
                                        lcDealer = lcDealer + "upper(trim(i.relationship_person)) = '" + Quotesql(loVelmera.gaSubbranchcode[lnCounter]) + "' ";
                                    }
                                    else
                                    {
                                        lcDealer = lcDealer + "z.sbma_login_id = '" + Quotesql(loVelmera.gaSubbranchcode[lnCounter]) + "' ";
                                    }

                                    // The same separator rule as the list above: " OR " before a
                                    // non-blank next code, or a closing parenthesis and a stop at
                                    // a blank one.
                                    if ((lnCounter + 1 <= loVelmera.gaSubbranchcode.Length - 1))
                                    {
                                        if ((loVelmera.gaSubbranchcode[lnCounter + 1].Trim() != string.Empty))
                                        {
                                            lcDealer = lcDealer + " OR ";
                                        }
                                        else
                                        {
                                            lcDealer = lcDealer + " ) ";
                                            break;
                                        }
                                    }
                                    lnCounter++;
                                }
                            }
                        }
                        else
                        {
                            // Without gnSubho there is one comparison per clause against
                            // gcBranchcode. Here lcSubho compares sbma_login_id, lcFamily compares
                            // the first word of the short name and lcSubfamily compares long_name.
                            // lcDealer stays empty.
                            lcSubho = "e.sbma_login_id = '" + Quotesql(loVelmera.gcBranchcode) + "' ";
                            lcSubbranch = "c.clg_subbroker_id = '" + Quotesql(loVelmera.gcBranchcode) + "' ";
                            lcFamily = "split_part(c.clg_sub_ac_sh_name, ' ', 1) = '" + Quotesql(loVelmera.gcBranchcode) + "' ";
                            lcSubfamily = "c.long_name = '" + Quotesql(loVelmera.gcBranchcode) + "' ";
                        }
                    }
                }

                var loNodetable = new DataTable();
                // Appends run in SQL text order, so moving or dropping one changes the statement's
                // structure. Values are spliced between fragments. Each gnFinancialyear is
                // inserted unquoted and is followed by fragment 13298.
                lcSqlstatement = ResourceStringTable.ReadString(1765347);
                lcSqlstatement = Appendsqltext(lcSqlstatement, 2083828, 2083939, 1765546, 1765619, 1556996, 2084012, 1765694, 412010, 1765925, 74538, 347708, 1766071, 1766241, 71987, 1766298, 72431, 72388, 1766446, 1766533, 1766606, 1766744, 1766904, 32787, 1766967, 1767068, 166661, 1767131, 1767174, 1767225, 1767361, 1767438, 1767537, 1767634, 1767731, 1767826);
                // The firm number is put inside single quotes with embedded quotes doubled.
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1767893) + Quotesql(loVelmera.gcFirmnumber) + "' ";
                // The consumer filter is inserted as given, so it must be complete SQL text that
                // fits at this point.
                lcSqlstatement = lcSqlstatement + tcNodelfilter;
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1767972);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1768077) + Quotesql(loVelmera.gcFirmnumber) + "' ";
                lcSqlstatement = Appendsqltext(lcSqlstatement, 1768189, 1768252, 1768351, 1768448);
                // When lcSubbranch is empty, only its preceding fragment ends up in the statement.
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1768541) + lcSubbranch;
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1768638) + tcSettlementfilter;
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1768729);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1768804) + lcIntroducer;
                lcSqlstatement = Appendsqltext(lcSqlstatement, 665778, 1769085, 665835, 665945, 2084099, 1769142, 1769297, 811564, 1769364, 1769471, 1311543, 1769540, 1769589, 1769622, 1766298, 72431, 72388, 1766446, 1769659, 1769720, 1769807, 1769910, 468292, 1781784, 1781805, 1781890, 1781971, 1782054, 2084160, 1782135, 1782384, 1782441, 32787, 1782532, 1782639, 33000, 1767131, 1782682, 1782731);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1863935) + Quotesql(loVelmera.gcFirmnumber) + "' ";
                lcSqlstatement = Appendsqltext(lcSqlstatement, 2084249, 1864317);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1864410) + lcIntroducer;
                lcSqlstatement = Appendsqltext(lcSqlstatement, 2084356, 1864115);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(655144) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(2084459);
                // The exchange filter is inserted here and again further down, once in each of two
                // parts of the statement.
                lcSqlstatement = lcSqlstatement + tcPhysicalfilter;
                lcSqlstatement = Appendsqltext(lcSqlstatement, 358726, 1784016, 1784067, 558153, 2084534, 1784120, 24933, 1784257, 1784360, 25179, 1784399, 1784438, 1784463, 1784618, 1784639, 1781890, 1781971, 1782054, 2084160, 1782135, 1782384, 1782441, 32787, 1782532, 1782639, 33000, 1767131, 1782682, 1782731);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1782881) + Quotesql(loVelmera.gcFirmnumber) + "' ";
                lcSqlstatement = Appendsqltext(lcSqlstatement, 1783058, 1783157);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1783242) + lcIntroducer;
                lcSqlstatement = Appendsqltext(lcSqlstatement, 1783702, 1784759);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(22182) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1783882);
                lcSqlstatement = lcSqlstatement + tcPhysicalfilter;
                lcSqlstatement = Appendsqltext(lcSqlstatement, 358726, 1784846, 1784067, 558153, 2084585, 1784120, 24933, 1784257, 1784360, 25179, 1784399, 1784438, 1784463, 1784948, 1784977, 101336, 1785149, 1782054, 2084160, 1785226, 1785380, 1785471, 71987, 1785548, 1785734, 72388, 72431, 1785803, 32787, 1785870, 1782639, 1785971, 1782639, 33000, 1767131, 1786167, 1786216);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(21713) + Quotesql(loVelmera.gcFirmnumber) + "' ";
                // The demat filter also appears twice. Both copies must stay in step with their
                // surrounding fragments.
                lcSqlstatement = lcSqlstatement + tcDematfilter;
                lcSqlstatement = Appendsqltext(lcSqlstatement, 100130, 1786504, 1786577, 1786652);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(21998) + lcIntroducer;
                // lcFamily is used in two places, after fragment 22091 here and after fragment
                // 1787017 later.
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(22091) + lcFamily;
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(22182) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlstatement = Appendsqltext(lcSqlstatement, 1787017, 1787159, 1787250, 1787325, 1787406, 1787499, 1787576, 1787687, 1787780, 313858, 1526704, 1526659, 1787881, 1787926, 2084638, 783499, 2084691, 777809, 1788090, 1788185, 1788222, 1788185, 119114, 1788412, 1788449, 1788470, 1788535, 1784977, 101336, 1785149, 1782054, 2084160, 1785226, 1785380, 101456, 71987, 1785548, 1788564, 72388, 72431, 1788633, 32787, 1785870, 1788702, 1785971, 1788702, 33000, 1767131, 1786167, 1786216);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(21713) + Quotesql(loVelmera.gcFirmnumber) + "' ";
                lcSqlstatement = lcSqlstatement + tcDematfilter;
                lcSqlstatement = Appendsqltext(lcSqlstatement, 100130, 1786504, 1788745, 1786652);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(21998) + lcIntroducer;
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(22091);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(22182) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1787017) + lcFamily;
                lcSqlstatement = Appendsqltext(lcSqlstatement, 1787159, 1787250, 1787325, 1787406, 1787499, 1787576, 1787687, 1787780, 313858, 1526704, 1526659, 1787881, 1787926, 2084638, 2084691, 783499, 777809, 1788090, 1788828, 1788222, 1788828, 119114, 1788412, 1788449, 2084740, 2084793, 2084830, 2084937, 2085040, 2085139, 2085248, 2085359, 2085472, 2085577, 2085668, 2085791, 2085933, 2086067, 2086142, 2086239, 127239, 2086358, 2086510);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(2086716) + Quotesql(loVelmera.gcFirmnumber) + "' ";
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(2086846) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlstatement = Appendsqltext(lcSqlstatement, 2086982, 2087160, 2087320, 2087488, 2087640, 2087812, 2087984, 1788916, 1789058, 1789129, 1789204, 1789279, 1789362, 1789477, 1789548, 1789617, 1789686, 1789763, 1789870, 1789943, 1790014, 1790085, 1790164, 1790271, 1790344, 1790415, 1790486, 1790565, 2088089, 2088170, 2088249, 2088328, 2088415, 1790672, 1790749, 1790824, 1790899, 1790982, 46908, 1792008, 46987, 1792081, 1792158, 1792225, 1792300, 1792379, 1129991, 1129890, 1792462, 1792571, 1112201, 2088538, 2088629, 1793668, 1793749, 1793838, 1793907, 1793974, 1794041, 1794116, 1794215, 1794292, 1794367, 1794442, 1794525, 1794642, 1794739, 1794840, 1794951, 1795117, 1795206, 1795299, 1795406, 1795560, 2088728, 1796611, 1796638, 1796695, 1796806, 1796911, 1797012, 1797129, 1797234, 1797343, 1797448, 1797505, 1797679, 1797841, 1797997, 1798167, 1798337, 1798519, 1798697, 1798762, 1798984, 1799188, 1799384, 1799616, 1799830, 1800044, 1800266, 1800331, 1800601, 1800847, 1801083, 1801363, 1801619, 1801877, 1802696, 1802755);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(2088896) + Quotesql(loVelmera.gcFirmnumber) + "' ";
                lcSqlstatement = Appendsqltext(lcSqlstatement, 1803372, 1803433);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(2088967) + Quotesql(loVelmera.gcFirmnumber) + "' ";
                lcSqlstatement = Appendsqltext(lcSqlstatement, 2089040, 1805014);
                // The dealer OR list goes straight after the financial-year fragment. When no
                // filter flag is set it is empty.
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(2089087) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298) + lcDealer;
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(2089158) + Quotesql(loVelmera.gcFirmnumber) + "' ";
                lcSqlstatement = Appendsqltext(lcSqlstatement, 2089227, 2089288, 2089584);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(2089653) + Quotesql(loVelmera.gcFirmnumber) + "' ";
                lcSqlstatement = Appendsqltext(lcSqlstatement, 2089722, 1805641, 1805684, 1805779, 1805880);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(2089990) + Quotesql(loVelmera.gcFirmnumber) + "' ";
                lcSqlstatement = Appendsqltext(lcSqlstatement, 1806086, 1806177, 1281987, 1806284, 1806359, 1806611, 1806743, 1806905);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1806998) + Quotesql(loVelmera.gcFirmnumber) + "' ";
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1807203) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlstatement = Appendsqltext(lcSqlstatement, 1807372, 1807485, 1807526, 1808954, 1809235, 290793, 2090073);

                // The adapter replaces the one stored on loVelmera. Fill uses the already-open
                // connection and leaves it open.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstatement, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loNodetable);
                // An empty result is reported as "No Records Found.", a message that begins with
                // "No", the same prefix treated as success after the settlement check.
                if ((loNodetable.Rows.Count == 0))
                {
                    loVelmera.gcErrormessage = ("No Records Found.");
                    if ((loVelmera.gcConn.State == ConnectionState.Open))
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                // Filling from tmp_filename gives tblFilename its columns, including the
                // "filename" column set below, plus any rows already in that table.
                lcSqlstatement = "SELECT * FROM tmp_filename";
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstatement, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(tblFilename);

                lcFilename = string.Empty;
                // Files follow the order of the query rows. A new file starts whenever
                // clg_subbroker_id differs from the previous row's value.
                for (int lnI = 0; lnI <= loNodetable.Rows.Count - 1; lnI++)
                {
                    if ((lcFilename != Convert.ToString(loNodetable.Rows[lnI]["clg_subbroker_id"])))
                    {
                        if ((loWriter != null))
                        {
                            loWriter.Close();
                        }
                        // The name joins the trimmed subbroker id, br_category, settlement_no read
                        // as a whole number, "-N-", the trimmed user id and ".csv". For example,
                        // id AB1, category X, settlement 1234567 and user U1 give
                        // AB1X1234567-N-U1.csv.
                        string lcFullfilename = lcFilepath + "/" + Convert.ToString(loNodetable.Rows[lnI]["clg_subbroker_id"]).Trim() + Convert.ToString(loNodetable.Rows[lnI]["br_category"]).Trim() + (Convert.ToInt64(loNodetable.Rows[lnI]["settlement_no"])).ToString().Trim() + "-N-" + loVelmera.gcUserid.Trim() + ".csv";
                        // A StreamWriter built from a path creates the file or overwrites an
                        // existing one.
                        loWriter = new StreamWriter(lcFullfilename);
                        // The untrimmed id is kept for the comparison with the next row. Only the
                        // file name uses the trimmed form.
                        lcFilename = Convert.ToString(loNodetable.Rows[lnI]["clg_subbroker_id"]);
                        // Each file opened is recorded once, in the order opened.
                        DataRow loFilename = tblFilename.NewRow();
                        loFilename["filename"] = lcFullfilename;
                        tblFilename.Rows.Add(loFilename);
                    }

                    // Rows with a blank exchange_code or effective_participant_code write no line.
                    // They can still open a file.
                    if ((string.IsNullOrEmpty(Convert.ToString(loNodetable.Rows[lnI]["exchange_code"]).Trim()) == false))
                    {
                        if ((string.IsNullOrEmpty(Convert.ToString(loNodetable.Rows[lnI]["effective_participant_code"]).Trim()) == false))
                        {
                            // The sequence number is lnI + 1, so skipped rows leave gaps. When the
                            // resource-named column is "S", the settlement field joins characters
                            // 2-3 and 6-7 of gcFinancialyear with the last three digits of
                            // settlement_no padded to seven. For example, "12345678" and 45 give
                            // "34" + "78" + "045" = "3478045". The quantity is written as an
                            // absolute value. The date separator in dd/MM/yyyy follows the current
                            // culture. The line ends with a trailing comma.
                            loWriter.WriteLine((lnI + 1).ToString() + ResourceStringTable.ReadString(2090160) + Convert.ToString(loNodetable.Rows[lnI][ResourceStringTable.ReadString(2090171)]).Trim() + "," + ((Convert.ToString(loNodetable.Rows[lnI][ResourceStringTable.ReadString(285670)]).Trim() == "S") ? (loVelmera.gcFinancialyear.Substring(2, 2) + loVelmera.gcFinancialyear.Substring(6, 2) + Convert.ToString(loNodetable.Rows[lnI]["settlement_no"]).Trim().PadLeft(7, '0').Substring(4, 3)) : Convert.ToString(loNodetable.Rows[lnI]["settlement_no"]).Trim()) + "," + Convert.ToString(loNodetable.Rows[lnI][ResourceStringTable.ReadString(1810324)]).Trim() + "," + (lnI + 1).ToString() + "," + tdTransactiondate.ToString("dd/MM/yyyy") + "," + Convert.ToString(Math.Abs(Convert.ToDouble(loNodetable.Rows[lnI]["executed_quantity"]))) + "," + Convert.ToString(loNodetable.Rows[lnI]["exchange_code"]).Trim() + "," + Convert.ToString(loNodetable.Rows[lnI]["effective_participant_code"]).Trim() + ",");
                        }
                    }
                }

                // The loop leaves the last file open, so it is closed here.
                if ((loWriter != null))
                {
                    loWriter.Close();
                }

                if ((loVelmera.gcConn.State == ConnectionState.Open))
                {
                    loVelmera.gcConn.Close();
                }

                // No sort or row filter is set on the default view, so ToTable returns a separate
                // copy of every row in query order.
                return loNodetable.DefaultView.ToTable();
            }
            catch (Exception ex)
            {
                string lcLinenumber = string.Empty;
                // The line number is taken from the stack trace only when "line " appears after
                // position 0. It is read from six characters past that match to the end of the
                // trace.
                if ((Regex.IsMatch(ex.StackTrace, "line ")))
                {
                    if ((Regex.Match(ex.StackTrace, "line ").Index > 0))
                    {
                        lcLinenumber = ex.StackTrace.Substring(ex.StackTrace.IndexOf("line ", 0) + 6);
                    }
                }

                loVelmera.gcErrormessage = ("Error : " + ex.Message + Environment.NewLine + "Method : " + MethodBase.GetCurrentMethod().Name + " @Line No : " + lcLinenumber);
                // Unlike the folder-creation log, this one passes an empty firm number. It records
                // whatever statement text had been built when the error occurred.
                loVelmera.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, "", "", lcSqlstatement);
                if ((loVelmera.gcConn.State == ConnectionState.Open))
                {
                    loVelmera.gcConn.Close();
                }

                // The writer is closed so that the open file handle is released even after a
                // failure mid-write.
                if ((loWriter != null))
                {
                    loWriter.Close();
                }

                // Only the exception path sets tblFilename to null. Earlier failure returns leave
                // it as a table.
                tblFilename = null;
                return null;
            }
        }

        /// <summary>
        /// Reads each numbered fragment in the order given and concatenates them onto the statement
        /// with no separators. With no ids, the statement comes back unchanged.
        /// </summary>
        private static string Appendsqltext(string tcSqlstatement, params int[] taStringid)
        {
            var loBuilder = new StringBuilder(tcSqlstatement);
            foreach (int lnStringid in taStringid)
            {
                loBuilder.Append(ResourceStringTable.ReadString(lnStringid));
            }
            return loBuilder.ToString();
        }

        private static string Quotesql(string tcValue)
        {
            // Doubles every single quote so the value stays inside one SQL string literal, so a'b
            // becomes a''b. A null value stays null, which string concatenation treats as empty.
            return tcValue == null ? null : tcValue.Replace("'", "''");
        }
    }
}
