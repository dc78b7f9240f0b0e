/*
 * Holds the heading text shown on one assign-site list row.
 */
namespace TelbeRel.Classes
{
    class AssignSiteItems
    {
        public string Heading { get; set; }
    }
}
