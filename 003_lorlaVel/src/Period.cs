// ReSharper disable once CheckNamespace
namespace lorlaVel
{
    public enum Period : byte
    {
        Now = 0,
        Hourly,
        Daily,
        Weekly,
        Monthly,
        Quarterly,
        Yearly
    }
}
