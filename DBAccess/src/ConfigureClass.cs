/*
 * Holds process-wide SQL Server connection settings in static fields and hands out DBSql objects
 * built from them. The static constructor sends the defaults through the validating setters and
 * then switches read-only on. While read-only is on, every setter except Readonlys returns without
 * changing anything. Setting Readonlys back to false allows changes again, and GetDBConnection
 * reads whatever values are current at each call.
 */
using System;
using System.Data.SqlClient;


namespace DBAccess
{
	/// <summary>
	/// 设置数据库连接参数的类
	/// </summary>
	public class ConfigureClass
	{
		#region 设置数据库连接参数
		static string userid;
		static string pwd;
		static string databasename;
		static string server;
		static bool   security;	
		static bool   readonlys;
		/// <summary>是否只读属性，如果True则只读，False则可设置</summary>
		public static bool Readonlys
		{
			get{ return ConfigureClass.readonlys; }
			set{ ConfigureClass.readonlys=value; }
		}//end prop

		/// <summary>访问数据库名称，必须有效，且用户方法访问该数据库</summary>
		public static string Databasename
		{
			get { return ConfigureClass.databasename;}
			set
			{
				// While read-only, an assignment is dropped silently and no exception is raised.
				if(ConfigureClass.Readonlys) 			return;

				if(value==null)
					throw new Exception("要连接的数据库名称（必须填写，不可为空）！");

				// Trimming runs before the empty check, so "  " is rejected and " pubs " is stored
				// as "pubs".
				value=value.Trim();

				if(value=="")
					throw new Exception("要连接的数据库名称（必须填写，不可为空）！");
				
				ConfigureClass.databasename=value;
			}
		}//end prop
		/// <summary>数据库所在服务器的名称或IP地址属性，服务器存在且有效即可</summary>
		public static string Server
		{
			get { return ConfigureClass.server;}
			set
			{
				if(ConfigureClass.Readonlys) 			return;

				if(value==null)
					throw new Exception("数据库所在服务器的名称或IP地址属性(必须填写，不可为空，本机可用\x002e代替)！");

				value=value.Trim();

				if(value=="")
					throw new Exception("数据库所在服务器的名称或IP地址属性(必须填写，不可为空，本机可用\x002e代替)！");

				ConfigureClass.server=value;
			}
		}//end prop

		/// <summary>登陆数据库的用户名，要求数据库服务器允许SQL权限登陆</summary>
		public static string Userid
		{
			get { return ConfigureClass.userid;}
			set
			{
				if(ConfigureClass.Readonlys) 			return;

				if(value==null)
					throw new Exception("连接数据库的用户名称(不可为空或null，必填项)！");
				
				value=value.Trim();

				if(value=="")
					throw new Exception("连接数据库的用户名称(不可为空或null，必填项)！");

				ConfigureClass.userid=value;
			}
		}//end prop

		/// <summary>登陆数据库的用户密码</summary>
		public static string Pwd
		{
			get { return ConfigureClass.pwd;}
			set
			{
				if(ConfigureClass.Readonlys) 			return;

				// Unlike the other strings, the password is neither trimmed nor rejected when
				// empty; only null fails.
				if(value==null)
					throw new Exception("连接数据库的用户密码(可为空，但不可为null，必须填写)！");

				ConfigureClass.pwd=value;
			}
		}//end prop

		/// <summary>persist security info 设置，默认开启</summary>
		public static bool Security
		{
			get { return ConfigureClass.security;}
			set
			{
				if(ConfigureClass.Readonlys) 			return;

				ConfigureClass.security=value;
			}
		}//end prop
		#endregion 设置数据库连接参数
		#region 无参构造函数
		static ConfigureClass()
		{
			// Fields are filled directly first so getters never return null, and readonlys is
			// false so the setters below are not skipped.
			ConfigureClass.userid="";
			ConfigureClass.pwd="";
			ConfigureClass.databasename="";
			ConfigureClass.server="";
			ConfigureClass.security=true;
			ConfigureClass.readonlys=false;

			ConfigureClass.Userid="sa";
			ConfigureClass.Pwd="";
			ConfigureClass.Databasename="master";
			ConfigureClass.Server=@".";
			ConfigureClass.Security=true;
			// Must come last; locking earlier would make the setters above ignore the defaults.
			ConfigureClass.Readonlys=true;//默认只读
		}//end fun
		#endregion 无参构造函数
		#region 获得数据库连接函数
		/// <summary>
		/// 获得数据库连接
		/// </summary>
		/// <returns>按当前连接参数创建的DBSql对象</returns>
		public static DBSql GetDBConnection()
		{				
			// Each call builds a new DBSql whose connection is not yet opened.
			return new DBSql(userid,pwd,server,databasename,security);
		}//end fun
		#endregion 获得数据库连接函数
	}
}
