namespace Clientwisedetails
{
    // Messages of the client-wise detail reports; a success message starts with "No".
    internal static class CommonConstants
    {
        /// <summary>
        /// Set only by the connection check at the start of each report method; that method never
        /// opens the connection itself.
        /// </summary>
        public const string CON_CONNECTION_OPEN_FAIL = "Connection to the Database could not be established - ERROR:99";
        /// <summary>
        /// Set when a report is started from a 32-bit process on a 64-bit operating system.
        /// </summary>
        public const string CON_REPORT_CLICK_ISSUE = "Running the Application in Admin Mode - Error Code 205";
        public const string CON_NO_RECORDS_FOUND = "No Records Found";
        /// <summary>
        /// The row count is appended, e.g. "No of Records fetched = 12".
        /// </summary>
        public const string CON_RECORD_FOUND = "No of Records fetched = ";
        public const string CON_REPORT_SELECTION_ERROR = "Error in Report Selection";
    }
}
