/*
 * A preview panel for file rows. update stores the data, format and label it is given, paints a
 * fresh copy of the background with the caption File and the label in outlined text, and shows the
 * item's plain text in the tb label. Its pictures and brushes are loaded from ui/default under the
 * application folder when the control is built, and Dispose releases each in a guarded step.
 */
namespace dalnetix
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;
    	
	public class prev_file : System.Windows.Forms.UserControl
	{

        /// <summary>
        /// Background picture: update clones it for each drawing and also paints it, scaled, onto
        /// that clone.
        /// </summary>
        private System.Drawing.Image imgBkg = System.Drawing.Image.FromFile(Application.StartupPath + "/ui/default/prev_bkg.bmp");
        private System.Drawing.Image imgOverlay = System.Drawing.Image.FromFile(Application.StartupPath + "/ui/default/prev_overlay.png");
        public System.Collections.ArrayList tmpData = new ArrayList();
        private System.Drawing.Graphics g = null;
        private System.Drawing.Image img = null;
        private System.Windows.Forms.IDataObject data;
        private string dataFormat;
        private string dataFrom;

        private System.Drawing.Font font = new System.Drawing.Font("Tahoma", 7.5f, System.Drawing.FontStyle.Bold);
        private System.Drawing.Font font1 = new System.Drawing.Font("Tahoma", 8, System.Drawing.FontStyle.Bold);
        /// <summary>
        /// Texture brushes for outlined captions; Clamp keeps the texture from repeating, so text
        /// is painted only where it overlaps the picture.
        /// </summary>
        private System.Drawing.TextureBrush brush = new System.Drawing.TextureBrush(System.Drawing.Image.FromFile(Application.StartupPath + "/ui/default/prev_txt.png"), System.Drawing.Drawing2D.WrapMode.Clamp);
        private System.Drawing.TextureBrush brushOut = new System.Drawing.TextureBrush(System.Drawing.Image.FromFile(Application.StartupPath + "/ui/default/prev_txt_out.png"), System.Drawing.Drawing2D.WrapMode.Clamp);
        private System.Drawing.SolidBrush brushB = new System.Drawing.SolidBrush(Color.FromArgb(255, 255, 255));
        private System.Drawing.SolidBrush brushBOut = new System.Drawing.SolidBrush(Color.FromArgb(0, 0, 0));
        private System.Drawing.TextureBrush brush1 = new System.Drawing.TextureBrush(System.Drawing.Image.FromFile(Application.StartupPath + "/ui/default/prev_txt1.png"), System.Drawing.Drawing2D.WrapMode.Clamp);
        private System.Drawing.TextureBrush brushOut1 = new System.Drawing.TextureBrush(System.Drawing.Image.FromFile(Application.StartupPath + "/ui/default/prev_txt_out1.png"), System.Drawing.Drawing2D.WrapMode.Clamp);
        private System.Windows.Forms.Button button1;
        private Label tb;

		private System.ComponentModel.IContainer components;

		public prev_file()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        public void update(IDataObject _data, string _dataFormat, string _dataFrom)
        {
            data = _data;
            dataFormat = _dataFormat;
            dataFrom = _dataFrom;

            // A repeated update first releases the previous drawing; it is shown until the new one is set.
            if(g != null) g.Dispose();
            Image imgOld = img;
            img = (Image)imgBkg.Clone();
            g = Graphics.FromImage(img);
            // Stretches the background to the control's current Width and Height.
            g.DrawImage(imgBkg, 0, 0, this.Width, this.Height);
                                                 
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            g.CompositingQuality = CompositingQuality.HighQuality;
            g.CompositingMode = CompositingMode.SourceOver;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.SmoothingMode = SmoothingMode.HighQuality;

            // Places the caption at x 26 and the source label at x 125, both on the top line.
            drawStringOut(g, "File", font, brush, brushOut, 26.0f, 0.5f);
            drawStringOut(g, dataFrom , font, brush, brushOut, 125.0f,0.5f);


            this.BackgroundImage = img;
            if(imgOld != null) imgOld.Dispose();
            // data must hold DataFormats.Text itself, because conversion from other text formats
            // is turned off here.
            this.tb.Text = this.data.GetData(DataFormats.Text, false).ToString();
           
        }

        /// <summary>
        /// Draws outlined text. The string is drawn four times with bOut, shifted one pixel left,
        /// up, down and right, then once with b at the exact spot; at (26, 0.5) the outline copies
        /// land at (25, 0.5), (26, -0.5), (26, 1.5) and (27, 0.5). The fill is drawn last so it
        /// sits on top of the outline.
        /// </summary>
        private void drawStringOut(Graphics g, string s, Font f, Brush b, Brush bOut, float x, float y)
        {

            g.DrawString(s, f, bOut, x - 1.0f, y);
            g.DrawString(s, f, bOut, x, y - 1.0f);
            g.DrawString(s, f, bOut, x, y + 1.0f);
            g.DrawString(s, f, bOut, x + 1.0f, y);
            g.DrawString(s, f, b, x, y);
        }

		/// <summary>
		/// Each resource is released in its own try block, so one failure, such as g still being
		/// null before any update, doesn't stop the rest; the three images share one block.
		/// </summary>
		protected override void Dispose( bool disposing )
		{

            try
            {
                g.Dispose();
            }
            catch { }

            try
            {
                font.Dispose();
            }
            catch { }

            try
            {
                font1.Dispose();
            }
            catch { }

            try
            {
                brush.Dispose();
            }
            catch { }

            try
            {
                brushOut.Dispose();
            }
            catch { }

            try
            {
                brushB.Dispose();
            }
            catch { }

            try
            {
                brushBOut.Dispose();
            }
            catch { }
            try
            {
                brush1.Dispose();
            }
            catch { }

            try
            {
                brushOut1.Dispose();
            }
            catch { }

            try
            {
                imgBkg.Dispose();
                imgOverlay.Dispose();
                img.Dispose();
            }
            catch { }

			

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
            this.button1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button1.BackgroundImage")));
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.button1.Location = new System.Drawing.Point(5, 207);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(63, 18);
            this.button1.TabIndex = 0;
            this.button1.Text = "save as...";
            // 
            // tb
            // 
            this.tb.BackColor = System.Drawing.Color.Transparent;
            this.tb.Font = new System.Drawing.Font("Verdana", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb.Location = new System.Drawing.Point(5, 16);
            this.tb.Name = "tb";
            this.tb.Size = new System.Drawing.Size(270, 212);
            this.tb.TabIndex = 1;
            // 
            // prev_txt
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(56)), ((System.Byte)(56)), ((System.Byte)(56)));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.tb);
            this.Controls.Add(this.button1);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "prev_txt";
            this.Size = new System.Drawing.Size(280, 230);
            this.Load += new System.EventHandler(this.prev_file_Load);
            this.ResumeLayout(false);

        }
		#endregion

        private void prev_file_Load(object sender, EventArgs e)
        {

        }

    }
}
