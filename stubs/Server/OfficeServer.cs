// Stand-in for the office web service and the Firebase realtime database: the project lookup
// (app/api/project), the supervisor web service (wssp/*, ws/*) and the realtime database's REST
// interface (/firebase/<path>.json), all working on the in-memory State loaded from seed.json.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization.Metadata;

namespace Stubs.Server;

public static class OfficeServer
{
    static readonly JsonSerializerOptions Reply = new() { TypeInfoResolver = new DefaultJsonTypeInfoResolver() };
    static readonly string[] Hidden = { "key", "hash", "timestamp" };
    static readonly object[] Empty = Array.Empty<object>();

    public static WebApplication Create(string url, string seedPath = null)
    {
        var state = State.Load(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.WebHost.UseUrls(url);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var app = builder.Build();
        Map(app, state);
        return app;
    }

    sealed class Form
    {
        public readonly Dictionary<string, string> Fields = new();
        public string Base;
        public string this[string k] => Fields.TryGetValue(k, out var v) ? v ?? "" : "";
        public override string ToString() =>
            string.Join(" ", Fields.Where(kv => !Hidden.Contains(kv.Key)).Select(kv => $"{kv.Key}={Short(kv.Value)}"));
    }

    static string Short(string v)
    {
        v = (v ?? "").Replace('\n', ' ').Replace('\r', ' ');
        return v.Length > 60 ? v[..57] + "..." : v;
    }

    static object Ok(string msg) => new { status = true, msg };
    static object Fail(string msg) => new { status = false, msg };

    static string NextId(IEnumerable<string> ids) =>
        (ids.Select(x => int.TryParse(x, out var n) ? n : 0).DefaultIfEmpty(0).Max() + 1).ToString();

    static bool Num(string v, out double d) =>
        double.TryParse((v ?? "").Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out d);

    static double Metres(double lat1, double lng1, double lat2, double lng2)
    {
        double r(double deg) => deg * Math.PI / 180;
        var a = Math.Pow(Math.Sin(r(lat2 - lat1) / 2), 2) +
                Math.Cos(r(lat1)) * Math.Cos(r(lat2)) * Math.Pow(Math.Sin(r(lng2 - lng1) / 2), 2);
        return 2 * 6371000 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
    }

    static Site SiteAt(State s, string lat, string lng)
    {
        if (!Num(lat, out var la) || !Num(lng, out var lo)) return null;
        return s.Sites
            .Select(x => (site: x, d: Num(x.Latitude, out var a) && Num(x.Longitude, out var b) ? Metres(la, lo, a, b) : double.MaxValue))
            .Where(t => Num(t.site.Radius, out var radius) && t.d <= radius)
            .OrderBy(t => t.d).Select(t => t.site).FirstOrDefault();
    }

    static IResult Node(JsonNode n) => Results.Text(n?.ToJsonString() ?? "null", "application/json");

    static void Map(WebApplication app, State s)
    {
        void Post(string path, Func<Form, object> handler) => app.MapPost(path, async (HttpContext ctx) =>
        {
            var f = new Form { Base = $"{ctx.Request.Scheme}://{ctx.Request.Host}" };
            if (ctx.Request.HasFormContentType)
                foreach (var kv in await ctx.Request.ReadFormAsync()) f.Fields[kv.Key] = kv.Value.ToString();
            Console.WriteLine($"POST {ctx.Request.Path} {f}".TrimEnd());
            object reply;
            lock (s) reply = handler(f);
            return reply as IResult ?? Results.Json(reply, Reply);
        });

        void Sup(string name, Func<Form, Supervisor, object> handler, object unknown = null) =>
            Post("/wssp/" + name, f => s.Supervisor(f["guard_id"]) is { } u ? handler(f, u) : unknown ?? Fail("Unknown supervisor"));

        // The site a request names, else the patrol site's own site.
        string SiteOf(Form f) => f["site_id"] != "" ? f["site_id"] : s.PatrolSite(f["patrol_site_id"])?.SiteId ?? "";

        Post("/app/api/project", f => f["pin"] != "" && f["pin"] == s.Project.Pin
            ? new
            {
                message = "Project found",
                data = new { id = s.Project.Id, pin = s.Project.Pin, name = s.Project.Name, logo = s.Project.Logo, url = f.Base + "/" },
            }
            : Results.Json(new { message = "Invalid project pin" }, Reply, statusCode: 422));

        Post("/wssp/login", f =>
        {
            var u = f["username"] == "" ? null
                : s.Supervisors.Find(x => x.Username == f["username"] && x.Password == f["password"]);
            return new
            {
                id = u?.Id ?? "", name = u?.Name ?? "", key = u?.Key ?? "",
                pending_unsigned_agreements = u == null ? 0 : s.Agreements.Count(a => a.SupervisorId == u.Id && a.Signature == ""),
            };
        });

        Post("/wssp/get_firebase_project", f => new
        {
            firebase_url = f.Base + "/firebase", project_id = s.Firebase.ProjectId, storage_bucket = s.Firebase.StorageBucket,
            api_key = s.Firebase.ApiKey, messaging_sender_id = s.Firebase.MessagingSenderId, app_id = s.Firebase.AppId,
        });
        Post("/wssp/get_timezone", f => new { timezone = s.Timezone });
        Post("/wssp/get_firebase_client_key", f => new { key = s.Firebase.ClientKey });
        Post("/wssp/download_ftp_settings", f => new
        {
            ftp_host = s.Ftp.FtpHost, ftp_username = s.Ftp.FtpUsername, ftp_password = s.Ftp.FtpPassword,
        });

        Sup("supervisor_schedule", (f, u) => new
        {
            patrol_schedule_id = s.Schedules.Find(x => x.SupervisorId == u.Id)?.PatrolScheduleId ?? "",
        }, new { patrol_schedule_id = "" });

        Sup("save_fcm_token", (f, u) =>
        {
            u.FcmToken = f["token"];
            return Ok("Token saved");
        });

        Sup("sos", (f, u) =>
        {
            var e = new Dictionary<string, string>(f.Fields) { ["supervisor_name"] = u.Name, ["sent_at"] = s.Now() };
            s.SosLog.Add(e);
            Console.WriteLine($"!!! SOS from supervisor {u.Id} ({u.Name}) at {e["sent_at"]} !!!");
            return Ok("SOS sent");
        });

        Sup("sites", (f, u) => s.Schedule(f["patrol_schedule_id"]) is { } sc
            ? s.Sites.Where(x => !sc.PatrolSites.Any(p => p.SiteId == x.SiteId))
                .Select(x => new { site_id = x.SiteId, site_name = x.SiteName }).ToList()
            : Empty, Empty);

        Sup("assign_site", (f, u) =>
        {
            var sc = s.Schedule(f["patrol_schedule_id"]);
            var site = s.Site(f["site_id"]);
            if (sc == null) return Fail("Unknown patrol schedule");
            if (site == null) return Fail("Unknown site");
            if (sc.PatrolSites.Any(p => p.SiteId == site.SiteId)) return Fail("Site is already assigned");
            var id = NextId(s.Schedules.SelectMany(x => x.PatrolSites).Select(p => p.PatrolSiteId));
            sc.PatrolSites.Add(new PatrolSite { PatrolSiteId = id, SiteId = site.SiteId });
            return Ok("Site assigned successfully");
        });

        Sup("assigned_sites", (f, u) => s.Schedule(f["patrol_schedule_id"]) is { } sc
            ? sc.PatrolSites.Select(p =>
            {
                var site = s.Site(p.SiteId) ?? new Site();
                return new
                {
                    site_id = p.SiteId, patrol_site_id = p.PatrolSiteId, site_name = site.SiteName, site_address = site.SiteAddress,
                    latitude = site.Latitude, longitude = site.Longitude, radius = site.Radius, completed = p.Completed,
                    checked_at = p.CheckedAt, sos = p.Sos, checkin_datetime = p.CheckinDatetime, sos_message = p.SosMessage,
                    report_required = p.ReportRequired,
                };
            }).ToList()
            : Empty, Empty);

        Sup("sort_sites", (f, u) =>
        {
            var ids = f["patrol_site_ids"].Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
            var sc = s.Schedules.OrderBy(x => x.SupervisorId == u.Id ? 0 : 1)
                .FirstOrDefault(x => x.PatrolSites.Any(p => ids.Contains(p.PatrolSiteId)));
            if (sc == null) return Fail("No patrol sites to sort");
            var listed = ids.Distinct().Select(id => sc.PatrolSites.Find(p => p.PatrolSiteId == id)).Where(p => p != null).ToList();
            sc.PatrolSites = listed.Concat(sc.PatrolSites.Except(listed)).ToList();
            return Ok("Sites sorted successfully");
        });

        Sup("site_check_in", (f, u) =>
        {
            var p = s.PatrolSite(f["patrol_site_id"]);
            if (p == null) return Fail("Unknown patrol site");
            p.CheckedAt = s.Now();
            p.CheckinLat = f["lat"];
            p.CheckinLng = f["lng"];
            p.DistanceCovered = f["distance_covered"];
            if (f["sos"] != "") p.Sos = f["sos"];
            return Ok("Checked in successfully");
        });

        Sup("save_checkin_coordinates", (f, u) =>
        {
            var p = s.PatrolSite(f["patrol_site_id"]);
            if (p == null) return Fail("Unknown patrol site");
            var points = new List<string>();
            for (var i = 0; f.Fields.ContainsKey("c" + i); i++)
            {
                try { points.AddRange(JsonSerializer.Deserialize<List<string>>(f["c" + i]) ?? new()); }
                catch (JsonException) { return Fail("Invalid coordinates"); }
            }
            p.Coordinates.AddRange(points.Where(x => !string.IsNullOrWhiteSpace(x)));
            return Ok("Coordinates saved");
        });

        Sup("patrol_scan_locations", (f, u) =>
        {
            var p = s.PatrolSite(f["patrol_site_id"]);
            var site = SiteOf(f);
            return s.Checkpoints.Where(c => c.SiteId == site).Select(c =>
            {
                var scan = p?.Scans.Find(x => x.PatrolLocationId == c.PatrolLocationId);
                return new
                {
                    patrol_location_id = c.PatrolLocationId, patrol_location_name = c.PatrolLocationName, details = c.Details,
                    picture = c.Picture, nfc_tag = c.NfcTag, tag_scanned = scan == null ? "" : "1", scanned_at = scan?.ScannedAt ?? "",
                };
            }).ToList();
        }, Empty);

        Sup("scan_location", (f, u) =>
        {
            var p = s.PatrolSite(f["patrol_site_id"]);
            var c = s.Checkpoints.Find(x => x.PatrolLocationId == f["patrol_location_id"]);
            if (p == null) return Fail("Unknown patrol site");
            if (c == null) return Fail("Unknown location");
            if (f["tag"] != c.NfcTag) return Fail("Invalid tag for this location");
            if (p.Scans.Any(x => x.PatrolLocationId == c.PatrolLocationId)) return Fail("Location already scanned");
            p.Scans.Add(new Scan
            {
                PatrolLocationId = c.PatrolLocationId, Lat = f["lat"], Lng = f["lng"], Tag = f["tag"],
                ScannedBy = f["scanned_by"], ScannedAt = s.Now(),
            });
            return Ok("Location scanned successfully");
        });

        Sup("patrol_questions", (f, u) =>
        {
            var site = SiteOf(f);
            return s.Questions.Where(q => q.SiteId == site)
                .Select(q => new { question_id = q.QuestionId, question = q.Text, attachment_required = q.AttachmentRequired }).ToList();
        }, Empty);

        Sup("save_patrol_answers", (f, u) =>
        {
            var p = s.PatrolSite(f["patrol_site_id"]);
            if (p == null) return Fail("Unknown patrol site");
            JsonNode answers;
            try { answers = JsonNode.Parse(f["answers"]); }
            catch (JsonException) { answers = null; }
            if (answers is not JsonArray) return Fail("Invalid answers");
            p.Answers = answers;
            return Ok("Answers saved successfully");
        });

        Sup("save_report", (f, u) =>
        {
            var p = s.PatrolSite(f["patrol_site_id"]);
            if (p == null) return Fail("Unknown patrol site");
            if (f["report"].Trim() == "") return Fail("Please enter a report");
            p.Report = f["report"];
            p.ReportedAt = s.Now();
            return Ok("Report submitted successfully");
        });

        Sup("site_check_out", (f, u) =>
        {
            var p = s.PatrolSite(f["patrol_site_id"]);
            if (p == null) return Fail("Unknown patrol site");
            if (p.CheckedAt == "") return Fail("You are not checked in at this site");
            if (p.Completed == "1") return Fail("Already checked out from this site");
            p.Completed = "1";
            p.CheckedOutAt = s.Now();
            p.CheckoutLat = f["lat"];
            p.CheckoutLng = f["lng"];
            return Ok("Checked out successfully");
        });

        Sup("guards", (f, u) => s.Guards
            .Where(g => g.Sites == null || g.Sites.Count == 0 || g.Sites.Contains(f["site_id"]))
            .Select(g => new { guard_id = g.GuardId, name = g.Name }).ToList(), Empty);

        Sup("infractions", (f, u) => s.Infractions.Where(i => i.SiteId == f["site_id"]).Select(i => new
        {
            infraction_id = i.InfractionId, guard_id = i.GuardId, guard_name = s.Guards.Find(g => g.GuardId == i.GuardId)?.Name ?? "",
            infraction = i.Text, comments = i.Comments, site_id = i.SiteId, date = i.Date,
        }).ToList(), Empty);

        Sup("manage_infraction", (f, u) =>
        {
            var g = s.Guards.Find(x => x.GuardId == f["employee_id"]);
            if (f["infraction_id"] == "")
            {
                if (g == null) return Fail("Please select a guard");
                s.Infractions.Add(new InfractionItem
                {
                    InfractionId = NextId(s.Infractions.Select(i => i.InfractionId)), SiteId = f["site_id"],
                    PatrolSiteId = f["patrol_site_id"], GuardId = g.GuardId, Text = f["infraction"], Comments = f["comments"],
                    Date = s.LocalNow().ToString("yyyy-MM-dd"), CreatedBy = u.Id,
                });
                return Ok("Infraction saved successfully");
            }
            var inf = s.Infractions.Find(i => i.InfractionId == f["infraction_id"]);
            if (inf == null) return Fail("Unknown infraction");
            if (g != null) inf.GuardId = g.GuardId;
            inf.Text = f["infraction"];
            inf.Comments = f["comments"];
            return Ok("Infraction updated successfully");
        });

        Sup("remove_infraction", (f, u) =>
            s.Infractions.RemoveAll(i => i.InfractionId == f["infraction_id"]) > 0
                ? Ok("Infraction removed successfully") : Fail("Unknown infraction"));

        Sup("agreements", (f, u) =>
        {
            var list = s.Agreements.Where(a => a.SupervisorId == u.Id && a.Signature == "")
                .Select(a => new { agreement_id = a.AgreementId, agreement = a.Text }).ToList();
            return new { status = list.Count > 0, msg = list.Count > 0 ? "" : "No pending agreements", data = list };
        }, new { status = false, msg = "Unknown supervisor", data = Empty });

        Sup("sign_agreement", (f, u) =>
        {
            var a = s.Agreements.Find(x => x.AgreementId == f["agreement_id"] && x.SupervisorId == u.Id);
            if (a == null) return Fail("Unknown agreement");
            if (f["signature"].Trim() == "") return Fail("Please sign the agreement");
            if (a.Signature != "") return Fail("Agreement already signed");
            a.Signature = f["signature"];
            a.SignedAt = s.Now();
            return Ok("Agreement signed successfully");
        });

        Sup("clock_in", (f, u) =>
        {
            var tag = f["tag"];
            var site = tag != "" ? s.Sites.Find(x => x.NfcTag == tag) : SiteAt(s, f["lat"], f["lng"]);
            if (site == null)
                return new { status = false, msg = tag != "" ? "Invalid site tag" : "You are not at any site location", site_id = "", site_name = "" };
            u.Clocks.Add(new ClockRecord
            {
                SiteId = site.SiteId, SiteName = site.SiteName, Lat = f["lat"], Lng = f["lng"], Tag = tag, ClockedInAt = s.Now(),
            });
            return new { status = true, msg = "Clocked in successfully", site_id = site.SiteId, site_name = site.SiteName };
        }, new { status = false, msg = "Unknown supervisor", site_id = "", site_name = "" });

        Sup("clock_out", (f, u) =>
        {
            var c = u.Clocks.LastOrDefault(x => x.ClockedOutAt == "" && x.SiteId == f["site_id"])
                ?? u.Clocks.LastOrDefault(x => x.ClockedOutAt == "");
            if (c == null) return Fail("You are not clocked in");
            c.ClockedOutAt = s.Now();
            c.OutLat = f["lat"];
            c.OutLng = f["lng"];
            c.DistanceCovered = f["distance_covered"];
            return Ok("Clocked out successfully");
        });

        // Logged as sent; save_mobile_os and save_location are also called by the app's code.
        foreach (var path in new[] { "/ws/save_push_notification_reply", "/ws/location_change", "/wssp/save_mobile_os", "/wssp/save_location" })
        {
            var name = path[(path.LastIndexOf('/') + 1)..];
            Post(path, f =>
            {
                // A reply is taken from a known supervisor only, as the wssp calls are.
                if (name == "save_push_notification_reply" && s.Supervisor(f["guard_id"]) == null) return Fail("Unknown supervisor");
                if (!s.Logs.TryGetValue(name, out var log)) s.Logs[name] = log = new();
                log.Add(new Dictionary<string, string>(f.Fields) { ["logged_at"] = s.Now() });
                Console.WriteLine($"LOGGED {name}: {f}");
                return Ok("Saved");
            });
        }

        app.MapGet("/state", () =>
        {
            lock (s) return Results.Text(JsonSerializer.Serialize(s, State.Options), "application/json");
        });

        // Only GET, PUT, PATCH and DELETE are mapped here, so a POST finds no handler, whereas the
        // Firebase Realtime Database REST API answers a POST by adding a child under a generated
        // push key. No query parameter (auth, shallow, orderBy, print and the like) is read
        // anywhere, so no security rules, filtering or print=silent replies are applied, unlike
        // Firebase.
        app.MapMethods("/firebase/{**path}", new[] { "GET", "PUT", "PATCH", "DELETE" }, async (HttpContext ctx, string path) =>
        {
            path ??= "";
            var segs = State.Segments(path.EndsWith(".json") ? path[..^5] : path);
            var method = ctx.Request.Method;
            JsonNode body = null;
            if (method is "PUT" or "PATCH")
            {
                var text = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
                try { body = JsonNode.Parse(text); }
                catch (JsonException) { return Results.Json(new { error = "Invalid data; couldn't parse JSON object." }, Reply, statusCode: 400); }
                if (method == "PATCH" && body is not JsonObject)
                    return Results.Json(new { error = "Invalid data; PATCH needs a JSON object." }, Reply, statusCode: 400);
            }
            if (method != "GET") Console.WriteLine($"{method} /firebase/{path} {Short(body?.ToJsonString())}".TrimEnd());
            lock (s)
            {
                switch (method)
                {
                    case "GET":
                        return Node(s.Get(segs));
                    case "PUT":
                        // A PUT body is stored exactly as sent, so a server value such as
                        // {".sv":"timestamp"} stays as that object instead of being replaced with
                        // the server time as Firebase does. Keys containing '.', '$', '#', '[' or
                        // ']' are accepted here, where Firebase rejects them.
                        s.Set(segs, body);
                        return Node(body);
                    case "PATCH":
                        // Each PATCH key becomes one child name, so a key such as "a/b" is stored
                        // as a single property whose name contains a slash. Firebase instead
                        // treats it as a multi-path update and writes child b under child a.
                        foreach (var kv in ((JsonObject)body).ToList()) s.Set([.. segs, kv.Key], kv.Value?.DeepClone());
                        return Node(body);
                    default:
                        s.Set(segs, null);
                        return Node(null);
                }
            }
        });
    }
}
