// Stand-in for the OLE DB Data Link Properties dialog (MSDASC.DataLinks) and the ADODB.Connection
// it returns: Windows COM components that cannot be had here. PromptNew asks for the SQL Server
// provider's four fields and builds the connection string as the real dialog writes it.
using System.Drawing;
using System.Windows.Forms;

namespace ADODB
{
	/// <summary>
	/// 数据库链接对象（只有链接字符串，不会打开）
	/// </summary>
	public class Connection
	{
		/// <summary>
		/// 链接字符串
		/// </summary>
		public string ConnectionString;

		/// <summary>
		/// 链接状态，0 表示关闭
		/// </summary>
		public int State
		{
			get { return 0; }
		}

		/// <summary>
		/// 关闭链接
		/// </summary>
		public void Close()
		{
		}
	}
}

namespace MSDASC
{
	/// <summary>
	/// 数据链接属性对话框
	/// </summary>
	public interface DataLinks
	{
		object PromptNew();
	}

	/// <summary>
	/// 数据链接属性对话框：SQL Server 提供程序
	/// </summary>
	public class DataLinksClass : DataLinks
	{
		/// <summary>
		/// 显示对话框，确定时返回 ADODB.Connection，取消时返回 null
		/// </summary>
		public object PromptNew()
		{
			Form f = new Form();
			f.Name = "DataLinks";
			f.Text = "数据链接属性";
			f.FormBorderStyle = FormBorderStyle.FixedDialog;
			f.StartPosition = FormStartPosition.CenterScreen;
			f.ClientSize = new Size(320, 170);
			string[] names = { "txtServer", "txtDatabase", "txtUser", "txtPassword" };
			string[] captions = { "服务器名称：", "数据库名称：", "用户名称：", "密码：" };
			TextBox[] boxes = new TextBox[4];
			for (int i = 0; i < 4; i++)
			{
				Label l = new Label();
				l.Text = captions[i];
				l.Location = new Point(12, 15 + i * 30);
				l.Size = new Size(90, 20);
				boxes[i] = new TextBox();
				boxes[i].Name = names[i];
				boxes[i].Location = new Point(110, 12 + i * 30);
				boxes[i].Size = new Size(195, 20);
				f.Controls.Add(l);
				f.Controls.Add(boxes[i]);
			}
			boxes[3].PasswordChar = '*';
			Button ok = new Button();
			ok.Name = "btnOK";
			ok.Text = "确定";
			ok.DialogResult = DialogResult.OK;
			ok.Location = new Point(130, 135);
			Button cancel = new Button();
			cancel.Name = "btnCancel";
			cancel.Text = "取消";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.Location = new Point(225, 135);
			f.Controls.Add(ok);
			f.Controls.Add(cancel);
			f.AcceptButton = ok;
			f.CancelButton = cancel;
			try
			{
				if (f.ShowDialog() != DialogResult.OK)
				{
					return null;
				}
				ADODB.Connection cn = new ADODB.Connection();
				cn.ConnectionString = "Provider=SQLOLEDB.1;Password=" + boxes[3].Text
					+ ";Persist Security Info=True;User ID=" + boxes[2].Text
					+ ";Initial Catalog=" + boxes[1].Text + ";Data Source=" + boxes[0].Text;
				return cn;
			}
			finally
			{
				f.Dispose();
			}
		}
	}
}
