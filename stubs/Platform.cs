// Stand-in for the workstation platform's plug-in factory, bus, image, log and configuration
// interfaces: only the members the plug-in uses.
using System;
using System.IO;
using System.Xml;
using log4net;
using log4net.Config;
using NovelDBDefine.ScanDB;

namespace NovelGeneralCreatorNS
{
    /// <summary>
    /// What a plug-in's DllMain hands the platform: the class names it makes and a factory for them.
    /// </summary>
    public interface INovelGeneralCreator
    {
        string[] GFClassList { get; set; }

        object CreateObject(string strClassName);
    }
}

namespace NovelBusInterface
{
    /// <summary>
    /// A message on the platform bus; pData holds the serialized protobuf body.
    /// </summary>
    public class BusMessage
    {
        public byte[] pData;
    }

    /// <summary>
    /// Hands data (such as the registration) from another activity to this one.
    /// </summary>
    public interface INovelActivityDataInputer
    {
        ActivityDataSource DataSource { get; }
    }

    /// <summary>
    /// The inputer the platform fills in when it turns a data flow on.
    /// </summary>
    public class NovelActivityDataInputer : INovelActivityDataInputer
    {
        public ActivityDataSource DataSource { get; set; }
    }
}

namespace NovelImageInterface
{
    /// <summary>
    /// Events of the platform's image viewer; the plug-in handles none of them.
    /// </summary>
    public interface INovelImageViewControllerEvent
    {
    }
}

namespace NovelLogManagement
{
    public enum Log4NetLevel
    {
        ERROR,
        INFO
    }

    /// <summary>
    /// The platform log: hands each line on to log4net, which writes it to the console.
    /// </summary>
    public static class NovelLog
    {
        static NovelLog()
        {
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(NovelLog).Assembly));
        }

        public static void WriteLog(Log4NetLevel level, string strApp, string strModule, string strFormat, params object[] args)
        {
            ILog log = LogManager.GetLogger(typeof(NovelLog).Assembly, strApp + "." + strModule);
            if (level == Log4NetLevel.ERROR)
            {
                log.ErrorFormat(strFormat, args);
            }
            else
            {
                log.InfoFormat(strFormat, args);
            }
        }
    }
}

namespace NovelMedicalPlatformConfigNS
{
    /// <summary>
    /// The platform configuration: NovelMedicalPlatformConfig.xml beside the program.
    /// </summary>
    public class NovelMedicalPlatformConfig
    {
        private static readonly NovelMedicalPlatformConfig m_instance = new NovelMedicalPlatformConfig();

        private readonly XmlDocument m_document = new XmlDocument();

        private NovelMedicalPlatformConfig()
        {
            m_document.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NovelMedicalPlatformConfig.xml"));
        }

        public static NovelMedicalPlatformConfig Instance()
        {
            return m_instance;
        }

        /// <summary>
        /// Text of the element at a path such as "A\\B\\C"; null where there is none.
        /// </summary>
        public string GetConfigValue(string strPath)
        {
            XmlNode node = m_document.SelectSingleNode(strPath.Replace('\\', '/'));
            return node == null ? null : node.InnerText;
        }
    }
}
