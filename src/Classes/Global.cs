/*
 * Holds app-wide static dictionaries of sites, assignable sites and infractions; the row click
 * listeners look entries up by list row position.
 */
using System.Collections.Generic;

namespace TelbeRel.Classes
{
    class Global
    {
       public static Dictionary<int, Site> dict = new Dictionary<int, Site>();
        public static Dictionary<int, AssignSite> assignsitesdict = new Dictionary<int, AssignSite>();

        public static Dictionary<int, Infraction> infractiondict = new Dictionary<int, Infraction>();
    }
}
