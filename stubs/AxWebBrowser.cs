// Stand-in for the browser control AxSHDocVw.AxWebBrowser (a renderer, not rebuilt here):
// Navigate(path) shows the text of that document, read only.
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace AxSHDocVw
{
	public class AxWebBrowser : TextBox, ISupportInitialize
	{
		public AxHost.State OcxState;

		public AxWebBrowser()
		{
			Multiline = true;
			ReadOnly = true;
			ScrollBars = ScrollBars.Vertical;
		}

		public void Navigate(string path)
		{
			Text = File.ReadAllText(path);
		}

		public void BeginInit() { }
		public void EndInit() { }
	}
}
