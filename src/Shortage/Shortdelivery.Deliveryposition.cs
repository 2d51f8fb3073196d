/*
 * Builds one large Oracle SELECT for a delivery-position report out of text fragments read from a
 * resource table, splices user and session filters into it, runs it over the connection held by
 * the Velmera.branomex object and returns the rows as a DataTable. Deliveryposition first checks
 * the connection, the process bitness and four required filter strings. It then turns the client,
 * scrip and branch settings into SQL predicate strings and assembles the query. Sqltext joins
 * resource fragments by id, and Sqlvalue doubles single quotes in range bounds. On any failure the
 * method sets gcErrormessage, closes the connection if it is open and returns null.
 */
using System;
using System.Text;
using System.Data;
using Oracle.DataAccess.Client;

using System.Reflection;
using System.Text.RegularExpressions;
using Brokerage;

namespace Shortage
{
    public partial class Shortdelivery
    {
        /// <summary>
        /// Returns the filled table, or null with loVelmera.gcErrormessage set. The caller must
        /// open loVelmera.gcConn beforehand, and a successful call leaves it closed.
        /// tnAngleselection picks the query shape: 1 and 2 share one body and differ only in the
        /// closing fragments, while any other value, 3 included, uses a second body. The four
        /// required filter strings and the firm number go into the SQL as given; only the start and
        /// end range bounds pass through Sqlvalue.
        /// </summary>
        public DataTable Deliveryposition(

            int tnAngleselection,
            int tnDatasessionid,
            string tcBackend,
            string tcMainstring,
            string tcSubstring,
            string tcNodelfilter,
            string tcPhysicalfilter,
            string tcDematfilter,
            Velmera.branomex loVelmera,
            string tcSettlementfilter,
            string tcClientfilter,
            string tcScripfilter,
            string tcStartclientname,
            string tcEndclientname,
            string tcStartclientcode,
            string tcEndclientcode,
            string tcStartscripcode,
            string tcEndscripcode,
            string tcStartscripname,
            string tcEndscripname
            )
        {
            // Set to null up front so the catch block can pass the SQL built so far to the error
            // log. It is still null there when the failure came before assembly started.
            string lcsqlstring = null;
            // Six predicate strings. The lc* pair feeds the first query section, the *1 pair uses
            // a.credit_account_code and p.scrip_code, and the *queryphy pair uses p.account_no and
            // p.scrip_cd. Each stays empty unless its input is given, so an absent filter adds no
            // text.
            string lcclientfilter,
lcscripfilter,
lcscripfilter1,
lcclientfilter1,
clientfilterqueryphy,
scripfilterqueryphy;


            // Branch predicates built further down for a sub-head-office login. They all stay
            // empty for "HO" and for branch ids not starting with "H", so those logins add no
            // branch condition here.
            string lccountfilter;
            string lcsubresultsetho;
            string lcsubresultset;
            string lcsubresultsethoper;
            // Filled by the adapter below. Its default view is then copied into selectdata.
            DataTable loDatatable;
            string lcSource;

            // Assigned only on the success path, which is also the only path that reaches the
            // final return.
            DataTable selectdata;
            try
            {
                // The connection must already be open. This first exit has no connection to close,
                // unlike every later exit.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Error In Open Connection";
                    return null;
                }
                // A 32-bit process on a 64-bit OS is refused before any query runs. The connection
                // is closed first, so the null return does not leave it open.
                if (Environment.Is64BitOperatingSystem == true)
                {
                    if (Environment.Is64BitProcess == false)
                    {
                        loVelmera.gcErrormessage = "Server is not set to 64 Bit Mode.";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }

                // The four required filters are checked in this order: settlement, NSE/BSE,
                // trading type, RMS. Only the first empty one is reported, each with its own
                // message.
                if (string.IsNullOrEmpty(tcSettlementfilter))
                {
                    loVelmera.gcErrormessage = "Please Select atleast one item from the settlement filter.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                if (string.IsNullOrEmpty(tcNodelfilter))
                {
                    loVelmera.gcErrormessage = "Please Select atleast one item from the NSE/BSE filter.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                if (string.IsNullOrEmpty(tcPhysicalfilter))
                {
                    loVelmera.gcErrormessage = "Please Select atleast one item from the Trading Type.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                if (string.IsNullOrEmpty(tcDematfilter))
                {
                    loVelmera.gcErrormessage = "Please Select atleast one item from the RMS filter.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                // All six start empty so the appends below have a base, and so unused filters
                // splice in as nothing.
                lcclientfilter = string.Empty;
                lcscripfilter = string.Empty;
                lcscripfilter1 = string.Empty;
                lcclientfilter1 = string.Empty;
                clientfilterqueryphy = string.Empty;
                scripfilterqueryphy = string.Empty;
                // tcClientfilter is a WHERE body for t_accounts in which the token category_filter
                // is renamed to category_code. It is then wrapped in an IN subquery. Example:
                // "category_filter = 'X'" becomes " and a.account_code in(select debit_account_no
                // from t_accounts where category_code = 'X')". A null value passes this test,
                // because null differs from Empty; Replace then throws, which ends in the catch
                // and a null result.
                if (tcClientfilter != string.Empty)
                {
                    if (tnAngleselection == 3)
                    {
                        lcclientfilter = " and a.account_code in(select debit_account_no from t_accounts where " + tcClientfilter.Replace("category_filter", "category_code") + ")";
                    }
                    else
                    {
                        lcclientfilter = " and a.account_code in(select debit_account_no from t_accounts where " + tcClientfilter.Replace("category_filter", "category_code") + ")";
                    }
                    // The same subquery is built against the credit-side column and against
                    // p.account_no for the other query sections.
                    lcclientfilter1 = " and a.credit_account_code in(select debit_account_no from t_accounts where " + tcClientfilter.Replace("category_filter", "category_code") + ")";
                    clientfilterqueryphy = " and p.account_no in(select debit_account_no from t_accounts where " + tcClientfilter.Replace("category_filter", "category_code") + ")";
                }
                // A code range is applied only when both ends are given; one end alone is ignored.
                // Example: "A100" to "A199" appends " and a.account_code between 'A100' and
                // 'A199'", and a bound such as O'N becomes O''N inside the literal.
                if (!string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
                {
                    if (tnAngleselection == 3)
                    {
                        lcclientfilter = lcclientfilter + " and a.account_code between '" + Sqlvalue(tcStartclientcode) + "' and '" + Sqlvalue(tcEndclientcode) + "'";
                    }
                    else
                    {
                        lcclientfilter = lcclientfilter + " and a.account_code between '" + Sqlvalue(tcStartclientcode) + "' and '" + Sqlvalue(tcEndclientcode) + "'";
                    }

                    lcclientfilter1 = lcclientfilter1 + " and a.credit_account_code between '" + Sqlvalue(tcStartclientcode) + "' and '" + Sqlvalue(tcEndclientcode) + "'";
                    clientfilterqueryphy = clientfilterqueryphy + " and p.account_no between '" + Sqlvalue(tcStartclientcode) + "' and '" + Sqlvalue(tcEndclientcode) + "'";
                }
                // The name range goes onto all three client predicates, and all of them use
                // a.client_name, including the physical one.
                if (!string.IsNullOrEmpty(tcStartclientname) && !string.IsNullOrEmpty(tcEndclientname))
                {
                    lcclientfilter = lcclientfilter + " and a.client_name between '" + Sqlvalue(tcStartclientname) + "' and '" + Sqlvalue(tcEndclientname) + "'";
                    lcclientfilter1 = lcclientfilter1 + " and a.client_name between '" + Sqlvalue(tcStartclientname) + "' and '" + Sqlvalue(tcEndclientname) + "'";
                    clientfilterqueryphy = clientfilterqueryphy + " and a.client_name between '" + Sqlvalue(tcStartclientname) + "' and '" + Sqlvalue(tcEndclientname) + "'";
                }
                // Scrip filter text targets t_tag_table, with category_filter renamed to
                // category_value. Angle 3 uses p.scrip_code in the first section and other angles
                // use p.scrip_cd, matching the two query bodies chosen later.
                if (tcScripfilter != string.Empty)
                {
                    if (tnAngleselection == 3)
                    {
                        lcscripfilter = " and p.scrip_code in(select security_code from t_tag_table where " + tcScripfilter.Replace("category_filter", "category_value") + ")";
                    }
                    else
                    {
                        lcscripfilter = " and p.scrip_cd in(select security_code from t_tag_table where " + tcScripfilter.Replace("category_filter", "category_value") + ")";
                    }
                    // Whatever the angle, lcscripfilter1 always uses p.scrip_code and
                    // scripfilterqueryphy always uses p.scrip_cd.
                    lcscripfilter1 = " and p.scrip_code in(select security_code from t_tag_table where " + tcScripfilter.Replace("category_filter", "category_value") + ")";
                    scripfilterqueryphy = " and p.scrip_cd in(select security_code from t_tag_table where " + tcScripfilter.Replace("category_filter", "category_value") + ")";
                }
                // The same both-ends rule as for the client code range applies here.
                if (!string.IsNullOrEmpty(tcStartscripcode) && !string.IsNullOrEmpty(tcEndscripcode))
                {
                    if (tnAngleselection == 3)
                    {
                        lcscripfilter = lcscripfilter + " and p.scrip_code between '" + Sqlvalue(tcStartscripcode) + "' and '" + Sqlvalue(tcEndscripcode) + "'";
                    }
                    else
                    {
                        lcscripfilter = lcscripfilter + " and p.scrip_cd between '" + Sqlvalue(tcStartscripcode) + "' and '" + Sqlvalue(tcEndscripcode) + "'";
                    }
                    lcscripfilter1 = lcscripfilter1 + " and p.scrip_code between '" + Sqlvalue(tcStartscripcode) + "' and '" + Sqlvalue(tcEndscripcode) + "'";
                    scripfilterqueryphy = scripfilterqueryphy + " and p.scrip_cd between '" + Sqlvalue(tcStartscripcode) + "' and '" + Sqlvalue(tcEndscripcode) + "'";
                }
                // The name range goes onto all three scrip predicates through p.scrip_name.
                if (!string.IsNullOrEmpty(tcStartscripname) && !string.IsNullOrEmpty(tcEndscripname))
                {
                    lcscripfilter = lcscripfilter + " and p.scrip_name between '" + Sqlvalue(tcStartscripname) + "' and '" + Sqlvalue(tcEndscripname) + "'";
                    lcscripfilter1 = lcscripfilter1 + " and p.scrip_name between '" + Sqlvalue(tcStartscripname) + "' and '" + Sqlvalue(tcEndscripname) + "'";
                    scripfilterqueryphy = scripfilterqueryphy + " and p.scrip_name between '" + Sqlvalue(tcStartscripname) + "' and '" + Sqlvalue(tcEndscripname) + "'";
                }
                lccountfilter = string.Empty;
                lcsubresultsethoper = string.Empty;
                lcsubresultset = string.Empty;
                lcsubresultsetho = string.Empty;
                // A branch restriction applies only to branch ids that start with "H" and are not
                // "HO". An empty gcBranchid makes Substring throw, which lands in the catch.
                if (loVelmera.gcBranchid.Substring(0, 1) == "H")
                {
                    if (loVelmera.gcBranchid != "HO")
                    {
                        // With gnSubho equal to 1 the login covers the list in gaSubbranchho.
                        // Otherwise only its own gcBranchcode is used.
                        if (loVelmera.gnSubho == 1)
                        {
                            int i;
                            // Three parallel OR groups are built from the same list:
                            // c.branch_code, p.branch_cd and a bare branch_cd, one for each
                            // differently aliased part of the query.
                            lccountfilter = " and (";
                            lcsubresultset = " and (";
                            lcsubresultsetho = " and (";
                            // Entries are joined with " or " while the next entry is non-blank.
                            // The first blank entry closes the group with " )" and stops the loop.
                            // Example: {"B1","B2",""} gives " and ( c.branch_code = 'B1' or
                            // c.branch_code = 'B2' )". The closing parenthesis is written only
                            // when a blank entry follows, so the list is expected to end with one.
                            for (i = 0; i <= loVelmera.gaSubbranchho.Length - 1; i++)
                            {

                                if (tnAngleselection == 3)
                                {
                                    lccountfilter = lccountfilter + " c.branch_code = '" + loVelmera.gaSubbranchho[i] + "'";
                                }
                                else
                                {
                                    lccountfilter = lccountfilter + " c.branch_code = '" + loVelmera.gaSubbranchho[i] + "'";
                                }
                                lcsubresultset = lcsubresultset + " p.branch_cd = '" + loVelmera.gaSubbranchho[i] + "'";
                                lcsubresultsetho = lcsubresultsetho + " branch_cd = '" + loVelmera.gaSubbranchho[i] + "'";
                                if (i + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[i + 1].Trim() != string.Empty)
                                    {
                                        lccountfilter = lccountfilter + " or ";
                                        lcsubresultset = lcsubresultset + " or ";
                                        lcsubresultsetho = lcsubresultsetho + " or ";
                                    }
                                    else
                                    {
                                        lccountfilter = lccountfilter + " )";
                                        lcsubresultset = lcsubresultset + " )";
                                        lcsubresultsetho = lcsubresultsetho + " )";
                                        break;
                                    }
                                }
                            }
                            // When any of the eight hierarchy flags is set, gaSubbranchcode
                            // becomes an OR group on one client column. The first set flag decides
                            // the column, in this order: family head, sub broker, trader, current
                            // dealer (nvl falls back to trader), cross dealer, team leader,
                            // introducer. With only the relationship flag set, the else branch
                            // uses a.dp_branch_code. The same blank-entry rule closes the group.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                // The loop below resets i itself, so this assignment has no effect
                                // on the result.
                                i = 0;
                                lcsubresultsethoper = lcsubresultsethoper + " and (";
                                for (i = 0; i <= loVelmera.gaSubbranchcode.Length - 1; i++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcsubresultsethoper = lcsubresultsethoper + " a.family_head = '" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcsubresultsethoper = lcsubresultsethoper + " a.sub_broker = '" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcsubresultsethoper = lcsubresultsethoper + " a.trader = '" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcsubresultsethoper = lcsubresultsethoper + " nvl(a.current_dealer,a.trader) = '" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // One code gives two alternatives, trader or current
                                        // dealer. Example: "D7" appends " a.trader = 'D7' or
                                        // a.current_dealer='D7'".
                                        lcsubresultsethoper = lcsubresultsethoper + " a.trader = '" + loVelmera.gaSubbranchcode[i] + "' or a.current_dealer='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcsubresultsethoper = lcsubresultsethoper + " a.team_leader = '" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcsubresultsethoper = lcsubresultsethoper + " a.introducer = '" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else
                                    {
                                        lcsubresultsethoper = lcsubresultsethoper + " a.dp_branch_code = '" + loVelmera.gaSubbranchcode[i] + "'";
                                    }

                                    if (i + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[i + 1].Trim() != string.Empty)
                                        {
                                            lcsubresultsethoper = lcsubresultsethoper + " or ";
                                        }
                                        else
                                        {
                                            lcsubresultsethoper = lcsubresultsethoper + " )";
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // For a single-branch login there is one equality per alias, and its
                            // value comes from gcBranchcode, not from gcBranchid.
                            if (tnAngleselection == 3)
                            {
                                lccountfilter = "  and c.branch_code = '" + loVelmera.gcBranchcode + "'";
                            }
                            else
                            {
                                lccountfilter = "  and c.branch_code = '" + loVelmera.gcBranchcode + "'";
                            }
                            lcsubresultset = "  and p.branch_cd = '" + loVelmera.gcBranchcode + "'";
                            lcsubresultsetho = "  and branch_cd = '" + loVelmera.gcBranchcode + "'";
                        }
                    }
                }
                loDatatable = new DataTable();

                // Angles 1 and 2 use the first body. The text is assembled in a fixed order from
                // fragments fetched by Sqltext. The firm number, the required filters, the
                // financial year and the predicate strings are spliced between them at set points,
                // so moving a splice or changing the ids around it changes the SQL the database
                // receives.
                if (tnAngleselection == 1 || tnAngleselection == 2)
                {
                    // Fragment 1856499 opens both bodies.
                    lcsqlstring = Sqltext(1856499);
                    lcsqlstring = lcsqlstring + Sqltext(1856532, 1856619, 1856704, 1856787, 1856874, 811564, 1769364, 1769471,
                        1311543, 1769540, 1856957, 1857016, 1857067, 1857156, 1341470, 1857245, 631467, 534139, 1857342,
                        451680, 535948, 839216, 631467, 534139, 1857421, 451680, 535948, 1857591, 631467, 534682, 1857342,
                        451680, 535948, 1857666, 631467, 534682, 1857737, 451680, 535948, 1857907, 631467, 534139, 1857342,
                        451680, 1857982, 1858067, 631467, 534139, 1857421, 451680, 1858134, 1858314, 631467, 534139, 1857342,
                        451680, 1857982, 1858385, 631467, 534139, 1857421, 451680, 1858134, 1858452, 1858521);
                    // The firm number is followed by a literal quote and then the settlement
                    // filter. Both are appended as given, without Sqlvalue.
                    lcsqlstring = lcsqlstring + Sqltext(1858659) + loVelmera.gcFirmnumber + "'" + tcSettlementfilter;
                    // Here the c.branch_code group restricts this section when it is set.
                    lcsqlstring = lcsqlstring + Sqltext(1858730) + lccountfilter;
                    lcsqlstring = lcsqlstring + Sqltext(1858837, 1858942, 1859039, 1859146, 1859237);
                    // The financial year sits between two fragments. Fragment 13298 follows the
                    // year in every section and is also passed to the error log.
                    lcsqlstring = lcsqlstring + Sqltext(39287) + loVelmera.gnFinancialyear + Sqltext(13298);
                    // The first section takes the angle-dependent scrip predicate and then the
                    // client predicate.
                    lcsqlstring = lcsqlstring + Sqltext(1859334) + lcscripfilter + lcclientfilter;
                    lcsqlstring = lcsqlstring + Sqltext(665778, 1769085, 665835, 665892, 1769142, 811564, 1769364, 1769471,
                        1311543, 1769540, 1859433, 1144034, 665945, 1859468, 1859527, 1859594, 1859619, 1859706, 1859785,
                        1859868, 1782054, 1785149, 1859951, 1785226, 1785380, 32787, 1860032, 1782639, 1860172, 1788702,
                        1785971, 1782639, 33000, 1767131, 1860312, 1860365, 71987, 1860412, 1785734, 72388, 72431, 1860519,
                        71987, 1860588, 1785734, 72388, 72431, 1860695, 71987, 1860764, 1788564, 72388, 72431, 1860871,
                        71987, 1860940, 1788564, 72388, 72431, 1861047, 1861114);
                    // The RMS filter tcDematfilter follows the firm number in this section.
                    lcsqlstring = lcsqlstring + Sqltext(1861282) + loVelmera.gcFirmnumber + "'" + tcDematfilter;
                    lcsqlstring = lcsqlstring + Sqltext(655144) + loVelmera.gnFinancialyear + Sqltext(13298);
                    lcsqlstring = lcsqlstring + Sqltext(1861349);
                    // The bare branch_cd group and then the p.branch_cd group narrow this section
                    // to the login's branches when they are set.
                    lcsqlstring = lcsqlstring + Sqltext(1861444) + lcsubresultsetho;
                    lcsqlstring = lcsqlstring + Sqltext(1861541, 1861618, 1861723, 1861812, 1861915, 1862002);
                    lcsqlstring = lcsqlstring + Sqltext(1862095) + lcsubresultset;
                    // The credit-side client predicate and the p.scrip_code scrip predicate go
                    // into this section.
                    lcsqlstring = lcsqlstring + Sqltext(1862194) + lcclientfilter1 + lcscripfilter1;
                    lcsqlstring = lcsqlstring + Sqltext(1862285, 1862308, 1862363, 1862412, 1862457, 628435, 1862502, 1862640,
                        1862681, 1862819, 1862860, 1862640, 166661, 1775341, 1863054, 1863081, 167434, 16489, 16436, 1863130,
                        1863189, 1863226, 1863311, 1859785, 1859868, 1782054, 1781971, 1863396, 1782135, 32787, 1863483,
                        1782639, 33000, 1767131, 1863590, 1863643, 1863736, 1863791);
                    // The trading-type filter is spliced into two separate sections, here and
                    // again below. Each time the financial year follows it.
                    lcsqlstring = lcsqlstring + Sqltext(1863935) + loVelmera.gcFirmnumber + "'" + tcPhysicalfilter;
                    lcsqlstring = lcsqlstring + Sqltext(655144) + loVelmera.gnFinancialyear + Sqltext(13298);
                    lcsqlstring = lcsqlstring + Sqltext(1864008);
                    lcsqlstring = lcsqlstring + Sqltext(1864115) + lcsubresultsetho;
                    lcsqlstring = lcsqlstring + Sqltext(1861541, 1864208, 1864317, 1864410, 1864509);
                    // Physical-side predicates using p.account_no and p.scrip_cd. The second
                    // physical section below appends the same two in the opposite order, which
                    // gives the same AND result.
                    lcsqlstring = lcsqlstring + Sqltext(1864618) + clientfilterqueryphy + scripfilterqueryphy;
                    lcsqlstring = lcsqlstring + Sqltext(1862285, 1864719, 16436, 16489, 1864772, 167434, 1864827, 1864878,
                        628435, 1864929, 1862640, 166661, 1775341, 1863054, 1865034, 1865091, 1865128, 1863311, 1859785,
                        1859868, 1781971, 1863396, 1782054, 1782135, 32787, 1863483, 1788702, 33000, 1767131, 1863590,
                        1863643, 1865215, 1863791);
                    lcsqlstring = lcsqlstring + Sqltext(1863935) + loVelmera.gcFirmnumber + "'" + tcPhysicalfilter;
                    lcsqlstring = lcsqlstring + Sqltext(655144) + loVelmera.gnFinancialyear + Sqltext(13298);
                    lcsqlstring = lcsqlstring + Sqltext(1864008, 1865270);
                    lcsqlstring = lcsqlstring + Sqltext(1861541) + lcsubresultsetho;
                    lcsqlstring = lcsqlstring + Sqltext(1864208, 1864317, 1864410, 1865365);
                    lcsqlstring = lcsqlstring + Sqltext(1865470) + scripfilterqueryphy + clientfilterqueryphy;
                    lcsqlstring = lcsqlstring + Sqltext(1862285, 1865567, 16436, 16489, 167434, 1864772, 1864827, 1864878,
                        628435, 1864929, 1862819, 166661, 1775341, 1863054, 1865034, 1865622, 1852922, 1852999, 1853082);
                    // The last firm-number splice has no filter after its quote.
                    lcsqlstring = lcsqlstring + Sqltext(1865645) + loVelmera.gcFirmnumber + "'";
                    lcsqlstring = lcsqlstring + Sqltext(1865710, 1853190, 1853279, 1865783, 1865832, 1866090, 1866338, 1866576,
                        1866854, 1867092, 1867350, 1867429, 1867677, 1867935, 1868026, 1868105, 1868192, 1868271, 1868358,
                        1868429, 1868508, 1868579, 1868658, 1868763, 1868852, 1868941, 1869161, 1869266, 1869355, 1869444,
                        1869664, 1796611, 1869741, 1869802, 1869903, 1870000, 1870093, 1870202, 1870303, 1870408, 1870497,
                        1870564, 1870677, 1870786, 1870891, 1871012, 1871125, 1871242, 1871343, 1871410, 1871523, 1871632,
                        1871737, 1871858, 1871971, 1872088, 1872189, 1872242, 91503, 1872337, 1872549, 1872761);
                    // Only these final fragments differ between angle 1 and angle 2.
                    if (tnAngleselection == 1)
                    {
                        lcsqlstring = lcsqlstring + Sqltext(1872989, 1873217);
                    }
                    else
                    {
                        lcsqlstring = lcsqlstring + Sqltext(1873435, 1873655);
                    }
                }
                else
                {

                    // Every other angle value, 3 included, builds the second body. It has the same
                    // splices in the same order as above, a partly different set of fragment ids
                    // around them, and always the closing fragments that angle 1 uses.
                    lcsqlstring = Sqltext(1856499);
                    lcsqlstring = lcsqlstring + Sqltext(1873881, 1873972, 1874061, 1874148, 1874239, 811564, 1773270, 1773381,
                        1311543, 1769540, 1856957, 1857016, 1857067, 1857156, 1341470, 1874326, 631467, 1874427, 1874526,
                        451680, 535948, 839216, 631467, 1874427, 1874609, 451680, 535948, 1857591, 631467, 1874791, 1874526,
                        451680, 535948, 1857666, 631467, 1874791, 1874890, 451680, 535948, 1857907, 631467, 1874427, 1874526,
                        451680, 1875072, 1858067, 631467, 1874427, 1874609, 451680, 1875161, 1858314, 631467, 1874427, 1874526,
                        451680, 1875072, 1858385, 631467, 1874427, 1874609, 451680, 1875161, 1858452, 1875353);
                    lcsqlstring = lcsqlstring + Sqltext(1875499) + loVelmera.gcFirmnumber + "'" + tcSettlementfilter;
                    lcsqlstring = lcsqlstring + Sqltext(1875574) + lccountfilter;
                    lcsqlstring = lcsqlstring + Sqltext(1875685, 1875794, 1875895, 1876006, 1876101);
                    lcsqlstring = lcsqlstring + Sqltext(39287) + loVelmera.gnFinancialyear + Sqltext(13298);
                    // For angle 3, lcscripfilter carries p.scrip_code here. Any other value that
                    // reaches this body, such as 0, brings the p.scrip_cd form.
                    lcsqlstring = lcsqlstring + Sqltext(1876202) + lcscripfilter + lcclientfilter;
                    lcsqlstring = lcsqlstring + Sqltext(1772898, 1772959, 1773020, 1876305, 1773081, 811564, 1773270, 1773381,
                        1311543, 1769540, 1859433, 1144034, 665945, 1859468, 1876362, 1859594, 1859619, 1859706, 1859785,
                        1859868, 1782054, 1785149, 1859951, 1785226, 1785380, 32787, 1860032, 1782639, 1860172, 1788702,
                        1785971, 1782639, 33000, 1767131, 1860312, 1860365, 71987, 1860412, 1785734, 72388, 72431, 1860519,
                        71987, 1860588, 1785734, 72388, 72431, 1860695, 71987, 1860764, 1788564, 72388, 72431, 1860871,
                        71987, 1860940, 1788564, 72388, 72431, 1861047, 1861114);
                    // From here on the splices match the first body's RMS, branch, credit-side and
                    // physical sections.
                    lcsqlstring = lcsqlstring + Sqltext(1861282) + loVelmera.gcFirmnumber + "'" + tcDematfilter;
                    lcsqlstring = lcsqlstring + Sqltext(655144) + loVelmera.gnFinancialyear + Sqltext(13298);
                    lcsqlstring = lcsqlstring + Sqltext(1861349);
                    lcsqlstring = lcsqlstring + Sqltext(1861444) + lcsubresultsetho;
                    lcsqlstring = lcsqlstring + Sqltext(1876433, 1861618, 1861723, 1861812, 1861915, 1862002);
                    lcsqlstring = lcsqlstring + Sqltext(1862095) + lcsubresultset;
                    lcsqlstring = lcsqlstring + Sqltext(1862194) + lcclientfilter1 + lcscripfilter1;
                    lcsqlstring = lcsqlstring + Sqltext(1862285, 1862308, 1862363, 1862412, 1862457, 1863081, 628435, 1862502,
                        1862640, 1862681, 1862819, 1862860, 1862640, 166661, 1775341, 1863054, 167434, 16489, 16436, 1863130,
                        1863189, 1863226, 1863311, 1859785, 1859868, 1782054, 1781971, 1863396, 1782135, 32787, 1863483,
                        1782639, 33000, 1767131, 1863590, 1863643, 1863736, 1863791);
                    lcsqlstring = lcsqlstring + Sqltext(1863935) + loVelmera.gcFirmnumber + "'" + tcPhysicalfilter;
                    lcsqlstring = lcsqlstring + Sqltext(655144) + loVelmera.gnFinancialyear + Sqltext(13298);
                    lcsqlstring = lcsqlstring + Sqltext(1864008);
                    lcsqlstring = lcsqlstring + Sqltext(1864115) + lcsubresultsetho;
                    lcsqlstring = lcsqlstring + Sqltext(1876433, 1864208, 1864317, 1864410, 1864509);
                    lcsqlstring = lcsqlstring + Sqltext(1864618) + clientfilterqueryphy + scripfilterqueryphy;
                    lcsqlstring = lcsqlstring + Sqltext(1862285, 1864719, 16436, 16489, 1864772, 167434, 1864827, 1864878,
                        628435, 1864929, 1862640, 166661, 1775341, 1863054, 1865034, 1865091, 1865128, 1863311, 1859785,
                        1859868, 1781971, 1863396, 1782054, 1782135, 32787, 1863483, 1788702, 33000, 1767131, 1863590,
                        1863643, 1865215, 1863791);
                    lcsqlstring = lcsqlstring + Sqltext(1863935) + loVelmera.gcFirmnumber + "'" + tcPhysicalfilter;
                    lcsqlstring = lcsqlstring + Sqltext(655144) + loVelmera.gnFinancialyear + Sqltext(13298);
                    lcsqlstring = lcsqlstring + Sqltext(1864008, 1865270);
                    lcsqlstring = lcsqlstring + Sqltext(1876433) + lcsubresultsetho;
                    lcsqlstring = lcsqlstring + Sqltext(1864208, 1864317, 1864410, 1865365);
                    lcsqlstring = lcsqlstring + Sqltext(1865470) + scripfilterqueryphy + clientfilterqueryphy;
                    lcsqlstring = lcsqlstring + Sqltext(1862285, 1865567, 16436, 16489, 167434, 1864772, 1864827, 1864878,
                        628435, 1864929, 1862819, 166661, 1775341, 1863054, 1865034, 1865622, 1852922, 1852999, 1853082);
                    // As in the first body, the last firm number is followed only by its quote.
                    lcsqlstring = lcsqlstring + Sqltext(1865645) + loVelmera.gcFirmnumber + "'";
                    lcsqlstring = lcsqlstring + Sqltext(1865710, 1853190, 1853279, 1865783, 1865832, 1866090, 1866338, 1866576,
                        1866854, 1867092, 1867350, 1867429, 1867677, 1867935, 1868026, 1868105, 1868192, 1868271, 1868358,
                        1868429, 1868508, 1868579, 1868658, 1868763, 1868852, 1868941, 1869161, 1869266, 1869355, 1869444,
                        1869664, 1796611, 1869741, 1869802, 1869903, 1870000, 1870093, 1870202, 1870303, 1870408, 1870497,
                        1870564, 1870677, 1870786, 1870891, 1871012, 1871125, 1876508, 1871343, 1871410, 1871523, 1871632,
                        1871737, 1871858, 1871971, 1872088, 1872189, 1872242, 91503, 1872337, 1872549, 1872761, 1872989,
                        1873217);
                }



                // The adapter is stored on loVelmera and replaces any adapter held there before.
                // Because the connection is already open, Fill leaves it open, which is why it is
                // closed explicitly below.
                loVelmera.moDataadapter = new OracleDataAdapter(lcsqlstring, loVelmera.gcConn);

                // Runs the assembled query and loads every returned row into loDatatable. A
                // database error here goes to the catch.
                loVelmera.moDataadapter.Fill(loDatatable);

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // ToTable returns a new DataTable built from the default view. No sort or filter
                // was set on that view, so it holds every filled row in fill order.
                selectdata = (loDatatable.DefaultView.ToTable());
            }
            catch (Exception e)
            {
                // The source text stays empty unless the stack trace contains "FILE:" or a
                // backslash at a position past 0.
                lcSource = string.Empty;
                if (Regex.IsMatch(e.StackTrace, @"FILE:|\\"))
                {
                    if (Regex.Match(e.StackTrace, @"FILE:|\\").Index > 0)
                    {
                        // The cut starts six characters after the first "FILE:". If only a
                        // backslash matched, IndexOf returns -1 and the cut starts at index 5.
                        lcSource = e.StackTrace.Substring(e.StackTrace.IndexOf("FILE:", 0) + 6);
                    }
                }
                // The message combines the exception text, the method name found by reflection and
                // the source text taken from the stack trace.
                loVelmera.gcErrormessage = "Error ( Stack Trace ) : " + e.Message + Environment.NewLine + " METHOD : " + MethodBase.GetCurrentMethod().Name + " ( SOURCE : " + lcSource;
                // The log receives the method name, the stack trace, the message, an empty string,
                // the text of fragment 13298 and the SQL built so far.
                loVelmera.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, e.StackTrace, loVelmera.gcErrormessage, "", Sqltext(13298), lcsqlstring);
                // This mirrors the success path, so the connection is closed whichever way the try
                // ends.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // Callers tell failure apart by this null and read the reason from gcErrormessage.
                return null;
            }
            // Reached only when the whole try block completed.
            return selectdata;
        }

        /// <summary>
        /// Concatenates the resource string for each id in the order given, with no separator, so
        /// each fragment must carry its own spacing. Repeated ids append their text again, and a
        /// call with no ids returns an empty string.
        /// </summary>
        private static string Sqltext(params int[] taIds)
        {
            StringBuilder loText = new StringBuilder();
            foreach (int lnId in taIds)
            {
                loText.Append(ResourceStringTable.ReadString(lnId));
            }
            return loText.ToString();
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a single-quoted SQL literal:
        /// O'Brien becomes O''Brien. Null passes through as null, which string concatenation then
        /// treats as empty.
        /// </summary>
        private static string Sqlvalue(string tcValue)
        {
            return tcValue == null ? null : tcValue.Replace("'", "''");
        }
    }
}
