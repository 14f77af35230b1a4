/*
 * Runs DBAccess against a SQL Server database named demo. It configures ConfigureClass and opens a
 * DBSql, then creates a Notes table and a stored procedure. It inserts a row with a named
 * parameter, reads an output parameter, edits a DataSet and writes it back with AutoSql, and
 * prints the rows.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using DBAccess;

/// <summary>
/// DBAccess 示例：mono Example.exe [服务器]（默认为本机 "."）
/// </summary>
class Example
{
	static void Main(string[] args)
	{
		// 取消只读，设置数据库连接参数
		ConfigureClass.Readonlys = false;
		ConfigureClass.Server = args.Length > 0 ? args[0] : ".";
		ConfigureClass.Databasename = "demo";
		ConfigureClass.Userid = "sa";
		ConfigureClass.Pwd = "";
		DBSql db = ConfigureClass.GetDBConnection();
		db.Open(false);
		Console.WriteLine("SQL Server " + db.GetSqlServerVersion);

		db.ExecuteSql("create table Notes (id int IDENTITY(1,1) PRIMARY KEY, title nvarchar(50) NOT NULL)", false);
		Hashtable ht = new Hashtable();
		// Parameters are passed in a Hashtable keyed by parameter name.
		ht["@title"] = new SqlParameter("@title", "第一条");
		Console.WriteLine("插入：" + db.ExecuteSql("insert into Notes (title) values (@title)", ht, CommandType.Text, false));

		// 存储过程与输出参数
		db.ExecuteSql("create procedure CountNotes @count int output as select @count = count(*) from Notes", false);
		SqlParameter count = new SqlParameter("@count", SqlDbType.Int);
		count.Direction = ParameterDirection.Output;
		ht = new Hashtable();
		ht["@count"] = count;
		Hashtable fh = new Hashtable();
		db.ExecuteSql("CountNotes", ht, ref fh, CommandType.StoredProcedure, false);
		// The count is read from the same SqlParameter object after the call fills it.
		Console.WriteLine("记录数：" + count.Value);

		// 修改数据集后自动写回
		DataSet ds = db.GetDataSet("select * from Notes", false);
		ds.Tables[0].Rows[0]["title"] = "已修改";
		DataRow row = ds.Tables[0].NewRow();
		row["title"] = "第二条";
		ds.Tables[0].Rows.Add(row);
		// AutoSql has two changes to write: the first row edited and one new row.
		Console.WriteLine("写回：" + db.AutoSql(ds, "Notes", false));
		foreach (DataRow r in db.GetDataSet("select id, title from Notes", false).Tables[0].Rows)
		{
			Console.WriteLine(r[0] + " " + r[1]);
		}
		db.Close(false);
	}
}
