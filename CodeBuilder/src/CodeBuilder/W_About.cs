/*
 * Shows a fixed-size about dialog whose list view is filled with details of the host when the form
 * loads. Loading calls SetSystemInfo, which clears the list and appends caption and value rows
 * through AddItem: OS, paths, user, runtime version, each IP address of the host and four rows per
 * disk drive found through WMI. Moving the pointer over the list makes the row under it the list's
 * tooltip. The link label is started as a shell process, and the OK button closes the form.
 */
namespace CodeBuilder
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Net;
	using dalbeTia;

	public class W_About : Form
	{
		private GroupBox groupBox1;
		private PictureBox pb1;
		/// <summary>
		/// Label1:标题标签
		/// </summary>
		private Label label1;

		/// <summary>
		/// Label2:版权标签
		/// </summary>
		private Label label2;

		/// <summary>
		/// Label3:说明1标签
		/// </summary>
		private Label label3;

		/// <summary>
		/// Label4:说明2标签
		/// </summary>
		private Label label4;

		/// <summary>
		/// 链接标签
		/// </summary>
		private LinkLabel linkLabel1;

		/// <summary>
		/// 确定按钮
		/// </summary>
		private Button btnOK;

		/// <summary>
		/// 编辑用的ListView
		/// </summary>
		private ListView lv1;

		/// <summary>
		/// Lv1的首列
		/// </summary>
		private ColumnHeader columnHeader1;

		/// <summary>
		/// Lv1的第二列
		/// </summary>
		private ColumnHeader columnHeader2;

		/// <summary>
		/// ToolTip组件
		/// </summary>
		private ToolTip Tp1;

		/// <summary>
		/// Design相关...
		/// </summary>
		private System.ComponentModel.IContainer components;

		public W_About()
		{
			InitializeComponent();
		}

		#region Designer Code...
		
		/// <summary>
		/// Only the explicit path (disposing true) releases the component container, which owns the
		/// ToolTip created in InitializeComponent; base.Dispose then tears down the controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing && components != null) 
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(W_About));
			this.groupBox1 = new GroupBox();
			this.lv1 = new ListView();
			this.columnHeader1 = new ColumnHeader();
			this.columnHeader2 = new ColumnHeader();
			this.linkLabel1 = new LinkLabel();
			this.label4 = new Label();
			this.label3 = new Label();
			this.label2 = new Label();
			this.label1 = new Label();
			this.pb1 = new PictureBox();
			this.btnOK = new Button();
			this.Tp1 = new ToolTip(this.components);
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.lv1);
			this.groupBox1.Controls.Add(this.linkLabel1);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.pb1);
			this.groupBox1.Location = new Point(12, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(316, 256);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			// 
			// lv1
			// 
			this.lv1.Columns.AddRange(new ColumnHeader[] {
														 this.columnHeader1,
														 this.columnHeader2});
			this.lv1.FullRowSelect = true;
			this.lv1.GridLines = true;
			this.lv1.Location = new Point(7, 152);
			this.lv1.MultiSelect = false;
			this.lv1.Name = "lv1";
			this.lv1.Size = new Size(297, 96);
			this.lv1.TabIndex = 7;
			this.lv1.View = System.Windows.Forms.View.Details;
			this.lv1.MouseMove += new MouseEventHandler(this.lv1_MouseMove);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "项目名称";
			this.columnHeader1.Width = 128;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "值";
			this.columnHeader2.Width = 139;
			// 
			// linkLabel1
			// 
			this.linkLabel1.AutoSize = true;
			this.linkLabel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.linkLabel1.Location = new Point(120, 120);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new Size(136, 20);
			this.linkLabel1.TabIndex = 6;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "mailto:author@mail.example";
			this.Tp1.SetToolTip(this.linkLabel1, "有什么问题，欢迎给我发邮件！");
			this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label4.Location = new Point(120, 96);
			this.label4.Name = "label4";
			this.label4.Size = new Size(93, 20);
			this.label4.TabIndex = 5;
			this.label4.Text = "OICQ:10000000";
			this.Tp1.SetToolTip(this.label4, "我的QQ号码，欢迎联系，有事请留言！");
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label3.Location = new Point(120, 72);
			this.label3.Name = "label3";
			this.label3.Size = new Size(167, 20);
			this.label3.TabIndex = 4;
			this.label3.Text = "程序设计：Author 示例工作室";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label2.Location = new Point(120, 48);
			this.label2.Name = "label2";
			this.label2.Size = new Size(136, 20);
			this.label2.TabIndex = 3;
			this.label2.Text = "版权所有(&C) 2005-2010";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.Location = new Point(120, 24);
			this.label1.Name = "label1";
			this.label1.Size = new Size(105, 20);
			this.label1.TabIndex = 2;
			this.label1.Text = "CodeBuilder V1.0";
			// 
			// pb1
			// 
			this.pb1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pb1.Image = ((Image)(resources.GetObject("pb1.Image")));
			this.pb1.Location = new Point(16, 24);
			this.pb1.Name = "pb1";
			this.pb1.Size = new Size(56, 56);
			this.pb1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pb1.TabIndex = 1;
			this.pb1.TabStop = false;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = DialogResult.Cancel;
			this.btnOK.Location = new Point(129, 272);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(88, 24);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "确定(&O)";
			this.Tp1.SetToolTip(this.btnOK, "返回主窗口！");
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			// 
			// W_About
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new Size(6, 14);
			this.CancelButton = this.btnOK;
			this.ClientSize = new Size(346, 311);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "W_About";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "关于C#.NET,JAVA代码生成器 V1.0...";
			this.Tp1.SetToolTip(this, "关于代码生成器！");
			this.Closing += new CancelEventHandler(this.W_About_Closing);
			this.Load += new EventHandler(this.W_About_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// 确定按钮单击事件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void btnOK_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// 窗体加载事件...
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void W_About_Load(object sender, EventArgs e)
		{
			// The list is rebuilt from scratch each time the form loads, because SetSystemInfo
			// clears existing rows first.
			this.SetSystemInfo();
		}

		/// <summary>
		/// 鼠标在Lv1上移动执行的事件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">参数</param>
		private void lv1_MouseMove(object sender, MouseEventArgs e)
		{
			string	strValue	 = null;
			string	strTmpValue	 = null;
			ListViewItem oLvItem = null;
			
			strValue	 = this.Tp1.GetToolTip(this.lv1);
			oLvItem	 = this.lv1.GetItemAt(e.X, e.Y);
			if(oLvItem != null && oLvItem.SubItems.Count > 0)
			{
				for(int i = 0; i < oLvItem.SubItems.Count; i++)
				{
					// Subitem texts are joined with no separator, caption first, so a row 计算机名称 /
					// PC1 becomes 计算机名称PC1; appending to the null start value works because string
					// concatenation treats null as empty.
					strTmpValue	 += oLvItem.SubItems[i].Text;
				}
			}
			else
			{
				// When the pointer is over no row, the general hint text is used instead.
				strTmpValue	 = "显示当前系统的相关信息！";
			}

			// The tooltip is set only when its text changes, so it is not reset on every mouse
			// move over the same row.
			if(strValue != strTmpValue)
			{
				this.Tp1.SetToolTip(this.lv1, strTmpValue);
			}

			oLvItem		= null;
		}

		/// <summary>
		/// 窗体关闭事件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">参数</param>
		private void W_About_Closing(object sender, CancelEventArgs e)
		{
		}

		/// <summary>
		/// 链接标签单击事件，通过该事件单击mail
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">参数</param>
		private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// Process.Start hands the link text to the shell, which opens the program
				// registered for its scheme.
				System.Diagnostics.Process.Start(this.linkLabel1.Text);
			}
			catch(Exception Err)
			{
				// GetFormatErrorText shows the error in a message box, so a failure to open the
				// mail client is reported.
				Tools.GetFormatErrorText(Err);
			}
		}

		/// <summary>
		/// 向LV1中添加信息列表
		/// </summary>
		/// <param name="caption">第一列内容，为列的标题</param>
		/// <param name="values">第二列值</param>
		/// <returns>是否添加成功，为真成功，否则失败</returns>
		public bool AddItem(string caption, string values)
		{
			ListViewItem oLvItem	 = null;
			try
			{
				if(this.lv1 == null)		{return false;}
				// Captions that are null, empty or whitespace only are rejected, so a row is never
				// added without a visible first column.
				if(caption == null || caption.Trim().Length < 1)	{return false;}

				oLvItem	 = this.lv1.Items.Add(caption);
				if(oLvItem == null)		{return false;}
				oLvItem.SubItems.Add(values);
				
				return true;
			}
			catch(Exception Err)
			{
				// Any failure is swallowed and reported only through the false return.
				Err = null;
				return false;
			}
			finally
			{
				oLvItem = null;
			}	
		}

		/// <summary>
		/// 设置基本的系统信息
		/// </summary>
		/// <returns>是否设置成功，为真成功，否则失败</returns>
		public bool SetSystemInfo()
		{
			System.Management.ManagementClass				oMClass			 = null;
			System.Management.ManagementObjectCollection	oMObjCollection	 = null;
			IPAddress[]										oIpAddressLst	 = null;
			try
			{
				if(this.lv1 == null)	{return false;}
				// BeginUpdate suspends redrawing while rows are added; the matching EndUpdate sits
				// in finally, so drawing resumes whether the method returns early, completes or
				// throws.
				this.lv1.BeginUpdate();
				this.lv1.Items.Clear();
				
				this.AddItem("操作系统信息", Environment.OSVersion.ToString());
				this.AddItem("系统目录路径", Environment.SystemDirectory);
				this.AddItem("计算机名称", Environment.MachineName);
				this.AddItem("当前用户", Environment.UserName);
				this.AddItem("IE历史记录目录", Tools.GetSystemPaths(System.Environment.SpecialFolder.History));
				this.AddItem("IE缓存目录", Tools.GetSystemPaths(System.Environment.SpecialFolder.InternetCache));
				if(System.Environment.UserInteractive)
				{
					this.AddItem("程序运行环境", "当前进程在用户交互模式中运行");
				}
				else
				{
					this.AddItem("程序运行环境", "当前进程在非用户交互模式中运行");
				}
				this.AddItem("公共语言运行库版本号", Environment.Version.ToString());

				//以下为网络IP地址取得...
				oIpAddressLst	 = Dns.GetHostByName(Dns.GetHostName()).AddressList;
				if(oIpAddressLst == null)
				{
					this.AddItem("本机拥有的IP地址数量", "本机未分配任何IP地址");
				}
				else
				{
					this.AddItem("本机拥有的IP地址数量", "本机共有" + oIpAddressLst.Length.ToString() + "个IP地址");
					for(int i = 0; i < oIpAddressLst.Length; i++)
					{
						// Rows are numbered from 1, so the first address is labelled 第1个IP地址.
						this.AddItem("本机的第" + (i + 1).ToString() + "个IP地址", oIpAddressLst[i].ToString());
					}
				}

				oMClass	 = new System.Management.ManagementClass("Win32_DiskDrive");

				if(oMClass == null)		{return false;}

				oMObjCollection	 = oMClass.GetInstances();

				int iTmpDriveCount	 = 0;
				// Each drive instance adds four rows labelled with its 1-based position, and a
				// missing property shows 未知 instead of failing on ToString.
				foreach (System.Management.ManagementObject oTmpMObj in oMObjCollection)
				{
					iTmpDriveCount++;

					this.AddItem("第" + iTmpDriveCount.ToString() +"块驱动器名称",oTmpMObj["Name"] == null ?	"未知" : oTmpMObj["Name"].ToString());
					this.AddItem("第" + iTmpDriveCount.ToString() + "块驱动器说明",oTmpMObj["MediaType"] == null ? "未知" : oTmpMObj["MediaType"].ToString());
					this.AddItem("第" + iTmpDriveCount.ToString() +"块驱动器序列号",oTmpMObj["Model"] == null ? "未知" : oTmpMObj["Model"].ToString());
					this.AddItem("第" + iTmpDriveCount.ToString() +"块驱动器类型",oTmpMObj["InterfaceType"] == null ? "未知" : oTmpMObj["InterfaceType"].ToString());
				}
				
				return true;
			}
			catch(Exception Err)
			{
				// Any exception, such as a DNS or WMI failure, returns false and keeps whatever
				// rows were already added.
				Err = null;
				return false;
			}
			finally
			{
				// The WMI collection and class are disposed here, so their resources are released
				// on every exit path.
				if(oMObjCollection != null)
				{
					oMObjCollection.Dispose();
				}
				if(oMClass != null)
				{
					oMClass.Dispose();
				}
				oMObjCollection	 = null;
				oMClass			 = null;
				oIpAddressLst	 = null;
				this.lv1.EndUpdate();
			}
		}

	}
}
