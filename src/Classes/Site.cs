/*
 * Holds one site row as strings: IDs, name, address, coordinates, radius, patrol status, check
 * times, SOS fields and a report flag. Numeric values such as latitude or radius stay text, so
 * callers must parse them.
 */
using System;

namespace TelbeRel.Classes
{
    class Site
    {
        public String siteID { get; set; }
        public String patrolsiteID { get; set; }
        public String siteName { get; set; }
        public String siteAddress { get; set; }
        public String siteLatitude { get; set; }
        public String siteLongitude { get; set; }
        public String siteRadius { get; set; }
        public String petrolCompletedStatus { get; set; }
        public String checkedAt { get; set; }
        public String site_sos { get; set; }
        public String checkin_datetime { get; set; }
        public String sos_message { get; set; }
        public String reportrequired { get; set; }
    }
}
