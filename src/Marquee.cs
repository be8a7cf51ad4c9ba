/*
 * Shows a skin label's text in a PictureBox laid over the label's scaled area, scrolling it
 * sideways when it does not fit. ChangeMarquee sets the caption, resets offset and decides whether
 * to scroll. The 20 ms timer then asks the owner form to print the label at the current offset and
 * moves the offset left each tick. Print renders one frame: it copies the label's patch of
 * background, draws the text plus a trailing copy when scrolling, and paints the result onto the
 * PictureBox.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace FreewayUltra {
    
    class Marquee {
        private System.Windows.Forms.Timer tmrMarquee;
        public PictureBox picMarquee = new PictureBox();
        public string lastMarqueeText;
        public frmSkin.ObjectInfo label;
        private bool wait;
        private frmSkin owner;
        public int offset;
        private int textWidth;
        public bool scrollMarquee;

        public Marquee(frmSkin owner, frmSkin.ObjectInfo label) {
            tmrMarquee = new System.Windows.Forms.Timer();
            // Redraws every 20 ms, moving one pixel per tick while scrolling.
            tmrMarquee.Interval = 20;
            tmrMarquee.Tick += new EventHandler(tmrMarquee_Tick);
            this.label = label; this.owner = owner;
            owner.Controls.Add(this.picMarquee);
            picMarquee.Left = frmSkin.ScaleX(label.Left);
            picMarquee.Top = frmSkin.ScaleY(label.Top);
            picMarquee.Width = frmSkin.ScaleX(label.Width);
            picMarquee.Height = frmSkin.ScaleY(label.Height);
            picMarquee.MouseDown += new MouseEventHandler(picMarquee_MouseDown);
        }

        private void tmrMarquee_Tick(object sender, EventArgs e) {
            // Once the text has moved left by 1.25 times its width, the same spacing Print uses
            // for the trailing copy, scrolling restarts from 0.
            if(offset <= -1.25 * textWidth) offset = 0;
            textWidth = owner.PrintLabel(label, offset, false);
            if(scrollMarquee) offset--;
        }

        public void ChangeMarquee(string what, bool forceNoScroll) {
            tmrMarquee.Enabled = true;
            label.Caption = what;
            offset = 0;
            // Measures against the label width scaled by the smaller multiplier, matching the font
            // scaling in Print; text that fits never scrolls, and forceNoScroll keeps long text
            // still.
            if (frmSkin.yMult > frmSkin.xMult) {
                if(owner.PrintLabel(label, 0, false) <= frmSkin.ScaleX(label.Width)) scrollMarquee = false;
                else scrollMarquee = !forceNoScroll;
            }
            else {
                if (owner.PrintLabel(label, 0, false) <= frmSkin.ScaleY(label.Width)) scrollMarquee = false;
                else scrollMarquee = !forceNoScroll;
            }
        }

       private void picMarquee_MouseDown(object sender, MouseEventArgs e) {
           // Forwards a press on the picture to the form as a single left click, shifted by the
           // label's position.
           owner.frmSkin_MouseDown(sender, new MouseEventArgs(MouseButtons.Left, 1, label.Left + e.X, label.Top + e.Y, 0));
        }

        public void Print(int w, Brush brush, string line) {
            while (wait) Thread.Sleep(100);
            // Busy-waits in 100 ms steps while another Print call holds the wait flag.
            wait = true;
            Bitmap objBitmap = new Bitmap(picMarquee.Width, picMarquee.Height);
            Graphics mg = Graphics.FromImage(objBitmap);
            Graphics sg = owner.picBg;

            IntPtr MhDC = owner.GetHdc(ref mg, 7);
            IntPtr ShDC = owner.GetHdc(ref sg, 0);
            // Stretches the unscaled label rectangle of the background into the scaled bitmap, so
            // each frame starts from clean background.
            win32.StretchBlt(MhDC, 0, 0, picMarquee.Width, picMarquee.Height, ShDC, label.Left, label.Top, label.Width, label.Height, win32.TernaryRasterOperations.SRCCOPY);
            owner.ReleaseHdc(ref sg, 0);
            owner.ReleaseHdc(ref mg, 7);

            Font f;
            if(frmSkin.xMult > frmSkin.yMult) {
                f = new Font(label.Font.FontFamily, (float)(label.Font.Size * frmSkin.yMult), label.Font.Style);
                w = frmSkin.ScaleY(w);
            }
            else {
                f = new Font(label.Font.FontFamily, (float)(label.Font.Size * frmSkin.xMult), label.Font.Style);
                w = frmSkin.ScaleX(w);
            }

            mg.DrawString(line, f, brush, offset, 0);
            // The second copy trails by 1.25 widths, leaving a quarter-width gap; with a scaled
            // width of 200 it is drawn at offset + 250.
            if (scrollMarquee) mg.DrawString(line, f, brush, offset + 1.25f * w, 0);
            Graphics g = picMarquee.CreateGraphics();
            g.DrawImage(objBitmap, 0, 0);
            objBitmap.Dispose();
            g.Dispose();
            mg.Dispose();
            f.Dispose();
            wait = false;
        }
    }
}
