/*
 * Pairs a site ID with a site name, both kept as strings.
 */
using System;

namespace TelbeRel.Classes
{
    class AssignSite
    {
        public String siteID { get; set; }
        public String siteName { get; set; }
    }
}
