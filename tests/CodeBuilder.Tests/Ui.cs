using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CodeBuilder.Tests
{
	/// <summary>Helpers for driving the program's windows and for reaching their designer fields.</summary>
	static class Ui
	{
		/// <summary>Runs act; each modal window that opens meanwhile is handed to handle.</summary>
		public static void WithDialog(Action act, Action<Form> handle)
		{
			Timer t = new Timer();
			t.Interval = 100;
			t.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
				{
					if (f.Modal && f.Visible) { handle(f); return; }
				}
			};
			t.Start();
			try { act(); }
			finally { t.Stop(); t.Dispose(); }
		}

		public static T Field<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		public static void Call(object o, string name)
		{
			o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new object[] { o, EventArgs.Empty });
		}

		public static T Find<T>(Form f, string name) where T : Control
		{
			return (T)f.Controls.Find(name, true)[0];
		}

		/// <summary>Compiles C# sources with mcs; returns the compiler's output, "" on success.</summary>
		public static string Mcs(string args)
		{
			Process p = Process.Start(new ProcessStartInfo("mcs", args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
			string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
			p.WaitForExit();
			return p.ExitCode == 0 ? "" : output;
		}

		public static string Temp()
		{
			string dir = Path.Combine(Path.GetTempPath(), "cb" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}
	}
}
