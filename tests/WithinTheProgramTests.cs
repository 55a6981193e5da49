using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using dalnetix;
using Xunit;

namespace tests
{
	/// <summary>
	/// Copies made inside the program: Mono passes HTML and files only within one process. Once
	/// Mono has owned the clipboard with such a format it can't read later copies of other
	/// programs, so this class runs last (see ByName).
	/// </summary>
	public class WithinTheProgramTests
	{
		static Control Rows(formMain f) { return ClipboardTests.Rows(f); }
		static item Newest(formMain f) { return ClipboardTests.Newest(f); }
		static Control Preview(formMain f) { return ClipboardTests.Preview(f); }

		[Fact]
		public void HtmlAndFilesCopiedInTheProgramAreKeptByKind()
		{
			formMain f = Ui.Start();
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(dir);
			Func<object, string, Control> copy = (data, format) =>
			{
				int rows = Rows(f).Controls.Count;
				Ui.Pump(100);
				Clipboard.SetDataObject(new DataObject(format, data), false);
				if (!Ui.Until(() => Rows(f).Controls.Count == rows + 1, 2000)) return null;
				Ui.Pump(100);
				return Preview(f);
			};
			Func<string, string[]> file = name => new[] { Path.Combine(dir, name) };

			Control html = copy("Version:0.9\nStartHTML:00000097\n<b>bold</b>", DataFormats.Html);
			Assert.Equal("<b>bold</b>", Ui.Get<TextBox>(html, "axWebBrowser1").Text.Trim());

			File.WriteAllText(file("a.TXT")[0], "file text");
			Control txt = copy(file("a.TXT"), DataFormats.FileDrop);
			Assert.Equal("file text", Ui.Get<Label>(txt, "tb").Text);

			new Bitmap(3, 2).Save(file("b.png")[0]);
			Assert.IsType<prev_img>(copy(file("b.png"), DataFormats.FileDrop));
			Bitmap picture = (Bitmap)Ui.Get<IDataObject>(Newest(f), "data").GetData(DataFormats.Bitmap);
			Assert.Equal(new Size(3, 2), picture.Size);
			// Clearing the history releases the picture loaded from the file.
			Ui.Menu(f, "clear all");
			Assert.Throws<ArgumentException>(() => picture.Width);

			// The header's byte offsets frame the file's text for programs that read them.
			File.WriteAllText(file("c.html")[0], "<i>pagé</i>");
			Control page = copy(file("c.html"), DataFormats.FileDrop);
			Assert.Equal("<!--StartFragment--><i>pagé</i><!--EndFragment-->", Ui.Get<TextBox>(page, "axWebBrowser1").Text.Trim());
			string cfHtml = Ui.Get<IDataObject>(Newest(f), "data").GetData(DataFormats.Html).ToString();
			byte[] bytes = Encoding.UTF8.GetBytes(cfHtml);
			Func<string, int> at = name => int.Parse(Regex.Match(cfHtml, name + ":(\\d+)").Groups[1].Value);
			Assert.Equal("<i>pagé</i>", Encoding.UTF8.GetString(bytes, at("StartFragment"), at("EndFragment") - at("StartFragment")));
			Assert.StartsWith("<!--StartFragment-->", cfHtml.Substring(at("StartHTML")));
			Assert.Equal(bytes.Length, at("EndHTML"));

			File.WriteAllText(file("d.xyz")[0], "?");
			Assert.Null(copy(file("d.xyz"), DataFormats.FileDrop));
			f.Close();
		}

		[Fact]
		public void HtmlRowPastesAsHtmlFormatForOtherPrograms()
		{
			formMain f = Ui.Start();
			Form other = ClipboardTests.Other("editor");
			Assert.True(Ui.Until(() => Ui.Get<Label>(f, "tbMain").Text == "editor"));
			Ui.Pump(100);
			Clipboard.SetDataObject(new DataObject(DataFormats.Html, "<p>para</p>"), false);
			Assert.True(Ui.Until(() => Rows(f).Controls.Count > 0 && Ui.Get<string>(Newest(f), "type") == "html"));

			// Mono's own text box fails on an HTML paste; the window alone takes the Ctrl+V here.
			other.Controls[0].Dispose();
			Ui.Activate(f.Handle);
			Ui.Call(Newest(f), "OnDoubleClick", EventArgs.Empty);
			Ui.Pump(300);
			Assert.Equal("<p>para</p>", Ui.Paste("HTML Format").TrimEnd('\0'));
			other.Close();
			f.Close();
		}
	}
}
