namespace Velmera
{
    // Error descriptions shared by the Velmera callers.
    public static class ClsErrorDescription
    {
        public const string OConnectionfailed = "Connection to the Database could not be established - ERROR:99";
        public const string ONot64bitProcess = "Running the Application in Admin Mode - Error Code 205";
    }
}
