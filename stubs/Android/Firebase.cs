// Stand-in for Firebase (app options and the realtime database): a small REST client of the database
// at the options' url. SetValue PUTs <url>/<path>.json; a value listener polls GET <url>/<path>.json
// about once a second and raises OnDataChange on the UI thread with the first value and each change.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Stubs;

namespace Firebase
{
    public class FirebaseOptions
    {
        public string ProjectId { get; private set; }
        public string ApplicationId { get; private set; }
        public string ApiKey { get; private set; }
        public string DatabaseUrl { get; private set; }
        public string GcmSenderId { get; private set; }
        public string StorageBucket { get; private set; }

        public class Builder
        {
            readonly FirebaseOptions o = new FirebaseOptions();
            public Builder SetProjectId(string v) { o.ProjectId = v; return this; }
            public Builder SetApplicationId(string v) { o.ApplicationId = v; return this; }
            public Builder SetApiKey(string v) { o.ApiKey = v; return this; }
            public Builder SetDatabaseUrl(string v) { o.DatabaseUrl = v; return this; }
            public Builder SetGcmSenderId(string v) { o.GcmSenderId = v; return this; }
            public Builder SetStorageBucket(string v) { o.StorageBucket = v; return this; }
            public FirebaseOptions Build() => o;
        }
    }

    public class FirebaseApp : Java.Lang.Object
    {
        static FirebaseApp defaultApp;
        Phone owner;
        public FirebaseOptions Options { get; private set; }

        /// <summary>The default app once one was initialized with options; null before, as no options come bundled.</summary>
        public static FirebaseApp InitializeApp(Context context) => defaultApp?.owner == Phone.Current ? defaultApp : null;

        public static FirebaseApp InitializeApp(Context context, FirebaseOptions options)
        {
            if (InitializeApp(context) != null) throw new InvalidOperationException("FirebaseApp name [DEFAULT] already exists!");
            return defaultApp = new FirebaseApp { owner = Phone.Current, Options = options };
        }
    }
}

namespace Firebase.Database
{
    public class DatabaseError : Java.Lang.Object { }

    public interface IValueEventListener
    {
        void OnCancelled(DatabaseError error);
        void OnDataChange(DataSnapshot snapshot);
    }

    public class DataSnapshot : Java.Lang.Object
    {
        readonly JToken token;
        internal DataSnapshot(string key, JToken token) { Key = key; this.token = token; }
        public string Key { get; }

        /// <summary>
        /// A JSON array is converted as a dictionary here, not to the list Firebase gives for
        /// array-like data.
        /// </summary>
        public object Value => token == null || token.Type == JTokenType.Null ? null
            : token is JValue v ? v.Value
            : token.ToObject<Dictionary<string, object>>();

        public Children Children => new Children(token is JObject o ? o.Properties().Select(p => new DataSnapshot(p.Name, p.Value)).ToList() : new List<DataSnapshot>());
    }

    public class Children
    {
        readonly List<DataSnapshot> items;
        internal Children(List<DataSnapshot> items) { this.items = items; }
        public IEnumerable<T> ToEnumerable<T>() => items.Cast<T>();
    }

    public class FirebaseDatabase : Java.Lang.Object
    {
        internal static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10), DefaultRequestHeaders = { { Phone.Background, "poll" } } };
        static readonly List<DatabaseReference.Poll> polls = new List<DatabaseReference.Poll>();
        internal readonly string Url;
        FirebaseDatabase(string url) { Url = url.TrimEnd('/'); }
        /// <summary>
        /// A new instance on each call, while Firebase returns the same instance for one app.
        /// </summary>
        public static FirebaseDatabase GetInstance(FirebaseApp app) => new FirebaseDatabase(app.Options.DatabaseUrl);
        public DatabaseReference GetReference(string path) => new DatabaseReference(this, path.Trim('/'));

        internal static void Track(DatabaseReference.Poll poll) { lock (polls) polls.Add(poll); }
        internal static void Untrack(Func<DatabaseReference.Poll, bool> match)
        {
            lock (polls) foreach (var p in polls.Where(match).ToList()) { p.Stop.Cancel(); polls.Remove(p); }
        }
        internal static void StopAll() => Untrack(p => true);
    }

    public class DatabaseReference : Java.Lang.Object
    {
        readonly FirebaseDatabase db;
        readonly string path;
        internal DatabaseReference(FirebaseDatabase db, string path) { this.db = db; this.path = path; }
        string Address => db.Url + "/" + path + ".json";

        public Task SetValue(object value)
        {
            var json = JsonConvert.SerializeObject(value is Java.Util.HashMap map ? map.Map : value);
            return Task.Run(async () =>
            {
                // A failed write is only printed and the task still completes, while Firebase's
                // task fails.
                try { (await FirebaseDatabase.Http.PutAsync(Address, new StringContent(json, Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode(); }
                catch (Exception e) { Console.WriteLine("[firebase] write failed: " + e.Message); }
            });
        }

        public IValueEventListener AddValueEventListener(IValueEventListener listener)
        {
            var poll = new Poll { Listener = listener, Path = path };
            FirebaseDatabase.Track(poll);
            var phone = Phone.Current;
            Task.Run(async () =>
            {
                string last = null;
                bool first = true;
                while (!poll.Stop.IsCancellationRequested)
                {
                    // Errors are swallowed and polling goes on, so OnCancelled is never called,
                    // unlike Firebase when a read is denied.
                    try
                    {
                        var text = await FirebaseDatabase.Http.GetStringAsync(Address, poll.Stop.Token);
                        if (first || text != last)
                        {
                            first = false;
                            last = text;
                            var snapshot = new DataSnapshot(path.Split('/').Last(), JToken.Parse(text));
                            phone.Post(() => { if (!poll.Stop.IsCancellationRequested) listener.OnDataChange(snapshot); });
                        }
                    }
                    catch (Exception) { }
                    try { await Task.Delay(1000, poll.Stop.Token); } catch (TaskCanceledException) { }
                }
            });
            return listener;
        }

        public void RemoveEventListener(IValueEventListener listener) => FirebaseDatabase.Untrack(p => p.Listener == listener && p.Path == path);

        internal sealed class Poll
        {
            public IValueEventListener Listener;
            public string Path;
            public readonly CancellationTokenSource Stop = new CancellationTokenSource();
        }
    }
}
