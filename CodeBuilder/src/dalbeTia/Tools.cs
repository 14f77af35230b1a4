using System;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;

namespace dalbeTia
{
	/// <summary>
	/// 常用小工具集合
	/// </summary>
	public class Tools
	{
		

		public Tools()
		{
		}

		[DllImport("shell32", EntryPoint = "ShellExecuteA")]
		
		public static extern IntPtr ShellExecuteA(IntPtr hwnd,
			string lpOperation,
			string lpFile,
			string lpParameters,
			string lpDirectory,
			int nShowCmd);
		/// <summary>
		/// 按指定的格式，返回日期对应的星期几
		/// </summary>
		/// <param name="dt">时间</param>
		/// <returns></returns>
		public static string GetDayOfWeek(DateTime dt)
		{
			try
			{
				switch(dt.DayOfWeek)
				{
					case DayOfWeek.Monday:
						return "星期一";
					case DayOfWeek.Tuesday:
						return "星期二";
					case DayOfWeek.Wednesday:
						return "星期三";
					case DayOfWeek.Thursday:
						return "星期四";
					case DayOfWeek.Friday:
						return "星期五";
					case DayOfWeek.Saturday:
						return "星期六";
					case DayOfWeek.Sunday:
						return "星期日";
					default:
						return "";
				}
			}
			catch(Exception err)
			{
				return "";
			}
		}
		/// <summary>
		/// 返回日期对应的星期几
		/// </summary>
		/// <param name="dt">日期格式的字符串</param>
		/// <returns></returns>
		public static string GetDayOfWeek(string dt)
		{
			try
			{
				// The string is trimmed and validated before parsing, so an invalid or blank date
				// gives "" instead of an exception.
				if(Tools.IsNull(dt,true))
				{
					return "";
				}
				dt = dt.Trim();
				if(!Tools.IsDate(dt))
				{
					return "";	
				}
				DateTime d = DateTime.Parse(dt);
				return GetDayOfWeek(d);
			}
			catch(Exception err)
			{
				return "";
			}
		}
		
		/// <summary>
		/// 返回一个年份的属鸡
		/// </summary>
		/// <param name="dt">属鸡的年份</param>
		/// <returns>对应的属鸡</returns>
		public static string GetAnimal(int dt)
		{
			// Any value below 12 gives null. Otherwise the year modulo 12 is mapped to a sign, and
			// the table starts with 猴 at 0. For example, 1984 % 12 = 4 gives 鼠.
			if(dt<12)
			{
				return null;
			}
			dt = dt%12;
			switch(dt)
			{
				case 0:
					return "猴";
				case 1:
					return "鸡";
				case 2:
					return "狗";
				case 3:
					return "猪";
				case 4:
					return "鼠";
				case 5:
					return "牛";
				case 6:
					return "虎";
				case 7:
					return "兔";
				case 8:
					return "龙";
				case 9:
					return "蛇";
				case 10:
					return "马";
				case 11:
					return "羊";
				default:
					return null;
			}

		}
		
		/// <summary>
		/// 返回属什么
		/// </summary>
		/// <param name="dt">比如说，有一个生日是1984-01-02</param>
		/// <returns></returns>
		public static string GetAnimal(DateTime dt)
		{
			try
			{
				int i =  dt.Year;
				return GetAnimal(i);
			}
			catch(Exception err)
			{
				return null;
			}
		}

