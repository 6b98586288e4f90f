namespace Acme.Interfaces
{
    /// <summary>
    /// Has no members; it only marks a type.
    /// </summary>
    public interface INoAdsStatus
    {
    }
}
