/*
 * Each test builds a real form, shows it and pumps pending messages, then reads private designer
 * fields or invokes private event handlers through the Ui reflection helpers and checks what the
 * form displays. Handlers are called directly instead of waiting for timers or clicks. The
 * data-link test blocks inside a modal dialog, so Ui.WithDialog's timer fills and confirms that
 * dialog from within the modal loop.
 */
using System;
using System.Windows.Forms;
using dalbeTia;
using Xunit;

namespace CodeBuilder.Tests
{
	public class WindowTests
	{
		[Fact]
		public void AboutOpensWithSystemInfo()
		{
			W_About about = new W_About();
			about.Show();
			// Pumps pending messages so the form has finished showing before its fields are read.
			Application.DoEvents();
			ListView lv1 = Ui.Field<ListView>(about, "lv1");
			Assert.Equal("操作系统信息", lv1.Items[0].Text);
			// The machine name sits in the third row, second column.
			Assert.Equal(Environment.MachineName, lv1.Items[2].SubItems[1].Text);
			int rows = lv1.Items.Count;
			// A whitespace-only name is rejected and adds no row, while a null value is accepted,
			// so the count grows by exactly one.
			Assert.False(about.AddItem("  ", "x"));
			Assert.True(about.AddItem("项目", null));
			Assert.Equal(rows + 1, lv1.Items.Count);
			about.Close();
		}

		[Fact]
		public void DataBaseSetTimerFillsStatusBarAndWrapsProgress()
		{
			W_DataBaseSet f = new W_DataBaseSet();
			f.Show();
			Application.DoEvents();
			// Invokes the tick handler by hand; each tick advances pb1 by at least one.
			Ui.Call(f, "timer1_Tick");
			StatusBar sb1 = Ui.Field<StatusBar>(f, "sb1");
			ProgressBar pb1 = Ui.Field<ProgressBar>(f, "pb1");
			Assert.Contains(Tools.GetDayOfWeek(DateTime.Now), sb1.Panels[0].Text);
			Assert.StartsWith("当前时间：" + DateTime.Now.ToString("yyyy-MM-dd"), sb1.Panels[0].Text);
			Assert.Contains("操作系统已运行", sb1.Panels[2].Text);
			Assert.EndsWith(" " + Tools.GetAnimal(DateTime.Now) + "年", sb1.Panels[2].Text);
			Assert.True(pb1.Value >= 1);
			// With the bar at Maximum, one more tick wraps it back to 0.
			pb1.Value = pb1.Maximum;
			Ui.Call(f, "timer1_Tick");
			Assert.Equal(0, pb1.Value);
			f.Close();
		}

		/// <summary>
		/// Handed the data-link dialog by WithDialog; Find searches nested controls by name, then
		/// OK or Cancel closes the dialog.
		/// </summary>
		static void FillDataLink(Form f, bool accept)
		{
			Ui.Find<TextBox>(f, "txtServer").Text = "srv";
			Ui.Find<TextBox>(f, "txtDatabase").Text = "db";
			Ui.Find<TextBox>(f, "txtUser").Text = "sa";
			Ui.Find<TextBox>(f, "txtPassword").Text = "pw";
			Ui.Find<Button>(f, accept ? "btnOK" : "btnCancel").PerformClick();
		}

		[Fact]
		public void DataLinkWizardFillsConnectionString()
		{
			W_DataBaseSet f = new W_DataBaseSet();
			f.Show();
			Application.DoEvents();
			// btnGuide_Click blocks in the modal dialog until FillDataLink closes it.
			Ui.WithDialog(delegate { Ui.Call(f, "btnGuide_Click"); }, delegate (Form d) { FillDataLink(d, true); });
			Assert.Equal("Password=pw;Persist Security Info=True;User ID=sa;Initial Catalog=db;Data Source=srv",
				Ui.Field<TextBox>(f, "txtConStr").Text);
			f.Close();

			string cancelled = "x";
			// cancelled starts as "x", so a null afterwards proves the cancelled wizard returned
			// null.
			Ui.WithDialog(delegate { cancelled = DBAccess.DataLinkStr.GetDataLinkStr(false); }, delegate (Form d) { FillDataLink(d, false); });
			Assert.Null(cancelled);
		}

		[Fact]
		public void ListViewSelectAndSort()
		{
			ListView lv = new ListView();
			lv.CheckBoxes = true;
			lv.View = View.Details;
			lv.Columns.Add("a", 50);
			lv.Columns.Add("b", 50);
			lv.Items.Add("y").SubItems.Add("1");
			lv.Items.Add("x").SubItems.Add("2");
			Form f = new Form();
			f.Controls.Add(lv);
			f.Show();
			// An empty list view makes LVSelect return false.
			Assert.False(Tools.LVSelect(new ListView(), lvopenum.cSelectAll));
			Assert.True(Tools.LVSelect(lv, lvopenum.cSelectAll));
			Assert.True(lv.Items[0].Checked && lv.Items[1].Checked);
			lv.Items[0].Checked = false;
			// cAnglophobia flips every check box: unchecked then checked becomes checked then
			// unchecked.
			Assert.True(Tools.LVSelect(lv, lvopenum.cAnglophobia));
			Assert.True(lv.Items[0].Checked && !lv.Items[1].Checked);
			Assert.True(Tools.LVSelect(lv, lvopenum.cNotSelectAll));
			Assert.True(!lv.Items[0].Checked && !lv.Items[1].Checked);
			Assert.True(Tools.LVSelect(lv, lvopenum.SelectAll));
			Assert.True(lv.Items[0].Selected && lv.Items[1].Selected);
			Assert.True(Tools.LVSelect(lv, lvopenum.Anglophobia));
			Assert.True(!lv.Items[0].Selected && !lv.Items[1].Selected);
			Tools.LVSelect(lv, lvopenum.SelectAll);
			Assert.True(Tools.LVSelect(lv, lvopenum.NotSelectAll));
			Assert.False(lv.Items[0].Selected);
			// SaveSet is not handled and returns false.
			Assert.False(Tools.LVSelect(lv, lvopenum.SaveSet));

			// The first click sets Ascending; a second click on the same column flips it to
			// Descending.
			Assert.True(Tools.ListViewSort(lv, new ColumnClickEventArgs(1)));
			Assert.Equal(SortOrder.Ascending, lv.Sorting);
			Assert.Equal("x", lv.Items[0].Text);
			Assert.True(Tools.ListViewSort(lv, new ColumnClickEventArgs(1)));
			Assert.Equal(SortOrder.Descending, lv.Sorting);
			Assert.Equal("y", lv.Items[0].Text);
			// A column index past the subitems compares as equal.
			Assert.Equal(0, new ColumnSort(5).Compare(lv.Items[0], lv.Items[1]));
			Assert.False(Tools.ListViewSort(new ListView(), new ColumnClickEventArgs(0)));
			f.Close();
		}
	}
}