		/// <summary>
		/// 检查一个对象是不是空，这个方法是安全的，几乎一定是不会引发异常的
		/// </summary>
		/// <param name="str">字符串</param>
		/// <param name="ntrim">是否清除空格？</param>
		/// <returns>如果有异常，返回true，说明指定的字符串为空</returns>
		public static bool IsNull(string str,bool ntrim)
		{
			try
			{
				// With ntrim set, a null str makes Trim throw, and the catch then returns true, so
				// null counts as empty. Without ntrim, the null check covers it.
				if(ntrim)
				{
					str = str.Trim();
				}
				return (str==""||str==null);
			}
			catch(Exception err)
			{
				return true;
			}
		}
		/// <summary>
		/// 是否是日期格式
		/// </summary>
		/// <param name="date">日期</param>
		/// <returns></returns>
		public static bool IsDate(string date)
		{
			try
			{
				date = date.Trim();
				if(Tools.IsNull(date,true))
				{
					return false;
				}
				Convert.ToDateTime(date);
				return true;
			}
			catch(Exception err)
			{
				return false;
			}
		}

		/// <summary>
		/// 按指定的格式填写num次一个字符串，前后没有空格
		/// </summary>
		/// <param name="num">字符长度</param>
		/// <param name="str">缺省字符</param>
		/// <returns></returns>
		public static string FillStr(long num,string str)
		{
			try
			{
				// Num is raised to at least 1, and a null or empty str becomes a single space, so
				// the result is never empty unless an exception occurs.
				if(num<=0)
				{
					num = 1;
				}
				if(IsNull(str,false))
				{
					str = " ";
				}
				string sstr = "";
				for(int i=1;i<=num;i++)
				{
					sstr+=str;
				}
				return sstr;
			}
			catch(Exception err)
			{
				return "";
			}
		}

		/// <summary>
		/// 对目录的存取名称的前后的斜杠处理，如果能够对此目录进行存取，则返回此目录，否则返回“”
		/// </summary>
		/// <param name="nDir">目标目录</param>
		/// <param name="ad">true表示在目录前后加上斜杠，否则将其清除</param>
		/// <param name="nTrim">是否去掉空格？</param>
		/// <returns>已经处理后的字符串</returns>
		public static string Addstr(string nDir,bool ad,bool nTrim)
		{
			try
			{
				if(nTrim)
				{
					nDir = nDir.Trim();
				}
				// Only an existing directory passes. Any path that is missing, blank or makes
				// Directory.Exists fail gives "".
				if(Tools.IsNull(nDir,nTrim)||!Directory.Exists(nDir))
				{
					return "";
				}
				//要求加上斜杠
				if(ad)
				{
					if(nDir[nDir.Length-1]!='\\')
					{
						nDir += "\\";
					}
				}
				else//否则：去掉斜杠
				{
					if(nDir.IndexOf("\\")==-1)
					{
						return nDir;
					}
					// This strips every trailing backslash in turn, re-checking after each one
					// that the shortened path still exists. For example, "C:\\dir\\\\" becomes
					// "C:\\dir".
					while(nDir.LastIndexOf("\\")==nDir.Length-1)
					{
						nDir = nDir.Substring(0,nDir.Length-1);
						if(nTrim)
						{
							nDir = nDir.Trim();
						}
						if(Tools.IsNull(nDir,nTrim)||!Directory.Exists(nDir))
						{
							return "";
						}
					}
				}
						
				if(Directory.Exists(nDir)) 
				{
					return nDir;
				}
				else
				{
					return "";
				}
			}
			catch(Exception en)
			{
				return "";
			}
		}

		/// <summary>
		/// 返回操作系统从启动到此时已经过的时间
		/// </summary>
		/// <returns>返回启动时间</returns>
		public static string GetWindowTimes()
		{
			try
			{
				// TickCount is in milliseconds; read as unsigned it counts up to about 49.7 days of
				// uptime, as the system's tick counter does. The value is split into days, hours,
				// minutes and seconds; for example, 90061 s gives 1天1时1分1秒.
				int tick=(int)((uint)Environment.TickCount/1000);
				int d =tick/(24*3600);
				int h =(tick-d*3600*24)/3600;
				int m=(tick-d*3600*24-h*3600)/60;
				int s = tick-d*3600*24-h*3600-m*60;
				return(d+"天"+h+"时"+m+"分"+s+"秒");
			}
			catch(Exception err)
			{
				return null;
			}
		}
		/// <summary>
		/// 功能描述：此函数返回指定特查目录，例如：系统根文件夹等
		/// </summary>
		/// <param name="folder">枚举</param>
		/// <returns></returns>
		public static string GetSystemPaths(Environment.SpecialFolder folder)
		{
			try
			{
				return Environment.GetFolderPath(folder);
			}
			catch(Exception err)
			{
				return null;
			}
		}

