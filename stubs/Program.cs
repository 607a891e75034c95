// Stand-in for the workstation's program: loads the plug-in the way the workstation does and lets a
// user drive the activity's jobs with commands typed one a line (see README.md).
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using Google.Protobuf;
using NovelBusInterface;
using NovelBusMessageDefine.KeyPart;
using NovelDBDefine;
using NovelDBDefine.DTO.Scan;
using NovelDBDefine.ScanDB;
using NovelGeneralCreatorNS;
using NovelSPECTScanGeneralControl;

namespace NovelMedicalStation
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            if (args.Length == 0)
            {
                Console.WriteLine("usage: NovelMedicalStation.exe PLUGIN.dll");
                return 1;
            }
            Type dllMain = Assembly.LoadFrom(args[0]).GetType("NovelGeneralFactoryNS.DllMain", true);
            INovelGeneralCreator creator = (INovelGeneralCreator)dllMain.GetMethod("CreateGFCreator").Invoke(Activator.CreateInstance(dllMain), null);
            Console.WriteLine("classes: " + string.Join(", ", creator.GFClassList));
            NovelGeneralActivity activity = (NovelGeneralActivity)creator.CreateObject(creator.GFClassList[0]);
            Console.WriteLine("Init: " + activity.Init() + ", title: " + activity.ActivityDisplayName);

            string strLine;
            while ((strLine = Console.ReadLine()) != null)
            {
                int iSpace = strLine.IndexOf(' ');
                string strCommand = iSpace < 0 ? strLine : strLine.Substring(0, iSpace);
                string[] arguments = iSpace < 0 ? new string[0] : strLine.Substring(iSpace + 1).Split(';');
                try
                {
                    RunCommand(activity, strCommand, arguments);
                }
                catch (Exception exception)
                {
                    Console.WriteLine("error: " + exception.Message);
                }
            }
            return 0;
        }

        /// <summary>
        /// Does the workstation's part of one command and prints what the activity returns or shows.
        /// </summary>
        private static void RunCommand(NovelGeneralActivity activity, string strCommand, string[] arguments)
        {
            switch (strCommand)
            {
                case "heart":
                    CommonRealTimeImage image = new CommonRealTimeImage { FHeartbeatRate = float.Parse(arguments[0]) };
                    image.VecCursOfHearBeatsPerMin.AddRange(arguments[1].Split(',').Select(ulong.Parse));
                    activity.OnReceiveBusMessage("Detector_RealTimeImage_Event", new BusMessage { pData = image.ToByteArray() });
                    break;
                case "register":
                    RegisterDTO register = new RegisterDTO { CheckInfo = new CheckInfoDTO { OrganName = arguments[0], OperateDoctorName = arguments[1] } };
                    ActivityDataSource source = new ActivityDataSource { DataType = new ActivityDataType { DataSourceType = eDataSourceType.RegisterInfo }, DataBody = register };
                    activity.OnDataFlowTurnOn(new NovelActivityDataInputer { DataSource = source });
                    break;
                case "save":
                    Console.WriteLine("SaveActivityParam: " + activity.SaveActivityParam(arguments[0]));
                    return;
                case "read":
                    Console.WriteLine("ReadActivityParam: " + activity.ReadActivityParam(arguments[0]));
                    return;
                case "start":
                    activity.OnSPECTScanCommand("StartScan", null);
                    break;
                case "stop":
                    activity.OnSPECTScanCommand("StopScan", null);
                    break;
                case "show":
                    Console.WriteLine("title: " + activity.ActivityDisplayName);
                    Console.WriteLine("state: " + activity.AcqState);
                    activity.ScanParamControls.ForEach(Console.WriteLine);
                    Console.WriteLine("acquisition parameters: " + activity._CurrentScanParam);
                    return;
                default:
                    Console.WriteLine("commands: heart RATE;BPM,..., register ORGAN;DOCTOR, save FOLDER, read FOLDER, start, stop, show");
                    return;
            }
            Console.WriteLine("ok");
        }
    }
}
