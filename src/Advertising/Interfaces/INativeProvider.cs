namespace Advertising.Interfaces
{
    public interface INativeProvider
    {
    }
}
