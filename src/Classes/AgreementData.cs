/*
 * Holds a JSON reply with a status flag, a message and a list of agreement entries, mapped by
 * Newtonsoft.Json property names.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TelbeRel.Classes
{
    class AgreementData
    {
        [JsonProperty("status")]
        public Boolean status { get; set; }

        [JsonProperty("msg")]
        public string msg { get; set; }

        [JsonProperty("data")]
        public List<AgreementDetail> data { get; set; }
    }
}
