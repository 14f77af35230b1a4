using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using dalbeTia;
using DBAccess;
using Xunit;

namespace CodeBuilder.Tests
{
	/// <summary>Jobs that read SQL Server: against the stand-in, which check.sh starts with sample.sql.</summary>
	public class DatabaseTests
	{
		/// <summary>
		/// Shared by every database test here and in the other test classes; the Data Source "."
		/// later becomes localhost in the generated Java config.
		/// </summary>
		public const string Cn = "Data Source=.;Initial Catalog=demo;Persist Security Info=True;User ID=sa;Password=pw";
		/// <summary>
		/// The settings window writes the encrypted connection string to this file beside the test
		/// executable.
		/// </summary>
		static readonly string Settings = Path.Combine(Application.StartupPath, "DataBases.xml");

		/// <summary>Saves a connection string through the settings window, as a user does.</summary>
		public static void SaveSettings(string cs)
		{
			// The save handler is invoked by name, and any dialog it raises is closed by the
			// second delegate so the call can return.
			W_DataBaseSet f = new W_DataBaseSet();
			f.Show();
			Ui.Field<TextBox>(f, "txtConStr").Text = cs;
			Ui.WithDialog(delegate { Ui.Call(f, "btnSave_Click"); }, delegate (Form d) { d.Close(); });
			f.Close();
		}

		public static AutoCode Coder(bool select, bool insert, bool update, bool delete)
		{
			AutoCode ac = new AutoCode();
			ac.MC = new MCodes("Orders", "Order", "订单", "OrderCortrol", "订单控制", "Shop", "商店", select, insert, update, delete,
				AutoCode.GetSqlServerTableInfo(new DBSql(Cn), "Orders", true), new DBSql(Cn));
			return ac;
		}

		[Fact]
		public void SettingsSavedEncryptedAndLoaded()
		{
			Assert.True(UserSets.TestCn(Cn, false));
			Assert.False(UserSets.TestCn("", false));
			// With the file removed, LoadSet has nothing to read and gives "".
			if (File.Exists(Settings)) File.Delete(Settings);
			Assert.Equal("", UserSets.LoadSet());

			// A string with Integrated Security is not saved: no file appears.
			SaveSettings(Cn + ";Integrated Security=SSPI");
			Assert.False(File.Exists(Settings));

			SaveSettings(Cn);
			XmlDocument doc = new XmlDocument();
			doc.Load(Settings);
			string stored = doc.SelectSingleNode("/configuration/appSettings/ConnectionString").InnerText;
			// The stored text is ciphertext and decrypts back with UserSets.PWD.
			Assert.NotEqual(Cn, stored);
			Assert.Equal(Cn, UserAes.Decrypt(stored, UserSets.PWD));

			// Clearing the cached string forces LoadSet to read the file. That also refills Cstrs,
			// split into user, password, server and catalog.
			UserSets.ConnectionString = null;
			Assert.Equal(Cn, UserSets.LoadSet());
			Assert.Equal(Cn, UserSets.ConnectionString);
			Assert.Equal(new ConnectStr("sa", "pw", ".", "demo"), UserSets.Cstrs);
		}

