/*
 * Shows the OLE DB Data Link dialog through the MSDASC COM component and reads the connection
 * string of the ADODB connection it returns. It then strips the Provider=...; pair and returns the
 * rest. The ex flag decides whether a failure is thrown or reported as null, and the finally block
 * closes the connection if it is open.
 */
using System;

using ADODB;
using MSDASC;

namespace DBAccess
{
    /// <summary>
    /// 返回可公共使用的数据库连接字符串公开类
    /// </summary>
    public class DataLinkStr
    {
        /// <summary>
        /// 功能：返回允许用户选择的数据库连接字符串(小括号)
        /// </summary>
        /// <param name="ex">是否引发异常 TRUE 是 FALSE  否</param>
        /// <returns>返回允许用户选择的数据库连接字符串(小括号)</returns>
        public static string GetDataLinkStr(bool ex)
        {
            string sConnectionString = null;
            DataLinks objDLs = null;
            Connection objConn = null;
            int iStart = -1;
            int i1 = 0;
            int i2 = 0;
            int i3 = 0;
            try
            {
                objDLs = new DataLinksClass();
                if (objDLs == null)
                {
                    if (ex)
                    {
                        throw (new Exception("实例化COM对象失败！"));
                    }
                    else
                    {
                        return null;
                    }
                }

                // A null connection is handled like a failed COM creation: it is thrown when ex is
                // true, and otherwise the method returns null.
                objConn = (ADODB.Connection)objDLs.PromptNew();
                if (objConn != null)
                {
                    sConnectionString = objConn.ConnectionString;
                }
                else
                {
                    if (ex)
                    {
                        throw (new Exception("取得ADODB数据库链接对象失败！"));
                    }
                    else
                    {
                        return null;
                    }
                }

                if (sConnectionString != null && sConnectionString.Length > 0)
                {
                    // Upper-casing both sides makes the search case-insensitive, while the
                    // original string keeps its case for the slices below.
                    iStart = sConnectionString.ToUpper().IndexOf("Provider=".ToUpper());
                    if (iStart != -1)
                    {
                        // i3 is how many leading characters to keep, ending before the separator
                        // in front of Provider=; when Provider= is at the start, i3 is clamped to
                        // 0.
                        i3 = iStart - 1;
                        if (i3 < 0)
                        {
                            i3 = 0;
                        }
                        // i1 is where the text after the ';' ending the provider value begins, and
                        // i2 becomes its length. With no ';', or nothing after it, both are 0 and
                        // the tail is empty.
                        i2 = sConnectionString.IndexOf(";", iStart);
                        i1 = i2 + 1;
                        if (i1 < 1 || i1 >= sConnectionString.Length)
                        {
                            i1 = 0;
                            i2 = 0;
                        }
                        else
                        {
                            i2 = sConnectionString.Length - i2 - 1;
                            if (i2 < 1 || i2 >= sConnectionString.Length)
                            {
                                i2 = 0;
                            }
                        }

                        // The ';' is added only when both sides are non-empty. For example,
                        // "A=1;Provider=P;B=2" gives i3 = 3 and the tail "B=2", so the result is
                        // "A=1;B=2", while "Provider=P;B=2" gives just "B=2".
                        sConnectionString = sConnectionString.Substring(0, i3) + (i3 > 0 && i2 > 0 ? ";" : "") + sConnectionString.Substring(i1, i2);
                    }
                }
                return sConnectionString;
            }
            catch (Exception exp)
            {
                if (ex)
                {
                    throw (exp);
                }
                else
                {
                    return null;
                }
            }
            finally
            {
                objDLs = null;
                if (objConn != null && objConn.State != 0)
                {
                    objConn.Close();
                }
                objConn = null;
            }
        }
    }
}
