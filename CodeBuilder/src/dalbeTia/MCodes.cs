using System;
using System.Collections;
using DBAccess;
using System.Windows.Forms;

namespace dalbeTia
{
	/// <summary>
	/// 代码生成所需要的必备参数资料
	/// </summary>
	public class MCodes
	{
		/// <summary>
		/// 数据库映射的名称
		/// </summary>
		public string tablename;
		/// <summary>
		/// 实体类的名称
		/// </summary>
		public string entityname;
		/// <summary>
		/// 实体类的注释
		/// </summary>
		public string entityremark;
		/// <summary>
		/// 控制类的名称
		/// </summary>
		public string cortrolname;
		/// <summary>
		/// 控制类的注释
		/// </summary>
		public string cortrolremark;
		/// <summary>
		/// 命名空间或包的名称
		/// </summary>
		public string namespacename;
		/// <summary>
		/// 命名空间或包的注释
		/// </summary>
		public string namespaceremark;
		/// <summary>
		/// 继承自抽象类的：修饰查询语句
		/// </summary>
		public bool isselectmake;
		/// <summary>
		/// 继承自抽象类的：修饰插入语句
		/// </summary>
		public bool isinsertmake;
		/// <summary>
		/// 继承自抽象类的：修饰更新语句
		/// </summary>
		public bool isupdatemake;
		/// <summary>
		/// 继承自抽象类的：修饰删除语句
		/// </summary>
		public bool isdeletemake;
		/// <summary>
		/// 存储当前表的数据类型
		/// </summary>
		public Hashtable tablestruct;
		/// <summary>
		/// 自定义的数据库操作对象
		/// </summary>
		public DBSql cn;
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="tablename">数据库映射的名称</param>
		/// <param name="entityname">实体类的名称</param>
		/// <param name="entityremark">实体类的注释</param>
		/// <param name="cortrolname">控制类的名称</param>
		/// <param name="cortrolremark">控制类的注释</param>
		/// <param name="namespacename">命名空间或包的名称</param>
		/// <param name="namespaceremark">命名空间或包的注释</param>
		/// <param name="isselectmake">继承自抽象类的：修饰查询语句</param>
		/// <param name="isinsertmake">继承自抽象类的：修饰插入语句</param>
		/// <param name="isupdatemake">继承自抽象类的：修饰更新语句</param>
		/// <param name="isdeletemake">继承自抽象类的：修饰删除语句</param>
		/// <param name="tablestruct">存储当前表的数据类型</param>
		/// <param name="cn">自定义的数据库操作对象</param>
		public MCodes(string tablename,string entityname,string entityremark,string cortrolname,string cortrolremark,string namespacename,string namespaceremark,bool isselectmake,bool isinsertmake,bool isupdatemake,bool isdeletemake,Hashtable tablestruct,DBSql cn)
		{
			this.tablename = tablename;
			this.entityname = entityname;
			this.entityremark = entityremark;
			this.cortrolname = cortrolname;
			this.cortrolremark = cortrolremark;
			this.namespacename = namespacename;
			this.namespaceremark = namespaceremark;
			this.isselectmake = isselectmake;
			this.isinsertmake = isinsertmake;
			this.isupdatemake = isupdatemake;
			this.isdeletemake = isdeletemake;
			this.tablestruct = tablestruct;
			this.cn = cn;
		}


		/// <summary>
		/// 检查参数的合法性或考虑参数的逻辑性
		/// </summary>
		/// <param name="showinfo">是否显示错误信息框？</param>
		/// <returns>合法时返回true，否则返回false</returns>
		public bool CheckValue(bool showinfo)
		{
			try
			{
#region ParamsHelper
				//先去掉前后的空格(除了表名称，实体类型名称，控制类型名称，命名空间名称之外)
				if(entityremark ==null){entityremark="";}else{entityremark = entityremark.Trim();}
				if(cortrolremark ==null){cortrolremark="";}else{cortrolremark = cortrolremark.Trim();}
				if(namespaceremark ==null){namespaceremark="";}else{namespaceremark = namespaceremark.Trim();}
#endregion

				//是否显示错误信息框？
				if(showinfo)
				{
#region ShowInfo
					//表的名称为null
					if(tablename==null||tablename.Trim()==""){Tools.Msgboxs("请输入数据表的名称！","系统提示！");return false;}
					//实体类的名称为null
					if(entityname==null||entityname.Trim()==""){Tools.Msgboxs("请输入实体类的名称！","系统提示！");return false;}
					//控制类的名称为null
					if(cortrolname==null||cortrolname.Trim()==""){Tools.Msgboxs("请输入控制类的名称！","系统提示！");return false;}
					//命名空间、包的名称为null
					if(namespacename==null||namespacename.Trim()==""){Tools.Msgboxs("请输入命名空间或包的名称！","系统提示！");return false;}
					//如果业务逻辑类的名称和实体类的名称相同，则提出错误警告
					if(cortrolname==entityname){Tools.Msgboxs("实体类的名称与控制类的名称相同，请修改其中一个类的名称！","系统提示！");return false;}
					//存储表结构的数据表对象为null，说明错误
					if(tablestruct==null||tablestruct.Count<1)
					{
						Tools.Msgboxs("存放表结构的哈希表为空！","系统提示！");
						return false;
					}
					//自定义的数据库操作对象为null，则直接返回
					if(cn==null)
					{
						Tools.Msgboxs("自定义的数据库操作对象为空！","系统提示！");
						return false;
					}
					else//cn不为null
					{
						//如果测试不通过
						if(!cn.TestCn(true,true))
						{
							//给与提示信息
							Tools.Msgboxs("无法与指定的数据库建立链接！","系统提示！");
							return false;
						}
					}
#endregion
				}
				else
				{
#region
					//表的名称为null
					if(tablename==null||tablename.Trim()==""){return false;}
					//实体类的名称为null
					if(entityname==null||entityname.Trim()==""){return false;}
					//控制类的名称为null
					if(cortrolname==null||cortrolname.Trim()==""){return false;}
					//命名空间、包的名称为null
					if(namespacename==null||namespacename.Trim()==""){return false;}
					//如果业务逻辑类的名称和实体类的名称相同，则返回false
					if(cortrolname==entityname){return false;}
					//存储表结构的数据表对象为null，说明错误
					if(tablestruct==null||tablestruct.Count<1)
					{
						return false;
					}
					//自定义的数据库操作对象为null，则直接返回
					if(cn==null)
					{
						return false;
					}
					else//cn不为null
					{
						//如果测试不通过
						if(!cn.TestCn(true,true))
						{
							return false;
						}
					}
#endregion
				}
				//都通过，那么返回true
				return true;
			}
			catch(Exception er)
			{
				//显示信息对话框
				if(showinfo)
				{
					// Exceptions thrown while checking, including any from TestCn, always return
					// false. They are shown only when showinfo is set.
					Tools.GetFormatErrorText(er);
				}
				//失败，返回false
				return false;
			}
		}
	}
}
