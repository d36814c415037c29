/*
 * Keeps card numbers in the shared LiteDB database. The list lives in the cardnumbers collection
 * and never holds a number twice. The one extra number sits under a fixed id in the settings
 * collection, which PersistentLoginTokenStorage shares for its own document.
 */
using System.Collections.Generic;
using System.Linq;
using LiteDB;
using QuaveRen.Client.Core.Data.Storage.Internals;

namespace QuaveRen.Client.Core.Data.Storage
{
    /// <summary>
    /// Card numbers in LiteDB: a list in the order they were added, and a single one.
    /// </summary>
    public class CardNumberStorage : ICardNumberStorage
    {
        private const string SingleCardNumberId = "single-card-number";

        private readonly LiteDatabase _database;

        public static CardNumberStorage PersistentStorage()
        {
            return new CardNumberStorage(Database.Shared);
        }

        private CardNumberStorage(LiteDatabase database)
        {
            _database = database;
        }

        private ILiteCollection<BsonDocument> CardNumbers => _database.GetCollection("cardnumbers", BsonAutoId.Int32);

        private ILiteCollection<BsonDocument> Settings => _database.GetCollection("settings");

        public List<string> GetAllCardNumbers()
        {
            return CardNumbers.FindAll().Select(d => d["Number"].AsString).ToList();
        }

        public void AddCardNumber(string number)
        {
            // Adding a number that is already stored does nothing, so it is never listed twice.
            if (CardNumbers.Exists(Query.EQ("Number", number)))
            {
                return;
            }
            CardNumbers.Insert(new BsonDocument { ["Number"] = number });
        }

        public void RemoveCardNumber(string number)
        {
            // Removes every matching entry; removing a number that is not in the list is no error.
            CardNumbers.DeleteMany(Query.EQ("Number", number));
        }

        public string GetSingleCardNumber()
        {
            var document = Settings.FindById(SingleCardNumberId);
            // Gives null until SetSingleCardNumber has run at least once.
            return document?["Value"].AsString;
        }

        public void SetSingleCardNumber(string number)
        {
            // Upsert replaces the one stored value on every call.
            Settings.Upsert(new BsonDocument { ["_id"] = SingleCardNumberId, ["Value"] = number });
        }
    }
}
