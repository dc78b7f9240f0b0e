using Android.OS;

namespace TelbeRel
{
    /// <summary>
    /// Handed to the Dashboard's service connection; gives it the bound LocationUpdatesService.
    /// </summary>
    public class LocationUpdatesServiceBinder : Binder
    {
        readonly LocationUpdatesService service;

        public LocationUpdatesServiceBinder(LocationUpdatesService service)
        {
            this.service = service;
        }

        public LocationUpdatesService GetLocationUpdatesService()
        {
            return service;
        }
    }
}
