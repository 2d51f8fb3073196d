/*
 * Builds a DataSet of bill rows from the open Oracle connection held by loVelmera, merging rows
 * from two filtered queries into a base table. getBillprocesseddata first fills the base table
 * with an unfiltered query. It then turns its parameters and loVelmera's branch and filter
 * settings into SQL fragments for exchange, book type, settlement, firm and sub-branch. Those
 * fragments feed two more queries whose rows get a ten-character description and are added to the
 * base table when no row with the same key is there yet. Descriptive text comes from the company
 * list, the exchange book types, a scrip master and job totals. The merged table is sorted, and
 * loVelmera.gcErrormessage is the status channel for callers on success and on failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Oracle.DataAccess.Client;
using Microsoft.VisualBasic;
using Brokerage;

namespace AldeRia{
//------------------------------------------------------------------------------
public partial class branomex {

    /// <summary>
    /// Returns the filled DataSet, or null with gcErrormessage set. tnAngleselection drives most
    /// choices, and its absolute value is tested in most places: 2 or 3 gives a five-column key on
    /// the base table, while 3 or 7 picks the alternate SQL layout for both merge queries. Note the
    /// sign at the row-building step: 4, 5 and 6 are matched only when positive. So -4 gets a
    /// two-column key but still takes the book-type branch when rows are added. tcMainstring is
    /// placed into each WHERE clause as given.
    /// </summary>
    public DataSet getBillprocesseddata(int tnEntireexchange,string tcExchangecode,int tnEntirebooktype,string tcBooktypecode,int tnStartsettlement,int tnEndsettlement,int tnIgnoreFirmnumber,int tnAngleselection,int tnDatasessionid,string tcBackend,string tcMainstring,int tnIgnoreexchange,bool tlJustdownload,bool tlFullscripname,Velmera.branomex loVelmera,Cytarel.branomex loCytarel) {
        DataSet       loBillsdata;
        DataTable     loCompanylist;
        DataTable     loExchangebooktype;
        string        lcDefaultbooktype,lcExchwhere,lcBktwhere;
        string        lcSetwhere,lcClosewhere,lcFirmwhere;
        string        lcSubbranchwhere,lcSubbranchwhereInTemp,lcSubbrcodetext;
        // lnAngleselection holds the absolute value of tnAngleselection only around the two
        // query-building blocks. Other tests call Math.Abs directly.
        Int32         lnI,lnAngleselection;
        string        lcDescription;
        Int32         lnJ;
        DataTable     loScripmaster,loJobtotaldata;
        // loRow and loRow1 are reused: first for the Find in the base table, then for the
        // company-list row, then for the exchange book-type row. Each reassignment replaces the
        // earlier lookup.
        DataRow       loRow,aNewRow,aNewRow1,loRow1,aNewRow2,aNewRow3;
        DataTable     loSortView,loSortView1;
        Int32         lnError;

        // Initialised before the try block so that the catch block can always pass the last built
        // query, possibly empty, to the error log.
        string        lcSql = string.Empty;
        try {
            // The connection must already be open, because this method never opens it. A closed
            // connection returns null with message 1, and the connection is left as it is.
            if(loVelmera.gcConn.State!=ConnectionState.Open){
                loVelmera.gcErrormessage=ResourceStringTable.ReadString(1);
                return null;
            }
            // A 64-bit operating system running a 32-bit process is refused. Example: 64-bit
            // Windows with a 32-bit host sets message 205, closes the open connection and returns
            // null before any query runs.
            if(Environment.Is64BitOperatingSystem == true) {
                if(Environment.Is64BitProcess == false) {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                    if (loVelmera.gcConn.State == ConnectionState.Open) {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
            }
            // The two DataTables created here only carry names for now. Both are replaced by the
            // tables returned from getcompanylisttable and getExchangebooktype further down.
            loBillsdata                     = new DataSet();
            loCompanylist                   = new DataTable();
            loCompanylist.TableName         = ResourceStringTable.ReadString(171071);
            loExchangebooktype              = new DataTable();
            loExchangebooktype.TableName    = ResourceStringTable.ReadString(167762);
            lcDefaultbooktype               = null;
            lcExchwhere                     = null;
            lcBktwhere                      = null;
            lcSetwhere                      = null;
            lcFirmwhere                     = null;
            lcClosewhere                    = null;
            lcSubbranchwhere                = string.Empty;
            lcSubbrcodetext                 = null;
            lcSql                           = "";
            // The base query takes none of the filter fragments, so its rows do not depend on the
            // method's parameters. It is filled first so that merged rows can be added to it
            // later.
            lcSql = lcSql + ResourceStringTable.ReadString(1425117);
            lcSql = lcSql + ResourceStringTable.ReadString(284155);
            lcSql = lcSql + ResourceStringTable.ReadString(284226);
            lcSql = lcSql + ResourceStringTable.ReadString(33786);
            lcSql = lcSql + ResourceStringTable.ReadString(284798);
            lcSql = lcSql + ResourceStringTable.ReadString(33853);
            lcSql = lcSql + ResourceStringTable.ReadString(1425190);
            lcSql = lcSql + ResourceStringTable.ReadString(1425231);
            // The adapter is stored on loVelmera and overwritten by every later query, so after
            // this method returns it holds only the last one.
            loVelmera.moDataadapter = new OracleDataAdapter(lcSql,loVelmera.gcConn);
            // Fill creates the base table under this name. Its columns must include every column
            // that the merge loops write into new rows, or those assignments throw.
            loVelmera.moDataadapter.Fill(loBillsdata,ResourceStringTable.ReadString(1425282));

            // This default book-type code is used both in the angle-specific filters below and
            // when tcBooktypecode is compared before full scrip names are built.
            lcDefaultbooktype = ResourceStringTable.ReadString(167891);
            // Single quotes are doubled so that the code stays inside its SQL literal. With
            // tnEntireexchange other than 0 there is no exchange filter, and the fragment is an
            // empty string.
            lcExchwhere = tnEntireexchange == 0 ? ResourceStringTable.ReadString(1425301) + tcExchangecode.Replace("'", "''") + ResourceStringTable.ReadString(386) : "";
            // The book-type filter needs both flags at zero. Example: tnEntireexchange 0 with
            // tnEntirebooktype 1 gives an exchange filter but an empty book-type fragment.
            lcBktwhere = (tnEntireexchange == 0 && tnEntirebooktype == 0) ? ResourceStringTable.ReadString(1425324) + tcBooktypecode.Replace("'", "''") + ResourceStringTable.ReadString(386) : "";

            // For angle 2, an all-exchange request replaces the empty exchange fragment with a
            // default-book-type condition. A single-exchange request instead appends that
            // condition to whatever book-type fragment already exists.
            if (Math.Abs(tnAngleselection) == 2) {
                if (tnEntireexchange == 1) {
                    lcExchwhere = ResourceStringTable.ReadString(1425351) + lcDefaultbooktype + ResourceStringTable.ReadString(386);
                }
                else {
                    lcBktwhere = lcBktwhere + ResourceStringTable.ReadString(1425372) + lcDefaultbooktype + ResourceStringTable.ReadString(386);
                }
            }
            else if (Math.Abs(tnAngleselection) == 3) {
                if (tnEntireexchange == 0) {
                    lcBktwhere = lcBktwhere + ResourceStringTable.ReadString(1425324) + lcDefaultbooktype + ResourceStringTable.ReadString(386);
                }
                else {
                    lcExchwhere = ResourceStringTable.ReadString(1425401) + lcDefaultbooktype + ResourceStringTable.ReadString(386);
                }
            }

            // Settlement filtering. When start equals end, a single-settlement condition is added
            // only for one exchange. Example: start 5, end 5, tnEntireexchange 1 gives no filter.
            // For a range, angle 3 adds it even across all exchanges. Example: start 5, end 9,
            // tnAngleselection -3 gives a range condition.
            lcSetwhere = "";
            if (tnStartsettlement == tnEndsettlement) {
                if (tnEntireexchange == 0) {
                    lcSetwhere = ResourceStringTable.ReadString(1425420) + tnStartsettlement.ToString() + ResourceStringTable.ReadString(13298);
                }
            }
            else {
                if (tnEntireexchange == 0 || Math.Abs(tnAngleselection) == 3) {
                    lcSetwhere = ResourceStringTable.ReadString(1425445) + tnStartsettlement.ToString() + ResourceStringTable.ReadString(1425472) + tnEndsettlement.ToString() + ResourceStringTable.ReadString(13298);
                }
            }

            // A non-zero tnIgnoreFirmnumber leaves the firm fragment empty, which drops the firm
            // condition from all three filtered queries.
            lcFirmwhere = tnIgnoreFirmnumber == 0 ? ResourceStringTable.ReadString(1425499) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) : "";
            // lcClosewhere stays empty within this method, so its place in each query adds no
            // text.
            lcClosewhere = "";
            lcSubbranchwhereInTemp = string.Empty;

            // Sub-branch limits apply only when the first character of gcBranchid matches resource
            // 326 and the whole id differs from resource 329. An empty gcBranchid makes Substring
            // throw, and control goes to the catch block.
            if (loVelmera.gcBranchid.Substring(0,1) == ResourceStringTable.ReadString(326) && loVelmera.gcBranchid!=ResourceStringTable.ReadString(329)) {
                // gnSubho 1 builds a condition over the list of sub-branches. Any other value
                // falls to a single condition on gcBranchcode.
                if (loVelmera.gnSubho == 1) {
                    lnI = 1;
                    // Lists of up to 75 entries, or any list under individual login, are written
                    // inline. Longer lists are replaced by a subquery built from the firm number
                    // and the user id.
                    if (loVelmera.gaSubbranchho.Length <= 75 || loVelmera.gnIndividuallogin == 1) {
                        lcSubbranchwhere = ResourceStringTable.ReadString(403);
                        // Each entry is appended with a prefix and quote-doubled. A separator
                        // follows when the next entry is non-blank, and the closing fragment plus
                        // a break follow when the next entry is blank. Example: {"A","B"," "}
                        // yields A, separator, B, closing text. The last entry gets neither a
                        // separator nor closing text.
                        for (lnI = 0; lnI <= loVelmera.gaSubbranchho.Length - 1; lnI++) {
                            lcSubbranchwhere = lcSubbranchwhere + ResourceStringTable.ReadString(1425534) + loVelmera.gaSubbranchho[lnI].Replace("'", "''") + ResourceStringTable.ReadString(386);
                            if ((lnI + 1) <= loVelmera.gaSubbranchho.Length - 1) {
                                if (loVelmera.gaSubbranchho[lnI + 1].Trim() != string.Empty) {
                                    lcSubbranchwhere = lcSubbranchwhere + ResourceStringTable.ReadString(391);
                                }
                                else {
                                    lcSubbranchwhere = lcSubbranchwhere + ResourceStringTable.ReadString(400);
                                    break;
                                }
                            }
                        }
                    }
                    else {
                        // The subquery form keeps the WHERE text short whatever the list length.
                        // It carries gcFirmnumber as held and the quote-doubled gcUserid, followed
                        // by the fixed tail added on the next line.
                        lcSubbranchwhere = ResourceStringTable.ReadString(1425553) + ResourceStringTable.ReadString(174369) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(174442) + loVelmera.gcUserid.Replace("'", "''") + ResourceStringTable.ReadString(386);
                        lcSubbranchwhere = lcSubbranchwhere + ResourceStringTable.ReadString(174503);
                    }

                    // When any of eight filter flags is set, a second condition is built over
                    // gaSubbranchcode. The chain below picks one prefix per entry in a fixed
                    // precedence: family, subfamily, dealer, current dealer, cross dealer, team
                    // leader, introducer. Any other set flag, such as relationship alone, takes
                    // the final else prefix.
                    if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter==1 || loVelmera.gnRelationshipfilter==1 || loVelmera.gnCurDealerfilter==1 || loVelmera.gnCrossdealerfilter==1) {
                        lnI = 0;
                        // The result goes into lcSubbranchwhereInTemp, not lcSubbranchwhere. The
                        // queries below concatenate only lcSubbranchwhere.
                        lcSubbranchwhereInTemp = lcSubbranchwhereInTemp + ResourceStringTable.ReadString(403);
                        for (lnI = 0; lnI <= loVelmera.gaSubbranchcode.Length - 1; lnI++) {
                            if (loVelmera.gnFamilyfilter == 1) {
                                lcSubbranchwhereInTemp = lcSubbranchwhereInTemp + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[lnI].Replace("'", "''") + ResourceStringTable.ReadString(386);
                            }
                            else if (loVelmera.gnSubFamilyfilter == 1) {
                                lcSubbranchwhereInTemp = lcSubbranchwhereInTemp + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[lnI].Replace("'", "''") + ResourceStringTable.ReadString(386);
                            }
                            else if (loVelmera.gnDealerfilter == 1) {
                                lcSubbranchwhereInTemp = lcSubbranchwhereInTemp + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnI].Replace("'", "''") + ResourceStringTable.ReadString(386);
                            }
                            else if (loVelmera.gnCurDealerfilter == 1) {
                                lcSubbranchwhereInTemp = lcSubbranchwhereInTemp + ResourceStringTable.ReadString(738069) + loVelmera.gaSubbranchcode[lnI].Replace("'", "''") + ResourceStringTable.ReadString(386);
                            }
                            else if (loVelmera.gnCrossdealerfilter == 1) {
                                // The cross-dealer form writes the same code twice, joined by
                                // fragment 174760, so one entry matches either of two columns.
                                lcSubbranchwhereInTemp = lcSubbranchwhereInTemp + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnI].Replace("'", "''") + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[lnI].Replace("'", "''") + ResourceStringTable.ReadString(386);
                            }
                            else if (loVelmera.gnTeamleaderfilter == 1) {
                                lcSubbranchwhereInTemp = lcSubbranchwhereInTemp + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[lnI].Replace("'", "''") + ResourceStringTable.ReadString(386);
                            }
                            else if (loVelmera.gnIntroducerfilter == 1) {
                                lcSubbranchwhereInTemp = lcSubbranchwhereInTemp + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[lnI].Replace("'", "''") + ResourceStringTable.ReadString(386);
                            }
                            else {
                                lcSubbranchwhereInTemp = lcSubbranchwhereInTemp + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[lnI].Replace("'", "''") + ResourceStringTable.ReadString(386);
                            }
                            // The termination rule is the same as for gaSubbranchho. A blank next
                            // entry closes the condition and stops the loop, so entries after a
                            // blank are never read.
                            if ((lnI + 1) <= loVelmera.gaSubbranchcode.Length - 1) {
                                if (loVelmera.gaSubbranchcode[lnI + 1].Trim() != string.Empty) {
                                    lcSubbranchwhereInTemp = lcSubbranchwhereInTemp + ResourceStringTable.ReadString(391);
                                }
                                else {
                                    lcSubbranchwhereInTemp = lcSubbranchwhereInTemp + ResourceStringTable.ReadString(400);
                                    break;
                                }
                            }
                        }
                    }
                }
                else {
                    // Without gnSubho the restriction is a single equality on the quote-doubled
                    // branch code.
                    lcSubbranchwhere = ResourceStringTable.ReadString(1425713) + loVelmera.gcBranchcode.Replace("'", "''") + ResourceStringTable.ReadString(386);
                }
            }

            // Second query, filled into table 171149. Absolute angle 3 or 7 selects one layout,
            // and every other angle the other. Each layout is two parts joined by fragment 120942,
            // and each part repeats the full filter chain.
            lcSql = "";
            lnAngleselection = Math.Abs(tnAngleselection);
            if (lnAngleselection == 3 || lnAngleselection == 7) {
                lcSql = ResourceStringTable.ReadString(1425740);
                lcSql = lcSql + ResourceStringTable.ReadString(1425821);
                lcSql = lcSql + ResourceStringTable.ReadString(1425896);
                lcSql = lcSql + ResourceStringTable.ReadString(1425971);
                lcSql = lcSql + ResourceStringTable.ReadString(1426040);
                lcSql = lcSql + ResourceStringTable.ReadString(1426117);
                lcSql = lcSql + ResourceStringTable.ReadString(1426192);
                lcSql = lcSql + ResourceStringTable.ReadString(1426259);
                lcSql = lcSql + ResourceStringTable.ReadString(1426342);
                lcSql = lcSql + ResourceStringTable.ReadString(1426425);
                lcSql = lcSql + ResourceStringTable.ReadString(1426514);
                lcSql = lcSql + ResourceStringTable.ReadString(1426601);
                lcSql = lcSql + ResourceStringTable.ReadString(1426668);
                lcSql = lcSql + ResourceStringTable.ReadString(1426755);
                lcSql = lcSql + ResourceStringTable.ReadString(1426840);
                lcSql = lcSql + ResourceStringTable.ReadString(1426907);
                lcSql = lcSql + ResourceStringTable.ReadString(1426982);
                lcSql = lcSql + ResourceStringTable.ReadString(1427061);
                lcSql = lcSql + ResourceStringTable.ReadString(1427128);
                lcSql = lcSql + ResourceStringTable.ReadString(1427229);
                // Fragments are joined with no separator in between, so each non-empty fragment
                // must carry its own leading connector. The order is exchange, book type,
                // settlement, firm, close, tcMainstring, sub-branch.
                lcSql = lcSql + ResourceStringTable.ReadString(343292) + lcExchwhere + lcBktwhere + lcSetwhere;
                // Replace substitutes a different text for the token from resource 782894 in each
                // part. This rewrites the one sub-branch fragment separately for that part.
                lcSql = lcSql + lcFirmwhere + lcClosewhere + tcMainstring + lcSubbranchwhere.Replace(ResourceStringTable.ReadString(782894), ResourceStringTable.ReadString(1427272));
                lcSql = lcSql + ResourceStringTable.ReadString(120942);
                lcSql = lcSql + ResourceStringTable.ReadString(1427287);
                lcSql = lcSql + ResourceStringTable.ReadString(1427372);
                lcSql = lcSql + ResourceStringTable.ReadString(1427451);
                lcSql = lcSql + ResourceStringTable.ReadString(1425971);
                lcSql = lcSql + ResourceStringTable.ReadString(1427530);
                lcSql = lcSql + ResourceStringTable.ReadString(1427575);
                lcSql = lcSql + ResourceStringTable.ReadString(1427654);
                lcSql = lcSql + ResourceStringTable.ReadString(1427725);
                lcSql = lcSql + ResourceStringTable.ReadString(1427812);
                lcSql = lcSql + ResourceStringTable.ReadString(1427899);
                lcSql = lcSql + ResourceStringTable.ReadString(1427992);
                lcSql = lcSql + ResourceStringTable.ReadString(1428083);
                lcSql = lcSql + ResourceStringTable.ReadString(1428154);
                lcSql = lcSql + ResourceStringTable.ReadString(1428245);
                lcSql = lcSql + ResourceStringTable.ReadString(1428334);
                lcSql = lcSql + ResourceStringTable.ReadString(1428405);
                lcSql = lcSql + ResourceStringTable.ReadString(1428484);
                lcSql = lcSql + ResourceStringTable.ReadString(1428567);
                lcSql = lcSql + ResourceStringTable.ReadString(1428638);
                lcSql = lcSql + ResourceStringTable.ReadString(1428743);
                lcSql = lcSql + ResourceStringTable.ReadString(343292) + lcExchwhere + lcBktwhere + lcSetwhere;
                // The second part ends with the sub-branch fragment and appends no closing text
                // after it.
                lcSql = lcSql + lcFirmwhere + lcClosewhere + tcMainstring + lcSubbranchwhere.Replace(ResourceStringTable.ReadString(782894), ResourceStringTable.ReadString(1428794));
            }
            else {
                lcSql = lcSql + ResourceStringTable.ReadString(1428813);
                lcSql = lcSql + ResourceStringTable.ReadString(1428890);
                lcSql = lcSql + ResourceStringTable.ReadString(1428963);
                lcSql = lcSql + ResourceStringTable.ReadString(284155);
                lcSql = lcSql + ResourceStringTable.ReadString(1429036);
                lcSql = lcSql + ResourceStringTable.ReadString(1429111);
                lcSql = lcSql + ResourceStringTable.ReadString(1429184);
                lcSql = lcSql + ResourceStringTable.ReadString(1429249);
                lcSql = lcSql + ResourceStringTable.ReadString(1429330);
                lcSql = lcSql + ResourceStringTable.ReadString(1429411);
                lcSql = lcSql + ResourceStringTable.ReadString(1429498);
                lcSql = lcSql + ResourceStringTable.ReadString(1429583);
                lcSql = lcSql + ResourceStringTable.ReadString(1429648);
                lcSql = lcSql + ResourceStringTable.ReadString(1429733);
                lcSql = lcSql + ResourceStringTable.ReadString(1429816);
                lcSql = lcSql + ResourceStringTable.ReadString(1429881);
                lcSql = lcSql + ResourceStringTable.ReadString(1429954);
                lcSql = lcSql + ResourceStringTable.ReadString(1430031);
                lcSql = lcSql + ResourceStringTable.ReadString(1430096);
                lcSql = lcSql + ResourceStringTable.ReadString(1430195);
                // In this layout fragment 13298 sits between the settlement and firm fragments,
                // which the angle 3 or 7 layout does not do.
                lcSql = lcSql + ResourceStringTable.ReadString(413923) + lcExchwhere + lcBktwhere + lcSetwhere;
                lcSql = lcSql + ResourceStringTable.ReadString(13298) + lcFirmwhere + lcClosewhere + tcMainstring + lcSubbranchwhere.Replace(ResourceStringTable.ReadString(782894), ResourceStringTable.ReadString(1296884));
                lcSql = lcSql + ResourceStringTable.ReadString(120942);
                lcSql = lcSql + ResourceStringTable.ReadString(1430232);
                lcSql = lcSql + ResourceStringTable.ReadString(1430313);
                lcSql = lcSql + ResourceStringTable.ReadString(1430390);
                lcSql = lcSql + ResourceStringTable.ReadString(284155);
                lcSql = lcSql + ResourceStringTable.ReadString(1430467);
                lcSql = lcSql + ResourceStringTable.ReadString(1430514);
                lcSql = lcSql + ResourceStringTable.ReadString(1430591);
                lcSql = lcSql + ResourceStringTable.ReadString(1430660);
                lcSql = lcSql + ResourceStringTable.ReadString(1430745);
                lcSql = lcSql + ResourceStringTable.ReadString(1430830);
                lcSql = lcSql + ResourceStringTable.ReadString(1430921);
                lcSql = lcSql + ResourceStringTable.ReadString(1431010);
                lcSql = lcSql + ResourceStringTable.ReadString(1431079);
                lcSql = lcSql + ResourceStringTable.ReadString(1431168);
                lcSql = lcSql + ResourceStringTable.ReadString(1431255);
                lcSql = lcSql + ResourceStringTable.ReadString(1431324);
                lcSql = lcSql + ResourceStringTable.ReadString(1431401);
                lcSql = lcSql + ResourceStringTable.ReadString(1431482);
                lcSql = lcSql + ResourceStringTable.ReadString(1431551);
                lcSql = lcSql + ResourceStringTable.ReadString(1431654);
                // The second part of this layout repeats the filters with its own prefix and its
                // own token replacement.
                lcSql = lcSql + ResourceStringTable.ReadString(413923) + lcExchwhere + lcBktwhere + lcSetwhere;
                lcSql = lcSql + ResourceStringTable.ReadString(13298) + lcFirmwhere + lcClosewhere + tcMainstring + lcSubbranchwhere.Replace(ResourceStringTable.ReadString(782894), ResourceStringTable.ReadString(1431699));
            }
            // The fill creates table 171149. The loop below and the first merge loop read it by
            // that name.
            loVelmera.moDataadapter = new OracleDataAdapter(lcSql,loVelmera.gcConn);
            loVelmera.moDataadapter.Fill(loBillsdata,ResourceStringTable.ReadString(171149));

            lcDescription = null;
            // Column 171224 receives a description of at most ten characters. When flag column
            // 1431714 equals 1, column 1431733 is first passed through TranslateCode; otherwise
            // the raw text is used. Example: "ABCDEFGHIJKL" becomes "ABCDEFGHIJ". This must run
            // before the merge, because 171224 is part of every lookup key.
            for(lnJ=0;lnJ<=loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows.Count-1;lnJ++) {
                if(Convert.ToDouble(loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(1431714)]) == 1) {
                    lcDescription = Strings.Left(TranslateCode(Convert.ToString(loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(1431733)]),tnDatasessionid,loVelmera),10);
                }
                else {
                    lcDescription = Strings.Left(Convert.ToString(loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(1431733)]),10);
                }
                loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(171224)] = lcDescription;
            }

            // Third query, filled into table 171616. It has the same two layouts chosen by
            // absolute angle 3 or 7, with different fixed text but the same filter fragments and
            // their order.
            lcSql = "";
            lnAngleselection = Math.Abs(tnAngleselection);
            if (lnAngleselection == 3 || lnAngleselection == 7) {
                lcSql = ResourceStringTable.ReadString(1431752);
                lcSql = lcSql + ResourceStringTable.ReadString(1431833);
                lcSql = lcSql + ResourceStringTable.ReadString(1431908);
                lcSql = lcSql + ResourceStringTable.ReadString(1425971);
                lcSql = lcSql + ResourceStringTable.ReadString(1431983);
                lcSql = lcSql + ResourceStringTable.ReadString(1432060);
                lcSql = lcSql + ResourceStringTable.ReadString(1432135);
                lcSql = lcSql + ResourceStringTable.ReadString(1432202);
                lcSql = lcSql + ResourceStringTable.ReadString(1432285);
                lcSql = lcSql + ResourceStringTable.ReadString(1432368);
                lcSql = lcSql + ResourceStringTable.ReadString(1432457);
                lcSql = lcSql + ResourceStringTable.ReadString(1432544);
                lcSql = lcSql + ResourceStringTable.ReadString(1432611);
                lcSql = lcSql + ResourceStringTable.ReadString(1432698);
                lcSql = lcSql + ResourceStringTable.ReadString(1432783);
                lcSql = lcSql + ResourceStringTable.ReadString(1432850);
                lcSql = lcSql + ResourceStringTable.ReadString(1432925);
                lcSql = lcSql + ResourceStringTable.ReadString(1433004);
                lcSql = lcSql + ResourceStringTable.ReadString(1433071);
                lcSql = lcSql + ResourceStringTable.ReadString(1433172);
                // Unlike the second query, this layout opens with fragment 413923 before the
                // exchange filter.
                lcSql = lcSql + ResourceStringTable.ReadString(413923) + lcExchwhere + lcBktwhere + lcSetwhere;
                lcSql = lcSql + lcFirmwhere + lcClosewhere + tcMainstring + lcSubbranchwhere.Replace(ResourceStringTable.ReadString(782894), ResourceStringTable.ReadString(1433217));
                lcSql = lcSql + ResourceStringTable.ReadString(120942);
                lcSql = lcSql + ResourceStringTable.ReadString(1433232);
                lcSql = lcSql + ResourceStringTable.ReadString(1433317);
                lcSql = lcSql + ResourceStringTable.ReadString(1433396);
                lcSql = lcSql + ResourceStringTable.ReadString(1425971);
                lcSql = lcSql + ResourceStringTable.ReadString(1427530);
                lcSql = lcSql + ResourceStringTable.ReadString(1433475);
                lcSql = lcSql + ResourceStringTable.ReadString(1433554);
                lcSql = lcSql + ResourceStringTable.ReadString(1433625);
                lcSql = lcSql + ResourceStringTable.ReadString(1433712);
                lcSql = lcSql + ResourceStringTable.ReadString(1433799);
                lcSql = lcSql + ResourceStringTable.ReadString(1433892);
                lcSql = lcSql + ResourceStringTable.ReadString(1433983);
                lcSql = lcSql + ResourceStringTable.ReadString(1434054);
                lcSql = lcSql + ResourceStringTable.ReadString(1434145);
                lcSql = lcSql + ResourceStringTable.ReadString(1434234);
                lcSql = lcSql + ResourceStringTable.ReadString(1434305);
                lcSql = lcSql + ResourceStringTable.ReadString(1434384);
                lcSql = lcSql + ResourceStringTable.ReadString(1434467);
                lcSql = lcSql + ResourceStringTable.ReadString(1434538);
                lcSql = lcSql + ResourceStringTable.ReadString(1434643);
                lcSql = lcSql + ResourceStringTable.ReadString(413923) + lcExchwhere + lcBktwhere + lcSetwhere;
                lcSql = lcSql + lcFirmwhere + lcClosewhere + tcMainstring + lcSubbranchwhere.Replace(ResourceStringTable.ReadString(782894), ResourceStringTable.ReadString(1434696));
            }
            else {
                lcSql = lcSql + ResourceStringTable.ReadString(1434715);
                lcSql = lcSql + ResourceStringTable.ReadString(1434792);
                lcSql = lcSql + ResourceStringTable.ReadString(1434865);
                lcSql = lcSql + ResourceStringTable.ReadString(284155);
                lcSql = lcSql + ResourceStringTable.ReadString(1434938);
                lcSql = lcSql + ResourceStringTable.ReadString(1435013);
                lcSql = lcSql + ResourceStringTable.ReadString(1435086);
                lcSql = lcSql + ResourceStringTable.ReadString(1435151);
                lcSql = lcSql + ResourceStringTable.ReadString(1435232);
                lcSql = lcSql + ResourceStringTable.ReadString(1435313);
                lcSql = lcSql + ResourceStringTable.ReadString(1435400);
                lcSql = lcSql + ResourceStringTable.ReadString(1435485);
                lcSql = lcSql + ResourceStringTable.ReadString(1435550);
                lcSql = lcSql + ResourceStringTable.ReadString(1435635);
                lcSql = lcSql + ResourceStringTable.ReadString(1435718);
                lcSql = lcSql + ResourceStringTable.ReadString(1435783);
                lcSql = lcSql + ResourceStringTable.ReadString(1435856);
                lcSql = lcSql + ResourceStringTable.ReadString(1435933);
                lcSql = lcSql + ResourceStringTable.ReadString(1435998);
                // This part's prefix is fragment 1436097, and fragment 13298 again comes before
                // the firm fragment.
                lcSql = lcSql + ResourceStringTable.ReadString(1436097) + lcExchwhere + lcBktwhere + lcSetwhere;
                lcSql = lcSql + ResourceStringTable.ReadString(13298) + lcFirmwhere + lcClosewhere + tcMainstring + lcSubbranchwhere.Replace(ResourceStringTable.ReadString(782894), ResourceStringTable.ReadString(1130998));
                lcSql = lcSql + ResourceStringTable.ReadString(120942);
                lcSql = lcSql + ResourceStringTable.ReadString(1436146);
                lcSql = lcSql + ResourceStringTable.ReadString(1436227);
                lcSql = lcSql + ResourceStringTable.ReadString(1436304);
                lcSql = lcSql + ResourceStringTable.ReadString(284155);
                lcSql = lcSql + ResourceStringTable.ReadString(1430467);
                lcSql = lcSql + ResourceStringTable.ReadString(1436381);
                lcSql = lcSql + ResourceStringTable.ReadString(1436458);
                lcSql = lcSql + ResourceStringTable.ReadString(1436527);
                lcSql = lcSql + ResourceStringTable.ReadString(1436612);
                lcSql = lcSql + ResourceStringTable.ReadString(1436697);
                lcSql = lcSql + ResourceStringTable.ReadString(1436788);
                lcSql = lcSql + ResourceStringTable.ReadString(1436877);
                lcSql = lcSql + ResourceStringTable.ReadString(1436946);
                lcSql = lcSql + ResourceStringTable.ReadString(1437035);
                lcSql = lcSql + ResourceStringTable.ReadString(1437122);
                lcSql = lcSql + ResourceStringTable.ReadString(1437191);
                lcSql = lcSql + ResourceStringTable.ReadString(1437268);
                lcSql = lcSql + ResourceStringTable.ReadString(1437349);
                lcSql = lcSql + ResourceStringTable.ReadString(1437418);
                lcSql = lcSql + ResourceStringTable.ReadString(1437521) + lcExchwhere + lcBktwhere + lcSetwhere;
                lcSql = lcSql + ResourceStringTable.ReadString(13298) + lcFirmwhere + lcClosewhere + tcMainstring + lcSubbranchwhere.Replace(ResourceStringTable.ReadString(782894), ResourceStringTable.ReadString(1437578));
            }
            // Reusing the shared adapter here discards the previous one. The result lands in table
            // 171616, which is read by the loop below and the second merge loop.
            loVelmera.moDataadapter = new OracleDataAdapter(lcSql,loVelmera.gcConn);
            loVelmera.moDataadapter.Fill(loBillsdata,ResourceStringTable.ReadString(171616));

            // Same ten-character description rule as for table 171149, applied to this query's
            // rows so that their keys can be matched against the base table.
            for(lnJ=0;lnJ<=loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows.Count-1;lnJ++) {
                if(Convert.ToDouble(loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(1431714)]) == 1) {
                    lcDescription = Strings.Left(TranslateCode(Convert.ToString(loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(1431733)]),tnDatasessionid,loVelmera),10);
                }
                else {
                    lcDescription = Strings.Left(Convert.ToString(loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(1431733)]),10);
                }
                loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(171224)] = lcDescription;
            }

            // The key shape must match the object arrays passed to Rows.Find in both merge loops,
            // column for column. Duplicate or null key values already in the base table make this
            // assignment throw, and the method ends in the catch block.
            if(Math.Abs(tnAngleselection) == 2 || Math.Abs(tnAngleselection) == 3){
                loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].PrimaryKey = new DataColumn[]{loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].Columns[ResourceStringTable.ReadString(171164)],loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].Columns[ResourceStringTable.ReadString(169592)],loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].Columns[ResourceStringTable.ReadString(167784)],loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].Columns[ResourceStringTable.ReadString(285728)],loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].Columns[ResourceStringTable.ReadString(171224)]};
            }
            else{
                loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].PrimaryKey = new DataColumn[]{loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].Columns[ResourceStringTable.ReadString(171164)],loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].Columns[ResourceStringTable.ReadString(171224)]};
            }

            // The company list replaces the empty table made earlier. Success is read from the
            // first two characters of gcErrormessage, which must be "RO". On any other prefix the
            // method returns null and keeps the message set by that call.
            loCompanylist = getcompanylisttable(8,1,ResourceStringTable.ReadString(171071),ResourceStringTable.ReadString(171086),"","",loVelmera);
            if(loVelmera.gcErrormessage.Substring(0,2)!="RO") {
                return null;
            }
            // Keying on column 171086 lets the merge loops find a company row directly by the bill
            // row's 171224 value.
            loCompanylist.PrimaryKey = new DataColumn[]{loCompanylist.Columns[ResourceStringTable.ReadString(171086)]};

            // Exchange book types come from loCytarel and are checked by the same two-character
            // status rule, against resource 167779.
            loExchangebooktype = loCytarel.getExchangebooktype(tnDatasessionid,ResourceStringTable.ReadString(167762),loVelmera);
            if( loVelmera.gcErrormessage.Substring(0,2)  != ResourceStringTable.ReadString(167779) ){
                return  null;
            }
            // Keyed on 167784, the same column name the bill rows carry, so a bill row's book type
            // can be looked up in one Find.
            loExchangebooktype.PrimaryKey = new DataColumn[]{loExchangebooktype.Columns[ResourceStringTable.ReadString(167784)]};

            // The scrip master is read for the current firm and the quote-doubled financial year.
            // It is passed to getdescription for bill rows with no company match. An empty result
            // is treated as a failure.
            loScripmaster = new DataTable();
            lcSql = "";
            lcSql = lcSql + ResourceStringTable.ReadString(1437593);
            lcSql = lcSql + ResourceStringTable.ReadString(1437708);
            lcSql = lcSql + ResourceStringTable.ReadString(1437848);
            lcSql = lcSql + ResourceStringTable.ReadString(1437967);
            lcSql = lcSql + ResourceStringTable.ReadString(1438086);
            lcSql = lcSql + ResourceStringTable.ReadString(1438240);
            lcSql = lcSql + ResourceStringTable.ReadString(1438351) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
            lcSql = lcSql + ResourceStringTable.ReadString(1438432) + loVelmera.gcFinancialyear.Replace("'", "''") + ResourceStringTable.ReadString(386);
            lcSql = lcSql + ResourceStringTable.ReadString(1438513);
            lcSql = lcSql + ResourceStringTable.ReadString(1438550);
            loVelmera.moDataadapter = new OracleDataAdapter(lcSql,loVelmera.gcConn);
            loVelmera.moDataadapter.Fill(loScripmaster);
            // No scrip master rows: the message is set to resource 1438597, the open connection is
            // closed, and null is returned.
            if(loScripmaster.Rows.Count==0){
                loVelmera.gcErrormessage=ResourceStringTable.ReadString(1438597);
                if(loVelmera.gcConn.State==ConnectionState.Open){
                    loVelmera.gcConn.Close();
                }
                return null;
            }

            // Job totals are the second source for getdescription. An empty table is also a
            // failure, with its own message and a connection close.
            loJobtotaldata = new DataTable();
            lcSql = "";
            lcSql = ResourceStringTable.ReadString(1438704);
            lcSql = lcSql + ResourceStringTable.ReadString(1438980);
            lcSql = lcSql + ResourceStringTable.ReadString(1439087);
            lcSql = lcSql + ResourceStringTable.ReadString(1439190);
            loVelmera.moDataadapter = new OracleDataAdapter(lcSql,loVelmera.gcConn);
            loVelmera.moDataadapter.Fill(loJobtotaldata);
            if(loJobtotaldata.Rows.Count==0){
                loVelmera.gcErrormessage=ResourceStringTable.ReadString(1439275);
                if(loVelmera.gcConn.State==ConnectionState.Open){
                    loVelmera.gcConn.Close();
                }
                return null;
            }
            // The key on 1439409 allows Find on this table. It is set only after the row check, so
            // an empty table never gets this far.
            loJobtotaldata.PrimaryKey = new DataColumn[]{loJobtotaldata.Columns[ResourceStringTable.ReadString(1439409)]};

            // First merge: each row of table 171149 is added to the base table only when no base
            // row has the same key. Because added rows are visible to Find at once, a later
            // duplicate from this loop or the next is skipped.
            for(lnJ=0;lnJ <= loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows.Count-1;lnJ++){
                loRow = null;
                if(Math.Abs(tnAngleselection) == 2 || Math.Abs(tnAngleselection) == 3){
                    loRow = loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].Rows.Find( new Object[]{loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(171164)],loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(169592)],loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(167784)],loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(285728)],loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(171224)]});
                }
                else{
                    loRow = loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].Rows.Find( new Object[]{loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(171164)],loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(171224)]});
                }

                // When the company list has the row, its text is used. Otherwise getdescription
                // builds the text from the scrip master and job totals.
                if(loRow == null) {
                    loRow = loCompanylist.Rows.Find( new Object[]{loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(171224)]});
                    if(loRow != null) {
                        // Full scrip text is built only when tcBooktypecode equals the default
                        // book-type code and tlFullscripname is true. Otherwise the company's
                        // plain column 1439432 is used.
                        if(tcBooktypecode == ResourceStringTable.ReadString(167891) && tlFullscripname != false) {
                            // A zero in the bill row's 171568 column gives the short form: trimmed
                            // name, separator, column 171690. This assumes a non-null numeric
                            // value there, since DBNull throws.
                            if(Convert.ToDouble(loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(171568)]) == 0) {
                                lcSubbrcodetext = Strings.Trim(Convert.ToString(loRow[ResourceStringTable.ReadString(1439432)])) + ResourceStringTable.ReadString(1439449) + loRow[ResourceStringTable.ReadString(171690)].ToString();
                            }
                            else {
                                // For non-zero rows, the text appends 171568 and 171593, then
                                // either a separator with 171690 or the raw 171245 value. Which
                                // one depends on whether the bill row's 171245 equals one of two
                                // resource values.
                                if(Convert.ToString(loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(171245)]) != ResourceStringTable.ReadString(171454) && Convert.ToString(loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(171245)]) != ResourceStringTable.ReadString(171459)) {
                                    lcSubbrcodetext = Strings.Trim(Convert.ToString(loRow[ResourceStringTable.ReadString(1439432)])) + ResourceStringTable.ReadString(1439478) + Strings.Trim(loRow[ResourceStringTable.ReadString(171568)].ToString()) + ResourceStringTable.ReadString(1439489) + loRow[ResourceStringTable.ReadString(171593)].ToString() + ResourceStringTable.ReadString(1439500) + loRow[ResourceStringTable.ReadString(171690)].ToString();
                                }
                                else {
                                    lcSubbrcodetext = Strings.Trim(Convert.ToString(loRow[ResourceStringTable.ReadString(1439432)])) + ResourceStringTable.ReadString(1439478) + Strings.Trim(loRow[ResourceStringTable.ReadString(171568)].ToString()) + ResourceStringTable.ReadString(1439489) + loRow[ResourceStringTable.ReadString(171593)].ToString() + loRow[ResourceStringTable.ReadString(171245)];
                                }
                            }
                        }
                        else {
                            lcSubbrcodetext = Convert.ToString(loRow[ResourceStringTable.ReadString(1439432)]);
                        }
                    }
                    else {
                        lcSubbrcodetext = loVelmera.getdescription(Convert.ToString(loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(171224)]),loScripmaster,loJobtotaldata);
                    }

                    // Angles collapsed to company level: absolute 1 or 7, and positive 4, 5 or 6.
                    // Such rows get blank 169592, 171652 and 167784 and a zero 285728. Example:
                    // two bill rows that differ only in 167784 under angle 1 add one base row,
                    // because the second Find matches the first.
                    if( Math.Abs(tnAngleselection) == 1 || tnAngleselection == 4 || tnAngleselection == 5 || tnAngleselection == 6 || Math.Abs(tnAngleselection) == 7) {
                        aNewRow = loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].NewRow();
                        aNewRow[ResourceStringTable.ReadString(171164)] = loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(171164)];
                        aNewRow[ResourceStringTable.ReadString(171224)] = loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(171224)];
                        aNewRow[ResourceStringTable.ReadString(171631)] = lcSubbrcodetext;
                        // The blank values come from resource 13298 so that added rows carry the
                        // same text as the query output uses. They also keep the non-key columns
                        // non-null.
                        aNewRow[ResourceStringTable.ReadString(169592)] = ResourceStringTable.ReadString(13298);
                        aNewRow[ResourceStringTable.ReadString(171652)] = ResourceStringTable.ReadString(13298);
                        aNewRow[ResourceStringTable.ReadString(167784)] = ResourceStringTable.ReadString(13298);
                        aNewRow[ResourceStringTable.ReadString(285728)] = 0;
                        loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].Rows.Add(aNewRow);
                    }
                    else {
                        // Every book type appearing in the bill rows must exist in
                        // loExchangebooktype. A missing one leaves loRow null, the indexer two
                        // lines below throws, and the method ends in the catch block.
                        loRow = loExchangebooktype.Rows.Find(new Object[]{loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(167784)]});
                        aNewRow1 = loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].NewRow();
                        aNewRow1[ResourceStringTable.ReadString(171164)] = loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(171164)];
                        aNewRow1[ResourceStringTable.ReadString(171224)] = loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(171224)];
                        aNewRow1[ResourceStringTable.ReadString(171631)] = lcSubbrcodetext;
                        aNewRow1[ResourceStringTable.ReadString(169592)] = loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(169592)];
                        // Column 1439511 of the exchange book-type row supplies 171652. The other
                        // columns are copied straight from the bill row, so all five key columns
                        // are filled for the angle 2 and 3 key.
                        aNewRow1[ResourceStringTable.ReadString(171652)] = loRow[ResourceStringTable.ReadString(1439511)];
                        aNewRow1[ResourceStringTable.ReadString(167784)] = loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(167784)];
                        aNewRow1[ResourceStringTable.ReadString(285728)] = loBillsdata.Tables[ResourceStringTable.ReadString(171149)].Rows[lnJ][ResourceStringTable.ReadString(285728)];
                        loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].Rows.Add(aNewRow1);
                    }
                }
            }

            // Second merge, over table 171616, with the same rules. Its rows are checked against
            // the base table already enlarged by the first loop, so a key that came from table
            // 171149 is not added again.
            for(lnJ=0;lnJ<=loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows.Count-1;lnJ++) {
                loRow1 = null;
                if(Math.Abs(tnAngleselection) == 2 || Math.Abs(tnAngleselection) == 3){
                    loRow1 = loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].Rows.Find( new Object[]{loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(171164)],loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(169592)],loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(167784)],loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(285728)],loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(171224)]});
                }
                else {
                    loRow1 = loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].Rows.Find( new Object[]{loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(171164)],loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(171224)]});
                }

                if(loRow1 == null) {
                    // Find is given the key value itself rather than an array. For the
                    // single-column company key the two forms match the same row.
                    loRow1 = loCompanylist.Rows.Find(loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(171224)]);
                    if(loRow1 != null) {
                        if(tcBooktypecode == ResourceStringTable.ReadString(167891) && tlFullscripname != false) {
                            if(Convert.ToDouble(loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(171568)]) == 0) {
                                lcSubbrcodetext = Strings.Trim(Convert.ToString(loRow1[ResourceStringTable.ReadString(1439432)])) + ResourceStringTable.ReadString(1439449) + loRow1[ResourceStringTable.ReadString(171690)].ToString();
                            }
                            else {
                                if(Convert.ToString(loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(171245)]) != ResourceStringTable.ReadString(171454) && Convert.ToString(loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(171245)]) != ResourceStringTable.ReadString(171459)) {
                                    lcSubbrcodetext = Strings.Trim(Convert.ToString(loRow1[ResourceStringTable.ReadString(1439432)])) + ResourceStringTable.ReadString(1439478) + Strings.Trim(loRow1[ResourceStringTable.ReadString(171568)].ToString()) + ResourceStringTable.ReadString(1439489) + loRow1[ResourceStringTable.ReadString(171593)].ToString() + ResourceStringTable.ReadString(1439500) + loRow1[ResourceStringTable.ReadString(171690)].ToString();
                                }
                                else {
                                    lcSubbrcodetext = Strings.Trim(Convert.ToString(loRow1[ResourceStringTable.ReadString(1439432)])) + ResourceStringTable.ReadString(1439478) + Strings.Trim(loRow1[ResourceStringTable.ReadString(171568)].ToString()) + ResourceStringTable.ReadString(1439489) + loRow1[ResourceStringTable.ReadString(171593)].ToString() + loRow1[ResourceStringTable.ReadString(171245)];
                                }
                            }
                        }
                        else {
                            lcSubbrcodetext = Convert.ToString(loRow1[ResourceStringTable.ReadString(1439432)]);
                        }
                    }
                    else {
                        // Same fallback as the first merge: getdescription with the scrip master
                        // and job totals when no company row matches.
                        lcSubbrcodetext = loVelmera.getdescription(Convert.ToString(loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(171224)]),loScripmaster,loJobtotaldata);
                    }

                    // Same angle rule as the first merge, so the row shape of added rows is
                    // consistent across both sources.
                    if( Math.Abs(tnAngleselection) == 1 || tnAngleselection == 4 || tnAngleselection == 5 || tnAngleselection == 6 || Math.Abs(tnAngleselection) == 7) {
                        aNewRow2 = loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].NewRow();
                        aNewRow2[ResourceStringTable.ReadString(171164)] = loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(171164)];
                        aNewRow2[ResourceStringTable.ReadString(171224)] = loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(171224)];
                        aNewRow2[ResourceStringTable.ReadString(171631)] = lcSubbrcodetext;
                        aNewRow2[ResourceStringTable.ReadString(169592)] = ResourceStringTable.ReadString(13298);
                        aNewRow2[ResourceStringTable.ReadString(171652)] = ResourceStringTable.ReadString(13298);
                        aNewRow2[ResourceStringTable.ReadString(167784)] = ResourceStringTable.ReadString(13298);
                        aNewRow2[ResourceStringTable.ReadString(285728)] = 0;
                        loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].Rows.Add(aNewRow2);
                    }
                    else {
                        // The same precondition applies: a book type missing from
                        // loExchangebooktype throws at the indexer below.
                        loRow1 = loExchangebooktype.Rows.Find(new Object[]{loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(167784)]});
                        aNewRow3 = loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].NewRow();
                        aNewRow3[ResourceStringTable.ReadString(171164)] = loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(171164)];
                        aNewRow3[ResourceStringTable.ReadString(171224)] = loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(171224)];
                        aNewRow3[ResourceStringTable.ReadString(171631)] = lcSubbrcodetext;
                        aNewRow3[ResourceStringTable.ReadString(169592)] = loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(169592)];
                        aNewRow3[ResourceStringTable.ReadString(171652)] = loRow1[ResourceStringTable.ReadString(1439511)];
                        aNewRow3[ResourceStringTable.ReadString(167784)] = loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(167784)];
                        aNewRow3[ResourceStringTable.ReadString(285728)] = loBillsdata.Tables[ResourceStringTable.ReadString(171616)].Rows[lnJ][ResourceStringTable.ReadString(285728)];
                        loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].Rows.Add(aNewRow3);
                    }
                }
            }
            // DefaultView.ToTable copies the rows in sorted order into a new table with the same
            // name. Removing the original before Add avoids a duplicate table name in the DataSet,
            // and later lookups by name reach the sorted copy.
            if(Math.Abs(tnAngleselection) == 2 || Math.Abs(tnAngleselection) == 3){
                loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].DefaultView.Sort = ResourceStringTable.ReadString(1439538);
                loSortView = loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].DefaultView.ToTable();
                loBillsdata.Tables.Remove(ResourceStringTable.ReadString(1425282));
                loBillsdata.Tables.Add(loSortView);
            }
            else{
                // Other angles sort by a different expression, which matches the two-column layout
                // used for them.
                loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].DefaultView.Sort = ResourceStringTable.ReadString(1439641);
                loSortView1 = loBillsdata.Tables[ResourceStringTable.ReadString(1425282)].DefaultView.ToTable();
                loBillsdata.Tables.Remove(ResourceStringTable.ReadString(1425282));
                loBillsdata.Tables.Add(loSortView1);
            }
            // On success the status is resource 16686 followed by the row count of table 171103.
            // Callers read this message in place of an exception.
            loVelmera.gcErrormessage = ResourceStringTable.ReadString(16686) + loBillsdata.Tables[ResourceStringTable.ReadString(171103)].Rows.Count.ToString();
            return loBillsdata;
        }
        catch(Exception e) {
            // lnError stays 0 unless the stack trace matches pattern 16693 at a position after its
            // start. In that case the digits after marker 16704, skipping six characters, are
            // parsed. No leading digits means TryParse fails and lnError stays 0.
            lnError = 0;
            if (System.Text.RegularExpressions.Regex.IsMatch(e.StackTrace, ResourceStringTable.ReadString(16693))) {
                if (System.Text.RegularExpressions.Regex.Match(e.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0) {
                    Int32.TryParse(System.Text.RegularExpressions.Regex.Match(e.StackTrace.Substring(e.StackTrace.IndexOf(ResourceStringTable.ReadString(16704)) + 6), @"^\d+").Value, out lnError);
                }
            }
            // The message holds the exception text, a newline, the current method's name and the
            // parsed number, each after its resource label.
            loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + e.Message + System.Environment.NewLine + ResourceStringTable.ReadString(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(16783) + lnError;
            // The connection is closed on every caught failure, so a caller must reopen it before
            // calling any method that checks its state first.
            if(loVelmera.gcConn.State==ConnectionState.Open) {
                loVelmera.gcConn.Close();
            }
            // The last built query is logged with the stack trace and the caller's firm, user id
            // and IP address. The logged lcSql therefore shows which stage was running when the
            // failure happened.
            loVelmera.WriteToErrorLog(ResourceStringTable.ReadString(1439690),e.StackTrace,loVelmera.gcErrormessage,loVelmera.gcFirmnumber,loVelmera.gcUserid+loVelmera.gcLoginipaddress,lcSql);
            return null;
        }
    }
}
}
