/*
 * Maps one agreement entry from JSON: its agreement_id and its agreement text.
 */
using Newtonsoft.Json;

namespace TelbeRel.Classes
{
    class AgreementDetail
    {
        [JsonProperty("agreement_id")]
        public string agreement_id { get; set; }

        [JsonProperty("agreement")]
        public string agreement { get; set; }
    }
}
