/*
 * Checks that another program's window ends up inside a Freeway screen and that the screen's size
 * toggles between embedded and full. The video test shows a Form titled "MPlayer", feeds mplayer's
 * output lines for a video and looks for that window among the visual screen's children with
 * FindWindowEx. The GPS tests set the program path and kind in settings and check the gps screen
 * the same way. They also cover a program that opens no window and one whose file is missing.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using FreewayUltra;
using Xunit;

namespace FreewayUltra.Tests {
    // Another program's window placed inside a Freeway screen: mplayer's video, the GPS program.
    [Collection("Program")]
    public class VisualTests {
        readonly ProgramFixture program;

        public VisualTests(ProgramFixture program) {
            this.program = program;
        }

        // mplayer's video window is a window titled "MPlayer": the test opens one in its place.
        [Fact]
        public void VideoPlaysInsideTheVisualScreenAndDvdLoads() {
            frmSkin main = frmSkin.forms[0];
            // The fake window is returned from the lambda so the finally block can dispose it.
            Form video = program.Run(() => { Form f = new Form { Text = "MPlayer" }; f.Show(); return f; });
            try {
                // curFile is set before the output lines, and the marquee later shows its name
                // with only the last extension dropped: "road.trip.avi" gives "road.trip".
                frmSkin.curFile = Path.Combine(program.Videos, "road.trip.avi");
                program.Run(() => {
                    program.Mplayer("VIDEO:  [FMP4]  320x240  24bpp  10.000 fps   96.4 kbps (11.8 kbyte/s)");
                    program.Mplayer("Starting playback...");
                });
                frmSkin visual = program.Form("visual");
                Assert.True(program.Run(() => visual.Visible));
                Assert.NotEqual(0, frmSkin.videoWindow);
                // Passing the visual screen's handle as the parent means the MPlayer window is
                // found only once it has become that screen's child.
                Assert.Equal(frmSkin.videoWindow, win32.FindWindowEx((int)visual.Handle, 0, null, "MPlayer"));
                Assert.Equal("road.trip", ProgramFixture.Marquee());
                Assert.EndsWith("/videoart.jpg", main.picBox[main.findPic("albumart")].ImageLocation);
                // The embedded size is kept to check that the second toggle brings it back.
                Size size = program.Run(() => visual.Size);
                program.Click(main, "visual");
                Assert.Equal(main.Size, program.Run(() => visual.Size));
                // OnClick is protected, so the click on the first picture box is made through
                // reflection.
                program.Run(() => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(visual.picBox[0], new object[] { EventArgs.Empty }));
                Assert.Equal(size, program.Run(() => visual.Size));
                program.Click(main, "dvdload");
                Assert.Contains("loadfile \"dvd://\"", program.MplayerLog());
                Assert.Equal("DVD Playback", ProgramFixture.Marquee());
                Assert.False(program.Run(() => visual.Visible));
            } finally {
                program.Run(() => video.Dispose());
                frmSkin.readyToPlay = true;
            }
        }

        // The GPS program is the stand-in from stubs/gps, built beside the tests.
        [Fact]
        public void GpsProgramRunsInsideTheGpsScreen() {
            frmSkin main = frmSkin.forms[0];
            frmSkin.settings[4] = Path.Combine(Path.GetDirectoryName(typeof(VisualTests).Assembly.Location), "GpsStandIn.exe");
            frmSkin.settings[7] = "iguidance";
            program.Click(main, "spawn gps");
            frmSkin gps = program.Form("gps");
            try {
                Assert.NotEqual(0, frmSkin.GPSWindow);
                Assert.Equal(frmSkin.GPSWindow, win32.FindWindowEx((int)gps.Handle, 0, null, "iGuidance"));
                Size size = program.Run(() => gps.Size);
                // Embedded, the gps screen starts narrower than main. The second spawn gps makes
                // it main's size, and a left mouse down at (30, 90) on the screen brings the first
                // size back.
                Assert.True(size.Width < main.Width);
                program.Click(main, "spawn gps");
                Assert.Equal(main.Size, program.Run(() => gps.Size));
                program.Run(() => gps.frmSkin_MouseDown(gps, new MouseEventArgs(MouseButtons.Left, 1, 30, 90, 0)));
                Assert.Equal(size, program.Run(() => gps.Size));
            } finally {
                win32.PostMessage((IntPtr)frmSkin.GPSWindow, 16, 0, 0);
            }
        }

        // MapPoint names no window to wait for: its screen opens all the same.
        [Fact]
        public void GpsScreenOpensForMapPoint() {
            // /bin/true exits at once without opening a window, so GPSWindow has to stay 0.
            frmSkin.settings[6] = "/bin/true";
            frmSkin.settings[7] = "mappoint";
            frmSkin gps = null;
            // The screen is made through BeginInvoke and polled with WaitFor, so the test never
            // waits inside the call that opens it.
            frmSkin.forms[0].BeginInvoke(new Action(() => { frmSkin f = new frmSkin("gps"); f.Show(); gps = f; }));
            ProgramFixture.WaitFor(() => gps != null);
            Assert.Equal(0, frmSkin.GPSWindow);
            program.Run(() => gps.Dispose());
        }

        // The screen made as SpawnForm makes it, without keeping it: spawn gps makes it only once.
        [Fact]
        public void GpsScreenSaysWhenTheProgramIsMissing() {
            // The executable's folder does not exist, so starting it cannot succeed.
            frmSkin.settings[4] = Path.Combine(program.Folder, "no-such-folder", "iGuidanceUMPC.exe");
            frmSkin.settings[7] = "iguidance";
            // Any okbox already open is taken first, so the one found afterwards must be a
            // different, new box.
            frmSkin before = program.Open("okbox");
            frmSkin gps = program.Run(() => { frmSkin f = new frmSkin("gps"); f.Show(); return f; });
            frmSkin okbox = program.Open("okbox");
            try {
                Assert.NotNull(okbox);
                Assert.NotSame(before, okbox);
                Assert.True(program.Printed(okbox, "message"));
                // The gps screen hides itself some time after the box appears, so its Visible is
                // polled.
                ProgramFixture.WaitFor(() => !program.Run(() => gps.Visible));
            } finally {
                program.Run(() => { gps.Dispose(); okbox?.Dispose(); });
            }
        }
    }
}
