using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using dalnetix;
using Xunit;
using Xunit.Abstractions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("tests.ByName", "tests")]

namespace tests
{
	/// <summary>Runs the test classes in the order of their names.</summary>
	public class ByName : ITestCollectionOrderer
	{
		public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
		{
			return collections.OrderBy(c => c.DisplayName);
		}
	}

	/// <summary>Starts formMain as Main does and reaches into it for the tests.</summary>
	static class Ui
	{
		const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		/// <summary>The installer's key with an empty serial; tsfs is the stored trial start, or null for a first start.</summary>
		public static formMain Start(string tsfs = null)
		{
			RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\io\pc05");
			key.SetValue("sn", "");
			if (tsfs == null) key.DeleteValue("pc_ts_fs", false); else key.SetValue("pc_ts_fs", tsfs);
			formMain.expired = formMain.bClose = formMain.bHide = formMain.bPaste1 = false;
			formMain f = new formMain();
			f.Show();
			Pump(300);
			return f;
		}

		public static void Pump(int ms)
		{
			Stopwatch w = Stopwatch.StartNew();
			while (w.ElapsedMilliseconds < ms) { Application.DoEvents(); Thread.Sleep(5); }
		}

		public static bool Until(Func<bool> done, int ms = 5000)
		{
			Stopwatch w = Stopwatch.StartNew();
			while (!done()) { if (w.ElapsedMilliseconds > ms) return false; Application.DoEvents(); Thread.Sleep(5); }
			return true;
		}

		public static T Get<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, All).GetValue(o);
		}

		public static object Call(object o, string name, params object[] args)
		{
			return o.GetType().GetMethod(name, All).Invoke(o, args);
		}

		public static void Menu(formMain f, string text)
		{
			foreach (MenuItem m in Get<ContextMenu>(f, "contextMenu1").MenuItems)
				if (m.Text == text) { m.PerformClick(); return; }
			throw new Exception("no menu entry " + text);
		}

		/// <summary>Copies text in another program, xclip, which stays to serve it.</summary>
		public static void Copy(string text)
		{
			ProcessStartInfo i = new ProcessStartInfo("xclip", "-selection clipboard");
			i.UseShellExecute = false;
			i.RedirectStandardInput = true;
			Process p = Process.Start(i);
			p.StandardInput.Write(text);
			p.StandardInput.Close();
			p.WaitForExit();
		}

		/// <summary>What another program reads from the clipboard in the given format.</summary>
		public static string Paste(string format)
		{
			ProcessStartInfo i = new ProcessStartInfo("xclip", "-o -selection clipboard -t \"" + format + "\"");
			i.UseShellExecute = false;
			i.RedirectStandardOutput = true;
			Process p = Process.Start(i);
			string o = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return o;
		}

		[DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
		[DllImport("libX11.so.6")] static extern int XSetInputFocus(IntPtr display, IntPtr window, int revertTo, IntPtr time);
		[DllImport("libX11.so.6")] static extern int XSync(IntPtr display, bool discard);
		static IntPtr x;

		/// <summary>Gives w the focus, as a click would under a window manager; none runs here.</summary>
		public static void Activate(IntPtr w)
		{
			if (x == IntPtr.Zero) x = XOpenDisplay(IntPtr.Zero);
			XSetInputFocus(x, w, 2, IntPtr.Zero);
			XSync(x, false);
		}
	}
}
