namespace TelbeRel
{
    public partial class Resource
    {
        public partial class Id
        {
            public const int lblLocationName = 2131235840;
            public const int lblLocationDetails = 2131235841;
            public const int lblScanHint = 2131235842;
            public const int btnBackToMain = 2131235843;
            public const int lstInfractions = 2131235844;
            public const int btnAddInfraction = 2131235845;
            public const int txtAgreement = 2131235846;
            public const int txtSignature = 2131235847;
            public const int btnSign = 2131235848;
        }
        public partial class Layout
        {
            public const int GuardTourTagScan = 2131362560;
            public const int NFCWriteOptions = 2131362561;
            public const int activity_infractionlist = 2131362562;
            public const int activity_supervisoragreement = 2131362563;
        }
    }
}
