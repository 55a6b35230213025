using System;

namespace GooglePlayGames
{
    /// <summary>
    /// A client which is used to fetch OAuth tokens when needed. A token is
    /// implicitly used when calling the asserting identity calls, such as:
    /// GetAccessToken, GetEmail and GetIdToken.
    /// </summary>
    internal interface TokenClient
    {
        /// <summary>
        /// Gets the email of authenticated account. This sets the account name
        /// for the default client and will clear any tokens and reset the global
        /// client.
        /// </summary>
        string GetEmail();

        /// <summary>
        /// Gets an access token for the authenticated account and the specified
        /// scopes (OAuth token).
        /// </summary>
        string GetAccessToken();

        /// <summary>
        /// Gets the Id token for the authenticated account. This is
        /// suitable for server-side authentication with a backend.
        /// </summary>
        /// <param name="serverClientId">The requesting server's client ID.</param>
        /// <param name="idTokenCallback">The callback to return the token, possibly null.</param>
        void GetIdToken(string serverClientId, Action<string> idTokenCallback);

        /// <summary>
        /// Sets the rationale to use for the OAuth consent if needed.
        /// </summary>
        /// <param name="rationale">Rationale.</param>
        void SetRationale(string rationale);
    }
}
