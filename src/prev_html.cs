/*
 * Shows clipboard HTML in an embedded web browser control beneath a painted header strip. Each
 * update call paints a copy of the background with the "HTML" title and the source name. It then
 * writes the clipboard's "HTML Format" text to tmp/tmp.html under the startup path, removes the
 * format's header lines, rewrites the file and points the browser at it. The temporary file and
 * the public tmpData list are overwritten on every update, so they only ever hold the latest item.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace dalnetix
{
	/// <summary>
	/// Preview control for HTML clipboard data.
	/// </summary>
	public class prev_html : System.Windows.Forms.UserControl
	{
        private System.Windows.Forms.Button button1;
        private AxSHDocVw.AxWebBrowser axWebBrowser1;
		private System.ComponentModel.IContainer components;

        /// <summary>
        /// Loaded from the ui/default folder under the startup path while the control is being
        /// constructed, so a missing file makes construction throw.
        /// </summary>
        Image imgBkg = Image.FromFile(System.Windows.Forms.Application.StartupPath + "/ui/default/prev_bkg.bmp");
        Image imgOverlay = Image.FromFile(System.Windows.Forms.Application.StartupPath + "/ui/default/prev_overlay.png");
        
		/// <summary>
		/// Arguments of the most recent update call.
		/// </summary>
		IDataObject data = null;
		string dataFormat = null;
		string dataFrom = null;
        
		/// <summary>
		/// img is the painted picture currently set as BackgroundImage and g draws on it; both stay
		/// null until the first update and are replaced on each one.
		/// </summary>
		Image img = null;
		Image bmpPrev = null;
		Graphics g = null;
        /// <summary>
        /// Lines of the latest HTML with the header lines removed; cleared before each rebuild.
        /// </summary>
        public ArrayList tmpData = new ArrayList();

		Font font = new Font("Tahoma", 7.5f, FontStyle.Bold);
		Font font1 = new Font("Tahoma", 8f, FontStyle.Bold);
		/// <summary>
		/// TileFlipXY repeats the texture mirrored in both directions, so text wider or taller than
		/// the texture image is still filled.
		/// </summary>
		TextureBrush brush = new TextureBrush(Image.FromFile(System.Windows.Forms.Application.StartupPath + "/ui/default/prev_txt.png"), WrapMode.TileFlipXY);
		TextureBrush brushOut = new TextureBrush(Image.FromFile(System.Windows.Forms.Application.StartupPath + "/ui/default/prev_txt_out.png"), WrapMode.TileFlipXY);
		SolidBrush brushB = new SolidBrush(Color.FromArgb(255,255,255));
		SolidBrush brushBOut = new SolidBrush(Color.FromArgb(0,0,0));
		TextureBrush brush1 = new TextureBrush(Image.FromFile(System.Windows.Forms.Application.StartupPath + "/ui/default/prev_txt1.png"), WrapMode.TileFlipXY);
		TextureBrush brushOut1 = new TextureBrush(Image.FromFile(System.Windows.Forms.Application.StartupPath + "/ui/default/prev_txt_out1.png"), WrapMode.TileFlipXY);

        public prev_html()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Requires _data to offer "HTML Format"; if it doesn't, GetData returns null and the
		/// ToString call below throws.
		/// </summary>
		public void update(IDataObject _data, string _dataFormat, string _dataFrom) {
			data = _data;
			dataFormat = _dataFormat;
			dataFrom = _dataFrom;

			// A repeated update first releases the previous drawing; it is shown until the new one is set.
			if(g != null) g.Dispose();
			Image imgOld = img;
			// The clone sets the bitmap's size, and drawing the background stretched to
			// Width×Height covers the control area even if the file's size differs.
			img = (Image)imgBkg.Clone();
			g = Graphics.FromImage(img);

			g.DrawImage(imgBkg, 0,0,Width,Height);

			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
			g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
			g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;

			drawStringOut(g, "HTML", font, brush, brushOut, 26,0.5f);
			drawStringOut(g, dataFrom, font, brush, brushOut, 125,0.5f);

			// The new image is assigned before the old one is disposed, so the control never
			// paints a released image.
			BackgroundImage = img;
			if(imgOld != null) imgOld.Dispose();
  			// Failures are ignored because CreateText below creates or overwrites the file either
  			// way.
  			try {
				System.IO.File.Delete(Application.StartupPath + "/tmp/tmp.html");
			} catch {}
			StreamWriter sw = System.IO.File.CreateText(Application.StartupPath + "/tmp/tmp.html");
			sw.WriteLine(data.GetData("HTML Format", false).ToString());
			sw.Flush();
			sw.Close();
			tmpData.Clear();
			StreamReader sr = System.IO.File.OpenText(Application.StartupPath + "/tmp/tmp.html");
			string s;
			while((s=sr.ReadLine())!= null)
			{
				// Drops the lines of the clipboard format's description header (version, start and
				// end offsets, fragment and selection markers, source URL) so the browser receives
				// only markup; a matching prefix is dropped wherever the line appears.
				if(!s.StartsWith("Version:") && !s.StartsWith("StartHTML:") && !s.StartsWith("EndHTML:") && !s.StartsWith("StartFragment:") && !s.StartsWith("EndFragment:") && !s.StartsWith("StartSelection:") && !s.StartsWith("EndSelection:") && !s.StartsWith("SourceURL:") && !s.StartsWith("EndFragment:"))
				{
					tmpData.Add(s);
				}
			}
			sr.Close();
			// Second pass overwrites the file with the kept lines in their original order.
			sw = System.IO.File.CreateText(Application.StartupPath + "/tmp/tmp.html");
			for(int i=0;i<tmpData.Count;i++) {
				sw.WriteLine(tmpData[i]);
			}
			sw.Close();

			// The browser loads the file from disk, so both writers must be closed before this
			// call.
			axWebBrowser1.Navigate(Application.StartupPath + "/tmp/tmp.html");
		}

		/// <summary>
		/// Draws four copies in bOut, each one pixel left, up, down and right, then the text in b
		/// on top, which leaves an outline. At (26, 0.5) the outline copies land at (25, 0.5), (26,
		/// -0.5), (26, 1.5) and (27, 0.5).
		/// </summary>
		private void drawStringOut(Graphics g, string s, Font f, Brush b, Brush bOut, float x,float y) {
			g.DrawString(s, f, bOut, x-1,y);
			g.DrawString(s, f, bOut, x,y-1);
			g.DrawString(s, f, bOut, x,y+1);
			g.DrawString(s, f, bOut, x+1,y);
			g.DrawString(s, f, b, x,y);
		}

		/// <summary>
		/// Each release has its own try/catch, so a field that is still null before the first
		/// update, or a failing release, doesn't stop the rest from being freed.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			try { g.Dispose(); } catch {}
			try { font.Dispose(); } catch {}
			try { font1.Dispose(); } catch {}
			try { brush.Dispose(); } catch {}
			try { brushOut.Dispose(); } catch {}
			try { brushB.Dispose(); } catch {}
			try { brushBOut.Dispose(); } catch {}
			try { brush1.Dispose(); } catch {}
			try { brushOut1.Dispose(); } catch {}
			try { imgBkg.Dispose(); } catch {}
			try { imgOverlay.Dispose(); } catch {}
			try { img.Dispose(); } catch {}

            try { axWebBrowser1.Dispose(); } catch { }

			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(prev_html));
            this.button1 = new System.Windows.Forms.Button();
            this.axWebBrowser1 = new AxSHDocVw.AxWebBrowser();
            ((System.ComponentModel.ISupportInitialize)(this.axWebBrowser1)).BeginInit();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.BackgroundImage = ((Image)(resources.GetObject("button1.BackgroundImage")));
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Location = new System.Drawing.Point(5, 207);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(63, 18);
            this.button1.TabIndex = 0;
            this.button1.Text = "save as...";
            this.button1.Visible = false;
            // 
            // axWebBrowser1
            // 
            this.axWebBrowser1.Enabled = true;
            this.axWebBrowser1.Location = new System.Drawing.Point(5, 16);
            this.axWebBrowser1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWebBrowser1.OcxState")));
            this.axWebBrowser1.Size = new System.Drawing.Size(271, 209);
            this.axWebBrowser1.TabIndex = 1;
            // 
            // prev_html
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(56)), ((System.Byte)(56)), ((System.Byte)(56)));
            this.BackgroundImage = ((Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.button1);
            this.Controls.Add(this.axWebBrowser1);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "prev_html";
            this.Size = new System.Drawing.Size(280, 230);
            this.Load += new System.EventHandler(this.prev_html_Load);
            ((System.ComponentModel.ISupportInitialize)(this.axWebBrowser1)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		private void prev_html_Load(object sender, System.EventArgs e)
		{

		}

	}

}
