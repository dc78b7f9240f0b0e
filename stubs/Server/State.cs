// Stand-in for the office web service and the Firebase realtime database: the in-memory state
// (loaded from seed.json) that the endpoints in OfficeServer.cs read and change.
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace Stubs.Server;

public class State
{
    public Project Project { get; set; } = new();
    public string Timezone { get; set; } = "America/Toronto";
    public FirebaseSettings Firebase { get; set; } = new();
    public FtpSettings Ftp { get; set; } = new();
    public List<Supervisor> Supervisors { get; set; } = new();
    public List<AgreementItem> Agreements { get; set; } = new();
    public List<Site> Sites { get; set; } = new();
    public List<Schedule> Schedules { get; set; } = new();
    public List<Checkpoint> Checkpoints { get; set; } = new();
    public List<QuestionItem> Questions { get; set; } = new();
    public List<Guard> Guards { get; set; } = new();
    public List<InfractionItem> Infractions { get; set; } = new();
    public List<Dictionary<string, string>> SosLog { get; set; } = new();
    public Dictionary<string, List<Dictionary<string, string>>> Logs { get; set; } = new();
    public JsonObject Database { get; set; } = new();

    public static readonly JsonSerializerOptions Options = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
        WriteIndented = true,
    };

    public static State Load(string path)
    {
        var s = JsonSerializer.Deserialize<State>(File.ReadAllText(path), Options);
        foreach (var ps in s.Schedules.SelectMany(x => x.PatrolSites))
            if (ps.CheckinDatetime == "future")
                ps.CheckinDatetime = s.LocalNow().AddDays(30).ToString(TimeFormat);
        return s;
    }

    public const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

    public DateTime LocalNow()
    {
        try { return TimeZoneInfo.ConvertTime(DateTime.UtcNow, TimeZoneInfo.FindSystemTimeZoneById(Timezone)); }
        catch (TimeZoneNotFoundException) { return DateTime.Now; }
    }

    public string Now() => LocalNow().ToString(TimeFormat);

    public Supervisor Supervisor(string id) => Supervisors.Find(x => x.Id == id);
    public Site Site(string id) => Sites.Find(x => x.SiteId == id);
    public Schedule Schedule(string id) => Schedules.Find(x => x.PatrolScheduleId == id);
    public PatrolSite PatrolSite(string id) =>
        Schedules.SelectMany(x => x.PatrolSites).FirstOrDefault(x => x.PatrolSiteId == id);

    // Realtime database: a JSON tree addressed by '/'-separated paths.
    public static string[] Segments(string path) =>
        (path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);

    public JsonNode Get(string[] segs)
    {
        JsonNode node = Database;
        foreach (var k in segs)
        {
            // Descent returns null as soon as it meets a JsonArray, whereas Firebase addresses
            // array elements as children keyed by their index.
            if (node is not JsonObject o || !o.TryGetPropertyValue(k, out node)) return null;
        }
        return node;
    }

    public void Set(string[] segs, JsonNode value)
    {
        // A root write of anything other than an object leaves an empty tree in this stub, whereas
        // Firebase stores a primitive value at the root as given.
        if (segs.Length == 0) { Database = value as JsonObject ?? new JsonObject(); return; }
        var o = Database;
        foreach (var k in segs[..^1])
        {
            if (o[k] is not JsonObject child) o[k] = child = new JsonObject();
            o = child;
        }
        // Empty objects are kept in this stub. A node whose last child was deleted, or an empty
        // object written with PUT, reads back as {} here, whereas Firebase keeps no empty nodes
        // and returns null for such a path.
        if (value == null) o.Remove(segs[^1]);
        else o[segs[^1]] = value;
    }
}

public class Project
{
    public string Id { get; set; } = "";
    public string Pin { get; set; } = "";
    public string Name { get; set; } = "";
    public string Logo { get; set; } = "";
}

public class FirebaseSettings
{
    public string ProjectId { get; set; } = "";
    public string ClientKey { get; set; } = "";
    public string StorageBucket { get; set; } = "";
    public string ApiKey { get; set; } = "";
    public string MessagingSenderId { get; set; } = "";
    public string AppId { get; set; } = "";
}

