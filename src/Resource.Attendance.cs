namespace TelbeRel
{
    public partial class Resource
    {
        public partial class Id
        {
            public const int lblClockStatus = 2131234816;
            public const int lblTapTag = 2131234817;
            public const int btnClockIn = 2131234818;
            public const int btnClockOut = 2131234819;
        }
        public partial class Layout
        {
            public const int Mileage = 2131362048;
            public const int Settings = 2131362049;
        }
    }
}
