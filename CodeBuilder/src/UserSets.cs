/*
 * Holds the program's settings as static state: a SQL Server connection string and the parts
 * parsed from it, a table display mode, a password item and a read-once change flag. LoadSet reads
 * an encrypted connection string from DataBases.xml in the startup folder, decrypts it with PWD
 * and assigns it through the ConnectionString setter. That setter updates the parsed ConnectStr
 * parts and raises the change flag. TestCn opens a DBSql connection to check a string, reports the
 * result in a message box, and closes the connection in every case.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using dalbeTia;
using System.Data.SqlClient;
using DBAccess;

public class UserSets
{
    /// <summary>
    /// Set by the ConnectionString setter and cleared by each read of Modification.
    /// </summary>
    private static bool modification = false;
    private static string connectionString;
    private static ConnectStr cstrs ;
    /// <summary>
    /// 数据链接串有一定格式要求
    /// 链接数据库的参数列表对象（见《连接字符串与连接池.doc》）
    /// </summary>
    public static ConnectStr Cstrs
    {
        get { return UserSets.cstrs; }
    }

    private static int showtableflag = 3; 
    /// <summary>
    /// 数据表显示模式（默认为顺序模式）（1=仅显示用户表、2=仅显示系统表、3=顺序显示）
    /// </summary>
    public static int ShowTableFlag
    {
        get { return UserSets.showtableflag; }
        set 
        {
            // Values outside 1..3 become the default, so 0 or 7 is stored as 3.
            if (value < 1 || value > 3)
            {
                value = 3;
            }
            UserSets.showtableflag = value;
        }
    }

    /// <summary>
    /// * 读取一次后，属性会恢复为false
    /// 获取系统设置的值是否曾改变过
    /// * 读取后会被清空
    /// </summary>
    public static bool Modification
    {
        get
        {
            // The value is returned first and the finally block then resets the flag, so only the
            // first read after a change sees true.
            try
            {
                return UserSets.modification;
            }
            finally 
            {
                UserSets.modification = false;
            }
        }
    }

    /// <summary>
    /// 当连接属性被赋值时会判断该字符串是否与原值不同
    /// 数据链接串有一定格式要求
    /// 普通格式：
    /// Password=密码;
    /// Persist Security Info=True; 
    /// User ID=sa; 
    /// package size=4096; 
    /// Initial Catalog=数据库名; 
    /// Data Source=服务器地址;
    /// 超时格式：
    /// Data Source=.;
    /// Initial Catalog=nORM.Properties.Settings.ConnectionString;
    /// Integrated Security=True;
    /// Connect Timeout=15;
    /// package size=4096;
    /// Encrypt=False;
    /// TrustServerCertificate=True; 
    /// </summary>
    public static string ConnectionString
    {
        get
        {
            return UserSets.connectionString;
        }

        set
        {
            string[] cshs;
            // This compares against the old value before it is replaced. Assigning the same string
            // again therefore clears the flag rather than leaving it set.
            UserSets.modification = UserSets.ConnectionString != value;

            if (value != null && value.Trim() != "")
            {
                // The string is split on ';' only. A trailing ';' yields an empty last segment,
                // which matches no key and is ignored.
                cshs = value.Split(";".ToCharArray());
                // Parts reset on every non-blank assignment, so any key missing from the new
                // string falls back to these defaults. The server defaults to "." here but to ""
                // in the blank branch below.
                UserSets.cstrs.database = "";
                UserSets.cstrs.pwd = "";
                UserSets.cstrs.server = ".";
                UserSets.cstrs.userid = "";

                if (cshs != null)
                {
                    for (int i = 0; i < cshs.Length; i++)
                    {
                        // Keys match case-insensitively as substrings, and the first match in this
                        // else-if order wins. Segments such as "Integrated Security=True" match
                        // none and are skipped.
                        if (cshs[i].ToUpper().IndexOf("Password".ToUpper()) != -1 && cshs[i].IndexOf("=") != -1)
                        {
                            // Takes everything after the first '='. For "User ID=sa", '=' is at 7
                            // and the length is 10, so this is Substring(8, 2) = "sa". Surrounding
                            // spaces are kept.
                            UserSets.cstrs.pwd = cshs[i].Substring(cshs[i].IndexOf("=") + 1, cshs[i].Length - 1 - cshs[i].IndexOf("="));
                        }
                        else if (cshs[i].ToUpper().IndexOf("User ID".ToUpper()) != -1 && cshs[i].IndexOf("=") != -1)
                        {
                            UserSets.cstrs.userid = cshs[i].Substring(cshs[i].IndexOf("=") + 1, cshs[i].Length - 1 - cshs[i].IndexOf("="));
                        }
                        else if (cshs[i].ToUpper().IndexOf("Initial Catalog".ToUpper()) != -1 && cshs[i].IndexOf("=") != -1)
                        {
                            UserSets.cstrs.database = cshs[i].Substring(cshs[i].IndexOf("=") + 1, cshs[i].Length - 1 - cshs[i].IndexOf("="));
                        }
                        else if (cshs[i].ToUpper().IndexOf("Data Source".ToUpper()) != -1 && cshs[i].IndexOf("=") != -1)
                        {
                            UserSets.cstrs.server = cshs[i].Substring(cshs[i].IndexOf("=") + 1, cshs[i].Length - 1 - cshs[i].IndexOf("="));
                        }
                    }
                }
            }
            else
            {
                UserSets.cstrs.database = "";
                UserSets.cstrs.pwd = "";
                UserSets.cstrs.server = "";
                UserSets.cstrs.userid = "";
            }
            UserSets.connectionString = value;
        }
    }

    private static string pwd = "CHANGE_ME_ENCRYPTION_KEY";
    /// <summary>
    /// 系统密码项
    /// </summary>
    public static string PWD
    {
        get { return UserSets.pwd; }
        set { UserSets.pwd = value; }
    }

    /// <summary>
    /// 加载系统设置
    /// 如果没找到XML的路径会返回 空字符串。
    /// 路径获取异常，系统设置文件中没有设置连接项均会返回null
    /// 读取异常时连接字符串也会被赋一个null值
    /// </summary>
    /// <returns>返回加载的XML的路径</returns>
    public static string LoadSet()
    {
        string path = "";
        int tp = 0;
        XmlTextReader reader = null;
        try
        {
            // Application.StartupPath gives the folder of the running executable.
            path = Application.StartupPath;
            path = path.Trim();
            if (path == null || path == "")
            {   //获取当前程序工作目录失败
                dalbeTia.Tools.Msgboxs("获取当前程序工作目录失败！", "读取失败！", System.Windows.Forms.MessageBoxIcon.Error);
                return null;
            }
            else if (!System.IO.Directory.Exists(path))
            {   //当前程序工作目录不存在
                dalbeTia.Tools.Msgboxs("当前程序工作目录不存在！", "读取失败！", System.Windows.Forms.MessageBoxIcon.Error);
                return null;
            }

            // Adds a separator only if the path lacks one, so "C:\App" becomes
            // "C:\App\DataBases.xml".
            if (path.Substring(path.Length - 1, 1) != "\\")
            {
                path += "\\";
            }

            path += "DataBases.xml";
            if (!System.IO.File.Exists(path))
            {   // 配置文件不存在不用提示用户
                // An empty string, not null, tells the caller there is simply no settings file.
                return "";
            }
            reader = new XmlTextReader(path);
            reader.XmlResolver = null;
            // The body runs only once. The three ReadStartElement calls skip the XML declaration
            // and expect configuration/appSettings/ConnectionString nesting. Any other layout
            // throws and is handled by the catch.
            while (reader.Read())
            {   // 逐条加载数据库链接配置项
                tp++;
                if (tp > 1)
                {   // 读配置文件的第一行 应该是配置信息<?xml version="1.0" encoding="utf-8"?>，没啥用，故不读，直接跳过了
                    break;
                }
                reader.ReadStartElement("configuration");
                reader.ReadStartElement("appSettings");
                reader.ReadStartElement("ConnectionString");
                // path is reused from here on. It holds the encrypted text, then the decrypted
                // connection string, and that string is what LoadSet returns.
                path = reader.ReadString();
                reader.ReadEndElement();
                reader.ReadEndElement();
                reader.ReadEndElement();
            }

            // 解密
            path = UserAes.Decrypt(path,UserSets.PWD);

            if (path != null)
            {
                // Assigning through the property re-parses Cstrs and updates the Modification
                // flag.
                UserSets.ConnectionString = path;
            }
            else
            {
                UserSets.ConnectionString = null;
            }
            return path;
        }
        catch (Exception e)
        {   //持久层异常 ，处理层 异常处理
            dalbeTia.Tools.GetFormatErrorText(e);
            // On any failure the connection string and its parsed parts are cleared, and null is
            // returned.
            UserSets.ConnectionString = null;
            return null;
        }
        finally
        {
            if (reader != null)
            {
                reader.Close();
            }
            reader = null;
        }
    }

    /// <summary>
    /// 测试串。
    /// 当传入的串为null或 "" 时，返回false.
    /// </summary>
    /// <param name="cns">链接字符串</param>
    /// <param name="tp">是否提示当前测验状态</param>
    /// <returns>是否成功建立链接</returns>
    public static bool TestCn(string cns, bool tp)
    {
        DBSql ds = null;
        try
        {
            // A null or blank string returns false without showing any message.
            if (cns == null || cns.Trim() == "")
            {
                return false;
            }

            ds = new DBSql(cns);
            if (ds.Open(false))
            {   // 测试连接成功
                // The success box appears only when tp is true, but the failure box below is shown
                // whatever tp is.
                if (tp)
                {
                    System.Windows.Forms.MessageBox.Show("成功与指定的数据库建立链接！",
                        "系统提示！", System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Information,
                        System.Windows.Forms.MessageBoxDefaultButton.Button1,
                        System.Windows.Forms.MessageBoxOptions.ServiceNotification | System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
                }
                return true;
            }
            else 
            {   // 链接失败
                System.Windows.Forms.MessageBox.Show("无法与指定的数据库建立链接！",
                    "系统提示！", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1,
                    System.Windows.Forms.MessageBoxOptions.ServiceNotification | System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
                return false;
            }
        }
        catch (Exception e)
        {   //持久层异常 ，处理层 异常处理
            dalbeTia.Tools.GetFormatErrorText(e);
            return false;
        }
        finally
        {
            if (ds != null)
            {
                if (ds != null)
                {
                    // The connection is closed whether the test succeeded, failed or threw.
                    ds.Close(true);
                }
                ds = null;
            }
        }
    }
}
