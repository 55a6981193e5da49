/*
 * Holds one clipboard-history row. setData picks one format from an incoming data object (HTML,
 * text, bitmap, or a dropped file whose contents it loads) and keeps a single-format copy in data,
 * plus a display label in from. draw paints the label and an icon chosen by type onto a clone of
 * one of formMain's three row images, and that clone becomes the background; mouse enter, leave
 * and click switch between those images. A successful setData or a click copies data, format and
 * label into formMain's preview fields and sets bPrev, and a double click copies data and format
 * into its paste fields and sets both paste flags.
 */
namespace dalnetix
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;
	
	public class item : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
        private string[] files;


        private uint less = 0;
        /// <summary>
        /// Kind chosen by setData: html, text, image, file, or the Serializable or SymbolicLink
        /// format name. It picks the icon in draw, and if it is still empty at the end of setData
        /// the item is rejected.
        /// </summary>
        private string type = "";
        private IDataObject data = null;
        /// <summary>
        /// Label drawn on the row: the caller's source name, or, for a dropped file, a name rebuilt
        /// from the file's drive and name.
        /// </summary>
        private string from = "";
        /// <summary>
        /// Clipboard format name that data holds; it is published to formMain alongside data.
        /// </summary>
        private string dataformat = "";
        /// <summary>
        /// Bitmap owned by this row, copied from the clipboard or loaded from a dropped image file;
        /// Dispose releases it.
        /// </summary>
        private Bitmap bmp = null;

        private Graphics g = null;
        private Image tmpImage = null;

            private Font font = new Font("Tahoma", 7.5f, System.Drawing.FontStyle.Regular);
            private Font fontB = new Font("Arial", 8, System.Drawing.FontStyle.Bold); 
            /// <summary>
            /// Fills the label text with formMain.imgItemTxt; Clamp keeps the texture from
            /// repeating, so text is painted only where it overlaps the picture.
            /// </summary>
            private TextureBrush brush = new TextureBrush(formMain.imgItemTxt, WrapMode.Clamp);

        public item()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns false if no supported format is found, a dropped file has an unknown extension
        /// or can't be read, or any step throws. On success the row becomes formMain's preview and
        /// is drawn in its normal state.
        /// </summary>
        public bool setData(IDataObject _data, string _from)
        { // true if ok

            data = new DataObject(less);
            data = _data;
            from = _from;

            try
            {

                // HTML takes precedence, and the text checks run only when no HTML is present.
                // Each branch replaces data with a new object holding just the chosen entry, so
                // later checks test that copy. Among the three text checks, a later match
                // overwrites the format an earlier one set.
                if (_data.GetDataPresent(DataFormats.Html, true))
                {
                    dataformat = DataFormats.Html;
                    type = "html";
                    System.Console.WriteLine(dataformat);

                    data = new DataObject(DataFormats.Html, data.GetData(DataFormats.Html).ToString());
                }
                else
                {
                    if (data.GetDataPresent(DataFormats.UnicodeText, true))
                    {
                        dataformat = DataFormats.UnicodeText;
                        type = "text";
                        System.Console.WriteLine(dataformat);
                        data = new DataObject(DataFormats.Text, data.GetData(DataFormats.Text, true).ToString());
                    }
                    if (data.GetDataPresent(DataFormats.OemText, false))
                    {
                        dataformat = DataFormats.OemText;
                        type = "text";
                        System.Console.WriteLine(dataformat);
                        data = new DataObject(DataFormats.Text, data.GetData(DataFormats.Text, true).ToString());
                    }
                    if (data.GetDataPresent(DataFormats.Text, false))
                    {
                        dataformat = DataFormats.Text;
                        type = "text";
                        System.Console.WriteLine(dataformat);
                        data = new DataObject(DataFormats.Text, data.GetData(DataFormats.Text, true).ToString());
                    }
                }
                // Tested against data as the text branches left it; the bitmap is copied into bmp
                // so the row keeps its own image.
                if (data.GetDataPresent(DataFormats.Bitmap, true))
                {
                    dataformat = DataFormats.Bitmap;
                    type = "image";
                    System.Console.WriteLine(dataformat);
                    bmp = new Bitmap((Bitmap)data.GetData(DataFormats.Bitmap));
                    data = new DataObject(DataFormats.Bitmap, bmp);
                }

                // The earlier branches leave data holding a single text, HTML or bitmap entry, so
                // a file list is found here only when none of them matched.
                if (data.GetDataPresent(DataFormats.FileDrop, false))
                {

                    dataformat = DataFormats.FileDrop;
                    System.Console.WriteLine("FILE");
                    type = "file";
                    files = (string[])data.GetData(dataformat);
                    // Only the first dropped file is used; an empty list throws here and the outer
                    // catch returns false.
                    string ext = System.IO.Path.GetExtension(files.GetValue(0).ToString()).ToLower();
                    // The label keeps the drive and the file name but hides the folders, so
                    // C:\docs\notes.txt becomes C:\..\notes.txt.
                    from = System.IO.Path.GetPathRoot(files.GetValue(0).ToString());
                    from += "..\\";
                    from += System.IO.Path.GetFileName(files.GetValue(0).ToString());
                    System.Console.WriteLine(ext);
                    // The lowercased extension is looked up in formMain's text, image and HTML
                    // lists, and the file's contents replace data. type stays file, so the row
                    // shows the file icon; an extension in none of the lists rejects the item.
                    if (formMain.txts.Contains(ext))
                    {
                        dataformat = DataFormats.Text;
                        System.IO.TextReader str = System.IO.File.OpenText(files.GetValue(0).ToString());

                        string tmpStr = str.ReadToEnd();
                        data = new DataObject(DataFormats.Text, tmpStr);
                        str.Close();
                    }
                    else if (formMain.images.Contains(ext))
                    {
                        dataformat = DataFormats.Bitmap;
                        bmp = new Bitmap(files.GetValue(0).ToString(), true);
                        data = new DataObject(DataFormats.Bitmap, bmp);
                    }
                    else if (formMain.htmls.Contains(ext))
                    {
                        dataformat = DataFormats.Html;
                        System.Uri itemAddr = new System.Uri(files.GetValue(0).ToString());
                        string tmpClipboardData = "";
 
                       
                        try
                        {
                            string htmldoc = "";

                            // read data from URI ...
                            string response;
                            System.Net.FileWebRequest request = (System.Net.FileWebRequest)System.Net.WebRequest.Create(itemAddr);
                            System.Net.FileWebResponse fw = (System.Net.FileWebResponse)request.GetResponse();
                            
                            System.IO.Stream resStr = fw.GetResponseStream();
                            System.Text.Encoding utf8 =
                                    System.Text.Encoding.GetEncoding("utf-8");
                            System.IO.StreamReader streamReader = new System.IO.StreamReader(resStr, utf8);
                            
                                   char[] cBuf = new char[256];
                                   // Reads the file as UTF-8 in 256-character chunks until Read
                                   // returns zero.
                                   Int32 count = streamReader.Read(cBuf, 0, 256);
                                   while (count > 0)
                                   {
                                       response = new string(cBuf, 0, count);
                                       htmldoc += response;
                                       count = streamReader.Read(cBuf, 0, 256);
                                   }
                                   htmldoc = htmldoc.Replace("img src=\"", "img src =\"file:///" + System.IO.Path.GetDirectoryName(files.GetValue(0).ToString()) + "\\");

                                   fw.Close();
                                   streamReader.Close();
                                    string newLine = "\n";
                                        // The offsets count UTF-8 bytes; each is padded to nine digits, so the
                                        // header is 96 bytes long.
                                        int startHtml = 96, startFragment = startHtml + "<!--StartFragment-->".Length;
                                        // Example: StartFragment is 96 + 20 = 116, and a 1000-byte
                                        // document gives EndFragment 1116 and EndHTML 1116 + 18 =
                                        // 1134, where 20 and 18 are the lengths of the two
                                        // markers.
                                        int endFragment = startFragment + System.Text.Encoding.UTF8.GetByteCount(htmldoc);
                                        tmpClipboardData += "Version:1.0" + newLine;
                                        tmpClipboardData += "StartHTML:" + startHtml.ToString("d9") + newLine;
                                        tmpClipboardData += "EndHTML:" + (endFragment + "<!--EndFragment-->".Length).ToString("d9") + newLine;
                                        tmpClipboardData += "StartFragment:" + startFragment.ToString("d9") + newLine;
                                        tmpClipboardData += "EndFragment:" + endFragment.ToString("d9") + newLine;
                                        tmpClipboardData += "<!--StartFragment-->" + htmldoc + "<!--EndFragment-->";
                        }
                        catch (Exception o)
                        {
                            // A file that can't be read rejects the item.
                            System.Console.WriteLine(o);
                            return false;
                        }
                       
                        // The CF_HTML text goes through a DataObject and is read back as a string,
                        // which becomes the only Html entry of data.
                        IDataObject ido = new DataObject(DataFormats.Html, tmpClipboardData);
                        data = new DataObject(DataFormats.Html, ido.GetData(DataFormats.Html, true).ToString());
                    }
                    else
                    {
                        return false;
                    }
                    
                }
                // For these formats type is the format's own name, which draw has no icon for, so
                // the row shows only its label.
                if (data.GetDataPresent(DataFormats.Serializable, true))
                {
                    dataformat = DataFormats.Serializable;
                    type = dataformat;
                    System.Console.WriteLine(dataformat);
                    
                }
                if (data.GetDataPresent(DataFormats.SymbolicLink, true))
                {
                    dataformat = DataFormats.SymbolicLink;
                    type = dataformat;
                    System.Console.WriteLine(dataformat);
                }

            }
            catch
            {
                return false;
            }

            if (type == "")
                return false;

            // Same publishing steps as a click: the accepted row fills formMain's preview fields
            // and bPrev is set.
            formMain.prevData = data;
            formMain.prevFormat = dataformat;
            formMain.prevFrom = from;
            formMain.bPrev = true;
            draw(0);
            return true;
        }

        /// <summary>
        /// Downloads address in 1024-byte reads, decoding each block as ASCII. On an error it shows
        /// a message box and returns whatever text had been read, which may be empty.
        /// </summary>
        private string getHTML(string address, string login, string pass)
        {
            string htmldoc = "";
        
            try
            {
                System.Net.WebRequest remoteFileData = System.Net.WebRequest.Create(address);
                System.Net.WebResponse response = remoteFileData.GetResponse();
                System.IO.Stream stream = response.GetResponseStream();
                byte[] buffer = new byte[1024];
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) != 0)
                {
                    htmldoc += System.Text.Encoding.ASCII.GetString(buffer, 0, read);
                }
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("Error Getting HTML address = " + address);
            }
            return htmldoc;
        }

        

        /// <summary>
        /// Repaints the row: 0 normal, 1 mouse over, 2 pressed. It first releases the previous
        /// Graphics and image; on the first call both are null, and the exception is swallowed.
        /// </summary>
        private void draw(int i)
        {

            try
            {
                g.Dispose();
            }
            catch { }

            try
            {
                tmpImage.Dispose();
            }
            catch { }

            if (i == 0)
            {
                // Draws on a clone so the shared formMain image stays untouched.
                tmpImage = (Image)formMain.imgItem.Clone();
            }
            else if (i == 1)
            {
                tmpImage = (Image)formMain.imgItem_over.Clone();
            }
            else if (i == 2)
            {
                tmpImage = (Image)formMain.imgItem_down.Clone();
            }

            g = Graphics.FromImage(tmpImage);
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            g.DrawString(from, font, brush, 40.0f, 0.0f);

            if (type == "html")
            {
                g.DrawImageUnscaled(formMain.iconHtml, 5, 0);

            }
            else if (type == "text")
            {
                g.DrawImageUnscaled(formMain.iconTxt, 5, 0);
            }
            else if (type == "image")
            {
                g.DrawImageUnscaled(formMain.iconImg, 5, 0);
            }
            else if (type == "rtf")
            {
                g.DrawImageUnscaled(formMain.iconSnd, 5, 0);
            }
            else if (type == "file")
            {
                g.DrawImageUnscaled(formMain.iconFile, 5, 0);
            }
            else if (type == "sound")
            {
                g.DrawImageUnscaled(formMain.iconSnd, 5, 0);
            }

            this.BackgroundImage = tmpImage;
        }
		
		/// <summary>
		/// Fonts, brush, drawing and background are released in one block, and a failure skips the
		/// rest of that block; bmp has its own block, so it is still released.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            System.Console.WriteLine("dispose");
            try
            {
                font.Dispose();
                fontB.Dispose();
                brush.Dispose();
                g.Dispose();
                tmpImage.Dispose();
                this.BackgroundImage.Dispose();
               
            }
            catch { System.Console.WriteLine("error dispose misc"); }
            try
            {
                bmp.Dispose();
            }
            catch { System.Console.WriteLine("error BMP"); }
            if( disposing )
            {
                if(components != null)
                {
				    components.Dispose();
                }
			}
			base.Dispose( disposing );
		}


		private void InitializeComponent()
		{
			this.BackColor = System.Drawing.Color.FromArgb(56, 56, 56);
			this.CausesValidation = false;
			this.ForeColor = System.Drawing.Color.White;
			this.Name = "item";
			this.Size = new System.Drawing.Size(167, 13);
			this.Click += new System.EventHandler(this.item_Click);
			this.Load += new System.EventHandler(this.item_Load);
			this.MouseEnter += new System.EventHandler(this.item_MouseEnter);
			this.DoubleClick += new System.EventHandler(this.item_DoubleClick);
			this.MouseLeave += new System.EventHandler(this.item_MouseLeave);
		}

		private void item_Load(object sender, System.EventArgs e)
		{
			
		}

		/// <summary>
		/// Shows the pressed image and republishes this row as formMain's preview.
		/// </summary>
		private void item_Click(object sender, System.EventArgs e)
		{
            draw(2);
            formMain.prevData = data;
            formMain.prevFormat = dataformat;
            formMain.prevFrom = from;
            formMain.bPrev = true;
		}

        private void item_MouseEnter(object sender, System.EventArgs e)
        {
            draw(1);
    	}

        private void item_MouseLeave(object sender, System.EventArgs e)
        {
            draw(0);
        }

        /// <summary>
        /// Copies this row's data and format into formMain's paste fields and sets both paste
        /// flags.
        /// </summary>
        private void item_DoubleClick(object sender, System.EventArgs e)
        {
            formMain.pasteFormat = dataformat;
            formMain.pasteData = data;
            formMain.bPaste1 = true;
            formMain.bPaste = true;
        }
    }
}
