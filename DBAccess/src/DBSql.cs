using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;

namespace DBAccess
{	
	/// <summary>
	///  SQL Server 数据库访问类
	///  GetSqlServerVersion属性：自动读取数据库版本号，只读
	/// </summary>
	public class DBSql
	{
		/// <summary>自动读取数据库版本号  GetSqlServerVersion属性，只读</summary>
		public string GetSqlServerVersion
		{
			// Throws rather than returning a value, and only while the connection is not Closed,
			// because ServerVersion is read from the live connection.
			get
			{
				if(this.dbConnection == null) 
					throw new Exception("数据库连接对象为空，无法返回数据库版本！");
				if(!this.EasyConnectionState()) 
					throw new Exception("数据库连接未打开，无法返回数据库版本！");

				return this.dbConnection.ServerVersion.Trim();
			}
		}
		/// <summary>设置或获取连接字符串</summary>
		public string ConnectionString
		{
			get
			{
				// Reads and writes go straight to the shared SqlConnection, so setting this
				// replaces any string built by a constructor or SetConnectionString.
				return dbConnection.ConnectionString;
			}
			set
			{
				dbConnection.ConnectionString = value;
			}
		}
		/// <summary>在尝试建立连接时终止尝试并生成错误之前所等待的时间（以秒为单位）。</summary>
		public int ConnectionTimeout
		{
			//The default is 15 seconds.
			get
			{
				return dbConnection.ConnectionTimeout;
			}
		}
		/// <summary>
		/// One connection, adapter, command and builder are shared by every method, so calls on one
		/// instance must not overlap; each call overwrites CommandText, CommandType and Parameters.
		/// </summary>
		private SqlConnection dbConnection;
		private SqlDataAdapter dbDataAdapter;
		private SqlCommand dbCommand;
		private SqlCommandBuilder dbCommandBuilder;
		#region 无参构造函数
		/// <summary>无参构造函数</summary>
		public DBSql()
		{			
			// All constructors wire the objects the same way: the command uses the connection, the
			// adapter selects with that command, and the builder watches the adapter so Update can
			// get generated commands.
			this.dbConnection = new SqlConnection();

			dbDataAdapter = new SqlDataAdapter();
			dbCommand = new SqlCommand();
			dbCommandBuilder = new SqlCommandBuilder();

			dbCommand.Connection = dbConnection;

			dbDataAdapter.SelectCommand = dbCommand;
			// The builder must be attached to the adapter before AutoSql calls Update, or the
			// adapter has no insert, update or delete commands.
			dbCommandBuilder.DataAdapter = this.dbDataAdapter;
		}//end fun
		#endregion 无参构造函数
		#region 单一连接字符串构造函数
		/// <summary>
		/// 单一连接字符串构造函数
		/// </summary>
		/// <param name="connectionString">连接字符串</param>
		public DBSql(string connectionString)
		{			
			this.dbConnection = new SqlConnection(connectionString);

			dbDataAdapter = new SqlDataAdapter();
			dbCommand = new SqlCommand();
			dbCommandBuilder = new SqlCommandBuilder();

			dbCommand.Connection = dbConnection;

			dbDataAdapter.SelectCommand = dbCommand;
			dbCommandBuilder.DataAdapter = this.dbDataAdapter;
		}//end fun
		#endregion 单一连接字符串构造函数
		#region 多个连接参数构造函数
		/// <summary>
		/// 多个连接参数构造函数
		/// </summary>
		/// <param name="userid">用户名称</param>
		/// <param name="pwd">用户密码，可为空，但不可为null</param>
		/// <param name="server">数据库所在服务器IP地址或名称</param>
		/// <param name="database">数据库名称，可为ODBC别名</param>
		/// <param name="security">persist security info，true=开启，false=关闭</param>
		public DBSql(string userid,string pwd,string server,string database,bool security)
		{
			string connectionString;

			//sqloledb 不适宜（NT Enterprise Manager中的服务器登陆许可有被修改成了SQL Server and Windows.）
			connectionString=BuildConnectionString(userid,pwd,server,database,security);

			this.dbConnection = new SqlConnection(connectionString);

			dbDataAdapter = new SqlDataAdapter();
			dbCommand = new SqlCommand();
			dbCommandBuilder = new SqlCommandBuilder();

			dbCommand.Connection = dbConnection;

			dbDataAdapter.SelectCommand = dbCommand;
			dbCommandBuilder.DataAdapter = this.dbDataAdapter;		
		}//end fun
		#endregion 多个连接参数构造函数
		#region SetConnectionString 设置连接串
		/// <summary>
		/// 设置连接串
		/// </summary>
		/// <param name="userid">用户名称</param>
		/// <param name="pwd">用户密码，可为空，但不可为null</param>
		/// <param name="server">数据库所在服务器IP地址或名称</param>
		/// <param name="database">数据库名称，可为ODBC别名</param>
		/// <param name="security">persist security info，true=开启，false=关闭</param>
		public bool SetConnectionString(string userid,string pwd,string server,string database,bool security)
		{
			bool retflag;
			string connectionString;

			try
			{
				if(dbConnection==null)
				{
					// Returns false only when the connection object is missing; any exception from
					// building or assigning the string also gives false instead of being thrown.
					return false;
				}
		
				//sqloledb 不适宜（NT Enterprise Manager中的服务器登陆许可有被修改成了SQL Server and Windows.）
				connectionString=BuildConnectionString(userid,pwd,server,database,security);

				dbConnection.ConnectionString = connectionString;			
				retflag=true;
			}
			catch(Exception)
			{
				retflag=false;
			}
			return retflag;
		}

