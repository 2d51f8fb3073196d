namespace Turnoverdetails
{
    using Brokerage;
    using Velmera;
    using System;
    using System.Data;
    using System.Reflection;
    using System.Text.RegularExpressions;

    public partial class Turnover
    {
        private DataTable fourthTable;

        public void getTurninclbrok(int tnEntireexchange, string tcExchangecode, int tnEntirebooktype, string tcBooktypecode, int tnStartsettlement, int tnEndSettlement, DateTime tdStartdate, DateTime tdEnddate, int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid, string tcBackend, string tcMainstring, string tcSubstring, int tnIgnoreexchange, int tnSebiturnover, int tnAdjustrefund, string tcFirmnumber, branomex loVelmera)
        {
            string text2 = string.Empty;
            try
            {
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
                    return;
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return;
                    }
                }
                string text4 = "";
                string text5 = "";
                string text6 = "";
                string text7 = "";
                string text8 = "";
                string text9 = "";
                DataTable table = new DataTable();
                text4 = (tnEntireexchange == 0) ? (ResourceStringTable.ReadString(2541198) + (tcExchangecode ?? string.Empty).Replace("'", "''") + ResourceStringTable.ReadString(386)) : "";
                text5 = ((tnEntireexchange == 0) && (tnEntirebooktype == 0)) ? (ResourceStringTable.ReadString(2541271) + (tcBooktypecode ?? string.Empty).Replace("'", "''") + ResourceStringTable.ReadString(386)) : "";
                text6 = "";
                if ((tnEntireexchange == 0) && (tnEntirebooktype == 0))
                {
                    if (tnStartsettlement == tnEndSettlement)
                    {
                        text6 = ResourceStringTable.ReadString(295673) + tnStartsettlement;
                    }
                    else
                    {
                        text6 = ResourceStringTable.ReadString(295980) + tnStartsettlement + ResourceStringTable.ReadString(296049) + tnEndSettlement + ResourceStringTable.ReadString(13298);
                    }
                }
                text9 = (tnIgnorefirmnumber == 0) ? (ResourceStringTable.ReadString(296686) + (tcFirmnumber ?? string.Empty).Replace("'", "''") + ResourceStringTable.ReadString(386)) : "";
                if (tcMainstring.IndexOf(ResourceStringTable.ReadString(353032)) > 0)
                {
                    tcMainstring = tcMainstring.Replace(ResourceStringTable.ReadString(2541352), ResourceStringTable.ReadString(2541367));
                }

                switch (Math.Abs(tnAngleselection))
                {
                    case 7:
                    case 0xcf:
                        text7 = ResourceStringTable.ReadString(2541410);
                        text8 = ResourceStringTable.ReadString(2541572);
                        break;

                    case 0x11:
                    case 0xd9:
                        text7 = ResourceStringTable.ReadString(2541689);
                        text8 = ResourceStringTable.ReadString(2541847);
                        break;
                }
                switch (Math.Abs(tnAngleselection))
                {
                    case 17:
                    case 0xD9:
                        {
                            text2 = ResourceStringTable.ReadString(150949) + text7;
                            text2 = text2 + ResourceStringTable.ReadString(369333);
                            text2 = text2 + ResourceStringTable.ReadString(371957);
                            text2 = text2 + ResourceStringTable.ReadString(368702) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314681);
                            text2 = text2 + ResourceStringTable.ReadString(330922) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(2541960);
                            text2 = text2 + ResourceStringTable.ReadString(372908) + text4 + text5;
                            text2 = text2 + text6 + text9 + tcMainstring + tcSubstring + ResourceStringTable.ReadString(13298) + text8;
                            break;
                        }

                    case 0x7:
                    case 0xCF:
                    default:
                        text2 = text2 + ResourceStringTable.ReadString(150949) + text7;
                        text2 = text2 + ResourceStringTable.ReadString(369333);
                        text2 = text2 + ResourceStringTable.ReadString(2542104) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314681);
                        text2 = text2 + ResourceStringTable.ReadString(368142) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(2542318);
                        text2 = text2 + ResourceStringTable.ReadString(369664) + text4 + text5;
                        text2 = text2 + text6 + text9 + tcMainstring + tcSubstring + ResourceStringTable.ReadString(13298) + text8;
                        break;
                }
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(text2, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(table);
                this.fourthTable = table;
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16686) + table.Rows.Count;
            }
            catch (Exception exception)
            {
                int num = 0;
                if (Regex.IsMatch(exception.StackTrace, ResourceStringTable.ReadString(16693)))
                {
                    Match match = Regex.Match(exception.StackTrace, ResourceStringTable.ReadString(16693));
                    if (match.Index > 0)
                    {
                        num = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(exception.StackTrace.Substring(exception.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6)));
                    }
                }
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + exception.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(16783) + num;
                loVelmera.WriteToErrorLog(ResourceStringTable.ReadString(373256), exception.StackTrace, loVelmera.gcErrormessage, tcFirmnumber, ResourceStringTable.ReadString(13298), text2);
            }
        }
    }
}
