/*
 * Shows clipboard plain text in a transparent label over a painted header strip. update paints a
 * copy of the background with the "Plain Text" title and the source name, using the same
 * outlined-text drawing as the other preview controls. It swaps that picture in as
 * BackgroundImage, releasing the previous one, and puts the clipboard's "Text" data into the
 * label. The label sits below the header strip, so the text never covers the title.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace dalnetix
{
	/// <summary>
	/// Preview control for plain text clipboard data.
	/// </summary>
	public class prev_txt : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Arguments of the most recent update call.
		/// </summary>
		IDataObject data;
		string dataFormat;
		string dataFrom;
        private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label tb;
		/// <summary>
		/// Graphics that draws on img; both are null until the first update and are replaced on
		/// each one.
		/// </summary>
		Graphics g = null;
        /// <summary>
        /// Read from the ui/default folder under the startup path when the control is constructed,
        /// so a missing file makes construction throw.
        /// </summary>
        Image imgBkg = Image.FromFile(System.Windows.Forms.Application.StartupPath + "/ui/default/prev_bkg.bmp");
        Image imgOverlay = Image.FromFile(System.Windows.Forms.Application.StartupPath + "/ui/default/prev_overlay.png");

        Image img = null;
		Image bmpPrev = null;
        public ArrayList tmpData = new ArrayList();

		Font font = new Font("Tahoma", 7.5f, FontStyle.Bold);
		Font font1 = new Font("Tahoma", 8f, FontStyle.Bold);
		TextureBrush brush = new TextureBrush(Image.FromFile(System.Windows.Forms.Application.StartupPath + "/ui/default/prev_txt.png"), WrapMode.TileFlipXY);
		TextureBrush brushOut = new TextureBrush(Image.FromFile(System.Windows.Forms.Application.StartupPath + "/ui/default/prev_txt_out.png"), WrapMode.TileFlipXY);
		SolidBrush brushB = new SolidBrush(Color.FromArgb(255,255,255));
		SolidBrush brushBOut = new SolidBrush(Color.FromArgb(0,0,0));
		TextureBrush brush1 = new TextureBrush(Image.FromFile(System.Windows.Forms.Application.StartupPath + "/ui/default/prev_txt1.png"), WrapMode.TileFlipXY);
		TextureBrush brushOut1 = new TextureBrush(Image.FromFile(System.Windows.Forms.Application.StartupPath + "/ui/default/prev_txt_out1.png"), WrapMode.TileFlipXY);

		public prev_txt()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Requires _data to offer "Text"; if it doesn't, GetData returns null and the ToString
		/// call below throws.
		/// </summary>
		public void update(IDataObject _data, string _dataFormat, string _dataFrom) {
			data = _data;
			dataFormat = _dataFormat;
			dataFrom = _dataFrom;

			// A repeated update first releases the previous drawing; it is shown until the new one is set.
			if(g != null) g.Dispose();
			Image imgOld = img;
			// Cloning fixes the bitmap size, and the stretched draw below fills the control area
			// over it.
			img = (Image)imgBkg.Clone();
			g = Graphics.FromImage(img);

			g.DrawImage(imgBkg, 0,0,Width,Height);

			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
			g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
			g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;

			// Title at x=26 and source name at x=125, both on the header strip at y=0.5.
			drawStringOut(g, "Plain Text", font, brush, brushOut, 26,0.5f);
			drawStringOut(g, dataFrom, font, brush, brushOut, 125,0.5f);

			// The new picture is assigned before the old one is disposed, so the control never
			// paints a released image.
			BackgroundImage = img;
			if(imgOld != null) imgOld.Dispose();
			tb.Text = data.GetData("Text", false).ToString();
		}

		/// <summary>
		/// Draws the text four times in bOut, shifted one pixel left, up, down and right, then once
		/// in b, so the glyphs get an outline; at (125, 0.5) the shifted copies land at 124, 126
		/// and at y -0.5 and 1.5.
		/// </summary>
		private void drawStringOut(Graphics g, string s, Font f, Brush b, Brush bOut, float x,float y) {
			g.DrawString(s, f, bOut, x-1,y);
			g.DrawString(s, f, bOut, x,y-1);
			g.DrawString(s, f, bOut, x,y+1);
			g.DrawString(s, f, bOut, x+1,y);
			g.DrawString(s, f, b, x,y);
		}

		/// <summary>
		/// Each release has its own try/catch, so fields that are still null before the first
		/// update don't stop the others from being freed.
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
            
			try { tb.Dispose(); } catch {}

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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(prev_txt));
            this.button1 = new System.Windows.Forms.Button();
            this.tb = new System.Windows.Forms.Label();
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
            // 
            // tb
            // 
            this.tb.BackColor = System.Drawing.Color.Transparent;
            this.tb.Font = new System.Drawing.Font("Verdana", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.tb.Location = new System.Drawing.Point(5, 16);
            this.tb.Name = "tb";
            this.tb.Size = new System.Drawing.Size(270, 212);
            this.tb.TabIndex = 1;
            // 
            // prev_txt
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(56)), ((System.Byte)(56)), ((System.Byte)(56)));
            this.BackgroundImage = ((Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.tb);
            this.Controls.Add(this.button1);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "prev_txt";
            this.Size = new System.Drawing.Size(280, 230);
            this.Load += new System.EventHandler(this.prev_txt_Load);
            this.ResumeLayout(false);

		}
		#endregion

		private void prev_txt_Load(object sender, System.EventArgs e)
		{

		}

	}

}
