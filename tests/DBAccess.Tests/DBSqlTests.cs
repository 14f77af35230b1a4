/*
 * Runs DBAccess's DBSql against a live SQL Server database named demo. Every test opens its
 * connection through Connect, which rewrites the shared static ConfigureClass settings, then
 * creates its own tables and procedures and checks the values that come back. The boolean last
 * argument of most DBSql calls chooses how failures surface: with true they return null, -7 or
 * -9999, with false they throw. ConfigureClass is shared static state, so the tests rely on
 * running one at a time.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using DBAccess;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DBAccess.Tests
{
	/// <summary>002's ConfigureClass and DBSql against the SQL Server stand-in that check.sh starts.</summary>
	public class DBSqlTests
	{
		/// <summary>
		/// Readonlys must be cleared first, since while it is set the setters keep the old values;
		/// an empty Pwd is accepted where null throws.
		/// </summary>
		static DBSql Connect()
		{
			ConfigureClass.Readonlys = false;
			ConfigureClass.Server = ".";
			ConfigureClass.Databasename = "demo";
			ConfigureClass.Userid = "sa";
			ConfigureClass.Pwd = "";
			DBSql db = ConfigureClass.GetDBConnection();
			Assert.True(db.Open(false));
			return db;
		}

		/// <summary>
		/// Keys each parameter by its name, so a later parameter with the same name replaces an
		/// earlier one.
		/// </summary>
		static Hashtable Params(params SqlParameter[] ps)
		{
			Hashtable ht = new Hashtable();
			foreach (SqlParameter p in ps) ht[p.ParameterName] = p;
			return ht;
		}

		/// <summary>
		/// Size 50 gives the output nvarchar room for its value.
		/// </summary>
		static SqlParameter Output(string name, SqlDbType type)
		{
			SqlParameter p = new SqlParameter(name, type, 50);
			p.Direction = ParameterDirection.Output;
			return p;
		}

		[Fact]
		public void ConfigureClassLockAndRefusals()
		{
			// While locked, setting Server is silently ignored rather than throwing.
			ConfigureClass.Readonlys = true;
			string server = ConfigureClass.Server;
			ConfigureClass.Server = "elsewhere";
			Assert.Equal(server, ConfigureClass.Server);
			ConfigureClass.Readonlys = false;
			// Blank, null or empty values throw once unlocked; Pwd rejects only null.
			Assert.Throws<Exception>(() => ConfigureClass.Server = " ");
			Assert.Throws<Exception>(() => ConfigureClass.Databasename = null);
			Assert.Throws<Exception>(() => ConfigureClass.Userid = "");
			Assert.Throws<Exception>(() => ConfigureClass.Pwd = null);
			ConfigureClass.Pwd = "";
			// Surrounding spaces are trimmed, so " . " is stored as ".".
			ConfigureClass.Server = " . ";
			Assert.Equal(".", ConfigureClass.Server);
			Assert.Contains("Data Source=.;", Connect().ConnectionString);
		}

		[Fact]
		public void ConnectionStates()
		{
			DBSql db = Connect();
			Assert.True(db.EasyConnectionState());
			Assert.Equal(ConnectionState.Open, db.GetCnState());
			// The version property needs an open connection and throws once it is closed.
			Assert.StartsWith("08.00.", db.GetSqlServerVersion);
			Assert.True(db.Close(false));
			Assert.False(db.EasyConnectionState());
			Assert.Throws<Exception>(() => db.GetSqlServerVersion);
			// TestCn succeeds on a closed connection and leaves it closed.
			Assert.True(db.TestCn(false, true));
			Assert.Equal(ConnectionState.Closed, db.GetCnState());
			// Port 1 on localhost is unreachable: TestCn returns false when its first argument is
			// false and throws when it is true.
			Assert.True(db.SetConnectionString("sa", "", "localhost,1", "demo", false));
			Assert.False(db.TestCn(false, true));
			Assert.ThrowsAny<Exception>(() => db.TestCn(true, true));
			Assert.False(new DBSql("").TestCn(false, true));
		}

		[Fact]
		public void PlainAndParameterCalls()
		{
			DBSql db = Connect();
			// One column per SQL type, so each parameter type can be checked on the way back.
			db.ExecuteSql("create table Kinds (id int IDENTITY(1,1) PRIMARY KEY, b bigint, s smallint, t tinyint, f bit, d decimal(10,3), m money, x float, r real, dt datetime, n nvarchar(20), v varchar(20), bin varbinary(10), g uniqueidentifier)", false);
			Assert.Equal(1, db.ExecuteSql("insert into Kinds (n) values ('plain')", false));
			Guid g = Guid.NewGuid();
			DateTime when = new DateTime(2009, 3, 4, 5, 6, 7);
			SqlParameter money = new SqlParameter("@m", SqlDbType.Money);
			money.Value = 12.34m;
			SqlParameter ansi = new SqlParameter("@v", SqlDbType.VarChar, 20);
			ansi.Value = "ansi";
			// @none is never named in the insert text, so an unused entry in the table is
			// tolerated.
			Hashtable ht = Params(new SqlParameter("@b", 5000000000L), new SqlParameter("@s", (short)6), new SqlParameter("@t", (byte)7),
				new SqlParameter("@f", true), new SqlParameter("@d", 1.125m), money, new SqlParameter("@x", 2.5), new SqlParameter("@r", 3.5f),
				new SqlParameter("@dt", when), new SqlParameter("@n", "参数"), ansi, new SqlParameter("@bin", new byte[] { 1, 2 }),
				new SqlParameter("@g", g), new SqlParameter("@none", DBNull.Value));
			Assert.Equal(1, db.ExecuteSql("insert into Kinds (b, s, t, f, d, m, x, r, dt, n, v, bin, g) values (@b, @s, @t, @f, @d, @m, @x, @r, @dt, @n, @v, @bin, @g)", ht, CommandType.Text, false));

			DataSet ds = db.GetDataSet("select * from Kinds where n=@n and v is not null and @none is null", Params(new SqlParameter("@n", "参数"), new SqlParameter("@none", DBNull.Value)), CommandType.Text, false);
			object[] row = ds.Tables[0].Rows[0].ItemArray;
			// The id is 2 because the plain insert took 1; money comes back as decimal, float as
			// double and real as float.
			Assert.Equal(new object[] { 2, 5000000000L, (short)6, (byte)7, true, 1.125m, 12.34m, 2.5, 3.5f, when, "参数", "ansi", new byte[] { 1, 2 }, g }, row);

			Assert.Equal(2, db.GetDataSet("select * from Kinds", false).Tables[0].Rows.Count);
			SqlDataReader rd = db.GetDataReader("select n from Kinds order by id", false);
			Assert.True(rd.Read());
			Assert.Equal("plain", rd.GetString(0));
			rd.Close();
			// @t passed as an int still matches the tinyint column holding 7.
			rd = db.GetDataReader("select id from Kinds where t=@t", Params(new SqlParameter("@t", 7)), CommandType.Text, false);
			Assert.True(rd.Read());
			Assert.Equal(2, rd.GetInt32(0));
			rd.Close();
		}

		[Fact]
		public void OutputParametersAndProcedures()
		{
			DBSql db = Connect();
			db.ExecuteSql("create table Stock (id int IDENTITY(1,1) PRIMARY KEY, name nvarchar(20) NOT NULL, qty int NULL)", false);
			db.ExecuteSql("insert into Stock (name, qty) values ('a', 1)", false);
			SqlParameter name = Output("@name", SqlDbType.NVarChar), qty = Output("@qty", SqlDbType.Int);
			Hashtable fh = new Hashtable();
			// fh starts with a stale key; afterwards it holds two entries, with "@name" mapped to
			// its own name.
			fh["stale"] = "x";
			// The set and select assignments return no rows, so the only result table is the final
			// select of Stock.
			DataSet ds = db.GetDataSet("set @name = (select name from Stock where id=@id); select @qty = qty from Stock where id=@id; select * from Stock",
				Params(new SqlParameter("@id", 1), name, qty), ref fh, CommandType.Text, false);
			Assert.Equal(1, ds.Tables[0].Rows.Count);
			Assert.Equal("a", name.Value);
			Assert.Equal(1, qty.Value);
			Assert.Equal(2, fh.Count);
			Assert.Equal("@name", fh["@name"]);

			// The call omits @qty, so the default 5 is stored, and @count reports two rows after
			// the insert.
			db.ExecuteSql("create procedure AddStock @name nvarchar(20), @qty int = 5, @count int output as insert into Stock (name, qty) values (@name, @qty); select @count = count(*) from Stock", false);
			SqlParameter count = Output("@count", SqlDbType.Int);
			Assert.Equal(1, db.ExecuteSql("AddStock", Params(new SqlParameter("@name", "b"), count), ref fh, CommandType.StoredProcedure, false));
			Assert.Equal(2, count.Value);
			Assert.Equal("@count", fh["@count"]);
			Assert.Equal(5, db.GetDataSet("select qty from Stock where name='b'", false).Tables[0].Rows[0][0]);
		}

		[Fact]
		public void AutoSqlWritesChanges()
		{
			DBSql db = Connect();
			db.ExecuteSql("create table Books (id int IDENTITY(1,1) PRIMARY KEY, title nvarchar(20) NOT NULL, copies int NULL)", false);
			db.ExecuteSql("insert into Books (title, copies) values ('a', 1); insert into Books (title, copies) values ('b', 2)", false);
			DataSet ds = db.GetDataSet("select * from Books", false);
			ds.Tables[0].Rows[0]["copies"] = 10;
			// One changed, one deleted and one added row make three pending changes for AutoSql.
			ds.Tables[0].Rows[1].Delete();
			DataRow r = ds.Tables[0].NewRow();
			r["title"] = "c";
			ds.Tables[0].Rows.Add(r);
			db.ExecuteSql("create procedure CountBooks @count int output as select @count = count(*) from Books", false);
			// An unrelated procedure runs between filling and saving, and AutoSql must still write
			// the earlier DataSet's changes.
			db.ExecuteSql("CountBooks", Params(Output("@count", SqlDbType.Int)), CommandType.StoredProcedure, false);
			Assert.Equal(3, db.AutoSql(ds, "Books", false));
			DataTable t = db.GetDataSet("select id, title, copies from Books order by id", false).Tables[0];
			Assert.Equal(new object[] { 1, "a", 10 }, t.Rows[0].ItemArray);
			// The new row gets id 3 because the identity keeps counting past the deleted 2, and
			// its copies is null.
			Assert.Equal(new object[] { 3, "c", DBNull.Value }, t.Rows[1].ItemArray);
			Assert.Equal(2, t.Rows.Count);

			ds = db.GetDataSet("select * from Books", false);
			ds.Tables[0].Rows[1]["title"] = "d";
			// The overload without a table name writes a single-table select's change.
			Assert.Equal(1, db.AutoSql(ds, false));
			Assert.Equal("d", db.GetDataSet("select title from Books where id=3", false).Tables[0].Rows[0][0]);

			// Shelves has a single nullable column besides the identity, so the inserted row
			// carries only place.
			db.ExecuteSql("create table Shelves (id int IDENTITY(1,1) PRIMARY KEY, place nvarchar(20) NULL)", false);
			ds = db.GetDataSet("select * from Shelves", false);
			r = ds.Tables[0].NewRow();
			r["place"] = "top";
			ds.Tables[0].Rows.Add(r);
			Assert.Equal(1, db.AutoSql(ds, "Shelves", false));
			Assert.Equal("top", db.GetDataSet("select place from Shelves", false).Tables[0].Rows[0][0]);
			// Books is saved again after Shelves to check that the overload without a table name
			// still works.
			ds = db.GetDataSet("select * from Books", false);
			ds.Tables[0].Rows[0]["copies"] = 11;
			Assert.Equal(1, db.AutoSql(ds, false));
		}

		[Fact]
		public void ErrorReturns()
		{
			DBSql db = Connect();
			Assert.Null(db.GetDataSet("select * from NoSuch", true));
			// With true, a failed ExecuteSql returns -7 instead of throwing.
			Assert.Equal(-7, db.ExecuteSql("delete from NoSuch", true));
			Assert.Null(db.GetDataReader("select * from NoSuch", true));
			// An undeclared @a fails the same way with an empty parameter table.
			Assert.Null(db.GetDataSet("select @a", new Hashtable(), CommandType.Text, true));
			Assert.Equal(-7, db.ExecuteSql("select @a", new Hashtable(), CommandType.Text, true));
			// A blank or unknown table name makes AutoSql return -9999.
			Assert.Equal(-9999, db.AutoSql(new DataSet(), " ", true));
			Assert.Equal(-9999, db.AutoSql(new DataSet(), "NoSuch", true));
			Assert.Throws<SqlException>(() => db.GetDataSet("select * from NoSuch", false));
			Assert.Throws<SqlException>(() => db.ExecuteSql("delete from NoSuch", false));
			Assert.ThrowsAny<Exception>(() => db.AutoSql(new DataSet(), "NoSuch", false));
			// After Close, even with false, the calls return null, -7 and -9999 instead of
			// throwing.
			db.Close(false);
			Assert.Null(db.GetDataSet("select 1", false));
			Assert.Equal(-7, db.ExecuteSql("select 1", false));
			Assert.Equal(-9999, db.AutoSql(new DataSet(), false));
		}
	}
}
