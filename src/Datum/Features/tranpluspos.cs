namespace tranpluspos
{
    public partial class tranposplus
    {
    }
}
