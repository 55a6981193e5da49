/*
 * Checks the trial clock, kept as "build:ticks" in the pc_ts_fs registry value, and the serial
 * dialog. The dialog rejects every serial and only hides while the trial runs, but ends the
 * program once the trial has expired.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using dalnetix;
using Xunit;

namespace tests
{
	public class TrialTests
	{
		static string Tip(formMain f)
		{
			return Ui.Get<ToolTip>(f, "toolTip1").GetToolTip(Ui.Get<Label>(f, "tbMain"));
		}

		static string DaysAgo(string build, int days)
		{
			// The extra minute puts the start just past the day boundary, so three days ago yields
			// "4 days remaining".
			return build + ":" + DateTime.Now.AddDays(-days).AddMinutes(-1).Ticks;
		}

		[Fact]
		public void TrialCountsEightDaysFromTheFirstStartOfABuild()
		{
			formMain f = Ui.Start();
			string stored = Registry.CurrentUser.OpenSubKey(@"Software\io\pc05").GetValue("pc_ts_fs").ToString();
			Assert.StartsWith(f.build + ":", stored);
			// Substring(5) skips a four-character build and its colon.
			Assert.InRange(long.Parse(stored.Substring(5)), DateTime.Now.AddMinutes(-1).Ticks, DateTime.Now.Ticks);
			Assert.Equal("7 days remaining", Tip(f));
			f.Close();

			f = Ui.Start(DaysAgo(f.build, 3));
			Assert.Equal("4 days remaining", Tip(f));
			f.Close();

			f = Ui.Start(DaysAgo(f.build, 7));
			Assert.Equal("0 days remaining", Tip(f));
			f.Close();

			// A start stored for another build is expected to restart the trial at seven days.
			f = Ui.Start(DaysAgo("0001", 30));
			Assert.Equal("7 days remaining", Tip(f));
			f.Close();

			f = Ui.Start(DaysAgo(f.build, 8));
			Assert.True(Ui.Until(() => !f.Visible));
			Assert.True(f.seri.Visible);
			Assert.False(f.IsDisposed);
			f.seri.Close();
			Assert.True(Ui.Until(() => f.IsDisposed));
			// expired is static, so it is cleared for the tests that follow.
			formMain.expired = false;
		}

		[Fact]
		public void SerialDialogAcceptsNoSerialAndOnlyHidesWhileTheTrialRuns()
		{
			formMain f = Ui.Start();
			Ui.Menu(f, "enter serial");
			Ui.Pump(100);
			Assert.True(f.seri.Visible);
			TextBox serial = Ui.Get<TextBox>(f.seri, "tbSerial");
			Label message = Ui.Get<Label>(f.seri, "lMessage");
			Button ok = Ui.Get<Button>(f.seri, "but_ok");

			ok.PerformClick();
			Assert.Equal("please enter a serial", message.Text);
			serial.Text = "ABCD-1234-EFGH";
			ok.PerformClick();
			Assert.Equal("this serial is not valid", message.Text);
			Assert.False(formMain.activated);

			f.seri.Close();
			Ui.Pump(100);
			Assert.False(f.seri.Visible);
			Assert.False(f.IsDisposed);
			f.Close();
		}
	}
}
