namespace dalnetix
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Asks for the serial. chkSerial is the licence check; there is no key scheme here, so it
	/// accepts none. Closing the dialog after the trial has expired ends the program.
	/// </summary>
	public class serial : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox tbSerial;
		private System.Windows.Forms.Button but_ok;
		private System.Windows.Forms.Label lMessage;

		public serial()
		{
			InitializeComponent();
		}

		public bool chkSerial(string sn)
		{
			return false;
		}

		private void InitializeComponent()
		{
			this.tbSerial = new System.Windows.Forms.TextBox();
			this.but_ok = new System.Windows.Forms.Button();
			this.lMessage = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lMessage
			// 
			this.lMessage.Location = new System.Drawing.Point(10, 10);
			this.lMessage.Name = "lMessage";
			this.lMessage.Size = new System.Drawing.Size(260, 16);
			this.lMessage.Text = "enter your serial and press OK";
			// 
			// tbSerial
			// 
			this.tbSerial.BackColor = System.Drawing.Color.FromArgb(65, 64, 79);
			this.tbSerial.ForeColor = System.Drawing.Color.White;
			this.tbSerial.Location = new System.Drawing.Point(10, 32);
			this.tbSerial.Name = "tbSerial";
			this.tbSerial.Size = new System.Drawing.Size(260, 20);
			this.tbSerial.TabIndex = 0;
			// 
			// but_ok
			// 
			this.but_ok.BackColor = System.Drawing.Color.FromArgb(110, 110, 130);
			this.but_ok.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.but_ok.Location = new System.Drawing.Point(195, 60);
			this.but_ok.Name = "but_ok";
			this.but_ok.Size = new System.Drawing.Size(75, 22);
			this.but_ok.TabIndex = 1;
			this.but_ok.Text = "OK";
			this.but_ok.Click += new System.EventHandler(this.but_ok_Click);
			// 
			// serial
			// 
			this.AcceptButton = this.but_ok;
			this.BackColor = System.Drawing.Color.FromArgb(81, 81, 99);
			this.ClientSize = new System.Drawing.Size(280, 92);
			this.Controls.Add(this.lMessage);
			this.Controls.Add(this.tbSerial);
			this.Controls.Add(this.but_ok);
			this.ForeColor = System.Drawing.Color.White;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "serial";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "enter serial";
			this.TopMost = true;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.serial_Closing);
			this.ResumeLayout(false);
		}

		private void but_ok_Click(object sender, System.EventArgs e)
		{
			if(tbSerial.Text.Trim() == "")
			{
				lMessage.Text = "please enter a serial";
			}
			else if(!chkSerial(tbSerial.Text.Trim()))
			{
				lMessage.Text = "this serial is not valid";
			}
		}

		private void serial_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// After the trial has run out the dialog is all that is left, so closing it ends the
			// program; while the trial runs it is only hidden, to be shown again from the menu.
			if(formMain.expired)
			{
				formMain.bClose = true;
			}
			else
			{
				e.Cancel = true;
				this.Hide();
			}
		}
	}
}