		/// <summary>
		/// Null parts become empty strings, so a null password builds a string with an empty
		/// password rather than failing.
		/// </summary>
		private static string BuildConnectionString(string userid,string pwd,string server,string database,bool security)
		{
			SqlConnectionStringBuilder builder=new SqlConnectionStringBuilder();
			builder.UserID=userid ?? "";
			builder.DataSource=server ?? "";
			builder.PersistSecurityInfo=security;
			builder.InitialCatalog=database ?? "";
			builder.Password=pwd ?? "";
			return builder.ConnectionString;
		}
		#endregion SetConnectionString 设置连接串

		#region GetDataBase2查询方法
		/// <summary>
		/// 执行查询并返回数据集，连接须已打开
		/// </summary>
		/// <param name="query">查询语句</param>
		/// <param name="ec">true:出错返回null；false:出错抛出异常</param>
		/// <returns>Null：连接不可用或未打开；可用DataSet.Tables.Count>=0（查询成功）</returns>
		public DataSet GetDataSet(string query,bool ec)
		{
			DataSet mds=null;
			
			try
			{
				if(dbConnection==null) 
					return null;

				if(!EasyConnectionState()) 
					return null;

				mds = new DataSet();

				dbCommand.CommandText = query;
				dbCommand.CommandType = CommandType.Text;
				dbCommand.Connection = dbConnection;

				dbDataAdapter.SelectCommand = dbCommand;

				// Fill opens and closes the connection itself only when it was closed; here it is
				// already open, so it stays open after the call.
				dbDataAdapter.Fill(mds);

				return mds;
			}
			catch(Exception ex)
			{
				if(ec)
				{
					return null;
				}
				else
				{
					throw ex;
				}
			}
			finally
			{
				// The finally block runs after the return value has been taken, so the DataSet
				// handed back has already had Dispose called on it.
				if(mds!=null)
					mds.Dispose();
				mds=null;
			}
		}//end fun
		#endregion GetDataBase2查询方法

