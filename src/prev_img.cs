/*
 * Shows clipboard images as a stretched picture with their size and resolution written over it.
 * update copies the background image shared through formMain and draws the clipboard bitmap across
 * the whole control. It then lays formMain's overlay on top and writes the "Image" title, the
 * source name and four lines of measurements with the outlined-text helper. The result replaces
 * the previous BackgroundImage, which is then released, and the temporary bitmap copy is released
 * at the end of each update.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

namespace dalnetix
{
	/// <summary>
	/// Preview control for image clipboard data.
	/// </summary>
	public class prev_img : System.Windows.Forms.UserControl
	{
        private System.Windows.Forms.Button button1;
        
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Arguments of the most recent update; data holds a new DataObject built from the incoming
		/// object.
		/// </summary>
		IDataObject data = null;
		string dataFormat = null;
		string dataFrom = null;
        
		/// <summary>
		/// img is the current BackgroundImage and g draws on it; bmpPrev holds the clipboard bitmap
		/// only during an update.
		/// </summary>
		Image img = null;
		Image bmpPrev = null;
		Graphics g = null;

		Font font = new Font("Tahoma", 7.5f, FontStyle.Bold);
		Font font1 = new Font("Tahoma", 8f, FontStyle.Bold);
		TextureBrush brush = new TextureBrush(Image.FromFile(System.Windows.Forms.Application.StartupPath + "/ui/default/prev_txt.png"), WrapMode.TileFlipXY);
		TextureBrush brushOut = new TextureBrush(Image.FromFile(System.Windows.Forms.Application.StartupPath + "/ui/default/prev_txt_out.png"), WrapMode.TileFlipXY);
		SolidBrush brushB = new SolidBrush(Color.FromArgb(255,255,255));
		SolidBrush brushBOut = new SolidBrush(Color.FromArgb(0,0,0));
		TextureBrush brush1 = new TextureBrush(Image.FromFile(System.Windows.Forms.Application.StartupPath + "/ui/default/prev_txt1.png"), WrapMode.TileFlipXY);
		TextureBrush brushOut1 = new TextureBrush(Image.FromFile(System.Windows.Forms.Application.StartupPath + "/ui/default/prev_txt_out1.png"), WrapMode.TileFlipXY);

		public prev_img()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
		}

		public void update(IDataObject _data, string _dataFormat, string _dataFrom) {
			data = new DataObject(_data);
			dataFormat = _dataFormat;
			dataFrom = _dataFrom;

			// A repeated update first releases the previous drawing; it is shown until the new one is set.
			if(g != null) g.Dispose();
			Image imgOld = img;
			// The background and the overlay come from formMain rather than from files owned by
			// this control.
			img = (Image)formMain.imgPrevBkg.Clone();
			g = Graphics.FromImage(img);

			g.DrawImage(formMain.imgPrevBkg, 0,0,Width,Height);

			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
			g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
			g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;

			Console.WriteLine(g.DpiX);

			// autoConvert true lets the bitmap be produced from a convertible format. If none is
			// available the cast yields null and Clone throws. Clone gives a copy that this method
			// owns and later disposes.
			bmpPrev = (Bitmap)((Bitmap)_data.GetData("Bitmap", true)).Clone();
			// Stretched to fill the control, so the aspect ratio is not kept. A 640×480 bitmap in
			// a 280×230 control is scaled by about 0.44 across and 0.48 down.
			g.DrawImage(bmpPrev, 0,0,Width,Height);
			g.DrawImage(formMain.imgPrevOverlay, 0,0,Width,Height);

			drawStringOut(g, "Image", font, brush, brushOut, 26,0.5f);
			drawStringOut(g, dataFrom, font, brush, brushOut, 125,0.5f);
			
			// Values are read from the bitmap itself rather than from the stretched drawing, so
			// they give its own pixels and dpi; rows are 15 px apart, starting at y=30.
			drawStringOut(g, "width: " + bmpPrev.Width, font1, brushB, brushBOut, 5,30);
			drawStringOut(g, "height: " + bmpPrev.Height, font1, brushB, brushBOut, 5,45);
			drawStringOut(g, "horizontal: " + bmpPrev.HorizontalResolution + " dpi", font1, brushB, brushBOut, 5,60);
			drawStringOut(g, "vertical: " + bmpPrev.VerticalResolution + " dpi", font1, brushB, brushBOut, 5,75);
			
			BackgroundImage = img;
			// Released only after the new image is assigned, so painting never uses a disposed
			// image.
			if(imgOld != null) imgOld.Dispose();
			bmpPrev.Dispose();
		}

		/// <summary>
		/// Outlined text: bOut is drawn at one-pixel offsets left, up, down and right, then b on
		/// top at (x, y).
		/// </summary>
		private void drawStringOut(Graphics g, string s, Font f, Brush b, Brush bOut, float x,float y) {
			g.DrawString(s, f, bOut, x-1,y);
			g.DrawString(s, f, bOut, x,y-1);
			g.DrawString(s, f, bOut, x,y+1);
			g.DrawString(s, f, bOut, x+1,y);
			g.DrawString(s, f, b, x,y);
		}

		/// <summary>
		/// Each field is released in its own try/catch, so a null image or Graphics before the
		/// first update doesn't prevent the rest from being freed.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			try { img.Dispose(); } catch {}
			try { bmpPrev.Dispose(); } catch {}
			try { g.Dispose(); } catch {}
			try { font.Dispose(); } catch {}
			try { font1.Dispose(); } catch {}
			try { brush.Dispose(); } catch {}
			try { brushOut.Dispose(); } catch {}
			try { brushB.Dispose(); } catch {}
			try { brushBOut.Dispose(); } catch {}
			try { brush1.Dispose(); } catch {}
			try { brushOut1.Dispose(); } catch {}
            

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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(prev_img));
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.BackgroundImage = ((Image)(resources.GetObject("button1.BackgroundImage")));
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Location = new System.Drawing.Point(5, 207);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(103, 18);
            this.button1.TabIndex = 0;
            this.button1.Text = "save image as...";
            this.button1.Visible = false;
            // 
            // prev_img
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(56)), ((System.Byte)(56)), ((System.Byte)(56)));
            this.BackgroundImage = ((Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.button1);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "prev_img";
            this.Size = new System.Drawing.Size(280, 230);
            this.ResumeLayout(false);

		}
		#endregion

	}

}
