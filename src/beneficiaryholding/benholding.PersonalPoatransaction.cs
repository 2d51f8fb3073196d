using System;
using System.Linq;
using System.Data;
using System.Text.RegularExpressions;
using System.Reflection;
using Oracle.DataAccess.Client;

namespace beneficiaryholding
{
    public partial class benholding
    {
        public DataTable getPersonalPoatransaction(Int32 tnAngleselection, Int32 tnEntireexchange, String tcExchangecode, DateTime tdStartdate, DateTime tdEnddate, Velmera.branomex lobranomex,String tcBeneficiaryfilter,String tcScripfilter,String tcClientfilter,Int32 tnEntirebranch,String tcBranchfilter,Int32 tnEntireregion,String tcRegionfilter,Int32 tnEntirezone,String tcZonefilter)
        {
            string lcsqlcmd = string.Empty;
            try
            {
                if (lobranomex.gcConn.State != System.Data.ConnectionState.Open)
                {
                    lobranomex.gcErrormessage = Resources.Messages.gERRDBCONOPEN;
                    return null;
                }
                if (Environment.Is64BitOperatingSystem == true)
                {
                    #if CONFIG_64
                    #else
                    if (Environment.Is64BitProcess == false)
                    {
                        lobranomex.gcErrormessage = Resources.Messages.gERR_USING_32BIT_WEB_API_FOR_PROCESSING_64BIT_DLL;
                        if (lobranomex.gcConn.State == System.Data.ConnectionState.Open) { lobranomex.gcConn.Close(); }  //close connection 
                        return null;
                    }
                    #endif
                }
                DataTable loTempTable = new DataTable();
                string lcClientepo = "";
                string lcClientho = "";
                if (lobranomex.gcBranchid.Substring(0, 1) == "#")
                {
                    if (lobranomex.gcBranchid != "#00")
                    {
                    if (lobranomex.gnSubho == 1)
                    {
                        int lnCount = 0;
                        lcClientepo = " AND (CA.FIRMNUMBER,CA.DEALERCODE) IN (";
                        for (lnCount = 0; lnCount <= lobranomex.gaSubbranchho.Length - 1; lnCount++)
                        {
                            lcClientepo = lcClientepo + "('" + lobranomex.gcFirmnumber + "','" + lobranomex.gaSubbranchho[lnCount] + "')";
                            if ((lnCount + 1) <= lobranomex.gaSubbranchho.Length - 1)
                            {
                                if (lobranomex.gaSubbranchho[(lnCount + 1)].Trim() != string.Empty)
                                {
                                    lcClientepo += ",";
                                }
                                else
                                {
                                    lcClientepo += ")";
                                    break;
                                }
                            }
                        }
                        if ((lobranomex.gnFamilyfilter == 1) || (lobranomex.gnSubFamilyfilter == 1) || (lobranomex.gnDealerfilter == 1) || (lobranomex.gnTeamleaderfilter == 1) || (lobranomex.gnIntroducerfilter == 1) || (lobranomex.gnRelationshipfilter == 1) || (lobranomex.gnCurDealerfilter == 1))
                        {
                            lnCount = 0;
                            lcClientho += " AND (C.FIRMNUMBER,";
                            for (lnCount = 0; lnCount <= lobranomex.gaSubbranchcode.Length - 1; lnCount++)
                            {
                                if (lobranomex.gnFamilyfilter == 1)
                                {
                                    lcClientho = lcClientho + (lnCount == 0 ? "C.HOFAMILYMEMBERCODE)  IN (" : "") + "('" + lobranomex.gcFirmnumber + "','" + lobranomex.gaSubbranchcode[lnCount] + "')";
                                }
                                else if (lobranomex.gnSubFamilyfilter == 1)
                                {
                                    lcClientho = lcClientho + (lnCount == 0 ? "C.HOSUBFAMILYCODE)  IN (" : "") + "('" + lobranomex.gcFirmnumber + "','" + lobranomex.gaSubbranchcode[lnCount] + "')";
                                }
                                else if (lobranomex.gnDealerfilter == 1)
                                {
                                    lcClientho = lcClientho + (lnCount == 0 ? "C.HODEALERCODE)  IN (" : "") + "('" + lobranomex.gcFirmnumber + "','" + lobranomex.gaSubbranchcode[lnCount] + "')";
                                }
                                else if (lobranomex.gnCurDealerfilter == 1)
                                {
                                    lcClientho = lcClientho + (lnCount == 0 ? "C.HOCURRENTDEALER)  IN (" : "") + "('" + lobranomex.gcFirmnumber + "','" + lobranomex.gaSubbranchcode[lnCount] + "')";
                                }
                                else if (lobranomex.gnTeamleaderfilter == 1)
                                {
                                    lcClientho = lcClientho + (lnCount == 0 ? "C.HOTEAMLEADER)  IN (" : "") + "('" + lobranomex.gcFirmnumber + "','" + lobranomex.gaSubbranchcode[lnCount] + "')";
                                }
                                else if (lobranomex.gnIntroducerfilter == 1)
                                {
                                    lcClientho = lcClientho + (lnCount == 0 ? "C.HOINTRODUCER)  IN (" : "") + "('" + lobranomex.gcFirmnumber + "','" + lobranomex.gaSubbranchcode[lnCount] + "')";
                                }
                                else
                                {
                                    lcClientho = lcClientho + (lnCount == 0 ? "C.HORELATIONSHIPMANAGER)  IN (" : "") + "('" + lobranomex.gcFirmnumber + "','" + lobranomex.gaSubbranchcode[lnCount] + "')";
                                }
                                if ((lnCount + 1) <= lobranomex.gaSubbranchcode.Length - 1)
                                {
                                    if (lobranomex.gaSubbranchcode[(lnCount + 1)].Trim() != string.Empty)
                                    {
                                        lcClientho += ",";
                                    }
                                    else
                                    {
                                        lcClientho += ")";
                                        break;
                                    }
                                }
                            }
                        }
                    }
                        else
                        {
                            lcClientepo = " AND (CA.FIRMNUMBER,CA.DEALERCODE) IN (" + "('" + lobranomex.gcFirmnumber + "','" + lobranomex.gcBranchcode + "'))";
                        }
                    }
                }
                string lcbranchfilter = string.Empty;
                if (tnEntirebranch == 0)
                {
                    lcbranchfilter = " AND D.DEALERCODE IN (" + tcBranchfilter.Replace(@"'", @""".""") + ")";
                }
                string lcregionfilter = string.Empty;
                if (tnEntireregion == 0)
                {
                    lcregionfilter = " AND SD.SAUDSECITYTERRICODE IN (" + tcRegionfilter.Replace(@"'", @""".""") + ")";
                }
                string lczonefilter = string.Empty;
                if (tnEntirezone == 0)
                {
                    lczonefilter = " AND RM.COUNTRYCODE IN (" + tcZonefilter.Replace(@"'", @""".""") + ")";
                }
                string lcExchange = "";
                if (tnEntireexchange == 0)
                {
                    lcExchange += " AND I.IDENTIFIERCODE IN (" + tcExchangecode.Replace(@"'", @""".""") + ")";
                }
                string lcscripfilter = "";
                if (!String.IsNullOrEmpty(tcScripfilter))
                {
                    lcscripfilter += " AND CA.PARTICULARSCODE IN (" + tcScripfilter.Replace(@"'", @""".""") + ")";
                }
                string lcclientfilter = "";
                if (!String.IsNullOrEmpty(tcClientfilter))
                {
                    lcclientfilter += " AND C.CLIACCCODE IN (" + tcClientfilter.Replace(@"'", @""".""") + ")";
                }
                lcsqlcmd += "SELECT CA.DATE1, TO_DATE('', 'MM/DD/YYYY') AS STARTDATE, ";
                lcsqlcmd += " CA.PARTICULARSCODE, I.IDENTIFIERCODE AS EXCHANGECODE, I.NAME AS IDENTIFIERNAME, ";
                lcsqlcmd += " CA.VOUCHNUMBER, CA.REMARKS, CA.QUANTITY,CA.RESERVED7 AS AQUANTITY, ";
                lcsqlcmd += " CA.STATUSCODE,CA.CLIACCCODE, C.NAME AS CLIENTNAME, ";
                lcsqlcmd += " D.DEALERCODE, D.NAME AS BRANCHNAME, ";
                lcsqlcmd += " SD.SAUDSECITYTERRICODE AS ZONECODE, SD.SAUDSECITYTERRINAME AS ZONENAME, ";
                lcsqlcmd += " RM.COUNTRYCODE AS REGIONCODE, RM.COUNTRYNAME AS REGIONNAME, ";
                lcsqlcmd += " S.DISPNAME AS SCRIPNAME, CA.CLIENT2, CA.CLIENT3 ";
                lcsqlcmd += " FROM ETS_CLIENT CA inner join ETS_CLIENT C on CA.FIRMNUMBER = C.FIRMNUMBER and CA.CLIACCCODE = C.CLIACCCODE"; 
                lcsqlcmd += " left join IDENTIFIER I on I.FIRMNUMBER = C.FIRMNUMBER and I.IDENTIFIERCODE = C.AGENT  AND I.CODETYPE = '05' "; 
                lcsqlcmd += " left join DEALER D on CA.FIRMNUMBER = D.FIRMNUMBER and CA.DEALERCODE = D.DEALERCODE";
                lcsqlcmd += " left join SAUDSECITYTERRI SD on CA.FIRMNUMBER = SD.FIRMNUMBER  and CA.GROUPCODE_SETT = SD.SAUDSECITYTERRICODE";
                lcsqlcmd += " left join POATRANSACTION S on CA.FIRMNUMBER = S.FIRMNUMBER AND CA.PARTICULARSCODE = S.POATRANSACTIONCODE ";
                lcsqlcmd += " left join COUNTRYMASTER RM on CA.FIRMNUMBER = RM.FIRMNUMBER and CA.USERID = RM.COUNTRYCODE ";
                lcsqlcmd += " where CA.firmnumber IN ('" + lobranomex.gcFirmnumber + "')";
                lcsqlcmd += " and CA.Date1 between '" + tdStartdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' ";
                lcsqlcmd += " and '" + tdEnddate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' ";
                lcsqlcmd += " and S.DELETESTATUS = '0' and RM.DELETESTATUS = '0' and (YEARPERIODCODE = " + lobranomex.gnFinancialyear + ") ";
                lcsqlcmd += " and I.CODETYPE = '05' ";
                lcsqlcmd += " and((CA.PARTICULARSCODE = 'TRFERINJ' OR (CA.PARTICULARSCODE = 'MGTAUTH' AND CA.DONORS = 'FROM ACCOUNT')) ";
                lcsqlcmd += " or ((CA.PARTICULARSCODE = 'TRFEROUT' OR (CA.PARTICULARSCODE = 'MGTAUTH' AND CA.DONORS = 'TO ACCOUNT')) and";
                lcsqlcmd += " CA.VOUCHNUMBER > ('1'||TO_CHAR(" + lobranomex.gnFinancialyear + ") ";
                lcsqlcmd += "||'00000'))) ";
                lcsqlcmd += "and CA.VOUCHNUMBER";
                lcsqlcmd += " in(SELECT A.VOUCHNUMBER FROM ETS_CLIENT A INNER JOIN ETS_CLIENT B ON A.FIRMNUMBER = B.FIRMNUMBER ";
                lcsqlcmd += " AND A.DATE1 = B.DATE1  AND  A.VOUCHNUMBER = B.VOUCHNUMBER ";
                lcsqlcmd += " WHERE A.PARTICULARSCODE = 'TRFERINJ' AND A.QUANTITY > B.QUANTITY " + tcBeneficiaryfilter;
                lcsqlcmd = lcsqlcmd + ") " + lcExchange + lcclientfilter + lcExchange + lcClientepo + lcbranchfilter;
                lcsqlcmd = lcsqlcmd + " " + lcClientho + lcregionfilter + lcscripfilter + lczonefilter;
                lcsqlcmd += " ORDER BY DATE1,STARTDATE,";
                lcsqlcmd += " PARTICULARSCODE, EXCHANGECODE, IDENTIFIERNAME, ";
                lcsqlcmd += " VOUCHNUMBER, REMARKS, QUANTITY, ";
                lcsqlcmd += " STATUSCODE,CLIACCCODE, CLIENTNAME, ";
                lcsqlcmd += " DEALERCODE, BRANCHNAME, ";
                lcsqlcmd += " ZONECODE, ZONENAME, ";
                lcsqlcmd += " REGIONCODE, REGIONNAME, ";
                lcsqlcmd += " SCRIPNAME, CLIENT2, CLIENT3 ";
                lobranomex.moDataadapter = new OracleDataAdapter(lcsqlcmd, lobranomex.gcConn);
                lobranomex.moDataadapter.Fill(loTempTable);
                lobranomex.gcErrormessage = "Trasaction Records returned " + Convert.ToString(loTempTable.Rows.Count);
                if (lobranomex.gcConn.State == System.Data.ConnectionState.Open) { lobranomex.gcConn.Close(); }  //close connection 
                return loTempTable;
            }
            catch (Exception ex)
            {
                int lnErrorLine = 0;
                if (Regex.IsMatch(ex.StackTrace, (@"l([^)]*)"))) //check if line number exists
                {
                    if (Regex.Match(ex.StackTrace, (@"l([^)]*)")).Index > 0)
                    {
                        Int32.TryParse(new string(ex.StackTrace.Substring(ex.StackTrace.IndexOf(":line ", 0) + 6).TakeWhile(Char.IsDigit).ToArray()), out lnErrorLine);
                    }
                }
                lobranomex.gcErrormessage = Resources.Messages.EXCEPTION_OCCURRED + "dbcommon::" + ex.Message + Environment.NewLine + @"::methodname::" + MethodInfo.GetCurrentMethod().Name + @"::Line::" + lnErrorLine;
                if (lobranomex.gcConn.State == System.Data.ConnectionState.Open) { lobranomex.gcConn.Close(); }  //close connection 
                lobranomex.WriteToErrorLog(Resources.Messages.EXCEPTION_OCCURRED + MethodInfo.GetCurrentMethod().Name, ex.StackTrace, lobranomex.gcErrormessage, lobranomex.gcFirmnumber, lobranomex.gcUserid + lobranomex.gcLoginipaddress, lcsqlcmd);
                return null;
            }
        }
    }
}
