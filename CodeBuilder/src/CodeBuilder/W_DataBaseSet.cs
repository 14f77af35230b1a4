/*
 * A dialog for entering, testing, loading and saving a database connection string. On load it
 * places a progress bar inside the status bar and fills the text box through the same handler the
 * load button uses. Saving first requires UserSets.TestCn to pass and rejects strings that contain
 * Integrated Security=SSPI. It then encrypts the text with UserAes, writes it as CDATA into
 * DataBases.xml beside the executable, and updates UserSets.ConnectionString. A timer refreshes
 * the status panels and cycles the bar, and closing the form disposes the bar.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ADODB;

namespace CodeBuilder
{
	public class W_DataBaseSet : System.Windows.Forms.Form
	{
		/// <summary>
		/// Created in the Load handler and disposed on Closing; the timer checks it for null, so
		/// ticks outside that window leave it alone.
		/// </summary>
		private System.Windows.Forms.ProgressBar pb1 = null;
		private System.Windows.Forms.ToolTip Tp1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnTest;
		private System.Windows.Forms.Button btnGuide;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnLoad;
		private System.Windows.Forms.Button btnExit;
		private System.Windows.Forms.TextBox txtConStr;
		private System.Windows.Forms.StatusBar sb1;
		private System.Windows.Forms.StatusBarPanel sbp1;
		private System.Windows.Forms.StatusBarPanel sbp2;
		private System.Windows.Forms.StatusBarPanel sbp3;
		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;

		public W_DataBaseSet()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(W_DataBaseSet));
			this.Tp1 = new System.Windows.Forms.ToolTip(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.txtConStr = new System.Windows.Forms.TextBox();
			this.btnTest = new System.Windows.Forms.Button();
			this.btnGuide = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnLoad = new System.Windows.Forms.Button();
			this.btnExit = new System.Windows.Forms.Button();
			this.sb1 = new System.Windows.Forms.StatusBar();
			this.sbp1 = new System.Windows.Forms.StatusBarPanel();
			this.sbp2 = new System.Windows.Forms.StatusBarPanel();
			this.sbp3 = new System.Windows.Forms.StatusBarPanel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.sbp1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sbp2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sbp3)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.label1.Location = new System.Drawing.Point(16, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(118, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "数据库链接字符串：";
			this.Tp1.SetToolTip(this.label1, "请在右边的文本框架中输入数据库链接字符串！");
			// 
			// txtConStr
			// 
			this.txtConStr.Location = new System.Drawing.Point(144, 24);
			this.txtConStr.Multiline = true;
			this.txtConStr.Name = "txtConStr";
			this.txtConStr.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtConStr.Size = new System.Drawing.Size(488, 88);
			this.txtConStr.TabIndex = 1;
			this.txtConStr.Text = "";
			this.Tp1.SetToolTip(this.txtConStr, "请在这里输入数据库链接字符串！");
			// 
			// btnTest
			// 
			this.btnTest.Location = new System.Drawing.Point(16, 88);
			this.btnTest.Name = "btnTest";
			this.btnTest.Size = new System.Drawing.Size(120, 24);
			this.btnTest.TabIndex = 4;
			this.btnTest.Text = "测试数据库链接(&T)";
			this.Tp1.SetToolTip(this.btnTest, "单击本按钮将测试输入的数据库链接字符串是否正确，是否能正常链接上指定的数据库！");
			this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
			// 
			// btnGuide
			// 
			this.btnGuide.Location = new System.Drawing.Point(16, 56);
			this.btnGuide.Name = "btnGuide";
			this.btnGuide.Size = new System.Drawing.Size(120, 24);
			this.btnGuide.TabIndex = 5;
			this.btnGuide.Text = "数据库链接向导(&P)";
			this.Tp1.SetToolTip(this.btnGuide, "单击本按钮将弹出数据库链接属性对话框，来自动生成数据库链接字符串！");
			this.btnGuide.Click += new System.EventHandler(this.btnGuide_Click);
			// 
			// btnSave
			// 
			this.btnSave.Location = new System.Drawing.Point(145, 144);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(104, 32);
			this.btnSave.TabIndex = 1;
			this.btnSave.Text = "保存(&S)";
			this.Tp1.SetToolTip(this.btnSave, "保存数据库链接字符串到配置文件！");
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// btnLoad
			// 
			this.btnLoad.Location = new System.Drawing.Point(281, 144);
			this.btnLoad.Name = "btnLoad";
			this.btnLoad.Size = new System.Drawing.Size(104, 32);
			this.btnLoad.TabIndex = 2;
			this.btnLoad.Text = "读取(&L)";
			this.Tp1.SetToolTip(this.btnLoad, "读取配置文件中的数据库链接字符串！");
			this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
			// 
			// btnExit
			// 
			this.btnExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnExit.Location = new System.Drawing.Point(417, 144);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(104, 32);
			this.btnExit.TabIndex = 3;
			this.btnExit.Text = "返回(&X)";
			this.Tp1.SetToolTip(this.btnExit, "返回主窗口！");
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// sb1
			// 
			this.sb1.Location = new System.Drawing.Point(0, 185);
			this.sb1.Name = "sb1";
			this.sb1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																				   this.sbp1,
																				   this.sbp2,
																				   this.sbp3});
			this.sb1.ShowPanels = true;
			this.sb1.Size = new System.Drawing.Size(666, 22);
			this.sb1.SizingGrip = false;
			this.sb1.TabIndex = 4;
			this.Tp1.SetToolTip(this.sb1, "显示一些辅助信息！");
			// 
			// sbp1
			// 
			this.sbp1.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.sbp1.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.sbp1.Width = 222;
			// 
			// sbp2
			// 
			this.sbp2.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.sbp2.Width = 222;
			// 
			// sbp3
			// 
			this.sbp3.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.sbp3.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.sbp3.Width = 222;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.btnGuide);
			this.groupBox1.Controls.Add(this.btnTest);
			this.groupBox1.Controls.Add(this.txtConStr);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(648, 128);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "数据库链接字符串设置：";
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// W_DataBaseSet
			// 
			this.AcceptButton = this.btnSave;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.btnExit;
			this.ClientSize = new System.Drawing.Size(666, 207);
			this.Controls.Add(this.sb1);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.btnLoad);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "W_DataBaseSet";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "配置数据源";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.W_DataBaseSet_Closing);
			this.Load += new System.EventHandler(this.W_DataBaseSet_Load);
			((System.ComponentModel.ISupportInitialize)(this.sbp1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sbp2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sbp3)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Clearing the field after disposal makes any later timer tick skip the progress bar.
		/// </summary>
		private void W_DataBaseSet_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(pb1!=null)
			{
				pb1.Dispose();
			}
			pb1=null;			
		}

		private void btnExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void btnGuide_Click(object sender, System.EventArgs e)
		{
			try
			{
				string strDl=null;
				// A null or whitespace-only result leaves the existing text untouched.
				strDl=DBAccess.DataLinkStr.GetDataLinkStr(false);
				if(strDl!=null && strDl.Trim().Length>0)
				{
					txtConStr.Text=strDl;
				}
			}
			catch(Exception ex)
			{
				dalbeTia.Tools.GetFormatErrorText(ex);
			}
		}

		private void btnTest_Click(object sender, System.EventArgs e)
		{
			string str_Conn=null;
			
			str_Conn=txtConStr.Text;
			if(str_Conn==null || str_Conn.Trim().Length==0)
			{
				MessageBox.Show("数据库链接字符串不能为空！","系统提示！",MessageBoxButtons.OK ,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1 ,MessageBoxOptions.ServiceNotification | MessageBoxOptions.DefaultDesktopOnly);
				txtConStr.Focus();
				return;
			}

			
			UserSets.TestCn(str_Conn ,true);
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Panels 0 and 2 are rewritten on every tick. Panel 1 sits under pb1 and is never
			// given text, so its tooltip only copies its unchanged text.
			this.sb1.Panels[0].Text="当前时间："+DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ")+dalbeTia.Tools.GetDayOfWeek(DateTime.Now);
			this.sb1.Panels[2].Text= "操作系统已运行" + dalbeTia.Tools.GetWindowTimes()+ " " + dalbeTia.Tools.GetAnimal(DateTime.Now) + "年";

			this.sb1.Panels[0].ToolTipText=this.sb1.Panels[0].Text;
			this.sb1.Panels[1].ToolTipText=this.sb1.Panels[1].Text;
			this.sb1.Panels[2].ToolTipText=this.sb1.Panels[2].Text;

			if(pb1!=null)
			{
				// Advances one step per tick up to Maximum, then wraps; with Maximum 100, 99 goes
				// to 100, and the next tick resets it to 0.
				if(pb1.Value<pb1.Maximum)
				{
					pb1.Value=pb1.Value+1;
				}
				else
				{
					pb1.Value=0;
				}
				Tp1.SetToolTip(this.pb1,"当前进度条数值"+pb1.Value.ToString()+"！");
			}

		
		}

		private void W_DataBaseSet_Load(object sender, System.EventArgs e)
		{
			pb1 = new ProgressBar();
			if(pb1!=null)
			{
				pb1.Maximum = 100;    
				pb1.Minimum = 0;    
				pb1.Step = 1;  
				pb1.Name = "pb1";
				SetPbSize();
				// Positioned over the middle panel: its left edge is sbp1's width and its width is
				// sbp2's (222 each at design time).
				this.sb1.Controls.AddRange(new Control[] {this.pb1});
			}

			// Reuses the load handler, so the box shows the saved string on open, and a null
			// result shows the failure message.
			this.btnLoad_Click(sender,e);
		}

		private void SetPbSize()
		{
			if(pb1 != null)
			{
				pb1.Left = this.sbp1.Width;  
				pb1.Width = this.sbp2.Width; 
			}
		}

		private void btnLoad_Click(object sender, System.EventArgs e)
		{
			string strTemp=null;
			try
			{
				strTemp=UserSets.LoadSet();
				if(strTemp==null)
				{
					dalbeTia.Tools.Msgboxs("从配置文件中读取数据库链接字符串失败！","读取失败！");
					return;
				}
				txtConStr.Text=strTemp;
			}
			catch(Exception ex)
			{
				dalbeTia.Tools.GetFormatErrorText(ex);
			}	
			finally
			{
				strTemp=null;
			}
		}
		private void btnSave_Click(object sender, System.EventArgs e)
		{
            // The connection test runs on the raw text before the empty-text check below.
            if (!UserSets.TestCn(txtConStr.Text, false))
			{
				return;
			}

			string strSa = "Integrated Security=SSPI";
			// Both sides are upper-cased, so the match ignores case; "integrated security=sspi" is
			// rejected too.
			if(this.txtConStr.Text.ToUpper().IndexOf(strSa.ToUpper()) != -1)
			{				
				dalbeTia.Tools.Msgboxs("禁止使用Windows身份验证方式登录SQL SERVER数据，如果这么做将导致无法生成JAVA代码！"
					,"提示！",MessageBoxIcon.Warning);
				return;
			}

			string Str_XmlFile="";
			System.Xml.XmlTextWriter objXtw=null;
			string strTemp=null;

			try
			{
				if(this.txtConStr.Text=="")
				{
					dalbeTia.Tools.Msgboxs("请输入数据库连接字符串！","保存失败！");
					this.txtConStr.Focus();
					return;
				}

				Str_XmlFile=System.Windows.Forms.Application.StartupPath;
				Str_XmlFile=Str_XmlFile.Trim();
				if(Str_XmlFile==null || Str_XmlFile=="")
				{
					dalbeTia.Tools.Msgboxs("获取当前程序工作目录失败！","保存失败！",MessageBoxIcon.Error);
					return;
				}
				if(!System.IO.Directory.Exists(Str_XmlFile))
				{
					dalbeTia.Tools.Msgboxs("当前程序工作目录不存在！","保存失败！",MessageBoxIcon.Error);
					return;
				}
				// A backslash is added only when missing, so "C:\App" becomes
				// "C:\App\DataBases.xml".
				if(Str_XmlFile.Substring(Str_XmlFile.Length-1,1)!="\\")
				{
					Str_XmlFile=Str_XmlFile+"\\";
				}
				Str_XmlFile=Str_XmlFile+"DataBases.xml";
			
				// Each save leaves the file read-only, hidden and system, so the attributes are
				// reset to Normal before it is overwritten.
				if(System.IO.File.Exists(Str_XmlFile))
				{
					System.IO.File.SetAttributes(Str_XmlFile,System.IO.FileAttributes.Normal);
				}

				// UserSets.PWD is the key; only the encrypted text reaches the file.
				strTemp=UserAes.Encrypt(this.txtConStr.Text, UserSets.PWD);

				objXtw = new System.Xml.XmlTextWriter(Str_XmlFile,System.Text.Encoding.Default);
				objXtw.Formatting = System.Xml.Formatting.Indented;
				objXtw.WriteStartDocument();
				objXtw.WriteStartElement("configuration");
				objXtw.WriteStartElement("appSettings");
				objXtw.WriteStartElement("ConnectionString");
				objXtw.WriteCData(strTemp.ToString());
				objXtw.WriteEndElement();
				objXtw.WriteEndElement();
				objXtw.WriteEndElement();
				objXtw.WriteEndDocument();

                // Reached only when every write step finished without throwing.
                UserSets.ConnectionString = this.txtConStr.Text;
			}
			catch(Exception ex)
			{
				dalbeTia.Tools.GetFormatErrorText(ex);
			}
			finally
			{
				if(objXtw != null)
				{
					objXtw.Close();
				}
				objXtw=null;

				// Runs even after a failed write, re-applying the read-only, hidden and system
				// flags whenever the file exists.
				if(System.IO.File.Exists(Str_XmlFile))
				{
					System.IO.File.SetAttributes(Str_XmlFile,System.IO.FileAttributes.ReadOnly | System.IO.FileAttributes.System | System.IO.FileAttributes.Hidden);
				}
			}
		}
	}
}
