/*
 * Builds an Oracle query for the Shortage Delivery Voucher Sheet, runs it on the shared connection
 * held by the branomex object, and returns the rows as a DataTable. The client and scrip filters
 * come from caller-supplied lists and ranges; the branch restriction comes from the branch
 * settings on branomex. The query body is put together from ResourceStringTable fragments, with
 * the firm number, financial year and filter clauses placed in between. Success and failure both
 * record a message in gcErrormessage and close the connection if it is open. A failure is also
 * logged and the method returns null.
 */
using System;
using System.Collections.Generic;
using Oracle.DataAccess.Client;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Collections;
using System.Data;
using Velmera;
using Brokerage;




namespace Shortage
{
    public partial class Shortdelivery
    {

        /// <summary>
        /// Only selections 5, 6 and 7 produce a query, and a negative selection behaves like its
        /// positive value. The paired start/end arguments act only when both bounds are non-empty.
        /// </summary>
        public DataTable demattransaction(string tcDematsettlementfilter,int tnAngleselection, string tcClientfilter, string tcScripfilter, branomex loVelmera, string tcStartclientname, string tcEndclientname, string tcStartclientcode, string tcEndclientcode, string tcStartscripcode, string tcEndscripcode, string tcStartscripname, string tcEndscripname)
        {

            // This is declared outside the try block so the catch block can pass the partly or
            // fully built command to the error log.
            string lcSqlcommand = string.Empty;

            try
            {

                DataTable loDatatable = new DataTable();
                string lcClientfilter = string.Empty;
                string lcScripfilter = string.Empty;

                // tcClientfilter must already be a parenthesised list for the IN clause, and any
                // backslash-quote pair is turned into a plain quote. The range clauses below are
                // appended to it, so a list and a range both apply together.
                if (tcClientfilter != string.Empty)
                    lcClientfilter = " and dh.party_code in " + tcClientfilter.Replace(@"\'", "'") + " ";

                // Single quotes in the bounds are doubled so each value stays inside its quoted
                // literal. The BETWEEN comparison includes both ends.
                if (!string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
                    lcClientfilter = lcClientfilter + " and dh.party_code between '" + tcStartclientcode.Replace("'", "''") + "' and '" + tcEndclientcode.Replace("'", "''") + "' ";

                if (!string.IsNullOrEmpty(tcStartclientname) && !string.IsNullOrEmpty(tcEndclientname))
                    lcClientfilter = lcClientfilter + " and ci.long_name between '" + tcStartclientname.Replace("'", "''") + "' and '" + tcEndclientname.Replace("'", "''") + "' ";

                // This builds the scrip-side filter the same way as the client side: the IN list
                // is taken as-is and the code and name ranges are appended.
                if (tcScripfilter != string.Empty)
                    lcScripfilter = " and dd.scrip_cd in " + tcScripfilter.Replace(@"\'", "'") + " ";

                if (!string.IsNullOrEmpty(tcStartscripcode) && !string.IsNullOrEmpty(tcEndscripcode))
                    lcScripfilter = lcScripfilter + " and dd.scrip_cd between '" + tcStartscripcode.Replace("'", "''") + "' and '" + tcEndscripcode.Replace("'", "''") + "' ";

                if (!string.IsNullOrEmpty(tcStartscripname) && !string.IsNullOrEmpty(tcEndscripname))
                    lcScripfilter = lcScripfilter + " and cs.long_name between '" + tcStartscripname.Replace("'", "''") + "' and '" + tcEndscripname.Replace("'", "''") + "' ";

                string lcCheckbranchcode = string.Empty;
                string lcCheckbranchcodedp = string.Empty;

                // Branch restriction applies only when gcBranchid starts with "S" and is not
                // "SWC". Every other branch id gets no extra clause, and an empty id makes
                // Substring throw, which goes to the catch block.
                if (loVelmera.gcBranchid.Substring(0, 1) == "S")
                {
                    if (loVelmera.gcBranchid != "SWC")
                    {
                        // With gnSubho set to 1, every sub-branch in gaSubbranchho is joined into
                        // one IN list. Otherwise only the single gcBranchcode is matched.
                        if (loVelmera.gnSubho == 1)
                        {
                            int lnCounter = 1;
                            lcCheckbranchcode = "and sy.sub_broker in (";
                            for (lnCounter = 0; lnCounter <= loVelmera.gaSubbranchho.Length - 1; lnCounter++)
                            {
                                lcCheckbranchcode = lcCheckbranchcode + "'" + loVelmera.gaSubbranchho[lnCounter] + "' ";

                                // The list is closed at the first blank entry after the current
                                // one. For example, {"A","B",""} gives "and sy.sub_broker in ('A'
                                // , 'B' )": a comma after A, then a ")" and a break after B
                                // because the next entry is blank.
                                if (lnCounter + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[lnCounter + 1].Trim() != string.Empty)
                                        lcCheckbranchcode += " , ";
                                    else
                                    {
                                        lcCheckbranchcode += ")";
                                        break;
                                    }
                                }
                            }

                            // This second clause is built only if at least one grouping flag is
                            // set. It matches each code in gaSubbranchcode, and the codes are ORed
                            // together inside one pair of parentheses.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                lnCounter = 0;
                                lcCheckbranchcodedp += "and (";
                                for (lnCounter = 0; lnCounter <= loVelmera.gaSubbranchcode.Length - 1; lnCounter++)
                                {
                                    // When more than one flag is set, the first match in this
                                    // chain decides the column: family, sub-family, dealer,
                                    // current dealer, cross dealer, team leader, then introducer.
                                    if (loVelmera.gnFamilyfilter == 1)
                                        lcCheckbranchcodedp = lcCheckbranchcodedp + "main.trader_id = '" + loVelmera.gaSubbranchcode[lnCounter] + "' ";
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                        lcCheckbranchcodedp = lcCheckbranchcodedp + "sfm.links = '" + loVelmera.gaSubbranchcode[lnCounter] + "' ";
                                    else if (loVelmera.gnDealerfilter == 1)
                                        lcCheckbranchcodedp = lcCheckbranchcodedp + "cd_gd.dealers = '" + loVelmera.gaSubbranchcode[lnCounter] + "' ";
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                        lcCheckbranchcodedp = lcCheckbranchcodedp + "decode(cur_dealer,null,clid.dealers,clid.cur_dealer) = '" + loVelmera.gaSubbranchcode[lnCounter] + "' ";
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                        lcCheckbranchcodedp = lcCheckbranchcodedp + "cd_gd.dealers = '" + loVelmera.gaSubbranchcode[lnCounter] + "' or cd_gd.main_dealer_code = '" + loVelmera.gaSubbranchcode[lnCounter] + "' ";
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                        lcCheckbranchcodedp = lcCheckbranchcodedp + "fm.links = '" + loVelmera.gaSubbranchcode[lnCounter] + "' ";
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                        lcCheckbranchcodedp = lcCheckbranchcodedp + "fmd.main_dealer_code = '" + loVelmera.gaSubbranchcode[lnCounter] + "' ";
                                    else
                                        lcCheckbranchcodedp = lcCheckbranchcodedp + "sbu.sub_broker = '" + loVelmera.gaSubbranchcode[lnCounter] + "' ";

                                    // This uses the same closing rule as the sub-branch list: an
                                    // "or" goes between codes and ")" is added at the first blank
                                    // following entry.
                                    if (lnCounter + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[lnCounter + 1].Trim() != string.Empty)
                                            lcCheckbranchcodedp += " or ";
                                        else
                                        {
                                            lcCheckbranchcodedp += ")";
                                            break;
                                        }
                                    }
                                }
                            }

                        }
                        else
                        {
                            lcCheckbranchcode = "and sy.sub_broker = '" + loVelmera.gcBranchcode + "' ";
                        }
                    }
                }

