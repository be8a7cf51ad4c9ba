// Stand-in for the Flash Player ActiveX control's Windows Forms wrapper (AxShockwaveFlashObjects),
// which no registry serves: a plain control that shows the name of the movie it was given and
// lets that movie raise FSCommand, as the generated wrapper raises it. No Flash is played: a movie here
// is a text file naming the FSCommand that a click on it sends, if any.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AxShockwaveFlashObjects {
    public class _IShockwaveFlashEvents_FSCommandEvent {
        public string command;
        public string args;

        public _IShockwaveFlashEvents_FSCommandEvent(string command, string args) {
            this.command = command;
            this.args = args;
        }
    }

    public delegate void _IShockwaveFlashEvents_FSCommandEventHandler(object sender, _IShockwaveFlashEvents_FSCommandEvent e);

    public class AxShockwaveFlash : Control {
        public event _IShockwaveFlashEvents_FSCommandEventHandler FSCommand;

        public string Movie { get; private set; }

        public void LoadMovie(int layer, string url) {
            Movie = url;
            Invalidate();
        }

        // What the loaded movie does when its ActionScript calls fscommand(command, args).
        public void RaiseFSCommand(string command, string args) {
            if (FSCommand != null) FSCommand(this, new _IShockwaveFlashEvents_FSCommandEvent(command, args));
        }

        protected override void OnClick(EventArgs e) {
            string command = Movie != null && File.Exists(Movie) ? File.ReadAllText(Movie).Trim() : "";
            if (command != "") RaiseFSCommand(command, "");
        }

        protected override void OnPaint(PaintEventArgs e) {
            e.Graphics.Clear(Color.Black);
            if (Movie != null) e.Graphics.DrawString(Path.GetFileName(Movie), Font, Brushes.White, 10, 10);
        }
    }
}
