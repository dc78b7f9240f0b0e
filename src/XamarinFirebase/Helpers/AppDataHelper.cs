/*
 * Returns a Firebase Realtime Database instance, initializing the Firebase app from the app's
 * resources when possible and otherwise from settings saved in preferences.
 */
using Android.App;
using Firebase;
using Firebase.Database;
using TelbeRel;

namespace XamarinFirebase.Helpers
{
   public static class AppDataHelper
    {
        public static FirebaseDatabase GetDatabase()
        {
           

            // InitializeApp(Context) returns null when no default configuration is found in the
            // app's resources, and that null selects the preferences branch.
            var app = FirebaseApp.InitializeApp(Application.Context);

            FirebaseDatabase database;

            if (app == null)
            {
                var projectId = Utility.GetPreferences("FirebaseProjectId");
                var FirebaseUrl = Utility.GetPreferences("FirebaseUrl");
                var FirebaseStoragebucket = Utility.GetPreferences("FirebaseStoragebucket");
                var FirebaseAppId = Utility.GetPreferences("FirebaseAppId");
                var FirebaseApikey = Utility.GetPreferences("FirebaseApikey");
                var GcmSenderId = Utility.GetPreferences("GcmSenderId");
                

                // All six values come from preferences; the app is then initialized with these
                // explicit options and its database instance is returned.
                var options = new FirebaseOptions.Builder()

                    .SetProjectId(projectId)
                    .SetApplicationId(FirebaseAppId)
                    .SetApiKey(FirebaseApikey)
                    .SetDatabaseUrl(FirebaseUrl)
                    .SetGcmSenderId(GcmSenderId)
                    .SetStorageBucket(FirebaseStoragebucket)
                    .Build();


                app = FirebaseApp.InitializeApp(Application.Context, options);
                database = FirebaseDatabase.GetInstance(app);
            }
            else
            {
                database = FirebaseDatabase.GetInstance(app);
            }

            return database;
        }
    

    }
}
