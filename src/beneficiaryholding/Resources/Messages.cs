/*
 * Three fixed message texts: a failed database connection (code 99), running in admin mode (code
 * 205), and an exception prefix that ends in a space.
 */
namespace beneficiaryholding.Resources
{
    // Messages of the beneficiary holding reports.
    internal static class Messages
    {
        public const string gERRDBCONOPEN = "Connection to the Database could not be established - ERROR:99";
        public const string gERR_USING_32BIT_WEB_API_FOR_PROCESSING_64BIT_DLL = "Running the Application in Admin Mode - Error Code 205";
        public const string EXCEPTION_OCCURRED = "Exception occurred ";
    }
}
