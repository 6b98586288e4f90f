namespace Advertising.Enums
{
    /// <summary>
    /// HorizontalBottomCenter is the default value, 0.
    /// </summary>
    public enum BannerPosition
    {
        HorizontalBottomCenter,
        HorizontalTopCenter,
        VerticalLeftCenter,
        VerticalRightCenter
    }
}