		#region Other方法
		/// <summary>
		/// 执行SQL脚本，连接须已打开
		/// </summary>
		/// <param name="query">已经拼装成功的SQL脚本</param>
		/// <param name="ec">true:出错返回-7；false:出错抛出异常</param>
		/// <returns>-7：数据库连接状态为关闭或无法连接，
		///  其他：受影响的行数
		/// </returns>
		public int ExecuteSql(string query,bool ec)
		{
			try
			{
				if(dbConnection==null) 
					return -7;
				if(!EasyConnectionState()) 
					return -7;//检查连接状态

				dbCommand.CommandText = query;
				dbCommand.CommandType = CommandType.Text;
				dbCommand.Connection = dbConnection;

				// For statements that are not INSERT, UPDATE or DELETE, ExecuteNonQuery gives -1,
				// which is different from the -7 error code.
				return dbCommand.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				if(ec)
				{
					return -7;
				}
				else
				{
					throw ex;
				}
			}
		}//end fun
		/// <summary>
		/// 查询数据库连接测试。
		/// 注意：如果未关闭，可能会出现，余下连接未释放，甚至在IIS调用时出现，应用程序池终止的请
		/// 未处理异常。
		/// </summary>
		/// <param name="ec">true:出错返回异常；false:出错返回值</param>
		/// <param name="closes">执行完后是否关闭</param>
		/// <returns>true：正常创建连接；false:无法创建连接</returns>
		public bool TestCn(bool ec,bool closes)
		{		
			try
			{
				if(dbConnection==null) 
					return false;

				//不需要检测数据库连接状态，如果连接字符串无效，直接返回False。
				if(this.dbConnection.ConnectionString==null || 
					this.dbConnection.ConnectionString.Trim()=="")
					return false;

				// ec is inverted because Open treats true as "return false on error" while this
				// method treats true as "throw".
				if(!Open(!ec)) return false;

				return true;
			}
			catch(Exception ex)
			{
				if(ec)
				{
					throw ex;
				}
				else
				{
					return false;
				}
			}
			finally
			{
				// When closes is true the connection is closed even after a successful open, so a
				// true result only says a connection could be made.
				if(dbConnection!=null) 
					if(closes)
						Close(true);//强行关闭连接
			}
		}//end fun
		#endregion Other方法
		#region 打开、关闭数据库连接
		/// <summary>
		/// 数据库连接打开
		/// </summary>
		/// <param name="ec">true:出错返回false；false:出错抛出异常</param>
		/// <returns>False：失败；True：成功</returns>
		public bool Open(bool ec)
		{
			try
			{
				if(dbConnection==null) return false;

				// A broken connection is closed first so that it is opened again; any other state
				// than Closed (Connecting, Executing, Fetching) counts as open here.
				if(dbConnection.State==ConnectionState.Broken) dbConnection.Close();
				if(this.EasyConnectionState()) return true;

				dbConnection.Open();
				return true;
			}
			catch(Exception ex)
			{
				if(!ec)
				{
					throw ex;
				}
				else
				{
					return false;
				}
			}
		}//end fun

		/// <summary>
		/// 数据库连接关闭
		/// </summary>
		/// <param name="ec">true:出错返回false；false:出错抛出异常</param>
		/// <returns>False：失败；True：成功</returns>
		public bool Close(bool ec)
		{
			try
			{
				if(dbConnection==null) return false;

				// Only a fully Closed state skips the call; a Broken connection is still passed to
				// Close.
				if(!this.EasyConnectionState()) return true;

				dbConnection.Close();
				return true;
			}
			catch(Exception ex)
			{
				if(!ec)
				{
					throw ex;
				}
				else
				{
					return false;
				}
			}
		}//end fun
		#endregion 打开、关闭数据库连接
		#region 连接状态
		/// <summary>
		/// 获得指定连接的状态
		/// </summary>
		public ConnectionState GetCnState()
		{
			//连接状态： Connecting、Open、Closed、Fetching、Executing。
			//可以使用 State 属性来检测连接的状态（是打开还是关闭）。
			//如果连接打开时断开物理连接（可能由于通信失败所致），
			//则将 State 属性更改为 Broken（这两个枚举是相互排斥的）。
			if(dbConnection==null) 
				throw new Exception("数据库连接对象为空，无法返回连接状态！");

			return dbConnection.State;
		}//end fun
		/// <summary>
		/// 函数:EasyConnectionState，功能：判断一个连接的状态是否不为关闭
		/// </summary>
		public bool EasyConnectionState()
		{
			//连接状态： Connecting、Open、Closed、Fetching、Executing。
			//可以使用 State 属性来检测连接的状态（是打开还是关闭）。
			//如果连接打开时断开物理连接（可能由于通信失败所致），
			//则将 State 属性更改为 Broken（这两个枚举是相互排斥的）。
			if(dbConnection==null) 
				throw new Exception("数据库连接对象为空，无法返回连接状态！");

			// Broken and Connecting both return true, so callers that check this before running
			// commands can still get an exception from the driver.
			if(dbConnection.State == System.Data.ConnectionState.Closed)
				return false;
			else
				return true;
		}//end fun
		#endregion 连接状态