public class FtpSettings
{
    public string FtpHost { get; set; } = "";
    public string FtpUsername { get; set; } = "";
    public string FtpPassword { get; set; } = "";
}

public class Supervisor
{
    public string Id { get; set; } = "";
    public string Username { get; set; } = "";
    public string Password { get; set; } = "";
    public string Name { get; set; } = "";
    public string Key { get; set; } = "";
    public string FcmToken { get; set; } = "";
    public List<ClockRecord> Clocks { get; set; } = new();
}

public class ClockRecord
{
    public string SiteId { get; set; } = "";
    public string SiteName { get; set; } = "";
    public string Lat { get; set; } = "";
    public string Lng { get; set; } = "";
    public string Tag { get; set; } = "";
    public string ClockedInAt { get; set; } = "";
    public string ClockedOutAt { get; set; } = "";
    public string OutLat { get; set; } = "";
    public string OutLng { get; set; } = "";
    public string DistanceCovered { get; set; } = "";
}

public class AgreementItem
{
    public string AgreementId { get; set; } = "";
    public string SupervisorId { get; set; } = "";
    [JsonPropertyName("agreement")] public string Text { get; set; } = "";
    public string Signature { get; set; } = "";
    public string SignedAt { get; set; } = "";
}

public class Site
{
    public string SiteId { get; set; } = "";
    public string SiteName { get; set; } = "";
    public string SiteAddress { get; set; } = "";
    public string Latitude { get; set; } = "";
    public string Longitude { get; set; } = "";
    public string Radius { get; set; } = "";
    public string NfcTag { get; set; } = "";
}

public class Schedule
{
    public string PatrolScheduleId { get; set; } = "";
    public string SupervisorId { get; set; } = "";
    public List<PatrolSite> PatrolSites { get; set; } = new();
}

public class PatrolSite
{
    public string PatrolSiteId { get; set; } = "";
    public string SiteId { get; set; } = "";
    public string ReportRequired { get; set; } = "0";
    public string CheckinDatetime { get; set; } = "";
    public string Completed { get; set; } = "0";
    public string CheckedAt { get; set; } = "";
    public string CheckedOutAt { get; set; } = "";
    public string Sos { get; set; } = "0";
    public string SosMessage { get; set; } = "";
    public string CheckinLat { get; set; } = "";
    public string CheckinLng { get; set; } = "";
    public string CheckoutLat { get; set; } = "";
    public string CheckoutLng { get; set; } = "";
    public string DistanceCovered { get; set; } = "";
    public List<string> Coordinates { get; set; } = new();
    public List<Scan> Scans { get; set; } = new();
    public JsonNode Answers { get; set; }
    public string Report { get; set; } = "";
    public string ReportedAt { get; set; } = "";
}

public class Scan
{
    public string PatrolLocationId { get; set; } = "";
    public string Lat { get; set; } = "";
    public string Lng { get; set; } = "";
    public string Tag { get; set; } = "";
    public string ScannedBy { get; set; } = "";
    public string ScannedAt { get; set; } = "";
}

public class Checkpoint
{
    public string PatrolLocationId { get; set; } = "";
    public string SiteId { get; set; } = "";
    public string PatrolLocationName { get; set; } = "";
    public string Details { get; set; } = "";
    public string Picture { get; set; } = "";
    public string NfcTag { get; set; } = "";
}

public class QuestionItem
{
    public string QuestionId { get; set; } = "";
    public string SiteId { get; set; } = "";
    [JsonPropertyName("question")] public string Text { get; set; } = "";
    public string AttachmentRequired { get; set; } = "0";
}

public class Guard
{
    public string GuardId { get; set; } = "";
    public string Name { get; set; } = "";
    public List<string> Sites { get; set; }
}

public class InfractionItem
{
    public string InfractionId { get; set; } = "";
    public string SiteId { get; set; } = "";
    public string PatrolSiteId { get; set; } = "";
    public string GuardId { get; set; } = "";
    [JsonPropertyName("infraction")] public string Text { get; set; } = "";
    public string Comments { get; set; } = "";
    public string Date { get; set; } = "";
    public string CreatedBy { get; set; } = "";
}
