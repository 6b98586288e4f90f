namespace Advertising.Interfaces
{
    public interface IBannerProvider
    {
    }
}