		#region 扩充功能
		#region DataReader
		/// <summary>
		/// SqlDataReader只读取，只进查询，连接须已打开
		/// 注意：未调用Close方法的对象，将在垃圾回收机制中被释放，
		/// 在释放之前，该对象一直 持有 全局变量 dbCommand 对象。
		/// </summary>
		/// <param name="query">查询语句</param>
		/// <param name="ec">true:出错返回null；false:出错抛出异常</param>
		/// <returns>SqlDataReader：null或查询结果对象</returns>
		public SqlDataReader GetDataReader(string query,bool ec)
		{
			try
			{
				if(dbConnection==null) 
					return null;

				if(!EasyConnectionState()) 
					return null;

				dbCommand.CommandText = query;
				dbCommand.CommandType = CommandType.Text;
				dbCommand.Connection = dbConnection;

				// The reader holds the shared connection busy; no other method on this instance
				// can run a command until the reader is closed.
				return dbCommand.ExecuteReader();
			}
			catch(Exception ex)
			{
				if(ec)
				{
					return null;
				}
				else
				{
					throw ex;
				}
			}
		}//end fun
		#endregion DataReader
		#region 带参数 查询方法
		/// <summary>
		/// 执行带参数的查询或存储过程并返回数据集，连接须已打开
		/// </summary>
		/// <param name="query">存储过程名称或查询语句</param>
		/// <param name="ht">参数集合</param>
		/// <param name="fh">输出参数的名称集,清除原来的所有成员</param>
		/// <param name="ct">命令类型</param>
		/// <param name="ec">true:出错返回null；false:出错抛出异常</param>
		/// <returns>Null：连接不可用或未打开；可用DataSet.Tables.Count>=0（查询成功）</returns>
		public DataSet GetDataSet(string query,Hashtable ht,ref Hashtable fh,System.Data.CommandType ct,bool ec)
		{
			DataSet mds=null;
			SqlParameter mysqlParameter=null;

			try
			{
				if(dbConnection==null) 
					return null;

				if(!EasyConnectionState()) 
					return null;

				//不允许为null
				if(ht==null || fh==null)
					return null;

				//ht不允许不包含成员
				if(ht.Count==0)
					return null;

				mds = new DataSet();

				dbCommand.CommandText = query;
				dbCommand.CommandType = ct;
				dbCommand.Connection = dbConnection;
				// The caller's SqlParameter objects are added as they are; a parameter already in
				// another command's collection makes Add throw.
				dbCommand.Parameters.Clear();//先把上一次的集合清除

				bool flag=false;	//用于标志当前传递的参数集中，是否含有Out或InOut的参数，
					//有之，加入到输出集合中；无之，不加入输出集合
					//作用：在运行完成的时候，传出输出参数的名称，用于获取其值。必须包含在HT中。

				foreach(string key in ht.Keys)
				{
					// Every value in ht must be a SqlParameter; any other type throws
					// InvalidCastException, which ec then handles.
					mysqlParameter=(SqlParameter)ht[key];		//将查询参数的Key添入参数集合中
					dbCommand.Parameters.Add(mysqlParameter);	//指定变量名称，未指定变量类型

					//如果是输出变量，置标志
					if(!mysqlParameter.Direction.Equals(System.Data.ParameterDirection.Input))
					{
						flag=true;
					}
				}

				dbDataAdapter.SelectCommand = dbCommand;

				// Output and InputOutput values are written back into the same SqlParameter
				// objects in ht, so the caller reads them from ht by the names returned in fh.
				dbDataAdapter.Fill(mds);

				//清除上一次的数据，使其不会出现垃圾数据
				fh.Clear();

				//如果有输出变量
				if(flag)
					foreach(string key in ht.Keys)
					{
						mysqlParameter=(SqlParameter)ht[key];
						//如果其不是输入变量()
						if(!mysqlParameter.Direction.Equals(ParameterDirection.Input))
						{
							// Key and value are both the parameter name; ht keys are not used, so
							// two parameters with the same name appear once.
							fh[mysqlParameter.ParameterName]=mysqlParameter.ParameterName;
						}
					}

				return mds;
			}
			catch(Exception ex)
			{
				if(ec)
				{
					return null;
				}
				else
				{
					throw ex;
				}
			}
			finally
			{
				if(mds!=null)
					mds.Dispose();

				mysqlParameter=null;
				// Setting ht to null only clears the local copy; the caller's Hashtable and its
				// parameters are left unchanged.
				ht=null;
				mds=null;
			}
		}//end fun
		#endregion 带参数 查询方法

