using Oracle.DataAccess.Client;
using System.Net.Mail;
using System.Security.Authentication;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;




namespace beneficiaryholding
{
    public partial class benholding
    {
    }
}
