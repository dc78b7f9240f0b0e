namespace TelbeRel
{
    public partial class Resource
    {
        public partial class Id
        {
            public const int btnAction = 2131235328;
            public const int btnAssignSite = 2131235329;
            public const int btnReOrder = 2131235330;
            public const int lstPatrolSites = 2131235331;
            public const int questionsLayout = 2131235332;
            public const int btnAttachPictures = 2131235333;
            public const int txtReport = 2131235334;
            public const int btnSubmitReport = 2131235335;
            public const int menuComplain = 2131235336;
            public const int menuGuardTour = 2131235337;
        }
        public partial class Layout
        {
            public const int activity_petroleumsites = 2131362304;
            public const int sitelist_card = 2131362305;
            public const int reorder_item = 2131362306;
            public const int activity_petrolingsitequestions = 2131362307;
            public const int activity_addreport = 2131362308;
        }
    }
}
