/*
 * Plain data holder with two settable strings, Name and ID, and no behaviour.
 */
namespace NovelSPECTGatingActivity
{
   public class NovelComboBoxDisplay
    {

        public string Name { get; set; }
        public string ID { get; set; }
    }
}
