namespace Advertising.Enums
{
    /// <summary>
    /// Has no members, so values come only from casts such as 0.
    /// </summary>
    public enum BannerPlace
    {
    }
}
