/*
 * A static helper hub for an Android supervisor app. It reads and writes default shared
 * preferences, calls the back-end web services, uploads pictures over FTP and resizes images. It
 * also schedules a one-shot alarm, posts notifications, sends the device position to Firebase or
 * the server, keeps a running travel distance and tracks clock-in time. Most work runs through
 * static fields that several methods share: CalulateDistance uses lat1, lon1, distance,
 * cordinatesdata and three text files; LogMins and GetClockInDateTime share deductSecs; LogEvent,
 * GetEventsList and ClearEventsList share eventsList. Some fields must be set first:
 * CreateDirectoryForPictures sets dir before UploadFile or UploadSignature, alarmManager and
 * pending are set before StartAlarm or StopAlarm, and the FTP preferences are filled before any
 * upload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Location;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.OS;
using Android.Preferences;
using Android.Widget;
using Firebase.Database;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Battery;
using Plugin.Geolocator;
using RestSharp;


using Xamarin.Essentials;
using XamarinFirebase.Helpers;
using Environment = Android.OS.Environment;
using Math = System.Math;
using TelbeRel.Firebase_EventLiseners;
using AndroidX.Core.App;

namespace TelbeRel
{
    /// <summary>
    /// Almost every member is static, so the fields act as app-wide state for every screen and
    /// service in the process; DownloadFTPSettings and FetchLocation are the only instance members
    /// and need a Utility object.
    /// </summary>
    class Utility
    {
        /// <summary>
        /// Read once when the type initialises: the PROJECT_URL environment variable wins when
        /// present, otherwise the built-in default is used.
        /// </summary>
        public static string PROJECT_URL = System.Environment.GetEnvironmentVariable("PROJECT_URL") ?? "https://platform.example/app/api/";
        public static string PROJECT_LOGO_URL = "https://www.platform.example/assets/img/projects/";

        /// <summary>
        /// CreateLocalNotification always posts under this one id, so each new local notification
        /// replaces the one still showing instead of stacking.
        /// </summary>
        public static readonly int NOTIFICATION_ID = 1000;
        public static readonly string CHANNEL_ID = "location_notification";

        public const string PACKAGE_NAME = "com.dalnetix.supervisor";
        /// <summary>
        /// Both keys are built by prefixing the package name, so they cannot clash with keys from
        /// other packages.
        /// </summary>
        public const string SHARED_PREFERENCES_NAME = PACKAGE_NAME + ".SHARED_PREFERENCES_NAME";
        public const string GEOFENCES_ADDED_KEY = PACKAGE_NAME + ".GEOFENCES_ADDED_KEY";
        public const long GEOFENCE_EXPIRATION_IN_HOURS = 12;
        /// <summary>
        /// 12 h × 60 × 60 × 1000 = 43,200,000 ms.
        /// </summary>
        public const long GEOFENCE_EXPIRATION_IN_MILLISECONDS = GEOFENCE_EXPIRATION_IN_HOURS * 60 * 60 * 1000;
        public const float GEOFENCE_RADIUS_IN_METERS = 100;
        public const string ANDROID_OS = "2";
        public const int REQUEST_PERMISSIONS_REQUEST_CODE = 34;
        /// <summary>
        /// These counters are plain statics, so they reset whenever the process restarts.
        /// </summary>
        public static int Total_Scanned = 0;
        public static int Scanned_Count = 0;
        /// <summary>
        /// The previous point used by CalulateDistance; 0 means no previous point yet, and the
        /// first reading seeds it.
        /// </summary>
        public static double lat1 = 0;
        public static double lon1 = 0;
        /// <summary>
        /// Running distance in kilometres, rounded to two decimals after each point;
        /// CalulateDistance restores it from Dist.txt when it is 0 and a calculation was in
        /// progress.
        /// </summary>
        public static double distance = 0;
        /// <summary>
        /// Coordinates joined as "lat,lng|lat,lng"; entries are separated by '|' and latitude and
        /// longitude by ','.
        /// </summary>
        public static string cordinatesdata = "";
        public static string Shiftcordinatesdata = "";
        /// <summary>
        /// Coor.txt gets each coordinate appended with a trailing '|'; CalulateDistance reads it
        /// back into cordinatesdata when it resumes.
        /// </summary>
        public static string coordinatesfileName = System.IO.Path.Combine(
                                        System.Environment.GetFolderPath(
                                        System.Environment.SpecialFolder.LocalApplicationData), "Coor.txt");
        /// <summary>
        /// Dist.txt gets every running distance total appended with a trailing '|'; the largest
        /// value is the one used on resume.
        /// </summary>
        public static string DistancefileName = System.IO.Path.Combine(
                                       System.Environment.GetFolderPath(
                                       System.Environment.SpecialFolder.LocalApplicationData), "Dist.txt");

        /// <summary>
        /// Read back into Shiftcordinatesdata on resume.
        /// </summary>
        public static string ShiftCoordinatesfileName = System.IO.Path.Combine(
                                        System.Environment.GetFolderPath(
                                        System.Environment.SpecialFolder.LocalApplicationData), "ShiftCoor.txt");
        /// <summary>
        /// Set from the coordinate just appended to cordinatesdata, and only from the second point
        /// onwards.
        /// </summary>
        public static double lastlat = 0;
        public static double lastlon = 0;
        public static string DistCalculation = "";
        public static double DeviceSpeed = 0;
        public static bool SiteReport = false;


        /// <summary>
        /// PRIVATE_KEY is only used as the salt for ComputeHash and is never sent; PUBLIC_KEY is
        /// sent as the "key" parameter by RunWStatus.
        /// </summary>
        private const string PRIVATE_KEY = "YOUR_PRIVATE_KEY";
        private const string PUBLIC_KEY = "YOUR_PUBLIC_KEY";

        public const bool NFC = true;
        public static Intent alarmIntent = null;

        /// <summary>
        /// StartAlarm and StopAlarm both use these two fields without checking them; if they are
        /// null, StartAlarm swallows the error and StopAlarm shows it in a toast.
        /// </summary>
        public static PendingIntent pending;
        public static AlarmManager alarmManager;
        public static bool StrtAlarm = false;
        public static readonly string FCM_CHANNEL_ID = "my_notification_channel";
        public static readonly int FCM_NOTIFICATION_ID = 100;
        /// <summary>
        /// LogEvent turns each value into a timestamped message for eventsList.
        /// </summary>
        public enum ApplicationEvents
        {
            GPS_ON,
            GPS_OFF,
            DATA_ON,
            DATA_OFF,
            GEOFENCE_ENTER,
            GEOFENCE_EXIT
        }

        public const bool LOCATION_UPDATES = false;

        public static string resultTimer = "00:00:00";
        /// <summary>
        /// DateTime.MinValue means "not set"; LogMins ignores any pair that includes an unset time.
        /// </summary>
        public static DateTime clockInDateTime = DateTime.MinValue;
        public static DateTime clockOutDateTime = DateTime.MinValue;
        /// <summary>
        /// Seconds to skip from the clock-in time, one entry per LogMins call; GetClockInDateTime
        /// shifts clock-in by their sum.
        /// </summary>
        public static List<double> deductSecs = new List<double>();

        public static GeofencingClient mGeofencingClient;
        public static IList<IGeofence> mGeofenceList;
        public static PendingIntent mGeofencePendingIntent;
        public static List<string> photoList = new List<string>();
        public static Dictionary<string, string> Photocollection = new Dictionary<string, string>();
        public static List<string> ReportphotoList = new List<string>();
        public static List<string> savedphotoList = new List<string>();
        public static Dictionary<string, string> ReportPhotocollection = new Dictionary<string, string>();
        public static Dictionary<string, string> Pathcollection = new Dictionary<string, string>();
        /// <summary>
        /// Geofence centres keyed by string.
        /// </summary>
        public static Dictionary<string, LatLng> GEOFENCE_LANDMARKS = new Dictionary<string, LatLng>();
        /// <summary>
        /// CalulateDistance removes, re-creates and re-subscribes this listener when it resumes an
        /// interrupted calculation.
        /// </summary>
        public static OnDemandChangeValueLisner LocationListener = new OnDemandChangeValueLisner();
        /// <summary>
        /// One shared client for every RunWS call, so connections are reused rather than opened for
        /// each request.
        /// </summary>
        static readonly HttpClient httpClient = new HttpClient();

        public enum PendingGeofenceTask { ADD, REMOVE, NONE }

        /// <summary>
        /// NONE until a geofence add or remove is queued.
        /// </summary>
        public static PendingGeofenceTask mPendingGeofenceTask = PendingGeofenceTask.NONE;

        /// <summary>
        /// These request codes use the same numbers as ReportPICTURE1 to ReportPICTURE4, so a value
        /// alone does not say which set it came from.
        /// </summary>
        public const int PICTURE1 = 1;
        public const int PICTURE2 = 2;
        public const int PICTURE3 = 3;
        public const int PICTURE4 = 4;
        public const int MileagePICTURE = 5;
        public static bool reporting = false;
        public static bool reportStarted = false;
        public const int ReportPICTURE1 = 1;
        public const int ReportPICTURE2 = 2;
        public const int ReportPICTURE3 = 3;
        public const int ReportPICTURE4 = 4;
        public const int ReportPICTURE5 = 5;
        public const int ReportPICTURE6 = 6;
        public const int ReportPICTURE7 = 7;
        public const int ReportPICTURE8 = 8;
        public static bool uploadpic = false;
        public static string agreementsignature;
        public static int imagerotation_Angle = 0;
        public static int PICTURE1_Rotation = 0;
        public static int PICTURE2_Rotation = 0;
        public static int PICTURE3_Rotation = 0;
        public static int PICTURE4_Rotation = 0;
        public static int ReportPICTURE1_Rotation = 0;
        public static int ReportPICTURE2_Rotation = 0;
        public static int ReportPICTURE3_Rotation = 0;
        public static int ReportPICTURE4_Rotation = 0;
        public static int ReportPICTURE5_Rotation = 0;
        public static int ReportPICTURE6_Rotation = 0;
        public static int ReportPICTURE7_Rotation = 0;
        public static int ReportPICTURE8_Rotation = 0;

        public static string rotationresponse = "";

        public static string picture1Name;
        public static string picture2Name;
        public static string picture3Name;
        public static string picture4Name;
        public static string reportpicture1Name;
        public static string reportpicture2Name;
        public static string reportpicture3Name;
        public static string reportpicture4Name;
        public static string reportpicture5Name;
        public static string reportpicture6Name;
        public static string reportpicture7Name;
        public static string reportpicture8Name;

        public static string reportpicture1Address;
        public static string reportpicture2Address;
        public static string reportpicture3Address;
        public static string reportpicture4Address;
        public static string reportpicture5Address;
        public static string reportpicture6Address;
        public static string reportpicture7Address;
        public static string reportpicture8Address;

        public static string mileagepictureName;
        public static string signature;
        /// <summary>
        /// Values stored in reportType.
        /// </summary>
        public const int SERVICE_REPORT = 1;
        public const int INCIDENT_REPORT = 2;
        public static int reportType;

        // test user
        public static string TEST_USER = "guard12";

        /// <summary>
        /// Set by CreateDirectoryForPictures; if it is still null, dir?.ToString() gives null, so
        /// the upload path becomes "/" + filename.
        /// </summary>
        public static Java.IO.File dir = null;

        public static bool outside = false;

        /// <summary>
        /// Each stays at MinValue until its event happens; InitializeTimer sets all of them back.
        /// </summary>
        public static DateTime geofenceEntryDateTime = DateTime.MinValue;
        public static DateTime geofenceExitDateTime = DateTime.MinValue;
        public static DateTime gpsOnDateTime = DateTime.MinValue;
        public static DateTime gpsOffDateTime = DateTime.MinValue;
        public static DateTime dataOnDateTime = DateTime.MinValue;
        public static DateTime dataOffDateTime = DateTime.MinValue;

        /// <summary>
        /// Holds the strings built by LogEvent; a message is skipped when identical text is already
        /// present.
        /// </summary>
        public static System.Collections.ArrayList eventsList = new System.Collections.ArrayList();

        public static bool Notify = true;
        /// <summary>
        /// Resets the in-memory clock state and blanks the matching preferences. It writes empty
        /// strings rather than removing the keys, which looks the same to callers because
        /// GetPreferences returns "" for missing keys.
        /// </summary>
        public static void InitializeTimer()
        {
            deductSecs.Clear();
            clockInDateTime = DateTime.MinValue;
            clockOutDateTime = DateTime.MinValue;
            geofenceEntryDateTime = DateTime.MinValue;
            geofenceExitDateTime = DateTime.MinValue;
            gpsOnDateTime = DateTime.MinValue;
            gpsOffDateTime = DateTime.MinValue;
            dataOnDateTime = DateTime.MinValue;
            dataOffDateTime = DateTime.MinValue;

            // These keys are blanked so that a restarted app does not restore an old session's
            // start time, deductions or status.
            SetPreferences("appStartDatetime", "");
            SetPreferences("appFirstStartDatetime", "");
            SetPreferences("deductSecs", "");
            SetPreferences("appTerminatedDatetime", "");
            SetPreferences("gps", "");
            SetPreferences("geofence", "");
            SetPreferences("data", "");

        }

        /// <summary>
        /// Every preference in the app goes through the default shared preferences of the
        /// application context, so any Context can read values written here.
        /// </summary>
        public static void SetPreferences(string key, string value)
        {
            // Gets the Shared Preferences.
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
            ISharedPreferencesEditor prefsEditor = prefs.Edit();
            prefsEditor.PutString(key, value);
            // Apply updates the in-memory copy at once and writes to disk in the background, so a
            // GetPreferences straight after sees the new value.
            prefsEditor.Apply();
        }

        /// <summary>
        /// Returns "" when the key is missing, never null, which is why callers test with
        /// IsNullOrEmpty.
        /// </summary>
        public static string GetPreferences(string key)
        {
            // Gets the Shared Preferences.
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
            return prefs.GetString(key, "");
        }

        /// <summary>
        /// Sends a signed request with RestSharp and returns "status*body", for example
        /// "200*{...}"; callers split on the first '*'. The caller's dictionary is changed in
        /// place, and because Add throws when a key already exists, passing one dictionary to a
        /// second call fails with an ArgumentException.
        /// </summary>
        public static string RunWStatus(string pBaseUri, Dictionary<string, string> pValues,string token, string Type)
        {
            string uri = pBaseUri;
            // The hash is built from this timestamp, and the timestamp is also sent, so the server
            // can rebuild the same hash with the same salt.
            string timestamp = GetUnixTimestamp();
            pValues.Add("key", PUBLIC_KEY);
            pValues.Add("hash", ComputeHash(timestamp, PRIVATE_KEY));
            pValues.Add("timestamp", timestamp);
            var request_data = pValues;

            // The verb test is case-sensitive: only "GET", "POST" and "PUT" match, and anything
            // else reaches the final return null.
            if (Type == "GET")
            {
                var client = new RestClient(uri);
                client.Timeout = -1;
                var request = new RestRequest(Method.GET);
                // The Bearer header is added only when a token is given; unauthenticated calls
                // pass null or "".
                if (!string.IsNullOrEmpty(token))
                {
                    request.AddHeader("Accept", "application/json");
                    request.AddHeader("Authorization", "Bearer " + token);
                }
                request.AddHeader("Accept", "application/json");

                foreach (string k in request_data.Keys)
                {
                    request.AddParameter(k, request_data[k].ToString());
                }
                // Execute is synchronous and blocks the calling thread until a response arrives or
                // the request fails.
                IRestResponse response = client.Execute(request);
                var statusCode = response.StatusCode;
                // A request that never got a response has status code 0, so the result starts with
                // "0*".
                int numericStatusCode = (int)statusCode;
                return numericStatusCode.ToString() + "*" + response.Content;
            }
            else if (Type == "POST")
            {
                var client = new RestClient(uri);
                client.Timeout = -1;
                var request = new RestRequest(Method.POST);
                if (!string.IsNullOrEmpty(token))
                {
                    request.AddHeader("Accept", "application/json");
                    request.AddHeader("Authorization", "Bearer " + token);
                }

                request.AddHeader("Accept", "application/json");
                foreach (string k in request_data.Keys)
                {
                    request.AddParameter(k, request_data[k].ToString());
                }
                // A license_front value is sent both as a plain parameter and as a file read from
                // that local path.
                if(request_data.ContainsKey("license_front"))
                {
                    request.AddFile("license_front", request_data["license_front"].ToString());
                }
                if (request_data.ContainsKey("license_back"))
                {
                    request.AddFile("license_back", request_data["license_back"].ToString());
                }
                IRestResponse response = client.Execute(request);
                var statusCode = response.StatusCode;
                int numericStatusCode = (int)statusCode;
                return numericStatusCode.ToString() + "*" + response.Content;
            }
            else if (Type == "PUT")
            {
                // Same as the POST branch, including the license file attachments, but with the
                // PUT verb.
                var client = new RestClient(uri);
                client.Timeout = -1;
                var request = new RestRequest(Method.PUT);
                if (!string.IsNullOrEmpty(token))
                {
                    request.AddHeader("Accept", "application/json");
                    request.AddHeader("Authorization", "Bearer " + token);
                }

                request.AddHeader("Accept", "application/json");
                foreach (string k in request_data.Keys)
                {
                    request.AddParameter(k, request_data[k].ToString());
                }
                if (request_data.ContainsKey("license_front"))
                {
                    request.AddFile("license_front", request_data["license_front"].ToString());
                }
                if (request_data.ContainsKey("license_back"))
                {
                    request.AddFile("license_back", request_data["license_back"].ToString());
                }
                IRestResponse response = client.Execute(request);
                var statusCode = response.StatusCode;
                int numericStatusCode = (int)statusCode;
                return numericStatusCode.ToString() + "*" + response.Content;
            }
            return null;
        }

        // wsspURL
        public static string RunWS(string pBaseUri, Dictionary<string, string> pValues)
        {
            // Posts the values form-encoded and returns the raw response body, whatever the HTTP
            // status. It blocks on .Result, so it waits until the whole body has been read.
            string uri = pBaseUri;
            string timestamp = GetUnixTimestamp();
            // The stored supervisorKey is added as "key" only when present; as in RunWStatus, the
            // caller's dictionary gains the entry, so a second call with the same dictionary
            // throws on Add.
            if (!string.IsNullOrEmpty(GetPreferences("supervisorKey")))
                pValues.Add("key", GetPreferences("supervisorKey"));

            var json_data = pValues;
            var data = httpClient.PostAsync(uri, new FormUrlEncodedContent(json_data));
            Task<string> responseTask = data.Result.Content.ReadAsStringAsync();
            return responseTask.Result;
        }
        /// <summary>
        /// Hashes plainText with SHA-256, places the salt bytes in front of that digest, hashes
        /// again and returns Base64. A 32-byte digest always encodes to 44 characters.
        /// </summary>
        public static string ComputeHash(string plainText, string salt)
        {
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            byte[] saltBytes = Encoding.UTF8.GetBytes(salt);

            HashAlgorithm hash = new SHA256Managed();

            byte[] hashBytes = hash.ComputeHash(plainTextBytes);

            // Layout is [salt bytes | 32-byte inner hash]; with a 10-byte salt the buffer is 42
            // bytes.
            byte[] hashWithSaltBytes = new byte[hashBytes.Length + saltBytes.Length];
            System.Buffer.BlockCopy(saltBytes, 0, hashWithSaltBytes, 0, saltBytes.Length);
            System.Buffer.BlockCopy(hashBytes, 0, hashWithSaltBytes, saltBytes.Length, hashBytes.Length);

            // The second pass hashes salt plus inner hash, so both values affect the result.
            byte[] hashValue = hash.ComputeHash(hashWithSaltBytes);

            string saltedHashString = Convert.ToBase64String(hashValue);

            return saltedHashString;
        }

        /**
        * Method to get Unix timestamp
        * @params none
        * @return unix timestamp
        */
        public static string GetUnixTimestamp()
        {
            // Whole seconds since the Unix epoch in UTC, as a decimal string.
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
        }

        /// <summary>
        /// Method used to create app directory for storing images
        /// </summary>
        public static void CreateDirectoryForPictures()
        {
            // The folder sits under the shared public Pictures directory; dir is reassigned on
            // every call, whether or not the folder already exists.
            dir = new Java.IO.File(
                    Android.OS.Environment.GetExternalStoragePublicDirectory(
                        Android.OS.Environment.DirectoryPictures), "lorbevel");
            if (!dir.Exists())
            {
                // Mkdirs also creates any missing parent folders; its boolean result is not
                // checked.
                dir.Mkdirs();
            }
        }

        /// <summary>
        /// Method to post image to FTP
        /// </summary>
        /// <param name="filename"></param>
        public static void UploadFile(string filename)
        {
            try
            {
                if (!string.IsNullOrEmpty(filename))
                {
                    string ftpurl = "ftp://" + Utility.GetPreferences("ftpHost") + "//supervisor_app//" + filename;
                    FtpWebRequest request = (FtpWebRequest)WebRequest.Create(ftpurl);
                    request.Credentials = new NetworkCredential(Utility.GetPreferences("ftpUsername"),
                                                           Utility.GetPreferences("ftpPassword"));
                    request.KeepAlive = true;
                    request.UseBinary = true;
                    request.EnableSsl = true;
                    request.Method = WebRequestMethods.Ftp.UploadFile;
                    // The whole file is read into memory before the request stream is opened.
                    using (FileStream fs = System.IO.File.OpenRead(dir?.ToString() + "/" + filename))
                    {
                        var buffer = new byte[fs.Length];
                        fs.Read(buffer, 0, buffer.Length);
                        fs.Close();
                        using (Stream requestStream = request.GetRequestStream())
                        {
                            requestStream.Write(buffer, 0, buffer.Length);
                        }
                        // Reading the response is what completes the transfer on the server side.
                        request.GetResponse().Close();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("FTP upload of " + filename + " failed: " + ex.Message);
            }
        }
        public static void UploadReportPicture(string filename, string picpath)
        {
            // Same FTP upload as UploadFile, but the local file is read from picpath instead of
            // dir.
            try
            {
                if (!string.IsNullOrEmpty(filename))
                {
                    string ftpurl = "ftp://" + Utility.GetPreferences("ftpHost") + "//supervisor_app//" + filename;
                    FtpWebRequest request = (FtpWebRequest)WebRequest.Create(ftpurl);
                    request.Credentials = new NetworkCredential(Utility.GetPreferences("ftpUsername"),
                                                           Utility.GetPreferences("ftpPassword"));
                    request.KeepAlive = true;
                    request.UseBinary = true;
                    request.EnableSsl = true;
                    request.Method = WebRequestMethods.Ftp.UploadFile;
                    using (FileStream fs = System.IO.File.OpenRead(picpath + "/" + filename))
                    {
                        var buffer = new byte[fs.Length];
                        fs.Read(buffer, 0, buffer.Length);
                        fs.Close();
                        using (Stream requestStream = request.GetRequestStream())
                        {
                            requestStream.Write(buffer, 0, buffer.Length);
                        }
                        request.GetResponse().Close();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("FTP upload of " + filename + " failed: " + ex.Message);
            }
        }
        /// <summary>
        /// Method to post image to FTP
        /// </summary>
        /// <param name="filename"></param>
        public static void UploadSignature(string filename)
        {
            // Identical to UploadFile: the signature is read from dir under the given filename.
            try
            {
                if (!string.IsNullOrEmpty(filename))
                {
                    string ftpurl = "ftp://" + Utility.GetPreferences("ftpHost") + "//supervisor_app//" + filename;
                    FtpWebRequest request = (FtpWebRequest)WebRequest.Create(ftpurl);
                    request.Credentials = new NetworkCredential(Utility.GetPreferences("ftpUsername"),
                                                           Utility.GetPreferences("ftpPassword"));
                    request.KeepAlive = true;
                    request.UseBinary = true;
                    request.EnableSsl = true;
                    request.Method = WebRequestMethods.Ftp.UploadFile;
                    using (FileStream fs = System.IO.File.OpenRead(dir?.ToString() + "/" + filename))
                    {
                        var buffer = new byte[fs.Length];
                        fs.Read(buffer, 0, buffer.Length);
                        fs.Close();
                        using (Stream requestStream = request.GetRequestStream())
                        {
                            requestStream.Write(buffer, 0, buffer.Length);
                        }
                        request.GetResponse().Close();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("FTP upload of " + filename + " failed: " + ex.Message);
            }
        }


        /// <summary>
        /// Method to download FTP settings
        /// </summary>
        private void DownloadFTPSettings()
        {
            // Runs only when no FTP host is stored yet. The request goes to wsspURL +
            // "download_ftp_settings" on a background task and saves the host, username and
            // password it gets back.
            try
            {
                if (string.IsNullOrEmpty(GetPreferences("ftpHost")))
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters["guard_id"] = GetPreferences("supervisorID");
                    // The surrounding try only covers starting the task; an exception thrown
                    // inside the task is not caught here.
                    Task.Run(() =>
                    {
                        string wsurl = GetPreferences("wsspURL") + "download_ftp_settings";
                        string strloginAuth = RunWS(wsurl, parameters);
                        JObject loginAuth = JsonConvert.DeserializeObject<JObject>(strloginAuth);
                        if (loginAuth != null)
                        {
                            Utility.SetPreferences("ftpHost", loginAuth["ftp_host"].ToString());
                            Utility.SetPreferences("ftpUsername", loginAuth["ftp_username"].ToString());
                            Utility.SetPreferences("ftpPassword", loginAuth["ftp_password"].ToString());
                        }
                    });
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Method to resize large images
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <param name="targetFile"></param>
        /// <param name="maxWidth"></param>
        /// <param name="maxHeight"></param>
        public static void ResizeImage(string sourceFile, string targetFile, float maxWidth, float maxHeight)
        {
            // Produces a copy of sourceFile that fits within maxWidth × maxHeight. Any error,
            // including an unreadable source or an existing target in the copy branch, is
            // swallowed and leaves no output file.
            try
            {
                // The first pass reads only the image dimensions without allocating pixels.
                BitmapFactory.Options bounds = new BitmapFactory.Options { InJustDecodeBounds = true };
                BitmapFactory.DecodeFile(sourceFile, bounds);
                // Example: a 4000×3000 source with a 1024×768 limit gives max(3.9, 3.9) truncated
                // to 3. Android rounds the sample size down to a power of two, so it decodes at
                // 2000×1500. For a source smaller than the limit the value is 0, which Android
                // treats as 1.
                BitmapFactory.Options options = new BitmapFactory.Options
                {
                    // the largest sample that leaves the bitmap no smaller than the resized image
                    InSampleSize = (int)Math.Max(bounds.OutWidth / maxWidth, bounds.OutHeight / maxHeight),
                    InJustDecodeBounds = false,
                    InPurgeable = true
                };
                using (var wideBitmap = BitmapFactory.DecodeFile(sourceFile, options))
                {
                    if (wideBitmap != null)
                    {
                        System.Drawing.Size originalSize = new System.Drawing.Size(bounds.OutWidth, bounds.OutHeight);
                        // The ratio comes from the original bounds, not the decoded bitmap, so the
                        // scaled size is exact. For the example above it is min(0.256, 0.256),
                        // giving 1024×768.
                        var ratio = Math.Min(maxWidth / originalSize.Width, maxHeight / originalSize.Height);

                        // ensure that directory exists
                        string targetDir = System.IO.Path.GetDirectoryName(targetFile);
                        if (!Directory.Exists(targetDir))
                        {
                            Directory.CreateDirectory(targetDir);
                        }

                        // don't resize if not necessary
                        if (ratio > 0.9)
                        {
                            // Used when the image is already within about 10 % of the limit or
                            // smaller. For example, 1100×800 against 1024×768 gives a ratio of
                            // 0.93, so the file is copied unchanged and can be slightly larger
                            // than the limit. File.Copy throws if targetFile already exists.
                            File.Copy(sourceFile, targetFile);

                        }
                        else
                        {
                            // Truncation can make the result one pixel smaller than the limit.
                            var width = (int)(ratio * originalSize.Width);
                            var height = (int)(ratio * originalSize.Height);

                            using (var resizedBitmap = Bitmap.CreateScaledBitmap(wideBitmap, width, height, true))
                            {
                                using (var fileStream = File.Create(targetFile))
                                {
                                    // The output format follows the target file's extension: PNG
                                    // is lossless, and everything else is written as JPEG at
                                    // quality 95.
                                    if (targetFile.ToLower().EndsWith("png"))
                                        resizedBitmap.Compress(Bitmap.CompressFormat.Png, 100, fileStream);
                                    else
                                        resizedBitmap.Compress(Bitmap.CompressFormat.Jpeg, 95, fileStream);
                                }
                                // Recycle frees the native pixel memory at once instead of waiting
                                // for garbage collection.
                                resizedBitmap.Recycle();
                            }
                        }
                        wideBitmap.Recycle();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Schedules pending on alarmManager to fire about one second from now, using wall-clock
        /// time and waking the device. Failures, including unset fields, are silently ignored.
        /// </summary>
        public static void StartAlarm()
        {
            try
            {
                AlarmType type = AlarmType.RtcWakeup;
                // API 23 and later use SetExactAndAllowWhileIdle so the alarm still fires in Doze;
                // API 21–22 use SetExact; older versions fall back to Set.
                if ((int)Build.VERSION.SdkInt >= 23)
                {
                    alarmManager.SetExactAndAllowWhileIdle(type, Java.Lang.JavaSystem.CurrentTimeMillis() + 1000, pending);
                }
                else if ((int)Build.VERSION.SdkInt >= 21)
                {
                    alarmManager.SetExact(type, Java.Lang.JavaSystem.CurrentTimeMillis() + 1000, pending);
                }
                else
                {
                    alarmManager.Set(type, Java.Lang.JavaSystem.CurrentTimeMillis() + 1000, pending);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Cancels any alarm scheduled with the same PendingIntent; on failure the exception text
        /// is shown in a long toast on ctx.
        /// </summary>
        public static void StopAlarm(Android.Content.Context ctx)
        {
            try
            {
                alarmManager.Cancel(pending);
            }
            catch (Exception ex)
            {
                Toast.MakeText(ctx, ex.ToString(), ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Shows a "Warning" dialog with a single OK button that closes it; ctx must be able to
        /// host a dialog, such as an Activity.
        /// </summary>
        public static void DisplayMessage(Android.Content.Context ctx, string msg)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(ctx);
            var alert = builder.Create();
            alert.SetTitle("Warning");
            alert.SetMessage(msg);
            alert.SetButton("OK", (c, ev) =>
            {
                alert.Cancel();
            });
            alert.Show();
        }

        /// <summary>
        /// Downloads synchronously on the calling thread. It returns null when the download is
        /// empty or the bytes cannot be decoded; network errors are thrown to the caller.
        /// </summary>
        public static Bitmap GetImageBitmapFromUrl(string url)
        {
            Bitmap imageBitmap = null;
            using (var webClient = new WebClient())
            {
                var imageBytes = webClient.DownloadData(url);
                if (imageBytes != null && imageBytes.Length > 0)
                {
                    imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                }
            }
            return imageBitmap;
        }

        /// <summary>
        /// Copies through a JSON round trip, so only members that Json.NET serialises survive; a
        /// null input comes back as default(T).
        /// </summary>
        public static T DeepClone<T>(T obj)
        {
            string json = JsonConvert.SerializeObject(obj);
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Returns true while the current time is still before the stored clockoutTime. If no
        /// clock-out is stored or it cannot be parsed, it returns false.
        /// </summary>
        public static bool ShowJustificationDialog()
        {
            try
            {
                if (!string.IsNullOrEmpty(Utility.GetPreferences("clockoutTime")))
                {
                    // This local variable hides the static clockOutDateTime; the static field is
                    // not changed.
                    DateTime clockOutDateTime = DateTime.Parse(Utility.GetPreferences("clockoutTime"));
                    // Formatting then parsing drops the fractional seconds. The comparison is
                    // strict, so with a clock-out of 18:00:00 the method returns true at 17:59:59
                    // and false from 18:00:00 on.
                    DateTime currentDateTime = DateTime.Parse(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    if (currentDateTime < clockOutDateTime)
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 57.29577951 is 180/π, so this matches rad2deg in reverse.
        /// </summary>
        private static

       double deg2rad(double deg)
        {
            return (deg / 57.29577951);
        }

        private static Double rad2deg(Double rad)
        {
            return (rad * 180.0 / Math.PI);
        }

        /// <summary>
        /// Adds the step from the previous point to the new one onto the running distance in
        /// kilometres and appends the state to the text files. If DistCalculation is still marked
        /// as started while the in-memory distance is 0, it first restores the total, the
        /// coordinate strings and the location listener from the files. Any exception stops this
        /// update and shows "Distance Calculation Stopped".
        /// </summary>
        public static void CalulateDistance(String lat, String lng)
        {
            try
            {
                // Latitude and longitude are joined with ',' and points with '|'; the same format
                // is used in memory and in Coor.txt.
                string coordinates = lat + "," + lng;
                if (cordinatesdata == "")
                {
                    cordinatesdata = coordinates;
                }
                else
                {
                    cordinatesdata = cordinatesdata + "|" + coordinates;

                    // The text after the last '|' is the coordinate just appended, so lastlat and
                    // lastlon always hold the newest point.
                    int ind = cordinatesdata.LastIndexOf('|');
                    if (ind != -1)
                    {
                        string lastCoord = cordinatesdata.Substring(ind + 1);
                        int divIndex = lastCoord.IndexOf(',');
                        lastlat = Convert.ToDouble(lastCoord.Substring(0, divIndex));
                        lastlon = Convert.ToDouble(lastCoord.Substring(divIndex + 1));
                    }
                }

                // The file keeps every point, even after the in-memory string has been reloaded
                // from it.
                System.IO.File.AppendAllText(coordinatesfileName, coordinates + "|");

                // Parsing uses the current culture's number format.
                Double lon2 = Convert.ToDouble(lng);
                Double lat2 = Convert.ToDouble(lat);
                // The first point seeds the previous position, so its step is 0 km.
                if (lat1 == 0)
                {
                    lat1 = lat2;
                }
                if (lon1 == 0)
                {
                    lon1 = lon2;
                }
                // Uses the spherical law of cosines: the central angle in degrees × 60 gives
                // nautical miles, × 1.1515 statute miles, then × 1.609 kilometres. Two points
                // 0.01° of latitude apart give 0.6 × 1.1515 × 1.609 ≈ 1.11 km.
                Double theta = lon1 - lon2;
                // Calculate the distance in miles
                Double dist = Math.Sin(deg2rad(lat1)) * Math.Sin(deg2rad(lat2)) + Math.Cos(deg2rad(lat1))
                        * Math.Cos(deg2rad(lat2)) * Math.Cos(deg2rad(theta));
                dist = Math.Acos(dist);
                dist = rad2deg(dist);
                dist = dist * 60 * 1.1515;
                // Convert mile into Kilometer
                dist = (dist) * 1.609;
                // For two identical points, rounding can push the cosine just above 1, and Acos
                // then returns NaN; such a step counts as 0.
                if (dist.ToString() == "NaN")
                    dist = 0;
                double result = System.Math.Round(dist, 2);
                lon1 = lon2;
                lat1 = lat2;
                // Resume path: the preference still says a calculation was running, but the
                // in-memory total is 0, as after a process restart. If any of the three files is
                // missing, ReadAllText throws and the catch below ends the call.
                if (!string.IsNullOrEmpty(Utility.GetPreferences("DistCalculation")) && distance == 0)
                {
                    string readText = System.IO.File.ReadAllText(DistancefileName);
                    // The trailing '|' leaves an empty last element. All() is true for an empty
                    // string, so that element and every all-zero entry are dropped. For
                    // "0.5|01.2|" the largest value is 1.2.
                    var maxVal = readText.Split('|').Where(x => !x.All(c => c == '0')).Max(x => Convert.ToDouble(x));
                    Toast.MakeText(Android.App.Application.Context,
                                "Permission Denied", ToastLength.Long).Show();
                    distance = Convert.ToDouble(maxVal);
                    string readCoor = System.IO.File.ReadAllText(coordinatesfileName);
                    cordinatesdata = readCoor;
                    string readShiftCoor = System.IO.File.ReadAllText(ShiftCoordinatesfileName);
                    Shiftcordinatesdata = readShiftCoor;
                    // The listener is rebuilt and re-subscribed so that location events call
                    // FetchCurrentLocation again after the restart.
                    LocationListener.RemoveLocationListener();
                    LocationListener.Create();
                    LocationListener.LocationRetrived += LocationListener_LocationRetrived;

                    Utility.SetPreferences("DistCalculation", "");

                }
                // Rounded again so adding two-decimal values does not build up long fractions.
                distance = distance + result;
                distance = System.Math.Round(distance, 2);

                // Marks the calculation as started the first time the total becomes positive. This
                // check runs after the resume check, so one call never does both.
                if (string.IsNullOrEmpty(Utility.GetPreferences("DistCalculation")) && distance > 0)
                {
                    Toast.MakeText(Android.App.Application.Context,
                                "Calculation Started", ToastLength.Long).Show();
                    Utility.SetPreferences("DistCalculation", "Started");

                }
                // Totals strictly between 1 and 10 are written with a leading "0" (3.25 becomes
                // "03.25"). Other totals are written as they are (0.75, 12.4); exactly 1 or 10
                // gets no prefix.
                if (distance < 10 && distance > 1)
                {
                    System.IO.File.AppendAllText(DistancefileName, "0" + distance.ToString() + "|");
                }
                else
                {
                    System.IO.File.AppendAllText(DistancefileName, distance.ToString() + "|");
                }

            }
            catch (System.Exception exp)
            {
                Toast.MakeText(Android.App.Application.Context,
                        "Distance Calculation Stopped", ToastLength.Short).Show();

            }

        }
        /// <summary>
        /// CreateText overwrites the file, so it only ever holds the latest value as a single line.
        /// </summary>
        public async static Task SaveCountAsync(string coord)
        {
            string path = System.IO.Path.Combine(System.Environment.GetFolderPath(
                                    System.Environment.SpecialFolder.MyDocuments), "Coordinates.txt");
            using (StreamWriter writer = System.IO.File.CreateText(path))
            {
                await writer.WriteLineAsync(coord);
            }
        }
        public static string ReadCountAsync()
        {
            string path = System.IO.Path.Combine(System.Environment.GetFolderPath(
                                   System.Environment.SpecialFolder.MyDocuments), "Coordinates.txt");
            if (path != null && System.IO.File.Exists(path))
            {
                string res = "";
                using (var reader = new StreamReader(path, true))
                {
                    string line;

                    while ((line = reader.ReadLine()) != null)
                    {
                        int count;
                        if (int.TryParse(line, out count))
                        {
                            res += count.ToString();
                        }
                    }
                }
                return res;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Starts the fetch and returns at once; the position is sent later, and errors are never
        /// reported to the caller.
        /// </summary>
        public static void UpdateLocationAsync()
        {
            FetchLocationAsync();
        }
        /// <summary>
        /// The event data is ignored; each event triggers a fresh fetch and upload.
        /// </summary>
        public static void LocationListener_LocationRetrived(object sender, OnDemandChangeValueLisner.LocationDataEventArgs e)
        {
            FetchCurrentLocation();
        }
        /// <summary>
        /// Sends the position to Firebase with the "On Demand" label. When GPS is disabled or
        /// unavailable it sends 0,0 with a status label instead. Errors such as a position timeout
        /// are swallowed.
        /// </summary>
        private async static void FetchCurrentLocation()
        {
            try
            {
                var locator = CrossGeolocator.Current;
                // Plugin.Geolocator takes desired accuracy in metres.
                locator.DesiredAccuracy = 90;
                if (locator.IsGeolocationAvailable)
                {
                    if (locator.IsGeolocationEnabled)
                    {
                        // The cached last-known fix is tried first because it returns immediately;
                        // only when there is none does it wait up to 10 seconds for a new fix.
                        var position = await Geolocation.GetLastKnownLocationAsync();
                        if (position == null)
                        {
                            // no last known location yet: wait for a fix as the other screens do
                            var current = await locator.GetPositionAsync(TimeSpan.FromSeconds(10));
                            Utility.UploadLocation(current.Latitude, current.Longitude, "On Demand");
                        }
                        else
                            Utility.UploadLocation(position.Latitude, position.Longitude, "On Demand");
                    }
                    else
                    {
                        Utility.UploadLocation(0, 0, "GPS Off");
                    }
                }
                else
                {
                    Utility.UploadLocation(0, 0, "GPS Unavailable");
                }
            }
            catch (System.Exception ex)
            {

            }
        }
        /// <summary>
        /// Shows the coordinates in a toast and, when a supervisorID is stored, writes latitude,
        /// longitude, battery percentage and a UTC timestamp to
        /// clients/{ForebaseClientKey}/employees/{supervisorID}. SetValue replaces the whole node,
        /// so any other children stored there are removed. Errors are swallowed.
        /// </summary>
        public static void UploadLocation(double latitude, double longitude, string message)
        {
            try
            {
                Toast.MakeText(Android.App.Application.Context,
                        latitude.ToString() + " , " + longitude.ToString() , ToastLength.Long).Show();
                // GetPreferences never returns null, so the ToString call cannot fail here.
                string uid =  Utility.GetPreferences("supervisorID").ToString();
                if (!string.IsNullOrEmpty(uid))
                {
                   
                    DateTime currentdatetime = DateTime.UtcNow;
                    string currentimestamp = currentdatetime.ToString("yyyy-MM-dd HH:mm:ss");

                    string key = Utility.GetPreferences("ForebaseClientKey").ToString();
                    var coordinates = new Java.Util.HashMap();

                    // Invariant culture keeps '.' as the decimal separator whatever the device
                    // locale.
                    coordinates.Put("lat", latitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    coordinates.Put("lng", longitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    coordinates.Put("battery", CrossBattery.Current.RemainingChargePercent.ToString());

                    // GET CURRENT DATE AND TIME SINCE COORDINATES UPDATE TIME WILL BE THE SAME TIME WHICH WE WILL DISPLAY IN DASHBOARD
                    coordinates.Put("coordinatesUpdatedTimestamp", currentimestamp);
                    DatabaseReference mDatabase = AppDataHelper.GetDatabase().GetReference("clients/" + key + "/employees/" + uid);
                    mDatabase.SetValue(coordinates);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Adds the absolute gap between the two times to deductSecs, so the order of the arguments
        /// does not matter, and stores the rounded total. Start 10:00:00 with end 10:05:30 adds 330
        /// seconds; testSecs then reads "330--330".
        /// </summary>
        public static void LogMins(DateTime startDateTime, DateTime endDateTime)
        {
            if (startDateTime > DateTime.MinValue && endDateTime > DateTime.MinValue)
            {
                TimeSpan timeDiff = startDateTime - endDateTime;
                Utility.deductSecs.Add(Math.Abs(timeDiff.TotalSeconds));
                SetPreferences("deductSecs", Math.Round(deductSecs.Sum()).ToString());
                SetPreferences("testSecs", Math.Round(deductSecs.Sum()).ToString() + "-" + timeDiff.TotalSeconds.ToString());
            }
        }

        /// <summary>
        /// Moves clock-in later by the total deducted seconds, so the time elapsed since clock-in
        /// leaves out the gaps. A 09:00:00 clock-in with deductions of 330 and 90 seconds returns
        /// 09:07:00.
        /// </summary>
        public static DateTime GetClockInDateTime()
        {
            if (deductSecs.Sum() > 0)
                return clockInDateTime.AddSeconds(deductSecs.Sum());
            else
                return clockInDateTime;
        }

        /// <summary>
        /// With a time-only format, ParseExact puts today's date on the stored time. An empty or
        /// badly formatted "timer" preference throws FormatException.
        /// </summary>
        public static DateTime GetStartTimer()
        {
            return DateTime.ParseExact(Utility.GetPreferences("timer"), "HH:mm:ss", null);
        }

        public static void SetClockInDateTime(DateTime clockInDT)
        {
            clockInDateTime = clockInDT;

            // Only the first clock-in is recorded; later calls keep it until InitializeTimer
            // blanks the key.
            if (string.IsNullOrEmpty(Utility.GetPreferences("appFirstStartDatetime")))
                Utility.SetPreferences("appFirstStartDatetime", DateTime.Now.ToString());
        }

        /// <summary>
        /// method to check if datetime is valid
        /// </summary>
        /// <param name="pDateTime"></param>
        /// <returns></returns>
        public static bool CheckValidDateTime(DateTime pDateTime)
        {
            // Formats the value with the current culture and parses it back, returning whether
            // that round trip succeeds.
            if (DateTime.TryParse(pDateTime.ToString(), out DateTime dt))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Posts a notification only while loginStatus is "in". It uses CHANNEL_ID and the fixed
        /// NOTIFICATION_ID, so a newer message replaces the older one.
        /// </summary>
        public static void CreateLocalNotification(Android.Content.Context ctx, string content)
        {
            if (!string.IsNullOrEmpty(Utility.GetPreferences("loginStatus"))
                && Utility.GetPreferences("loginStatus") == "in")
            {
                int count = 1;
                var builder = new NotificationCompat.Builder(ctx, CHANNEL_ID)
                    .SetAutoCancel(true)                    // Dismiss from the notif. area when clicked
                    .SetContentTitle("Guard Supervisor System") // Set the title
                    .SetNumber(count)                       // Display the count in the Content Info
                    .SetSmallIcon(Resource.Drawable.milelogo)  // This is the icon to display
                    .SetContentText(content)
                    .SetStyle(new NotificationCompat.BigTextStyle().BigText(content)); // the message to display.
                // On Android versions before notification channels, these defaults add sound and
                // vibration.
                builder.SetDefaults((int)(NotificationDefaults.Sound | NotificationDefaults.Vibrate));

                // Get the notification manager:
                var notificationManager = NotificationManagerCompat.From(ctx);

                // Publish the notification:
                notificationManager.Notify(NOTIFICATION_ID, builder.Build());
            }
        }

        /// <summary>
        /// Asks for a fix with a 10-second timeout at 90 m desired accuracy.
        /// </summary>
        private async void FetchLocation()
        {
            var locator = CrossGeolocator.Current;
            locator.DesiredAccuracy = 90;
            var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10));
        }

        /// <summary>
        /// Gets a fix within 30 seconds and posts it with site_id and guard_id to wsspURL +
        /// "save_location". Because the method is async void, callers cannot await it, and a
        /// timeout, network error or bad JSON is swallowed.
        /// </summary>
        private async static void FetchLocationAsync()
        {
            try
            {
                var locator = CrossGeolocator.Current;
                locator.DesiredAccuracy = 99;
                var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(30));
                string response = string.Empty;
                Dictionary<string, string> parameters = new Dictionary<string, string>();

                string wsurl = Utility.GetPreferences("wsspURL") + "save_location";
                // Invariant culture keeps '.' as the decimal separator in the posted values.
                parameters["latitude"] = position.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
                parameters["longitude"] = position.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
                parameters["site_id"] = GetPreferences("siteID");
                parameters["guard_id"] = GetPreferences("supervisorID");

                // RunWS also adds the stored supervisorKey as "key", if there is one.
                response = Utility.RunWS(wsurl, parameters);
                JObject loginAuth = JsonConvert.DeserializeObject<JObject>(response);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Get server given Login URL
        /// </summary>
        /// <returns></returns>
        public static string GetEmpLoginURL()
        {
            // Plain concatenation, so dashURL has to end with '/' for the path to be valid.
            return Utility.GetPreferences("dashURL") + "employee_login";
        }

        /// <summary>
        /// Get Location image path
        /// </summary>
        /// <returns></returns>
        public static string GetLocationImgPath()
        {
            // Same rule as GetEmpLoginURL: dashURL needs a trailing '/'.
            return Utility.GetPreferences("dashURL") + "uploads/locations/";
        }

        /// <summary>
        /// Clear all shared preferences
        /// </summary>
        public static void ClearAllPreferences()
        {
            // Removes every key, including FTP credentials, login status and timer values.
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
            ISharedPreferencesEditor prefsEditor = prefs.Edit();
            // Commit writes synchronously, unlike Apply in SetPreferences, so the preferences are
            // empty on disk before this returns.
            prefsEditor.Clear().Commit();
        }

        /// <summary>
        /// Method to fetch timed Events
        /// </summary>
        /// <param name="appEvent"></param>
        public static void LogEvent(ApplicationEvents appEvent)
        {
            // The timestamp uses the local time and includes seconds, so two identical events in
            // the same second produce the same text and only one is kept. A value outside the six
            // cases leaves the text empty, and an empty string is then stored once.
            try
            {
                string msgStatus = string.Empty;
                switch (appEvent)
                {
                    case ApplicationEvents.GPS_ON:
                        msgStatus = DateTime.Now.ToString() + ": GPS Turned On";
                        break;
                    case ApplicationEvents.GPS_OFF:
                        msgStatus = DateTime.Now.ToString() + ": GPS Turned Off";
                        break;
                    case ApplicationEvents.DATA_ON:
                        msgStatus = DateTime.Now.ToString() + ": Mobile Data Turned On";
                        break;
                    case ApplicationEvents.DATA_OFF:
                        msgStatus = DateTime.Now.ToString() + ": Mobile Data Turned Off";
                        break;
                    case ApplicationEvents.GEOFENCE_ENTER:
                        msgStatus = DateTime.Now.ToString() + ": Geofence Entered";
                        break;
                    case ApplicationEvents.GEOFENCE_EXIT:
                        msgStatus = DateTime.Now.ToString() + ": Geofence Exited";
                        break;
                }
                if (!eventsList.Contains(msgStatus))
                    eventsList.Add(msgStatus);
            }
            catch (Exception ex)
            {

            }
        }

        public static string GetEventsList()
        {
            // Items are joined with a comma after each one, so the result has a trailing comma; an
            // empty list returns "".
            string eventslst = string.Empty;
            try
            {
                foreach (var item in eventsList)
                {
                    eventslst = eventslst + item?.ToString() + ",";
                }
            }
            catch (Exception ex)
            {
            }
            return eventslst;
        }

        public static void ClearEventsList()
        {
            try
            {
                // Clears all logged events; GetEventsList returns "" until LogEvent adds new ones.
                eventsList.Clear();
            }
            catch (Exception ex)
            {
            }
        }
    }
}
