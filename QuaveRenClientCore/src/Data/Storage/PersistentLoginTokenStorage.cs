/*
 * Stores one login token as a document in the shared settings collection, so it survives restarts.
 * Get returns null when no token is stored.
 */
using LiteDB;
using QuaveRen.Client.Core.Data.Models;
using QuaveRen.Client.Core.Data.Storage.Internals;

namespace QuaveRen.Client.Core.Data.Storage
{
    /// <summary>
    /// Keeps the login token in LiteDB, across restarts
    /// </summary>
    public class PersistentLoginTokenStorage : ILoginTokenStorage
    {
        private const string LoginTokenId = "ipp-login-token";

        private ILiteCollection<BsonDocument> Settings => Database.Shared.GetCollection("settings");

        public LoginToken GetIppLoginToken()
        {
            var document = Settings.FindById(LoginTokenId);
            return document == null ? null : new LoginToken(document["Login"].AsString, document["Token"].AsString);
        }

        public void SetIppLoginToken(LoginToken token)
        {
            // A null token deletes the document; IppHttpClient relies on this to forget a token
            // after a 401.
            if (token == null)
            {
                Settings.Delete(LoginTokenId);
                return;
            }
            Settings.Upsert(new BsonDocument { ["_id"] = LoginTokenId, ["Login"] = token.Login, ["Token"] = token.Token });
        }
    }
}
