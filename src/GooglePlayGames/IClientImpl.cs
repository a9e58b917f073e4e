using System;
using GooglePlayGames.OurUtils;
using GooglePlayGames.Native.PInvoke;
using UnityEngine;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    /// <summary>
    /// Interface used to create the clients and implementation objects
    /// used in Play Games.
    /// </summary>
    internal interface IClientImpl
    {
        /// <summary>
        /// Returns a platform configuration that describes the execution runtime
        /// and how to call back into managed code.
        /// </summary>
        PlatformConfiguration CreatePlatformConfiguration(
            PlayGamesClientConfiguration clientConfig);

        /// <summary>
        /// Create a TokenClient for fetching local authentication-related
        /// information (like the OAuth2 tokens).
        /// </summary>
        /// <param name="reset">Whether to clear local cache.</param>
        TokenClient CreateTokenClient(bool reset);
        
        /// <summary>
        /// Fetches stats for the user.
        /// </summary>
        /// <param name="apiClientPtr">Reference to the platform specific API Client</param>
        /// <param name="callback">Callback.</param>
        void GetPlayerStats(IntPtr apiClientPtr, System.Action<CommonStatusCodes, PlayerStats> callback);

        /// <summary>
        /// Sets the gravity for popups in android
        /// </summary>
        /// <param name="apiClient">Reference to the platform specific API.</param>
        /// <param name="gravity">Gravity.</param>
        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);
    }
}
