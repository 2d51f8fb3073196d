/*
 * Builds an Oracle query for a client list, runs it on the shared connection held by the branomex
 * object, and returns the rows as a DataTable. Before building the query it checks that
 * loVelmera.gcConn is open and that a 64-bit OS is not running a 32-bit process. It then builds
 * branch and firm restriction fragments from the session's branch id, sub-branch arrays and filter
 * flags. The query is assembled from ResourceStringTable fragments, the caller's strings and those
 * restrictions, in a shape chosen by the absolute value of tnAngleselection. Outcomes are reported
 * through loVelmera.gcErrormessage, and every failure path returns null.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Reflection;
using System.Text.RegularExpressions;
using Oracle.DataAccess.Client;
using Velmera;
using Brokerage;
namespace financialstatement
{
    public partial class financestmt
    {
        #region "getClientlisttable"
        /// <summary>
        /// This method will get assigned client list for given data
        /// </summary>
        public DataTable getClientlisttable(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcOrdercriteria, string tcMainstring, string tcSubstring, string tcBackend, branomex loVelmera)
        {
            // Declared outside the try so the catch block can pass the query text built so far to
            // WriteToErrorLog; it is still empty if the failure came before the switch.
            string lcSQLstring = string.Empty;

            // Stays at its default until both environment checks pass, so those early exits return
            // null rather than an empty table.
            DataTable loDatatable = default(DataTable);

            // The firm and branch fragments are appended to the query in every case except 33, and
            // they stay empty when the branch id does not qualify for filtering.
            string lcFirmwhere = null;
            string lcBranchwhere = null;
            int lnX = 0;

            // Set only in case 50; the other query shapes never read it.
            string lcAnglewhere = null;
            int lnAngleselection;
            try
            {
                // The method never opens the connection itself, so the caller must open gcConn
                // first; this exit leaves the connection state unchanged.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Connection isn't opened yet, please restart the application.";
                    return null;
                }
                // The bitness test only runs on a 64-bit OS, and on that path the connection is
                // closed before returning null, so the caller has to reopen it.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = "Please check your MS Office! Atleast 32-bit of Ms Office should be installed to access the link";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }
                loDatatable = new DataTable();


                lcFirmwhere = "";
                lcBranchwhere = "";
                lnX = 0;

                // Branch filtering applies only when gcBranchid starts with "0" and is not exactly
                // "000 " with its trailing space; an empty or null branch id throws here and ends
                // in the catch block, which returns null.
                if (loVelmera.gcBranchid.Substring(0, 1) == "0")
                {
                    if (loVelmera.gcBranchid != "000 ")
                    {
                        // With gnSubho set to 1 the branch list comes from gaSubbranchho and may
                        // add a firm fragment; otherwise only the single gcBranchcode is used.
                        if (loVelmera.gnSubho == 1)
                        {
                            lnX = 0;
                            lcBranchwhere = ResourceStringTable.ReadString(403);
                            // Each entry is quoted and followed by a space, a comma is added when
                            // the next entry is non-blank, and a blank next entry closes the list
                            // with ")" and stops the loop; for {"A","B",""} the text after
                            // fragment 403 becomes "'A' ,'B' )".
                            for (lnX = 0; lnX <= loVelmera.gaSubbranchho.Length - 1; lnX++)
                            {
                                lnAngleselection = System.Math.Abs(tnAngleselection);
                                if (lnAngleselection == 18)
                                {
                                    lcBranchwhere = lcBranchwhere + "'" + loVelmera.gaSubbranchho[lnX] + "'" + " ";
                                }
                                else
                                {
                                    lcBranchwhere = lcBranchwhere + "'" + loVelmera.gaSubbranchho[lnX] + "'" + " ";
                                }
                                if ((lnX + 1) <= (loVelmera.gaSubbranchho.Length - 1))
                                {
                                    if (loVelmera.gaSubbranchho[(lnX + 1)].Trim() != string.Empty)
                                    {
                                        lcBranchwhere += ",";
                                    }
                                    else
                                    {
                                        lcBranchwhere += ")";
                                        break;
                                    }
                                }
                            }
                            // The firm fragment is built only when at least one of these eight
                            // flags equals 1; if none do, lcFirmwhere stays empty.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                lnX = 0;
                                lcFirmwhere += ResourceStringTable.ReadString(403);
                                // The flags are tested in a fixed order (family, sub-family,
                                // dealer, current dealer, cross dealer, team leader, introducer),
                                // and the first one set to 1 picks the prefix used for every code
                                // in gaSubbranchcode.
                                for (lnX = 0; lnX <= loVelmera.gaSubbranchcode.Length - 1; lnX++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcFirmwhere = lcFirmwhere + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[lnX] + "'" + " ";
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcFirmwhere = lcFirmwhere + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[lnX] + "'" + " ";
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcFirmwhere = lcFirmwhere + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnX] + "'" + " ";
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcFirmwhere = lcFirmwhere + ResourceStringTable.ReadString(738069) + loVelmera.gaSubbranchcode[lnX] + "'" + " ";
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // The cross-dealer form inserts the same sub-branch code
                                        // twice, before and after fragment 174760.
                                        lcFirmwhere = lcFirmwhere + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnX] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[lnX] + "'" + " ";
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcFirmwhere = lcFirmwhere + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[lnX] + "'" + " ";
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcFirmwhere = lcFirmwhere + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[lnX] + "'" + " ";
                                    }
                                    else
                                    {
                                        // Reached only when none of the earlier seven flags equals
                                        // 1; given the outer condition, that means
                                        // gnRelationshipfilter is the flag that is set.
                                        lcFirmwhere = lcFirmwhere + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[lnX] + "'" + " ";
                                    }
                                    // Ends the list the same way as the branch loop, with a comma
                                    // before each non-blank next code, or ")" and a break at the
                                    // first blank one.
                                    if ((lnX + 1) <= (loVelmera.gaSubbranchcode.Length - 1))
                                    {
                                        if (loVelmera.gaSubbranchcode[(lnX + 1)].Trim() != string.Empty)
                                        {
                                            lcFirmwhere += ",";
                                        }
                                        else
                                        {
                                            lcFirmwhere += ")";
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {

                            // With a single branch, selection 18 gets an equality test and every
                            // other selection gets a one-item IN list; for example, branch code X
                            // gives "arremast.CBRANCHCODE in ('X') ".
                            lnAngleselection = System.Math.Abs(tnAngleselection);
                            if (lnAngleselection == 18)
                            {
                                lcBranchwhere = lcBranchwhere + "arremast.CBRANCHCODE ='" + loVelmera.gcBranchcode + "'" + " ";
                            }
                            else
                            {
                                lcBranchwhere = "arremast.CBRANCHCODE in ('" + loVelmera.gcBranchcode + "'" + ") ";
                            }
                        }
                    }
                }
                // The absolute value means negative selections share the positive query shapes;
                // values other than 18, 88, 33, 50 and 86 match no case and leave lcSQLstring
                // empty when it reaches the adapter.
                switch (System.Math.Abs(tnAngleselection))
                {
                    // Selections 18 and 88 share one query body, and -18 and -88 also land here.
                    case 18:
                    case 88:
                        lcSQLstring = "";
                        lcSQLstring += ResourceStringTable.ReadString(287815);
                        lcSQLstring += ResourceStringTable.ReadString(287848);
                        lcSQLstring += ResourceStringTable.ReadString(766997);
                        lcSQLstring += ResourceStringTable.ReadString(288002);
                        lcSQLstring += ResourceStringTable.ReadString(288065);
                        lcSQLstring += ResourceStringTable.ReadString(288128);
                        lcSQLstring += ResourceStringTable.ReadString(288203);
                        lcSQLstring += ResourceStringTable.ReadString(288270);
                        lcSQLstring += ResourceStringTable.ReadString(288345);
                        lcSQLstring += ResourceStringTable.ReadString(288424);
                        lcSQLstring += ResourceStringTable.ReadString(288523);
                        lcSQLstring += ResourceStringTable.ReadString(288606);
                        lcSQLstring += ResourceStringTable.ReadString(767080);
                        lcSQLstring += ResourceStringTable.ReadString(767175);
                        lcSQLstring += ResourceStringTable.ReadString(767266);
                        lcSQLstring += ResourceStringTable.ReadString(767363);
                        lcSQLstring += ResourceStringTable.ReadString(767458);
                        // The firm number is placed between fixed fragments, and the same is done
                        // at 181 and, for the financial year, at 184.
                        lcSQLstring = lcSQLstring + ResourceStringTable.ReadString(289412) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                        lcSQLstring += ResourceStringTable.ReadString(767602);
                        lcSQLstring = lcSQLstring + ResourceStringTable.ReadString(767715) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                        lcSQLstring += ResourceStringTable.ReadString(767790);
                        lcSQLstring += ResourceStringTable.ReadString(767915);
                        lcSQLstring = lcSQLstring + ResourceStringTable.ReadString(768032) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        // This test uses the signed value, so 88 adds fragment 768127 but -88 does
                        // not, even though both run this case.
                        if (tnAngleselection == 88)
                        {
                            lcSQLstring += ResourceStringTable.ReadString(768127);
                        }
                        // The caller's strings are added as they are, followed by the branch and
                        // then the firm fragment, so tcMainstring and tcSubstring must already be
                        // valid query text for this spot.
                        lcSQLstring += tcMainstring + tcSubstring + lcBranchwhere + lcFirmwhere;
                        lcSQLstring += ResourceStringTable.ReadString(290793);
                        // Only exact matches of "A/c Holder Name" or "Agent Code" pick a specific
                        // sort fragment; any other text, including null, falls to the default
                        // sort.
                        switch (tcOrdercriteria)
                        {
                            case "A/c Holder Name":
                                lcSQLstring += ResourceStringTable.ReadString(290848);
                                break;
                            case "Agent Code":
                                lcSQLstring += ResourceStringTable.ReadString(290857);
                                break;
                            default:
                                lcSQLstring += ResourceStringTable.ReadString(290866);
                                break;
                        }
                        break;
                    // This shape uses tcMainstring only; tcSubstring and the branch and firm
                    // fragments are not added.
                    case 33:
                        lcSQLstring = "";
                        lcSQLstring += ResourceStringTable.ReadString(768212);
                        lcSQLstring += ResourceStringTable.ReadString(768285);
                        lcSQLstring += ResourceStringTable.ReadString(768370);
                        lcSQLstring += ResourceStringTable.ReadString(768435);
                        lcSQLstring += ResourceStringTable.ReadString(768512);
                        lcSQLstring += ResourceStringTable.ReadString(768577);
                        lcSQLstring += ResourceStringTable.ReadString(768646);
                        lcSQLstring += ResourceStringTable.ReadString(768727);
                        lcSQLstring += ResourceStringTable.ReadString(768802);
                        lcSQLstring = lcSQLstring + ResourceStringTable.ReadString(768841) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(768902);
                        lcSQLstring += ResourceStringTable.ReadString(768953);
                        lcSQLstring += ResourceStringTable.ReadString(768990);
                        lcSQLstring += ResourceStringTable.ReadString(769061);
                        // tcMainstring comes straight after the firm number and fragment 1158,
                        // with no branch or firm restriction after it.
                        lcSQLstring = lcSQLstring + ResourceStringTable.ReadString(769128) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1158) + tcMainstring;
                        lcSQLstring += ResourceStringTable.ReadString(290793);
                        switch (tcOrdercriteria)
                        {
                            case "A/c Holder Name":
                                lcSQLstring += ResourceStringTable.ReadString(290848);
                                break;
                            case "Agent Code":
                                lcSQLstring += ResourceStringTable.ReadString(290857);
                                break;
                            default:
                                lcSQLstring += ResourceStringTable.ReadString(290866);
                                break;
                        }
                        break;
                    // lcSQLstring is still empty at this point because no earlier case has run, so
                    // appending without a reset gives a fresh query.
                    case 50:
                        // The signed check adds fragment 769205 only for 50, so -50 runs the same
                        // query without it.
                        lcAnglewhere = tnAngleselection == 50 ? ResourceStringTable.ReadString(769205) : "";
                        lcSQLstring += ResourceStringTable.ReadString(150949);
                        lcSQLstring += ResourceStringTable.ReadString(769236);
                        lcSQLstring += ResourceStringTable.ReadString(769305);
                        lcSQLstring += ResourceStringTable.ReadString(769386);
                        lcSQLstring += ResourceStringTable.ReadString(769447);
                        lcSQLstring += ResourceStringTable.ReadString(769508);
                        lcSQLstring += ResourceStringTable.ReadString(769573);
                        lcSQLstring += ResourceStringTable.ReadString(769646);
                        lcSQLstring += ResourceStringTable.ReadString(769719);
                        lcSQLstring += ResourceStringTable.ReadString(769788);
                        lcSQLstring += ResourceStringTable.ReadString(769841);
                        lcSQLstring += ResourceStringTable.ReadString(769914);
                        lcSQLstring += ResourceStringTable.ReadString(769991);
                        lcSQLstring += ResourceStringTable.ReadString(770034);
                        lcSQLstring += ResourceStringTable.ReadString(770115);
                        lcSQLstring += ResourceStringTable.ReadString(770212);
                        lcSQLstring += ResourceStringTable.ReadString(770317);
                        lcSQLstring += ResourceStringTable.ReadString(770406);
                        lcSQLstring += ResourceStringTable.ReadString(770501);
                        lcSQLstring += ResourceStringTable.ReadString(770596);
                        lcSQLstring += ResourceStringTable.ReadString(770687);
                        // Here the firm number is followed by a literal quote and space rather
                        // than fragment 168322, as used in the 18/88 and 86 shapes.
                        lcSQLstring = lcSQLstring + ResourceStringTable.ReadString(289412) + loVelmera.gcFirmnumber + "'" + " ";
                        lcSQLstring += ResourceStringTable.ReadString(770782);
                        lcSQLstring += ResourceStringTable.ReadString(770893);
                        lcSQLstring = lcSQLstring + ResourceStringTable.ReadString(770996) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        // In this shape the angle fragment comes first, then the caller's main
                        // string, the branch restriction and the firm restriction; tcSubstring is
                        // not used.
                        lcSQLstring += lcAnglewhere + tcMainstring + lcBranchwhere + lcFirmwhere;
                        lcSQLstring += ResourceStringTable.ReadString(290793);
                        switch (tcOrdercriteria)
                        {
                            case "A/c Holder Name":
                                lcSQLstring += ResourceStringTable.ReadString(290848);
                                break;
                            case "Agent Code":
                                lcSQLstring += ResourceStringTable.ReadString(290857);
                                break;
                            default:
                                lcSQLstring += ResourceStringTable.ReadString(290866);
                                break;
                        }
                        break;
                    case 86:
                        lcSQLstring = "";
                        lcSQLstring += ResourceStringTable.ReadString(768212);
                        lcSQLstring += ResourceStringTable.ReadString(771083);
                        lcSQLstring += ResourceStringTable.ReadString(288002);
                        lcSQLstring += ResourceStringTable.ReadString(757358);
                        lcSQLstring += ResourceStringTable.ReadString(771154);
                        lcSQLstring += ResourceStringTable.ReadString(771225);
                        lcSQLstring += ResourceStringTable.ReadString(771278);
                        lcSQLstring = lcSQLstring + ResourceStringTable.ReadString(768841) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                        lcSQLstring += ResourceStringTable.ReadString(771353);
                        lcSQLstring += ResourceStringTable.ReadString(771442);
                        lcSQLstring += ResourceStringTable.ReadString(771549);
                        lcSQLstring += ResourceStringTable.ReadString(771648);
                        // In this shape the branch restriction is placed before tcMainstring,
                        // unlike the 18/88 and 50 shapes, and tcSubstring is not used.
                        lcSQLstring += ResourceStringTable.ReadString(771735) + lcBranchwhere + tcMainstring + lcFirmwhere;
                        lcSQLstring += ResourceStringTable.ReadString(290793);
                        switch (tcOrdercriteria)
                        {
                            case "A/c Holder Name":
                                lcSQLstring += ResourceStringTable.ReadString(290848);
                                break;
                            case "Agent Code":
                                lcSQLstring += ResourceStringTable.ReadString(290857);
                                break;
                            default:
                                lcSQLstring += ResourceStringTable.ReadString(290866);
                                break;
                        }
                        break;
                }
                // The adapter is stored on loVelmera and replaces any earlier one; it runs on the
                // shared connection, which stays open after a successful fill.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSQLstring, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);
                // Success is reported through the same message field as errors, as a count such as
                // "Retreived - 12"; callers tell success from failure by the non-null return
                // value.
                loVelmera.gcErrormessage = "Retreived - " + (loDatatable.Rows.Count).ToString();
                return loDatatable;
            }
            catch (Exception loError)
            {
                lnX = 0;
                if (Regex.IsMatch(loError.StackTrace, @"\b(\d)"))
                {
                    if (Regex.Match(loError.StackTrace, @"\b(\d)").Index > 0)
                    {
                        lnX = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(loError.StackTrace.Substring(loError.StackTrace.IndexOf(":line ", 0) + 6)));
                    }
                }
                // The message combines the exception text with this method's name and the number
                // found above, and callers see it in gcErrormessage in place of the row count.
                loVelmera.gcErrormessage = "Error while reading the data - " + loError.Message + Environment.NewLine + "Error occured in the method " + MethodInfo.GetCurrentMethod().Name + " in line number " + lnX;
                // Closing here means later calls fail the open-connection check and return null
                // until the caller reopens gcConn.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // The log entry joins the page label and method name with no separator and the
                // user id and login IP the same way, and it stores the query text built so far,
                // which may be partial or empty.
                loVelmera.WriteToErrorLog("Financialstatement-Assigned Client Page" + MethodInfo.GetCurrentMethod().Name, loError.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSQLstring);
                // Returns null on every exception, never a partly filled table.
                return null;
            }
        }
        #endregion "getClientlisttable"
    }
}
