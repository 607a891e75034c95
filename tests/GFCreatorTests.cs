using NovelGeneralCreatorNS;
using NovelGeneralFactoryNS;
using Xunit;
using GatingActivity = NovelSPECTGatingActivityNS.NovelSPECTGatingActivity;

namespace NovelSPECTGatingActivityTests
{
    public class GFCreatorTests
    {
        [Fact]
        public void CreatorMakesTheGatingActivityWiredToItsExceptionManagerAndNothingElse()
        {
            INovelGeneralCreator creator = new DllMain().CreateGFCreator();

            Assert.Contains("NovelSPECTGatingActivity", creator.GFClassList);
            GatingActivity activity = Assert.IsType<GatingActivity>(creator.CreateObject("NovelSPECTGatingActivity"));
            Assert.Same(activity, activity.SPECTScanExceptionMgr.GeneralActivity);
            Assert.Equal(typeof(GatingActivity), activity.SPECTScanExceptionMgr.CurrentActiveType);
            Assert.Null(creator.CreateObject("NovelSPECTStaticActivity"));
        }
    }
}
