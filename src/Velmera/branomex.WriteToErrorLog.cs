/*
 * Two methods of the partial class branomex, with error reporting and a market-rate query sharing
 * the fields gcErrormessage, gcConn and gcFirmnumber. WriteToErrorLog appends a block of text to
 * logfiles\errorlog.txt under the application base directory: the caller's message, stack trace,
 * title, user and SQL, plus environment and registry details about the machine. Closingmarketrate
 * checks the shared Oracle connection and the process bitness, then builds a CREATE OR REPLACE
 * VIEW statement for vw_getmarketrate in one of four variants and runs it through an
 * OracleDataAdapter. It closes gcConn on every exit except the early not-open return, so callers
 * must reopen the connection before each call. Failures are reported through gcErrormessage and a
 * null return rather than by rethrowing, and the query method's catch hands its details to
 * WriteToErrorLog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;
using Oracle.DataAccess.Client;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using System.Data.Common;
using System.Reflection;

namespace Velmera
{
    public partial class branomex
    {

        /// <summary>
        ///log every error in this log file errorlog.txt
        ///while catching a generic exception
        /// please provide the tcm essage which is catched by exception .
        ///and the tcstktrace i.e. exception.StackTrace
        ///and the tctitle.for instance self.name
        ///so before providing tcstktrace the exception e has to be known before "catch(System.Exception e)
        /// </summary>
        /// <param name="tcMessage"></param>
        /// <param name="tcStkTrace"></param>
        /// <param name="tcTitle"></param>

        /// <summary>
        /// put notes in a log file including machine name,
        /// number of cores, operating system,
        /// working set, etc
        /// </summary>
        public void WriteToErrorLog(string tcMessage, string tcStkTrace, String tcTitle, string tcFirmnumber, string tcUserlogin, string tcSqlquery)
        {

            // Every failure while writing the log, such as a missing registry key or a locked
            // file, ends in the catch below. It sets gcErrormessage and does not throw, so a
            // logging failure never reaches the caller.
            try
            {

                // The folder is built by string concatenation, which works because BaseDirectory
                // normally ends with a separator, giving "<base>\logfiles".
                if (System.IO.Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "logfiles") == false)
                {
                    System.IO.Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "logfiles");
                }

                // Opening with OpenOrCreate and closing at once only makes sure errorlog.txt
                // exists before the append stream below opens it.
                FileStream fsl = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "logfiles\\errorlog.txt", FileMode.OpenOrCreate, FileAccess.ReadWrite);
                StreamWriter slw = new StreamWriter(fsl);
                slw.Close();
                fsl.Close();
                // These values are read fresh on every call, so each log entry shows the process
                // state at the moment it was written.
                string machinename = Environment.MachineName;
                int noOfCores = Environment.ProcessorCount;
                string os = Environment.OSVersion.ToString();
                long memory = Environment.WorkingSet;
                bool isShutdown = Environment.HasShutdownStarted;
                string currentUsername = Environment.UserName;

                // This is the working set again, read from the Process object as a 64-bit value.
                // It is printed under the same "Work Size" label as the Environment.WorkingSet
                // value above.
                long RAMUsed = System.Diagnostics.Process.GetCurrentProcess().WorkingSet64;

                // Append mode with FileShare.ReadWrite adds this entry after earlier ones and lets
                // other readers or writers keep the file open at the same time.
                FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "logfiles\\errorlog.txt", FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                StreamWriter sw = new StreamWriter(fs);
                sw.WriteLine("-----------------------------------------------------------------------------");
                sw.WriteLine("User Login : " + tcUserlogin);
                sw.WriteLine("Title : " + tcTitle);
                sw.WriteLine("Message  : " + tcMessage);
                sw.WriteLine("Stack Trace  : " + tcStkTrace);
                sw.WriteLine("Machine Name  :" + machinename);
                sw.WriteLine("No of Cores :" + noOfCores);
                sw.WriteLine("Operating System  :" + os);
                sw.WriteLine("Work Size  :" + memory);
                sw.WriteLine("Is Shut Down : " + (isShutdown ? "True" : "False"));
                sw.WriteLine("Username  :" + currentUsername);
                sw.WriteLine("SQL Query : " + tcSqlquery);
                sw.WriteLine("Work Size  :" + RAMUsed.ToString());

                // The registry reads that follow return null from OpenSubKey when a key is absent.
                // GetValue on null then throws, which sends control to the catch with the entry
                // only partly built.
                RegistryKey rk2 = Microsoft.Win32.Registry.LocalMachine;
                rk2 = rk2.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography");
                object MachineGuid = rk2.GetValue("MachineGuid");
                // The value is passed as a format argument after the label string rather than
                // concatenated to it.
                sw.WriteLine("MachineGUID  :", MachineGuid);


                RegistryKey rk2a = Microsoft.Win32.Registry.LocalMachine;
                rk2a = rk2a.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography");
                object CryptographyValue = rk2a.GetValue("Value");
                sw.WriteLine("Cryptography Value  :", CryptographyValue);


                RegistryKey rk3 = Microsoft.Win32.Registry.LocalMachine;
                // Because this is a verbatim string, the doubled backslash after SYSTEM is kept as
                // two characters in the key path.
                rk3 = rk3.OpenSubKey(@"SYSTEM\\ControlSet001\Services\Disk\Enum");
                object Disk_Enum = rk3.GetValue("0");
                sw.WriteLine(@"SYSTEM\\ControlSet001\Services\Disk\Enum :" , Disk_Enum);


                RegistryKey rk4 = Microsoft.Win32.Registry.LocalMachine;
                rk4 = rk4.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                object SystemRoot = rk4.GetValue("SystemRoot");
                sw.WriteLine("SystemRoot  :", SystemRoot);


                RegistryKey rk5 = Microsoft.Win32.Registry.LocalMachine;
                rk5 = rk5.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                object ProductId = rk5.GetValue("ProductId");
                sw.WriteLine("ProductId : " , ProductId);

                // DateTime.Now gives local time, formatted with the current culture.
                sw.WriteLine("Date & Time:" + DateTime.Now.ToString());

                sw.WriteLine("-------------------------------Ram Problem----------------------------------");

                // The writer is closed before its FileStream so buffered text is flushed to the
                // file first.
                sw.Close();
                fs.Close();
            }
            catch (System.Exception exc)
            {
                // lcLineno stays empty unless the stack trace contains "line" at some position
                // other than zero.
                string lcLineno = string.Empty;

                if (System.Text.RegularExpressions.Regex.IsMatch(exc.StackTrace, "line"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(exc.StackTrace, "line").Index > 0)
                    {
                        // Everything after offset 6 from the start of "line" is kept as text,
                        // including any later stack frames, and appended to the message.
                        lcLineno = exc.StackTrace.Substring((exc.StackTrace.IndexOf("line", 0) + 6));
                    }
                }


                // GetCurrentMethod reports the name of this method, so the message names
                // WriteToErrorLog itself, not the method whose error was being logged.
                gcErrormessage = "Error: " + exc.Message + Environment.NewLine + "Function Name: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " ; Return Code: " + lcLineno;
            }
        }




        /// <summary>
        /// PROVIDES the closing currencies
        /// tlderivatives asks for whether to fetch in derivative currencies as well.
        /// </summary>
        /// <param name="tndatasessionid"></param>
        /// <param name="tlDerivatives"></param>
        /// <param name="tnAngleselection"></param>
        /// <returns></returns>
        public DataTable Closingmarketrate(int tndatasessionid, bool tlDerivatives, int tnAngleselection)
        {



            // lcsql is declared outside the try so the catch can pass whatever statement was built
            // to the error log. It stays empty if the failure happens before any SQL is assembled.
            string lcsql = "";
            DataTable loClosingrate;
            try
            {



                // gcConn must already be open. This exit leaves the connection untouched, unlike
                // every later return.
                if (gcConn.State != ConnectionState.Open)
                {
                    gcErrormessage = "Connectionerror";
                    return null;
                }
                // A 32-bit process on a 64-bit OS is rejected, and the connection is closed before
                // returning null.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (Environment.Is64BitProcess == false)
                    {
                        gcErrormessage = "32Bit Process 64 Bit Operating System";
                        if (gcConn.State == ConnectionState.Open)
                        {
                            gcConn.Close();
                        }
                        return null;
                    }
                }
              
                loClosingrate = new DataTable();
                // A value of 1 builds the view over all firms. Any other value limits it to the
                // firm in gcFirmnumber.
                if (tnAngleselection == 1)
                {
                    // Without derivatives the view omits the ptfsycldelta column. The other
                    // columns match the derivatives variant.
                    if (!tlDerivatives)
                    {
                        lcsql = " create or replace   view vw_getmarketrate as ";
                        lcsql = lcsql + "   select company.dataprovider_key as equity_key, ";
                        // Each numeric column is rounded to 4 decimals and turned into
                        // fixed-format text. For example, 12.345678 becomes "12.3457", padded to
                        // the width of the mask.
                        lcsql = lcsql + "   To_Char(Round(c_val,4),'9999999999999999.9999') as c_val, ";
                        lcsql = lcsql + "   To_Char(Round(c_price,4),'9999999999999999.9999') as c_price, ";
                        lcsql = lcsql + "   To_Char(Round(weeks_high,4),'9999999999999999.9999') as weeks_high  ,  ";
                        lcsql = lcsql + "   To_Char(Round(weeks_low,4),'9999999999999999.9999') as weeks_low ,  ";
                        lcsql = lcsql + "   To_Char(Round(ldfxrate,4),'9999999999999999.9999') as ldfxrate, ";
                        lcsql = lcsql + "   To_char(c.emr_tstamp,'dd-MM-yyyy hh:mi:ss','nls_date_language=english') emrts, ";
                        // The fundamentals table is outer-joined, so equities without a
                        // fundamentals row get 0 for each sector and activity code instead of
                        // null.
                        lcsql = lcsql + "   To_Char(Round(nvl(m.trbc_sector, 0), 0), '9999999999999999') AS trbc_sector, ";
                        lcsql = lcsql + "   To_Char(Round(nvl(m.trbc_industry_gp, 0), 0), '9999999999999999') AS trbc_industry_gp, ";
                        lcsql = lcsql + "   To_Char(Round(nvl(m.trbc_industry, 0), 0), '9999999999999999') AS trbc_industry, ";
                        lcsql = lcsql + "   To_Char(Round(nvl(m.trbc_activity, 0), 0), '9999999999999999') AS trbc_activity, ";
                        lcsql = lcsql + "   To_Char(Round(nvl(m.msci_sectorcode, 0), 0), '9999999999999999') AS msci_sectorcode, ";
                        lcsql = lcsql + "   To_Char(Round(nvl(m.msci_activitycode, 0), 0), '9999999999999999') AS msci_activitycode, ";
                        lcsql = lcsql + "   ac_conv.get_isocode_name(company.ccy1_bcode) ISOCODE ";
                        lcsql = lcsql + "        ,company.ccy1_bcode CURR_ID ";
                        lcsql = lcsql + "   from ";
                        lcsql = lcsql + "   md_history_ccy c, md_dataprovider_key company, md_cu_fundamentalfd m ";
                        // The (+) markers make md_cu_fundamentalfd optional, while the history and
                        // data-provider rows must match on firm, session and equity key.
                        lcsql = lcsql + "  where c.firmnumber = company.firmnumber and c.session_key = company.session_key and c.equity_key = company.equity_key and c.firmnumber = m.firmnumber(+) and c.session_key = m.session_key(+) and c.equity_key = m.equity_key(+) ";
                        lcsql = lcsql + "  order by c.equity_key ";
                    }
                    else
                    {
                        // The derivatives variant adds ptfsycldelta as the first numeric column.
                        // Otherwise it keeps the same joins and ordering as the non-derivatives
                        // variant.
                        lcsql = "create or replace view vw_getmarketrate as    select m.Equity_key,";
                        lcsql = lcsql + "    To_Char(Round(ptfsycldelta,4),'9999999999999999.9999') as ptfsycldelta, ";
                        lcsql = lcsql + "    To_Char(Round(c_val,4),'9999999999999999.9999') as c_val,    To_Char(Round(c_price,4),'9999999999999999.9999') as c_price,";
                        lcsql = lcsql + "    To_Char(Round(weeks_high,4),'9999999999999999.9999') as weeks_high ,    To_Char(Round(weeks_low,4),'9999999999999999.9999') as weeks_low,";
                        lcsql = lcsql + "    To_Char(Round(ldfxrate,4),'9999999999999999.9999') as ldfxrate,    To_char(m.emr_tstamp,'dd-MM-yyyy hh:mi:ss','nls_date_language=english') as emrts,";
                        lcsql = lcsql + "    To_Char(Round(nvl(cu.trbc_sector, 0), 0), '9999999999999999') AS trbc_sector,    To_Char(Round(nvl(cu.trbc_industry_gp, 0), 0), '9999999999999999') AS trbc_industry_gp,";
                        lcsql = lcsql + "    To_Char(Round(nvl(cu.trbc_industry, 0), 0), '9999999999999999') AS trbc_industry,    To_Char(Round(nvl(cu.trbc_activity, 0), 0), '9999999999999999') AS trbc_activity,";
                        lcsql = lcsql + "    To_Char(Round(nvl(cu.msci_sectorcode, 0), 0), '9999999999999999') AS msci_sectorcode,    To_Char(Round(nvl(cu.msci_activitycode, 0), 0), '9999999999999999') AS msci_activitycode,";
                        lcsql = lcsql + "    ac_conv.get_isocode_name(CCY1_BCODE) ISOCODE,    CCY1_BCODE CURR_ID ";
                        lcsql = lcsql + "    from md_history_ccy m, md_dataprovider_key fd, md_cu_fundamentalfd cu    Where m.FIRMNUMBER = fd.FIRMNUMBER    And m.SESSION_KEY = fd.SESSION_KEY    And m.EQUITY_KEY = fd.EQUITY_KEY";
                        lcsql = lcsql + "    And m.FIRMNUMBER = cu.FIRMNUMBER(+)    And m.SESSION_KEY = cu.SESSION_KEY(+)    And m.EQUITY_KEY = cu.EQUITY_KEY(+)    order by m.equity_key";
                    }

                }
                else
                {
                    long lnFirmnumber;
                    // gcFirmnumber must parse as a long. Text such as "12A" or an empty string
                    // ends here with "Invalid firm number" and a closed connection.
                    if (!long.TryParse(gcFirmnumber, out lnFirmnumber))
                    {
                        gcErrormessage = "Invalid firm number";
                        if (gcConn.State == ConnectionState.Open)
                        {
                            gcConn.Close();
                        }
                        return null;
                    }
                    if (!tlDerivatives)
                    {
                        lcsql = "create or replace view vw_getmarketrate as	 select c_data.equity_key,";
                        lcsql = lcsql + "	 To_Char(Round(c_val,4),'9999999999999999.9999') as c_val,	 To_Char(Round(c_price,4),'9999999999999999.9999') as c_price,";
                        lcsql = lcsql + "	 To_Char(Round(weeks_high,4),'9999999999999999.9999') as weeks_high,	 To_Char(Round(weeks_low,4),'9999999999999999.9999') as weeks_low,";
                        lcsql = lcsql + "	 To_Char(Round(ldfxrate,4),'9999999999999999.9999') as ldfxrate,	 To_char(m.emr_tstamp,'dd-MM-yyyy hh:mi:ss','nls_date_language=english')  as emrts,";
                        lcsql = lcsql + "	 To_Char(Round(nvl(m.trbc_sector, 0), 0), '9999999999999999') as trbc_sector,	 To_Char(Round(nvl(m.trbc_industry_gp, 0), 0), '9999999999999999') AS trbc_industry_gp,";
                        lcsql = lcsql + "    To_Char(Round(nvl(m.trbc_industry, 0), 0), '9999999999999999') AS trbc_industry,	 To_Char(Round(nvl(m.trbc_activity, 0), 0), '9999999999999999') AS trbc_activity,";
                        lcsql = lcsql + "	 To_Char(Round(nvl(m.msci_sectorcode, 0), 0), '9999999999999999') AS msci_sectorcode,	 To_Char(Round(nvl(m.msci_activitycode, 0), 0), '9999999999999999') AS msci_activitycode,	 ac_conv.get_isocode_name(m.ccy1_bcode) isocode,	 m.ccy1_bcode curr_id";
                        lcsql = lcsql + "	 from md_history_ccy c_data, md_dataprovider_key m, md_cu_fundamentalfd md	 where c_data.firmnumber = m.firmnumber	 and c_data.session_key = m.session_key	 and c_data.equity_key = m.equity_key	 and c_data.firmnumber = md.firmnumber(+)	 and c_data.session_key = md.session_key(+)	 and c_data.equity_key = md.equity_key(+)";
                        // Only the parsed long is put into the SQL, so the firm filter contains
                        // digits and at most a sign. nvl never sees null here because a literal is
                        // always supplied.
                        lcsql = lcsql + "	 and c_data.firmnumber = nvl(" + lnFirmnumber + ",0)";
                        lcsql = lcsql + "	 order by m.equity_key";
                    }
                    else
                    {
                        // This is the single-firm variant with derivatives, identical to the
                        // branch above apart from the added ptfsycldelta column.
                        lcsql = "create or replace view vw_getmarketrate as	 select c_data.equity_key,";
                        lcsql = lcsql + "    To_Char(Round(ptfsycldelta,4),'9999999999999999.9999') as ptfsycldelta, ";
                        lcsql = lcsql + "	 To_Char(Round(c_val,4),'9999999999999999.9999') as c_val,	 To_Char(Round(c_price,4),'9999999999999999.9999') as c_price,";
                        lcsql = lcsql + "	 To_Char(Round(weeks_high,4),'9999999999999999.9999') as weeks_high,	 To_Char(Round(weeks_low,4),'9999999999999999.9999') as weeks_low,";
                        lcsql = lcsql + "	 To_Char(Round(ldfxrate,4),'9999999999999999.9999') as ldfxrate,	 To_char(m.emr_tstamp,'dd-MM-yyyy hh:mi:ss','nls_date_language=english')  as emrts,";
                        lcsql = lcsql + "	 To_Char(Round(nvl(m.trbc_sector, 0), 0), '9999999999999999') as trbc_sector,	 To_Char(Round(nvl(m.trbc_industry_gp, 0), 0), '9999999999999999') AS trbc_industry_gp,";
                        lcsql = lcsql + "    To_Char(Round(nvl(m.trbc_industry, 0), 0), '9999999999999999') AS trbc_industry,	 To_Char(Round(nvl(m.trbc_activity, 0), 0), '9999999999999999') AS trbc_activity,";
                        lcsql = lcsql + "	 To_Char(Round(nvl(m.msci_sectorcode, 0), 0), '9999999999999999') AS msci_sectorcode,	 To_Char(Round(nvl(m.msci_activitycode, 0), 0), '9999999999999999') AS msci_activitycode,	 ac_conv.get_isocode_name(m.ccy1_bcode) isocode,	 m.ccy1_bcode curr_id";
                        lcsql = lcsql + "	 from md_history_ccy c_data, md_dataprovider_key m, md_cu_fundamentalfd md	 where c_data.firmnumber = m.firmnumber	 and c_data.session_key = m.session_key	 and c_data.equity_key = m.equity_key	 and c_data.firmnumber = md.firmnumber(+)	 and c_data.session_key = md.session_key(+)	 and c_data.equity_key = md.equity_key(+)";
                        lcsql = lcsql + "	 and c_data.firmnumber = nvl(" + lnFirmnumber + ",0)";
                        lcsql = lcsql + "	 order by m.equity_key";
                    }
                }

                // The assembled statement is passed as the adapter's select command, and Fill
                // fills loClosingrate from what the database returns for it.
                moDataadapter = new OracleDataAdapter(lcsql, gcConn);
                moDataadapter.Fill(loClosingrate);
                // On success gcErrormessage holds the row count, for example "count is 0", rather
                // than an error text.
                gcErrormessage = "count is " + loClosingrate.Rows.Count.ToString();
                // The shared connection is closed after a successful fill, so the next call finds
                // it closed unless the caller reopens it.
                if (gcConn.State == ConnectionState.Open)
                {
                    gcConn.Close();
                }
                return loClosingrate;

            }
            catch (System.Exception exc)
            {
                // lnLineno stays 0 unless "line" occurs in the stack trace after position zero.
                int lnLineno = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(exc.StackTrace, "line"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(exc.StackTrace, "line").Index > 0)
                    {
                        lnLineno = Convert.ToInt32(Conversion.Val(exc.StackTrace.Substring((exc.StackTrace.IndexOf("line", 0) + 5))));
                    }
                }
                gcErrormessage = "Error: " + exc.Message + Environment.NewLine + "Function Name: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " ; Return Code: " + lnLineno;
                // The arguments fill WriteToErrorLog's parameters in order: the fixed text lands
                // in the message field, the composed error text in the title, "admin" in the user
                // login and the failed statement in the SQL field.
                WriteToErrorLog("Stats-VelmeRa", exc.StackTrace, gcErrormessage, gcFirmnumber, "admin", lcsql);
                if (gcConn.State == ConnectionState.Open)
                {
                    gcConn.Close();
                }
                // The connection is closed and null is returned, so callers must check for null
                // and read gcErrormessage for the reason.
                return null;
            }
        }




    }
}
