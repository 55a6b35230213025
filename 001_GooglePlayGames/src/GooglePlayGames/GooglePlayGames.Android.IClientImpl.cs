using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
    /// <summary>
    /// Internal factory for the native platform configuration and for token clients.
    /// </summary>
    internal interface IClientImpl
    {
        #region Native Client

        /// <summary>
        /// Builds the configuration used to create the native client.
        /// </summary>
        PlatformConfiguration CreatePlatformConfiguration();
        #endregion

        #region Client
        /// <summary>
        /// Creates the token client which is used to fetch OAuth tokens from the account.
        /// This is owned by the caller meaning its lifetime must be managed by the caller.
        /// </summary>
        /// <param name="reset">If set to <c>true</c> reset the client.</param>
        TokenClient CreateTokenClient(bool reset);
        #endregion
    }
}
