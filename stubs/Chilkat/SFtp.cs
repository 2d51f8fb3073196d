// Stand-in for Chilkat's SFtp class (ChilkatDotNet4), a paid, licence-locked library that
// cannot be had here. Like a licence server that says no, UnlockComponent always refuses,
// and every later call fails with that reason in LastErrorText. Only the members that
// src/ftpservertransfer/WebRequestput.cs calls are here.
namespace Chilkat
{
    public class SFtp
    {
        private const string NotUnlocked = "UnlockComponent: the Chilkat licence was refused; this component is not unlocked.";

        public string LastErrorText { get; private set; } = "";
        public int ConnectTimeoutMs { get; set; }
        public int IdleTimeoutMs { get; set; }

        public bool UnlockComponent(string unlockCode)
        {
            LastErrorText = NotUnlocked;
            return false;
        }

        private bool Refuse()
        {
            LastErrorText = NotUnlocked;
            return false;
        }

        public bool Connect(string hostname, int port) { return Refuse(); }
        public bool AuthenticatePw(string login, string password) { return Refuse(); }
        public bool InitializeSftp() { return Refuse(); }
        public bool DownloadFileByName(string remoteFilePath, string localFilePath) { return Refuse(); }
        public bool UploadFile(string handle, string fromLocalFilePath) { return Refuse(); }
        public bool CloseHandle(string handle) { return Refuse(); }

        public string OpenFile(string remotePath, string access, string createDisposition)
        {
            Refuse();
            return null;
        }
    }
}
