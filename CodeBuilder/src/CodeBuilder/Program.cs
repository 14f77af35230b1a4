/*
 * Starts the code generator's main window, unless Tools.RunningInstance reports another copy
 * already running, in which case it warns and exits.
 */
using System;
using System.Windows.Forms;
using dalbeTia;

namespace CodeBuilder
{
	/// <summary>
	/// 程序入口
	/// </summary>
	public class Program
	{
		/// <summary>
		/// 应用程序的主入口点
		/// </summary>
		[STAThread]
		public static void Main()
		{
			if (Tools.RunningInstance())
			{
				Tools.Msgboxs("代码生成器已经在运行！", "系统提示！");
				return;
			}
			Application.Run(new W_Main());
		}
	}
}
