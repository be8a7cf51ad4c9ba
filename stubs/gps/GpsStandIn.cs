// Stand-in for the navigation program that Freeway Ultra's gps screen starts (iGuidance or FreeDrive),
// which can't be had here: one window titled as the program it stands in for, drawing a blank map.
// It is "FreeDrive" when its file name says so (a copy named FreeDrive.exe), else "iGuidance"; the
// argument "nowarning" that iGuidance gets is taken and ignored. See README.md beside it.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace FreewayUltra.Stubs {
    public class GpsStandIn : Form {
        public GpsStandIn(string title) {
            Text = title;
            BackColor = Color.FromArgb(238, 234, 222);
            ResizeRedraw = true;
        }

        // A blank map: streets and no places.
        protected override void OnPaint(PaintEventArgs e) {
            using (Pen street = new Pen(Color.White, 8)) {
                for (int x = 60; x < ClientSize.Width; x += 160) e.Graphics.DrawLine(street, x, 0, x, ClientSize.Height);
                for (int y = 50; y < ClientSize.Height; y += 120) e.Graphics.DrawLine(street, 0, y, ClientSize.Width, y);
            }
        }

        [STAThread]
        static void Main() {
            string name = Path.GetFileName(typeof(GpsStandIn).Assembly.Location);
            Application.Run(new GpsStandIn(name.ToLower().Contains("freedrive") ? "FreeDrive" : "iGuidance"));
        }
    }
}