                int default_cultureid = 7;
                int default_workflowid = 17;



                // Math.Abs makes negative selections behave like positive ones. Any value outside
                // 5 to 7 falls through the switch and leaves lcSqlcommand empty.
                int lnAngleselection = Math.Abs(tnAngleselection);
                switch (lnAngleselection)
                {
                    case 5:
                    case 6:
                    case 7:

                        // The fragments are read and appended in array order, so reordering these
                        // ids changes the text of the query.
                        int[] laSelectparts = { 1493983, 1494062, 1968139, 1968214, 1968301, 1494123, 1494196, 1494261, 1494350, 1494415,
                                                1494488, 1494569, 1494648, 1494721, 1494794, 1494879, 1494944, 1495009, 1495074, 1495167,
                                                1495260, 1495325, 1495382, 1495471, 1495548, 1495625, 1495757, 1495854, 1968388, 1496182 };
                        foreach (int lnPart in laSelectparts)
                            lcSqlcommand += ResourceStringTable.ReadString(lnPart);

                        // The firm number sits between two fragments, so the fragment after it has
                        // to continue the query text directly from that value.
                        lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(765200) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);

                        foreach (int lnPart in new int[] { 1814886, 1498149, 1496492 })
                            lcSqlcommand += ResourceStringTable.ReadString(lnPart);

