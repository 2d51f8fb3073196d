/*
 * Builds the text of a client print-sheet query by joining numbered fragments from
 * ResourceStringTable with values taken from loVelmera and the parameters, runs it through an
 * OracleDataAdapter on loVelmera.gcConn, and returns the filled DataTable. The method first
 * refuses a connection that is not open and a 32-bit process on a 64-bit OS. It then builds
 * branch, subhead and family filter text from the branch id and, for sub head offices, a second
 * filter from the flags set on loVelmera. tnAngleselection picks one of three query shapes that
 * share one column list. Results and failures are reported through loVelmera.gcErrormessage, and
 * the connection is closed after the query runs or fails, so callers must reopen it before the
 * next call.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Data.Common;
using Oracle.DataAccess.Client;
using Velmera;
using Brokerage;

namespace financialstatement
{
	public partial class financestmt
	{
        /// <summary>
        /// Function to generate Client Print Sheet
        /// </summary>
        public DataTable getClientprintinformation(branomex loVelmera, string tcClientFilter, int tnSortorder,
            DateTime tdStartdate, DateTime tdEnddate, int tnOnlyclients, int tnAngleselection, string tcMainstring)
        {
            // Starts empty so the catch block can log whatever query text had been built when an
            // exception was raised, including nothing at all.
            string lcSqlstring = string.Empty;
            // These are reset to empty a few steps below; they keep that value unless the branch
            // id starts with "C", is not "CO", and one of the two filter paths fills them.
            string lcBranchfilter, lcFamilyfilter, lcSubfamilyfilter,lcSubheadcode;
            string lcColumnlist;
            // lnI serves as the index of both filter loops and, in the catch block, holds the line
            // number read from the stack trace.
            int lnI;
            DataTable loDatatable;
            try
            {
                //1).Check Connection
                if ((loVelmera.gcConn.State) != ConnectionState.Open)
                {
                    // The connection is not closed on this path, since it is not open; the caller
                    // gets null and the message read from the resource table.
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
                    return null;
                }
                //2).Checking whether CPU is 64 bit and Job is 32 bit job, if so return error message
                if (Environment.Is64BitOperatingSystem == true)
                {
                    // A 64-bit OS running this as a 32-bit process is rejected before any query
                    // text is built, and the open connection is closed first so the caller is not
                    // left holding it.
                    if (Environment.Is64BitProcess == false)
                    {
                        #region 64bit os but 32 bit job

                        loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                        if ((loVelmera.gcConn.State) == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;

                        #endregion 64bit os but 32 bit job
                    }
                }
                
                // Empty filters add nothing where they are joined into the query, so branches
                // outside the "C" test get a query with no branch or family restriction.
                lcBranchfilter = "";
                lcFamilyfilter = "";
                lcSubfamilyfilter = "";
                lcSubheadcode = "";
                // An empty gcBranchid makes Substring throw, which ends in the catch block with a
                // null result and a logged error rather than an unfiltered query.
                if (loVelmera.gcBranchid.Substring(0, 1) == "C")
                {
                    if (loVelmera.gcBranchid != "CO")
                    {
                        // gnSubho set to 1 builds OR lists over every sub branch in gaSubbranchho;
                        // any other value gives single-branch filters built from gcBranchcode in
                        // the else block.
                        if (loVelmera.gnSubho == 1)
                        {
                            #region Group Head Office
                            // All three filters start from the same resource prefix and then get
                            // one term per sub branch, each term naming a different column for the
                            // same branch value.
                            lcBranchfilter = ResourceStringTable.ReadString(340);
                            lcSubheadcode = ResourceStringTable.ReadString(340);
                            lcFamilyfilter = ResourceStringTable.ReadString(340);
                            // The loop stops one short of the array's last index; a blank next
                            // element ends the list with " 1=1 " and breaks, and a non-blank one
                            // adds " OR ". With gaSubbranchho {"A","B",""}, lnI 0 adds A's term
                            // and " OR ", then lnI 1 adds B's term, sees the blank element and
                            // adds " 1=1 " before breaking.
                            for (lnI = 0; lnI < loVelmera.gaSubbranchho.Length - 1; lnI++)
                            {
                                lcBranchfilter = lcBranchfilter + "  (branchho='" + loVelmera.gaSubbranchho[lnI] + ResourceStringTable.ReadString(386);
                                lcSubheadcode = lcSubheadcode + "(subheadcode='" + loVelmera.gaSubbranchho[lnI] + ResourceStringTable.ReadString(386);
                                lcFamilyfilter = lcFamilyfilter + "  (client_master.branchcode='" + loVelmera.gaSubbranchho[lnI] + ResourceStringTable.ReadString(386);

                                if ((lnI + 1) <= (loVelmera.gaSubbranchho.Length - 1))
                                {
                                    // Trim is called on the next element, so a null entry throws
                                    // here and the method returns null through the catch block.
                                    if (loVelmera.gaSubbranchho[lnI + 1].Trim() != string.Empty)
                                    {
                                        lcBranchfilter = lcBranchfilter + " OR ";
                                        lcSubheadcode = lcSubheadcode + " OR ";
                                        lcFamilyfilter = lcFamilyfilter + " OR ";
                                    }
                                    else
                                    {
                                        lcBranchfilter = lcBranchfilter + " 1=1 ";
                                        lcSubheadcode = lcSubheadcode + " 1=1 ";
                                        lcFamilyfilter = lcFamilyfilter + " 1=1 ";
                                        break;
                                    }
                                }
                            }

                            //Calculating filter settings
                            if ((loVelmera.gnFamilyfilter == 1) ||
                                (loVelmera.gnSubFamilyfilter == 1) ||
                                (loVelmera.gnDealerfilter == 1) ||
                                (loVelmera.gnTeamleaderfilter == 1) ||
                                (loVelmera.gnIntroducerfilter == 1) ||
                                (loVelmera.gnRelationshipfilter == 1) ||
                                (loVelmera.gnCurDealerfilter == 1) ||
                                (loVelmera.gnCrossdealerfilter == 1))
                            {
                                // Unlike the branch loop above, this one covers every index up to
                                // the last, so the final element also gets a term.
                                lcSubfamilyfilter = lcSubfamilyfilter + ResourceStringTable.ReadString(403);
                                for (lnI = 0; lnI <= loVelmera.gaSubbranchcode.Length - 1; lnI++)
                                {
                                    // Only one flag decides the column for every element, checked
                                    // in this order: family, subfamily, dealer, current dealer,
                                    // cross dealer, team leader, introducer. If gnFamilyfilter and
                                    // gnDealerfilter are both 1, only familygroup terms are
                                    // written.
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcSubfamilyfilter = lcSubfamilyfilter + "  (familygroup='" +
                                                            loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);

                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcSubfamilyfilter = lcSubfamilyfilter + "  (subfamilygroup='" +
                                                            loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);

                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcSubfamilyfilter = lcSubfamilyfilter + "  (dealercode='" +
                                                            loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);

                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcSubfamilyfilter = lcSubfamilyfilter + "  (curdealer='" +
                                                            loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);

                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // The cross-dealer term matches the code against either
                                        // dealercode or curdealer, so a client is kept if either
                                        // column holds the sub branch code.
                                        lcSubfamilyfilter = lcSubfamilyfilter + "  (dealercode='" +
                                                            loVelmera.gaSubbranchcode[lnI] + "' or curdealer='" +
                                                            loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);

                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcSubfamilyfilter = lcSubfamilyfilter + "  (teamleadercode='" +
                                                            loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);

                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcSubfamilyfilter = lcSubfamilyfilter + "  (introducercode='" +
                                                            loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);

                                    }
                                    else
                                    {
                                        // Reached only when gnRelationshipfilter is the flag that
                                        // let this block run, since the seven flags tested before
                                        // it are all off.
                                        lcSubfamilyfilter = lcSubfamilyfilter + ResourceStringTable.ReadString(672) +
                                                            loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);

                                    }

                                    // Joining follows the branch loop: with gnDealerfilter 1 and
                                    // gaSubbranchcode {"D1",""}, lnI 0 writes the dealercode term
                                    // for D1, finds the next element blank, adds " 1=1 " and
                                    // breaks. When the last element is not blank, nothing is added
                                    // after its term.
                                    if ((lnI + 1) <= (loVelmera.gaSubbranchcode.Length - 1))
                                    {
                                        if (loVelmera.gaSubbranchcode[lnI + 1].Trim() != string.Empty)
                                        {
                                            lcSubfamilyfilter = lcSubfamilyfilter + " OR ";
                                        }
                                        else
                                        {
                                            lcSubfamilyfilter = lcSubfamilyfilter + " 1=1 ";
                                            break;
                                        }
                                    }
                                }
                            }
                            #endregion
                        }
                        else
                        {
                            // For a single branch, each filter wraps gcBranchcode in its own pair
                            // of resource fragments; lcSubfamilyfilter stays empty on this path.
                            lcBranchfilter = ResourceStringTable.ReadString(756680) + loVelmera.gcBranchcode +
                                             ResourceStringTable.ReadString(737813);
                            lcSubheadcode = ResourceStringTable.ReadString(682491) + loVelmera.gcBranchcode +
                                             ResourceStringTable.ReadString(386);
                            lcFamilyfilter = ResourceStringTable.ReadString(756741) + loVelmera.gcBranchcode +
                                             ResourceStringTable.ReadString(386);
                                                 
                        }
                    }

                }

                // Created before the query is built so the adapter below has a table to fill; it
                // is the object returned on success.
                loDatatable = new DataTable();

                //Column list shared by all print sheet queries
                lcColumnlist = string.Empty;
                // The fragments are joined in the order of this array, and the resulting list is
                // used in every query shape: once in cases 1 and 3 and twice in case 2.
                foreach (int lnColumnpart in new int[]
                         {
                             291432, 757125, 757214, 757287, 757358, 757433, 757510, 288523, 288424, 288606,
                             757591, 757721, 757851, 757981, 758102, 758215, 758310, 758435, 758585, 758735,
                             758885, 759008, 759123, 759269, 759407, 759520, 759633, 759746, 759867, 759976,
                             760067, 760174, 760310, 760403, 760496, 760611, 760726, 760841, 760975, 761105,
                             761243, 761385, 761519, 761673, 761827, 761981, 762096
                         })
                {
                    lcColumnlist = lcColumnlist + ResourceStringTable.ReadString(lnColumnpart);
                }

                // Any tnAngleselection other than 1, 2 or 3 matches no case, so lcSqlstring is
                // still empty when the adapter is created.
                switch (tnAngleselection)
                {
                    case 1:
                        #region Branch Standard Client Guideline
                        // Case 1 is the select with the shared column list, an optional
                        // date-bounded block, then firm, branch, subfamily, financial year, client
                        // and main-string conditions, and finally an ordering fragment.
                        lcSqlstring = ResourceStringTable.ReadString(756784);
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(757042);
                        lcSqlstring = lcSqlstring + lcColumnlist;
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(762197);
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(762294);
                        // The date-bounded block is added only when tcClientFilter is null or
                        // empty; dates are written as text in day-month-year form with two-digit
                        // day and month and a four-digit year, and lcSubheadcode restricts that
                        // block to the chosen branches.
                        if (string.IsNullOrEmpty(tcClientFilter))
                        {
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(762436);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754590);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754657) +
                                          loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(755741) +
                                          tdStartdate.ToString("dd-MM-yyyy") + ResourceStringTable.ReadString(314563);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(762545) +
                                          tdEnddate.ToString("dd-MM-yyyy") + ResourceStringTable.ReadString(314563) +
                                          lcSubheadcode + ResourceStringTable.ReadString(13298);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754454);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754481);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754590);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754657) +
                                          loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754722) +
                                          tdStartdate.ToString("dd-MM-yyyy") + ResourceStringTable.ReadString(314563);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754799) + lcSubheadcode +
                                          ResourceStringTable.ReadString(13298);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754818);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754889);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754958);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(755067);
                        }
                        // The firm number is written straight into the text between two fragments;
                        // it appears several times in each query shape.
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(762624) + loVelmera.gcFirmnumber +
                                      ResourceStringTable.ReadString(386);
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(762679);
                        // Branch and subfamily filters are joined here one after the other; both
                        // are empty when the branch tests at the top did not fill them.
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(762813) + lcBranchfilter + lcSubfamilyfilter;
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(762938) + loVelmera.gnFinancialyear +
                                      ResourceStringTable.ReadString(13298);
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763041);
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763160);
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763271) + loVelmera.gnFinancialyear +
                                      ResourceStringTable.ReadString(13298);
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763360) + loVelmera.gcFirmnumber +
                                      ResourceStringTable.ReadString(386);
                        // tcClientFilter and tcMainstring are appended as given after their
                        // prefixes; when they are empty only the prefixes are added.
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763419) + tcClientFilter;
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763520) + tcMainstring;
                        // Only the value 1 adds the extra clause; any other value leaves the query
                        // without it.
                        if (tnOnlyclients == 1)
                        {
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763625);
                        }
                        // This second empty-filter test adds one more fragment, so the
                        // empty-filter case gets text both inside the date block above and here.
                        if (string.IsNullOrEmpty(tcClientFilter))
                        {
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763698);
                        }
                        // Sort order 1 picks one ordering fragment and every other value picks the
                        // second one.
                        if (tnSortorder == 1)
                        {
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763787);
                        }
                        else
                        {
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763852);
                        }
                        #endregion
                        break;
                    case 2:
                        {
                            #region Org Develop, Based on months active
                            // Case 2 builds two selects with the same column list. The first
                            // follows case 1's layout with different fragments, and the second,
                            // from the family branch filter onward, uses lcFamilyfilter and only
                            // the end date.
                            lcSqlstring = ResourceStringTable.ReadString(756784);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763905);
                            lcSqlstring = lcSqlstring + lcColumnlist;
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(762197);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(762294);
                            if (string.IsNullOrEmpty(tcClientFilter))
                            {
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(762436);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754590);
                                // This fragment differs from the one case 1 uses at the same
                                // place, while the block that follows reuses case 1's fragments.
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(755674) +
                                              loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763982) +
                                              tdStartdate.ToString("dd-MM-yyyy") + ResourceStringTable.ReadString(314563);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(764063) +
                                              tdEnddate.ToString("dd-MM-yyyy") + ResourceStringTable.ReadString(314563) +
                                              lcSubheadcode + ResourceStringTable.ReadString(13298);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754454);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754481);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754590);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754657) +
                                              loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754722) +
                                              tdStartdate.ToString("dd-MM-yyyy") + ResourceStringTable.ReadString(314563);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754799) + lcSubheadcode +
                                              ResourceStringTable.ReadString(13298);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754818);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754889);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754958);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(764152);
                            }
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(762624) + loVelmera.gcFirmnumber +
                                          ResourceStringTable.ReadString(386);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(764189);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(764314) + lcBranchfilter + lcSubfamilyfilter;
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(764431) + loVelmera.gnFinancialyear +
                                          ResourceStringTable.ReadString(13298);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(764526);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(764637);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(764740) + loVelmera.gnFinancialyear +
                                          ResourceStringTable.ReadString(13298);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763360) + loVelmera.gcFirmnumber +
                                          ResourceStringTable.ReadString(386);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763419) + tcClientFilter;
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763520) + tcMainstring;
                            if (tnOnlyclients == 1)
                            {
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763625);
                            }
                            if (string.IsNullOrEmpty(tcClientFilter))
                            {
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763698);
                            }

                            //Second part of the query, on the family branch filter
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(764819);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(764834);
                            lcSqlstring = lcSqlstring + lcColumnlist;
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(762197);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(764925);
                            if (string.IsNullOrEmpty(tcClientFilter))
                            {
                                // When tcClientFilter is empty, this block bounds rows by the end
                                // date only and restricts them with lcFamilyfilter instead of
                                // lcSubheadcode.
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(765087);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(98131);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(765200) +
                                              loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(765261) +
                                              tdEnddate.ToString("dd-MM-yyyy") + ResourceStringTable.ReadString(314563) +
                                              lcFamilyfilter + ResourceStringTable.ReadString(749953);
                            }
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(762624) + loVelmera.gcFirmnumber +
                                          ResourceStringTable.ReadString(386);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(764189);
                            // Replace returns a new string, so only this second part sees
                            // lcBranchfilter with each occurrence of one resource fragment swapped
                            // for another; the text used in the first part is unchanged.
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(764314) +
                                          lcBranchfilter.Replace(ResourceStringTable.ReadString(765336),
                                              ResourceStringTable.ReadString(606701)) + lcSubfamilyfilter;
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(764431) + loVelmera.gnFinancialyear +
                                          ResourceStringTable.ReadString(13298);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(764526);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(764637);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(764740) + loVelmera.gnFinancialyear +
                                          ResourceStringTable.ReadString(13298);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763360) + loVelmera.gcFirmnumber +
                                          ResourceStringTable.ReadString(386);
                            // The client filter and main string are appended again, after prefixes
                            // that differ from the first part's.
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(765383) + tcClientFilter;
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(765494) + tcMainstring;
                            if (tnOnlyclients == 1)
                            {
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763625);
                            }
                            if (string.IsNullOrEmpty(tcClientFilter))
                            {
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763698);
                            }
                            // The ordering fragment is added once, after both parts, so it applies
                            // to the joined result rather than to either part alone.
                            if (tnSortorder == 1)
                            {
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(765609);
                            }
                            else
                            {
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(765634);
                            }
                            #endregion
                            break;
                        }
                    case 3:
                        #region Masters client database
                        {
                            // Case 3 starts with a block of its own that uses the firm number,
                            // financial year and tcClientFilter, then continues with the same
                            // select as case 1.
                            lcSqlstring = ResourceStringTable.ReadString(765659);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(765702);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(765811);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(765928) + loVelmera.gcFirmnumber +
                                          ResourceStringTable.ReadString(386);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(766025) + loVelmera.gnFinancialyear +
                                          ResourceStringTable.ReadString(13298);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(766128);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(766260) + tcClientFilter;
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(766383);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(34773);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(756784);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(757042);
                            lcSqlstring = lcSqlstring + lcColumnlist;
                            // This fragment replaces the one that follows the column list in cases
                            // 1 and 2.
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(766519);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(762294);
                            if (string.IsNullOrEmpty(tcClientFilter))
                            {
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(762436);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754590);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754657) +
                                              loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(755741) +
                                              tdStartdate.ToString("dd-MM-yyyy") + ResourceStringTable.ReadString(314563);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(762545) +
                                              tdEnddate.ToString("dd-MM-yyyy") + ResourceStringTable.ReadString(314563) +
                                              lcSubheadcode + ResourceStringTable.ReadString(13298);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754454);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754481);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754590);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754657) +
                                              loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754722) +
                                              tdStartdate.ToString("dd-MM-yyyy") + ResourceStringTable.ReadString(314563);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754799) + lcSubheadcode +
                                              ResourceStringTable.ReadString(13298);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754818);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754889);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(754958);
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(755067);
                            }
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(762624) + loVelmera.gcFirmnumber +
                                          ResourceStringTable.ReadString(386);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(762679);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(762813) + lcBranchfilter + lcSubfamilyfilter;
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(762938) + loVelmera.gnFinancialyear +
                                          ResourceStringTable.ReadString(13298);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763041);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763160);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763271) + loVelmera.gnFinancialyear +
                                          ResourceStringTable.ReadString(13298);
                            // These two fragments are added only in case 3, between the
                            // financial-year conditions and the firm condition shared with case 1.
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(766669);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(766790);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763360) + loVelmera.gcFirmnumber +
                                          ResourceStringTable.ReadString(386);
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763419) + tcClientFilter;
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763520) + tcMainstring;
                            if (tnOnlyclients == 1)
                            {
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763625);
                            }
                            if (string.IsNullOrEmpty(tcClientFilter))
                            {
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763698);
                            }
                            if (tnSortorder == 1)
                            {
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763787);
                            }
                            else
                            {
                                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(763852);
                            }
                        }
                        #endregion Masters client database
                        break;
                }
                // The adapter is stored on loVelmera.moDataadapter, so it stays reachable from
                // loVelmera after this method returns.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstring, loVelmera.gcConn);
                // Fill runs the query on the connection checked at the start; a database error
                // raised here goes to the catch block and gives a null result.
                loVelmera.moDataadapter.Fill(loDatatable);

                // On success gcErrormessage carries a resource prefix followed by the row count,
                // so with 12 rows it ends in "12"; callers read this field for status as well as
                // for errors.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16686) + loDatatable.Rows.Count;

                // The connection is closed after every successful run, so the open-connection
                // check at the top rejects the next call unless the caller reopens it.
                if ((loVelmera.gcConn.State) == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // A query that matches nothing still returns an empty table, not null; null
                // signals a failed check or an exception.
                return loDatatable;
            }
            catch (Exception err)
            {
                lnI = 0;
                // The "." in this pattern matches any character, while the IndexOf below looks for
                // the literal text ".cs:line"; the number is read only when the regex match starts
                // past index 0.
                if (Regex.IsMatch(err.StackTrace, ".cs:line"))
                {
                    if (Microsoft.VisualBasic.Conversion.Val(Regex.Match(err.StackTrace, ".cs:line").Index) > 0)
                    {
                        lnI = Convert.ToInt32(Regex.Match(err.StackTrace.Substring(err.StackTrace.IndexOf(".cs:line", 0) + 8), @"\d+").Value);
                    }
                }
                // The message combines the exception text, this method's name from reflection and
                // the parsed line number, and replaces anything gcErrormessage held before.
                loVelmera.gcErrormessage = "Error in Getclientprintinformation :" + err.Message +
                                            System.Environment.NewLine + "Error in Function : " +
                                            MethodBase.GetCurrentMethod().Name + ", at Line No : " + lnI;
                // Closed here as on the success path, so the caller must reopen the connection
                // after a failure too.
                if ((loVelmera.gcConn.State) == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // The log entry gets the stack trace, the message, the firm number, the user id
                // joined directly to the login address, and the query text as far as it was built.
                loVelmera.WriteToErrorLog("financailstatement  " + MethodBase.GetCurrentMethod().Name, err.StackTrace,
                    loVelmera.gcErrormessage, loVelmera.gcFirmnumber, (loVelmera.gcUserid + loVelmera.gcLoginipaddress),
                    lcSqlstring);
                // Every exception ends in null, with the details left in gcErrormessage and the
                // error log.
                return null;
            }
        }
    }
}