		/// <summary>
		/// 格式化错误的显示信息
		/// </summary>
		/// <param name="e">错误的详细信息</param>
		public static void GetFormatErrorText(Exception e)
		{
			if(e==null)
			{
				return;
			}
			string str = e.ToString();
			try
			{   
				//是不是一个有效的字符串
				if(str==null)
				{
					return;
				}
				if(str =="")
				{
					return;
				}
				// ServiceNotification with DefaultDesktopOnly shows the box on the active desktop
				// with no owner window, so it appears even if there is no open form.
				MessageBox.Show("执行操作过程中发生错误，错误发生的时间为："+DateTime.Now.ToString("yyyy年MM月dd日 HH时mm分ss秒")+"！\r\n以下是系统详细的错误信息描述：\r\n"+e.ToString(),"系统提示！",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1,MessageBoxOptions.ServiceNotification|MessageBoxOptions.DefaultDesktopOnly);
			}
			catch(Exception err)
			{
				MessageBox.Show("格式化错误信息过程中发生错误，错误发生的时间为："+DateTime.Now.ToString("yyyy年MM月dd日 HH时mm分ss秒")+"！\r\n以下是系统详细的错误信息描述：\r\n"+err.ToString(),"系统提示！",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1,MessageBoxOptions.ServiceNotification|MessageBoxOptions.DefaultDesktopOnly);
			}
		}

		/// <summary>
		/// 功能描述：显示信息框，并设置标题和图标样式
		/// </summary>
		/// <param name="ntext">要显示的正文</param>
		/// <param name="caption">标题</param>
		/// <param name="mi">图片</param>
		public static void Msgboxs(string ntext,string caption,MessageBoxIcon mi)
		{
			try
			{
				MessageBox.Show(ntext,caption,MessageBoxButtons.OK,mi,MessageBoxDefaultButton.Button1,MessageBoxOptions.ServiceNotification|MessageBoxOptions.DefaultDesktopOnly);
			}
			catch(Exception err)
			{
				// A failure while showing the box falls back to the error dialog above, which
				// shows its own fallback box if that also fails.
				Tools.GetFormatErrorText(err);
			}
		}

		/// <summary>
		/// 功能描述：显示信息框，并设置标题默认图标为：Information
		/// </summary>
		/// <param name="ntext">要显示的正文</param>
		/// <param name="caption">标题</param>
		public static void Msgboxs(string ntext,string caption)
		{
			try
			{
				Tools.Msgboxs(ntext,caption,MessageBoxIcon.Information);
			}
			catch(Exception err)
			{
				Tools.GetFormatErrorText(err);
			}
		}


		
		

		/// <summary>
		/// 检查当前系统正被运行，解决了Process.GetCurrentProcess().StartInfo.FileName运行单文件夹下面多个
		/// Assembly 时出错的问题
		/// </summary>
		/// <returns>返回是否返回启动过此程序</returns>
		public static bool RunningInstance()
		{
			Process currentProcess = Process.GetCurrentProcess();  
			Process[] processes = Process.GetProcessesByName(currentProcess.ProcessName);       
    
			foreach(Process process in processes)  
			{  
				if (process.Id != currentProcess.Id)  
				{  
					// This compares the executing assembly path, with slashes normalised to
					// backslashes, against the other process's main module, so only a copy
					// started from the same file counts.
					if (Assembly.GetExecutingAssembly().Location.Replace("/", "\\") == process.MainModule.FileName)  
					{  
						return true;  
					}  
				}  
			}   
			return false;  
		}


