/*
 * Builds and runs one Oracle query whose text takes a current date range and a previous date range
 * into two separate sections, and stores the rows in table9 when tnPreviousyear is 1 or in table10
 * otherwise. Each WHERE term comes from the parameters or from session state on loVelmera, such as
 * the branch id, the firm number, the sub-branch arrays and the filter flags. These terms are
 * joined with fixed SQL fragments read from Brokerage.StringLookup, and an OracleDataAdapter fills
 * a new DataTable with the result. The caller must open loVelmera.gcConn first. Success leaves the
 * connection open, an exception closes it, and both outcomes are reported only through
 * loVelmera.gcErrormessage.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Windows.Forms.VisualStyles;
using Oracle.DataAccess.Client;
using Microsoft.VisualBasic;
using Velmera;

namespace brokerage
{
    public partial class brokqry
    {
        /// <summary>
        /// Flags treat 0 as "apply this filter": tnEntireexchange 0 enables the exchange, book type
        /// and settlement terms, tnEntirebooktype 0 enables the book type term, and
        /// tnIgnorefirmnumber 0 restricts rows to the session firm. The sign of tnAngleselection is
        /// ignored because it is always read through Math.Abs. tcMainstring and tcSubstring are
        /// appended to the statement exactly as given, so any text they carry must already be valid
        /// trailing SQL.
        /// </summary>
        public void getfobrokdatecompare(int tnEntireexchange, string tcExchangecode, int tnEntirebooktype, string tcBooktypecode, int tnStartsettlement, int tnEndsettlement,
 DateTime tdStartdate, DateTime tdEnddate, DateTime tdPrevstartdate, DateTime tdPrevenddate, int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid, string tcBackend,
 string tcDbfalias, string tcMainstring, string tcSubstring, string tcSaudatype, string tcMethodofdisplay, int tnDeductSubbrokerage, int tnPreviousyear, branomex loVelmera, string tcFirmFilter)
        {
            // Declared outside the try so the catch block can log whatever part of the statement
            // was built before the failure.
            string lcSqlstatement = string.Empty;

            try
            {
                // Nothing is queried on a closed connection; the message is the only signal,
                // because the method returns void and throws nothing.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Connection has not been opened.";
                    return;
                }

                int lnI;
                string lcBranchfilter;
                string lcExchangecondition;
                string lcBooktypecondition;
                string lcSettlementcondition;
                string lcFirmnumbercondition;
                string lcSaudafilter;
                string lcSaudatype;
                string lcDelivery;
                string lcBranchdate;
                string lcBranchdate1;
                string lcBranchdate2;
                string lcBranchdate3;
                string lcBranchdate4;
                string lcBrand;

                lcBranchfilter = string.Empty;
                // The branch restriction applies only to branch ids that start with "S", excluding
                // "KXYZ". An empty gcBranchid makes Substring throw, and the catch block reports
                // it like any other error.
                if (loVelmera.gcBranchid.Substring(0, 1) == "S")
                {
                    if (loVelmera.gcBranchid != "KXYZ")
                    {
                        // With gnSubho 1 the filter ORs together every listed sub head-office
                        // code; otherwise it matches the single gcBranchcode against
                        // microlinkfc.branchho.
                        if (loVelmera.gnSubho == 1)
                        {
                            lnI = 0;
                            lcBranchfilter = " and (";

                            // The list ends at the first blank entry, which closes the parenthesis
                            // and stops the loop. For example, {"A","B",""} gives " and (
                            // microlinkfc.branchho = 'A' or  microlinkfc.branchho = 'B')": after A
                            // the next entry is non-blank, so " or " is added; after B the next
                            // entry is blank, so ")" is added and the loop breaks.
                            for (lnI = 0; lnI <= loVelmera.gaSubbranchho.Length - 1; lnI++)
                            {
                                lcBranchfilter = lcBranchfilter + " microlinkfc.branchho = '" + loVelmera.gaSubbranchho[lnI] + "'";

                                if (lnI + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[lnI + 1].Trim() != string.Empty)
                                    {
                                        lcBranchfilter += " or ";
                                    }
                                    else
                                    {
                                        lcBranchfilter += ")";
                                        break;
                                    }
                                }
                            }

                            // Adds a second ANDed group over gaSubbranchcode, using the same
                            // blank-entry rule as the loop above. Only one column is used for
                            // every code, chosen by the first flag that is set in this order:
                            // family, subfamily, dealer, current dealer, cross dealer, team
                            // leader, introducer.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 ||
                                loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                lnI = 0;
                                lcBranchfilter += " and (";

                                for (lnI = 0; lnI <= loVelmera.gaSubbranchcode.Length - 1; lnI++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcBranchfilter = lcBranchfilter + " branch.family = '" + loVelmera.gaSubbranchcode[lnI] + "'";
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcBranchfilter = lcBranchfilter + " branch.subfamily = '" + loVelmera.gaSubbranchcode[lnI] + "'";
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcBranchfilter = lcBranchfilter + " ltrim(rtrim(branch.dealer)) = '" + loVelmera.gaSubbranchcode[lnI] + "'";
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcBranchfilter = lcBranchfilter + " curdealer = '" + loVelmera.gaSubbranchcode[lnI] + "'";
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // Each code here adds two alternatives, dealer or branch
                                        // code, joined by OR. The enclosing "(" keeps them inside
                                        // this group, so they do not leak into the outer AND
                                        // chain.
                                        lcBranchfilter = lcBranchfilter + " ltrim(rtrim(branch.dealer)) = '" + loVelmera.gaSubbranchcode[lnI] + "' or microlinkfc.branchcode = '" + loVelmera.gaSubbranchcode[lnI] + "'";
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcBranchfilter = lcBranchfilter + " teamleader = '" + loVelmera.gaSubbranchcode[lnI] + "'";
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcBranchfilter = lcBranchfilter + " introducer = '" + loVelmera.gaSubbranchcode[lnI] + "'";
                                    }
                                    else
                                    {
                                        // Reached when gnRelationshipfilter is the only flag set,
                                        // because the outer test includes that flag but no branch
                                        // above handles it.
                                        lcBranchfilter = lcBranchfilter + " microlinkfc.branchcode = '" + loVelmera.gaSubbranchcode[lnI] + "'";
                                    }

                                    if (lnI + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[lnI + 1].Trim() != string.Empty)
                                        {
                                            lcBranchfilter += " or ";
                                        }
                                        else
                                        {
                                            lcBranchfilter += ")";
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            lcBranchfilter = " and (microlinkfc.branchho = '" + loVelmera.gcBranchcode + "')";
                        }
                    }
                }

                lcExchangecondition = string.Empty;
                lcBooktypecondition = string.Empty;
                if (!string.IsNullOrWhiteSpace(tcExchangecode))
                {
                    // Quotes are doubled first so a quote inside a code cannot end the literal.
                    // Commas then become list separators: "A,B" yields " and
                    // replace(csrmtrade.exchange, ' ', '') in ('A','B')". Spaces are stripped from
                    // the column so that padded stored values still match.
                    lcExchangecondition = tnEntireexchange == 0 ? " and replace(csrmtrade.exchange, ' ', '')" + " in ('" + tcExchangecode.Replace("'", "''").Replace(",", "','") + "')" : "";
                }
                if (!string.IsNullOrWhiteSpace(tcBooktypecode))
                {
                    // The book type term also requires tnEntireexchange 0, so choosing all
                    // exchanges drops it even when a book type code is supplied.
                    lcBooktypecondition = tnEntireexchange == 0 && tnEntirebooktype == 0 ? " and replace(csrmtrade.booktype, ' ', '')" + " in ('" + tcBooktypecode.Replace("'", "''").Replace(",", "','") + "')" : "";
                }

                lcSettlementcondition = "";
                // Settlement numbers are filtered only for a single exchange and when
                // |tnAngleselection| is not 6. Equal bounds give one equality test; for example,
                // 101 and 105 give a ">= 101 and <= 105" range. Both forms end with the same
                // lookup fragment.
                if (tnEntireexchange == 0 && Math.Abs(tnAngleselection) != 6)
                {
                    if (tnStartsettlement == tnEndsettlement)
                    {
                        lcSettlementcondition = " and csrmtrade.settlementno = " + tnStartsettlement + Brokerage.StringLookup.ReadString(13298);
                    }
                    else
                    {
                        lcSettlementcondition = " and csrmtrade.settlementno >= " + tnStartsettlement + " and csrmtrade.settlementno <= " + tnEndsettlement + Brokerage.StringLookup.ReadString(13298);
                    }
                }

                lcBrand = " and (LDB_YESNO='Y' or LDB_YESNO='N')";

                lcFirmnumbercondition = string.Empty;
                // For the "NRI" book type the firm equality also carries lcBrand. With
                // tnIgnorefirmnumber non-zero this path adds no firm term at all, whereas the
                // other path switches to the tcFirmFilter IN list.
                if (tnEntirebooktype == 0 && tcBooktypecode == "NRI")
                {
                    lcFirmnumbercondition = tnIgnorefirmnumber == 0 ? " and csrmtrade.firmnumber = '" + loVelmera.gcFirmnumber + "'" + lcBrand : "";
                }
                else
                {
                    lcFirmnumbercondition = tnIgnorefirmnumber == 0 ? " and csrmtrade.firmnumber = '" + loVelmera.gcFirmnumber + "'" : " and CSRMTRADE.firmnumber in ('" + tcFirmFilter.Replace("'", "''").Replace(",", "','") + "')";
                }

                lcSaudafilter = string.Empty;
                // This default sauda type condition stays in the statement only when
                // |tnAngleselection| is 1; every other angle replaces it with a lookup string.
                lcSaudatype = "and (csrmtrade.saudatype='F' or csrmtrade.saudatype='O')";
                lcDelivery = string.Empty;
                // The code is trimmed before matching. Each listed case builds its equality from
                // the lcDelivery value set just above it. A value that matches none of the cases
                // and does not equal lookup string 167919 leaves lcSaudafilter empty, so no sauda
                // type term is added.
                switch (tcSaudatype.Trim())
                {
                    case "F":
                        lcDelivery = "";
                        lcSaudafilter = " and csrmtrade.saudatype = '" + lcDelivery + "'";
                        break;
                    case "O":
                        lcDelivery = "";
                        lcSaudafilter = " and csrmtrade.saudatype = '" + lcDelivery + "'";
                        break;
                    case "X":
                        lcDelivery = "";
                        lcSaudafilter = " and csrmtrade.saudatype = '" + lcDelivery + "'";
                        break;
                    default:
                        if (tcSaudatype.Trim() == Brokerage.StringLookup.ReadString(167919))
                        {
                            lcDelivery = Brokerage.StringLookup.ReadString(533393);
                            lcSaudafilter = " and csrmtrade.saudatype = '" + lcDelivery + "'";
                        }
                        break;
                }

                lcBranchdate = "";
                lcBranchdate1 = "";
                lcBranchdate3 = "";
                lcBranchdate2 = "";
                lcBranchdate4 = "";
                // lcBranchdate and lcBranchdate1 carry the extra column lists. Angle ±1 uses a
                // lookup fragment plus gtt and markettype; every other angle also adds introducer
                // and branchcode columns.
                if (Math.Abs(tnAngleselection) == 1)
                {
                    lcBranchdate = Brokerage.StringLookup.ReadString(558933);
                    lcBranchdate1 = " csrmtrade.gtt,";
                    lcBranchdate1 += " csrmtrade.markettype,";
                    // Dates are written as day, abbreviated English month and four-digit year
                    // using the invariant culture, so the literal does not depend on the machine's
                    // regional settings. Both angle paths bound fobrok.datr by the previous start
                    // and end dates.
                    lcBranchdate3 = " AND fobrok.datr BETWEEN " + "'" + tdPrevstartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "'";
                    lcBranchdate3 += " AND " + "'" + tdPrevenddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "'";
                }
                else
                {
                    lcSaudatype = Brokerage.StringLookup.ReadString(559282);
                    lcBranchdate = " csrmtrade.branchcode,";
                    lcBranchdate1 = " csrmtrade.gtt,";
                    lcBranchdate1 += " csrmtrade.markettype,";
                    lcBranchdate1 += " clientreg.introducer,";
                    lcBranchdate1 += " csrmtrade.branchcode,";
                    lcBranchdate3 = " AND fobrok.datr BETWEEN " + "'" + tdPrevstartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "'";
                    lcBranchdate3 += " AND " + "'" + tdPrevenddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "'";
                }

                // lcBranchdate2 is the same for both paths and is placed right after the sauda
                // type condition in the opening part of the statement.
                lcBranchdate2 = Brokerage.StringLookup.ReadString(559932);
                lcBranchdate2 += Brokerage.StringLookup.ReadString(560007);
                lcBranchdate2 += Brokerage.StringLookup.ReadString(560082);
                lcBranchdate2 += Brokerage.StringLookup.ReadString(560165);
                lcBranchdate2 += Brokerage.StringLookup.ReadString(560236);
                // lcBranchdate4 carries the lcBranchdate1 column list into the closing part of the
                // statement, so the columns chosen by angle appear in both places.
                lcBranchdate4 = Brokerage.StringLookup.ReadString(358726) + lcBranchdate1;
                lcBranchdate4 += Brokerage.StringLookup.ReadString(560325);
                lcBranchdate4 += Brokerage.StringLookup.ReadString(560378);

                DataTable loDatatablepy = new DataTable();
                DataTable loDatatablecy = new DataTable();
                string lcTablename = string.Empty;
                lcSqlstatement = "";

                // This concatenated fragment appears twice in the final statement: once after the
                // current start and end dates and once after the previous ones. Any change to it
                // affects both sections.
                string lcTradejoin = Brokerage.StringLookup.ReadString(423104) +
                    Brokerage.StringLookup.ReadString(567512) +
                    Brokerage.StringLookup.ReadString(470696) +
                    Brokerage.StringLookup.ReadString(470763) +
                    Brokerage.StringLookup.ReadString(471963) +
                    Brokerage.StringLookup.ReadString(471119) +
                    Brokerage.StringLookup.ReadString(471311) +
                    Brokerage.StringLookup.ReadString(471547) +
                    Brokerage.StringLookup.ReadString(471737) +
                    Brokerage.StringLookup.ReadString(471963) +
                    Brokerage.StringLookup.ReadString(471119) +
                    Brokerage.StringLookup.ReadString(472101) +
                    Brokerage.StringLookup.ReadString(471547) +
                    Brokerage.StringLookup.ReadString(472337) +
                    Brokerage.StringLookup.ReadString(472410) +
                    Brokerage.StringLookup.ReadString(567627) +
                    Brokerage.StringLookup.ReadString(73348) +
                    Brokerage.StringLookup.ReadString(470696) +
                    Brokerage.StringLookup.ReadString(470763) +
                    Brokerage.StringLookup.ReadString(471963) +
                    Brokerage.StringLookup.ReadString(472612) +
                    Brokerage.StringLookup.ReadString(471311) +
                    Brokerage.StringLookup.ReadString(472846) +
                    Brokerage.StringLookup.ReadString(471737) +
                    Brokerage.StringLookup.ReadString(471963) +
                    Brokerage.StringLookup.ReadString(473078) +
                    Brokerage.StringLookup.ReadString(472101) +
                    Brokerage.StringLookup.ReadString(473312) +
                    Brokerage.StringLookup.ReadString(472337) +
                    Brokerage.StringLookup.ReadString(472410) +
                    Brokerage.StringLookup.ReadString(473544) +
                    Brokerage.StringLookup.ReadString(567750);

                // The previous-year path chooses its table name by angle. It differs from the
                // other path only in the opening fragment, the table name part and the order of
                // the final filter terms; its rows go to table9.
                if (tnPreviousyear == 1)
                {
                    if (Math.Abs(tnAngleselection) == 1)
                    {
                        lcTablename = Brokerage.StringLookup.ReadString(560427);
                    }
                    else
                    {
                        lcTablename = Brokerage.StringLookup.ReadString(560591);
                    }

                    // The first section is bounded by tdStartdate and tdEnddate, and fragment
                    // 415519 follows the end date.
                    lcSqlstatement = lcSqlstatement + Brokerage.StringLookup.ReadString(560831) + lcSaudatype + lcBranchdate2;
                    lcSqlstatement += Brokerage.StringLookup.ReadString(560848);
                    lcSqlstatement = lcSqlstatement + Brokerage.StringLookup.ReadString(567330) + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "'";
                    lcSqlstatement = lcSqlstatement + Brokerage.StringLookup.ReadString(567421) + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + Brokerage.StringLookup.ReadString(415519);
                    lcSqlstatement += lcTradejoin;
                    lcSqlstatement += Brokerage.StringLookup.ReadString(341206);
                    lcSqlstatement += Brokerage.StringLookup.ReadString(473706);
                    lcSqlstatement += Brokerage.StringLookup.ReadString(567799);
                    lcSqlstatement += Brokerage.StringLookup.ReadString(560848);
                    // The second section repeats the same pattern with tdPrevstartdate and
                    // tdPrevenddate.
                    lcSqlstatement = lcSqlstatement + Brokerage.StringLookup.ReadString(567330) + tdPrevstartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "'";
                    lcSqlstatement = lcSqlstatement + Brokerage.StringLookup.ReadString(567421) + tdPrevenddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + Brokerage.StringLookup.ReadString(415519);
                    lcSqlstatement += lcTradejoin;
                    lcSqlstatement += Brokerage.StringLookup.ReadString(424591);
                    lcSqlstatement += Brokerage.StringLookup.ReadString(341245);
                    lcSqlstatement += Brokerage.StringLookup.ReadString(567858);
                    // lcTablename is followed by lcBranchdate3, so the previous-range bound on
                    // fobrok.datr applies next to the chosen table.
                    lcSqlstatement = lcSqlstatement + Brokerage.StringLookup.ReadString(567917) + lcTablename + lcBranchdate3;
                    lcSqlstatement += Brokerage.StringLookup.ReadString(568006);

                    // The filters are added at the end, after every fixed fragment. Each filter
                    // built above is either empty or begins with "and", so it extends the
                    // condition that the preceding fragment leaves open.
                    lcSqlstatement = lcSqlstatement + lcExchangecondition + lcBooktypecondition + lcSettlementcondition + lcFirmnumbercondition + tcMainstring + tcSubstring;
                    lcSqlstatement = lcSqlstatement + lcSaudafilter + lcBranchfilter + lcBranchdate4;
                }
                else
                {
                    // The current-year path uses a different opening fragment. Where the other
                    // path places the table name, it places lcBranchdate, and its rows go to
                    // table10.
                    lcSqlstatement = lcSqlstatement + Brokerage.StringLookup.ReadString(150949) + lcSaudatype + lcBranchdate2;
                    lcSqlstatement += Brokerage.StringLookup.ReadString(560848);
                    lcSqlstatement = lcSqlstatement + Brokerage.StringLookup.ReadString(567330) + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "'";
                    lcSqlstatement = lcSqlstatement + Brokerage.StringLookup.ReadString(567421) + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + Brokerage.StringLookup.ReadString(415519);
                    lcSqlstatement += lcTradejoin;
                    lcSqlstatement += Brokerage.StringLookup.ReadString(341206);
                    lcSqlstatement += Brokerage.StringLookup.ReadString(473706);
                    lcSqlstatement += Brokerage.StringLookup.ReadString(567799);
                    lcSqlstatement += Brokerage.StringLookup.ReadString(560848);
                    lcSqlstatement = lcSqlstatement + Brokerage.StringLookup.ReadString(567330) + tdPrevstartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "'";
                    lcSqlstatement = lcSqlstatement + Brokerage.StringLookup.ReadString(567421) + tdPrevenddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + Brokerage.StringLookup.ReadString(415519);
                    lcSqlstatement += lcTradejoin;
                    lcSqlstatement += Brokerage.StringLookup.ReadString(424591);
                    lcSqlstatement += Brokerage.StringLookup.ReadString(341245);
                    lcSqlstatement += Brokerage.StringLookup.ReadString(567858);
                    lcSqlstatement = lcSqlstatement + Brokerage.StringLookup.ReadString(568220) + lcBranchdate + lcBranchdate3;
                    lcSqlstatement += Brokerage.StringLookup.ReadString(568261);

                    lcSqlstatement = lcSqlstatement + lcExchangecondition + lcBooktypecondition + lcSettlementcondition + lcFirmnumbercondition;
                    lcSqlstatement = lcSqlstatement + tcMainstring + tcSubstring + lcSaudafilter + lcBranchfilter + lcBranchdate4;
                }

                // The adapter is kept on loVelmera, so it remains reachable after this call
                // returns.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstatement, loVelmera.gcConn);
                if (tnPreviousyear == 1)
                {
                    loVelmera.moDataadapter.Fill(loDatatablepy);
                    table9 = loDatatablepy;
                    // gcErrormessage also serves as the success status, holding the row count;
                    // callers must read it in both cases.
                    loVelmera.gcErrormessage = "No. of records: " + loDatatablepy.Rows.Count.ToString();
                }
                else
                {
                    loVelmera.moDataadapter.Fill(loDatatablecy);
                    table10 = loDatatablecy;
                    loVelmera.gcErrormessage = "No. of records: " + loDatatablecy.Rows.Count.ToString();
                }
            }
            catch (Exception loErr)
            {
                int lnLineNumber = 0;

                // The regex only checks that the trace ends with a ":line N" marker. The number
                // itself is then read after the first ":line" in the whole trace, which can belong
                // to a frame inside a called method. If the trace has no line information, the
                // value stays 0.
                if (Regex.IsMatch(loErr.StackTrace, @":line\s\d+$"))
                {
                    if (Conversion.Val(Regex.Match(loErr.StackTrace, @":line\s\d+$").Index) > 0)
                    {
                        // Adding 6 skips ":line" and the following space. Conversion.Val then
                        // reads the leading digits and stops at the first character that is not
                        // part of a number, such as a newline.
                        lnLineNumber = Convert.ToInt32(Conversion.Val(loErr.StackTrace.Substring(loErr.StackTrace.IndexOf(":line", 0) + 6)));
                    }
                }

                loVelmera.gcErrormessage = "Error in function fobroksummary: " + loErr.Message + Environment.NewLine +
                                            "Error Location: " + System.Reflection.MethodBase.GetCurrentMethod().Name + ":line" + lnLineNumber;

                // The connection is closed only on failure, so the next call sees a closed
                // connection and returns early until the caller reopens it.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // The partially or fully built SQL text is logged together with the stack trace,
                // the firm number, and the user id joined with the login address.
                loVelmera.WriteToErrorLog("T.Tester", loErr.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlstatement);
            }
        }
    }
}