                        lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1811384) + loVelmera.gnFinancialyear;
                        lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1496593) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                        lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1496658) + ResourceStringTable.ReadString(1496747);

                        // Selection 7 takes a different fragment here from 5 and 6. This is the
                        // only place where the three selections produce different query text.
                        if (lnAngleselection == 7)
                            lcSqlcommand += ResourceStringTable.ReadString(1968463);
                        else
                            lcSqlcommand += ResourceStringTable.ReadString(1968536);

                        lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1968611) + ResourceStringTable.ReadString(1968734);
                        // tcDematsettlementfilter is appended exactly as received, and the client,
                        // scrip and branch clauses follow it.
                        lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1497086) + tcDematsettlementfilter;
                        lcSqlcommand = lcSqlcommand + lcClientfilter + lcScripfilter + lcCheckbranchcode + lcCheckbranchcodedp + ResourceStringTable.ReadString(287664);
                        // The culture id and then the workflow id are each placed between the same
                        // pair of fragment reads.
                        lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1497175) + default_cultureid + ResourceStringTable.ReadString(287664);
                        lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1497175) + default_workflowid + ResourceStringTable.ReadString(287664);
                        lcSqlcommand += ResourceStringTable.ReadString(1968849);
                        break;
                }

                // Fill opens the connection if it is closed and restores that state afterwards.
                // The explicit Close below handles the case where gcConn was already open before
                // the call.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlcommand, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);

                // gcErrormessage is set on success too, reporting the row count, so callers can
                // read it either way.
                loVelmera.gcErrormessage = "Record found for Shortage Delivery Voucher Sheet : " + loDatatable.Rows.Count.ToString();

                if (loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();

                return loDatatable;

            }
            catch (Exception loException)
            {
                Int32 lnLinenumber = 0;
                if (Regex.IsMatch(loException.StackTrace, ".cs:line"))
                {
                    if (Regex.Match(loException.StackTrace, ".cs:line").Index > 0)
                    {
                        Match loLinematch = Regex.Match(loException.StackTrace, @":line (\d+)");
                        if (loLinematch.Success)
                            lnLinenumber = Convert.ToInt32(loLinematch.Groups[1].Value);
                    }
                }

                // The message names the current method through reflection together with the parsed
                // line number.
                loVelmera.gcErrormessage = "Error while filling data into rsh_main in " + loException.Message + Environment.NewLine + " Stack : " + MethodBase.GetCurrentMethod().Name + " Line : " + lnLinenumber;

                if (loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();

                // The user id and login IP address are joined into one argument. The command text
                // sent to the log is whatever had been built when the exception occurred.
                loVelmera.WriteToErrorLog("Shortage delivery sheet report", loException.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, (loVelmera.gcUserid + loVelmera.gcLoginipaddress), lcSqlcommand);

                // Callers must check for null, because a failure returns no table, not an empty
                // one.
                return null;
            }
        }
    }
}
