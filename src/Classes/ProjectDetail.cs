/*
 * Maps a project's JSON fields id, pin, name, logo and url, each kept as a string exactly as
 * received.
 */
using Newtonsoft.Json;


namespace TelbeRel.Classes
{
    class ProjectDetail
    {
        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("pin")]
        public string pin { get; set; }

        [JsonProperty("name")]
        public string name { get; set; }

        [JsonProperty("logo")]
        public string logo { get; set; }

        [JsonProperty("url")]
        public string url { get; set; }
    }
}
