/*
 * Registers an activity that only runs the base OnCreate and sets no layout of its own.
 */
using Android.App;
using Android.OS;

namespace TelbeRel
{
    [Activity(Label = "ReportDashboardActivity")]
    public class ReportDashboardActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
    }
}
