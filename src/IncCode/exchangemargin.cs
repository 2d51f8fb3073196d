using CommonFunctions;
using spanmarginclient;

namespace spanmargin
{
    public partial class exchangemargin
    {
        public exchangemargin()
        {
        }
    }
}
