using System;
using System.Collections;
using System.Windows.Forms;

namespace dalbeTia
{
	/// <summary>
	/// ListView排序类，帮助类
	/// </summary>
	public class ColumnSort : IComparer
	{
		private int columnNum = 0;
		public bool bAscending =true;
		/// <summary>
		/// 功能描述：设置ListView的排序列
		/// </summary>
		/// <param name="column_to_sort">排序的列</param>
		public ColumnSort(int column_to_sort)
		{
			try
			{
				// The column number is not checked against any ListView here; an out-of-range
				// column only shows up later as a 0 result in Compare.
				columnNum = column_to_sort;
			}
			catch(Exception err)
			{
			}
		}
		/// <summary>
		/// 功能描述：执行列排序（重载IComparer接口）
		/// </summary>
		/// <param name="a">比较值</param>
		/// <param name="b">比较值</param>
		/// <returns>两个值比较以后的结果</returns>
		public int Compare(Object a, Object b)
		{
			// Casts and index errors, such as a column missing on one item, are swallowed and make
			// the pair compare as equal.
			ListViewItem aa=null;
			ListViewItem bb=null;
			try
			{
				aa = (ListViewItem)a;
				bb = (ListViewItem)b;
				if(bAscending)
				{
					// Ordering is plain culture string order of the texts, and numbers are not
					// compared by value.
					return String.Compare(aa.SubItems[columnNum].Text, bb.SubItems[columnNum].Text);
				}
				else
				{
					return -1*String.Compare(aa.SubItems[columnNum].Text, bb.SubItems[columnNum].Text);
				}
			}
			catch(Exception err)
			{
				return 0;
			}
			finally
			{
				aa = null;
				bb = null;
			}
		}
	}
}
