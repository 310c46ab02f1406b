namespace WeltaVex.Advertising.Models
{
    /// <summary>
    /// Kind of ad; BaseAd names its renderer object after it, e.g. "BannerRenderer".
    /// </summary>
    public enum AdCategory
    {
        Banner,
        Fullscreen,
        Triangle
    }
}
