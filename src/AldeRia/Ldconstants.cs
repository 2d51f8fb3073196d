/*
 * Two fixed message texts, each ending in an error code: a failed database connection (99) and
 * running in admin mode (205).
 */
namespace AldeRia
{
    // Messages shared by the AldeRia lookups.
    internal static class Ldconstants
    {
        public const string ConnectionOpenError = "Connection to the Database could not be established - ERROR:99";
        public const string Applicationisnotinthe64bitmode = "Running the Application in Admin Mode - Error Code 205";
    }
}
