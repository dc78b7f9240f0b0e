/*
 * Manages the app's local SQLite database file through a static connection. CreateDatabase creates
 * the file with the Reports and LGNotification tables when it is missing, or just opens it when it
 * exists. The delete and update helpers call ConnectDatabase to get a freshly opened connection,
 * run one command and close it in a finally block. They report failure by returning false rather
 * than throwing. GetID reads through whatever connection is current, so the caller decides its
 * state.
 */
using Android.Database.Sqlite;
using Mono.Data.Sqlite;
using System;
using System.IO;

using System.Data.Common;
using System.Data;
using Android.Nfc;

namespace TelbeRel
{
    /// <summary>
    /// Holds one static SQLite connection to lorbevel.db3 in the app's personal folder and shares it
    /// among all callers.
    /// </summary>
    class DBManager
    {
        /// <summary>
        /// Public and static, so any user sees whatever the last method left behind: open after
        /// ConnectDatabase or CreateDatabase, closed after the delete and update helpers.
        /// </summary>
        public static SqliteConnection connection;
        /// <summary>
        /// Set by DeleteLGNotifications on failure and not cleared on success, so it may still hold
        /// an older error.
        /// </summary>
        public static string errMessage;

        public static void ConnectDatabase()
        {
            // The path is rebuilt the same way in each method, so all of them must agree on the
            // file name.
            String dbPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "lorbevel.db3");
            System.Console.WriteLine("Database already exists");
            // Each call replaces the shared connection, closing the previous one first.
            connection?.Dispose();
            connection = new SqliteConnection("Data Source=" + dbPath);
            connection.Open();

        }

        public static void DeleteDatabase()
        {
            String dbPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "lorbevel.db3");
            // File.Delete does nothing when the file does not exist.
            File.Delete(dbPath);

        }

        public static void CreateDatabase()
        {
            String dbPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "lorbevel.db3");

            // Checked before connecting; it decides between creating the schema and just opening
            // the file.
            bool dbExists = File.Exists(dbPath);
            connection?.Dispose();

            if (!dbExists)
            {
                System.Console.WriteLine("Creating database");

                // CreateFile makes an empty database file; the tables are added by the commands
                // below.
                SqliteConnection.CreateFile(dbPath);

                connection = new SqliteConnection("Data Source=" + dbPath);

                // Reports holds site reports with uploaded and reported flags that default to 0;
                // LGNotification holds question and answer entries with their dates. Dates and
                // times are stored as text.
                string[] commands = {
                                        @" CREATE TABLE [Reports] ( id                      INTEGER PRIMARY KEY AUTOINCREMENT,
                                                site_id                 INTEGER NULL,
                                                site_name               ntext NULL,
                                                site_address            ntext NULL,
                                                guard_id                INTEGER,
                                                schedule_id             INTEGER NULL,
                                                schedule                ntext NULL,
                                                start_time              ntext NULL,
                                                end_time                ntext NULL,
                                                report_start_time       ntext NULL,
                                                report_end_time         ntext NULL,
                                                times                   ntext NULL,
                                                comments                ntext NULL,
                                                photos                  ntext NULL,
                                                relieved_you            ntext NULL,
                                                relieved_you_name       ntext NULL,
                                                report_date             TEXT,
                                                date_added              ntext,
                                                uploaded                INTEGER DEFAULT 0,
                                                type                    INTEGER,
                                                
                                                reported                INTEGER DEFAULT 0,
                                                reported_to             ntext NULL,
                                                reported_to_name        ntext NULL,
                                                reported_to_badge       ntext NULL,
                                                reported_to_division    ntext NULL
                                             );",

                                @" CREATE TABLE [LGNotification] 
                                              ( id                      INTEGER PRIMARY KEY AUTOINCREMENT,
                                                question                ntext NULL,
                                                answer                  ntext NULL,
                                                added_date              ntext NULL,
                                                added_time              ntext NULL,
                                                current_date            ntext NULL
                                             );"

                                    };

                // Left open after the tables are created, as in the branch for an existing file.
                connection.Open();
                foreach (String command in commands)
                {
                    using (var sqliteCommand = connection.CreateCommand())
                    {
                        sqliteCommand.CommandText = command;
                        // CREATE TABLE affects no rows, and the count is not used.
                        int rowcount = sqliteCommand.ExecuteNonQuery();
                        System.Console.WriteLine("\tExecuted " + command);
                    }

                }
            }
            else
            {
                System.Console.WriteLine("Database already exists");

                connection = new SqliteConnection("Data Source=" + dbPath);
                connection.Open();
            }
        }

        /// <summary>
        /// Removes every row of LGNotification. Returns false and stores the error in errMessage on
        /// failure; the connection is closed in either case.
        /// </summary>
        public static bool DeleteLGNotifications()
        {
            try
            {
                ConnectDatabase();
                using (var sqliteCommand = connection.CreateCommand())
                {
                    sqliteCommand.CommandText = @" DELETE FROM [LGNotification] ";
                    int rowcount = sqliteCommand.ExecuteNonQuery();
                }

                return true;
            }
            catch (Exception ex)
            {
                errMessage = ex.ToString();
                return false;
            }
            finally
            {
                // Closing rather than disposing leaves the object for the next ConnectDatabase
                // call to dispose and replace.
                if (connection.State == ConnectionState.Open)
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Marks one report as uploaded by setting its flag to 1. Returns true even when no row has
        /// that id, since the row count is not checked; errors return false without setting
        /// errMessage.
        /// </summary>
        public static bool SetUploaded(string reportID)
        {
            try
            {
                ConnectDatabase();

                using (var sqliteCommand = connection.CreateCommand())
                {
                    sqliteCommand.CommandText = @" UPDATE [Reports] SET 
                                                        [uploaded]          = 1 
                                                        WHERE [id]          = @id";
                    // The id is bound as text; because the column has INTEGER affinity, SQLite
                    // compares numerically, so "5" matches 5.
                    sqliteCommand.Parameters.AddWithValue("@id", reportID);

                    int rowcount = sqliteCommand.ExecuteNonQuery();
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
            finally
            {
                if (connection.State == ConnectionState.Open)
                {
                    connection.Close();
                }
            }


        }

        /// <summary>
        /// Returns the id of the newest report, or 0 when there is none. Uses the shared connection
        /// as it stands, without opening it first.
        /// </summary>
        public static int GetID()
        {
            int myCount = 0;
            using (var sqliteCommand = connection.CreateCommand())
            {
                // IFNULL turns the NULL that MAX gives on an empty table into 0.
                sqliteCommand.CommandText = "SELECT IFNULL(MAX(id), 0) FROM [Reports]";
                // ExecuteScalar yields a 64-bit value; Convert.ToInt32 throws if the id exceeds
                // the int range.
                myCount = Convert.ToInt32(sqliteCommand.ExecuteScalar());
            }

            return myCount;
        }
    }
}
