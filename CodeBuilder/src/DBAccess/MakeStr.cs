/*
 * Builds strings by repeating a unit and offers small text helpers. GetStrings reads static,
 * process-wide settings: NStr is the unit, StrNum sets a minimum, NStrnum is the repeat count, and
 * Step is the growth per call. UPStr, Delstr and GetStr take all their input as arguments. The
 * NStrnum setter checks against NStr and StrNum, so set those two first.
 */
using System;

namespace DBAccess
{
	/// <summary>
	/// 生成超大空格串
	/// 时间：2007-2-9 14:21
	/// 作用：由于 .Net 总是自动截取大字符开头的空格，而小于20个的空格将按原样输出！我们用此方法可以生成超大空格串出来试试！
	/// </summary>
	public class MakeStr
	{
		/// <summary>
		/// 存放生成的个数的变量
		/// </summary>
		private static int strnum;
		/// <summary>
		/// 存放指定字符串的变量
		/// </summary>
		private static string nstr;
		/// <summary>
		/// 存放特定字符个数值的变量
		/// </summary>
		private static int nstrnum;
		/// <summary>
		/// 自动增加的步长
		/// </summary>
		private static int step;

		/// <summary>
		/// 生成指定字符的数量
		/// </summary>
		public static int StrNum
		{
			get
			{
				return strnum;
			}
			set
			{
				if(value<1)
				{
					throw new Exception("生成个数不能小于1！");
				}
				strnum = value;
			}
		}
		/// <summary>
		/// 所指定的特定字符串
		/// </summary>
		public static string NStr
		{
			get
			{
				return nstr;
			}
			set
			{
				if(value == null)
				{
					throw new Exception("特定字符不可为null！");
				}
				if(value == "")
				{
					throw new Exception("特定字符不可为空！");
				}
				nstr = value;
			}
		}
		/// <summary>
		/// 指定的特定字符最终生成的最大个数(别忘了包括个数：StrNum)
		/// </summary>
		public static int NStrnum
		{
			get
			{
				return nstrnum;
			}
			set
			{
				if(value<1)
				{
					throw new Exception("生成个数非法，个数不能小于1！");
				}
				// The repeat count may not fall below NStr.Length*StrNum; for example, NStr "ab"
				// with StrNum 3 needs at least 6. Changing NStr or StrNum later does not recheck
				// this.
				if(value<NStr.Length*StrNum)
				{
					throw new Exception("生成个数不能小于您设定的最小值"+(NStr.Length*StrNum).ToString().Trim()+"！");
				}
				nstrnum = value;
			}
		}
        /// <summary>
        /// 生成段落时的步长值
        /// </summary>
        public static int Step
        {
            get
            {
                return step;
            }
            set
            {
                if(value<1)
                {
                    throw new Exception("自动增长的步长值不能小于1！");
                }
                step = value;
            }
        }

		/// <summary>
		/// Order matters here: the NStrnum setter reads NStr and StrNum, so both must be set first.
		/// With these defaults NStrnum starts at 1*2 = 2.
		/// </summary>
		static MakeStr()
		{
			//初始化NStr
			NStr = " ";
			//初始化StrNum
			StrNum = 2;
            //初始化step
            Step = 2;
			//初始化NStrnum
			NStrnum = NStr.Length*StrNum;
		}

		/// <summary>
		/// 返回指定的字符串
		/// </summary>
        /// <param name="stop">是否是一段一段的生成？</param>
		/// <returns></returns>
        public static string GetStrings(bool stop)
        {
            #region 一些数据的合法性判断
            //指定的生成字符个数不小于1
			if(strnum <1)
			{
				throw new Exception("生成个数不能小于1！");
			}
			//特定字符不能等于null
			if(nstr==null)
			{
				throw new Exception("特定字符不可为null！");
			}
			//特定字符不能等于空
			if(nstr=="")
			{
				throw new Exception("特定字符不可为空！");
			}
			//生成总数不能小于最小值
			if(NStrnum<NStr.Length*StrNum)
			{
				throw new Exception("生成个数不能小于您设定的最小值"+(NStr.Length*StrNum).ToString().Trim()+"！");
			}
            #endregion

            //我们是一段一段的生成，那么首先自动增长总数合步长值
            if (stop)
            {
                NStrnum += Step;
            }

            //生成指定字符
			string strings = "";

			//生成指定的字符
			for(int i=0;i<NStrnum;i++)
			{
				strings +=NStr;
			}
			return strings;
		}

		/// <summary>
		/// 首字母大写，后面的为小写(除了第一个字符之外，其他都是小写)
		/// </summary>
		/// <param name="source">输入的原字符串</param>
		/// <param name="count">表示大写字符的个数</param>
		/// <returns></returns>
		public static string UPStr(string source,int count)
		{
			if(source == null)
			{
				throw new Exception("输入的字符串为null！");
			}
			// Trimming first keeps leading spaces out of the uppercase slots and out of the length
			// used for clamping.
			source = source.Trim();
			if(source.Trim()=="")
			{
				throw new Exception("输入的字符串为空！");
			}
			// count is clamped into 1..Length. For example, "hELLO" with count 2 gives "HEllo",
			// and "ab" with count 9 gives "AB".
			if(count<1)
			{
				count = 1;
			}
			if(count>source.Length)
			{
				count = source.Length;
			}
			return source.Substring(0,count).ToUpper()+source.Substring(count,source.Length-count).ToLower();
		}

		/// <summary>
		/// 删除字符trim左边所有的字符，包括trim
		/// </summary>
		/// <param name="source">原始字符串</param>
		/// <param name="tzstr">特征字符</param>
		/// <returns></returns>
		public static string Delstr(string source,string tzstr)
		{
			#region 检查参数
			//输入的原字符串不能为null
			if(source == null)
			{
				throw new Exception("输入的字符串为null！");
			}
			//输入的原字符串不能为null
			if(tzstr == null)
			{
				throw new Exception("特征字符串为null！");
			}
			//输入的原字符串不能为空
			if(source == "")
			{
				throw new Exception("输入的字符串为空！");
			}
			//输入的原字符串不能为空
			if(tzstr == "")
			{
				throw new Exception("特征字符串为空！");
			}
			#endregion
			//寻找特征字符串在原字符串的位置信息
			int tzweizhi = source.LastIndexOf(tzstr);
			//如果位置信息为-1，表示没有找到，那么，直接返回原字符串
			if(tzweizhi == -1)
			{
				return source;
			}

			//否则，返回字符串:从实际位置字符往后算，得到新的字符串
			return source.Substring(tzweizhi+tzstr.Length,source.Length-tzweizhi-tzstr.Length);
		}

		
		/// <summary>
		/// 按指定的个数，生成一个字符串
		/// </summary>
		/// <param name="str">指定的字符串</param>
		/// <param name="count">个数</param>
		/// <returns></returns>
		public static string GetStr(string str,int count)
		{
			#region 参数合法性判断
			//要做重复的字符串不能为null
			if(str == null)
			{
				throw new Exception("输入的字符串为null！");
			}
			//要做重复的字符串不能为null
			if(str == "")
			{
				throw new Exception("输入的字符串为空！");
			}
			//要重复的次数如果小于1，则返回空
			if(count < 1)
			{
				return "";
			}
			#endregion
			//存储要重复的字符
			string nstr = "";
			//开始重复工作
			for(int i=0;i<count;i++)
			{
				nstr+=str;
			}
			//返回最后的处理结果
			return nstr;
		}
	}
}
