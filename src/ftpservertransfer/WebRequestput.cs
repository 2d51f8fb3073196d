/*
 * Moves a file between this machine and a firm's remote server, over plain FTP or over SFTP.
 * Serverfileupload and Serverfiledownload read the host, user, password and port for the current
 * firm and financial year from cinmaster through the shared Oracle connection in branomex. For
 * some firms they replace the host with a value from sparemst, then pick a transport: upload uses
 * CopyFileusingSFTP for ports 22 and 999, download uses SecureCopy2 for certain firm prefixes or a
 * blank host, and every other case uses FtpWebRequest. Results come back only through
 * branomex.gcErrormessage, where "Y" means success and any other text is an error for the user. On
 * an exception each method closes the shared connection when it is open and writes an error log
 * entry.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Net;
using Oracle.DataAccess.Client;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft;
using System.Data.SqlClient;
namespace ftpservertransfer
{
   /// <summary>
   /// Holds only static transfer methods, all of which report through the branomex object passed in
   /// rather than through return values.
   /// </summary>
   public class WebRequestput
    {
       /// <summary>
       /// Empty constructor; every method is static, so callers never need an instance.
       /// </summary>
       public WebRequestput()
        {
        }


       //Code for Uploading a file to FTP
        public static void Serverfileupload(string tcOutputlocation, string tcSourcefile,string tcFilename,Velmera.branomex lobranomex)
        {
                // These are declared outside the try so they exist before the lookup fills them;
                // they stay empty or zero if a validation check returns early.
                string lcUsername2 = string.Empty;
                string lcPassword2 = string.Empty;
                int lnPort=0;
                string lcHostaddress = string.Empty;
                try
                {
                DataTable loDatatable = new DataTable();
                string lcQuery = string.Empty;
                // Gets the connection settings for the firm whose firmnumber matches, limited to
                // the current financial year; fname is the host, frmname2 the user, frmname3 the
                // password.
                lcQuery = "select fname, frmname2,frmname3, port from  cinmaster"
                    + " where firmid in ";
                lcQuery = lcQuery + "(select firmid from sequence where firmnumber = :firmnumber) "
                    + " and yrgroup = :yrgroup";
                OracleCommand loCommand = new OracleCommand(lcQuery, lobranomex.gcConn);
                // ODP.NET binds parameters by position unless BindByName is set, so this makes the
                // :firmnumber and :yrgroup names match the Add calls below.
                loCommand.BindByName = true;
                loCommand.Parameters.Add("firmnumber", lobranomex.gcFirmnumber);
                // yrgroup is bound as text, so a financial year of 2024 is compared as "2024".
                loCommand.Parameters.Add("yrgroup", Convert.ToString(lobranomex.gnFinancialyear));
                lobranomex.moDataadapter = new OracleDataAdapter(loCommand);
                lobranomex.moDataadapter.Fill(loDatatable);
                
                // A firm number shorter than three characters makes Substring throw, and the
                // method then ends in the catch block. Zero rows from the query also throw at
                // Rows[0]; with several rows, only the first is used.
                if(lobranomex.gcFirmnumber.Substring(0,3)=="DIE" || lobranomex.gcFirmnumber.Substring(0,3)=="JAN" || lobranomex.gcFirmnumber.Substring(0,3)=="WHA")
                {
                    if (string.IsNullOrEmpty(System.Convert.ToString(loDatatable.Rows[0]["frmname2"])) || string.IsNullOrEmpty(System.Convert.ToString(loDatatable.Rows[0]["frmname3"])) || Convert.ToDouble(loDatatable.Rows[0]["port"]) == 0)
                    {
                        // Returning here leaves no transfer attempted; the caller sees this text
                        // instead of "Y".
                        lobranomex.gcErrormessage = "Please enter Data connection FTP,PORT,UNAME,PASSWORD values !!";
                        return;
                    }
                }
                else if (string.IsNullOrEmpty(System.Convert.ToString(loDatatable.Rows[0]["fname"])) || string.IsNullOrEmpty(System.Convert.ToString(loDatatable.Rows[0]["frmname2"])) || (string.IsNullOrEmpty(System.Convert.ToString(loDatatable.Rows[0]["frmname3"]))) || Convert.ToDouble(loDatatable.Rows[0]["port"]) == 0)
                {
                    lobranomex.gcErrormessage = "Please enter Data connection FTP,PORT,UNAME,PASSWORD values !!";
                    return;
                }

                lcHostaddress = System.Convert.ToString(loDatatable.Rows[0]["fname"]);
                // User and password are trimmed but the host is not; the trim happens only where
                // the FTP URL is built.
                lcUsername2 = System.Convert.ToString(loDatatable.Rows[0]["frmname2"]).Trim();
                lcPassword2 = System.Convert.ToString(loDatatable.Rows[0]["frmname3"]).Trim();
                lnPort = Convert.ToInt32(loDatatable.Rows[0]["port"]);

                // Replaces the host with the MAILING_FTP_ADDRESS setting when that row exists and
                // is not blank; otherwise the cinmaster host is kept, even if it is empty.
                if (lobranomex.gcFirmnumber.Substring(0, 3) == "DIE" || lobranomex.gcFirmnumber.Substring(0, 3) == "JAN" || lobranomex.gcFirmnumber.Substring(0, 3) == "WHA")
                {
                    // Clear drops the cinmaster rows so that Rows[0] below refers to the sparemst
                    // result.
                    loDatatable.Clear();
                    lcQuery = "Select key_value as fname from sparemst where module_type='FG' and submodule_type='MAILING_FTP_ADDRESS'";
                    lobranomex.moDataadapter = new OracleDataAdapter(lcQuery, lobranomex.gcConn);
                    lobranomex.moDataadapter.Fill(loDatatable);

                    if (loDatatable.Rows.Count > 0)
                    {
                        if (Convert.ToString(loDatatable.Rows[0]["fname"]).Trim() != "")
                        {
                            lcHostaddress = System.Convert.ToString(loDatatable.Rows[0]["fname"]);
                        }
                    }
                }

                // The transport depends only on the port: 22 or 999 goes over SFTP, any other
                // value over FTP.
                if (lnPort == 22 || lnPort == 999)
                {
                    // The remote path is tcOutputlocation trimmed plus "/" plus the name, e.g.
                    // "/out" and "a.csv" give "/out/a.csv".
                    CopyFileusingSFTP(tcOutputlocation, tcSourcefile, tcOutputlocation.Trim() + "/" + tcFilename, lnPort, lcHostaddress, lcUsername2, lcPassword2, lobranomex);
                    // CopyFileusingSFTP sets gcErrormessage on every path it can take, so the
                    // string is never empty here and Substring(0,1) is safe. An error text is left
                    // as it is for the caller.
                    if (lobranomex.gcErrormessage.Substring(0, 1) == "Y")
                    {
                        lobranomex.gcErrormessage = "Y";
                        return;
                    }
                }
                else
                {
                    FtpWebRequest request = (FtpWebRequest)WebRequest.Create("ftp://" + lcHostaddress.Trim() + ":" + lnPort + tcOutputlocation.Trim() + "/" + tcFilename);
                    request.Method = WebRequestMethods.Ftp.UploadFile;
                    // Ten minutes, in milliseconds.
                    request.Timeout = 600000;
                    request.Credentials = new NetworkCredential(lcUsername2, lcPassword2);

                    // The whole file is read into memory so its length can be sent as
                    // ContentLength before any bytes are written.
                    byte[] fileContents = File.ReadAllBytes(tcSourcefile);
                    request.ContentLength = fileContents.Length;

                    Stream requestStream = request.GetRequestStream();
                    requestStream.Write(fileContents, 0, fileContents.Length);
                    requestStream.Close();

                    // GetResponse completes the upload and surfaces a server rejection as a
                    // WebException, which lands in the catch.
                    FtpWebResponse response = (FtpWebResponse)request.GetResponse();

                    response.Close();
                    // "Y" is set only after the server has answered.
                    lobranomex.gcErrormessage = "Y";
                }
            }
            catch (Exception loError)
            {
                int lnLinenumber = 0;

                // With no Multiline option, $ anchors at the end of the trace, so the number comes
                // from the last frame, which is this method's own because the exception is caught
                // here. Without debug symbols there is no ":line" text and the number stays 0.
                if (System.Text.RegularExpressions.Regex.IsMatch(loError.StackTrace, @":line\s+(\d+)$"))
                {
                    if (Microsoft.VisualBasic.Conversion.Val(System.Text.RegularExpressions.Regex.Match(loError.StackTrace, @":line\s+(\d+)$").Index) > 0)
                    {
                        lnLinenumber = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(loError.StackTrace, @":line\s+(\d+)$").Groups[1].Value);
                    }
                }

                // GetCurrentMethod adds the name of the method that is running to the message.
                lobranomex.gcErrormessage = "Error running ftpservertransfer.Serverfileupload. Report to EvraTia. "
                  + loError.Message + Environment.NewLine + "Error in: "
                  + System.Reflection.MethodBase.GetCurrentMethod().Name + " Error on Line "
                  + lnLinenumber;

                // The shared connection is closed on any failure, so later database work through
                // branomex has to reopen it.
                if (lobranomex.gcConn.State == System.Data.ConnectionState.Open)
                {
                    lobranomex.gcConn.Close();
                }

                // Writes the stack trace and the composed message to the log, tagged with the firm
                // and with the user id joined to the login IP.
                lobranomex.WriteToErrorLog("CIN Serverupload File", loError.StackTrace, lobranomex.gcErrormessage, lobranomex.gcFirmnumber, lobranomex.gcUserid + lobranomex.gcLoginipaddress, "");
            }
        }

       /// <summary>
       /// Downloads the remote file named by source into the local path target over SFTP, using
       /// Chilkat. It sets gcErrormessage to "Y" on success, or to the failing step's LastErrorText
       /// after a short prefix.
       /// </summary>
       private static void SecureCopy2(string source, string target, string host, int port, string username, string password,Velmera.branomex lobranomex)
       {
           Chilkat.SFtp sftp = new Chilkat.SFtp();

           bool success = false;
           try
           {
               // The Chilkat component has to be unlocked before use. A failure here records the
               // error text but does not return; later steps either fail and set their own message
               // or succeed and set "Y".
               success = sftp.UnlockComponent("CHILKAT_UNLOCK_CODE");
               if (!success)
               {
                   lobranomex.gcErrormessage = "aaaa2 " + sftp.LastErrorText;
               }

               //  Set some timeouts, in milliseconds:
               sftp.ConnectTimeoutMs = 500000;
               // Connect timeout is 500 seconds and idle timeout 1000 seconds.
               sftp.IdleTimeoutMs = 1000000;

               //  Connect to the SSH server.
               //  The standard SSH port = 22
               //  The hostname may be a hostname or IP address.
               string hostname;
               hostname = host;
               // An empty host stops before any network call; the port is not checked, despite the
               // wording of the message.
               if (string.IsNullOrEmpty(host))
               {
                   lobranomex.gcErrormessage = "Port Number or IP Address Empty";
                   return;
           
               }
               // The port is passed through from cinmaster unchanged, so it need not be 22.
               success = sftp.Connect(hostname, port);
               if (!success)
               {
                   lobranomex.gcErrormessage = "aaaa2 " + sftp.LastErrorText;
                   return;
                  
               }

               //  Authenticate with the SSH server using a password.
               success = sftp.AuthenticatePw(username, password);
               if (!success)
               {
                   lobranomex.gcErrormessage = "aaaa2 " + sftp.LastErrorText;
                   return;
                 
               }

               //  After authenticating, the SFTP subsystem must be initialized:
               success = sftp.InitializeSftp();
               if (!success)
               {
                   lobranomex.gcErrormessage = "ddd " + sftp.LastErrorText;
                   return;
                   
               }

               //  Download the file from the SSH server to the local file.
               success = sftp.DownloadFileByName(source, target);
               if (!success)
               {
                   lobranomex.gcErrormessage = "fff " + sftp.LastErrorText;
                   return;
               
               }
        
               lobranomex.gcErrormessage = "Y";
           
           }
           catch (Exception loError)
           {
               int lnLinenumber = 0;

               if (System.Text.RegularExpressions.Regex.IsMatch(loError.StackTrace, @":line\s+(\d+)$"))
               {
                   if (Microsoft.VisualBasic.Conversion.Val(System.Text.RegularExpressions.Regex.Match(loError.StackTrace, @":line\s+(\d+)$").Index) > 0)
                   {
                       lnLinenumber = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(loError.StackTrace, @":line\s+(\d+)$").Groups[1].Value);
                   }
               }

               lobranomex.gcErrormessage = "Error running ftpservertransfer.Serverfileupload. Report to EvraTia. "
                 + loError.Message + Environment.NewLine + "Error in: "
                 + System.Reflection.MethodBase.GetCurrentMethod().Name + " Error on Line "
                 + lnLinenumber;

               if (lobranomex.gcConn.State == System.Data.ConnectionState.Open)
               {
                   lobranomex.gcConn.Close();
               }

               // Logged under the download label, since this method only downloads.
               lobranomex.WriteToErrorLog("CIN Serverdownlaod File", loError.StackTrace, lobranomex.gcErrormessage, lobranomex.gcFirmnumber, lobranomex.gcUserid + lobranomex.gcLoginipaddress, "");
           }
       }



       #region Serverfiledownload
        /// <summary>
        /// Downloads tcFilename from the firm's server and writes it to tcWritefilename when that
        /// is not blank, otherwise to tcFilepath + tcFilename. Success or failure is reported
        /// through lobranomex.gcErrormessage.
        /// </summary>
        public static void Serverfiledownload(string tcSourcefile, string tcFilename,string tcFilepath, string tcWritefilename,Velmera.branomex lobranomex)
        {
            string lcUsername2 = string.Empty;
            string lcPassword2 = string.Empty;
            int lnPort = 0;
                string lcHostaddress = string.Empty;
                try
                {
                    DataTable loDatatable = new DataTable();
                    string lcQuery = string.Empty;
                    // Same cinmaster lookup as the upload, keyed by firm number and financial
                    // year.
                    lcQuery = "select fname, frmname2,frmname3, port from  cinmaster"
                    + " where firmid in ";
                    lcQuery = lcQuery + "(select firmid from sequence where firmnumber = :firmnumber) "
                    + " and yrgroup = :yrgroup";
                    OracleCommand loCommand = new OracleCommand(lcQuery, lobranomex.gcConn);
                    loCommand.BindByName = true;
                    loCommand.Parameters.Add("firmnumber", lobranomex.gcFirmnumber);
                    loCommand.Parameters.Add("yrgroup", Convert.ToString(lobranomex.gnFinancialyear));
                    lobranomex.moDataadapter = new OracleDataAdapter(loCommand);
                    lobranomex.moDataadapter.Fill(loDatatable);


                    // Unlike the upload, all four settings are required here for every firm,
                    // including the prefixed ones.
                    if (string.IsNullOrEmpty(System.Convert.ToString(loDatatable.Rows[0]["fname"])) || string.IsNullOrEmpty(System.Convert.ToString(loDatatable.Rows[0]["frmname2"])) || (string.IsNullOrEmpty(System.Convert.ToString(loDatatable.Rows[0]["frmname3"]))) || Convert.ToDouble(loDatatable.Rows[0]["port"]) == 0)
                    {
                        lobranomex.gcErrormessage = "Please enter Data connection FTP,PORT,UNAME,PASSWORD values !!";
                        return;
                    }


                    lcHostaddress = System.Convert.ToString(loDatatable.Rows[0]["fname"]);
                    lcUsername2 = System.Convert.ToString(loDatatable.Rows[0]["frmname2"]).Trim();
                    lcPassword2 = System.Convert.ToString(loDatatable.Rows[0]["frmname3"]).Trim();
                    lnPort = Convert.ToInt32(loDatatable.Rows[0]["port"]);

                        // fname can still be whitespace-only after the IsNullOrEmpty check above,
                        // so a host of "  " also takes this branch. The choice of SFTP here
                        // depends on the host and prefix, not on the port.
                        if (string.IsNullOrWhiteSpace(lcHostaddress) || (lobranomex.gcFirmnumber.Substring(0, 3) == "DIE" || lobranomex.gcFirmnumber.Substring(0, 3) == "JAN" || lobranomex.gcFirmnumber.Substring(0, 3) == "WHA"))
                        {
                            loDatatable.Clear();
                            lcQuery = "Select key_value as fname from sparemst where module_type='FG' and submodule_type='MAILING_FTP_ADDRESS'";
                            lobranomex.moDataadapter = new OracleDataAdapter(lcQuery, lobranomex.gcConn);
                            lobranomex.moDataadapter.Fill(loDatatable);
                            // If sparemst has no row or a blank value, no transfer runs and
                            // gcErrormessage is not set by this method.
                            if (loDatatable.Rows.Count > 0)
                            {
                                if (Convert.ToString(loDatatable.Rows[0]["fname"]).Trim() != "")
                                {
                                    lcHostaddress = System.Convert.ToString(loDatatable.Rows[0]["fname"]);
                                    // The local target has no separator inserted, so "C:\in\" and
                                    // "a.txt" give "C:\in\a.txt" only if tcFilepath ends with one.
                                    SecureCopy2(tcFilename, string.IsNullOrWhiteSpace(tcWritefilename) ? tcFilepath + tcFilename : tcWritefilename, lcHostaddress, lnPort, lcUsername2, lcPassword2,  lobranomex);


                                }
                            }
                        }
                        else
                        {
                            // The remote path is just "/" plus the name; tcFilepath is used only
                            // for the local copy.
                            string lcServerAddress = "ftp://" + lcHostaddress.Trim() + ":" + lnPort + "/" + tcFilename;

                            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(lcServerAddress);
                            request.Method = WebRequestMethods.Ftp.DownloadFile;


                            StreamWriter lofileObj = null;

                            request.Credentials = new NetworkCredential(lcUsername2, lcPassword2);
                            // Binary mode keeps the bytes unchanged instead of translating line
                            // endings.
                            request.UseBinary = true;
                            FtpWebResponse response = (FtpWebResponse)request.GetResponse();

                            Stream responseStream = response.GetResponseStream();

                            if (!string.IsNullOrWhiteSpace(tcWritefilename))
                            {
                                // Creating the StreamWriter creates or overwrites the local file.
                                lofileObj = new StreamWriter(tcWritefilename);
                            }
                            else
                            {
                                lofileObj = new StreamWriter(tcFilepath + tcFilename);
                            }
                            // Copying into BaseStream writes the raw bytes and skips the writer's
                            // text encoding; Close then releases the file.
                            responseStream.CopyTo(lofileObj.BaseStream);
                            lofileObj.Close();
                            // "Y" is set once the local file is closed, before the response is
                            // closed.
                            lobranomex.gcErrormessage = "Y";

                            response.Close();
                        }
            }
            catch (Exception loError)
            {
                int lnLinenumber = 0;

                if (System.Text.RegularExpressions.Regex.IsMatch(loError.StackTrace, @":line\s+(\d+)$"))
                {
                    if (Microsoft.VisualBasic.Conversion.Val(System.Text.RegularExpressions.Regex.Match(loError.StackTrace, @":line\s+(\d+)$").Index) > 0)
                    {
                        lnLinenumber = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(loError.StackTrace, @":line\s+(\d+)$").Groups[1].Value);
                    }
                }

                lobranomex.gcErrormessage = "Error running ftpservertransfer.Serverfileupload. Report to EvraTia. "
                  + loError.Message + Environment.NewLine + "Error in: "
                  + System.Reflection.MethodBase.GetCurrentMethod().Name + " Error on Line "
                  + lnLinenumber;

                if (lobranomex.gcConn.State == System.Data.ConnectionState.Open)
                {
                    lobranomex.gcConn.Close();
                }

                lobranomex.WriteToErrorLog("CIN Serverdownlaod File", loError.StackTrace, lobranomex.gcErrormessage, lobranomex.gcFirmnumber, lobranomex.gcUserid + lobranomex.gcLoginipaddress, "");
            }
        }
       #endregion



        /// <summary>
        /// Uploads lcSourceFile to lcTargetFile over SFTP with Chilkat; tcOutputlocation is not
        /// used in the body. Each failing step writes LastErrorText to the error log and sets one
        /// generic message, while success sets "Y".
        /// </summary>
        public static void CopyFileusingSFTP(String tcOutputlocation, String lcSourceFile, String lcTargetFile, int tnPortnumber, String tcServeripaddress,
        String tcUsername, String tcPassword,Velmera.branomex lobranomex)
        {
            Chilkat.SFtp sftp = new Chilkat.SFtp();

            bool success = false;
            // Holds the remote file handle that is opened, written and then closed below.
            string handle = "";

            try
            {
                success = sftp.UnlockComponent("CHILKAT_UNLOCK_CODE");
                if (!success)
                {
                     // The unlock result is checked here and this method returns on failure,
                     // unlike SecureCopy2.
                     lobranomex.WriteToErrorLog("CIN Serverupload File",sftp.LastErrorText, sftp.LastErrorText, lobranomex.gcFirmnumber, lobranomex.gcUserid + lobranomex.gcLoginipaddress, "");
                     lobranomex.gcErrormessage = "Error while Uploading file!Please Report to EvraTia";
                     return;
                }

                //  Set some timeouts, in milliseconds:
                sftp.ConnectTimeoutMs = 500000;
                sftp.IdleTimeoutMs = 1000000;

                //  Connect to the SSH server.
                //  The standard SSH port = 22
                //  The hostname may be a hostname or IP address.
                if (string.IsNullOrEmpty(tcServeripaddress))
                {
                    lobranomex.gcErrormessage = "Port Number or IP Address Empty";
                    return;
                }
                success = sftp.Connect(tcServeripaddress, tnPortnumber);
                if (!success)
                {
                     lobranomex.WriteToErrorLog("CIN Serverupload File",sftp.LastErrorText, sftp.LastErrorText, lobranomex.gcFirmnumber, lobranomex.gcUserid + lobranomex.gcLoginipaddress, "");
                     lobranomex.gcErrormessage = "Error while Uploading file!Please Report to EvraTia";
                    return;
                }

                //  Authenticate with the SSH server using a password.
                success = sftp.AuthenticatePw(tcUsername, tcPassword);
                if (!success)
                {
                     lobranomex.WriteToErrorLog("CIN Serverupload File",sftp.LastErrorText, sftp.LastErrorText, lobranomex.gcFirmnumber, lobranomex.gcUserid + lobranomex.gcLoginipaddress, "");
                     lobranomex.gcErrormessage = "Error while Uploading file!Please Report to EvraTia";
                    return;
                }

                //  After authenticating, the SFTP subsystem must be initialized:
                success = sftp.InitializeSftp();
                if (!success)
                {
                     lobranomex.WriteToErrorLog("CIN Serverupload File",sftp.LastErrorText, sftp.LastErrorText, lobranomex.gcFirmnumber, lobranomex.gcUserid + lobranomex.gcLoginipaddress, "");
                     lobranomex.gcErrormessage = "Error while Uploading file!Please Report to EvraTia";
                    return;
                }

                //  Open a file on the server for writing.
                handle = sftp.OpenFile(lcTargetFile, "writeOnly", "createTruncate");
                // Chilkat signals a failed open with a null handle rather than with a false
                // result.
                if (handle == null)
                {
                     lobranomex.WriteToErrorLog("CIN Serverupload File",sftp.LastErrorText, sftp.LastErrorText, lobranomex.gcFirmnumber, lobranomex.gcUserid + lobranomex.gcLoginipaddress, "");
                     lobranomex.gcErrormessage = "Error while Uploading file!Please Report to EvraTia";
                    return;
                }

                //  Upload from the local file to the SSH server..
                success = sftp.UploadFile(handle, lcSourceFile);
                if (!success)
                {
                     lobranomex.WriteToErrorLog("CIN Serverupload File",sftp.LastErrorText, sftp.LastErrorText, lobranomex.gcFirmnumber, lobranomex.gcUserid + lobranomex.gcLoginipaddress, "");
                     lobranomex.gcErrormessage = "Error while Uploading file!Please Report to EvraTia";
                    return;
                }

                //  Close the file.
                success = sftp.CloseHandle(handle);
                if (!success)
                {
                     lobranomex.WriteToErrorLog("CIN Serverupload File",sftp.LastErrorText, sftp.LastErrorText, lobranomex.gcFirmnumber, lobranomex.gcUserid + lobranomex.gcLoginipaddress, "");
                     lobranomex.gcErrormessage = "Error while Uploading file!Please Report to EvraTia";
                    return;
                }

                lobranomex.gcErrormessage = "Y";


            }
            catch (Exception loError)
            {
                int lnLinenumber = 0;

                if (System.Text.RegularExpressions.Regex.IsMatch(loError.StackTrace, @":line\s+(\d+)$"))
                {
                    if (Microsoft.VisualBasic.Conversion.Val(System.Text.RegularExpressions.Regex.Match(loError.StackTrace, @":line\s+(\d+)$").Index) > 0)
                    {
                        lnLinenumber = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(loError.StackTrace, @":line\s+(\d+)$").Groups[1].Value);
                    }
                }

                lobranomex.gcErrormessage = "Error running ftpservertransfer.Serverfileupload. Report to EvraTia. "
                  + loError.Message + Environment.NewLine + "Error in: "
                  + System.Reflection.MethodBase.GetCurrentMethod().Name + " Error on Line "
                  + lnLinenumber;

                // As in the other methods, the shared Oracle connection is closed even though this
                // method never uses it.
                if (lobranomex.gcConn.State == System.Data.ConnectionState.Open)
                {
                    lobranomex.gcConn.Close();
                }

                lobranomex.WriteToErrorLog("CIN Serverdownlaod File", loError.StackTrace, lobranomex.gcErrormessage, lobranomex.gcFirmnumber, lobranomex.gcUserid + lobranomex.gcLoginipaddress, "");
            }
     
        }
    }
}
