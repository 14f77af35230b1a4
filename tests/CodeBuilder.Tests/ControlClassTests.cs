using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using dalbeTia;
using DBAccess;
using Xunit;

namespace CodeBuilder.Tests
{
	public class ControlClassTests
	{
		static object Scalar(string sql, int id)
		{
			DBSql db = new DBSql(DatabaseTests.Cn);
			db.Open(false);
			System.Collections.Hashtable ht = new System.Collections.Hashtable();
			ht["@id"] = new System.Data.SqlClient.SqlParameter("@id", id);
			try { return db.GetDataSet(sql, ht, System.Data.CommandType.Text, false).Tables[0].Rows[0][0]; }
			finally { db.Close(false); }
		}

		[Fact]
		public void GeneratedPairCompilesAndWritesRows()
		{
			AutoCode ac = DatabaseTests.Coder(true, true, true, true);
			string dir = Ui.Temp();
			// The generated control code references DBAccess, so the Release build is copied
			// beside the sources for both compiling and loading.
			File.Copy(Path.GetFullPath(Path.Combine(Application.StartupPath, "../../../../../DBAccess/bin/Release/net48/DBAccess.dll")), dir + "/DBAccess.dll");
			File.WriteAllText(dir + "/Order.cs", ac.MakeEntityCode(cLanguages.CS, true, false));
			File.WriteAllText(dir + "/OrderCortrol.cs", ac.MakeCortrolCodeCS(true));
			// The test counts empty compiler output as a successful build.
			Assert.Equal("", Ui.Mcs("-target:library -r:System.Data.dll -r:" + dir + "/DBAccess.dll -out:" + dir + "/Shop.dll " + dir + "/Order.cs " + dir + "/OrderCortrol.cs"));

			// The static settings are set on the DBAccess copy loaded from the temp folder, the
			// copy Shop.dll was compiled against.
			Type config = Assembly.LoadFrom(dir + "/DBAccess.dll").GetType("DBAccess.ConfigureClass");
			config.GetProperty("Readonlys").SetValue(null, false);
			config.GetProperty("Databasename").SetValue(null, "demo");
			Assembly shop = Assembly.LoadFrom(dir + "/Shop.dll");
			object order = Activator.CreateInstance(shop.GetType("Shop.Order"));
			object control = Activator.CreateInstance(shop.GetType("Shop.OrderCortrol"));
			Action<string, object> set = (p, v) => order.GetType().GetProperty(p).SetValue(order, v);
			Func<string, int> call = m => (int)control.GetType().GetMethod(m).Invoke(control, new object[] { order });

			set("Customername_Property", "控制类");
			set("Price_Property", 2.5m);
			set("Qty_Property", 3);
			set("Orderdate_Property", new DateTime(2009, 1, 2, 3, 4, 5));
			Assert.Equal(1, call("InsertFunction"));
			// "@id=0" with a bound 0 only puts the parameter to use; the row is found by its
			// customer name.
			int id = Convert.ToInt32(Scalar("select orderid from Orders where customername='控制类' and @id=0", 0));
			// Total is a computed column: 2.5 × 3 = 7.5.
			Assert.Equal(7.5m, Scalar("select total from Orders where orderid=@id", id));

			set("Orderid_Property", id);
			set("Memo_Property", "changed");
			Assert.Equal(1, call("UpdateFunction"));
			Assert.Equal("changed", Scalar("select memo from Orders where orderid=@id", id));

			Assert.Equal(1, call("DeleteFunction"));
			Assert.Equal(0, Scalar("select count(*) from Orders where orderid=@id", id));

			// With the update flag false, the control class keeps insert and delete but has no
			// update method.
			string partial = DatabaseTests.Coder(true, true, false, true).MakeCortrolCodeCS(true);
			Assert.Contains("InsertFunction", partial);
			Assert.DoesNotContain("UpdateFunction", partial);
			Assert.Contains("DeleteFunction", partial);
		}
	}
}
