/*
 * Maps a network share to a local drive letter through the Windows mpr.dll networking API and
 * removes that mapping again. NetworkConnection reads the local drive, share path and login from
 * platform configuration once, when the class is first used. Its Connect overload that takes only
 * a ref path passes those values to the general Connect, which clears any existing mapping on the
 * drive before adding the new one. Results are raw Win32 error codes, with 0 meaning success. The
 * enums and NETRESOURCE mirror the native types those calls take, and NetWorkConnection runs one
 * connect, write and disconnect cycle against a share given as literals.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using NovelMedicalPlatformConfigNS;

namespace NovelGeneralAcqActivityNS
{
    class NovelNetConnector
    {
        public class NetworkConnection
        {
            private static string m_localpath = NovelMedicalPlatformConfig.Instance().GetConfigValue("SystemConfig\\ShareDirection\\Localpath");
            /// <summary>
            /// Two backslashes are put in front of the configured value, so a setting of host\share
            /// becomes the UNC path \\host\share; GetServerPath returns this same prefixed string.
            /// </summary>
            private static string m_serverPath = @"\\" + NovelMedicalPlatformConfig.Instance().GetConfigValue("SystemConfig\\ShareDirection\\ServerPath");
            private static string m_loginUser = NovelMedicalPlatformConfig.Instance().GetConfigValue("SystemConfig\\ShareDirection\\LoginUser");
            private static string m_loginPassword = NovelMedicalPlatformConfig.Instance().GetConfigValue("SystemConfig\\ShareDirection\\LoginPassword");

            /// <summary>
            /// The A entry points are the ANSI variants, which is why NETRESOURCE marks its strings
            /// as LPStr; passing a one-element array hands the native side a pointer to a single
            /// struct.
            /// </summary>
            [DllImport("mpr.dll")]
            public static extern int WNetAddConnection2A(NETRESOURCE[] lpNetResource, string lpPassword, string lpUserName, int dwFlags);

            [DllImport("mpr.dll")]
            public static extern int WNetCancelConnection2A(
                string sharename,
                int dwFlags,
                int fForce
           );
            public static string GetServerPath()
            {
                return m_serverPath;
            }
            /// <summary>    
            /// 连接启动    
            /// </summary>    
            /// <param name="localpath"></param>
            /// <returns></returns>    
            public static int Connect(ref string localpath)
            {
                // The caller's value is ignored and replaced with the configured drive, so after
                // the call it names the drive that was mapped.
                localpath = m_localpath;
                return Connect(m_serverPath, m_localpath, m_loginUser, m_loginPassword);
            }

            /// <summary>    
            /// 连接启动    
            /// </summary>    
            /// <param name="remotePath">要远程共享盘的地址如：\\192.168.1.1\dj</param>    
            /// <param name="localPath">是本地的盘用来操作的 如f:</param>    
            /// <param name="username">共享的登录用户</param>    
            /// <param name="password">共享的登录用户的密码</param>   
            /// <returns>返回结果 正常链接返回0</returns>    
            public static int Connect(string remotePath, string localPath, string username, string password)
            {
                // Only the first element is filled; lpComment and lpProvider stay null from the
                // array's default initialisation.
                NETRESOURCE[] ns = new NETRESOURCE[1];
                ns[0].dwScope = RESOURCE_SCOPE.RESOURCE_GLOBALNET;
                ns[0].dwType = RESOURCE_TYPE.RESOURCETYPE_DISK;
                ns[0].dwDisplayType = RESOURCE_DISPLAYTYPE.RESOURCEDISPLAYTYPE_SHARE;
                ns[0].dwUsage = RESOURCE_USAGE.RESOURCEUSAGE_CONNECTABLE;
                ns[0].lpLocalName = localPath;
                ns[0].lpRemoteName = remotePath;
                // Any mapping already on this drive letter is dropped first so an earlier mapping
                // on the same letter does not block the new one; its result is not checked, so a
                // drive with nothing mapped is fine.
                Disconnect(localPath);
                // Flag 0x1 is CONNECT_UPDATE_PROFILE, asking Windows to remember the mapping for
                // later logons; the returned code goes straight back to the caller.
                int iReturn = WNetAddConnection2A(ns, password, username, 0x1);
                return iReturn;
            }
            /// <summary>    
            /// 关闭链接    
            /// </summary>    
            /// <param name="localpath">本地共享的盘位置</param>    
            /// <returns>返回结果</returns>    
            public static int Disconnect(string localpath)
            {
                // Flag 0x1 also removes a remembered mapping from the user profile, and fForce 1
                // drops the connection even while files are open on it.
                return WNetCancelConnection2A(localpath, 0x1, 1);
            }
        }

        /// <summary>
        /// Uses literal drive, share and login values rather than configuration: maps the share,
        /// writes a small text file onto the drive on success or prints the code otherwise, then
        /// disconnects in both cases.
        /// </summary>
        public static void NetWorkConnection()
        {
            //本地盘号
            string localpath = "Z:";
            //要远程共享盘的地址如：\\192.168.1.1\dj
            string remotePath = @"\\10.0.0.1\FileShared";
            //共享的登录用户
            string username = "userid";
            //共享的登录用户的密码
            string password = "password";

            //调用链接的过程
            int iReturn = NetworkConnection.Connect(remotePath, localpath, username, password);
            // Anything other than ERROR_SUCCESS is a Win32 network error code such as those listed
            // in ERROR_ID.
            if ((int)ERROR_ID.ERROR_SUCCESS == iReturn)
            {
                // OpenOrCreate keeps an existing file of this name and writes from its start.
                FileStream fs = new FileStream(localpath + "//ConnectSuccess.txt", FileMode.OpenOrCreate);
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    sw.WriteLine("网络连接成功");
                    sw.Flush();
                    sw.Close();
                }
                fs.Close();
            }
            else
            {

                Console.WriteLine(iReturn);
            }

            //在用完后记着用这个过程来关闭链接。
            NetworkConnection.Disconnect(localpath);


        }
        /// <summary>
        /// These enums copy the numeric values of the Win32 constants of the same names; only the
        /// numbers matter once they cross into mpr.dll.
        /// </summary>
        public enum RESOURCE_SCOPE : int
        {
            RESOURCE_CONNECTED = 0x00000001,
            RESOURCE_GLOBALNET = 0x00000002,
            RESOURCE_REMEMBERED = 0x00000003,
            RESOURCE_RECENT = 0x00000004,
            RESOURCE_CONTEXT = 0x00000005,
        }
        public enum RESOURCE_TYPE : int
        {
            RESOURCETYPE_ANY = 0x00000000,
            RESOURCETYPE_DISK = 0x00000001,
            RESOURCETYPE_PRINT = 0x00000002,
            RESOURCETYPE_RESERVED = 0x00000008,
        }
        public enum RESOURCE_DISPLAYTYPE : int
        {
            RESOURCEDISPLAYTYPE_GENERIC = 0x00000000,
            RESOURCEDISPLAYTYPE_DOMAIN = 0x00000001,
            RESOURCEDISPLAYTYPE_SERVER = 0x00000002,
            RESOURCEDISPLAYTYPE_SHARE = 0x00000003,
            RESOURCEDISPLAYTYPE_FILE = 0x00000004,
            RESOURCEDISPLAYTYPE_GROUP = 0x00000005,
            RESOURCEDISPLAYTYPE_NETWORK = 0x00000006,
            RESOURCEDISPLAYTYPE_ROOT = 0x00000007,
            RESOURCEDISPLAYTYPE_SHAREADMIN = 0x00000008,
            RESOURCEDISPLAYTYPE_DIRECTORY = 0x00000009,
            RESOURCEDISPLAYTYPE_TREE = 0x0000000a,
            RESOURCEDISPLAYTYPE_NDSCONTAINER = 0x0000000b
        }
        public enum RESOURCE_USAGE : int
        {
            RESOURCEUSAGE_CONNECTABLE = 0x00000001,
            RESOURCEUSAGE_CONTAINER = 0x00000002,
            RESOURCEUSAGE_NOLOCALDEVICE = 0x00000004,
            RESOURCEUSAGE_SIBLING = 0x00000008,
            RESOURCEUSAGE_ATTACHED = 0x00000010,
            /// <summary>
            /// 0x13 is CONNECTABLE (0x1), CONTAINER (0x2) and ATTACHED (0x10) combined.
            /// </summary>
            RESOURCEUSAGE_ALL = 0x00000013,
        }
        //定义API错误码    
        public enum ERROR_ID : int
        {
            ERROR_SUCCESS = 0,
            ERROR_BUSY = 170,
            ERROR_MORE_DATA = 234,
            ERROR_NO_BROWSER_SERVERS_FOUND = 6118,
            ERROR_INVALID_LEVEL = 124,
            ERROR_ACCESS_DENIED = 5,
            ERROR_INVALID_PASSWORD = 86,
            ERROR_INVALID_PARAMETER = 87,
            ERROR_BAD_DEV_TYPE = 66,
            ERROR_NOT_ENOUGH_MEMORY = 8,
            ERROR_NETWORK_BUSY = 54,
            ERROR_BAD_NETPATH = 53,
            ERROR_NO_NETWORK = 1222,
            ERROR_INVALID_HANDLE_STATE = 1609,
            ERROR_EXTENDED_ERROR = 1208,
            ERROR_DEVICE_ALREADY_REMEMBERED = 1202,
            ERROR_NO_NET_OR_BAD_PATH = 1203,
            ERROR_SESSION_CREDENTIAL_CONFLICT = 1219,
        }

        /// <summary>
        /// Field order and types must match the native NETRESOURCEA layout, four 32-bit values
        /// followed by four ANSI string pointers; reordering fields would break the call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct NETRESOURCE
        {
            public RESOURCE_SCOPE dwScope;
            public RESOURCE_TYPE dwType;
            public RESOURCE_DISPLAYTYPE dwDisplayType;
            public RESOURCE_USAGE dwUsage;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpLocalName;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpRemoteName;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpComment;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpProvider;
        }
    }
}
