// Stand-in for the workstation's program: loads the plug-in.
namespace NovelMedicalStation
{
    public static class Program
    {
        public static void Main(string[] args)
        {
        }
    }
}
