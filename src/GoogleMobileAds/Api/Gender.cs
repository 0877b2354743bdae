namespace GoogleMobileAds.Api
{
    // Genders that can be applied to targeting of a user through
    // NetworkExtras's.
    public enum Gender
    {
        /// <summary>
        /// Unknown is 0, the default when no gender is set.
        /// </summary>
        Unknown = 0,
        Male = 1,
        Female = 2
    }
}