		#region 带参数 命令执行方法
		/// <summary>
		/// 执行带参数的命令或存储过程，连接须已打开
		/// </summary>
		/// <param name="query">存储过程名称或SQL脚本</param>
		/// <param name="ht">参数集合</param>
		/// <param name="fh">输出参数的名称集,清除原来的所有成员</param>
		/// <param name="ct">命令类型</param>
		/// <param name="ec">true:出错返回-7；false:出错抛出异常</param>
		/// <returns>-7：数据库连接状态为关闭或无法连接，或参数集合无效
		///  其他：受影响的行数
		///  </returns>
		public int ExecuteSql(string query,Hashtable ht,ref Hashtable fh,System.Data.CommandType ct,bool ec)
		{
			SqlParameter mysqlParameter=null;
			
			try
			{
				if(dbConnection==null) 
					return -7;
				
				if(!EasyConnectionState()) 
					return -7;//检查连接状态

				//不允许为null
				if(ht==null || fh==null)
					return -7;

				//ht不允许不包含成员
				if(ht.Count==0)
					return -7;

				dbCommand.CommandText = query;
				dbCommand.CommandType = ct;
				dbCommand.Connection = dbConnection;
				dbCommand.Parameters.Clear();//先把上一次的集中清除

				bool flag=false;	//用于标志当前传递的参数集中，是否含有Out或InOut的参数，
									//有之，加入到输出集合中；无之，不加入输出集合
									//作用：在运行完成的时候，传出输出参数的名称，用于获取其值。必须包含在HT中。

				foreach(string key in ht.Keys)
				{
					mysqlParameter=(SqlParameter)ht[key];		//将查询参数的Key添入参数集合中
					dbCommand.Parameters.Add(mysqlParameter);	//指定变量名称，未指定变量类型
					//如果是输出变量，置标志
					if(!mysqlParameter.Direction.Equals(System.Data.ParameterDirection.Input))
					{						
						flag=true;
					}
				}

				int ret=0;//用于保存sql对象执行时的返回值

				// Return and output parameter values are available straight after ExecuteNonQuery;
				// this differs from a reader, where they appear only once the reader is closed.
				ret=dbCommand.ExecuteNonQuery();

				//清除上一次的数据，使其不会出现垃圾数据
				fh.Clear();

				//如果有输出变量
				if(flag)
					foreach(string key in ht.Keys)
					{
						mysqlParameter=(SqlParameter)ht[key];
						//如果其不是输入变量()
						if(!mysqlParameter.Direction.Equals(System.Data.ParameterDirection.Input))
						{
							fh[mysqlParameter.ParameterName]=mysqlParameter.ParameterName;
						}
					}

				return ret;
			}
			catch (Exception ex)
			{
				if(ec)
				{
					return -7;
				}
				else
				{
					throw ex;
				}
			}
			finally
			{
				mysqlParameter=null;
				ht=null;
			}
		}//end fun
		#endregion 带参数 命令执行方法
		#region 带参数的 SQLDataReader
		/// <summary>
		/// SqlDataReader只读取，只进查询，连接须已打开
		/// 注意：未调用Close方法的对象，将在垃圾回收机制中被释放，
		/// 在释放之前，该对象一直 持有 全局变量 dbCommand 对象。
		/// </summary>
		/// <param name="query">查询语句或存储过程名称</param>
		/// <param name="ht">参数集合</param>
		/// <param name="ct">命令类型</param>
		/// <param name="ec">true:出错返回null；false:出错抛出异常</param>
		/// <returns>SqlDataReader：null或查询结果对象</returns>
		public SqlDataReader GetDataReader(string query,Hashtable ht,System.Data.CommandType ct,bool ec)
		{
			SqlParameter mysqlParameter=null;
			
			try
			{
				if(dbConnection==null) 
					return null;

				if(!EasyConnectionState()) 
					return null;

				//ht不允许为null
				if(ht==null)
					return null;

				//如果为空，返回为null
				if(ht.Count==0)
					return null;

				dbCommand.CommandText = query;
				dbCommand.CommandType = ct;
				dbCommand.Connection = dbConnection;

				//先把上一次的集中清除
				dbCommand.Parameters.Clear();

				foreach(string key in ht.Keys)
				{
					//将查询参数的Key添入参数集合中
					mysqlParameter=(SqlParameter)ht[key];
					//指定变量名称，未指定变量类型
					dbCommand.Parameters.Add(mysqlParameter);					
				}

				return dbCommand.ExecuteReader();
			}
			catch(Exception ex)
			{
				if(ec)
				{
					return null;
				}
				else
				{
					throw ex;
				}
			}
			finally
			{
				mysqlParameter=null;
				ht=null;
			}
		}
		#endregion 带参数的 SQLDataReader
		#region 更新 若执行成功
		/// <summary>
		/// 自动处理数据差异
		/// </summary>
		/// <param name="nDs">已经修改过的数据集</param>
		/// <param name="TableName">单一表名称，该表名称可以是 表名，ODBC别名，全称，
		///  假定：nDs是通过 select top 0 * from TableName 得到的，那么其中的DataTable的内容
		///  就是TableName的一个映象
		/// </param>
		/// <param name="ec">true:出错返回-9999；false:出错抛出异常</param>
		/// <returns>-9999：调用时内部错误
		///			0：成功，但当前数据库连接上的表无任何变化
		///			大于零：成功，当前数据库连接上的表已经改变
		/// </returns>
		public int AutoSql(DataSet nDs,string TableName,bool ec)
		{
			try
			{
				if(TableName==null)
					return -9999;

				TableName=TableName.Trim();

				if(TableName=="")
					return -9999;

				if(dbConnection==null) return -9999;
				//检查连接状态
				if(!EasyConnectionState()) return -9999;
				
				//检查全局对象
				if(nDs==null||dbDataAdapter==null||dbCommand==null||dbCommandBuilder==null)
					return -9999;

				//获得DataSet的TableName的映象																							
				dbDataAdapter.SelectCommand.CommandType=CommandType.Text;
				dbDataAdapter.SelectCommand.Parameters.Clear();
				dbDataAdapter.SelectCommand.CommandText="select top 0 * from " + TableName;
				dbCommandBuilder.DataAdapter=this.dbDataAdapter;
				dbCommandBuilder.RefreshSchema();
				// Update(DataSet) writes back only the table named "Table"; a DataSet filled under
				// another table name makes Update throw.
				return dbDataAdapter.Update(nDs);
			}
			catch(Exception ex)
			{
				// Clearing nDs affects only the local copy; the caller's DataSet keeps its rows
				// and their row states.
				nDs=null;
				if(!ec)
					throw ex;
				return -9999;
			}	
		}

