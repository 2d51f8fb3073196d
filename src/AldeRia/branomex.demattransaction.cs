/*
 * Builds one Oracle SELECT statement for a report picked by the absolute value of
 * tnAngleSelection, fills a DataTable from it, sets a TRANSSTATUS code on each row, sorts the rows
 * and returns them. Filter fragments for exchange, book type, settlement range, dates, branch and
 * data criteria are built first as SQL text. They are then spliced between fixed pieces read from
 * ResourceStringTable, so the order of the concatenations decides the final query. The passed
 * loVelmera object is the shared state: its connection, adapter, firm number and branch fields are
 * read, and gcErrormessage is written. When no rows come back or anything throws, the method
 * closes the connection if it is open, leaves a message in gcErrormessage and returns null; errors
 * are also logged together with the query text.
 */
using System;
using System.Data;
using Oracle.DataAccess.Client;
using Oracle.DataAccess.Types;
using Microsoft.VisualBasic;
using System.Text.RegularExpressions;
using System.Reflection;
using Velmera;
using Brokerage;

namespace AldeRia
{
    public partial class branomex
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null stays null, and concatenating null adds nothing, so the literal
        /// becomes ''.
        /// </summary>
        private static string EscapeLiteral(string tcValue)
        {
            return tcValue == null ? null : tcValue.Replace("'", "''");
        }

