/*
 * Exercises formMain's window behaviour: its owner-drawn context menu, the options panel and its
 * drag, clearing and closing, dragging with edge snapping and a remembered position, the
 * double-click shape toggle and the fade on deactivation. Mouse handlers are invoked through
 * reflection with Cursor.Position set beforehand. In the drag test the event coordinates stay at
 * zero, so the moves follow the cursor, not the event arguments.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using dalnetix;
using Xunit;

namespace tests
{
	public class MainWindowTests
	{
		[Fact]
		public void MenuDrawsTheTrialEntries_AndHelpOpensOptions()
		{
			formMain f = Ui.Start();
			ContextMenu menu = Ui.Get<ContextMenu>(f, "contextMenu1");
			string texts = "";
			// Every entry, "-" separators included, is expected to be owner-drawn, as
			// AdvMenu.UpdateMenu sets.
			foreach (MenuItem m in menu.MenuItems) { texts += m.Text + "|"; Assert.True(m.OwnerDraw); }
			Assert.Equal("clear all|help|buy|enter serial|-|forum (report bugs, post ideas, ...)|website|-|close|", texts);
			Assert.Same(menu, f.ContextMenu);

			Ui.Menu(f, "help");
			Ui.Pump(100);
			Assert.True(f.opt.Visible);
			Cursor.Position = new Point(f.opt.Left + 10, f.opt.Top + 10);
			Ui.Call(f.opt, "options_MouseDown", f.opt, new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
			Point at = f.opt.Location;
			Cursor.Position = new Point(Cursor.Position.X + 40, Cursor.Position.Y + 30);
			Ui.Pump(50);
			Ui.Call(f.opt, "options_MouseMove", f.opt, new MouseEventArgs(MouseButtons.Left, 0, 50, 40, 0));
			// The panel is expected to move by the cursor's offset of 40 by 30 since the
			// mouse-down.
			Assert.Equal(new Point(at.X + 40, at.Y + 30), f.opt.Location);
			Ui.Call(Ui.Get<PictureBox>(f.opt, "pbClose"), "OnClick", EventArgs.Empty);
			Assert.False(f.opt.Visible);
			f.Close();
		}

		[Fact]
		public void ClearAllEmptiesHistoryAndPreview_CloseEndsTheProgram()
		{
			formMain f = Ui.Start();
			Control pMain = Ui.Get<Control>(f, "pMain"), pPrev = Ui.Get<Control>(f, "pPrev");
			Ui.Pump(100);
			Clipboard.SetDataObject("one", false);
			Assert.True(Ui.Until(() => pMain.Controls.Count > 0 && pPrev.Controls.Count > 0));

			Ui.Menu(f, "clear all");
			Assert.Equal(0, pMain.Controls.Count);
			Assert.Equal(0, pPrev.Controls.Count);

			Ui.Menu(f, "close");
			Ui.Pump(50);
			Assert.True(f.IsDisposed);
		}

		[Fact]
		public void DragMovesSnapsToEdgesAndIsKeptForTheNextStart()
		{
			formMain f = Ui.Start();
			Label title = Ui.Get<Label>(f, "tbMain");
			int bottom = Screen.PrimaryScreen.Bounds.Height;
			f.Location = new Point(100, 100);
			Cursor.Position = new Point(130, 105);
			Ui.Pump(50);
			// The press at cursor (130, 105) on a form at (100, 100) holds an offset of (30, 5),
			// so drag(230, 205) places it at (200, 200).
			Ui.Call(f, "FormMain_MouseDown", title, new MouseEventArgs(MouseButtons.Left, 1, 4, 5, 0));
			Action<int, int> drag = (x, y) =>
			{
				Cursor.Position = new Point(x, y);
				Ui.Pump(50);
				Ui.Call(f, "FormMain_MouseMove", title, new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0));
			};
			drag(230, 205);
			Assert.Equal(new Point(200, 200), f.Location);
			// Without snapping, (37, 12) would give (7, 7); the form is expected to snap to the
			// top-left corner instead.
			drag(37, 12);
			Assert.Equal(new Point(0, 0), f.Location);
			// Likewise bottom - 25 is expected to snap to bottom - 26, against the screen's bottom
			// edge.
			drag(330, bottom - 20);
			Assert.Equal(new Point(300, bottom - 26), f.Location);
			// The last position, (300, 300), is what the next start must restore.
			drag(330, 305);
			f.Close();

			formMain again = Ui.Start();
			Assert.Equal(new Point(300, 300), again.Location);
			again.Close();
		}

		[Fact]
		public void DoubleClickTogglesTheExpandedShape()
		{
			formMain f = Ui.Start();
			Label title = Ui.Get<Label>(f, "tbMain");
			Func<RectangleF> shape = () => { using (Graphics g = f.CreateGraphics()) return f.Region.GetBounds(g); };
			Ui.Call(title, "OnDoubleClick", EventArgs.Empty);
			// The expanded and collapsed regions are expected at 473 by 296 and 201 by 26, both
			// offset by -1.
			Assert.Equal(new RectangleF(-1, -1, 473, 296), shape());
			Ui.Call(title, "OnDoubleClick", EventArgs.Empty);
			Assert.Equal(new RectangleF(-1, -1, 201, 26), shape());
			f.Close();
		}

		[Fact]
		public void FadesWhenAnotherWindowIsActive()
		{
			formMain f = Ui.Start();
			Ui.Call(f, "OnActivated", EventArgs.Empty);
			Assert.True(Ui.Until(() => f.Opacity == 1));
			Ui.Call(f, "OnDeactivate", EventArgs.Empty);
			Assert.True(Ui.Until(() => f.Opacity == 0.6));
			Ui.Call(f, "OnActivated", EventArgs.Empty);
			Assert.True(Ui.Until(() => f.Opacity == 1));
			f.Close();
		}
	}
}
