/*
 * Entry point whose one factory method returns a new NovelGFCreator as the creator interface.
 */
using NovelGeneralCreatorNS;
using NovelSPECTGatingActivityNS;



namespace NovelGeneralFactoryNS
{
    public class DllMain
    {
        public INovelGeneralCreator CreateGFCreator()
        {
            return new NovelGFCreator();
        }

    }
}
