/*
 * Builds an Oracle SQL query for a client list report, runs it through an OracleDataAdapter on the
 * connection held by loVelmera, and returns the rows as a DataTable. getClientlisttable first
 * checks that the connection is open and that a 64-bit operating system is not running a 32-bit
 * process. It then derives branch, grouping and firm restrictions from the session fields on
 * loVelmera. The absolute value of tnAngleselection picks one query layout, which is built from
 * ResourceStringTable fragments with those restrictions and the caller's tcMainstring and
 * tcSubstring spliced in. Status and error text go back through loVelmera.gcErrormessage, each
 * failure path returns null, and EscapeSqlLiteral doubles quotes in values placed inside SQL
 * literals.
 */
using System;
using System.Data;
using Velmera;
using Oracle.DataAccess.Client;
using Brokerage;

namespace globalreports
{
    public partial class globaldetails
    {
        #region "DATATABLE"
        /// <summary>
        /// Returns the filled table, or null in three cases: the connection is not open, a 32-bit
        /// process runs on a 64-bit OS, or any exception is thrown. In each null case
        /// gcErrormessage holds the reason. The connection must already be open, because this
        /// method never opens it. It does close the connection on the bitness failure and in the
        /// catch block, so the caller must reopen it before the next query. On success the
        /// connection stays open and gcErrormessage reads "Rows returned N".
        /// </summary>
        public System.Data.DataTable getClientlisttable(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcOrdercriteria, string tcMainstring, string tcSubstring, string tcBackend, branomex loVelmera, string tcFirmFilter)
        {
            //Table definition
            string strsql = string.Empty;
            System.Data.DataTable dt;

            //Type of Branch - ho or Subho
            string lcBranchHoString = "";
            // lcFirmnoString is filled only on the sub-HO path when a grouping flag is set. Like
            // lcBranchHoString, it is appended to the conditions of the query, so an empty value
            // adds no restriction.
            string lcFirmnoString = "";
            int i;

            try
            {
                // This check runs before anything else. Because the connection is not open, there
                // is nothing to close and it returns straight away.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Please check DB Connection. Oracle DB Connection not established";
                    return null;
                }

                if (Environment.Is64BitOperatingSystem)
                {
                    // A 32-bit process on a 64-bit OS is refused. Unlike the first check, this one
                    // closes the open connection before returning, so the caller must reopen it.
                    if (!Environment.Is64BitProcess) //- if the application is not compiled as a 64 bit application
                    {
                        loVelmera.gcErrormessage = "Please note you are using 32 bit application build on a 64bit operating system. This will cause of a drastic fall in performance. Please rebuild the application to 64bit and try again.";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }

                dt = new System.Data.DataTable();

                #region "Getting Branch and Firm String"
                //Not Getting BranchNo and FirmNo  just check the hoorsubho
                lcBranchHoString = "";

                // Branch restrictions apply only to branch ids that begin with "H" and are not
                // "H00001"; any other id leaves lcBranchHoString empty. An empty id makes
                // Substring(0, 1) throw, and a null id throws as well. Both cases end in the catch
                // block with a null result.
                if (loVelmera.gcBranchid.Substring(0, 1) == "H")
                {
                    if (loVelmera.gcBranchid != "H00001")
                    {
                        // A gnSubho value of 1 selects the list-based restriction. Any other value
                        // uses the single F.Hono match in the else branch.
                        if (loVelmera.gnSubho == 1) //subho
                        {
                            i = 0;
                            // An explicit OR list is built when there are at most 75 sub-branch
                            // entries, or for an individual login whatever the count. Longer lists
                            // use the fixed clause in the else branch, so the SQL text does not
                            // grow with the array.
                            if ((loVelmera.gaSubbranchho.Length <= 75) || loVelmera.gnIndividuallogin == 1)
                            {
                                lcBranchHoString = " and(";
                                // Each entry adds the resource prefix, the escaped value and a
                                // closing quote. Entries are joined with " or " while the next
                                // entry is non-blank. When the next entry is blank, ") " is added
                                // and the loop ends, so later entries are never read. For
                                // ["A","B",""] the result is " and(" + prefix + "A'" + " or " +
                                // prefix + "B'" + ") ". The bracket is closed only when a blank
                                // entry is reached.
                                for (i = 0; i <= loVelmera.gaSubbranchho.Length - 1; i++)
                                {
                                    lcBranchHoString = lcBranchHoString + (ResourceStringTable.ReadString(92134) + EscapeSqlLiteral(loVelmera.gaSubbranchho[i]) + "'");
                                    if ((i + 1) <= loVelmera.gaSubbranchho.Length - 1)
                                    {
                                        // If the next entry is null, Trim throws, and the catch
                                        // block turns that into a null result.
                                        if (loVelmera.gaSubbranchho[(i + 1)].Trim() != string.Empty)
                                        {
                                            lcBranchHoString = lcBranchHoString + " or ";
                                        }
                                        else
                                        {
                                            lcBranchHoString = lcBranchHoString + ") ";
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // For larger lists the restriction is built from three resource
                                // fragments around the escaped firm number and user id, instead of
                                // one term per entry.
                                lcBranchHoString = ResourceStringTable.ReadString(572326);
                                lcBranchHoString = lcBranchHoString + ResourceStringTable.ReadString(174369) + EscapeSqlLiteral(loVelmera.gcFirmnumber) + ResourceStringTable.ReadString(174442) + EscapeSqlLiteral(loVelmera.gcUserid) + "'";
                                lcBranchHoString = lcBranchHoString + ResourceStringTable.ReadString(174503);
                            }

                            // The single | operators evaluate every flag, and the block runs when
                            // any of the eight flags equals 1. gaSubbranchcode is then read as a
                            // list of codes for whichever grouping wins in the chain below.
                            if ((((loVelmera.gnFamilyfilter == 1 | loVelmera.gnSubFamilyfilter == 1 | loVelmera.gnDealerfilter == 1 | loVelmera.gnTeamleaderfilter == 1 | loVelmera.gnIntroducerfilter == 1 | loVelmera.gnRelationshipfilter == 1 | loVelmera.gnCurDealerfilter == 1) | loVelmera.gnCrossdealerfilter == 1)))
                            {
                                i = 0;
                                lcFirmnoString = lcFirmnoString + " and(";
                                // This loop uses the same joining rule as the sub-branch loop: "
                                // or " between non-blank neighbours, then ") " and a stop at the
                                // first blank entry. The flags are tested again for each entry,
                                // but nothing changes them inside the loop, so every entry is
                                // compared against the same column.
                                for (i = 0; i <= loVelmera.gaSubbranchcode.Length - 1; i++)
                                {

                                    // The flags are checked in this order: family, sub-family,
                                    // dealer, current dealer, cross dealer, team leader,
                                    // introducer. When several are set, the first one wins.
                                    // gnRelationshipfilter has no branch of its own, so when it is
                                    // the only flag set, each code is compared with G.branchcode
                                    // in the final else.
                                    if ((loVelmera.gnFamilyfilter == 1))
                                    {
                                        lcFirmnoString = lcFirmnoString + ("F.famcode = '" + EscapeSqlLiteral(loVelmera.gaSubbranchcode[i]) + "'");
                                    }
                                    else if ((loVelmera.gnSubFamilyfilter == 1))
                                    {
                                        lcFirmnoString = lcFirmnoString + ("F.subfam ='" + EscapeSqlLiteral(loVelmera.gaSubbranchcode[i]) + "'");
                                    }
                                    else if ((loVelmera.gnDealerfilter == 1))
                                    {
                                        lcFirmnoString = lcFirmnoString + ("F.dealcode = '" + EscapeSqlLiteral(loVelmera.gaSubbranchcode[i]) + "'");
                                    }
                                    else if ((loVelmera.gnCurDealerfilter == 1))
                                    {
                                        lcFirmnoString = lcFirmnoString + ("F.curdealercode = '" + EscapeSqlLiteral(loVelmera.gaSubbranchcode[i]) + "'");
                                    }
                                    else if ((loVelmera.gnCrossdealerfilter == 1))
                                    {
                                        // The cross-dealer term writes the same escaped code on
                                        // both sides of a resource fragment, so both comparisons
                                        // use one value.
                                        lcFirmnoString = lcFirmnoString + ("F.dealcode = '" + EscapeSqlLiteral(loVelmera.gaSubbranchcode[i]) + ResourceStringTable.ReadString(174760) + EscapeSqlLiteral(loVelmera.gaSubbranchcode[i]) + "'");
                                    }
                                    else if ((loVelmera.gnTeamleaderfilter == 1))
                                    {
                                        lcFirmnoString = lcFirmnoString + ("F.teamldrcode ='" + EscapeSqlLiteral(loVelmera.gaSubbranchcode[i]) + "'");
                                    }
                                    else if ((loVelmera.gnIntroducerfilter == 1))
                                    {
                                        lcFirmnoString = lcFirmnoString + ("F.reffcode ='" + EscapeSqlLiteral(loVelmera.gaSubbranchcode[i]) + "'");
                                    }
                                    else
                                    {
                                        // This else is reached when only gnRelationshipfilter,
                                        // among the outer flags, is set.
                                        lcFirmnoString = lcFirmnoString + ("G.branchcode ='" + EscapeSqlLiteral(loVelmera.gaSubbranchcode[i]) + "'");
                                    }

                                    if ((i + 1) <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[(i + 1)].Trim() != string.Empty)
                                        {
                                            lcFirmnoString = lcFirmnoString + " or ";
                                        }
                                        else
                                        {
                                            lcFirmnoString = lcFirmnoString + ") ";
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A head office branch that is not sub-HO is limited to rows whose
                            // F.Hono equals the escaped branch code. lcFirmnoString stays empty on
                            // this path.
                            lcBranchHoString = " and(F.Hono ='" + EscapeSqlLiteral(loVelmera.gcBranchcode) + "') ";
                        }
                    }
                }

                /* OPCO CHECK*/
                Boolean llNofirmfilter = string.IsNullOrEmpty(tcFirmFilter);
                // When tcFirmFilter is null or empty, the restriction is a resource fragment, the
                // escaped session firm number and a closing quote. Otherwise tcFirmFilter is
                // placed inside A.OPCO IN(...) after every occurrence of one resource substring is
                // replaced with another. The caller's text goes in as supplied, so it must already
                // be shaped as an IN list. Only cases 5 and 18/20/22 use lcFirmFilter.
                string lcFirmFilter = (llNofirmfilter == true) ? ResourceStringTable.ReadString(630262) + EscapeSqlLiteral(loVelmera.gcFirmnumber) + "'" : " and (A.OPCO IN(" + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(630150)) + ")) ";
                #endregion

                // Math.Abs maps negative selectors onto the positive cases. The inner variant
                // checks, though, compare the signed tnAngleselection. So -18 enters the 18/20/22
                // branch, matches none of the inner ifs, and gets no variant fragments.
                // int.MinValue makes Math.Abs throw OverflowException, which the catch block
                // handles.
                int angle = Math.Abs(tnAngleselection);
                switch (angle)
                {
                    #region Case 5
                    // Case 5 builds two query blocks from the same opening fragments, joined by
                    // fragment 1127007. The first block uses lcFirmFilter and fragment 1126886.
                    // The second block instead puts the session firm number into fragments 289412
                    // and 767715. The caller's strings and the branch and firm restrictions are
                    // appended to both blocks, so a change to the filters must be made in both.
                    case 5:
                        strsql = ResourceStringTable.ReadString(287815);
                        strsql += ResourceStringTable.ReadString(287848);
                        strsql += ResourceStringTable.ReadString(766997);
                        strsql += ResourceStringTable.ReadString(288002);
                        strsql += ResourceStringTable.ReadString(288065);
                        strsql += ResourceStringTable.ReadString(288128);
                        strsql += ResourceStringTable.ReadString(288203);
                        strsql += ResourceStringTable.ReadString(288270);
                        strsql += ResourceStringTable.ReadString(288345);
                        strsql += ResourceStringTable.ReadString(288424);
                        strsql += ResourceStringTable.ReadString(288523);
                        strsql += ResourceStringTable.ReadString(288606);
                        strsql += ResourceStringTable.ReadString(767175);
                        strsql += ResourceStringTable.ReadString(767266);
                        strsql += ResourceStringTable.ReadString(767363);
                        strsql += ResourceStringTable.ReadString(1126625);
                        strsql += ResourceStringTable.ReadString(1126777) + lcFirmFilter + ResourceStringTable.ReadString(13298);
                        strsql += ResourceStringTable.ReadString(1126886);
                        strsql += ResourceStringTable.ReadString(767790);
                        strsql += ResourceStringTable.ReadString(767915);
                        // gnFinancialyear is concatenated directly between two fragments, with no
                        // quotes or escaping, using its default ToString text.
                        strsql += ResourceStringTable.ReadString(768032) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        // The order is tcMainstring, tcSubstring, then the branch and firm
                        // restrictions. On the list path, the built restrictions begin with "
                        // and(", so they attach as further conditions after the caller's text.
                        strsql += tcMainstring + tcSubstring + lcBranchHoString + lcFirmnoString;
                        strsql += ResourceStringTable.ReadString(1127007);
                        strsql += ResourceStringTable.ReadString(287815);
                        strsql += ResourceStringTable.ReadString(287848);
                        strsql += ResourceStringTable.ReadString(766997);
                        strsql += ResourceStringTable.ReadString(288002);
                        strsql += ResourceStringTable.ReadString(288065);
                        strsql += ResourceStringTable.ReadString(288128);
                        strsql += ResourceStringTable.ReadString(288203);
                        strsql += ResourceStringTable.ReadString(288270);
                        strsql += ResourceStringTable.ReadString(288345);
                        strsql += ResourceStringTable.ReadString(288424);
                        strsql += ResourceStringTable.ReadString(288523);
                        strsql += ResourceStringTable.ReadString(288606);
                        strsql += ResourceStringTable.ReadString(767175);
                        strsql += ResourceStringTable.ReadString(767266);
                        strsql += ResourceStringTable.ReadString(767363);
                        strsql += ResourceStringTable.ReadString(767458);
                        strsql += ResourceStringTable.ReadString(289412) + EscapeSqlLiteral(loVelmera.gcFirmnumber) + ResourceStringTable.ReadString(168322);
                        strsql += ResourceStringTable.ReadString(767602);
                        strsql += ResourceStringTable.ReadString(767715) + EscapeSqlLiteral(loVelmera.gcFirmnumber) + ResourceStringTable.ReadString(168322);
                        strsql += ResourceStringTable.ReadString(767790);
                        strsql += ResourceStringTable.ReadString(767915);
                        strsql += ResourceStringTable.ReadString(768032) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        strsql += tcMainstring + tcSubstring + lcBranchHoString + lcFirmnoString;
                        // The closing pair 290793 and 1127020 ends every layout built in this
                        // switch.
                        strsql += ResourceStringTable.ReadString(290793);
                        strsql += ResourceStringTable.ReadString(1127020);
                        break;
                    #endregion
                    #region Case 18, 20, 22
                    // Cases 18, 20 and 22 share the opening fragments, the firm filter and the
                    // financial year. Selectors 18 and 22 each add 1126886 followed by their own
                    // fragment, while 20 adds only 1127197. The caller's strings and the
                    // restrictions follow these variant fragments.
                    case 18:
                    case 20:
                    case 22:
                        strsql = ResourceStringTable.ReadString(287815);
                        strsql += ResourceStringTable.ReadString(287848);
                        strsql += ResourceStringTable.ReadString(766997);
                        strsql += ResourceStringTable.ReadString(288002);
                        strsql += ResourceStringTable.ReadString(288065);
                        strsql += ResourceStringTable.ReadString(288128);
                        strsql += ResourceStringTable.ReadString(288203);
                        strsql += ResourceStringTable.ReadString(288270);
                        strsql += ResourceStringTable.ReadString(288345);
                        strsql += ResourceStringTable.ReadString(288424);
                        strsql += ResourceStringTable.ReadString(288523);
                        strsql += ResourceStringTable.ReadString(288606);
                        strsql += ResourceStringTable.ReadString(767175);
                        strsql += ResourceStringTable.ReadString(767266);
                        strsql += ResourceStringTable.ReadString(767363);
                        strsql += ResourceStringTable.ReadString(1126625);
                        strsql += ResourceStringTable.ReadString(1126777) + lcFirmFilter + ResourceStringTable.ReadString(13298);
                        strsql += ResourceStringTable.ReadString(767790);
                        strsql += ResourceStringTable.ReadString(767915);
                        strsql += ResourceStringTable.ReadString(768032) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);

                        if (tnAngleselection == 18)
                        {
                            strsql += ResourceStringTable.ReadString(1126886);
                            strsql += ResourceStringTable.ReadString(1127039);
                        }
                        else if (tnAngleselection == 22)
                        {
                            strsql += ResourceStringTable.ReadString(1126886);
                            strsql += ResourceStringTable.ReadString(1127118);
                        }
                        else if (tnAngleselection == 20)
                        {
                            strsql += ResourceStringTable.ReadString(1127197);
                        }

                        strsql += tcMainstring + tcSubstring + lcBranchHoString + lcFirmnoString;
                        strsql += ResourceStringTable.ReadString(290793);
                        strsql += ResourceStringTable.ReadString(1127020);
                        break;
                    #endregion
                    #region case 5018, 5020, 5022
                    // This layout starts from a different first fragment and adds no financial
                    // year. It does not use lcFirmFilter, so tcFirmFilter has no effect here, and
                    // the firm is limited only through the session firm number in fragment 289412.
                    case 5018:
                    case 5020:
                    case 5022:
                        strsql = ResourceStringTable.ReadString(768212);
                        strsql += ResourceStringTable.ReadString(766997);
                        strsql += ResourceStringTable.ReadString(288002);
                        strsql += ResourceStringTable.ReadString(288065);
                        strsql += ResourceStringTable.ReadString(288128);
                        strsql += ResourceStringTable.ReadString(288203);
                        strsql += ResourceStringTable.ReadString(288270);
                        strsql += ResourceStringTable.ReadString(288345);
                        strsql += ResourceStringTable.ReadString(288424);
                        strsql += ResourceStringTable.ReadString(288523);
                        strsql += ResourceStringTable.ReadString(1127310);
                        strsql += ResourceStringTable.ReadString(768802);
                        strsql += ResourceStringTable.ReadString(289412) + EscapeSqlLiteral(loVelmera.gcFirmnumber) + ResourceStringTable.ReadString(168322);
                        strsql += ResourceStringTable.ReadString(1127415);
                        strsql += tcMainstring + tcSubstring + lcBranchHoString + lcFirmnoString;
                        strsql += ResourceStringTable.ReadString(290793);
                        strsql += ResourceStringTable.ReadString(1127020);
                        break;
                    #endregion
                    #region case 19, 21, 23
                    // This layout limits the firm only through fragment 1127863 and adds no
                    // financial year, so tcFirmFilter has no effect. Selector 21 adds no variant
                    // fragment, while 19 and 23 each add one of their own.
                    case 19:
                    case 21:
                    case 23:
                        strsql = ResourceStringTable.ReadString(287815);
                        strsql += ResourceStringTable.ReadString(1127488);
                        strsql += ResourceStringTable.ReadString(1127565);
                        strsql += ResourceStringTable.ReadString(1127654);
                        strsql += ResourceStringTable.ReadString(1127715);
                        strsql += ResourceStringTable.ReadString(1127863) + EscapeSqlLiteral(loVelmera.gcFirmnumber) + ResourceStringTable.ReadString(168322);
                        strsql += ResourceStringTable.ReadString(1127952);
                        strsql += ResourceStringTable.ReadString(1128079);
                        strsql += ResourceStringTable.ReadString(1128211);
                        strsql += ResourceStringTable.ReadString(1128345);
                        if (tnAngleselection == 19)
                        {
                            strsql += ResourceStringTable.ReadString(1128464);
                        }
                        else if (tnAngleselection == 23)
                        {
                            strsql += ResourceStringTable.ReadString(1128553);
                        }
                        strsql += tcMainstring + tcSubstring + lcBranchHoString + lcFirmnoString;
                        strsql += ResourceStringTable.ReadString(290793);
                        strsql += ResourceStringTable.ReadString(1127020);
                        break;
                    #endregion
                    #region case 4
                    // Case 4 repeats one block four times. The blocks differ in the fragment after
                    // 1128984 (1129097, 1130183, 1130389, 1130595) and in the fragment after
                    // 764819 (1129635, 1130284, 1130490). Each block gets the firm number, the
                    // financial year, lcBranchHoString and tcMainstring. tcSubstring,
                    // lcFirmnoString and lcFirmFilter are not used, so a change to one block
                    // usually needs the same change in the other three.
                    case 4:
                        strsql = ResourceStringTable.ReadString(1128642);
                        strsql += ResourceStringTable.ReadString(771083);
                        strsql += ResourceStringTable.ReadString(288002);
                        strsql += ResourceStringTable.ReadString(757358);
                        strsql += ResourceStringTable.ReadString(288065);
                        strsql += ResourceStringTable.ReadString(288128);
                        strsql += ResourceStringTable.ReadString(288203);
                        strsql += ResourceStringTable.ReadString(288345);
                        strsql += ResourceStringTable.ReadString(288424);
                        strsql += ResourceStringTable.ReadString(288523);
                        strsql += ResourceStringTable.ReadString(1127310);
                        strsql += ResourceStringTable.ReadString(1128745);
                        strsql += ResourceStringTable.ReadString(1128905) + EscapeSqlLiteral(loVelmera.gcFirmnumber) + "'";
                        strsql += ResourceStringTable.ReadString(1128984);
                        strsql += ResourceStringTable.ReadString(1129097);
                        strsql += ResourceStringTable.ReadString(1129196) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        strsql += ResourceStringTable.ReadString(1129281) + lcBranchHoString;
                        strsql += ResourceStringTable.ReadString(1129380);
                        strsql += ResourceStringTable.ReadString(1129510) + tcMainstring;
                        strsql += ResourceStringTable.ReadString(764819);
                        strsql += ResourceStringTable.ReadString(1129635);
                        strsql += ResourceStringTable.ReadString(1129740);
                        strsql += ResourceStringTable.ReadString(768370);
                        strsql += ResourceStringTable.ReadString(768435);
                        strsql += ResourceStringTable.ReadString(768512);
                        strsql += ResourceStringTable.ReadString(1129813);
                        strsql += ResourceStringTable.ReadString(768577);
                        strsql += ResourceStringTable.ReadString(768646);
                        strsql += ResourceStringTable.ReadString(1129890);
                        strsql += ResourceStringTable.ReadString(1129991);
                        strsql += ResourceStringTable.ReadString(1130076);
                        strsql += ResourceStringTable.ReadString(1128745);
                        strsql += ResourceStringTable.ReadString(1128905) + EscapeSqlLiteral(loVelmera.gcFirmnumber) + "'";
                        strsql += ResourceStringTable.ReadString(1128984);
                        strsql += ResourceStringTable.ReadString(1130183);
                        strsql += ResourceStringTable.ReadString(1129196) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        strsql += ResourceStringTable.ReadString(1129281) + lcBranchHoString;
                        strsql += ResourceStringTable.ReadString(1129380);
                        strsql += ResourceStringTable.ReadString(1129510) + tcMainstring;
                        strsql += ResourceStringTable.ReadString(764819);
                        strsql += ResourceStringTable.ReadString(1130284);
                        strsql += ResourceStringTable.ReadString(1129740);
                        strsql += ResourceStringTable.ReadString(768370);
                        strsql += ResourceStringTable.ReadString(768435);
                        strsql += ResourceStringTable.ReadString(768512);
                        strsql += ResourceStringTable.ReadString(1129813);
                        strsql += ResourceStringTable.ReadString(768577);
                        strsql += ResourceStringTable.ReadString(768646);
                        strsql += ResourceStringTable.ReadString(1129890);
                        strsql += ResourceStringTable.ReadString(1129991);
                        strsql += ResourceStringTable.ReadString(1130076);
                        strsql += ResourceStringTable.ReadString(1128745);
                        strsql += ResourceStringTable.ReadString(1128905) + EscapeSqlLiteral(loVelmera.gcFirmnumber) + "'";
                        strsql += ResourceStringTable.ReadString(1128984);
                        strsql += ResourceStringTable.ReadString(1130389);
                        strsql += ResourceStringTable.ReadString(1129196) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        strsql += ResourceStringTable.ReadString(1129281) + lcBranchHoString;
                        strsql += ResourceStringTable.ReadString(1129380);
                        strsql += ResourceStringTable.ReadString(1129510) + tcMainstring;
                        strsql += ResourceStringTable.ReadString(764819);
                        strsql += ResourceStringTable.ReadString(1130490);
                        strsql += ResourceStringTable.ReadString(1129740);
                        strsql += ResourceStringTable.ReadString(768370);
                        strsql += ResourceStringTable.ReadString(768435);
                        strsql += ResourceStringTable.ReadString(768512);
                        strsql += ResourceStringTable.ReadString(1129813);
                        strsql += ResourceStringTable.ReadString(768577);
                        strsql += ResourceStringTable.ReadString(768646);
                        strsql += ResourceStringTable.ReadString(1129890);
                        strsql += ResourceStringTable.ReadString(1129991);
                        strsql += ResourceStringTable.ReadString(1130076);
                        strsql += ResourceStringTable.ReadString(1128745);
                        strsql += ResourceStringTable.ReadString(1128905) + EscapeSqlLiteral(loVelmera.gcFirmnumber) + "'";
                        strsql += ResourceStringTable.ReadString(1128984);
                        strsql += ResourceStringTable.ReadString(1130595);
                        strsql += ResourceStringTable.ReadString(1129196) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        // Only the fourth block adds fragment 1130696 before the branch fragment.
                        strsql += ResourceStringTable.ReadString(1130696);
                        strsql += ResourceStringTable.ReadString(1129281) + lcBranchHoString;
                        strsql += ResourceStringTable.ReadString(1129380);
                        strsql += ResourceStringTable.ReadString(1129510) + tcMainstring;
                        strsql += ResourceStringTable.ReadString(290793);
                        strsql += ResourceStringTable.ReadString(1127020);
                        break;
                    #endregion
                    // Selectors 5019 and 5021, and any selector not listed, add no SQL text.
                    // strsql therefore keeps its initial value when the adapter is created below.
                    case 5019:
                        break;
                    case 5021:
                        break;
                    default:
                        break;
                }

                // The adapter is stored on loVelmera.moDataadapter, replacing any earlier one, so
                // after the call it holds this query. Fill runs on the connection that is already
                // open and leaves it open.
                loVelmera.moDataadapter = new OracleDataAdapter(strsql, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(dt);
                // gcErrormessage also carries the success status, so a non-empty message alone
                // does not mean an error happened.
                loVelmera.gcErrormessage = "Rows returned " + dt.Rows.Count.ToString();

                return dt;
            }
            catch (Exception ex)
            {
                // lnLinenumber stays 0 unless a number is parsed from the stack trace.
                int lnLinenumber = 0;

                // Only traces that contain the text "] line" at an index above zero are searched.
                // The parse starts six characters past the first occurrence of a resource-table
                // marker and reads the leading digits. If the marker is missing, IndexOf returns
                // -1 and the parse starts at index 5. If no digits are found, TryParse leaves 0.
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, "] line"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, "] line").Index > 0) { int.TryParse(System.Text.RegularExpressions.Regex.Match(ex.StackTrace.Substring((ex.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6)), @"^\d+").Value, out lnLinenumber); }
                }
                // The message combines the exception text, the method name taken through
                // reflection and the parsed line number. A caller receiving null reads it from
                // gcErrormessage.
                loVelmera.gcErrormessage = "Error Message: " + ex.Message + System.Environment.NewLine + "Function Name: " +
                System.Reflection.MethodBase.GetCurrentMethod().Name
                + " Line Number:" + lnLinenumber;

                // Closing the connection here means the next call fails the first check and
                // returns null until the caller reopens it.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // The log entry records a layer label with the method name, the stack trace, the
                // message, the firm number, the user id joined directly to the login IP address,
                // and strsql. strsql holds only the text assembled before the exception, and it is
                // still empty if the failure came before the switch.
                loVelmera.WriteToErrorLog(" Erp.NetClasslibrary Layer" + " -->" + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, strsql);
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Doubles each single quote so the value stays one literal between quotes, for example
        /// O'Neil becomes O''Neil. A null value returns null, and C# concatenation treats null as
        /// empty, so a null code yields the literal ''.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
