namespace tranpluspos
{
    using Brokerage;
    using Velmera;
    using System;
    using System.Data;
    using System.IO;
    using System.Text.RegularExpressions;

    public partial class tranposplus
    {
        public DataSet focloseout(int tnAngleselection, string tcClientfilter, string tcScripfilter, DateTime tdCloseoutdate, string tcFohavingfilter, string tcExchangecode, string tcBooktypecode, int tnSettlement, string tcFilepath, branomex loVelmera, int tnSeperatefile)
        {
            StreamWriter writer = null;
            string format = string.Empty;
            DataSet resultSet = new DataSet();
            try
            {
                string folderPath;
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = loVelmera.gcErrormessage + ResourceStringTable.ReadString(329329);
                    return null;
                }
                if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                string primaryTable = ResourceStringTable.ReadString(171454);
                string secondaryTable = ResourceStringTable.ReadString(171459);
                string clientFilter = string.Empty;
                if (tcClientfilter.Trim() != string.Empty)
                {
                    clientFilter = clientFilter + ResourceStringTable.ReadString(2277458) + tcClientfilter.Replace("'", "''").Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(2277507)) + ResourceStringTable.ReadString(1158);
                }
                string ssql = "";
                if (loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
                {
                    if (loVelmera.gcBranchid != ResourceStringTable.ReadString(329))
                    {
                        if (loVelmera.gnSubho == 1)
                        {
                            ssql = ResourceStringTable.ReadString(403);
                            for (int index = 0; index <= (loVelmera.gaSubbranchho.Length - 1); index++)
                            {
                                ssql = ssql + ResourceStringTable.ReadString(332806) + loVelmera.gaSubbranchho[index] + ResourceStringTable.ReadString(386);
                                if ((index + 1) <= (loVelmera.gaSubbranchho.Length - 1))
                                {
                                    if (loVelmera.gaSubbranchho[index + 1].Trim() != string.Empty)
                                    {
                                        ssql = ssql + ResourceStringTable.ReadString(391);
                                    }
                                    else
                                    {
                                        ssql = ssql + ResourceStringTable.ReadString(400);
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            ssql = ResourceStringTable.ReadString(332933) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                        }
                    }
                }
                if ((tcFilepath.Trim() == ""))
                {
                    folderPath = Path.GetTempPath();
                }
                else
                {
                    folderPath = tcFilepath.Trim();
                }
                if (!Directory.Exists(folderPath))
                {
                    try
                    {
                        Directory.CreateDirectory(folderPath);
                    }
                    catch (Exception exception)
                    {
                        loVelmera.gcErrormessage = ResourceStringTable.ReadString(1686233) + folderPath + ResourceStringTable.ReadString(1686260);
                        loVelmera.WriteToErrorLog(ResourceStringTable.ReadString(2437246), exception.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, ResourceStringTable.ReadString(13298), format);
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }
                string scripFilter = string.Empty;
                if (tcScripfilter.Trim() != string.Empty)
                {
                    scripFilter = scripFilter + ResourceStringTable.ReadString(776362) + tcScripfilter.Replace("'", "''").Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(776411)) + ResourceStringTable.ReadString(1158);
                }
                DataTable closeoutTable = new DataTable();
                format = format + ResourceStringTable.ReadString(1054665);
                format = format + ResourceStringTable.ReadString(291039);
                format = format + ResourceStringTable.ReadString(757358);
                format = format + ResourceStringTable.ReadString(1054746);
                format = format + ResourceStringTable.ReadString(1054811);
                format = format + ResourceStringTable.ReadString(291432);
                format = format + ResourceStringTable.ReadString(757433);
                format = format + ResourceStringTable.ReadString(757510);
                format = format + ResourceStringTable.ReadString(288523);
                format = format + ResourceStringTable.ReadString(288424);
                format = format + ResourceStringTable.ReadString(288606);
                format = format + ResourceStringTable.ReadString(808784);
                format = format + ResourceStringTable.ReadString(1054880);
                format = format + ResourceStringTable.ReadString(808861);
                format = format + ResourceStringTable.ReadString(1055092);
                format = format + ResourceStringTable.ReadString(291282);
                format = format + ResourceStringTable.ReadString(1055246);
                format = format + ResourceStringTable.ReadString(1055313);
                format = format + ResourceStringTable.ReadString(1055388);
                format = format + ResourceStringTable.ReadString(2090222);
                format = format + ResourceStringTable.ReadString(2090428);
                format = format + ResourceStringTable.ReadString(809359);
                format = format + ResourceStringTable.ReadString(809438);
                format = format + ResourceStringTable.ReadString(809515);
                format = format + ResourceStringTable.ReadString(809628);
                format = format + ResourceStringTable.ReadString(809725);
                format = format + ResourceStringTable.ReadString(809818);
                format = format + ResourceStringTable.ReadString(809919);
                format = format + ResourceStringTable.ReadString(810028);
                format = format + ResourceStringTable.ReadString(810137);
                format = format + ResourceStringTable.ReadString(809110);
                format = format + ResourceStringTable.ReadString(809278);
                format = format + ResourceStringTable.ReadString(2437267);
                format = format + ResourceStringTable.ReadString(2437298);
                format = format + ResourceStringTable.ReadString(2437458);
                format = format + ResourceStringTable.ReadString(2026339);
                format = format + ResourceStringTable.ReadString(473706);
                format = format + ResourceStringTable.ReadString(2437499);
                format = format + ResourceStringTable.ReadString(2437578);
                format = format + ResourceStringTable.ReadString(2437740);
                format = format + ResourceStringTable.ReadString(2437898);
                format = format + ResourceStringTable.ReadString(2438030);
                format = format + ResourceStringTable.ReadString(810254);
                format = format + ResourceStringTable.ReadString(810287) + primaryTable + ResourceStringTable.ReadString(810410);
                format = format + ResourceStringTable.ReadString(810483);
                format = format + ResourceStringTable.ReadString(810287) + secondaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(810483);
                format = format + ResourceStringTable.ReadString(810627);
                format = format + ResourceStringTable.ReadString(810483);
                format = format + ResourceStringTable.ReadString(810797) + secondaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(810483);
                format = format + ResourceStringTable.ReadString(810797) + primaryTable + ResourceStringTable.ReadString(810920);
                format = format + ResourceStringTable.ReadString(810483);
                format = format + ResourceStringTable.ReadString(424591);
                format = format + ResourceStringTable.ReadString(473706);
                format = format + ResourceStringTable.ReadString(789480);
                format = format + ResourceStringTable.ReadString(810993);
                format = format + ResourceStringTable.ReadString(811030) + primaryTable + ResourceStringTable.ReadString(810410);
                format = format + ResourceStringTable.ReadString(811155);
                format = format + ResourceStringTable.ReadString(811030) + secondaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(811155);
                format = format + ResourceStringTable.ReadString(811228);
                format = format + ResourceStringTable.ReadString(811155);
                format = format + ResourceStringTable.ReadString(811400) + secondaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(811155);
                format = format + ResourceStringTable.ReadString(811400) + primaryTable + ResourceStringTable.ReadString(810920);
                format = format + ResourceStringTable.ReadString(811155);
                format = format + ResourceStringTable.ReadString(341206);
                format = format + ResourceStringTable.ReadString(341245);
                format = format + ResourceStringTable.ReadString(811525);
                format = format + ResourceStringTable.ReadString(811564);
                format = format + ResourceStringTable.ReadString(811599);
                format = format + ResourceStringTable.ReadString(345021);
                format = format + ResourceStringTable.ReadString(811702) + primaryTable + ResourceStringTable.ReadString(810410);
                format = format + ResourceStringTable.ReadString(403298);
                format = format + ResourceStringTable.ReadString(811844);
                format = format + ResourceStringTable.ReadString(811967);
                format = format + ResourceStringTable.ReadString(404196);
                format = format + ResourceStringTable.ReadString(812113);
                format = format + ResourceStringTable.ReadString(404455);
                format = format + ResourceStringTable.ReadString(811702) + secondaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(403298);
                format = format + ResourceStringTable.ReadString(811844);
                format = format + ResourceStringTable.ReadString(811967);
                format = format + ResourceStringTable.ReadString(404196);
                format = format + ResourceStringTable.ReadString(812113);
                format = format + ResourceStringTable.ReadString(404455);
                format = format + ResourceStringTable.ReadString(812267);
                format = format + ResourceStringTable.ReadString(403298);
                format = format + ResourceStringTable.ReadString(811844);
                format = format + ResourceStringTable.ReadString(812509);
                format = format + ResourceStringTable.ReadString(404196);
                format = format + ResourceStringTable.ReadString(812610);
                format = format + ResourceStringTable.ReadString(404455);
                format = format + ResourceStringTable.ReadString(812719);
                format = format + ResourceStringTable.ReadString(403298);
                format = format + ResourceStringTable.ReadString(811844);
                format = format + ResourceStringTable.ReadString(812509);
                format = format + ResourceStringTable.ReadString(404196);
                format = format + ResourceStringTable.ReadString(812610);
                format = format + ResourceStringTable.ReadString(404455);
                format = format + ResourceStringTable.ReadString(812877) + secondaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(403298);
                format = format + ResourceStringTable.ReadString(811844);
                format = format + ResourceStringTable.ReadString(813019);
                format = format + ResourceStringTable.ReadString(404196);
                format = format + ResourceStringTable.ReadString(813165);
                format = format + ResourceStringTable.ReadString(404455);
                format = format + ResourceStringTable.ReadString(812877) + primaryTable + ResourceStringTable.ReadString(810920);
                format = format + ResourceStringTable.ReadString(403298);
                format = format + ResourceStringTable.ReadString(811844);
                format = format + ResourceStringTable.ReadString(813019);
                format = format + ResourceStringTable.ReadString(404196);
                format = format + ResourceStringTable.ReadString(813165);
                format = format + ResourceStringTable.ReadString(404455);
                format = format + ResourceStringTable.ReadString(73348);
                format = format + ResourceStringTable.ReadString(73403);
                format = format + ResourceStringTable.ReadString(404518);
                format = format + ResourceStringTable.ReadString(341206);
                format = format + ResourceStringTable.ReadString(345021);
                format = format + ResourceStringTable.ReadString(811702) + primaryTable + ResourceStringTable.ReadString(810410);
                format = format + ResourceStringTable.ReadString(813319);
                format = format + ResourceStringTable.ReadString(811702) + secondaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(813319);
                format = format + ResourceStringTable.ReadString(812267);
                format = format + ResourceStringTable.ReadString(813453);
                format = format + ResourceStringTable.ReadString(812719);
                format = format + ResourceStringTable.ReadString(813453);
                format = format + ResourceStringTable.ReadString(812877) + secondaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(813542);
                format = format + ResourceStringTable.ReadString(812877) + primaryTable + ResourceStringTable.ReadString(810920);
                format = format + ResourceStringTable.ReadString(813542);
                format = format + ResourceStringTable.ReadString(73348);
                format = format + ResourceStringTable.ReadString(73403);
                format = format + ResourceStringTable.ReadString(404518);
                format = format + ResourceStringTable.ReadString(813676);
                format = format + ResourceStringTable.ReadString(813707);
                format = format + ResourceStringTable.ReadString(810254);
                format = format + ResourceStringTable.ReadString(810797) + secondaryTable + ResourceStringTable.ReadString(810410);
                format = format + ResourceStringTable.ReadString(810483);
                format = format + ResourceStringTable.ReadString(810797) + primaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(810483);
                format = format + ResourceStringTable.ReadString(814248);
                format = format + ResourceStringTable.ReadString(810483);
                format = format + ResourceStringTable.ReadString(810287) + primaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(810483);
                format = format + ResourceStringTable.ReadString(810287) + secondaryTable + ResourceStringTable.ReadString(810920);
                format = format + ResourceStringTable.ReadString(810483);
                format = format + ResourceStringTable.ReadString(424591);
                format = format + ResourceStringTable.ReadString(473706);
                format = format + ResourceStringTable.ReadString(790342);
                format = format + ResourceStringTable.ReadString(810993);
                format = format + ResourceStringTable.ReadString(814418) + secondaryTable + ResourceStringTable.ReadString(810410);
                format = format + ResourceStringTable.ReadString(814545);
                format = format + ResourceStringTable.ReadString(814418) + primaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(814545);
                format = format + ResourceStringTable.ReadString(814620);
                format = format + ResourceStringTable.ReadString(814545);
                format = format + ResourceStringTable.ReadString(814794) + primaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(814545);
                format = format + ResourceStringTable.ReadString(814794) + secondaryTable + ResourceStringTable.ReadString(810920);
                format = format + ResourceStringTable.ReadString(814545);
                format = format + ResourceStringTable.ReadString(347708);
                format = format + ResourceStringTable.ReadString(74538);
                format = format + ResourceStringTable.ReadString(811525);
                format = format + ResourceStringTable.ReadString(8457);
                format = format + ResourceStringTable.ReadString(814921);
                format = format + ResourceStringTable.ReadString(345021);
                format = format + ResourceStringTable.ReadString(812877) + secondaryTable + ResourceStringTable.ReadString(810410);
                format = format + ResourceStringTable.ReadString(403298);
                format = format + ResourceStringTable.ReadString(811844);
                format = format + ResourceStringTable.ReadString(813019);
                format = format + ResourceStringTable.ReadString(404196);
                format = format + ResourceStringTable.ReadString(813165);
                format = format + ResourceStringTable.ReadString(404455);
                format = format + ResourceStringTable.ReadString(812877) + primaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(403298);
                format = format + ResourceStringTable.ReadString(811844);
                format = format + ResourceStringTable.ReadString(811967);
                format = format + ResourceStringTable.ReadString(404196);
                format = format + ResourceStringTable.ReadString(812113);
                format = format + ResourceStringTable.ReadString(404455);
                format = format + ResourceStringTable.ReadString(815022);
                format = format + ResourceStringTable.ReadString(403298);
                format = format + ResourceStringTable.ReadString(811844);
                format = format + ResourceStringTable.ReadString(812509);
                format = format + ResourceStringTable.ReadString(404196);
                format = format + ResourceStringTable.ReadString(812610);
                format = format + ResourceStringTable.ReadString(404455);
                format = format + ResourceStringTable.ReadString(815264);
                format = format + ResourceStringTable.ReadString(403298);
                format = format + ResourceStringTable.ReadString(811844);
                format = format + ResourceStringTable.ReadString(812509);
                format = format + ResourceStringTable.ReadString(404196);
                format = format + ResourceStringTable.ReadString(812610);
                format = format + ResourceStringTable.ReadString(404455);
                format = format + ResourceStringTable.ReadString(811702) + primaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(403298);
                format = format + ResourceStringTable.ReadString(811844);
                format = format + ResourceStringTable.ReadString(813019);
                format = format + ResourceStringTable.ReadString(404196);
                format = format + ResourceStringTable.ReadString(813165);
                format = format + ResourceStringTable.ReadString(404455);
                format = format + ResourceStringTable.ReadString(811702) + secondaryTable + ResourceStringTable.ReadString(810920);
                format = format + ResourceStringTable.ReadString(403298);
                format = format + ResourceStringTable.ReadString(811844);
                format = format + ResourceStringTable.ReadString(811967);
                format = format + ResourceStringTable.ReadString(404196);
                format = format + ResourceStringTable.ReadString(812113);
                format = format + ResourceStringTable.ReadString(404455);
                format = format + ResourceStringTable.ReadString(73348);
                format = format + ResourceStringTable.ReadString(73403);
                format = format + ResourceStringTable.ReadString(404518);
                format = format + ResourceStringTable.ReadString(341206);
                format = format + ResourceStringTable.ReadString(345021);
                format = format + ResourceStringTable.ReadString(812877) + secondaryTable + ResourceStringTable.ReadString(810410);
                format = format + ResourceStringTable.ReadString(813542);
                format = format + ResourceStringTable.ReadString(812877) + primaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(813542);
                format = format + ResourceStringTable.ReadString(815022);
                format = format + ResourceStringTable.ReadString(813453);
                format = format + ResourceStringTable.ReadString(815264);
                format = format + ResourceStringTable.ReadString(813453);
                format = format + ResourceStringTable.ReadString(811702) + primaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(813319);
                format = format + ResourceStringTable.ReadString(811702) + secondaryTable + ResourceStringTable.ReadString(810920);
                format = format + ResourceStringTable.ReadString(813319);
                format = format + ResourceStringTable.ReadString(73348);
                format = format + ResourceStringTable.ReadString(73403);
                format = format + ResourceStringTable.ReadString(404518);
                format = format + ResourceStringTable.ReadString(813676);
                format = format + ResourceStringTable.ReadString(815422);
                format = format + ResourceStringTable.ReadString(815713);
                format = format + ResourceStringTable.ReadString(811030) + primaryTable + ResourceStringTable.ReadString(810410);
                format = format + ResourceStringTable.ReadString(811155);
                format = format + ResourceStringTable.ReadString(811030) + secondaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(811155);
                format = format + ResourceStringTable.ReadString(811228);
                format = format + ResourceStringTable.ReadString(811155);
                format = format + ResourceStringTable.ReadString(811400) + secondaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(811155);
                format = format + ResourceStringTable.ReadString(811400) + primaryTable + ResourceStringTable.ReadString(810920);
                format = format + ResourceStringTable.ReadString(811155);
                format = format + ResourceStringTable.ReadString(341206);
                format = format + ResourceStringTable.ReadString(341245);
                format = format + ResourceStringTable.ReadString(815748);
                format = format + ResourceStringTable.ReadString(815795) + secondaryTable + ResourceStringTable.ReadString(810410);
                format = format + ResourceStringTable.ReadString(815933);
                format = format + ResourceStringTable.ReadString(815795) + primaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(815933);
                format = format + ResourceStringTable.ReadString(816018);
                format = format + ResourceStringTable.ReadString(815933);
                format = format + ResourceStringTable.ReadString(816202) + primaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(815933);
                format = format + ResourceStringTable.ReadString(816202) + secondaryTable + ResourceStringTable.ReadString(810920);
                format = format + ResourceStringTable.ReadString(815933);
                format = format + ResourceStringTable.ReadString(69306);
                format = format + ResourceStringTable.ReadString(69357);
                format = format + ResourceStringTable.ReadString(816340);
                format = format + ResourceStringTable.ReadString(810993);
                format = format + ResourceStringTable.ReadString(814794) + primaryTable + ResourceStringTable.ReadString(810410);
                format = format + ResourceStringTable.ReadString(814545);
                format = format + ResourceStringTable.ReadString(814794) + secondaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(814545);
                format = format + ResourceStringTable.ReadString(816411);
                format = format + ResourceStringTable.ReadString(814545);
                format = format + ResourceStringTable.ReadString(814418) + secondaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(814545);
                format = format + ResourceStringTable.ReadString(814418) + primaryTable + ResourceStringTable.ReadString(810920);
                format = format + ResourceStringTable.ReadString(814545);
                format = format + ResourceStringTable.ReadString(347708);
                format = format + ResourceStringTable.ReadString(74538);
                format = format + ResourceStringTable.ReadString(811525);
                format = format + ResourceStringTable.ReadString(811564);
                format = format + ResourceStringTable.ReadString(811599);
                format = format + ResourceStringTable.ReadString(390978);
                format = format + ResourceStringTable.ReadString(816585) + primaryTable + ResourceStringTable.ReadString(810410);
                format = format + ResourceStringTable.ReadString(415726);
                format = format + ResourceStringTable.ReadString(816729);
                format = format + ResourceStringTable.ReadString(816854);
                format = format + ResourceStringTable.ReadString(472337);
                format = format + ResourceStringTable.ReadString(817002);
                format = format + ResourceStringTable.ReadString(417071);
                format = format + ResourceStringTable.ReadString(816585) + secondaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(415726);
                format = format + ResourceStringTable.ReadString(816729);
                format = format + ResourceStringTable.ReadString(816854);
                format = format + ResourceStringTable.ReadString(472337);
                format = format + ResourceStringTable.ReadString(817002);
                format = format + ResourceStringTable.ReadString(417071);
                format = format + ResourceStringTable.ReadString(817158);
                format = format + ResourceStringTable.ReadString(415726);
                format = format + ResourceStringTable.ReadString(816729);
                format = format + ResourceStringTable.ReadString(817348);
                format = format + ResourceStringTable.ReadString(472337);
                format = format + ResourceStringTable.ReadString(817451);
                format = format + ResourceStringTable.ReadString(417071);
                format = format + ResourceStringTable.ReadString(817562) + secondaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(415726);
                format = format + ResourceStringTable.ReadString(816729);
                format = format + ResourceStringTable.ReadString(817706);
                format = format + ResourceStringTable.ReadString(472337);
                format = format + ResourceStringTable.ReadString(817854);
                format = format + ResourceStringTable.ReadString(417071);
                format = format + ResourceStringTable.ReadString(817562) + primaryTable + ResourceStringTable.ReadString(810920);
                format = format + ResourceStringTable.ReadString(415726);
                format = format + ResourceStringTable.ReadString(816729);
                format = format + ResourceStringTable.ReadString(817706);
                format = format + ResourceStringTable.ReadString(472337);
                format = format + ResourceStringTable.ReadString(817854);
                format = format + ResourceStringTable.ReadString(417071);
                format = format + ResourceStringTable.ReadString(398367);
                format = format + ResourceStringTable.ReadString(398424);
                format = format + ResourceStringTable.ReadString(392179);
                format = format + ResourceStringTable.ReadString(72388);
                format = format + ResourceStringTable.ReadString(390978);
                format = format + ResourceStringTable.ReadString(816585) + primaryTable + ResourceStringTable.ReadString(810410);
                format = format + ResourceStringTable.ReadString(818010);
                format = format + ResourceStringTable.ReadString(816585) + secondaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(818010);
                format = format + ResourceStringTable.ReadString(818146);
                format = format + ResourceStringTable.ReadString(818390);
                format = format + ResourceStringTable.ReadString(818481);
                format = format + ResourceStringTable.ReadString(818390);
                format = format + ResourceStringTable.ReadString(817562) + secondaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(818641);
                format = format + ResourceStringTable.ReadString(817562) + primaryTable + ResourceStringTable.ReadString(810920);
                format = format + ResourceStringTable.ReadString(818641);
                format = format + ResourceStringTable.ReadString(398367);
                format = format + ResourceStringTable.ReadString(398424);
                format = format + ResourceStringTable.ReadString(392179);
                format = format + ResourceStringTable.ReadString(818777);
                format = format + ResourceStringTable.ReadString(818969) + secondaryTable + ResourceStringTable.ReadString(810410);
                format = format + ResourceStringTable.ReadString(819099);
                format = format + ResourceStringTable.ReadString(818969) + primaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(819099);
                format = format + ResourceStringTable.ReadString(819176);
                format = format + ResourceStringTable.ReadString(819099);
                format = format + ResourceStringTable.ReadString(819352) + primaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(819099);
                format = format + ResourceStringTable.ReadString(819352) + secondaryTable + ResourceStringTable.ReadString(810920);
                format = format + ResourceStringTable.ReadString(819099);
                format = format + ResourceStringTable.ReadString(72388);
                format = format + ResourceStringTable.ReadString(72431);
                format = format + ResourceStringTable.ReadString(819482);
                format = format + ResourceStringTable.ReadString(811564);
                format = format + ResourceStringTable.ReadString(811599);
                format = format + ResourceStringTable.ReadString(390978);
                format = format + ResourceStringTable.ReadString(817562) + secondaryTable + ResourceStringTable.ReadString(810410);
                format = format + ResourceStringTable.ReadString(415726);
                format = format + ResourceStringTable.ReadString(816729);
                format = format + ResourceStringTable.ReadString(817706);
                format = format + ResourceStringTable.ReadString(472337);
                format = format + ResourceStringTable.ReadString(817854);
                format = format + ResourceStringTable.ReadString(417071);
                format = format + ResourceStringTable.ReadString(817562) + primaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(415726);
                format = format + ResourceStringTable.ReadString(816729);
                format = format + ResourceStringTable.ReadString(816854);
                format = format + ResourceStringTable.ReadString(472337);
                format = format + ResourceStringTable.ReadString(817002);
                format = format + ResourceStringTable.ReadString(417071);
                format = format + ResourceStringTable.ReadString(819523);
                format = format + ResourceStringTable.ReadString(415726);
                format = format + ResourceStringTable.ReadString(816729);
                format = format + ResourceStringTable.ReadString(817348);
                format = format + ResourceStringTable.ReadString(472337);
                format = format + ResourceStringTable.ReadString(817451);
                format = format + ResourceStringTable.ReadString(417071);
                format = format + ResourceStringTable.ReadString(816585) + primaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(415726);
                format = format + ResourceStringTable.ReadString(816729);
                format = format + ResourceStringTable.ReadString(817706);
                format = format + ResourceStringTable.ReadString(472337);
                format = format + ResourceStringTable.ReadString(817854);
                format = format + ResourceStringTable.ReadString(417071);
                format = format + ResourceStringTable.ReadString(816585) + secondaryTable + ResourceStringTable.ReadString(810920);
                format = format + ResourceStringTable.ReadString(415726);
                format = format + ResourceStringTable.ReadString(816729);
                format = format + ResourceStringTable.ReadString(816854);
                format = format + ResourceStringTable.ReadString(472337);
                format = format + ResourceStringTable.ReadString(817002);
                format = format + ResourceStringTable.ReadString(417071);
                format = format + ResourceStringTable.ReadString(398367);
                format = format + ResourceStringTable.ReadString(398424);
                format = format + ResourceStringTable.ReadString(392179);
                format = format + ResourceStringTable.ReadString(347708);
                format = format + ResourceStringTable.ReadString(390978);
                format = format + ResourceStringTable.ReadString(817562) + secondaryTable + ResourceStringTable.ReadString(810410);
                format = format + ResourceStringTable.ReadString(818641);
                format = format + ResourceStringTable.ReadString(817562) + primaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(818641);
                format = format + ResourceStringTable.ReadString(819713);
                format = format + ResourceStringTable.ReadString(818390);
                format = format + ResourceStringTable.ReadString(819957);
                format = format + ResourceStringTable.ReadString(818390);
                format = format + ResourceStringTable.ReadString(816585) + primaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(818010);
                format = format + ResourceStringTable.ReadString(816585) + secondaryTable + ResourceStringTable.ReadString(810920);
                format = format + ResourceStringTable.ReadString(818010);
                format = format + ResourceStringTable.ReadString(398367);
                format = format + ResourceStringTable.ReadString(398424);
                format = format + ResourceStringTable.ReadString(392179);
                format = format + ResourceStringTable.ReadString(820117);
                format = format + ResourceStringTable.ReadString(820293);
                format = format + ResourceStringTable.ReadString(2438188);
                format = format + ResourceStringTable.ReadString(2438305);
                format = format + ResourceStringTable.ReadString(2438467);
                format = format + ResourceStringTable.ReadString(2090984);
                format = format + ResourceStringTable.ReadString(2289511);
                format = format + ResourceStringTable.ReadString(426978);
                format = format + ResourceStringTable.ReadString(2438599);
                format = format + ResourceStringTable.ReadString(2438672);
                format = format + ResourceStringTable.ReadString(2438793);
                format = format + ResourceStringTable.ReadString(2438925);
                format = format + ResourceStringTable.ReadString(2438994);
                format = format + ResourceStringTable.ReadString(2439111);
                format = format + ResourceStringTable.ReadString(2439220);
                format = format + ResourceStringTable.ReadString(2439331);
                format = format + ResourceStringTable.ReadString(2439430);
                format = format + ResourceStringTable.ReadString(2439541);
                format = format + ResourceStringTable.ReadString(2439650);
                format = format + ResourceStringTable.ReadString(2439786);
                format = format + ResourceStringTable.ReadString(2439843);
                format = format + ResourceStringTable.ReadString(2439948);
                format = format + ResourceStringTable.ReadString(2440045);
                format = format + ResourceStringTable.ReadString(2440138);
                format = format + ResourceStringTable.ReadString(2440227);
                format = format + ResourceStringTable.ReadString(2440324);
                format = format + ResourceStringTable.ReadString(2440387);
                format = format + ResourceStringTable.ReadString(2440492);
                format = format + ResourceStringTable.ReadString(2440581);
                format = format + ResourceStringTable.ReadString(2440690);
                format = format + ResourceStringTable.ReadString(2440795);
                format = format + ResourceStringTable.ReadString(2440866);
                format = format + ResourceStringTable.ReadString(2440931);
                format = format + ResourceStringTable.ReadString(2441042);
                format = format + ResourceStringTable.ReadString(2441145);
                format = format + ResourceStringTable.ReadString(2441246);
                format = format + ResourceStringTable.ReadString(2441349);
                format = format + ResourceStringTable.ReadString(2441438);
                format = format + ResourceStringTable.ReadString(2441576);
                format = format + ResourceStringTable.ReadString(2441714) + loVelmera.gcFinancialyear + ResourceStringTable.ReadString(386);
                format = format + ResourceStringTable.ReadString(2089040);
                format = format + ResourceStringTable.ReadString(2441807);
                format = format + ResourceStringTable.ReadString(2441912);
                format = format + ResourceStringTable.ReadString(2442009);
                format = format + ResourceStringTable.ReadString(2442058);
                format = format + ResourceStringTable.ReadString(2442165);
                format = format + ResourceStringTable.ReadString(2442264);
                format = format + ResourceStringTable.ReadString(2442315);
                format = format + ResourceStringTable.ReadString(2442424);
                format = format + ResourceStringTable.ReadString(2442517);
                format = format + ResourceStringTable.ReadString(2442566);
                format = format + ResourceStringTable.ReadString(2442673);
                format = format + ResourceStringTable.ReadString(2442764);
                format = format + ResourceStringTable.ReadString(2442861);
                format = format + ResourceStringTable.ReadString(2442912);
                format = format + ResourceStringTable.ReadString(2443021);
                format = format + ResourceStringTable.ReadString(1238978) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
                format = format + ResourceStringTable.ReadString(2443122);
                format = format + ResourceStringTable.ReadString(2443197);
                format = format + ResourceStringTable.ReadString(2443262);
                format = format + ResourceStringTable.ReadString(2443347) + tcExchangecode.Replace("'", "''") + ResourceStringTable.ReadString(386);
                format = format + ResourceStringTable.ReadString(2443406) + tcBooktypecode.Replace("'", "''") + ResourceStringTable.ReadString(386);
                format = format + ResourceStringTable.ReadString(2443461) + tnSettlement.ToString() + ResourceStringTable.ReadString(13298) + ssql;
                if ((string.IsNullOrEmpty(tcClientfilter) || string.IsNullOrEmpty(tcScripfilter)))
                {
                    format = format + ResourceStringTable.ReadString(2443514) + tdCloseoutdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                }
                format = format + ResourceStringTable.ReadString(13298) + clientFilter + ResourceStringTable.ReadString(13298) + scripFilter;
                format = format + ResourceStringTable.ReadString(343987);
                format = format + ResourceStringTable.ReadString(2290771);
                format = format + ResourceStringTable.ReadString(2443585);
                format = format + ResourceStringTable.ReadString(2290822);
                format = format + ResourceStringTable.ReadString(2290873);
                format = format + ResourceStringTable.ReadString(2290918);
                format = format + ResourceStringTable.ReadString(2290965);
                format = format + ResourceStringTable.ReadString(2291010);
                format = format + ResourceStringTable.ReadString(2384718);
                format = format + ResourceStringTable.ReadString(2291112);
                format = format + ResourceStringTable.ReadString(2291165);
                format = format + ResourceStringTable.ReadString(2291220);
                format = format + ResourceStringTable.ReadString(2291283);
                format = format + ResourceStringTable.ReadString(2291350);
                format = format + ResourceStringTable.ReadString(2291401);
                format = format + ResourceStringTable.ReadString(544237);
                format = format + ResourceStringTable.ReadString(558153);
                format = format + ResourceStringTable.ReadString(544335);
                format = format + ResourceStringTable.ReadString(2291456);
                format = format + ResourceStringTable.ReadString(2291507);
                format = format + ResourceStringTable.ReadString(2291564);
                format = format + ResourceStringTable.ReadString(2443646);
                format = format + ResourceStringTable.ReadString(2443709);
                format = format + ResourceStringTable.ReadString(2291619);
                format = format + ResourceStringTable.ReadString(2291672);
                format = format + ResourceStringTable.ReadString(2291725);
                format = format + ResourceStringTable.ReadString(2291796);
                format = format + ResourceStringTable.ReadString(2291859);
                format = format + ResourceStringTable.ReadString(2291920);
                format = format + ResourceStringTable.ReadString(2291985);
                format = format + ResourceStringTable.ReadString(2292054);
                format = format + ResourceStringTable.ReadString(2292123);
                format = format + ResourceStringTable.ReadString(2443824);
                format = format + ResourceStringTable.ReadString(2384971);
                format = format + ResourceStringTable.ReadString(2292196);
                format = format + ResourceStringTable.ReadString(2292251);
                format = format + ResourceStringTable.ReadString(2292306);
                format = format + ResourceStringTable.ReadString(352550);
                format = format + ResourceStringTable.ReadString(815713);
                format = format + ResourceStringTable.ReadString(811030) + primaryTable + ResourceStringTable.ReadString(810410);
                format = format + ResourceStringTable.ReadString(811155);
                format = format + ResourceStringTable.ReadString(811030) + secondaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(811155);
                format = format + ResourceStringTable.ReadString(811228);
                format = format + ResourceStringTable.ReadString(811155);
                format = format + ResourceStringTable.ReadString(811400) + secondaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(811155);
                format = format + ResourceStringTable.ReadString(811400) + primaryTable + ResourceStringTable.ReadString(810920);
                format = format + ResourceStringTable.ReadString(811155);
                format = format + ResourceStringTable.ReadString(341206);
                format = format + ResourceStringTable.ReadString(341245);
                format = format + ResourceStringTable.ReadString(815748);
                format = format + ResourceStringTable.ReadString(815795) + secondaryTable + ResourceStringTable.ReadString(810410);
                format = format + ResourceStringTable.ReadString(815933);
                format = format + ResourceStringTable.ReadString(815795) + primaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(815933);
                format = format + ResourceStringTable.ReadString(816018);
                format = format + ResourceStringTable.ReadString(815933);
                format = format + ResourceStringTable.ReadString(816202) + primaryTable + ResourceStringTable.ReadString(810554);
                format = format + ResourceStringTable.ReadString(815933);
                format = format + ResourceStringTable.ReadString(816202) + secondaryTable + ResourceStringTable.ReadString(810920);
                format = format + ResourceStringTable.ReadString(815933);
                format = format + ResourceStringTable.ReadString(69306);
                format = format + ResourceStringTable.ReadString(69357);
                format = format + ResourceStringTable.ReadString(835927);
                format = format + ResourceStringTable.ReadString(96987);
                if (tnSeperatefile == 0)
                {
                    format = format + ResourceStringTable.ReadString(2443943);
                    format = format + ResourceStringTable.ReadString(2444002);
                    format = format + ResourceStringTable.ReadString(835802);
                    format = format + ResourceStringTable.ReadString(835857);
                }
                else
                {
                    format = format + ResourceStringTable.ReadString(835045);
                    format = format + ResourceStringTable.ReadString(2443943);
                    format = format + ResourceStringTable.ReadString(2444002);
                    format = format + ResourceStringTable.ReadString(835802);
                    format = format + ResourceStringTable.ReadString(835857);
                }
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(format, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(closeoutTable);
                if (closeoutTable.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1126373);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                DataTable fileTable = new DataTable();
                format = ResourceStringTable.ReadString(1924884);
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(format, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(fileTable);
                string splitColumn = ResourceStringTable.ReadString(2444075);
                string fileColumn = ResourceStringTable.ReadString(293957);
                string fileName = string.Empty;
                if (tnSeperatefile == 0)
                {
                    fileName = string.Concat(folderPath, ResourceStringTable.ReadString(2444063), tcExchangecode.Trim(), ResourceStringTable.ReadString(293796), tcBooktypecode.Trim(), ResourceStringTable.ReadString(293796), tnSettlement.ToString(), ResourceStringTable.ReadString(2444066));
                }
                else
                {
                    fileName = string.Concat(folderPath, ResourceStringTable.ReadString(2444063), tcExchangecode.Trim(), ResourceStringTable.ReadString(293796), tcBooktypecode.Trim(), ResourceStringTable.ReadString(293796), tnSettlement.ToString(), ResourceStringTable.ReadString(293796), Convert.ToString(closeoutTable.Rows[closeoutTable.Rows.Count - 1][splitColumn]).Trim(), ResourceStringTable.ReadString(2444066));
                }
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                DataRow row = fileTable.NewRow();
                row[fileColumn] = fileName;
                fileTable.Rows.Add(row);

                string instrumentColumn = ResourceStringTable.ReadString(285670);
                string quantityColumn = ResourceStringTable.ReadString(992858);
                string[] quantityColumns = new string[] { quantityColumn, ResourceStringTable.ReadString(992820), ResourceStringTable.ReadString(992839) };
                string lotColumn = ResourceStringTable.ReadString(171568);
                string separator = ResourceStringTable.ReadString(809);
                string blank = ResourceStringTable.ReadString(13298);
                string closeStamp = tdCloseoutdate.ToString(ResourceStringTable.ReadString(293799));
                string closeDate = tdCloseoutdate.ToString(ResourceStringTable.ReadString(2083690), System.Globalization.CultureInfo.InvariantCulture);
                string closeDay = tdCloseoutdate.ToString(ResourceStringTable.ReadString(2037636), System.Globalization.CultureInfo.InvariantCulture);

                int tradeNumber = 1;
                int orderNumber = 1;
                writer = new StreamWriter(fileName);
                string splitValue = Convert.ToString(closeoutTable.Rows[closeoutTable.Rows.Count - 1][splitColumn]);
                for (int i = closeoutTable.Rows.Count - 1; i >= 0; tradeNumber++, orderNumber++, i--)
                {
                    DataRow current = closeoutTable.Rows[i];
                    if ((tnSeperatefile == 1) && (splitValue != Convert.ToString(current[splitColumn])))
                    {
                        if (writer != null)
                        {
                            writer.Close();
                        }
                        splitValue = Convert.ToString(current[splitColumn]);
                        fileName = string.Concat(folderPath, ResourceStringTable.ReadString(2444063), tcExchangecode.Trim(), ResourceStringTable.ReadString(293796), tcBooktypecode.Trim(), ResourceStringTable.ReadString(293796), tnSettlement.ToString(), ResourceStringTable.ReadString(293796), splitValue.Trim(), ResourceStringTable.ReadString(2444066));
                        row = fileTable.NewRow();
                        row[fileColumn] = fileName;
                        fileTable.Rows.Add(row);
                        writer = new StreamWriter(fileName);
                    }
                    string instrument = Convert.ToString(current[instrumentColumn]).Trim();
                    if (instrument == ResourceStringTable.ReadString(172131) || instrument == ResourceStringTable.ReadString(172134) || instrument == ResourceStringTable.ReadString(172139) || instrument == ResourceStringTable.ReadString(172142))
                    {
                        foreach (string column in quantityColumns)
                        {
                            double quantity = loVelmera.Qtytounitconversion(Convert.ToDouble(current[column]), Convert.ToString(current[ResourceStringTable.ReadString(172168)]).Trim(), Convert.ToString(current[ResourceStringTable.ReadString(172197)]).Trim(), Convert.ToDouble(current[ResourceStringTable.ReadString(172234)]), Convert.ToString(current[instrumentColumn]));
                            current[column] = quantity;
                        }
                    }
                    else if (instrument == ResourceStringTable.ReadString(172152) || instrument == ResourceStringTable.ReadString(172155) || instrument == ResourceStringTable.ReadString(285691) || instrument == ResourceStringTable.ReadString(172160))
                    {
                        foreach (string column in quantityColumns)
                        {
                            double quantity = Convert.ToDouble(current[column]) * Convert.ToDouble(current[ResourceStringTable.ReadString(172276)]) / (Convert.ToDouble(current[ResourceStringTable.ReadString(172315)]) * Convert.ToDouble(current[ResourceStringTable.ReadString(172350)]));
                            current[column] = quantity;
                        }
                    }
                    else if (instrument == ResourceStringTable.ReadString(172165))
                    {
                        foreach (string column in quantityColumns)
                        {
                            double quantity = Convert.ToDouble(current[column]) * Convert.ToDouble(current[ResourceStringTable.ReadString(172276)]) * Convert.ToDouble(current[ResourceStringTable.ReadString(172377)]) / (Convert.ToDouble(current[ResourceStringTable.ReadString(172315)]) * Convert.ToDouble(current[ResourceStringTable.ReadString(172350)]) * Convert.ToDouble(current[ResourceStringTable.ReadString(172412)]));
                            current[column] = quantity;
                        }
                    }
                    else if (instrument == ResourceStringTable.ReadString(172147))
                    {
                        foreach (string column in quantityColumns)
                        {
                            double quantity = Convert.ToDouble(current[column]) / Convert.ToDouble(current[ResourceStringTable.ReadString(172234)]);
                            current[column] = quantity;
                        }
                    }

                    double tradeQty = Convert.ToDouble(current[quantityColumn]);
                    if (tradeQty == 0d)
                    {
                        continue;
                    }
                    double absQty = tradeQty < 0d ? tradeQty * -1d : tradeQty;
                    double lotValue = Convert.ToDouble(current[lotColumn]);
                    string accountValue = string.Empty;
                    if (lotValue == 0d)
                    {
                        accountValue = Convert.ToString(current[ResourceStringTable.ReadString(2108995)]);
                        if (Convert.ToDouble(current[ResourceStringTable.ReadString(2108995)]) == 0d)
                        {
                            if (writer != null)
                            {
                                writer.Close();
                            }
                            loVelmera.gcErrormessage = ResourceStringTable.ReadString(2444096) + Convert.ToString(current[ResourceStringTable.ReadString(171224)]) + blank;
                            if (loVelmera.gcConn.State == ConnectionState.Open)
                            {
                                loVelmera.gcConn.Close();
                            }
                            return null;
                        }
                    }
                    else
                    {
                        accountValue = ResourceStringTable.ReadString(2137334);
                    }

                    string line = string.Empty;
                    if (instrument == ResourceStringTable.ReadString(572227) || instrument == ResourceStringTable.ReadString(1673317))
                    {
                        string idPart = string.Empty;
                        if (lotValue == 0d)
                        {
                            idPart = Convert.ToString(current[ResourceStringTable.ReadString(2444165)]);
                        }
                        else if (Convert.ToString(current[ResourceStringTable.ReadString(171593)]) == ResourceStringTable.ReadString(2444202))
                        {
                            idPart = Convert.ToString(current[ResourceStringTable.ReadString(2444165)]).Substring(0, 3) + ResourceStringTable.ReadString(1673283) + Convert.ToString(current[ResourceStringTable.ReadString(2444165)]).Substring(4, 5) + Convert.ToString(Convert.ToInt32(current[lotColumn])).Trim().PadLeft(5, '0');
                        }
                        else
                        {
                            idPart = Convert.ToString(current[ResourceStringTable.ReadString(2444165)]).Substring(0, 3) + ResourceStringTable.ReadString(1673289) + Convert.ToString(current[ResourceStringTable.ReadString(2444165)]).Substring(4, 5) + Convert.ToString(Convert.ToInt32(current[lotColumn])).Trim().PadLeft(5, '0');
                        }
                        if (instrument == ResourceStringTable.ReadString(572227))
                        {
                            string segment;
                            string exchange = Convert.ToString(current[splitColumn]).Trim();
                            if (exchange == ResourceStringTable.ReadString(2444308))
                            {
                                segment = ResourceStringTable.ReadString(2444347);
                            }
                            else if (exchange == ResourceStringTable.ReadString(2444321))
                            {
                                segment = ResourceStringTable.ReadString(2444352);
                            }
                            else if (exchange == ResourceStringTable.ReadString(2444334))
                            {
                                segment = ResourceStringTable.ReadString(2444357);
                            }
                            else
                            {
                                segment = ResourceStringTable.ReadString(2444362);
                            }
                            string price = Convert.ToString(current[ResourceStringTable.ReadString(2083644)]);
                            string dealer = Convert.ToString(current[ResourceStringTable.ReadString(1564402)]).Trim();
                            line = string.Concat(new string[] {
                                Convert.ToString(orderNumber).Trim(), separator, closeDate, ResourceStringTable.ReadString(2444367),
                                lotValue == 0d ? ResourceStringTable.ReadString(2444380) : ResourceStringTable.ReadString(1673292), separator,
                                segment, separator, idPart, separator,
                                Convert.ToString(current[ResourceStringTable.ReadString(2444165)]).Trim(), separator, closeDate, separator,
                                Convert.ToString(Convert.ToInt32(current[lotColumn])).Trim(), separator,
                                Convert.ToString(current[ResourceStringTable.ReadString(171593)]).Trim(), ResourceStringTable.ReadString(2444383),
                                tradeQty < 0d ? price : blank, separator,
                                tradeQty > 0d ? price : blank, separator,
                                accountValue, separator,
                                Convert.ToString(absQty).Trim(), ResourceStringTable.ReadString(2444390),
                                tradeQty < 0d ? price : blank, ResourceStringTable.ReadString(2444401),
                                tradeQty > 0d ? price : blank, ResourceStringTable.ReadString(2444408),
                                tradeQty < 0d ? ResourceStringTable.ReadString(172165) : blank, separator,
                                tradeQty > 0d ? ResourceStringTable.ReadString(172165) : blank, ResourceStringTable.ReadString(2444427),
                                tradeQty < 0d ? ResourceStringTable.ReadString(2137334) : blank, separator,
                                tradeQty > 0d ? ResourceStringTable.ReadString(2137334) : blank, separator,
                                tradeQty < 0d ? Convert.ToString(tradeNumber).Trim() : blank, separator,
                                tradeQty > 0d ? Convert.ToString(tradeNumber).Trim() : blank, separator,
                                tradeQty < 0d ? dealer : blank, separator,
                                tradeQty > 0d ? dealer : blank, ResourceStringTable.ReadString(2444446),
                                tradeQty < 0d ? ResourceStringTable.ReadString(1673292) : blank, separator,
                                tradeQty > 0d ? ResourceStringTable.ReadString(1673292) : blank, separator,
                                tradeQty < 0d ? ResourceStringTable.ReadString(1673283) : blank, separator,
                                tradeQty > 0d ? ResourceStringTable.ReadString(1673283) : blank, separator,
                                tradeQty < 0d ? ResourceStringTable.ReadString(2444457) : blank, separator,
                                tradeQty > 0d ? ResourceStringTable.ReadString(2444457) : blank, separator,
                                tradeQty < 0d ? ResourceStringTable.ReadString(2137334) : blank, separator,
                                tradeQty > 0d ? ResourceStringTable.ReadString(2137334) : blank
                            });
                        }
                        else
                        {
                            line = string.Concat(new string[] {
                                lotValue == 0d ? ResourceStringTable.ReadString(2444511) : ResourceStringTable.ReadString(2444498), separator,
                                lotValue == 0d ? ResourceStringTable.ReadString(2444357) : ResourceStringTable.ReadString(2444362), separator,
                                lotValue == 0d ? ResourceStringTable.ReadString(2444529) : ResourceStringTable.ReadString(2444524), separator,
                                idPart, separator,
                                tradeQty < 0d ? ResourceStringTable.ReadString(572227) : ResourceStringTable.ReadString(1673308), separator,
                                Convert.ToString(absQty), separator,
                                accountValue, separator,
                                Convert.ToString(current[ResourceStringTable.ReadString(1564402)]), ResourceStringTable.ReadString(2444534),
                                Convert.ToString(orderNumber), separator,
                                tdCloseoutdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture), ResourceStringTable.ReadString(2444545),
                                tdCloseoutdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture), ResourceStringTable.ReadString(2444545),
                                Convert.ToString(tradeNumber), ResourceStringTable.ReadString(2444566)
                            });
                        }
                    }
                    else if (instrument == ResourceStringTable.ReadString(172147))
                    {
                        string participant = string.Empty;
                        if (lotValue == 0d)
                        {
                            participant = participant.PadLeft(2, ' ');
                        }
                        else
                        {
                            participant = Convert.ToString(current[ResourceStringTable.ReadString(171593)]).Replace('O', 'E');
                        }
                        string price = Convert.ToString(current[ResourceStringTable.ReadString(2083644)]);
                        string dealer = Convert.ToString(current[ResourceStringTable.ReadString(1564402)]);
                        line = string.Concat(new string[] {
                            Convert.ToString(orderNumber), separator,
                            closeDay.ToUpper(), ResourceStringTable.ReadString(2444571),
                            Convert.ToString(current[splitColumn]), separator,
                            Convert.ToString(current[ResourceStringTable.ReadString(2444165)]), separator,
                            closeDay.ToUpper(), separator,
                            Convert.ToString(lotValue), separator,
                            participant, ResourceStringTable.ReadString(2444401),
                            tradeQty < 0d ? price : blank, separator,
                            tradeQty > 0d ? price : blank, separator,
                            accountValue, separator,
                            closeDay.ToUpper(), ResourceStringTable.ReadString(2444584),
                            Math.Abs(tradeQty).ToString(), ResourceStringTable.ReadString(2444605),
                            tradeQty < 0d ? price : blank, separator,
                            tradeQty > 0d ? price : blank, ResourceStringTable.ReadString(2444616),
                            tradeQty < 0d ? Convert.ToString(tradeNumber) : blank, separator,
                            tradeQty > 0d ? Convert.ToString(tradeNumber) : blank, separator,
                            tradeQty < 0d ? dealer : blank, separator,
                            tradeQty > 0d ? dealer : blank, ResourceStringTable.ReadString(2444671),
                            closeDay.ToUpper(), ResourceStringTable.ReadString(2444584),
                            tdCloseoutdate.ToString(ResourceStringTable.ReadString(2444702), System.Globalization.CultureInfo.InvariantCulture).ToUpper(), ResourceStringTable.ReadString(2444584)
                        });
                    }
                    else
                    {
                        string expiry = string.Empty;
                        if (Convert.ToInt16(current[ResourceStringTable.ReadString(2444207)]) == 1 && Convert.ToString(current[instrumentColumn]).Substring(0, 1) != ResourceStringTable.ReadString(172152))
                        {
                            if (Convert.ToString(current[instrumentColumn]) == ResourceStringTable.ReadString(172142))
                            {
                                expiry = Convert.ToDateTime(current[ResourceStringTable.ReadString(171690)]).ToString(ResourceStringTable.ReadString(2083690), System.Globalization.CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                expiry = Convert.ToDateTime(current[ResourceStringTable.ReadString(171690)]).ToString(ResourceStringTable.ReadString(2037636), System.Globalization.CultureInfo.InvariantCulture);
                            }
                        }
                        else
                        {
                            expiry = Convert.ToDateTime(current[ResourceStringTable.ReadString(171690)]).ToString(ResourceStringTable.ReadString(2444723));
                        }
                        string participant = string.Empty;
                        if (lotValue == 0d)
                        {
                            participant = participant.PadLeft(2, ' ');
                        }
                        else
                        {
                            participant = Convert.ToString(current[ResourceStringTable.ReadString(171593)]).Replace('O', 'E');
                        }
                        bool uploadFlag = Convert.ToInt16(current[ResourceStringTable.ReadString(2444207)]) == 1;
                        string side = tradeQty < 0d ? ResourceStringTable.ReadString(803079) : ResourceStringTable.ReadString(2083611);
                        string exchangeValue = Convert.ToString(current[splitColumn]);
                        string symbol = Convert.ToString(current[ResourceStringTable.ReadString(2444165)]);
                        string lotText = Convert.ToString(lotValue);
                        string strike = Convert.ToString(current[ResourceStringTable.ReadString(171631)]);
                        string dealer = Convert.ToString(current[ResourceStringTable.ReadString(1564402)]);
                        string price = Convert.ToString(current[ResourceStringTable.ReadString(2083644)]);
                        string branch = Convert.ToString(current[ResourceStringTable.ReadString(2444283)]);
                        string tradePad = tradeNumber.ToString().PadLeft(7, '0');
                        string orderPad = orderNumber.ToString().PadLeft(7, '0');
                        if (instrument == ResourceStringTable.ReadString(172155) || instrument == ResourceStringTable.ReadString(1673320))
                        {
                            if (uploadFlag)
                            {
                                line = string.Concat(new string[] {
                                    closeStamp, tradePad, ResourceStringTable.ReadString(2444742),
                                    exchangeValue, separator, symbol, separator, expiry, ResourceStringTable.ReadString(2444757),
                                    Convert.ToString(current[lotColumn]), separator, participant, separator, strike, ResourceStringTable.ReadString(2444762),
                                    side, separator, Convert.ToString(absQty).Trim(), ResourceStringTable.ReadString(2444801),
                                    Convert.ToString(current[ResourceStringTable.ReadString(2444808)]), separator, branch, ResourceStringTable.ReadString(2444757),
                                    dealer, ResourceStringTable.ReadString(2444757),
                                    tdCloseoutdate.ToString(ResourceStringTable.ReadString(2444833)), ResourceStringTable.ReadString(2444584),
                                    tdCloseoutdate.ToString(ResourceStringTable.ReadString(2444833)), ResourceStringTable.ReadString(2444584),
                                    closeStamp, orderPad, ResourceStringTable.ReadString(2444854),
                                    Convert.ToString(Convert.ToInt32(current[ResourceStringTable.ReadString(285743)]))
                                });
                            }
                            else
                            {
                                line = string.Concat(new string[] {
                                    closeStamp, tradePad, ResourceStringTable.ReadString(2444742),
                                    exchangeValue, separator, symbol, separator, expiry, ResourceStringTable.ReadString(2444757),
                                    Convert.ToString(current[lotColumn]), separator, participant, separator, strike, ResourceStringTable.ReadString(2444877),
                                    side, separator, Convert.ToString(absQty).Trim(), separator, accountValue, ResourceStringTable.ReadString(2444801),
                                    dealer, separator, price, ResourceStringTable.ReadString(2444757),
                                    branch, ResourceStringTable.ReadString(2444757),
                                    closeDate, ResourceStringTable.ReadString(2444584), closeDate, ResourceStringTable.ReadString(2444584),
                                    closeStamp, orderPad, ResourceStringTable.ReadString(2444906),
                                    closeDate, ResourceStringTable.ReadString(2444919),
                                    Convert.ToInt32(current[ResourceStringTable.ReadString(285743)]) + separator
                                });
                            }
                        }
                        else if (instrument == ResourceStringTable.ReadString(172142))
                        {
                            line = string.Concat(new string[] {
                                closeStamp, tradePad, separator, expiry, ResourceStringTable.ReadString(2444954),
                                exchangeValue, separator, Convert.ToString(current[ResourceStringTable.ReadString(2083553)]), separator,
                                expiry, separator, lotText, separator, participant, ResourceStringTable.ReadString(2444383),
                                tradeQty < 0d ? dealer : "", separator,
                                tradeQty > 0d ? dealer : "", separator,
                                accountValue, separator, absQty.ToString().Trim(), separator,
                                side, ResourceStringTable.ReadString(2444757),
                                tradeQty < 0d ? price : "", separator,
                                tradeQty > 0d ? price : "", ResourceStringTable.ReadString(2444977),
                                tradeQty < 0d ? closeStamp + orderPad : "", separator,
                                tradeQty > 0d ? closeStamp + orderPad : "", separator,
                                tradeQty < 0d ? Convert.ToString(current[ResourceStringTable.ReadString(2445032)]) : "", separator,
                                tradeQty > 0d ? Convert.ToString(current[ResourceStringTable.ReadString(2445032)]) : "", ResourceStringTable.ReadString(2445057),
                                closeDate, ResourceStringTable.ReadString(2444584), closeDate, ResourceStringTable.ReadString(2445084)
                            });
                        }
                        else if (instrument == ResourceStringTable.ReadString(172152) || instrument == ResourceStringTable.ReadString(172165))
                        {
                            if (uploadFlag)
                            {
                                line = string.Concat(new string[] {
                                    closeStamp, tradePad, ResourceStringTable.ReadString(2444742),
                                    exchangeValue, separator, symbol, separator, expiry, ResourceStringTable.ReadString(2444757),
                                    lotText, separator, participant, separator, strike, ResourceStringTable.ReadString(2445111),
                                    dealer, ResourceStringTable.ReadString(2445132),
                                    side, separator, Convert.ToString(absQty), separator, accountValue, ResourceStringTable.ReadString(2444801),
                                    Convert.ToString(current[ResourceStringTable.ReadString(2444808)]), separator, branch, ResourceStringTable.ReadString(2444757),
                                    dealer, ResourceStringTable.ReadString(2444757),
                                    closeDate, ResourceStringTable.ReadString(2444584), closeDate, ResourceStringTable.ReadString(2444584),
                                    closeStamp, orderNumber.ToString().Trim().PadLeft(7, '0'), ResourceStringTable.ReadString(2445141),
                                    Convert.ToString(Convert.ToUInt16(current[ResourceStringTable.ReadString(285743)]))
                                });
                            }
                            else
                            {
                                line = string.Concat(new string[] {
                                    closeStamp, tradePad, ResourceStringTable.ReadString(2444742),
                                    exchangeValue, separator, symbol, separator, expiry, ResourceStringTable.ReadString(2444757),
                                    lotText, separator, participant, separator, strike, ResourceStringTable.ReadString(2444877),
                                    side, separator, absQty.ToString(), separator, accountValue, ResourceStringTable.ReadString(2444801),
                                    dealer, separator, price, ResourceStringTable.ReadString(2444757),
                                    branch, ResourceStringTable.ReadString(2444757),
                                    closeDate, ResourceStringTable.ReadString(2444584), closeDate, ResourceStringTable.ReadString(2444584),
                                    closeStamp, orderPad, ResourceStringTable.ReadString(2444906),
                                    closeDate, ResourceStringTable.ReadString(2444919),
                                    Convert.ToString(Convert.ToUInt16(current[ResourceStringTable.ReadString(285743)])), separator
                                });
                            }
                        }
                        else if (instrument == ResourceStringTable.ReadString(285691))
                        {
                            line = string.Concat(new string[] {
                                closeStamp, tradePad, ResourceStringTable.ReadString(2444742),
                                exchangeValue, separator, symbol, separator, expiry, ResourceStringTable.ReadString(2444757),
                                lotText, separator, participant, separator, strike, ResourceStringTable.ReadString(2444877),
                                side, separator, absQty.ToString(), separator, accountValue, ResourceStringTable.ReadString(2444801),
                                dealer, separator, price, ResourceStringTable.ReadString(2444757),
                                branch, ResourceStringTable.ReadString(2444757),
                                closeDate, ResourceStringTable.ReadString(2444584), closeDate, ResourceStringTable.ReadString(2444584),
                                closeStamp, orderPad, ResourceStringTable.ReadString(2444906),
                                closeDate, ResourceStringTable.ReadString(2445164),
                                Convert.ToString(Convert.ToUInt16(current[ResourceStringTable.ReadString(285743)]))
                            });
                        }
                        else if (uploadFlag)
                        {
                            bool firstTrade = Convert.ToInt16(current[ResourceStringTable.ReadString(2444246)]) == 1;
                            string tradePadTrimmed = tradeNumber.ToString().Trim().PadLeft(7, '0');
                            string orderPadTrimmed = orderNumber.ToString().Trim().PadLeft(7, '0');
                            line = string.Concat(new string[] {
                                closeStamp, tradePadTrimmed, closeDay, ResourceStringTable.ReadString(2445195),
                                exchangeValue, separator, Convert.ToString(current[ResourceStringTable.ReadString(2083553)]), separator,
                                expiry, separator, lotText, separator, participant, ResourceStringTable.ReadString(2444383),
                                tradeQty < 0d ? (firstTrade ? Convert.ToString(current[ResourceStringTable.ReadString(2445206)]) : price) : "", separator,
                                tradeQty > 0d ? (firstTrade ? Convert.ToString(current[ResourceStringTable.ReadString(2445206)]) : price) : "", separator,
                                accountValue, separator, closeDate, ResourceStringTable.ReadString(2444584),
                                absQty.ToString(), ResourceStringTable.ReadString(2445243),
                                tradeQty < 0d ? branch : "", separator,
                                tradeQty > 0d ? branch : "", ResourceStringTable.ReadString(2445252),
                                tradeQty < 0d ? price : "", separator,
                                tradeQty > 0d ? price : "", separator,
                                closeStamp, orderPadTrimmed, separator,
                                closeStamp, orderPadTrimmed, separator,
                                tradeQty < 0d ? (firstTrade ? Convert.ToString(current[ResourceStringTable.ReadString(2444808)]) : dealer) : "", separator,
                                tradeQty > 0d ? (firstTrade ? Convert.ToString(current[ResourceStringTable.ReadString(2444808)]) : dealer) : "", separator,
                                tradeQty < 0d ? strike : "", separator,
                                tradeQty > 0d ? strike : "", ResourceStringTable.ReadString(2445287),
                                closeStamp, ResourceStringTable.ReadString(2445296)
                            });
                        }
                        else
                        {
                            line = string.Concat(new string[] {
                                closeStamp, tradeNumber.ToString().Trim().PadLeft(7, '0'), ResourceStringTable.ReadString(2083544),
                                exchangeValue, separator, symbol, separator, expiry, separator,
                                lotText, separator, participant, separator, strike, ResourceStringTable.ReadString(2445111),
                                branch, ResourceStringTable.ReadString(2445132),
                                side, separator, absQty.ToString(), separator, accountValue, ResourceStringTable.ReadString(2444801),
                                dealer, separator, price, ResourceStringTable.ReadString(2445315),
                                closeDate, ResourceStringTable.ReadString(2444584), closeDate, ResourceStringTable.ReadString(2444584),
                                closeStamp, orderNumber.ToString().Trim().PadLeft(7, '0'), ResourceStringTable.ReadString(2445346),
                                closeDate, ResourceStringTable.ReadString(2444584),
                                Convert.ToString(current[ResourceStringTable.ReadString(285743)]), separator
                            });
                        }
                    }
                    writer.WriteLine(line);
                }
                closeoutTable.AcceptChanges();
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                if (writer != null)
                {
                    writer.Close();
                }
                resultSet.Tables.Add(closeoutTable);
                resultSet.Tables.Add(fileTable);
                return resultSet;
            }
            catch (Exception error)
            {
                int lineNumber = 0;
                if (Regex.IsMatch(error.StackTrace, ResourceStringTable.ReadString(16693)) && (Regex.Match(error.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0))
                {
                    int.TryParse(Regex.Match(error.StackTrace.Substring(error.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6), "\\d+").Value, out lineNumber);
                }
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + error.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(16783) + Convert.ToString(lineNumber);
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                loVelmera.WriteToErrorLog(ResourceStringTable.ReadString(2437246), error.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, format);
                if (writer != null)
                {
                    writer.Close();
                }
                return null;
            }
        }
    }
}
