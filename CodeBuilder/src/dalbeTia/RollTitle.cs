using System;

namespace dalbeTia
{
	/// <summary>
	/// 功能描述：进度条滚动文本操作类
	/// </summary>
	public class RollTitle
	{
		/// <summary>
		/// 要滚动的文字
		/// </summary>
		public string Ntext
		{
			get{return this.ntext;}
			set{this.ntext=value ;}
		}
		//计数器
		private int tally=-1;
		//表示要滚动的文本
		private string ntext="";

		/// <summary>
		/// 构造函数，没有参数
		/// </summary>
		public RollTitle()
		{}
		
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="ntext">要滚动的文本</param>
		public RollTitle(string ntext)
		{
			this.Ntext = ntext;
		}
		
		/// <summary>
		/// 获取滚动文本中的内容
		/// </summary>
		/// <returns>如果一切正常，则返回要滚动的内容，否则返回null</returns>
		public string GetStr()
		{
			try
			{
				//要滚动的文字
				if(Ntext==null||Ntext=="")
				{
					return null;
				}
				//每调用一次此方法，计数器+1
				tally++;
				//计数器大于了长度
				if(tally>Ntext.Length || tally<0)
				{
					//重置计数器
					tally = -1;
					//返回一个空
					return "";
				}
				return Ntext.Substring(0,tally);
			}
			catch(Exception err)
			{
				return null;
			}
		}
	

	}
}
