/*
 * Maps a JSON reply with a message and one ProjectDetail under data.
 */
using Newtonsoft.Json;

namespace TelbeRel.Classes
{
    class ProjectData
    {
        [JsonProperty("message")]
        public string message { get; set; }

        [JsonProperty("data")]
        public ProjectDetail data { get; set; }
    }
}
