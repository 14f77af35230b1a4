/*
 * Main window of a generator that reads a SQL Server table's structure and produces entity,
 * sqlMap, sqlMapConfig and C# control-class source. Choosing a table list mode fills lbTables from
 * sysobjects. Choosing a table loads its structure into tablestruct and its columns into lv1, each
 * item tagged with the upper-cased column name that keys tablestruct. cboMode selects which
 * SearchInfos flag the checkboxes show and edit, and the filling flag stops programmatic checks
 * from being written back. Each generate button builds an AutoCode from the form fields and
 * tablestruct, shows the result and keeps it in files under its target file name; Save writes
 * every kept file beneath the chosen folder.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using dalbeTia;
using DBAccess;

namespace CodeBuilder
{
	/// <summary>
	/// 代码生成器主窗口
	/// </summary>
	public class W_Main : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ToolTip Tp1;
		private System.Windows.Forms.Button btnDataBase;
		private System.Windows.Forms.Button btnAbout;
		private System.Windows.Forms.ComboBox cboShow;
		private System.Windows.Forms.ListBox lbTables;
		private System.Windows.Forms.ComboBox cboMode;
		private System.Windows.Forms.ListView lv1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.Button btnAll;
		private System.Windows.Forms.Button btnNone;
		private System.Windows.Forms.Button btnInvert;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox txtEntity;
		private System.Windows.Forms.TextBox txtEntityRemark;
		private System.Windows.Forms.TextBox txtCortrol;
		private System.Windows.Forms.TextBox txtCortrolRemark;
		private System.Windows.Forms.TextBox txtNamespace;
		private System.Windows.Forms.TextBox txtNamespaceRemark;
		private System.Windows.Forms.CheckBox chkSelect;
		private System.Windows.Forms.CheckBox chkInsert;
		private System.Windows.Forms.CheckBox chkUpdate;
		private System.Windows.Forms.CheckBox chkDelete;
		private System.Windows.Forms.ComboBox cboLanguage;
		private System.Windows.Forms.Button btnEntity;
		private System.Windows.Forms.Button btnSqlMap;
		private System.Windows.Forms.Button btnSqlMapConfig;
		private System.Windows.Forms.Button btnCortrol;
		private System.Windows.Forms.TextBox txtPath;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.TextBox txtCode;
		private System.Windows.Forms.StatusBar sb1;
		private System.Windows.Forms.StatusBarPanel sbp1;
		private System.Windows.Forms.StatusBarPanel sbp2;
		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// 当前表的结构（MCodes.tablestruct）
		/// </summary>
		private Hashtable tablestruct = null;
		/// <summary>
		/// 已生成的代码：文件名 → 内容
		/// </summary>
		private Hashtable files = new Hashtable();
		/// <summary>
		/// 正在按模式填写复选框时为真
		/// </summary>
		private bool filling = false;
		/// <summary>
		/// 状态栏滚动文本
		/// </summary>
		private RollTitle roll = new RollTitle("欢迎使用C#.NET,JAVA代码生成器 V1.0！");

		public W_Main()
		{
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(W_Main));
			this.Tp1 = new System.Windows.Forms.ToolTip(this.components);
			this.btnDataBase = new System.Windows.Forms.Button();
			this.btnAbout = new System.Windows.Forms.Button();
			this.cboShow = new System.Windows.Forms.ComboBox();
			this.lbTables = new System.Windows.Forms.ListBox();
			this.cboMode = new System.Windows.Forms.ComboBox();
			this.lv1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.btnAll = new System.Windows.Forms.Button();
			this.btnNone = new System.Windows.Forms.Button();
			this.btnInvert = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.txtEntity = new System.Windows.Forms.TextBox();
			this.txtEntityRemark = new System.Windows.Forms.TextBox();
			this.txtCortrol = new System.Windows.Forms.TextBox();
			this.txtCortrolRemark = new System.Windows.Forms.TextBox();
			this.txtNamespace = new System.Windows.Forms.TextBox();
			this.txtNamespaceRemark = new System.Windows.Forms.TextBox();
			this.chkSelect = new System.Windows.Forms.CheckBox();
			this.chkInsert = new System.Windows.Forms.CheckBox();
			this.chkUpdate = new System.Windows.Forms.CheckBox();
			this.chkDelete = new System.Windows.Forms.CheckBox();
			this.cboLanguage = new System.Windows.Forms.ComboBox();
			this.btnEntity = new System.Windows.Forms.Button();
			this.btnSqlMap = new System.Windows.Forms.Button();
			this.btnSqlMapConfig = new System.Windows.Forms.Button();
			this.btnCortrol = new System.Windows.Forms.Button();
			this.txtPath = new System.Windows.Forms.TextBox();
			this.btnSave = new System.Windows.Forms.Button();
			this.txtCode = new System.Windows.Forms.TextBox();
			this.sb1 = new System.Windows.Forms.StatusBar();
			this.sbp1 = new System.Windows.Forms.StatusBarPanel();
			this.sbp2 = new System.Windows.Forms.StatusBarPanel();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.sbp1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sbp2)).BeginInit();
			this.SuspendLayout();
			// 
			// btnDataBase
			// 
			this.btnDataBase.Location = new System.Drawing.Point(8, 8);
			this.btnDataBase.Name = "btnDataBase";
			this.btnDataBase.Size = new System.Drawing.Size(104, 24);
			this.btnDataBase.TabIndex = 0;
			this.btnDataBase.Text = "配置数据源(&D)";
			this.Tp1.SetToolTip(this.btnDataBase, "设置数据库链接字符串！");
			this.btnDataBase.Click += new System.EventHandler(this.btnDataBase_Click);
			// 
			// btnAbout
			// 
			this.btnAbout.Location = new System.Drawing.Point(120, 8);
			this.btnAbout.Name = "btnAbout";
			this.btnAbout.Size = new System.Drawing.Size(104, 24);
			this.btnAbout.TabIndex = 1;
			this.btnAbout.Text = "关于(&A)";
			this.btnAbout.Click += new System.EventHandler(this.btnAbout_Click);
			// 
			// cboShow
			// 
			this.cboShow.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboShow.Items.AddRange(new object[] {"仅显示用户表", "仅显示系统表", "顺序显示"});
			this.cboShow.Location = new System.Drawing.Point(8, 40);
			this.cboShow.Name = "cboShow";
			this.cboShow.Size = new System.Drawing.Size(216, 22);
			this.cboShow.TabIndex = 2;
			this.Tp1.SetToolTip(this.cboShow, "数据表显示模式！");
			this.cboShow.SelectedIndexChanged += new System.EventHandler(this.cboShow_SelectedIndexChanged);
			// 
			// lbTables
			// 
			this.lbTables.Location = new System.Drawing.Point(8, 68);
			this.lbTables.Name = "lbTables";
			this.lbTables.Size = new System.Drawing.Size(216, 420);
			this.lbTables.TabIndex = 3;
			this.Tp1.SetToolTip(this.lbTables, "选择要生成代码的数据表！");
			this.lbTables.SelectedIndexChanged += new System.EventHandler(this.lbTables_SelectedIndexChanged);
			// 
			// cboMode
			// 
			this.cboMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboMode.Items.AddRange(new object[] {"浏览字段", "浏览条件", "修改字段", "修改条件", "添加字段", "删除条件"});
			this.cboMode.Location = new System.Drawing.Point(232, 8);
			this.cboMode.Name = "cboMode";
			this.cboMode.Size = new System.Drawing.Size(120, 22);
			this.cboMode.TabIndex = 4;
			this.Tp1.SetToolTip(this.cboMode, "选择操作模式后，勾选该模式下使用的字段！");
			this.cboMode.SelectedIndexChanged += new System.EventHandler(this.cboMode_SelectedIndexChanged);
			// 
			// btnAll
			// 
			this.btnAll.Location = new System.Drawing.Point(360, 8);
			this.btnAll.Name = "btnAll";
			this.btnAll.Size = new System.Drawing.Size(64, 24);
			this.btnAll.TabIndex = 5;
			this.btnAll.Text = "全选";
			this.btnAll.Click += new System.EventHandler(this.btnAll_Click);
			// 
			// btnNone
			// 
			this.btnNone.Location = new System.Drawing.Point(432, 8);
			this.btnNone.Name = "btnNone";
			this.btnNone.Size = new System.Drawing.Size(64, 24);
			this.btnNone.TabIndex = 6;
			this.btnNone.Text = "全不选";
			this.btnNone.Click += new System.EventHandler(this.btnNone_Click);
			// 
			// btnInvert
			// 
			this.btnInvert.Location = new System.Drawing.Point(504, 8);
			this.btnInvert.Name = "btnInvert";
			this.btnInvert.Size = new System.Drawing.Size(64, 24);
			this.btnInvert.TabIndex = 7;
			this.btnInvert.Text = "反选";
			this.btnInvert.Click += new System.EventHandler(this.btnInvert_Click);
			// 
			// lv1
			// 
			this.lv1.CheckBoxes = true;
			this.lv1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																				   this.columnHeader1,
																				   this.columnHeader2,
																				   this.columnHeader3,
																				   this.columnHeader4});
			this.lv1.FullRowSelect = true;
			this.lv1.GridLines = true;
			this.lv1.Location = new System.Drawing.Point(232, 40);
			this.lv1.Name = "lv1";
			this.lv1.Size = new System.Drawing.Size(560, 160);
			this.lv1.TabIndex = 8;
			this.lv1.View = System.Windows.Forms.View.Details;
			this.lv1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lv1_ItemCheck);
			this.lv1.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lv1_ColumnClick);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "字段名";
			this.columnHeader1.Width = 140;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "数据类型";
			this.columnHeader2.Width = 100;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "长度";
			this.columnHeader3.Width = 60;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "字段说明";
			this.columnHeader4.Width = 220;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(232, 212);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 20);
			this.label1.Text = "实体类名/注释：";
			// 
			// txtEntity
			// 
			this.txtEntity.Location = new System.Drawing.Point(336, 208);
			this.txtEntity.Name = "txtEntity";
			this.txtEntity.Size = new System.Drawing.Size(150, 21);
			this.txtEntity.TabIndex = 9;
			// 
			// txtEntityRemark
			// 
			this.txtEntityRemark.Location = new System.Drawing.Point(496, 208);
			this.txtEntityRemark.Name = "txtEntityRemark";
			this.txtEntityRemark.Size = new System.Drawing.Size(296, 21);
			this.txtEntityRemark.TabIndex = 10;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(232, 240);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(96, 20);
			this.label2.Text = "控制类名/注释：";
			// 
			// txtCortrol
			// 
			this.txtCortrol.Location = new System.Drawing.Point(336, 236);
			this.txtCortrol.Name = "txtCortrol";
			this.txtCortrol.Size = new System.Drawing.Size(150, 21);
			this.txtCortrol.TabIndex = 11;
			// 
			// txtCortrolRemark
			// 
			this.txtCortrolRemark.Location = new System.Drawing.Point(496, 236);
			this.txtCortrolRemark.Name = "txtCortrolRemark";
			this.txtCortrolRemark.Size = new System.Drawing.Size(296, 21);
			this.txtCortrolRemark.TabIndex = 12;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(232, 268);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(96, 20);
			this.label3.Text = "命名空间/注释：";
			// 
			// txtNamespace
			// 
			this.txtNamespace.Location = new System.Drawing.Point(336, 264);
			this.txtNamespace.Name = "txtNamespace";
			this.txtNamespace.Size = new System.Drawing.Size(150, 21);
			this.txtNamespace.TabIndex = 13;
			// 
			// txtNamespaceRemark
			// 
			this.txtNamespaceRemark.Location = new System.Drawing.Point(496, 264);
			this.txtNamespaceRemark.Name = "txtNamespaceRemark";
			this.txtNamespaceRemark.Size = new System.Drawing.Size(296, 21);
			this.txtNamespaceRemark.TabIndex = 14;
			// 
			// chkSelect
			// 
			this.chkSelect.Checked = true;
			this.chkSelect.Location = new System.Drawing.Point(232, 292);
			this.chkSelect.Name = "chkSelect";
			this.chkSelect.Size = new System.Drawing.Size(64, 20);
			this.chkSelect.TabIndex = 15;
			this.chkSelect.Text = "查询";
			// 
			// chkInsert
			// 
			this.chkInsert.Checked = true;
			this.chkInsert.Location = new System.Drawing.Point(304, 292);
			this.chkInsert.Name = "chkInsert";
			this.chkInsert.Size = new System.Drawing.Size(64, 20);
			this.chkInsert.TabIndex = 16;
			this.chkInsert.Text = "插入";
			// 
			// chkUpdate
			// 
			this.chkUpdate.Checked = true;
			this.chkUpdate.Location = new System.Drawing.Point(376, 292);
			this.chkUpdate.Name = "chkUpdate";
			this.chkUpdate.Size = new System.Drawing.Size(64, 20);
			this.chkUpdate.TabIndex = 17;
			this.chkUpdate.Text = "更新";
			// 
			// chkDelete
			// 
			this.chkDelete.Checked = true;
			this.chkDelete.Location = new System.Drawing.Point(448, 292);
			this.chkDelete.Name = "chkDelete";
			this.chkDelete.Size = new System.Drawing.Size(64, 20);
			this.chkDelete.TabIndex = 18;
			this.chkDelete.Text = "删除";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(528, 294);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(64, 20);
			this.label4.Text = "编程语言：";
			// 
			// cboLanguage
			// 
			this.cboLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboLanguage.Items.AddRange(new object[] {"C#", "Java"});
			this.cboLanguage.Location = new System.Drawing.Point(600, 290);
			this.cboLanguage.Name = "cboLanguage";
			this.cboLanguage.Size = new System.Drawing.Size(80, 22);
			this.cboLanguage.TabIndex = 19;
			// 
			// btnEntity
			// 
			this.btnEntity.Location = new System.Drawing.Point(232, 320);
			this.btnEntity.Name = "btnEntity";
			this.btnEntity.Size = new System.Drawing.Size(104, 24);
			this.btnEntity.TabIndex = 20;
			this.btnEntity.Text = "生成实体类(&E)";
			this.btnEntity.Click += new System.EventHandler(this.btnEntity_Click);
			// 
			// btnSqlMap
			// 
			this.btnSqlMap.Location = new System.Drawing.Point(344, 320);
			this.btnSqlMap.Name = "btnSqlMap";
			this.btnSqlMap.Size = new System.Drawing.Size(104, 24);
			this.btnSqlMap.TabIndex = 21;
			this.btnSqlMap.Text = "生成sqlMap(&M)";
			this.btnSqlMap.Click += new System.EventHandler(this.btnSqlMap_Click);
			// 
			// btnSqlMapConfig
			// 
			this.btnSqlMapConfig.Location = new System.Drawing.Point(456, 320);
			this.btnSqlMapConfig.Name = "btnSqlMapConfig";
			this.btnSqlMapConfig.Size = new System.Drawing.Size(120, 24);
			this.btnSqlMapConfig.TabIndex = 22;
			this.btnSqlMapConfig.Text = "sqlMapConfig(&G)";
			this.btnSqlMapConfig.Click += new System.EventHandler(this.btnSqlMapConfig_Click);
			// 
			// btnCortrol
			// 
			this.btnCortrol.Location = new System.Drawing.Point(584, 320);
			this.btnCortrol.Name = "btnCortrol";
			this.btnCortrol.Size = new System.Drawing.Size(104, 24);
			this.btnCortrol.TabIndex = 23;
			this.btnCortrol.Text = "生成C#控制类(&C)";
			this.btnCortrol.Click += new System.EventHandler(this.btnCortrol_Click);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(232, 356);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(96, 20);
			this.label5.Text = "保存到文件夹：";
			// 
			// txtPath
			// 
			this.txtPath.Location = new System.Drawing.Point(336, 352);
			this.txtPath.Name = "txtPath";
			this.txtPath.Size = new System.Drawing.Size(344, 21);
			this.txtPath.TabIndex = 24;
			// 
			// btnSave
			// 
			this.btnSave.Location = new System.Drawing.Point(688, 350);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(104, 24);
			this.btnSave.TabIndex = 25;
			this.btnSave.Text = "保存(&S)";
			this.Tp1.SetToolTip(this.btnSave, "把生成的代码保存到指定的文件夹！");
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// txtCode
			// 
			this.txtCode.Location = new System.Drawing.Point(232, 380);
			this.txtCode.Multiline = true;
			this.txtCode.Name = "txtCode";
			this.txtCode.ReadOnly = true;
			this.txtCode.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtCode.Size = new System.Drawing.Size(560, 108);
			this.txtCode.TabIndex = 26;
			this.txtCode.WordWrap = false;
			// 
			// sb1
			// 
			this.sb1.Location = new System.Drawing.Point(0, 496);
			this.sb1.Name = "sb1";
			this.sb1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																				   this.sbp1,
																				   this.sbp2});
			this.sb1.ShowPanels = true;
			this.sb1.Size = new System.Drawing.Size(800, 22);
			this.sb1.SizingGrip = false;
			this.sb1.TabIndex = 27;
			// 
			// sbp1
			// 
			this.sbp1.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.sbp1.Width = 400;
			// 
			// sbp2
			// 
			this.sbp2.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.sbp2.Width = 400;
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 300;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// W_Main
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(800, 518);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.btnDataBase, this.btnAbout, this.cboShow, this.lbTables, this.cboMode,
				this.btnAll, this.btnNone, this.btnInvert, this.lv1,
				this.label1, this.txtEntity, this.txtEntityRemark,
				this.label2, this.txtCortrol, this.txtCortrolRemark,
				this.label3, this.txtNamespace, this.txtNamespaceRemark,
				this.chkSelect, this.chkInsert, this.chkUpdate, this.chkDelete, this.label4, this.cboLanguage,
				this.btnEntity, this.btnSqlMap, this.btnSqlMapConfig, this.btnCortrol,
				this.label5, this.txtPath, this.btnSave, this.txtCode, this.sb1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "W_Main";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "C#.NET,JAVA代码生成器 V1.0";
			this.Load += new System.EventHandler(this.W_Main_Load);
			((System.ComponentModel.ISupportInitialize)(this.sbp1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sbp2)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void W_Main_Load(object sender, System.EventArgs e)
		{
			// Settings must be loaded before the combo boxes are set, because the cboShow
			// assignment below reads ShowTableFlag and lists tables using ConnectionString.
			UserSets.LoadSet();
			// FillChecks, raised by this change, does nothing yet because tablestruct is still
			// null.
			this.cboMode.SelectedIndex = (int)FillListViewEnum.selectshow;
			this.cboLanguage.SelectedIndex = (int)cLanguages.CS;
			// 选中显示模式时列出数据表
			this.cboShow.SelectedIndex = UserSets.ShowTableFlag - 1;
		}

		/// <summary>
		/// 按 UserSets.ShowTableFlag 列出当前链接的数据表
		/// </summary>
		private void ListTables()
		{
			DBSql cn = null;
			DataSet ds = null;
			// Clearing the table list, the columns and tablestruct first means an unconfigured or
			// failed listing leaves no stale table behind for generation.
			this.lbTables.Items.Clear();
			this.lv1.Items.Clear();
			this.tablestruct = null;
			if (UserSets.ConnectionString == null || UserSets.ConnectionString.Trim() == "")
			{
				this.sbp2.Text = "请先配置数据源！";
				return;
			}
			try
			{
				cn = new DBSql(UserSets.ConnectionString);
				if (!cn.Open(true))
				{
					this.sbp2.Text = "无法与指定的数据库建立链接！";
					return;
				}
				// Flag 1 lists user tables (xtype U), 2 lists system tables (S), and any other
				// value lists both; ordering by xtype desc puts U before S.
				switch (UserSets.ShowTableFlag)
				{
					case 1:
						ds = cn.GetDataSet("select name from sysobjects where xtype='U' order by name", false);
						break;
					case 2:
						ds = cn.GetDataSet("select name from sysobjects where xtype='S' order by name", false);
						break;
					default:
						ds = cn.GetDataSet("select name from sysobjects where xtype in ('U','S') order by xtype desc,name", false);
						break;
				}
				foreach (DataRow dr in ds.Tables[0].Rows)
				{
					this.lbTables.Items.Add(dr[0].ToString().Trim());
				}
				this.sbp2.Text = "共有" + this.lbTables.Items.Count.ToString() + "个数据表";
			}
			catch (Exception ex)
			{
				// The error goes to Tools.GetFormatErrorText, and any names added before it stay
				// in the list.
				Tools.GetFormatErrorText(ex);
			}
			finally
			{
				// Runs on every path, including the early returns, so the connection is closed.
				if (cn != null) cn.Close(true);
				cn = null;
			}
		}

		private void cboShow_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Index 0, 1, 2 maps to flag 1, 2, 3, the inverse of the mapping in W_Main_Load.
			UserSets.ShowTableFlag = this.cboShow.SelectedIndex + 1;
			ListTables();
		}

		private void btnDataBase_Click(object sender, System.EventArgs e)
		{
			W_DataBaseSet f = new W_DataBaseSet();
			f.ShowDialog(this);
			f.Dispose();
			// Tables are listed again only when UserSets.Modification reports that the dialog
			// changed the settings.
			if (UserSets.Modification)
			{
				ListTables();
			}
		}

		private void btnAbout_Click(object sender, System.EventArgs e)
		{
			W_About f = new W_About();
			f.ShowDialog(this);
			f.Dispose();
		}

		private void lbTables_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string tablename = this.lbTables.Text;
			DataColumnCollection dcc = null;
			this.lv1.Items.Clear();
			this.tablestruct = null;
			if (tablename == null || tablename.Trim() == "") return;
			try
			{
				// Each AutoCode call gets its own DBSql built from the same connection string.
				this.tablestruct = AutoCode.GetSqlServerTableInfo(new DBSql(UserSets.ConnectionString), tablename, true);
				if (AutoCode.HasIndexs(new DBSql(UserSets.ConnectionString), tablename, true))
					this.sbp2.Text = "数据表" + tablename + "有主键";
				else
					this.sbp2.Text = "数据表" + tablename + "没有主键";
				dcc = AutoCode.GetSqlServerTableColumns(new DBSql(UserSets.ConnectionString), tablename, true);
				if (this.tablestruct == null || dcc == null) return;
				this.lv1.BeginUpdate();
				foreach (DataColumn dc in dcc)
				{
					// tablestruct is keyed by the trimmed, upper-cased column name, so a column
					// named UserId is looked up as USERID; columns with no entry are skipped.
					Tableinfo info = (Tableinfo)this.tablestruct[dc.ColumnName.Trim().ToUpper()];
					if (info == null) continue;
					ListViewItem item = this.lv1.Items.Add(info.Name);
					item.SubItems.Add(info.Types);
					item.SubItems.Add(info.Lens.ToString());
					item.SubItems.Add(info.Remarks.remark);
					// The key is kept in Tag, so FillChecks and lv1_ItemCheck find the same
					// Tableinfo without relying on the item's position.
					item.Tag = dc.ColumnName.Trim().ToUpper();
				}
				this.lv1.EndUpdate();
				// Checkboxes are filled for the current cboMode only after every item exists.
				FillChecks();
			}
			catch (Exception ex)
			{
				Tools.GetFormatErrorText(ex);
			}
		}

		/// <summary>
		/// 按当前模式，用每个字段的 SearchInfos 填写复选框
		/// </summary>
		private void FillChecks()
		{
			if (this.tablestruct == null) return;
			// Setting item.Checked raises lv1_ItemCheck, and this flag makes that handler ignore
			// the change, so switching modes never rewrites SearchInfos.
			this.filling = true;
			try
			{
				foreach (ListViewItem item in this.lv1.Items)
				{
					SearchInfos si = ((Tableinfo)this.tablestruct[item.Tag]).IsSearch;
					// The cast assumes cboMode's six items follow FillListViewEnum's order;
					// deleteshow maps to the deleteparameter flag.
					switch ((FillListViewEnum)this.cboMode.SelectedIndex)
					{
						case FillListViewEnum.selectshow: item.Checked = si.selectshow; break;
						case FillListViewEnum.selectp: item.Checked = si.selectparameter; break;
						case FillListViewEnum.updateshow: item.Checked = si.updateshow; break;
						case FillListViewEnum.updatep: item.Checked = si.updateparameter; break;
						case FillListViewEnum.insertshow: item.Checked = si.insertshow; break;
						case FillListViewEnum.deleteshow: item.Checked = si.deleteparameter; break;
					}
				}
			}
			finally
			{
				// Reset in finally, so an exception cannot leave later user clicks ignored.
				this.filling = false;
			}
		}

		private void cboMode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			FillChecks();
		}

		private void lv1_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// Ignored while FillChecks is setting boxes, and before any table is loaded.
			if (this.filling || this.tablestruct == null) return;
			Tableinfo info = (Tableinfo)this.tablestruct[this.lv1.Items[e.Index].Tag];
			if (info == null) return;
			SearchInfos si = info.IsSearch;
			// ItemCheck fires before the box changes, so the new state comes from NewValue rather
			// than item.Checked.
			bool v = e.NewValue == CheckState.Checked;
			switch ((FillListViewEnum)this.cboMode.SelectedIndex)
			{
				case FillListViewEnum.selectshow: si.selectshow = v; break;
				case FillListViewEnum.selectp: si.selectparameter = v; break;
				case FillListViewEnum.updateshow: si.updateshow = v; break;
				case FillListViewEnum.updatep: si.updateparameter = v; break;
				case FillListViewEnum.insertshow: si.insertshow = v; break;
				case FillListViewEnum.deleteshow: si.deleteparameter = v; break;
			}
			// Stores the edited flags back on the column's Tableinfo, so later generation sees
			// them.
			info.IsSearch = si;
		}

		private void lv1_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			Tools.ListViewSort(this.lv1, e);
		}

		private void btnAll_Click(object sender, System.EventArgs e)
		{
			Tools.LVSelect(this.lv1, lvopenum.cSelectAll);
		}

		private void btnNone_Click(object sender, System.EventArgs e)
		{
			Tools.LVSelect(this.lv1, lvopenum.cNotSelectAll);
		}

		private void btnInvert_Click(object sender, System.EventArgs e)
		{
			Tools.LVSelect(this.lv1, lvopenum.cAnglophobia);
		}

		/// <summary>
		/// 用界面上的设置建立代码生成器；设置不完整时返回 null（CheckValue 已提示）
		/// </summary>
		private AutoCode GetAutoCode()
		{
			AutoCode ac = new AutoCode();
			try
			{
				// MCodes receives the selected table, the name and remark fields, the four
				// operation checkboxes and tablestruct, including the flags edited through lv1.
				ac.MC = new MCodes(this.lbTables.Text, this.txtEntity.Text, this.txtEntityRemark.Text,
					this.txtCortrol.Text, this.txtCortrolRemark.Text, this.txtNamespace.Text, this.txtNamespaceRemark.Text,
					this.chkSelect.Checked, this.chkInsert.Checked, this.chkUpdate.Checked, this.chkDelete.Checked,
					this.tablestruct, new DBSql(UserSets.ConnectionString));
				return ac;
			}
			catch (Exception)
			{
				// Any exception while building MCodes ends here, and each generate button then
				// returns without output.
				return null;
			}
		}

		/// <summary>
		/// 显示生成的代码，并记下它要保存的文件名
		/// </summary>
		private void ShowCode(string filename, string code)
		{
			this.txtCode.Text = code;
			// Blank output is shown but not kept, so an earlier version of the same file stays in
			// files.
			if (code != null && code.Trim() != "")
			{
				// Entries are keyed by target file name, so generating the same file again
				// replaces the earlier entry.
				this.files[filename] = code;
			}
		}

		private void btnEntity_Click(object sender, System.EventArgs e)
		{
			AutoCode ac = GetAutoCode();
			if (ac == null) return;
			cLanguages cl = (cLanguages)this.cboLanguage.SelectedIndex;
			// The extension follows cboLanguage: entity name Users gives Users.cs for C# and
			// Users.java for Java.
			ShowCode(ac.MC.entityname.Trim() + (cl == cLanguages.CS ? ".cs" : ".java"), ac.MakeEntityCode(cl, true, false));
		}

		private void btnSqlMap_Click(object sender, System.EventArgs e)
		{
			AutoCode ac = GetAutoCode();
			if (ac == null) return;
			// sqlMapConfig 引用的位置：命名空间/dao/实体类名.xml
			ShowCode(ac.MC.namespacename.Trim() + "\\dao\\" + ac.MC.entityname.Trim() + ".xml", ac.MakeCortrolCodeJava(true, false, false));
		}

		private void btnSqlMapConfig_Click(object sender, System.EventArgs e)
		{
			AutoCode ac = GetAutoCode();
			if (ac == null) return;
			// The name is fixed, so each new sqlMapConfig replaces the previous one in files.
			ShowCode("sqlMapConfig.xml", ac.MakeCortrolCodeJava(true, false, true));
		}

		private void btnCortrol_Click(object sender, System.EventArgs e)
		{
			AutoCode ac = GetAutoCode();
			if (ac == null) return;
			// Saved with a .cs extension whatever cboLanguage says.
			ShowCode(ac.MC.cortrolname.Trim() + ".cs", ac.MakeCortrolCodeCS(true));
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			string path = this.txtPath.Text;
			if (this.files.Count < 1)
			{
				Tools.Msgboxs("请先生成代码！", "系统提示！");
				return;
			}
			// The folder must be non-empty and creatable through Tools.MkDir before anything is
			// written.
			if (Tools.IsNull(path, true) || !Tools.MkDir(path, true, true))
			{
				Tools.Msgboxs("请输入有效的文件夹！", "保存失败！", MessageBoxIcon.Warning);
				return;
			}
			path = Tools.Addstr(path, true, true);
			foreach (string name in this.files.Keys)
			{
				// Names that contain a backslash get their subfolder created first; for example,
				// demo\dao\Users.xml creates the folder demo\dao under the path. A failed folder
				// or write stops the loop and skips the status message, and files already written
				// stay on disk.
				if (name.LastIndexOf("\\") != -1 && !Tools.MkDir(path + name.Substring(0, name.LastIndexOf("\\")), true, true)) return;
				if (!Tools.WriteTxt(path + name, (string)this.files[name], true, true)) return;
			}
			// files is not cleared after saving, so a later Save writes these files again.
			this.sbp2.Text = "已保存" + this.files.Count.ToString() + "个文件到" + path;
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Every 300 ms the status bar shows the next text from roll.
			this.sbp1.Text = this.roll.GetStr();
		}
	}
}