		/// <summary>
		/// 此方法将对listview1中的列表项执行全部（反）选操作
		/// </summary>
		/// <param name="lv">要执行操作的ListView</param>
		/// <param name="l">lvOpenNum的值</param>
		/// <returns>指定的条件存在，且操作执行成功时返回true，否则返回false</returns>
		public static bool LVSelect(ListView lv,lvopenum l)
		{
#region 执行客户端操作
			try
			{
				//如果正在对父对象执行操作，或者参数有效性为假，则返回
				if((lv==null)||lv.Items.Count<1)
				{
					return false;
				}
				//正在执行操作，打开更新锁定
				lv.BeginUpdate();
				//依次执行处理
				for(int i =0;i<lv.Items.Count;i++)
				{
					//如果当前的项目()不为null
					if(lv.Items[i]!=null)
					{
						//按参数执行操作
						switch(l)
						{
								//反选
							case lvopenum.Anglophobia:
								lv.Items[i].Selected = !lv.Items[i].Selected;
								break;
								//反check
							case lvopenum.cAnglophobia:
								lv.Items[i].Checked = !lv.Items[i].Checked;
								break;
								//全不选
							case lvopenum.cNotSelectAll:
								lv.Items[i].Checked = false;
								break;
								//全选
							case lvopenum.cSelectAll:
								lv.Items[i].Checked = true;
								break;
								//全不选
							case lvopenum.NotSelectAll:
								lv.Items[i].Selected = false;
								break;
								//全选
							case lvopenum.SelectAll:
								lv.Items[i].Selected = true;
								break;
								//其他情况
							default:
								// An unknown enum value stops the loop right away; items already
								// processed keep their change, and the method returns false.
								return false;
						}
					} 
				}
				//执行成功
				return true;
			}
			catch(Exception e)
			{
				Tools.GetFormatErrorText(e);			
				//在处理过程中发生错误，返回假
				return false;
			}
			finally
			{
				if(lv!=null)
				{
					lv.EndUpdate();
				}
			}
#endregion
		}

		/// <summary>
		/// 拆分字符串，将其转换成字符串数组
		/// </summary>
		/// <param name="strs">用来标识拆分字符的依据</param>
		/// <param name="ntext">要拆分的字符串</param>
		/// <returns>失败返回null，否则，返回字符串对象</returns>
		public static string[] SplitStr(string strs, string ntext)
		{
			string[] myStr=null;
			try
			{
				//参数不合法，直接返回null
				if(strs==null||strs==""||ntext ==null||ntext==""){return null;}
				//输入的strs相当于转义字符，例如，如果strs中有两个字符a和b，则并不是先匹配a后匹配b，而是
				//为寻找字符a或者为寻找字符b的格式
				myStr= ntext.Split(strs.ToCharArray());
				//返回数组
				return myStr;
			}
			catch(Exception err)
			{
				return null;
			}
			finally
			{
				// Setting the local to null in finally does not affect the array that has already
				// been returned.
				myStr =null;
			}
		}

		/// <summary>
		/// 功能描述：响应对列表子项的排序时对应的事件
		/// </summary>
		/// <param name="nlv">要排序的ListView</param>
		/// <param name="e">ColumnClick事件提供给ColumnClickEventHandler函数的参数</param>
		/// <returns>指定的条件存在时，且排序正常执行时返回true，否则返回false</returns>
		public static bool ListViewSort(ListView nlv,ColumnClickEventArgs e)
		{
			//如果对象为null或者个数小于1个，则直接返回false
			if(nlv==null||nlv.Items.Count<1||nlv.Columns.Count<1||e==null)
			{
				return false;
			}
			ColumnSort ls =null;
			try
			{
				//如果参数为null，则直接返回false，因为没有要排序的数据
				if(e==null)
				{
					return false;
				}
				//对ListView进行锁定，正在执行更新操作
				nlv.BeginUpdate();
				//实例化对象
				ls = new ColumnSort(e.Column);
				//看看排序是枚举的升序还是逆序
				ls.bAscending = (nlv.Sorting==SortOrder.Ascending);
				//执行升降序排序
				if(ls.bAscending)
				{
					nlv.Sorting=SortOrder.Descending;
				}
				else
				{
					nlv.Sorting=SortOrder.Ascending;
				}
				//根据子项的引用，进行排序操作
				nlv.ListViewItemSorter = ls;
				
				//执行处理成功
				return true;
			}
			catch(Exception err)
			{
				Tools.GetFormatErrorText(err);			
				//执行处理失败
				return false;
			}
			finally
			{
				//listView排序
				nlv.EndUpdate();
				//解构
				ls = null;
			}
		}

