using System;

namespace DBAccess
{
	/// <summary>
	/// 数据表字段说明信息
	/// </summary>
	public struct FieldSay
	{
		/// <summary>
		/// 备注信息(中文名称或者简介)
		/// </summary>
		public string remark;

		/// <summary>
		/// 备注表名称(略过Code字段)
		/// </summary>
		public string cname;

		/// <summary>
		/// 初始化remark的值
		/// </summary>
		/// <param name="remark">备注信息(中文名称或者简介)</param>
		/// <param name="cname">备注表名称(略过Code字段)</param>
		public FieldSay(string remark,string cname)
		{
			this.remark=remark;
			this.cname=cname;
		}
	}

    /// <summary>
    /// 用于记录每个字段是否让用户可选
    /// </summary>
    public struct SearchInfos
    {
        /// <summary>
        /// 浏览模式下是否让用户选择
        /// </summary>
        public bool selectshow;

        /// <summary>
        /// 浏览模式是否让用户根据此字段查询
        /// </summary>
        public bool selectparameter;

        /// <summary>
        /// 修改模式下是否让用户选择
        /// </summary>
        public bool updateshow;

        /// <summary>
        /// 修改模式是否让用户根据此字段查询
        /// </summary>
        public bool updateparameter;

        /// <summary>
        /// 添加模式下是否让用户选择
        /// </summary>
        public bool insertshow;

        /// <summary>
        /// 删除模式是否让用户根据此字段查询
        /// </summary>
        public bool deleteparameter;

        /// <summary>
        /// 初始哈每个字段在那些操作模式下可选
        /// </summary>
        /// <param name="selectshow">浏览模式下是否让用户选择</param>
        /// <param name="selectparameter">浏览模式是否让用户根据此字段查询</param>
        /// <param name="updateshow">修改模式下是否让用户选择</param>
        /// <param name="updateparameter">修改模式是否让用户根据此字段查询</param>
        /// <param name="insertshow">添加模式下是否让用户选择</param>
        /// <param name="deleteparameter">删除模式是否让用户根据此字段查询</param>
        public SearchInfos(bool selectshow,bool selectparameter,bool updateshow,bool updateparameter,bool insertshow,bool deleteparameter)
        {
            this.selectshow=selectshow;
            this.selectparameter=selectparameter;
            this.updateshow=updateshow;
            this.updateparameter=updateparameter;
            this.insertshow=insertshow;
            this.deleteparameter=deleteparameter;
        }
    }

	/// <summary>
	/// 数据表架构信息相关属性公开类
	/// </summary>
	public class Tableinfo
	{
		/// <summary>
		/// 字段是否为主键
		/// </summary>
		private bool pk;
		
		/// <summary>
		/// 字段是否为计算列(SQLSERVER中适用)
		/// </summary>
		private bool computed;  

		/// <summary>
		/// 字段SQL数据类型
		/// </summary>
		private string types;

		/// <summary>
		/// 字段SQL数据类型长度
		/// </summary>
		private int lens;

		/// <summary>
		/// 字段SQL数据类型精度(如果数据类型为小数，则有些数据库数值均为精度，如Mysql的FLOAT)
		/// </summary>
		private int precision;

		/// <summary>
		/// 字段的属性备注说明
		/// </summary>
		private FieldSay remarks;

		/// <summary>
		/// 字段是否为自动增加(值在上一本数值基础上自动增加大1)
		/// </summary>
		private bool isauto;

		/// <summary>
		/// 字段的默认值(如果一个字段未被赋值入库的时候使用列的默认值)
		/// 如果没有默认值请使用：System.DBNull.Value或者DBNull.Value
		/// </summary>
		private object defaults;

		/// <summary>
		/// 数据表的字段名
		/// </summary>
		private string name;

		/// <summary>
		/// 表字段是否允许为空(不填写)
		/// </summary>
		private bool isnulls;

        /// <summary>
        /// 用于记录每个字段是否让用户可选
        /// </summary>
        private SearchInfos issearch;

        /// <summary>
        /// 可通过该属性设置或读取每个字段是否让用户可选
        /// </summary>
        public SearchInfos IsSearch
        {
            // SearchInfos is a struct, so the getter returns a copy. To change a flag, assign a
            // whole new SearchInfos.
            get { return issearch; }
            set { issearch = value; }
        }

		/// <summary>
		/// 数据表的字段名
		/// </summary>
		public string Name
		{
			get
			{
				// This is null until set; the parameterless constructor leaves name, types and
				// lens (0) at values the setters would reject.
				return name;
			}
			set
			{
				if (value==null)
				{
					throw (new Exception("字段名不能为null！"));
				}
				// The value is trimmed before the empty check, so a whitespace-only name is
				// rejected and the stored name never has surrounding spaces.
				value=value.Trim();
				if (value=="")
				{
					throw (new Exception("字段名不能为空！"));

				}
				name=value;
			}
		}
	
