// Stand-in for the outside menu library Utility.AdvMenu, which is not to be had here.
// It owner-draws the items of the menu it is given with its colours and images, draws "-" as a
// separator, and hands a click on to the caller's handler with an AdvMenu whose Text is the item's.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Utility.AdvMenu
{
	public delegate void AdvMenuClickEvent(object sender, EventArgs e);

	public class AdvMenu
	{
		public ImageList MenuImages;
		public Color BarColor = SystemColors.Control;
		public Color BackColor = SystemColors.Menu;
		public Color FrameColor = SystemColors.ControlDark;
		public Color SelectionColor = SystemColors.Highlight;
		public string Text = "";

		const int barWidth = 24;
		Font font = new Font("Tahoma", 8f);

		public void UpdateMenu(Menu menu, AdvMenuClickEvent handler)
		{
			foreach (MenuItem mi in menu.MenuItems)
			{
				mi.OwnerDraw = true;
				mi.MeasureItem += new MeasureItemEventHandler(measureItem);
				mi.DrawItem += new DrawItemEventHandler(drawItem);
				mi.Click += delegate(object sender, EventArgs e)
				{
					AdvMenu clicked = new AdvMenu();
					clicked.Text = ((MenuItem)sender).Text;
					handler(clicked, e);
				};
				UpdateMenu(mi, handler);
			}
		}

		void measureItem(object sender, MeasureItemEventArgs e)
		{
			MenuItem mi = (MenuItem)sender;
			e.ItemHeight = mi.Text == "-" ? 5 : 18;
			e.ItemWidth = barWidth + 8 + (int)e.Graphics.MeasureString(mi.Text, font).Width;
		}

		void drawItem(object sender, DrawItemEventArgs e)
		{
			MenuItem mi = (MenuItem)sender;
			Graphics g = e.Graphics;
			Rectangle r = e.Bounds;
			bool selected = (e.State & DrawItemState.Selected) != 0 && mi.Text != "-";
			using (Brush back = new SolidBrush(selected ? SelectionColor : BackColor))
				g.FillRectangle(back, r);
			using (Brush bar = new SolidBrush(BarColor))
				g.FillRectangle(bar, r.X, r.Y, barWidth, r.Height);
			using (Pen frame = new Pen(FrameColor))
			{
				if (mi.Text == "-")
				{
					g.DrawLine(frame, r.X + barWidth + 2, r.Y + r.Height / 2, r.Right - 2, r.Y + r.Height / 2);
					return;
				}
				if (selected)
					g.DrawRectangle(frame, r.X, r.Y, r.Width - 1, r.Height - 1);
			}
			if (MenuImages != null && mi.Index < MenuImages.Images.Count)
				g.DrawImage(MenuImages.Images[mi.Index], r.X + 2, r.Y + 1);
			using (Brush text = new SolidBrush(mi.Enabled ? FrameColor : BarColor))
				g.DrawString(mi.Text, font, text, r.X + barWidth + 4, r.Y + 2);
		}
	}
}
