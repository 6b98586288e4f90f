namespace Advertising.Interfaces
{
    public interface IAdvertiseProvider
    {
    }
}
