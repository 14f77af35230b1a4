/*
 * Wraps one SQL Server connection together with a single command, data adapter and command builder
 * that every query method and AutoSql reuse. The constructors link the command to the connection,
 * the adapter's select command to that command, and the builder to the adapter. Whatever text and
 * parameters the last call left on the command are therefore what AutoSql derives its insert,
 * update and delete statements from. Callers must set a connection string and call Open, or TestCn
 * with closes false, before querying. The query methods never open the connection themselves; they
 * return null, -7 or -9999 while it is closed, and most methods take an ec flag that chooses
 * between throwing and returning that sentinel.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using System.Collections;

namespace DBAccess
{
    /// <summary>
    /// SQLSERVER数据库连接字符串方法扩充公开类 使用前请设置相关嵌套属性和方法
    /// </summary>
    public class DBSql
    {
        /// <summary>
        /// 数据库连接对象
        /// </summary>
        private SqlConnection dbConnection;

        /// <summary>
        /// 数据库SQL语句适配器对象
        /// </summary>
        private SqlDataAdapter dbDataAdapter;

        /// <summary>
        /// 数据库执行命令语句对象
        /// </summary>
        private SqlCommand dbCommand;

        /// <summary>
        /// 数据库SQL语句的自动命令生成对象（用于自动生成增删改查SQL语句时使用的）
        /// </summary>
        private SqlCommandBuilder dbCommandBuilder;

        /// <summary>
        /// 返回数据库的版本号
        /// </summary>
        public string GetSqlServerVersion
        {
            get
            {
                if (dbConnection == null)
                {
                    throw (new Exception("数据库连接对象为空，无法返回数据库版本！"));
                }
                // Checking the state first turns SqlConnection's own error for a closed connection
                // into this message; any state other than Closed passes, as EasyConnectionState
                // defines it.
                if (!EasyConnectionState())
                {
                    throw (new Exception("数据库连接未打开，无法返回数据库版本！"));
                }
                return dbConnection.ServerVersion.Trim();
            }
        }

        /// <summary>
        /// 数据库连接属性
        /// </summary>
        public string ConnectionString
        {
            get { return dbConnection.ConnectionString; }
            // SqlConnection throws when this is set while the connection is open, so close it
            // first; SetConnectionString catches that case and returns false instead.
            set { dbConnection.ConnectionString = value; }
        }

        /// <summary>
        /// 数据库连接超时属性(不可写　只可读)
        /// </summary>
        public int ConnectionTimeout
        {
            // Read-only because SqlConnection takes the timeout from the Connect Timeout key of
            // the connection string, so change it there.
            get { return dbConnection.ConnectionTimeout; }
        }

        /// <summary>
        /// 获取指定SQL语句的结果集合
        /// </summary>
        /// <param name="query">SQL语句</param>
        /// <param name="ht">SQL命令参数的集合</param>
        /// <param name="ct">SQL语句类型(存储过程:CommandType.StoredProcedure,SQL语句:CommandType.Text)</param>
        /// <param name="ec">出现异常是否不抛出(true:不抛出异常　false:抛出异常)</param>
        /// <returns>返回SQL的结果集 其中包括错误返回NULL TRUINE是正确的</returns>
        public DataSet GetDataSet(string query, Hashtable ht, CommandType ct, bool ec)
        {
            Hashtable fh = null;

            try
            {
                // A fresh table is passed only because the overload below refuses a null output
                // collection; the output values it collects are dropped here. An empty ht still
                // returns null, so text queries without parameters belong in GetDataSet(query,
                // ec).
                fh = new Hashtable();
                return GetDataSet(query, ht, ref fh, ct, ec);
            }
            catch (Exception exp)
            {
                if (!ec)
                {
                    throw exp;
                }
                else
                {
                    return null;
                }
            }
            finally
            {
                fh = null;
                ht = null;
            }
        }

        /// <summary>
        /// 测试数据库连接是否成功
        /// </summary>
        /// <param name="ec">出现异常是否抛出(true:抛出异常　false:不抛出异常)</param>
        /// <param name="closes">是否关闭数据库连接</param>
        /// <returns>返回TRUE测试成功 False测试失败</returns>
        public bool TestCn(bool ec, bool closes)
        {
            try
            {
                // After any constructor dbConnection exists, so in practice only a null or blank
                // connection string gives false here, and it does so without contacting the
                // server.
                if (dbConnection == null || dbConnection.ConnectionString == null || dbConnection.ConnectionString.Trim() == "")
                {
                    return false;
                }
                else
                {
                    // The flag is inverted because here ec true means throw, while Open's flag
                    // means swallow; with ec true a failed open reaches the catch below and is
                    // rethrown.
                    return Open(!ec);
                }

            }
            catch (Exception exp)
            {
                if (ec)
                {
                    throw exp;
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                // This runs after the return value is fixed, so TestCn(x, true) can report true
                // yet leave the connection closed; pass closes false to keep it open for the query
                // methods. Close gets true so that a failure while closing never replaces the
                // result.
                if (dbConnection != null)
                {
                    if (closes)
                    {
                        Close(true);
                    }
                }
            }
        }

        /// <summary>
        /// 打开数据库连接
        /// </summary>
        /// <param name="ec">出现异常是否不抛出(true:不抛出异常　false:抛出异常)</param>
        /// <returns>返回TRUE成功打开 False未打开数据库连接</returns>
        public bool Open(bool ec)
        {
            try
            {
                if (dbConnection == null)
                {
                    return false;
                }

                // Broken is not Closed, so EasyConnectionState would report a broken connection as
                // open; closing it first makes the check below fail, and the connection is then
                // reopened.
                if (dbConnection.State == ConnectionState.Broken)
                {
                    dbConnection.Close();
                }

                // SqlConnection.Open throws on a connection that is not Closed, so Open,
                // Connecting, Executing or Fetching all return true here without reopening.
                if (EasyConnectionState())
                {
                    return true;
                }

                dbConnection.Open();

                return true;
            }
            catch (Exception exp)
            {
                if (!ec)
                {
                    throw exp;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 关闭数据库连接
        /// </summary>
        /// <param name="ec">出现异常是否不抛出(true:不抛出异常　false:抛出异常)</param>
        /// <returns>返回TRUE成功关闭 False未关闭数据库连接</returns>
        public bool Close(bool ec)
        {
            try
            {
                if (dbConnection == null)
                {
                    return false;
                }

                // Closing an already closed connection counts as success, so Close(true) can be
                // called repeatedly, as TestCn does.
                if (!EasyConnectionState())
                {
                    return true;

                }
                dbConnection.Close();
                return true;
            }
            catch (Exception exp)
            {
                if (!ec)
                {
                    throw exp;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 返回数据库连接状态
        /// </summary>
        /// <returns>返回数据库连接状态</returns>
        public ConnectionState GetCnState()
        {
            if (dbConnection == null)
            {
                throw new Exception("数据库连接对象为空，无法返回连接状态！");
            }
            return dbConnection.State;
        }

        /// <summary>
        /// 判断数据是否已经打开
        /// </summary>
        /// <returns>返回 TRUE已打开 false 没有打开</returns>
        public bool EasyConnectionState()
        {
            if (dbConnection == null)
            {
                throw new Exception("数据库连接对象为空，无法返回连接状态！");
            }

            // Only Closed counts as not open; Broken, Connecting, Executing and Fetching all
            // return true. This throws on a null connection whatever the callers' ec flags say,
            // but the field is assigned in every constructor and nowhere set to null.
            if (dbConnection.State == ConnectionState.Closed)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// DBSQL公开类构造函数
        /// </summary>
        public DBSql()
        {
            // This leaves the connection string empty, so ConnectionString or SetConnectionString
            // must be set before Open or TestCn can succeed.
            dbConnection = new SqlConnection();
            dbDataAdapter = new SqlDataAdapter();
            dbCommand = new SqlCommand();
            dbCommandBuilder = new SqlCommandBuilder();
            // Every query method and AutoSql rely on these links: the command runs on this
            // connection, the adapter fills through this same command, and the builder generates
            // its statements from that adapter's select command.
            dbCommand.Connection = dbConnection;
            dbDataAdapter.SelectCommand = dbCommand;
            dbCommandBuilder.DataAdapter = dbDataAdapter;
        }

        /// <summary>
        /// DBSQL公开类构造函数
        /// </summary>
        /// <param name="connectionString">数据库连接参数</param>
        public DBSql(string connectionString)
        {
            // An invalid connection string makes the SqlConnection constructor throw here, and
            // unlike in SetConnectionString nothing catches it.
            dbConnection = new SqlConnection(connectionString);
            dbDataAdapter = new SqlDataAdapter();
            dbCommand = new SqlCommand();
            dbCommandBuilder = new SqlCommandBuilder();
            dbCommand.Connection = dbConnection;
            dbDataAdapter.SelectCommand = dbCommand;
            dbCommandBuilder.DataAdapter = dbDataAdapter;
        }

        /// <summary>
        /// DBSQL公开类构造函数
        /// </summary>
        /// <param name="userid">用户ＩＤ</param>
        /// <param name="pwd">登录密码</param>
        /// <param name="server">数据库服务器名称或者ＩＰ地址</param>
        /// <param name="database">数据库名称</param>
        /// <param name="security">安全模式</param>
        public DBSql(string userid, string pwd, string server, string database, bool security)
        {
            string xConComd;
            // The two branches differ only in the flag passed on. The flag sets Persist Security
            // Info, and neither branch turns on integrated Windows authentication.
            if (security)
            {
                xConComd = BuildConnectionString(userid, pwd, server, database, true);
            }
            else
            {
                xConComd = BuildConnectionString(userid, pwd, server, database, false);
            }
            dbConnection = new SqlConnection(xConComd);
            dbDataAdapter = new SqlDataAdapter();
            dbCommand = new SqlCommand();
            dbCommandBuilder = new SqlCommandBuilder();
            dbCommand.Connection = dbConnection;
            dbDataAdapter.SelectCommand = dbCommand;
            dbCommandBuilder.DataAdapter = dbDataAdapter;
        }

        /// <summary>
        /// 由各项连接参数生成连接字符串(各值自动转义，null作为空串)
        /// </summary>
        private static string BuildConnectionString(string userid, string pwd, string server, string database, bool security)
        {
            // The builder quotes each value as needed, so a password such as a;b=c stays one value
            // instead of splitting into extra keywords.
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.UserID = userid ?? "";
            builder.DataSource = server ?? "";
            builder.PersistSecurityInfo = security;
            builder.InitialCatalog = database ?? "";
            builder.Password = pwd ?? "";
            return builder.ConnectionString;
        }

        /// <summary>
        /// 设置或修改数据库的连接字符串(只有在DBSQL类初始化后被调用) 返回 True设置完成 False 未知错误
        /// </summary>		
        /// <param name="userid">用户ＩＤ</param>
        /// <param name="pwd">登录密码</param>
        /// <param name="server">数据库服务器名称或者ＩＰ地址</param>
        /// <param name="database">数据库名称</param>
        /// <param name="security">安全模式</param>
        public bool SetConnectionString(string userid, string pwd, string server, string database, bool security)
        {
            string xConComd;
            try
            {
                if (dbConnection == null)
                {
                    return false;
                }
                if (security)
                {
                    xConComd = BuildConnectionString(userid, pwd, server, database, true);
                }
                else
                {
                    xConComd = BuildConnectionString(userid, pwd, server, database, false);
                }
                // Assigning throws while the connection is open, and the catch turns that into
                // false, so close the connection before switching servers or databases.
                dbConnection.ConnectionString = xConComd;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 获取指定SQL语句的结果集合
        /// </summary>
        /// <param name="query">SQL语句</param>
        /// <param name="ec">出现异常是否不抛出(true:不抛出异常　false:抛出异常)</param>
        /// <returns>返回SQL的结果集 其中包括错误返回NULL TRUE是正确的</returns>
        public DataSet GetDataSet(string query, bool ec)
        {
            DataSet ds = null;

            try
            {
                if (dbConnection == null)
                {
                    return null;
                }

                // A closed connection returns null instead of opening itself; with ec true the
                // caller cannot tell this from a failed query, since both give null.
                if (!EasyConnectionState())
                {
                    return null;
                }

                ds = new DataSet();
                dbCommand.CommandText = query;
                // CommandType is reset to Text each time because the shared command may still hold
                // StoredProcedure from a parameterized call.
                dbCommand.CommandType = CommandType.Text;
                dbCommand.Connection = dbConnection;
                dbDataAdapter.SelectCommand = dbCommand;
                // Fill opens and closes the connection only when it finds it closed; here it is
                // already open and stays open. The first result table is named Table, which is the
                // name AutoSql's Update looks for.
                dbDataAdapter.Fill(ds);
                return ds;
            }
            catch (Exception exp)
            {
                if (!ec)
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
                if (ds != null)
                {
                    ds.Dispose();
                }
                ds = null;
            }
        }

        /// <summary>
        /// 执行指定的SQL语句
        /// </summary>
        /// <param name="query">SQL语句</param>
        /// <param name="ec">出现异常是否不抛出(true:不抛出异常　false:抛出异常)</param>
        /// <returns>返回执行后受影响的行数 其中包括错误返回-7 错误</returns>
        public int ExecuteSql(string query, bool ec)
        {
            try
            {
                if (dbConnection == null)
                {
                    // -7 is this class's ExecuteSql failure sentinel. ExecuteNonQuery itself
                    // returns -1 for SELECT statements or under SET NOCOUNT ON, so test for -7 and
                    // not for any negative value.
                    return -7;
                }
                if (!EasyConnectionState())
                {
                    return -7;
                }

                dbCommand.CommandText = query;
                dbCommand.CommandType = CommandType.Text;
                dbCommand.Connection = dbConnection;

                return dbCommand.ExecuteNonQuery();
            }
            catch (Exception exp)
            {
                if (!ec)
                {
                    throw exp;
                }
                else
                {
                    return -7;
                }
            }
        }

        /// <summary>
        /// 执行指定的SQL语句 返回SqlDataReader的可读数据
        /// </summary>
        /// <param name="query">SQL语句</param>
        /// <param name="ec">出现异常是否不抛出(true:不抛出异常　false:抛出异常)</param>
        /// <returns>返回SqlDataReader的可读数据句柄</returns>
        public SqlDataReader GetDataReader(string query, bool ec)
        {
            try
            {
                if (dbConnection == null)
                {
                    return null;
                }

                if (!EasyConnectionState())
                {
                    return null;
                }

                dbCommand.CommandText = query;
                dbCommand.CommandType = CommandType.Text;
                dbCommand.Connection = dbConnection;
                // The reader is returned open on the shared connection and must be closed by the
                // caller. Without MultipleActiveResultSets no other command on this object can run
                // while it stays open; closing it leaves the connection open.
                return dbCommand.ExecuteReader();
            }
            catch (Exception exp)
            {
                if (!ec)
                {
                    throw exp;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 获取指定SQL语句的结果集合
        /// </summary>
        /// <param name="query">SQL语句</param>
        /// <param name="ht">SQL命令参数的集合</param>
        /// <param name="fh">SQL存储过程输出命令参数的集合</param>
        /// <param name="ct">SQL语句类型(存储过程:CommandType.StoredProcedure,SQL语句:CommandType.Text)</param>
        /// <param name="ec">出现异常是否不抛出(true:不抛出异常　false:抛出异常)</param>
        /// <returns>返回SQL的结果集 其中包括错误返回NULL TRUE是正确的</returns>
        public DataSet GetDataSet(string query, Hashtable ht, ref Hashtable fh, CommandType ct, bool ec)
        {
            DataSet ds = null;
            SqlParameter sp = null;

            try
            {
                if (dbConnection == null)
                {
                    return null;
                }

                if (!EasyConnectionState())
                {
                    return null;
                }

                // Both collections are required, and ht must hold at least one parameter, so a
                // stored procedure with no parameters gets null here.
                if (ht == null || fh == null)
                {
                    return null;
                }

                if (ht.Count == 0)
                {
                    return null;
                }

                ds = new DataSet();
                dbCommand.CommandText = query;
                dbCommand.CommandType = ct;
                dbCommand.Connection = dbConnection;
                // Parameters from the previous call on the shared command are removed before the
                // new set is added.
                dbCommand.Parameters.Clear();
                bool chavepout = false;
                // Keys must be strings and values SqlParameter objects, or the cast throws. The
                // key itself is never used, only each parameter's ParameterName, and because
                // SqlClient binds by name the Hashtable's unspecified order does not matter.
                foreach (string st in ht.Keys)
                {
                    sp = (SqlParameter)ht[st];
                    dbCommand.Parameters.Add(sp);
                    // Output, InputOutput and ReturnValue all count as non-input, so a return
                    // value alone is enough to make fh get filled.
                    if (sp.Direction != ParameterDirection.Input)
                    {
                        chavepout = true;
                    }
                }

                dbDataAdapter.SelectCommand = dbCommand;
                dbDataAdapter.Fill(ds);
                // fh is cleared only after Fill succeeds, because SqlClient sets output values
                // once the results have been read; if Fill throws, fh keeps whatever it held
                // before.
                fh.Clear();
                if (chavepout)
                {
                    foreach (string st in ht.Keys)
                    {
                        sp = (SqlParameter)ht[st];
                        if (sp.Direction != ParameterDirection.Input)
                        {
                            // Values are keyed by ParameterName, for example @total, and are read
                            // from the same SqlParameter objects the caller put in ht, which
                            // therefore also carry the outputs.
                            fh[sp.ParameterName] = sp.Value;
                        }
                    }
                }

                return ds;
            }
            catch (Exception exp)
            {
                if (!ec)
                {
                    throw exp;
                }
                else
                {
                    return null;
                }
            }
            finally
            {
                if (ds != null)
                {
                    ds.Dispose();
                }
                sp = null;
                ht = null;
                ds = null;
            }
        }

        /// <summary>
        /// 执行指定的SQL语句
        /// </summary>
        /// <param name="query">SQL语句</param>
        /// <param name="ht">SQL命令参数的集合</param>
        /// <param name="fh">SQL存储过程输出命令参数的集合</param>
        /// <param name="ct">SQL语句类型(存储过程:CommandType.StoredProcedure,SQL语句:CommandType.Text)</param>
        /// <param name="ec">出现异常是否不抛出(true:不抛出异常　false:抛出异常)</param>
        /// <returns>返回执行后受影响的行数 其中包括错误返回-7 错误</returns>
        public int ExecuteSql(string query, Hashtable ht, ref Hashtable fh, CommandType ct, bool ec)
        {
            SqlParameter sp = null;

            try
            {
                if (dbConnection == null)
                {
                    return -7;
                }
                if (!EasyConnectionState())
                {
                    return -7;
                }

                if (ht == null || fh == null)
                {
                    return -7;
                }

                // As in the GetDataSet overload, an empty ht gives -7, so a stored procedure
                // without parameters cannot run through this overload.
                if (ht.Count == 0)
                {
                    return -7;
                }

                dbCommand.CommandText = query;
                dbCommand.CommandType = ct;
                dbCommand.Connection = dbConnection;
                dbCommand.Parameters.Clear();
                bool chavepout = false;
                foreach (string st in ht.Keys)
                {
                    sp = (SqlParameter)ht[st];
                    dbCommand.Parameters.Add(sp);
                    if (sp.Direction != ParameterDirection.Input)
                    {
                        chavepout = true;
                    }
                }

                int intf;
                // Output values are readable once ExecuteNonQuery returns, which is why they are
                // copied only after it.
                intf = dbCommand.ExecuteNonQuery();
                fh.Clear();
                if (chavepout)
                {
                    foreach (string st in ht.Keys)
                    {
                        sp = (SqlParameter)ht[st];
                        if (sp.Direction != ParameterDirection.Input)
                        {
                            fh[sp.ParameterName] = sp.Value;
                        }
                    }
                }
                return intf;
            }
            catch (Exception exp)
            {
                if (!ec)
                {
                    throw exp;
                }
                else
                {
                    return -7;
                }
            }
            finally
            {
                sp = null;
                ht = null;
            }
        }

        /// <summary>
        /// 执行指定的SQL语句 返回SqlDataReader的可读数据
        /// </summary>
        /// <param name="query">SQL语句</param>
        /// <param name="ht">SQL命令参数的集合</param>
        /// <param name="ct">SQL语句类型(存储过程:CommandType.StoredProcedure,SQL语句:CommandType.Text)</param>
        /// <param name="ec">出现异常是否不抛出(true:不抛出异常　false:抛出异常)</param>
        /// <returns>返回SqlDataReader的可读数据句柄</returns>
        public SqlDataReader GetDataReader(string query, Hashtable ht, CommandType ct, bool ec)
        {
            SqlParameter sp = null;
            try
            {
                if (dbConnection == null)
                {
                    return null;
                }

                if (!EasyConnectionState())
                {
                    return null;
                }

                // Only ht is needed here because output values are not collected. SqlClient sets
                // them only after the returned reader is closed, so read them from the caller's
                // SqlParameter objects at that point.
                if (ht == null)
                {
                    return null;
                }

                if (ht.Count == 0)
                {
                    return null;
                }

                dbCommand.CommandText = query;
                dbCommand.CommandType = ct;
                dbCommand.Connection = dbConnection;
                dbCommand.Parameters.Clear();
                foreach (string st in ht.Keys)
                {
                    sp = (SqlParameter)ht[st];
                    dbCommand.Parameters.Add(sp);
                }
                // As with the other reader overload, the caller must close this reader before the
                // next call on this object.
                return dbCommand.ExecuteReader();
            }
            catch (Exception exp)
            {
                if (!ec)
                {
                    throw exp;
                }
                else
                {
                    return null;
                }
            }
            finally
            {
                sp = null;
                ht = null;
            }
        }

        /// <summary>
        /// 使用DataSet类型的数据　自动通知数据库修改
        /// </summary>
        /// <param name="nDs">DataSet对象</param>
        /// <param name="TableName">要自动生成SQL语句的表名称</param>
        /// <param name="ec">出现异常是否不抛出(true:不抛出异常　false:抛出异常)</param>
        /// <returns>返回大于等于0修改成功　返回小于0修改失败 SQL语句未能自动生成</returns>
        public int AutoSql(DataSet nDs, string TableName, bool ec)
        {
            try
            {
                // -9999 is this method's failure sentinel; a null or blank table name is rejected
                // before the connection is even checked.
                if (TableName == null)
                {
                    return -9999; //NULL
                }
                else
                {
                    TableName = TableName.Trim();
                    if (TableName == "")
                    {
                        return -9999;
                    }
                }

                if (dbConnection == null)
                {
                    return -9999;
                }
                if (!EasyConnectionState())
                {
                    return -9999;

                }

                if (nDs == null || dbDataAdapter == null || dbCommand == null || dbCommandBuilder == null)
                {
                    return -9999;
                }

                // Each dot-separated part is stripped of brackets and re-quoted, so dbo.Orders and
                // [dbo].[Orders] both become [dbo].[Orders], and QuoteIdentifier doubles any ]
                // inside a name.
                string[] nameParts = TableName.Split('.');
                for (int n = 0; n < nameParts.Length; n++)
                {
                    nameParts[n] = dbCommandBuilder.QuoteIdentifier(nameParts[n].Trim().Trim('[', ']'));
                }
                dbDataAdapter.SelectCommand.CommandType = CommandType.Text;
                dbDataAdapter.SelectCommand.Parameters.Clear();
                // This overwrites whatever query the shared select command held. The builder reads
                // this command's schema to produce INSERT, UPDATE and DELETE, and it needs a
                // primary key or unique column to produce UPDATE and DELETE.
                dbDataAdapter.SelectCommand.CommandText = "select top 0 * from " + string.Join(".", nameParts);
                dbCommandBuilder.DataAdapter = dbDataAdapter;
                // RefreshSchema drops statements generated for the previous select text, so
                // switching tables between calls does not reuse stale commands.
                dbCommandBuilder.RefreshSchema();
                // Update(DataSet) writes back the table named Table, the name Fill gives by
                // default, so a DataSet from GetDataSet fits. The result is the number of rows
                // saved, 0 when nothing changed.
                return dbDataAdapter.Update(nDs);
            }
            catch (Exception exp)
            {
                nDs = null;
                if (!ec)
                {
                    throw exp;
                }
                else
                {
                    return -9999;
                }
            }
        }

        /// <summary>
        /// 使用DataSet类型的数据　自动通知数据库修改
        /// </summary>
        /// <param name="nDs">DataSet对象</param>
        /// <param name="ec">出现异常是否不抛出(true:不抛出异常　false:抛出异常)</param>
        /// <returns>返回大于等于0修改成功　返回小于0修改失败 SQL语句未能自动生成</returns>
        public int AutoSql(DataSet nDs, bool ec)
        {
            try
            {
                if (dbConnection == null)
                {
                    return -9999;
                }

                if (!EasyConnectionState())
                {
                    return -9999;

                }

                if (nDs == null || dbDataAdapter == null || dbCommand == null || dbCommandBuilder == null)
                {
                    return -9999;
                }

                // Without a table name the builder works from whatever query the shared command
                // last ran. Call this right after the GetDataSet that loaded nDs, with no other
                // query in between; that query must read a single table, and any parameters left
                // on the command stay in place.
                dbCommandBuilder.DataAdapter = dbDataAdapter;
                dbCommandBuilder.RefreshSchema();
                return dbDataAdapter.Update(nDs);
            }
            catch (Exception exp)
            {
                nDs = null;
                if (!ec)
                {
                    throw exp;
                }
                else
                {
                    return -9999;
                }
            }
        }

        /// <summary>
        /// 执行指定的SQL语句
        /// </summary>
        /// <param name="query">SQL语句</param>
        /// <param name="ht">SQL命令参数的集合</param>
        /// <param name="ct">SQL语句类型(存储过程:CommandType.StoredProcedure,SQL语句:CommandType.Text)</param>
        /// <param name="ec">出现异常是否不抛出(true:不抛出异常　false:抛出异常)</param>
        /// <returns>返回执行后受影响的行数 其中包括错误返回-7 错误</returns>
        public int ExecuteSql(string query, Hashtable ht, CommandType ct, bool ec)
        {
            Hashtable ics = null;
            try
            {
                ics = new Hashtable();
                // The output-collecting overload is wrapped with a throwaway table; a null or
                // empty ht still gives -7.
                return ExecuteSql(query, ht, ref ics, ct, ec);
            }
            catch (Exception exp)
            {
                if (!ec)
                {
                    throw exp;
                }
                else
                {
                    return -7;
                }
            }
            finally
            {
                ics = null;
                ht = null;
            }
        }
    }
}
