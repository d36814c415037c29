using System;
using LiteDB;

namespace QuaveRen.Client.Core.Data.Storage.Internals
{
    /// <summary>
    /// The one LiteDatabase on the client's database file, shared by all storages.
    /// </summary>
    internal static class Database
    {
        private static readonly Lazy<LiteDatabase> Instance =
            new Lazy<LiteDatabase>(() => new LiteDatabase(ConnectionStringBuilder.Build()));

        public static LiteDatabase Shared => Instance.Value;
    }
}
