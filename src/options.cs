/*
 * A borderless, topmost options window with a rounded outline, moved by dragging with the left
 * button. A 50 ms timer fades its opacity toward the target o, which activation sets to 1.0 and
 * deactivation to 0.6. The close button swaps between two images on hover, and it and the OK and
 * Cancel handlers hide the window rather than close it, so the same instance can be shown again.
 */
namespace dalnetix
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Microsoft.Win32;

	
	public partial class options : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.PictureBox pbClose;
		private System.ComponentModel.IContainer components;
        private System.Drawing.Point mouse_offset;
        /// <summary>
        /// imgClose_over is shown on MouseEnter and imgClose on MouseLeave.
        /// </summary>
        private System.Drawing.Image imgClose_over = System.Drawing.Image.FromFile((formMain.imgPath + "options_but_x_over.BMP"));
        /// <summary>
        /// Both close-button images are loaded when the form is built and released in Dispose.
        /// </summary>
        private System.Drawing.Image imgClose = System.Drawing.Image.FromFile((formMain.imgPath + "options_but_x.BMP"));

        /// <summary>
        /// Target opacity that timer1_Tick moves Opacity toward.
        /// </summary>
        public double o = 0.0;

        public options()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // Matches the 280 by 270 client size; r is used as each arc's width and height, so the
            // corner radius is 7 pixels.
            drawReg(280, 270, 14);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				imgClose.Dispose();
				imgClose_over.Dispose();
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
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(options));
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.pbClose = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 50;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // pbClose
            // 
            this.pbClose.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pbClose.BackgroundImage")));
            this.pbClose.Location = new System.Drawing.Point(258, -1);
            this.pbClose.Name = "pbClose";
            this.pbClose.Size = new System.Drawing.Size(21, 14);
            this.pbClose.TabIndex = 11;
            this.pbClose.TabStop = false;
            this.pbClose.Click += new System.EventHandler(this.pbClose_Click);
            this.pbClose.MouseEnter += new System.EventHandler(this.pbClose_MouseEnter);
            this.pbClose.MouseLeave += new System.EventHandler(this.pbClose_MouseLeave);
            // 
            // options
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.DarkGray;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(280, 270);
            this.ControlBox = false;
            this.Controls.Add(this.pbClose);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "options";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "options";
            this.TopMost = true;
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.options_MouseDown);
            this.Load += new System.EventHandler(this.options_Load);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.options_MouseUp);
            this.Activated += new System.EventHandler(this.options_Activated);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.options_MouseMove);
            this.Leave += new System.EventHandler(this.options_Deactivate);
            this.Enter += new System.EventHandler(this.options_Activated);
            this.Deactivate += new System.EventHandler(this.options_Deactivate);
            this.ResumeLayout(false);

        }
		#endregion

        private void label2_Click(object sender, System.EventArgs e)
        {

        }

        private void label1_Click(object sender, System.EventArgs e)
        {

        }

        private void options_Load(object sender, System.EventArgs e)
        {

         }

        private void pbClose_Click(object sender, System.EventArgs e)
        {
            this.Hide();
        }

        private void but_ok_Click(object sender, System.EventArgs e)
        {
            this.Hide();
        }

        private void but_cancel_Click(object sender, System.EventArgs e)
        {
           
            this.Hide();
        }

     


        private void options_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Stores the window's top-left relative to the cursor. A window at (100,100) with the
            // cursor at (130,105) gives (-30,-5), and MouseMove then puts the window at (170,195)
            // when the cursor reaches (200,200).
            mouse_offset = new Point(Location.X - Control.MousePosition.X, Location.Y - Control.MousePosition.Y);
        }

        private void options_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {

        }

        private void options_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Point mousePos = Control.MousePosition;

                // Update the new position based upon our internal
                // mouse_offset values.
                mousePos.Offset(mouse_offset.X, mouse_offset.Y);

                this.Location = mousePos;
            }
        }

        private void options_Activated(object sender, System.EventArgs e)
        {
            o = 1.0;
        }

        private void options_Deactivate(object sender, System.EventArgs e)
        {
            o = 0.6f;
        }

        private void timer1_Tick(object sender, System.EventArgs e)
        {

            if (o != this.Opacity)
            {
                // Moves Opacity by 0.1 per tick, so fading from 1.0 to 0.6 takes four ticks, 200
                // ms. Rounding both values to one decimal clears the float error of 0.6f and of
                // the repeated steps, so they become equal and the fade stops.
                if (o < Opacity) { Opacity -= 0.1f; }
                else if (o > Opacity) { Opacity += 0.1f; }
                this.Opacity = Math.Round(Opacity, 1);
                o = Math.Round(o, 1);

            }
         }

       private void tbLineSpeed_TextChanged(object sender, System.EventArgs e)
        {
      
        }

        private void drawReg(int w, int h, int r)
        {
            // If building the outline throws, the window keeps its rectangular shape.
            try
            {
                System.Drawing.Drawing2D.GraphicsPath sh = new System.Drawing.Drawing2D.GraphicsPath();
                // Four quarter arcs run clockwise from the top-left corner; the path joins each
                // arc to the next with a straight edge, and CloseFigure adds the last one.
                sh.AddArc(0, 0, r, r, 180, 90);
                sh.AddArc(w - r, 0, r, r, 270, 90);
                sh.AddArc(w - r, h - r, r, r, 0, 90);
                sh.AddArc(0, h - r, r, r, 90, 90);
                sh.CloseFigure();
                this.Region = new System.Drawing.Region(sh);
            }
            catch { }
        }

        private void pbClose_MouseEnter(object sender, EventArgs e)
        {
            this.pbClose.BackgroundImage = imgClose_over;
        }

        private void pbClose_MouseLeave(object sender, EventArgs e)
        {
            this.pbClose.BackgroundImage = imgClose;
        }
    }
}
