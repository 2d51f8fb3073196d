/*
 * Gives globaldetails a public parameterless constructor whose body is empty.
 */
using System.Security.Cryptography;

namespace globalreports
{
    public partial class  globaldetails
    {

        public globaldetails()
	    {
	    }
    }
}
