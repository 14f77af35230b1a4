namespace dalbeTia
{
	/// <summary>
	/// 连接字符串结构
	/// </summary>
	public struct ConnectStr
	{
		/// <summary>
		/// 用户名
		/// </summary>
		public string userid;
		/// <summary>
		/// 密码
		/// </summary>
		public string pwd;
		/// <summary>
		/// 服务器、实例名
		/// </summary>
		public string server;
		/// <summary>
		/// 数据库名称
		/// </summary>
		public string database;
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="userid">用户名</param>
		/// <param name="pwd">密码</param>
		/// <param name="server">服务器、实例名</param>
		/// <param name="database">数据库名称</param>
		public ConnectStr(string userid,string pwd,string server,string database)
		{
			// This struct only stores the four values; nothing here validates them or builds a
			// connection string from them.
			this.userid = userid;
			this.pwd = pwd;
			this.server = server;
			this.database = database;
		}
	}
}