        /// <summary>
        /// Returns the sorted table, or null when no rows are found or an exception is caught;
        /// callers read loVelmera.gcErrormessage to tell these apart. A query is built only when
        /// the absolute value of tnAngleSelection is 4 through 8; for any other value cCmdString is
        /// still empty when it reaches the adapter.
        /// </summary>
        public DataTable demattransaction(int tnEntireexchange, string tcExchangecode, int tnEntireBooktype, string tcBooktypecode, int tnStartSettlement, int tnEndsettlement,
            int tnIgnoreFirmnumber,
            int tnAngleSelection, int tnDatasessionid, string tcBackend,
            string tcDbfalias, string tcMainString, string tcSubString, DateTime tdStartDate, DateTime tdEnddate,
            string tcDatacriteria, int tnIncludebendetails,
            Velmera.branomex loVelmera
        )
        {
            // Declared outside the try so the catch block can log whatever part of the query had
            // been built before the failure.
            string cCmdString = string.Empty;

            DataTable dt_demat = new DataTable();

            try
            {
                #region Filter
                string cExchangefilter = "";
                string cBooktypefilter = "";
                string cSettlementfilter = "";
                string cDatefilter = "";
                string cTranscatfilter = "";
                string cBranchfilter = "";
                string cDatacriteria = "";

                // The exchange and book-type filters apply only when tnEntireexchange is 0.
                // Choosing all exchanges therefore drops the book-type filter even when
                // tnEntireBooktype is 0.
                cExchangefilter = (tnEntireexchange == 0 ? " and exchgseg_Code= '" + EscapeLiteral(tcExchangecode) + "'" : "");
                cBooktypefilter = (tnEntireexchange == 0 && tnEntireBooktype == 0 ? " and booktype= '" + EscapeLiteral(tcBooktypecode) + "'" : "");

                cSettlementfilter = "";
                // A settlement restriction needs a single exchange and two nonzero bounds; a zero
                // at either end leaves settlements unrestricted. Example: 5 and 5 gives " And
                // sett_no=5", while 5 and 9 gives the range sett_no>=5 and sett_no<=9.
                if (tnEntireexchange == 0)
                {
                    if (tnStartSettlement != 0 && tnEndsettlement != 0)
                    {
                        if (tnStartSettlement == tnEndsettlement)
                        {
                            cSettlementfilter = " And sett_no=" + tnStartSettlement;
                        }
                        else
                        {
                            cSettlementfilter = " And sett_no>=" + tnStartSettlement + " and sett_no<=" + tnEndsettlement;
                        }
                    }
                }

                // Modes 3, 4, 7 and 8 filter on billdate, and a negative mode acts like its
                // positive value. The equality test compares full DateTime values including time,
                // so two instants on the same day take the range form. The single-date tail is
                // read from the resource table.
                if (Math.Abs(tnAngleSelection) == 4 || Math.Abs(tnAngleSelection) == 3 || Math.Abs(tnAngleSelection) == 7 || Math.Abs(tnAngleSelection) == 8)
                {
                    if (tdStartDate == tdEnddate)
                    {
                        // Dates are formatted with the invariant culture so the month abbreviation
                        // is always English and matches the DD-MON-YYYY mask that to_date uses.
                        cDatefilter = " and billdate=to_date('" + tdStartDate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(737432);
                    }
                    else
                    {
                        cDatefilter = " and billdate>=to_date('" + tdStartDate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','DD-MON-YYYY') and billdate<= to_date('" + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','DD-MON-YYYY') ";
                    }
                }

                // Modes 5 and 6 filter on OrderDate and also require a non-null party_code. This
                // range of modes does not overlap the billdate modes, so at most one date filter
                // is set.
                if (Math.Abs(tnAngleSelection) == 5 || Math.Abs(tnAngleSelection) == 6)
                {
                    if (tdStartDate == tdEnddate)
                    {
                        cDatefilter = " and party_code is not null AND OrderDate=to_date('" + tdStartDate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','DD-MON-YYYY') ";
                    }
                    else
                    {
                        cDatefilter = " and party_code is not null AND OrderDate>=to_date('" + tdStartDate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','DD-MON-YYYY') and OrderDate<= to_date('" + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','DD-MON-YYYY') ";
                    }
                }

                cBranchfilter = "";
                cDatacriteria = "";


                // Branch restrictions apply only when gcBranchid starts with "*" and is not
                // "INHOUSE"; otherwise both cBranchfilter and cDatacriteria stay empty.
                if (loVelmera.gcBranchid.Substring(0, 1) == "*" && loVelmera.gcBranchid != "INHOUSE")
                {
                    // With gnSubho set to 1, the entries of gaSubbranchho are ORed together on
                    // scheme_code until the first blank entry. Trace for ["A","B",""]: "AND ((
                    // scheme_code = 'A' or  scheme_code = 'B') )", and the loop then breaks.
                    if (loVelmera.gnSubho == 1)
                    {
                        int i;
                        cBranchfilter = "AND ((";
                        for (i = 0; i <= loVelmera.gaSubbranchho.Length - 1; i++)
                        {
                            cBranchfilter = cBranchfilter + (" scheme_code = '" + EscapeLiteral(loVelmera.gaSubbranchho[i]) + "'");
                            // A look-ahead at the next entry decides between joining with " or "
                            // and closing the group; a blank (after Trim) next entry ends the
                            // list.
                            if (i + 1 <= loVelmera.gaSubbranchho.Length - 1)
                            {
                                if (loVelmera.gaSubbranchho[i + 1].Trim() != string.Empty)
                                {
                                    cBranchfilter = cBranchfilter + " or ";
                                }
                                else
                                {
                                    cBranchfilter = cBranchfilter + ") )";
                                    break;
                                }
                            }
                        }

                        // The extra data criteria are built only when at least one of the listed
                        // filter flags is 1. Each element of gaSubbranchcode adds a condition on
                        // one column, and the same blank-entry rule as above ends the loop.
                        if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                        {
                            i = 0;
                            cDatacriteria = cDatacriteria + "AND ((";
                            for (i = 0; i <= loVelmera.gaSubbranchcode.Length - 1; i++)
                            {
                                // The column is picked by the first flag that is set, in this
                                // else-if order: family, sub-family, dealer, current dealer, cross
                                // dealer, team leader, introducer. This order differs from the
                                // order tested above. When only the relationship flag is set, the
                                // match falls through to party_code.
                                if (loVelmera.gnFamilyfilter == 1)
                                {
                                    cDatacriteria = cDatacriteria + " ( sub_Broker = '" + EscapeLiteral(loVelmera.gaSubbranchcode[i]) + "'";
                                }
                                else if (loVelmera.gnSubFamilyfilter == 1)
                                {
                                    cDatacriteria = cDatacriteria + " ( Trader = '" + EscapeLiteral(loVelmera.gaSubbranchcode[i]) + "'";
                                }
                                else if (loVelmera.gnDealerfilter == 1)
                                {
                                    cDatacriteria = cDatacriteria + " ( branch_cd = '" + EscapeLiteral(loVelmera.gaSubbranchcode[i]) + "'";
                                }
                                else if (loVelmera.gnCurDealerfilter == 1)
                                {
                                    cDatacriteria = cDatacriteria + " ( iAccountManager = '" + EscapeLiteral(loVelmera.gaSubbranchcode[i]) + "'";
                                }
                                else if (loVelmera.gnCrossdealerfilter == 1)
                                {
                                    // The cross-dealer mode matches a code against either
                                    // branch_cd or iAccountManager.
                                    cDatacriteria = cDatacriteria + " ( branch_cd = '" + EscapeLiteral(loVelmera.gaSubbranchcode[i]) + "' or iAccountManager='" + EscapeLiteral(loVelmera.gaSubbranchcode[i]) + "'";
                                }
                                else if (loVelmera.gnTeamleaderfilter == 1)
                                {
                                    cDatacriteria = cDatacriteria + " ( sub_broker_cd = '" + EscapeLiteral(loVelmera.gaSubbranchcode[i]) + "'";
                                }
                                else if (loVelmera.gnIntroducerfilter == 1)
                                {
                                    cDatacriteria = cDatacriteria + " ( remisier_code = '" + EscapeLiteral(loVelmera.gaSubbranchcode[i]) + "'";
                                }
                                else
                                {
                                    cDatacriteria = cDatacriteria + " ( party_code = '" + EscapeLiteral(loVelmera.gaSubbranchcode[i]) + "'";
                                }

                                if (i + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchcode[i + 1].Trim() != string.Empty)
                                    {
                                        cDatacriteria = cDatacriteria + " or ";
                                    }
                                    else
                                    {
                                        cDatacriteria = cDatacriteria + ") )";
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without gnSubho, the restriction is a single scheme_code taken from
                        // gcBranchcode.
                        cBranchfilter = "AND (scheme_code = '" + EscapeLiteral(loVelmera.gcBranchcode) + "'";
                    }
                }

                // These integers are inserted as numbers between resource fragments in both query
                // shapes below.
                int i_Scheme_Code = 7;
                int i_Posted_Branch = 17;


                #endregion
                // Modes 4–6 and modes 7–8 build two query shapes from largely the same resource
                // fragments; the filters built above are placed near the end of each.
                switch (Math.Abs(tnAngleSelection))
                {
                    case 4:
                    case 5:
                    case 6:

                        cTranscatfilter = "";
                        // "F" or "T" restricts trans_cat to that letter; any other value,
                        // including null, matches no case and leaves trans_cat unrestricted.
                        switch (tcDatacriteria)
                        {
                            case "F": cTranscatfilter = " and trans_cat = 'F' "; break;
                            case "T": cTranscatfilter = " and trans_cat = 'T' "; break;
                        }


                        // The query text is read piece by piece from the resource table, and each
                        // piece must stay in this order for the SQL to be valid.
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1493983);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494062);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494123);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494196);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494261);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494350);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494415);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494488);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494569);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494648);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494721);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494794);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494879);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494944);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1495009);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1495074);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1495167);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1495260);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1495325);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1495382);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1495471);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1495548);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1495625);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1495706);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1495757);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1495854);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1495955);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1496032);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1496107);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1496182);
                        // The firm number from loVelmera is inserted between fragments as it
                        // stands, without EscapeLiteral.
                        cCmdString = cCmdString + ResourceStringTable.ReadString(765200) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1496364) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1496429) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1496492);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1496593) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1496658);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1496747);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1496842);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1496967);
                        // The filter fragments go in here; each one starts with its own " and " or
                        // " And " so it can follow the preceding condition.
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1497086) + cExchangefilter + cBooktypefilter + cSettlementfilter + cDatefilter;
                        // tcMainString and tcSubString come from the caller and are inserted
                        // unescaped, so they must already be valid SQL fragments.
                        cCmdString = cCmdString + tcMainString + tcSubString + cBranchfilter + cDatacriteria + ResourceStringTable.ReadString(13298) + cTranscatfilter + ResourceStringTable.ReadString(287664);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1497175) + i_Scheme_Code + ResourceStringTable.ReadString(287664);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1497175) + i_Posted_Branch + ResourceStringTable.ReadString(287664);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1497246);
                        break;
                    // Modes 7 and 8 reuse most of the fragments of modes 4–6 but swap several of
                    // them, and they put the filters and the trans_cat filter in separate pieces.
                    case 7:
                    case 8:

                        cTranscatfilter = "";
                        switch (tcDatacriteria)
                        {
                            case "F": cTranscatfilter = " and trans_cat = 'F' "; break;
                            case "T": cTranscatfilter = " and trans_cat = 'T' "; break;
                        }

                        string qry1 = "";
                        qry1 = "";
                        string cTmcodes;

                        // Mode 8 adds a fixed trade_plus_filler3 condition, and mode 7 adds
                        // nothing there.
                        if (Math.Abs(tnAngleSelection) == 8)
                        {
                            cTmcodes = " and trade_plus_filler3='99418'";
                        }
                        else
                        {
                            cTmcodes = "";
                        }

                        cCmdString = cCmdString + ResourceStringTable.ReadString(1493983);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494062);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494123);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494196);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494261);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494350);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494415);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494488) + qry1;
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494648);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494721);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494794);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494879);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1494944);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1495009);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1495074);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1495167);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1495260);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1495325);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1495382);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1495471);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1497380);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1495625);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1495706);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1497457);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1497518);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1495955);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1496032);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1496107);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1497581);
                        // cTmcodes is placed before the firm-number condition in this fragment, so
                        // the mode 8 restriction ends up inside that part of the query.
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1497763) + cTmcodes + ResourceStringTable.ReadString(1497820) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1496364) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1496593) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1496658);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1496747);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1496842);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1497825);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1497086);
                        // Here the exchange, book-type, settlement and date filters are followed
                        // by resource fragment 13298, which is also used after the branch criteria
                        // and after the trans_cat filter.
                        cCmdString = cCmdString + cExchangefilter + cBooktypefilter + cSettlementfilter + cDatefilter + ResourceStringTable.ReadString(13298);
                        cCmdString = cCmdString + tcMainString + tcSubString + cBranchfilter + cDatacriteria + ResourceStringTable.ReadString(13298) + cTranscatfilter + ResourceStringTable.ReadString(13298);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1497942) + i_Scheme_Code + ResourceStringTable.ReadString(287664);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1497175) + i_Posted_Branch + ResourceStringTable.ReadString(287664);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1498013);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1498149);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1496492);
                        cCmdString = cCmdString + ResourceStringTable.ReadString(1498252);

                        break;
                }

                // The adapter is stored on loVelmera, replacing any earlier one. Fill opens a
                // closed connection itself and returns it to its prior state, so the explicit
                // closes below matter when the connection was already open on entry.
                loVelmera.moDataadapter = new OracleDataAdapter(cCmdString, loVelmera.gcConn);

                loVelmera.moDataadapter.Fill(dt_demat);

                // An empty result gives null rather than an empty table, and gcErrormessage holds
                // the reason.
                if (dt_demat.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = "No Record found";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                // TRANSSTATUS codes are set for modes 4, 5, 7 and 8; mode 6 rows keep whatever
                // value the query returned. The assignments run in sequence, so the last one that
                // matches wins.
                switch (Math.Abs(tnAngleSelection))
                {
                    case 4:
                    case 5:
                    case 7:
                    case 8:
                        for (int i = 0; i <= dt_demat.Rows.Count - 1; i++)
                        {
                            DataRow dr_Trans_Sales_Tax = null;
                            // Status 2 marks CDSL rows and NSDL rows with a nonzero scheme_code.
                            // Because || and && short-circuit, scheme_code is converted only for
                            // NSDL rows. A DBNull there makes Convert throw, and the method then
                            // ends in the catch and returns null.
                            if (Convert.ToString(dt_demat.Rows[i]["DPTYPE"]) == "CDSL" || (Convert.ToString(dt_demat.Rows[i]["DPTYPE"]) == "NSDL" && Convert.ToInt32(dt_demat.Rows[i]["scheme_code"]) != 0))
                            {
                                dt_demat.Rows[i]["TRANSSTATUS"] = 2;
                            }
                            // Status 3 overrides 2 when REGN_TYPE1 is present, or when an NSDL row
                            // has a nonzero value in the resource-named column, transtable and
                            // cursplscmcode are present and deslcmcode is null.
                            if (dt_demat.Rows[i]["REGN_TYPE1"] != System.DBNull.Value || (Convert.ToString(dt_demat.Rows[i]["DPTYPE"]) == "NSDL" && Convert.ToInt32(dt_demat.Rows[i][ResourceStringTable.ReadString(1498511)]) != 0 && dt_demat.Rows[i]["transtable"] != System.DBNull.Value && dt_demat.Rows[i]["cursplscmcode"] != System.DBNull.Value && dt_demat.Rows[i]["deslcmcode"] == System.DBNull.Value))
                            {
                                dt_demat.Rows[i]["TRANSSTATUS"] = 3;
                            }
                            // A tmcode whose absolute value is 8 sets status 6 and overrides the
                            // earlier codes. Example: a CDSL row with tmcode -8 ends at 6, not 2.
                            if (Math.Abs(Convert.ToInt32(dt_demat.Rows[i]["tmcode"])) == 8)
                            {
                                dt_demat.Rows[i]["TRANSSTATUS"] = 6;
                            }
                            else if (dr_Trans_Sales_Tax != null)
                            {
                                if (tnIncludebendetails == 0)
                                {
                                    dt_demat.Rows[i].Delete();
                                }
                                else if (Convert.ToDouble(dt_demat.Rows[i]["Consaddress"]) > 0)
                                {
                                    dt_demat.Rows[i]["TRANSSTATUS"] = 4;
                                }
                                else
                                {
                                    dt_demat.Rows[i]["TRANSSTATUS"] = 5;
                                }
                            }
                            else if (Convert.ToDouble(dt_demat.Rows[i]["SUPPRESSDPID"]) > 0)
                            {
                                dt_demat.Rows[i]["TRANSSTATUS"] = 1;
                            }
                        }
                        break;
                }

                // Modes 4, 7 and 8 sort by TRANSSTATUS first, so rows of the same status come out
                // together. Every other mode uses the second sort key list. The sort names these
                // columns, so each must exist in the query result or ToTable throws.
                switch (Math.Abs(tnAngleSelection))
                {
                    case 4:
                    case 7:
                    case 8:
                        dt_demat.DefaultView.Sort = "TRANSSTATUS Asc,DPTYPE Asc,stt_type Asc,SCRIP_CD Asc,coordinationflag Asc,Unitissuewef Asc";
                        // ToTable copies the view's rows into a new table in sorted order, and
                        // that copy replaces dt_demat.
                        dt_demat = dt_demat.DefaultView.ToTable();
                        break;
                    case 5:
                    case 6:
                    default:
                        dt_demat.DefaultView.Sort = "incomfrom Asc,DPTYPE Desc,pay_date Asc,filler2 Asc,SCRIP_CD Asc,mtmamt Asc,Cordnflag Asc,Marginuni Asc";
                        dt_demat = dt_demat.DefaultView.ToTable();
                        break;
                }

                // On success gcErrormessage carries the row count rather than an error.
                loVelmera.gcErrormessage = "Record Count " + dt_demat.Rows.Count.ToString();
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return dt_demat;
            }
            catch (Exception ex)
            {
                // The line number is recovered from the stack trace text. When the resource
                // pattern matches after position 0, the number is read from 6 characters past the
                // resource marker. Conversion.Val stops at the first character it cannot use, and
                // nLineno stays 0 when the pattern is not found.
                int nLineno = 0;
                if (Regex.IsMatch(ex.StackTrace, ResourceStringTable.ReadString(16693)))
                {
                    if (Regex.Match(ex.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0)
                    {
                        nLineno = Convert.ToInt32(Conversion.Val(ex.StackTrace.Substring(ex.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6)));
                    }
                }
                // The message joins the exception text, the current method's name
                // (demattransaction) and the recovered line number, between resource-table labels.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + ex.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(16783) + nLineno;
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // The log entry gets the stack trace, the message, the firm number, the user id
                // joined directly to the login IP address, and the query text as far as it was
                // built. The catch then returns null, like the no-rows case.
                loVelmera.WriteToErrorLog(ResourceStringTable.ReadString(1498873), ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, cCmdString);
                return null;
            }
        }
    }
}
