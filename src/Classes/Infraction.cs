/*
 * Holds one infraction record as strings: IDs, guard name, infraction text, comments and site; it
 * is serialized to JSON for editing.
 */
namespace TelbeRel.Classes
{
    class Infraction
    {
        public string infracttionID { get; set; }
        public string guardID { get; set; }
        public string guardName { get; set; }
        public string infraction { get; set; }
        public string comments { get; set; }
        public string siteID { get; set; }
    }
}
