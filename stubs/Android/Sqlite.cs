// Stand-in for Mono.Data.Sqlite, over Microsoft.Data.Sqlite.
namespace Mono.Data.Sqlite
{
    public class SqliteConnection : Microsoft.Data.Sqlite.SqliteConnection
    {
        /// <summary>
        /// Pooling is off, matching Mono.Data.Sqlite.
        /// </summary>
        public SqliteConnection(string connectionString) : base(connectionString + ";Pooling=False") { }

        public static void CreateFile(string databaseFileName) => System.IO.File.WriteAllBytes(databaseFileName, new byte[0]);
    }
}
