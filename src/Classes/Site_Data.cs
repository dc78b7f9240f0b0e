/*
 * Pairs a patrol site ID with a site name, both as strings.
 */
using System;

namespace TelbeRel.Classes
{
    public class Site_Data
    {
        public String patrolsiteID { get; set; }
        public String siteName { get; set; }
    }
}
