/*
 * Gives the partial class a public parameterless constructor that performs no work.
 */
using Shortage;

namespace Shortage
{
    public partial class Shortdelivery
    {
        public Shortdelivery()
        {
        }
    }
}
