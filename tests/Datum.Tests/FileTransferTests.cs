/*
 * Runs the upload and download helpers of ftpservertransfer.WebRequestput against a live local FTP
 * server. FtpServer is an xUnit class fixture, built once for the test class. It picks a free
 * port, launches pyftpdlib serving a temporary root and waits until the port accepts connections;
 * when the class is done it kills the process and deletes the root. Each test gets its own local
 * folder and writes the connection settings into cinmaster through Login. It then calls a helper
 * and reads the outcome from the session's gcErrormessage ("Y" on success) and from the files on
 * either side.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Datum.Tests
{
    // A real FTP server on 127.0.0.1 (Debian's python3-pyftpdlib) on a free port, for the
    // FTP path of ftpservertransfer.WebRequestput; stopped when the tests end.
    public sealed class FtpServer : IDisposable
    {
        public readonly int Port;
        /// <summary>
        /// A GUID-named folder per fixture, so repeated runs never share files.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "datum_ftp_" + Guid.NewGuid().ToString("N"));
        private readonly Process moProcess;

        public FtpServer()
        {
            Directory.CreateDirectory(Path.Combine(Root, "in"));
            // Binding to port 0 makes the system assign a free port, which is read and then
            // released for the server to take.
            TcpListener loListener = new TcpListener(IPAddress.Loopback, 0);
            loListener.Start();
            Port = ((IPEndPoint)loListener.LocalEndpoint).Port;
            loListener.Stop();
            // -w allows uploads, -d serves Root, and -u and -P set the only account, whose user
            // and password the tests pass back through cinmaster.
            moProcess = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                "-m pyftpdlib -i 127.0.0.1 -p " + Port + " -w -d " + Root + " -u user -P pass")
                { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            moProcess.ErrorDataReceived += (s, e) => { };
            // Both output streams are redirected, so they are read asynchronously to keep the
            // child from stalling on a full pipe; the lines are discarded.
            moProcess.BeginErrorReadLine();
            moProcess.BeginOutputReadLine();
            // Polls up to 100 times at 100 ms, about ten seconds, until a TCP connect succeeds.
            // Returning from inside the loop is the success path; falling out of it throws.
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", Port)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new Exception("pyftpdlib did not start on port " + Port);
        }

        public void Dispose()
        {
            // The check avoids killing a process that has already exited, and WaitForExit lets the
            // process end before its root folder is deleted.
            if (!moProcess.HasExited) moProcess.Kill();
            moProcess.WaitForExit();
            Directory.Delete(Root, true);
        }
    }

    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own mcLocal folder and
    /// Dispose removes it, while the shared server lives on.
    /// </summary>
    public class FileTransferTests : IClassFixture<FtpServer>, IDisposable
    {
        private readonly FtpServer moFtp;
        private readonly string mcLocal = Path.Combine(Path.GetTempPath(), "datum_local_" + Guid.NewGuid().ToString("N"));

        public FileTransferTests(FtpServer toFtp)
        {
            moFtp = toFtp;
            Directory.CreateDirectory(mcLocal);
        }

        public void Dispose()
        {
            Directory.Delete(mcLocal, true);
        }

        // The data connection rows: firm 0001 (the login's) this year and last year, firm 0002, and a DIE firm without a host.
        private Velmera.branomex Login(string tcHost, string tcUser, string tcPassword, int tnPort)
        {
            // Resets the three settings tables and fills them. The rows of firm 0001 for the older
            // year and of firm 0002 point at hosts under .invalid, so using any row but the login
            // firm's current one would fail to connect. The host, user, password and port go into
            // fname, frmname2, frmname3 and port, and a null host or user is written as SQL null.
            // The DIE01 row has no host but does have the test server's port.
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec("delete from cinmaster;\ndelete from sequence;\ndelete from sparemst;\n"
                + "insert into sequence (firmid, firmnumber, financialyear) values (1, '0001', '20242025'), (2, '0002', '20242025'), (3, 'DIE01', '20242025');\n"
                + "insert into cinmaster (firmid, yrgroup, fname, frmname2, frmname3, port) values (1, '2024', " + (tcHost == null ? "null" : "'" + tcHost + "'")
                + ", " + (tcUser == null ? "null" : "'" + tcUser + "'") + ", '" + tcPassword + "', " + tnPort + "),"
                + " (1, '2023', 'old.invalid', 'old', 'old', 21), (2, '2024', 'other.invalid', 'other', 'other', 21),"
                + " (3, '2024', null, 'user', 'pass', " + moFtp.Port + ");");
            return loVelmera;
        }

        private string Local(string tcName, string tcText = null)
        {
            string lcPath = Path.Combine(mcLocal, tcName);
            // With no text, the path is only named, for a file the helper under test is to create.
            if (tcText != null) File.WriteAllText(lcPath, tcText);
            return lcPath;
        }

        [Fact]
        public void Serverfileupload_puts_each_file_on_the_firms_ftp_server()
        {
            Velmera.branomex loVelmera = Login("127.0.0.1", "user", "pass", moFtp.Port);
            // The third argument is the remote name, which need not match the local one: bill2.txt
            // lands as B2.txt.
            ftpservertransfer.WebRequestput.Serverfileupload("/in", Local("bill1.txt", "bill one"), "bill1.txt", loVelmera);
            Assert.Equal("Y", loVelmera.gcErrormessage);
            ftpservertransfer.WebRequestput.Serverfileupload("/in", Local("bill2.txt", "bill two"), "B2.txt", loVelmera);
            Assert.Equal("Y", loVelmera.gcErrormessage);
            // Reading straight from the server root proves each upload landed under /in with its
            // content intact.
            Assert.Equal("bill one", File.ReadAllText(Path.Combine(moFtp.Root, "in", "bill1.txt")));
            Assert.Equal("bill two", File.ReadAllText(Path.Combine(moFtp.Root, "in", "B2.txt")));
        }

        [Fact]
        public void Serverfiledownload_writes_the_named_file_or_the_file_in_the_folder()
        {
            File.WriteAllText(Path.Combine(moFtp.Root, "contract1.txt"), "contract one");
            File.WriteAllText(Path.Combine(moFtp.Root, "contract2.txt"), "contract two");
            Velmera.branomex loVelmera = Login("127.0.0.1", "user", "pass", moFtp.Port);
            // With a local file name given, the download is written to that path.
            ftpservertransfer.WebRequestput.Serverfiledownload("", "contract1.txt", mcLocal + "/", Local("c1.txt"), loVelmera);
            Assert.Equal("Y", loVelmera.gcErrormessage);
            Assert.Equal("contract one", File.ReadAllText(Local("c1.txt")));
            // With an empty local name, the file is written into the local folder under its remote
            // name.
            ftpservertransfer.WebRequestput.Serverfiledownload("", "contract2.txt", mcLocal + "/", "", loVelmera);
            Assert.Equal("Y", loVelmera.gcErrormessage);
            Assert.Equal("contract two", File.ReadAllText(Local("contract2.txt")));
            // Arbitrary bytes compared byte for byte, so any text conversion during the transfer
            // would fail the test.
            byte[] laBytes = { 0x50, 0x4B, 0x03, 0x04, 0xFF, 0x00, 0xC3, 0x28 };
            File.WriteAllBytes(Path.Combine(moFtp.Root, "contract3.zip"), laBytes);
            ftpservertransfer.WebRequestput.Serverfiledownload("", "contract3.zip", mcLocal + "/", "", loVelmera);
            Assert.Equal("Y", loVelmera.gcErrormessage);
            Assert.Equal(laBytes, File.ReadAllBytes(Local("contract3.zip")));
        }

        // DIE/JAN/WHA firms download over SFTP from the sparemst address: the refused licence is reported, not "Y".
        [Fact]
        public void Serverfiledownload_of_a_DIE_firm_reports_the_sftp_error()
        {
            Velmera.branomex loVelmera = Login("127.0.0.1", "user", "pass", moFtp.Port);
            Db.Exec("insert into sparemst (module_type, submodule_type, key_value) values ('FG', 'MAILING_FTP_ADDRESS', '127.0.0.1'); update cinmaster set fname = 'die.invalid' where firmid = 3;");
            // gcFirmnumber chooses the firm whose settings are read, and changing it after Login
            // keeps the same open session.
            loVelmera.gcFirmnumber = "DIE01";
            ftpservertransfer.WebRequestput.Serverfiledownload("", "contract1.txt", mcLocal + "/", "", loVelmera);
            // Instead of "Y", the message carries the SFTP component's own error text.
            Assert.StartsWith("aaaa2 UnlockComponent", loVelmera.gcErrormessage);
        }

        // DIE/JAN/WHA firms take the FTP address from sparemst when cinmaster holds none.
        [Fact]
        public void Serverfileupload_of_a_DIE_firm_takes_the_address_from_sparemst()
        {
            Velmera.branomex loVelmera = Login("127.0.0.1", "user", "pass", moFtp.Port);
            // The firm's cinmaster host is null, so the upload can only reach the server through
            // the MAILING_FTP_ADDRESS value.
            Db.Exec("insert into sparemst (module_type, submodule_type, key_value) values ('FG', 'MAILING_FTP_ADDRESS', '127.0.0.1'), ('FG', 'PRINTER_PATH', '/tmp');");
            loVelmera.gcFirmnumber = "DIE01";
            ftpservertransfer.WebRequestput.Serverfileupload("/in", Local("die.txt", "die bill"), "die.txt", loVelmera);
            Assert.Equal("Y", loVelmera.gcErrormessage);
            Assert.Equal("die bill", File.ReadAllText(Path.Combine(moFtp.Root, "in", "die.txt")));
        }

        [Fact]
        public void CopyFileusingSFTP_stops_at_the_refused_licence()
        {
            // Port 22 in cinmaster is what routes the later Serverfileupload call to SFTP.
            Velmera.branomex loVelmera = Login("127.0.0.1", "user", "pass", 22);
            // Called directly, the SFTP copy reports the fixed upload error.
            ftpservertransfer.WebRequestput.CopyFileusingSFTP("/in", Local("s1.txt", "sftp"), "s1.txt", 22, "127.0.0.1", "user", "pass", loVelmera);
            Assert.Equal("Error while Uploading file!Please Report to EvraTia", loVelmera.gcErrormessage);
            // port 22 in cinmaster sends Serverfileupload the same way, and nothing lands
            ftpservertransfer.WebRequestput.Serverfileupload("/in", Local("s2.txt", "sftp"), "s2.txt", loVelmera);
            Assert.Equal("Error while Uploading file!Please Report to EvraTia", loVelmera.gcErrormessage);
            Assert.False(File.Exists(Path.Combine(moFtp.Root, "in", "s2.txt")));
        }

        [Fact]
        public void Missing_ftp_settings_are_asked_for()
        {
            // A null user is enough for the settings check to refuse, before any connection is
            // tried.
            Velmera.branomex loVelmera = Login("127.0.0.1", null, "pass", moFtp.Port);
            ftpservertransfer.WebRequestput.Serverfileupload("/in", Local("m.txt", "m"), "m.txt", loVelmera);
            Assert.Equal("Please enter Data connection FTP,PORT,UNAME,PASSWORD values !!", loVelmera.gcErrormessage);
            // Likewise, a null host stops the download with the same message.
            loVelmera = Login(null, "user", "pass", moFtp.Port);
            ftpservertransfer.WebRequestput.Serverfiledownload("", "m.txt", mcLocal + "/", "", loVelmera);
            Assert.Equal("Please enter Data connection FTP,PORT,UNAME,PASSWORD values !!", loVelmera.gcErrormessage);
        }

        // WriteToErrorLog runs after the message is set: it needs the registry keys db/start gives Mono (branch i04).
        [Fact]
        public void A_server_that_refuses_gives_the_error_and_closes_the_connection()
        {
            // Only the password differs from the server's account, so the FTP login is rejected.
            Velmera.branomex loVelmera = Login("127.0.0.1", "user", "wrong", moFtp.Port);
            ftpservertransfer.WebRequestput.Serverfileupload("/in", Local("r.txt", "r"), "r.txt", loVelmera);
            Assert.StartsWith("Error running ftpservertransfer.Serverfileupload. Report to EvraTia. ", loVelmera.gcErrormessage);
            // Even after the failure, the session's database connection ends closed.
            Assert.Equal(System.Data.ConnectionState.Closed, loVelmera.gcConn.State);
            // The download on the same session fails with the same prefixed message.
            ftpservertransfer.WebRequestput.Serverfiledownload("", "nofile.txt", mcLocal + "/", Local("n.txt"), loVelmera);
            Assert.StartsWith("Error running ftpservertransfer.Serverfileupload. Report to EvraTia. ", loVelmera.gcErrormessage);
            // Nothing from the refused upload reached the server.
            Assert.False(File.Exists(Path.Combine(moFtp.Root, "in", "r.txt")));
        }
    }
}