		/// <summary>
		/// 表字段是否允许为空(不填写)
		/// </summary>
		public bool IsNulls
		{
			get
			{
				return isnulls;
			}
			set
			{
				isnulls=value;
			}
		}

		/// <summary>
		/// 字段是否为自动增加(值在上一本数值基础上自动增加大1)
		/// </summary>
		public bool IsAuto
		{
			get
			{
				return isauto;
			}
			set
			{
				isauto=value;
			}
		}

		/// <summary>
		/// 字段是否为主键
		/// </summary>
		public bool Pk
		{
			get
			{
				return pk;
			}
			set
			{
				pk=value;
			}
		}

		/// <summary>
		/// 字段是否为计算列(SQLSERVER中适用)
		/// </summary>
		public bool Computed
		{
			get
			{
				return computed;
			}
			set
			{
				computed=value;
			}
		}

		/// <summary>
		/// 字段SQL数据类型
		/// </summary>
		public string Types
		{
			get
			{
				return types;
			}
			set
			{
				if (value==null)
				{
					throw (new Exception("SQL数据类型的值不能为null！"));
				}
				// As with Name, the value is trimmed first and the trimmed form is stored.
				value=value.Trim();
				if (value.Length == 0)
				{
					throw (new Exception("SQL数据类型的值不能为空！"));
				}
				types=value;
			}
		}

		/// <summary>
		/// 字段SQL数据类型长度
		/// </summary>
		public int Lens
		{
			get
			{
				return lens;
			}
			set
			{
				// Zero and negatives throw. Because the constructor uses this setter, every field
				// built that way needs a length of at least 1.
				if (value<1)
				{
					throw (new Exception("类型长度不能小于1！"));
				}
				
				lens=value;
			}
		}

		/// <summary>
		/// 字段SQL数据类型精度(如果数据类型为小数，则有些数据库数值均为精度，如Mysql的FLOAT)
		/// </summary>
		public int Precision
		{
			get
			{
				return precision;
			}
			set
			{
				// Zero is allowed here, unlike Lens, so a type without precision can be stored as
				// 0; only negatives throw.
				if (value<1 && value !=0)
				{
					throw (new Exception("类型精度不能小于1！"));
				}
				precision=value;
			}
		}
		
		/// <summary>
		/// 字段的属性备注说明
		/// </summary>
		public FieldSay Remarks
		{
			get
			{
				return remarks;
			}
			set
			{
				// FieldSay is a struct, so this stores a copy, and later edits to the caller's
				// value have no effect here.
				remarks=value;
			}
		}

		/// <summary>
		/// 字段的默认值(如果一个字段未被赋值入库的时候使用列的默认值)
		/// </summary>
		public object Defaults
		{
			get
			{
				return defaults;
			}
			set
			{
				// Nothing is checked here. The constructor never sets Defaults, so it stays null
				// rather than DBNull.Value until it is assigned.
				defaults=value;
			}
		}

		/// <summary>
		/// 空构造函数
		/// </summary>
		public Tableinfo()
		{
		}

        /// <summary>
        /// 构造初始化
        /// </summary>
		/// <param name="name">数据表的字段名</param>
		/// <param name="isnulls">表字段是否允许为空(不填写)</param>
		/// <param name="isauto">字段是否为自动增加(值在上一本数值基础上自动增加大1)</param>
		/// <param name="computed">字段是否为计算列(SQLSERVER中适用)</param>
		/// <param name="types">SQL数据类型</param>
		/// <param name="lens">字段SQL数据类型长度</param>
		/// <param name="precision">字段SQL数据类型精度</param>
		/// <param name="remarks">字段的属性备注说明</param>
		/// <param name="pk">字段是否为主键</param>
        /// <param name="issearch">记录每个字段是否让用户可选</param>
        public Tableinfo(string name, bool isnulls, bool isauto, bool computed, string types, int lens, int precision, FieldSay remarks, bool pk,SearchInfos issearch)
        {
            // Every value goes through its property setter so that validation applies. Name is set
            // first, so an invalid name throws before any other field is assigned.
            Name=name;
            IsNulls=isnulls;
            IsAuto=isauto;
            Computed=computed;
            Types=types;
            Lens=lens;
            Precision=precision;
            Remarks=remarks;
            Pk=pk;
            IsSearch=issearch;
        }
	}
}