		/// <summary>
		/// 自动处理数据差异
		/// </summary>
		/// <param name="nDs">已经修改过的数据集</param>
		/// <param name="ec">true:出错返回-9999；false:出错抛出异常</param>
		/// <returns>-9999：调用时内部错误
		///			0：成功，但当前数据库连接上的表无任何变化
		///			大于零：成功，当前数据库连接上的表已经改变
		///  提示：不适宜处理多个Table中的数据
		/// </returns>
		public int AutoSql(DataSet nDs,bool ec)
		{
			try
			{
				if(dbConnection==null) return -9999;

				//检查连接状态
				if(!EasyConnectionState()) return -9999;

				//检查全局对象
				if(nDs==null||dbDataAdapter==null||dbCommand==null||dbCommandBuilder==null)
					return -9999;
				
				dbCommandBuilder.DataAdapter=this.dbDataAdapter;
				dbCommandBuilder.RefreshSchema();
				// Relies on the SELECT text left by the last GetDataSet or AutoSql call on this
				// instance; a later ExecuteSql or GetDataReader changes it, and the builder then
				// works from that text instead.
				return dbDataAdapter.Update(nDs);
			}
			catch(Exception ex)
			{
				nDs=null;

				if(!ec)
					throw ex;
				return -9999;
			}	
		}
		#endregion 更新
		#region ExecuteSql
		/// <summary>
		/// 执行带参数的命令或存储过程，不返回输出参数名称集，连接须已打开
		/// </summary>
		/// <param name="query">存储过程名称或SQL脚本</param>
		/// <param name="ht">参数集合</param>
		/// <param name="ct">命令类型</param>
		/// <param name="ec">true:出错返回-7；false:出错抛出异常</param>
		/// <returns>-7：数据库连接状态为关闭或无法连接，或参数集合无效
		///  其他：受影响的行数
		/// </returns>
		public int ExecuteSql(string query,System.Collections.Hashtable ht,System.Data.CommandType ct,bool ec)
		{
			Hashtable fh=null;
			
			try
			{
				fh=new Hashtable();

				// The inner method already applies ec; this catch mainly covers exceptions that
				// are rethrown when ec is false.
				return this.ExecuteSql(query,ht,ref fh,ct,ec);
			}
			catch(Exception ex)
			{
				if(ec)
				{
					return -7;
				}
				else
				{
					throw ex;
				}
			}
			finally
			{
				fh=null;
				ht=null;
			}
		}//end fun
		#endregion ExecuteSql
		#region DataSet
		/// <summary>
		/// 执行带参数的查询或存储过程并返回数据集，不返回输出参数名称集，连接须已打开
		/// </summary>
		/// <param name="query">存储过程名称或查询语句</param>
		/// <param name="ht">参数集合</param>
		/// <param name="ct">命令类型</param>
		/// <param name="ec">true:出错返回null；false:出错抛出异常</param>
		/// <returns>Null：连接不可用或未打开；可用DataSet.Tables.Count>=0（查询成功）</returns>
		public DataSet GetDataSet(string query,System.Collections.Hashtable ht,System.Data.CommandType ct,bool ec)
		{
			Hashtable fh=null;
			
			try
			{
				fh=new Hashtable();

				// The output names in fh are thrown away, so output values can be read only from
				// the parameter objects in ht.
				return this.GetDataSet(query,ht,ref fh,ct,ec);
			}
			catch(Exception ex)
			{
				if(ec)
				{
					return null;
				}
				else
				{
					throw ex;
				}
			}
			finally
			{
				fh=null;
				ht=null;
			}
		}//end fun
		#endregion DataSet
		#endregion 扩充功能
	}//end class
}//end namespace
