/*
 * Builds one Oracle SELECT over clientdatafull and BRANCH as a string, runs it through an
 * OracleDataAdapter on the shared connection held in loVelmera, and returns the filled DataTable,
 * or null on failure. The text is assembled in a set order: client code and name filters from the
 * arguments, then access filters taken from the login state in loVelmera, then optional reject or
 * bounce conditions, the caller's bill filter and an ORDER BY. Many SQL fragments come from
 * ResourceStringTable by number and are spliced between literal pieces, so the sequence of appends
 * must be kept. Results and errors are reported through loVelmera.gcErrormessage, with failures
 * also written by WriteToErrorLog. The connection is closed on failure paths where it is open, but
 * left open after success.
 */
using System;
using System.Data;
using System.Reflection;
using Velmera;
using Brokerage;
using Oracle.DataAccess.Client;
using Microsoft.VisualBasic;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace Billdetails
{
    public partial class clientbill
    {

        /// <summary>
        /// Returns null after setting gcErrormessage when the connection is not open, when a 64-bit
        /// OS runs this as a 32-bit process, when tcBillfilter is null or empty, or when anything
        /// throws. Only tnAngleselection values whose absolute value is 1 or 4 build a query text.
        /// </summary>
        public System.Data.DataTable getClientlisttable(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcOrdercriteria, string tcBillfilter, string tcBackend, branomex loVelmera, string tcStartclientcode, string tcEndclientcode, string tcStartclientname, string tcEndclientname, string tcClientfilter, Int32 tnPrintbouncedcontract, Int32 tnOnlyfailures, string tcDigitalfilter)
        {
            // Initialised up front because the catch block logs it; a failure before the query is
            // built logs this empty string.
            string lcClientsqlquery = string.Empty;
            string lcClientfilter;
            DataTable loSpresult;
            string lcSubhofilter;
            string lcSubbranchcodefilter;
            int lnSpcounter;
            int lnLinenumber;
            string lcRejectquery;
            string lcBounceaddquery;

            try
            {
                // Checked first; nothing is closed on this path because the connection is already
                // not open.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Oracle connection is closed";
                    return null;}


                // Only a 32-bit process on a 64-bit OS is refused; a 32-bit OS skips this check
                // entirely.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = "This procedure cannot be executed in x86 mode, please contact support";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;}
                }
                // tcBillfilter is appended verbatim into the WHERE text near the end, so an empty
                // one is refused before any other work.
                if (string.IsNullOrEmpty(tcBillfilter))
                {
                    loVelmera.gcErrormessage = "Error in querying data, invalid filter selected";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;}

                //to replace names with % starting.
                lcClientfilter = string.Empty;
                // A null tcClientfilter throws on Trim and ends in the catch block, which returns
                // null. The name matches anywhere inside clientname, and single quotes are doubled
                // so the value stays inside its literal; for example O'Neil becomes '%O''Neil%'.
                if (!(tcClientfilter.Trim() == string.Empty))
                {
                    lcClientfilter = lcClientfilter + " and clientdatafull.clientname like '%" + tcClientfilter.Replace("'", "''") + "%'";
                }
                // The code range applies only when both ends are non-empty; a start without an end
                // adds no filter. BETWEEN includes both ends.
                if (!string.IsNullOrEmpty(tcStartclientcode))
                {
                    if (!string.IsNullOrEmpty(tcEndclientcode))
                    {
                        lcClientfilter = lcClientfilter + " and clientdatafull.clientcode between '" + tcStartclientcode.Replace("'", "''") + "'  and '" + tcEndclientcode.Replace("'", "''") + "'";
                    }
                }
                // Same rule as the code range: both names are needed, and they are compared as
                // strings, inclusive at both ends.
                if (!string.IsNullOrEmpty(tcStartclientname))
                {
                    if (!string.IsNullOrEmpty(tcEndclientname))
                    {
                        lcClientfilter = lcClientfilter + " and clientdatafull.clientname between '" + tcStartclientname.Replace("'", "''") + "' and '" + tcEndclientname.Replace("'", "''") + "'";
                    }
                }
                loSpresult = new DataTable();
                lcSubhofilter = "";
                lcSubbranchcodefilter = "";
                lnSpcounter = 0;

                // Only branch ids starting with D get access filters from this block; every other
                // login gets none here. The single id tested next also gets none.
                if (loVelmera.gcBranchid.Substring(0, 1) == "D")
                {
                    //means only dealer login
                    if (loVelmera.gcBranchid != "D000000001")
                    {
                        //for head office no need to write any filters
                        if (loVelmera.gnSubho == 1)
                        {
                            lnSpcounter = 0;
                            lcSubhofilter = " and (";
                            // Emits one equality term per entry, joined by " or", until it meets a
                            // blank entry, which closes the parenthesis and stops. Example:
                            // entries A, B and a blank give " and (
                            // nvl(clientdatafull.subhonumber,'1') = 'A' or
                            // nvl(clientdatafull.subhonumber,'1') = 'B' )". The nvl maps a null
                            // subhonumber to '1', so such rows match only when '1' is listed.
                            for (lnSpcounter = 0; lnSpcounter <= loVelmera.gaSubbranchho.Length - 1; lnSpcounter++)
                            {
                                lcSubhofilter = lcSubhofilter + " nvl(clientdatafull.subhonumber,'1') = '" + loVelmera.gaSubbranchho[lnSpcounter] + "'";
                                if ((lnSpcounter + 1) <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[lnSpcounter + 1].Trim() != string.Empty)
                                    {
                                        lcSubhofilter = lcSubhofilter + " or";
                                    }
                                    else
                                    {
                                        lcSubhofilter = lcSubhofilter + " )";
                                        break;
                                    }
                                }
                            }

                            // The non-short-circuit | evaluates every flag; any one set turns on
                            // the code filter. The branches below are tried in a fixed priority,
                            // so the first set flag picks the column for every entry;
                            // gnRelationshipfilter has no branch of its own and, with no higher
                            // flag set, falls through to branchlevel3.
                            if ((loVelmera.gnFamilyfilter == 1) | (loVelmera.gnSubFamilyfilter == 1) | (loVelmera.gnDealerfilter == 1) | (loVelmera.gnTeamleaderfilter == 1) | (loVelmera.gnIntroducerfilter == 1) | (loVelmera.gnRelationshipfilter == 1) | (loVelmera.gnCurDealerfilter == 1) | (loVelmera.gnCrossdealerfilter == 1))
                            {
                                lnSpcounter = 0;
                                lcSubbranchcodefilter = lcSubbranchcodefilter + " and (";
                                // Same join-with-or, close-on-blank scheme as the sub-ho loop,
                                // over gaSubbranchcode. Mapping nulls to '*' keeps rows with an
                                // empty column from matching unless '*' itself is listed.
                                for (lnSpcounter = 0; lnSpcounter <= loVelmera.gaSubbranchcode.Length - 1; lnSpcounter++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcSubbranchcodefilter = lcSubbranchcodefilter + " nvl(clientdatafull.familynumber,'*')  = '" + loVelmera.gaSubbranchcode[lnSpcounter] + "'";
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcSubbranchcodefilter = lcSubbranchcodefilter + " nvl(clientdatafull.subfamilynumber,'*')  = '" + loVelmera.gaSubbranchcode[lnSpcounter] + "'";
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcSubbranchcodefilter = lcSubbranchcodefilter + " nvl(clientdatafull.dealernumber,'*') = '" + loVelmera.gaSubbranchcode[lnSpcounter] + "'";
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcSubbranchcodefilter = lcSubbranchcodefilter + " nvl(clientdatafull.curdlrsmlno,'*') = '" + loVelmera.gaSubbranchcode[lnSpcounter] + "'";
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // Matches rows whose dealer number is the code but whose
                                        // current dealer number is some other value, or null read
                                        // as '*'.
                                        lcSubbranchcodefilter = lcSubbranchcodefilter + " nvl(clientdatafull.dealernumber,'*') = '" + loVelmera.gaSubbranchcode[lnSpcounter] + "' and nvl(clientdatafull.curdlrsmlno,'*') != '" + loVelmera.gaSubbranchcode[lnSpcounter] + "'";
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcSubbranchcodefilter = lcSubbranchcodefilter + " nvl(clientdatafull.branchlevel2,'*') = '" + loVelmera.gaSubbranchcode[lnSpcounter] + "'";
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcSubbranchcodefilter = lcSubbranchcodefilter + " nvl(clientdatafull.branchlevel1,'*') = '" + loVelmera.gaSubbranchcode[lnSpcounter] + "'";
                                    }
                                    else
                                    {
                                        lcSubbranchcodefilter = lcSubbranchcodefilter + " nvl(clientdatafull.branchlevel3,'*') = '" + loVelmera.gaSubbranchcode[lnSpcounter] + "'";
                                    }
                                    if ((lnSpcounter + 1) <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[lnSpcounter + 1].Trim() != string.Empty)
                                        {
                                            lcSubbranchcodefilter = lcSubbranchcodefilter + " or";
                                        }
                                        else
                                        {
                                            lcSubbranchcodefilter = lcSubbranchcodefilter + " )";
                                            break;
                                        }
                                    }
                                }
                            }
                            //if conditions for filters
                        }
                        else
                        {
                            //means normal login
                            lcSubhofilter = lcSubhofilter + " and (nvl(clientdatafull.subhonumber,'1') = '" + loVelmera.gcBranchcode + "')";
                        }
                        //if conditions for loVelmera.gcBranchid != D000000001
                    }
                }


                int lnAngleselection;
                // Abs lets -1 and -4 through this test, but the later tests for extra columns and
                // joins compare the raw value, so those extras apply only to a positive 4.
                lnAngleselection = Math.Abs(tnAngleselection);
                if (lnAngleselection == 1 || lnAngleselection == 4)
                {
                    lcRejectquery = string.Empty;

                    // The two flags are exclusive here: when both are 1 the bounced branch wins.
                    // Each branch builds lcRejectquery from literal conditions, the firm number,
                    // tcDigitalfilter and resource fragments; the bounced branch inserts
                    // lcBounceaddquery twice, the failures branch once.
                    if (tnPrintbouncedcontract == 1)
                    {
                        // Requires clientstatus 0 and subscriberstat EV or IV, and drops rows
                        // whose dighseponln is Y or P while chfromad, trimmed with null read as
                        // 'N', is also Y.
                        lcBounceaddquery = " and (clientdatafull.clientstatus = 0 and clientdatafull.subscriberstat in ('EV','IV') " + " and (clientdatafull.dighseponln not in('Y','P') or nvl(trim(clientdatafull.chfromad),'N') !='Y'))";
                        lcRejectquery = lcRejectquery + " and clientdatafull.subscriberstat in('EV','IV')";
                        lcRejectquery = lcRejectquery + " and clientdatafull.firmnumber = '" + loVelmera.gcFirmnumber + "'";
                        lcRejectquery = lcRejectquery + ResourceStringTable.ReadString(287107);
                        lcRejectquery = lcRejectquery + ResourceStringTable.ReadString(287182);
                        lcRejectquery = lcRejectquery + tcDigitalfilter + ResourceStringTable.ReadString(13298) + lcBounceaddquery;
                        lcRejectquery = lcRejectquery + ResourceStringTable.ReadString(287318);
                        lcRejectquery = lcRejectquery + ResourceStringTable.ReadString(287333);
                        lcRejectquery = lcRejectquery + ResourceStringTable.ReadString(287523) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(287588);
                        lcRejectquery = lcRejectquery + tcDigitalfilter + ResourceStringTable.ReadString(13298) + lcBounceaddquery;
                        lcRejectquery = lcRejectquery + ResourceStringTable.ReadString(17334);
                    }
                    else if(tnOnlyfailures == 1)
                    {
                        lcBounceaddquery = " and (clientdatafull.clientstatus = 0 and clientdatafull.subscriberstat in ('EV','IV') " + " and (clientdatafull.dighseponln not in('Y','P') or nvl(trim(clientdatafull.chfromad),'N') !='Y'))";
                        lcRejectquery = lcRejectquery + " and clientdatafull.subscriberstat in('EV','IV')";
                        lcRejectquery = lcRejectquery + " and clientdatafull.firmnumber = '" + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
                        lcRejectquery = lcRejectquery + tcDigitalfilter + ResourceStringTable.ReadString(287664);
                        lcRejectquery = lcRejectquery + ResourceStringTable.ReadString(287675) + lcBounceaddquery + ResourceStringTable.ReadString(17334);
                    }
                    // Selects client columns plus branch columns, with hoid falling back to the
                    // client's own when the branch has none; each code and name column reads '*NA'
                    // in place of null.
                    lcClientsqlquery = "Select clientdatafull.clientcode,clientdatafull.clientname,";
                    lcClientsqlquery = lcClientsqlquery + "clientdatafull.stbnumber, ";
                    lcClientsqlquery = lcClientsqlquery + "clientdatafull.subhonumber,clientdatafull.sbuid,BRANCH.sbudetid,BRANCH.sbudetvcode,BRANCH.branchid,NVL(BRANCH.hoid,clientdatafull.hoid) hoid,";
                    lcClientsqlquery = lcClientsqlquery + "BRANCH.branchlvalue,BRANCH.branchlvaluecode,BRANCH.branchlevel,BRANCH.mapbranch,";
                    lcClientsqlquery = lcClientsqlquery + " NVL(clientdatafull.smlcode,'*NA') smlcode,";
                    lcClientsqlquery = lcClientsqlquery + " NVL(clientdatafull.smlname,'*NA') smlname,";
                    lcClientsqlquery = lcClientsqlquery + " NVL(clientdatafull.dealercode,'*NA') dealercode,";
                    lcClientsqlquery = lcClientsqlquery + " NVL(clientdatafull.dealername,'*NA') dealername,";
                    lcClientsqlquery = lcClientsqlquery + " NVL(clientdatafull.rmcode,'*NA') rmcode,";
                    lcClientsqlquery = lcClientsqlquery + " NVL(clientdatafull.rmname,'*NA') rmname,";
                    lcClientsqlquery = lcClientsqlquery + " NVL(clientdatafull.curdlrcode,'*NA') curdlrcode,";
                    lcClientsqlquery = lcClientsqlquery + " NVL(clientdatafull.curdlrsmlno,'*NA') curdlrsmlno,";
                    lcClientsqlquery = lcClientsqlquery + " NVL(clientdatafull.papdno,'*NA') papdno,";
                    lcClientsqlquery = lcClientsqlquery + ResourceStringTable.ReadString(288832);
                    lcClientsqlquery = lcClientsqlquery + ResourceStringTable.ReadString(288947);
                    lcClientsqlquery = lcClientsqlquery + ResourceStringTable.ReadString(289064);
                    lcClientsqlquery = lcClientsqlquery + ResourceStringTable.ReadString(289161);

                    // A positive 4 also selects the raw number columns used by the access filters;
                    // the literal ends with a comma, so the next fragment is appended directly
                    // after it.
                    if (tnAngleselection == 4)
                    {
                        lcClientsqlquery = lcClientsqlquery + " clientdatafull.dealernumber,clientdatafull.familynumber,clientdatafull.subfamilynumber,clientdatafull.curdlrsmlno,clientdatafull.branchlevel1,clientdatafull.branchlevel2,clientdatafull.branchlevel3,";
                    }

                    // The firm number and financial year are spliced between resource fragments;
                    // these and the fragments that follow carry the rest of the statement, so
                    // their order must stay as is.
                    lcClientsqlquery = lcClientsqlquery + ResourceStringTable.ReadString(289412) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                    lcClientsqlquery = lcClientsqlquery + ResourceStringTable.ReadString(289475) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(287664);
                    lcClientsqlquery = lcClientsqlquery + ResourceStringTable.ReadString(289544);
                    lcClientsqlquery = lcClientsqlquery + ResourceStringTable.ReadString(289663);
                    lcClientsqlquery = lcClientsqlquery + ResourceStringTable.ReadString(289774);
                    lcClientsqlquery = lcClientsqlquery + ResourceStringTable.ReadString(289910);
                    lcClientsqlquery = lcClientsqlquery + ResourceStringTable.ReadString(290044);
                    lcClientsqlquery = lcClientsqlquery + ResourceStringTable.ReadString(290169);
                    lcClientsqlquery = lcClientsqlquery + ResourceStringTable.ReadString(290319);
                    // The client filters follow this fragment; each begins with " and ", so they
                    // extend the existing condition list, and an empty one adds nothing.
                    lcClientsqlquery = lcClientsqlquery + ResourceStringTable.ReadString(290426) + lcClientfilter;

                    // These three extra fragments are added only for a positive 4, matching the
                    // extra columns selected earlier.
                    if (tnAngleselection == 4)
                    {
                        lcClientsqlquery = lcClientsqlquery + ResourceStringTable.ReadString(290509);
                        lcClientsqlquery = lcClientsqlquery + ResourceStringTable.ReadString(290596);
                        lcClientsqlquery = lcClientsqlquery + ResourceStringTable.ReadString(290675);
                    }

                    // lcRejectquery is appended only when one of the two flags is 1; otherwise it
                    // stays empty and is never used.
                    if (tnPrintbouncedcontract == 1 | tnOnlyfailures == 1)
                    {
                        lcClientsqlquery = lcClientsqlquery + ResourceStringTable.ReadString(290744) + lcRejectquery;
                    }

                    // The caller's bill filter comes before the access filters; both access
                    // strings are either empty or start with " and ".
                    lcClientsqlquery = lcClientsqlquery + tcBillfilter + lcSubhofilter + lcSubbranchcodefilter;
                    lcClientsqlquery = lcClientsqlquery + " order by ";

                    // A null or unknown tcOrdercriteria takes the default and sorts by
                    // branchlvaluecode. The smlcode case sorts by the same nvl expression as the
                    // selected column, so null codes sort as '*NA'.
                    switch (tcOrdercriteria)
                    {
                        case ("clientname"):
                            lcClientsqlquery = lcClientsqlquery + " clientdatafull.clientname";
                            break;
                        case ("smlcode"):
                            lcClientsqlquery = lcClientsqlquery + " NVL(clientdatafull.smlcode,'*NA')";
                            break;
                        default:
                            lcClientsqlquery = lcClientsqlquery + " BRANCH.branchlvaluecode";
                            break;
                    }
                    //end of switch
                }
                //end of angleoneorfour

                loVelmera.moDataadapter = new OracleDataAdapter(lcClientsqlquery, loVelmera.gcConn);
                // The adapter is stored on loVelmera, replacing any earlier one, and runs on the
                // shared connection, which is already open here and stays open after Fill.
                loVelmera.moDataadapter.Fill(loSpresult);
                // On success gcErrormessage carries a count rather than an error; for example 25
                // rows give "Total Bills are 25".
                loVelmera.gcErrormessage = "Total Bills are " + loSpresult.Rows.Count;
                return loSpresult;
            }
            catch (Exception ex)
            {
                lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, "(line \\d+)"))
                {
                    if (Regex.Match(ex.StackTrace, "(line \\d+)").Index > 0)
                    {
                        int.TryParse(Regex.Match(ex.StackTrace, "(line \\d+)").Value.Substring(5), out lnLinenumber);
                    }
                }
                // The method name comes from reflection, so it follows any rename of this method.
                loVelmera.gcErrormessage = "Message: " + ex.Message + Environment.NewLine + "Error in Function: " + MethodInfo.GetCurrentMethod().Name + "in line " + lnLinenumber;
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // Logs the method name, stack trace, message and firm number, the user id joined
                // directly to the login IP, and the query text as far as it was built, which may
                // still be empty.
                loVelmera.WriteToErrorLog("METHOD NAME:  " + MethodInfo.GetCurrentMethod().Name,
                        ex.StackTrace,
                        loVelmera.gcErrormessage,
                        loVelmera.gcFirmnumber,
                        loVelmera.gcUserid + loVelmera.gcLoginipaddress,
                        lcClientsqlquery);

                // Null is the only failure signal from this method; callers read gcErrormessage
                // for the reason.
                return null;
            }

            //end of try-catch
        }
    }
}