		/// <summary>
		/// 创建目录
		/// </summary>
		/// <param name="spath">目录名称</param>
		/// <param name="showerr">是否显示错误消息框</param>
		/// <param name="te">错误时是否不引发异常？</param>
		/// <returns>成功时返回true，否则返回false</returns>
		public static bool MkDir(string spath,bool showerr,bool te)
		{
#region MakeFile
			
			try
			{
				//参数不合法，返回
				if(spath==null||spath.Trim()==""){return false;}
				//如果目录存在，则返回true
				if(Directory.Exists(spath))
				{
					return true;
				}
				else
				{
					//去掉参数中的空格
					spath = spath.Trim();
					//创建这个目录
					Directory.CreateDirectory(spath);
					//成功，返回true
					return true;
				}
			}
			catch(Exception err)
			{
				//显示信息框
				if(showerr)
				{
					GetFormatErrorText(err);
				}
				//是否引发异常？
				if(te)
				{
					return false;
				}
				else
				{
					throw err;
				}
			}
#endregion
		}


		/// <summary>
		/// 向Txt文本文件中写入字符串
		/// </summary>
		/// <param name="filename">文件名称</param>
		/// <param name="nstr">要写入的字符串</param>
		/// <param name="showerr">是否显示错误框</param>
		/// <param name="te">失败时是否引发异常</param>
		/// <returns>成功时返回true，否则返回false</returns>
		public static bool WriteTxt(string filename,string nstr,bool showerr,bool te)
		{
#region WriteTxt
			//参数不合法，返回假，写入失败
			if(filename==null||filename.Trim()=="")
			{
				return false;
			}
			//清除空格
			filename = filename.Trim();
			//诈向字符串为null,那么，诈为""
			if(nstr ==null){nstr="";}
			//文件信
			System.IO.FileInfo mFileInfo =null;
			//写入器
			System.IO.StreamWriter mStreamWriter =null;
			try
			{
				//如果文件存在，诈解除任何可能存在文件的任何只访问属性
				if(System.IO.File.Exists(filename))
				{
					// Normal attributes are set first so that a read-only file can be overwritten
					// by CreateText.
					System.IO.File.SetAttributes(filename,System.IO.FileAttributes.Normal);
				}
				//存储文件的信息
				mFileInfo = new System.IO.FileInfo(filename);
				//将存储的信息:创建为
				mStreamWriter = mFileInfo.CreateText();
				//向刚才的操作进行写入
				mStreamWriter.WriteLine(nstr);
				//写入成功，返回true
				return true;
			}
			catch(Exception err)
			{
				//显示错误对话框
				if(showerr)
				{
					GetFormatErrorText(err);
				}
				//是否引发异常
				if(te)
				{
					return false;
				}
				else
				{
					throw err;
				}
			}
			finally
			{
				//关闭文件
				if(mStreamWriter!=null)
				{
					// Close runs in finally so the file handle is released both on success and on
					// failure.
					mStreamWriter.Close();
				}
				//回收
				mStreamWriter = null;
				//回收
				mFileInfo =null;
			}
#endregion
		}


	}
}
