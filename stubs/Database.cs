// Stand-in for the workstation's database definitions: data source kinds, the registration DTO and
// the XML serializer the plug-in saves its parameters with.
using System;
using System.IO;
using System.Xml.Serialization;

namespace NovelDBDefine
{
    public enum eDataSourceType
    {
        ScanInfo,
        RegisterInfo
    }

    /// <summary>
    /// Writes and reads objects as XML files.
    /// </summary>
    public class xml_serializer_manager
    {
        public void serialize_to_xml(string strPath, object o)
        {
            using (StreamWriter writer = new StreamWriter(strPath))
            {
                new XmlSerializer(o.GetType()).Serialize(writer, o);
            }
        }

        public object deserialize_from_xml(string strPath, Type t)
        {
            using (StreamReader reader = new StreamReader(strPath))
            {
                return new XmlSerializer(t).Deserialize(reader);
            }
        }
    }
}

namespace NovelDBDefine.ScanDB
{
    /// <summary>
    /// What an inputer carries: the kind of data and the data itself.
    /// </summary>
    public class ActivityDataSource
    {
        public ActivityDataType DataType { get; set; }

        public object DataBody { get; set; }
    }

    public class ActivityDataType
    {
        public eDataSourceType DataSourceType { get; set; }
    }
}

namespace NovelDBDefine.DTO.Scan
{
    /// <summary>
    /// A patient's registration for an exam.
    /// </summary>
    public class RegisterDTO
    {
        public CheckInfoDTO CheckInfo { get; set; }
    }

    /// <summary>
    /// The exam: organ to image and the doctor who operates.
    /// </summary>
    public class CheckInfoDTO
    {
        public string OrganName { get; set; }

        public string OperateDoctorName { get; set; }
    }
}
