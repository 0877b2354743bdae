namespace GoogleMobileAds.Common
{

    public interface IMobileAdsClient
    {
        /// <summary>
        /// Takes the application id string; the volume, mute and pause settings below apply
        /// application-wide.
        /// </summary>
        void Initialize(string appId);

        // Application-level Unity methods.

        // Sets the global application volume.
        void SetApplicationVolume(float volume);

        // Sets whether the global application volume is off or on.
        void SetApplicationMuted(bool muted);

		// Sets whether the application will be paused when in background.
		void SetiOSAppPauseOnBackground(bool pause);

    }
}
