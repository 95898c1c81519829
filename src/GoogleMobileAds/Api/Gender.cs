namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents a gender for targeting.
    /// </summary>
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }
}
