using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// The keys for GetImageByteArray and GetText are asset names. GetAvailableAssetNames lists the
    /// ones this ad offers.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        // Returns the template ID of this custom native template ad as a string.
        String GetTemplateId();

        // Returns the image bytes for a specific key.
        byte[] GetImageByteArray(string key);

        // Returns a list of string that represents the available assets
        List<String> GetAvailableAssetNames();

        // Returns the string for a specific key.
        String GetText(string key);

        // Performs a custom click on the named asset.
        void PerformClick(String assetName);

        // Records that the ad has been shown.
        void RecordImpression();
    }
}
