/*
 * Drives formMain through the real X clipboard and input focus. A copy made in another program
 * must become a new row tagged with the active window's title. The title label must follow the
 * active window but ignore the program's own window, and double-clicking a row must paste into the
 * window that was active before. The other windows are plain forms focused through Ui.Activate,
 * copies come from xclip, and private fields are read by reflection through Ui.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using dalnetix;
using Xunit;

namespace tests
{
	public class ClipboardTests
	{
		internal static Control Rows(formMain f) { return Ui.Get<Control>(f, "pMain"); }

		internal static item Newest(formMain f)
		{
			// Rows are expected to stack with the newest at Y 0; Single throws when no row, or
			// more than one row, sits there.
			return Rows(f).Controls.Cast<item>().Single(r => r.Location.Y == 0);
		}

		static string Text(item row) { return Ui.Get<IDataObject>(row, "data").GetData(DataFormats.Text).ToString(); }

		internal static Control Preview(formMain f) { return Ui.Get<Control>(f, "pPrev").Controls.Cast<Control>().Single(); }

		internal static Form Other(string title)
		{
			Form other = new Form();
			other.Text = title;
			other.Controls.Add(new TextBox());
			other.Show();
			Ui.Pump(100);
			// With no window manager running, showing the form does not focus it, so the focus is
			// set directly.
			Ui.Activate(other.Handle);
			return other;
		}

		[Fact]
		public void TextCopiedInAnotherProgramBecomesTheNewestRow()
		{
			formMain f = Ui.Start();
			Form other = Other("notes");
			// Waiting for the title first makes the copy below be tagged with "notes" as its
			// source.
			Assert.True(Ui.Until(() => Ui.Get<Label>(f, "tbMain").Text == "notes"));
			int rows = Rows(f).Controls.Count;

			Ui.Copy("first copy");
			Assert.True(Ui.Until(() => Rows(f).Controls.Count == rows + 1));
			Assert.Equal("first copy", Text(Newest(f)));
			Assert.Equal("notes", Ui.Get<string>(Newest(f), "from"));
			Assert.Equal("first copy", Text(Ui.Get<item>(f, "itemCur")));
			Assert.True(Ui.Until(() => Preview(f) is prev_txt && Ui.Get<Label>(Preview(f), "tb").Text == "first copy"));

			Ui.Pump(100);
			Ui.Copy("second copy");
			Assert.True(Ui.Until(() => Rows(f).Controls.Count == rows + 2));
			Assert.Equal("second copy", Text(Newest(f)));
			other.Close();
			f.Close();
		}

		[Fact]
		public void ActiveWindowNamesThePasteTarget_ShortTitlesAndOwnWindowAside()
		{
			formMain f = Ui.Start();
			Label title = Ui.Get<Label>(f, "tbMain");
			Form other = Other("ab");
			Assert.True(Ui.Until(() => title.Text == "powerClipboard"));
			IntPtr target = Ui.Get<IntPtr>(f, "pasteHWnd");

			// Focusing the program's own window must leave both the paste target and the title as
			// they were.
			Ui.Activate(f.Handle);
			Ui.Pump(300);
			Assert.Equal(target, Ui.Get<IntPtr>(f, "pasteHWnd"));
			Assert.Equal("powerClipboard", title.Text);
			other.Close();
			f.Close();
		}

		[Fact]
		public void DoubleClickPastesIntoTheWindowActiveBefore()
		{
			formMain f = Ui.Start();
			Form other = Other("editor");
			TextBox box = (TextBox)other.Controls[0];
			box.Focus();
			Ui.Until(() => Ui.Get<Label>(f, "tbMain").Text == "editor");
			Assert.Equal("editor", Ui.Get<Label>(f, "tbMain").Text);
			Ui.Copy("pasted text");
			Assert.True(Ui.Until(() => Rows(f).Controls.Count > 0 && Text(Newest(f)) == "pasted text"));

			Ui.Activate(f.Handle);
			Ui.Pump(100);
			box.Text = "";
			// The double-click is raised while the program itself has the focus, so the paste must
			// go to the stored target, the editor's text box, which was emptied just before.
			Ui.Call(Newest(f), "OnDoubleClick", EventArgs.Empty);
			Assert.True(Ui.Until(() => box.Text == "pasted text"));

			other.Close();
			f.Close();
		}
	}
}
