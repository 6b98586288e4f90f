namespace Advertising.Interfaces
{
    public interface IAdvertiseController
    {
    }
}
