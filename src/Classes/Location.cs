/*
 * Describes a location with ID, name, picture, details, NFC tag, scan flag and scan time, all
 * strings. It is marked for DataContract serialization and derives from Java.Lang.Object so it can
 * be passed to Java APIs.
 */
using System.Runtime.Serialization;

namespace TelbeRel.Classes
{
    [DataContract]
    class Location : Java.Lang.Object
    {
        [DataMember]
        public string id { get; set; }

        [DataMember]
        public string name { get; set; }

        [DataMember]
        public string picture { get; set; }

        [DataMember]
        public string details { get; set; }

        [DataMember]
        public string nfcTag { get; set; }

        [DataMember]
        public string tagscanned { get; set; }

        [DataMember]
        public string scannedat { get; set; }
    }
}
