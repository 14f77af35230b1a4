using System;
using System.IO;
using System.Windows.Forms;
using DBAccess;
using Xunit;

namespace CodeBuilder.Tests
{
	public class MainWindowTests
	{
		/// <summary>
		/// ShowTableFlag 3 lists system tables as well, which is why sysobjects appears at first.
		/// </summary>
		static W_Main Start()
		{
			DatabaseTests.SaveSettings(DatabaseTests.Cn);
			UserSets.ConnectionString = null;
			UserSets.ShowTableFlag = 3;
			W_Main w = new W_Main();
			w.Show();
			Application.DoEvents();
			return w;
		}

		[Fact]
		public void StartListsTablesAndEntityCommandShowsCode()
		{
			W_Main w = Start();
			ListBox tables = Ui.Find<ListBox>(w, "lbTables");
			Assert.True(tables.Items.Contains("Orders"));
			Assert.True(tables.Items.Contains("sysobjects"));
			// The first filter choice sets the flag to 1 and hides system tables.
			Ui.Find<ComboBox>(w, "cboShow").SelectedIndex = 0;
			Assert.Equal(1, UserSets.ShowTableFlag);
			Assert.True(tables.Items.Contains("Orders"));
			Assert.False(tables.Items.Contains("sysobjects"));

			tables.SelectedItem = "Orders";
			Assert.Equal(7, Ui.Find<ListView>(w, "lv1").Items.Count);
			Assert.Equal("数据表Orders有主键", Ui.Field<StatusBarPanel>(w, "sbp2").Text);
			Ui.Find<TextBox>(w, "txtEntity").Text = "Order";
			Ui.Find<TextBox>(w, "txtCortrol").Text = "OrderCortrol";
			Ui.Find<TextBox>(w, "txtNamespace").Text = "Shop";
			Ui.Find<Button>(w, "btnEntity").PerformClick();
			Assert.Contains("public class Order//Order类", Ui.Find<TextBox>(w, "txtCode").Text);

			string dir = Ui.Temp();
			// After the SQL map is generated, saving writes both the entity file and
			// Shop/dao/Order.xml under the chosen folder.
			Ui.Find<Button>(w, "btnSqlMap").PerformClick();
			Ui.Find<TextBox>(w, "txtPath").Text = dir;
			Ui.Find<Button>(w, "btnSave").PerformClick();
			Assert.Contains("public class Order//Order类", File.ReadAllText(dir + "/Order.cs"));
			Assert.Contains("<sqlMap namespace=\"Order\">", File.ReadAllText(dir + "/Shop/dao/Order.xml"));
			w.Close();
		}

		[Fact]
		public void ModeCheckBoxSetsIsSearchAndChangesSqlMap()
		{
			W_Main w = Start();
			Ui.Find<ListBox>(w, "lbTables").SelectedItem = "Orders";
			Ui.Find<TextBox>(w, "txtEntity").Text = "Order";
			Ui.Find<TextBox>(w, "txtCortrol").Text = "OrderCortrol";
			Ui.Find<TextBox>(w, "txtNamespace").Text = "Shop";
			Ui.Find<ComboBox>(w, "cboMode").SelectedIndex = (int)FillListViewEnum.insertshow;
			ListView lv1 = Ui.Find<ListView>(w, "lv1");
			// In insert mode Memo, the third column, starts checked and the identity orderid
			// starts unchecked.
			ListViewItem memo = lv1.Items[2];
			Assert.Equal("Memo", memo.Text);
			Assert.True(memo.Checked);
			Assert.False(lv1.Items[0].Checked);
			// Unchecking clears only insertshow; updateshow stays set.
			memo.Checked = false;
			Tableinfo info = (Tableinfo)Ui.Field<System.Collections.Hashtable>(w, "tablestruct")["MEMO"];
			Assert.False(info.IsSearch.insertshow);
			Assert.True(info.IsSearch.updateshow);
			Ui.Find<Button>(w, "btnSqlMap").PerformClick();
			string map = Ui.Find<TextBox>(w, "txtCode").Text;
			// Memo drops out of the insert column list but stays in the update's set clause.
			Assert.Contains("customername,price,qty,orderdate ) ", map);
			Assert.Contains("memo=#memo#", map);

			// The None button clears insertshow for the other columns too, CustomerName included.
			Ui.Find<Button>(w, "btnNone").PerformClick();
			Assert.False(((Tableinfo)Ui.Field<System.Collections.Hashtable>(w, "tablestruct")["CUSTOMERNAME"]).IsSearch.insertshow);
			w.Close();
		}
	}
}