		[Fact]
		public void TableInfoFromCatalog()
		{
			Hashtable ht = AutoCode.GetSqlServerTableInfo(new DBSql(Cn), "Orders", true);
			// The seven Orders columns are orderid, customername, memo, price, qty, total and
			// orderdate. The keys are the upper-cased names.
			Assert.Equal(7, ht.Count);
			Tableinfo id = (Tableinfo)ht["ORDERID"];
			Assert.True(id.Pk && id.IsAuto && !id.Computed && !id.IsNulls);
			Assert.Equal("int", id.Types);
			Assert.Equal(4, id.Lens);
			Assert.Equal(new SearchInfos(true, true, false, true, false, true), id.IsSearch);
			Tableinfo name = (Tableinfo)ht["CUSTOMERNAME"];
			Assert.True(!name.Pk && !name.IsAuto && !name.IsNulls);
			Assert.Equal("nvarchar", name.Types);
			Assert.Equal(100, name.Lens);
			Assert.Equal("客户名称", name.Remarks.remark);
			Assert.Equal(new SearchInfos(true, false, true, false, true, false), name.IsSearch);
			Assert.True(((Tableinfo)ht["MEMO"]).IsNulls);
			Assert.Equal("", ((Tableinfo)ht["MEMO"]).Remarks.remark);
			Tableinfo total = (Tableinfo)ht["TOTAL"];
			Assert.True(total.Computed && !total.IsAuto);
			Assert.Equal("decimal", total.Types);
			Assert.Equal(new SearchInfos(true, false, false, false, false, false), total.IsSearch);
			Assert.Equal(8, ((Tableinfo)ht["ORDERDATE"]).Lens);
			// An unknown table raises a plain Exception.
			Assert.Throws<Exception>(() => AutoCode.GetSqlServerTableInfo(new DBSql(Cn), "NoSuchTable", true));

			Assert.True(AutoCode.HasIndexs(new DBSql(Cn), "Orders", true));
			Assert.False(AutoCode.HasIndexs(new DBSql(Cn), "Logs", true));
			DBSql db = new DBSql(Cn);
			db.Open(false);
			// A primary key on its own is enough for HasIndexs.
			db.ExecuteSql("create table Dropped (id int PRIMARY KEY)", false);
			Assert.True(AutoCode.HasIndexs(new DBSql(Cn), "Dropped", true));
			db.ExecuteSql("drop table Dropped", false);
			// A clustered index that is not a primary key does not mark the column as Pk.
			db.ExecuteSql("create table Visits (day int NOT NULL, note nvarchar(20) NULL)", false);
			db.ExecuteSql("create clustered index IX_Visits_Day on Visits (day)", false);
			Assert.False(((Tableinfo)AutoCode.GetSqlServerTableInfo(new DBSql(Cn), "Visits", true)["DAY"]).Pk);
			db.ExecuteSql("drop table Visits", false);
			db.Close(false);
			// Once the table is dropped, HasIndexs is false and reading its info throws again.
			Assert.False(AutoCode.HasIndexs(new DBSql(Cn), "Dropped", true));
			Assert.Throws<Exception>(() => AutoCode.GetSqlServerTableInfo(new DBSql(Cn), "Dropped", true));

			DataColumnCollection dcc = AutoCode.GetSqlServerTableColumns(new DBSql(Cn), "Orders", true);
			// Column types in table order: price and total map to decimal, qty to int, and
			// orderdate to DateTime.
			Type[] types = { typeof(int), typeof(string), typeof(string), typeof(decimal), typeof(int), typeof(decimal), typeof(DateTime) };
			for (int i = 0; i < types.Length; i++) Assert.Equal(types[i], dcc[i].DataType);
		}

