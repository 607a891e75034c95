/*
 * Factory that advertises one class name through GFClassList and builds that activity in
 * CreateObject. Before returning the new activity it points the activity's scan exception manager
 * back at the instance and its type; any other name yields null.
 */
using NovelGeneralCreatorNS;
using NovelBusInterface;

namespace NovelSPECTGatingActivityNS
{
    public class NovelGFCreator : INovelGeneralCreator
    {

        private string[] SupportClassNames = new string[] { "NovelSPECTGatingActivity" };
        public string[] GFClassList
        {
            get
            {
                return SupportClassNames;
            }
            set
            {

            }
        }

        public object CreateObject(string strClassName)
        {
            object result = null;
            switch (strClassName)
            {
                // This string equals the entry in SupportClassNames and the ActivityName the
                // activity reports.
                case "NovelSPECTGatingActivity":
                    NovelSPECTGatingActivity activity = new NovelSPECTGatingActivity();
                    activity.SPECTScanExceptionMgr.GeneralActivity = activity;
                    activity.SPECTScanExceptionMgr.CurrentActiveType = typeof(NovelSPECTGatingActivity);
                    result = activity;
                    break;
                default:
                    break;
            }
            return result;
        }
    }
}
