
/*
 * Declares an empty parameterless constructor for the partial exchangemargin class.
 */
namespace spanmargin
{
    public partial class exchangemargin
    {
        public exchangemargin()
        {
        }
    }
}