		[Fact]
		public void EntityClassesCompileAndMapsCarryTheColumns()
		{
			AutoCode ac = Coder(true, true, true, true);
			string cs = ac.MakeEntityCode(cLanguages.CS, true, false);
			Assert.Contains("public class Order//Order类订单", cs);
			Assert.Contains("public System.Decimal Total_Property", cs);
			string dir = Ui.Temp();
			File.WriteAllText(Path.Combine(dir, "Order.cs"), cs);
			// The entity class must compile on its own, with no DBAccess reference.
			Assert.Equal("", Ui.Mcs("-target:library -out:" + dir + "/Order.dll " + dir + "/Order.cs"));

			string java = ac.MakeEntityCode(cLanguages.Java, true, false);
			Assert.Contains("package Shop.domain;//打包(商店)", java);
			// An int column maps to java.lang.Long in the Java entity.
			Assert.Contains("private java.lang.Long orderid;", java);
			Assert.Contains("public void setCustomername(java.lang.String customername)//客户名称(属性)(写入)", java);
			DBSql db = new DBSql(Cn);
			db.Open(false);
			// The scratch table is dropped before the asserts, so a failed assert leaves no table
			// behind. The bit and float columns check the Boolean and Double mappings.
			db.ExecuteSql("create table Products (ProductID int IDENTITY(1,1) PRIMARY KEY, OnSale bit NULL, Weight float NULL)", false);
			AutoCode products = new AutoCode();
			products.MC = new MCodes("Products", "Product", "", "ProductCortrol", "", "Shop", "", true, true, true, true,
				AutoCode.GetSqlServerTableInfo(new DBSql(Cn), "Products", true), new DBSql(Cn));
			string javaTypes = products.MakeEntityCode(cLanguages.Java, true, false);
			db.ExecuteSql("drop table Products", false);
			db.Close(false);
			Assert.Contains("private java.lang.Boolean onsale;", javaTypes);
			Assert.Contains("public java.lang.Double getWeight()", javaTypes);

			string map = ac.MakeCortrolCodeJava(true, false, false);
			Assert.Contains("<typeAlias alias=\"Order\" type=\"Shop.domain.Order\"/>", map);
			Assert.Contains("select orderid,customername,memo,price,qty,total,orderdate from Orders where orderid=#orderid#", map);
			// The identity orderid and the computed total are left out of the insert and update
			// column lists.
			Assert.Contains("INSERT INTO Orders ( \r\n    customername,memo,price,qty,orderdate ) \r\n     VALUES ( \r\n    #customername#,#memo#,#price#,#qty#,#orderdate#  ) ]]>", map);
			Assert.Contains("customername=#customername#,memo=#memo#,price=#price#,qty=#qty#,orderdate=#orderdate#\r\n     where \r\n    orderid=#orderid#", map);
			Assert.Contains("delete from Orders where orderid=#orderid#", map);

			// The config XML is built from UserSets.ConnectionString, so it must be set first.
			UserSets.ConnectionString = Cn;
			string config = ac.MakeCortrolCodeJava(true, false, true);
			Assert.Contains("jdbc:microsoft:sqlserver://localhost:1433;databaseName=demo", config);
			Assert.Contains("<property name=\"JDBC.Username\" value=\"sa\"/>", config);
			Assert.Contains("<property name=\"JDBC.Password\" value=\"pw\"/>", config);
			Assert.Contains("<sqlMap resource=\"Shop/dao/Order.xml\"/>", config);

			// An entity name of one space is refused: the dialog is closed and the method returns
			// "".
			ac.MC.entityname = " ";
			string refused = null;
			Ui.WithDialog(delegate { refused = ac.MakeEntityCode(cLanguages.CS, true, false); }, delegate (Form d) { d.Close(); });
			Assert.Equal("", refused);
		}
		[Fact]
		public void OwnDBSqlKeepsOutputValuesAndQuotesTableName()
		{
			DBSql db = new DBSql(Cn);
			db.Open(false);
			// Group is a reserved word, so the table only works with the bracketed name AutoSql
			// must produce.
			db.ExecuteSql("create table [Group] (id int IDENTITY(1,1) PRIMARY KEY, name nvarchar(20) NULL)", false);
			System.Data.SqlClient.SqlParameter count = new System.Data.SqlClient.SqlParameter("@count", SqlDbType.Int);
			count.Direction = ParameterDirection.Output;
			Hashtable ht = new Hashtable(), fh = new Hashtable();
			ht["c"] = count;
			ht["n"] = new System.Data.SqlClient.SqlParameter("@name", "a");
			// The 1 returned is the insert's row count. The output @count is copied into fh, keyed
			// by parameter name.
			Assert.Equal(1, db.ExecuteSql("insert into [Group] (name) values (@name); select @count = count(*) from [Group]", ht, ref fh, CommandType.Text, false));
			Assert.Equal(1, fh["@count"]);

			DataSet ds = db.GetDataSet("select * from [Group]", false);
			ds.Tables[0].Rows[0]["name"] = "b";
			db.ExecuteSql("create procedure CountGroup @count int output as select @count = count(*) from [Group]", false);
			// The procedure takes only @count, so @name is removed before the call.
			ht.Remove("n");
			db.ExecuteSql("CountGroup", ht, ref fh, CommandType.StoredProcedure, false);
			Assert.Equal(1, fh["@count"]);
			// AutoSql writes back the one edited row, renaming "a" to "b".
			Assert.Equal(1, db.AutoSql(ds, "Group", false));
			Assert.Equal("b", db.GetDataSet("select name from [Group]", false).Tables[0].Rows[0][0]);

			db.ExecuteSql("create table Team (id int IDENTITY(1,1) PRIMARY KEY, lead nvarchar(20) NULL)", false);
			ds = db.GetDataSet("select * from Team", false);
			// A new row with the identity id left unset exercises AutoSql's insert path.
			DataRow row = ds.Tables[0].NewRow();
			row["lead"] = "c";
			ds.Tables[0].Rows.Add(row);
			Assert.Equal(1, db.AutoSql(ds, "Team", false));
			Assert.Equal("c", db.GetDataSet("select lead from Team", false).Tables[0].Rows[0][0]);
			db.Close(false);

			// A password with an apostrophe must survive both the constructor and
			// SetConnectionString.
			Assert.True(new DBSql("sa", "it's", ".", "demo", true).TestCn(false, true));
			Assert.True(db.SetConnectionString("sa", "it's", ".", "demo", false));
			Assert.True(db.TestCn(false, true));
		}
	}
}
