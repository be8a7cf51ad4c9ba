/*
 * Checks the main screen's window commands and the skins that change how screens are built.
 * Commands are clicked through the fixture, and their effect is read from frmSkin's statics forms
 * and topWindow and from the okbox they open. Protected handlers are called through reflection.
 * The stretched and flash tests change the shared settings, content, xMult and yMult, put them
 * back in finally, and build their own main or flash screen instead of using forms[0].
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using AxShockwaveFlashObjects;
using FreewayUltra;
using Xunit;

namespace FreewayUltra.Tests {
    [Collection("Program")]
    public class WindowTests {
        readonly ProgramFixture program;

        public WindowTests(ProgramFixture program) {
            this.program = program;
        }

        [Fact]
        public void WindowCommandsOpenHideAndCloseScreens() {
            frmSkin main = frmSkin.forms[0];
            program.Click(main, "spawn playlists");
            frmSkin playlists = program.Form("playlists");
            Assert.True(playlists.Visible);
            // topWindow holds the index FindForm gives for the screen spawned last.
            Assert.Equal(frmSkin.FindForm("playlists"), frmSkin.topWindow);
            program.Click(playlists, "hideme");
            Assert.False(playlists.Visible);

            program.Click(main, "spawn playlists");
            program.Click(main, "spawn curpls");
            program.Click(main, "hideall");
            Assert.False(playlists.Visible || program.Form("curpls").Visible);
            // After hideall, topWindow is 0, the index of the main screen in forms.
            Assert.Equal(0, frmSkin.topWindow);

            // The first string names the command, and the rest make up the message that the okbox
            // prints.
            program.Run(() => main.ParseClick(new[] { "message", "Drive", "safely:", "/home/driver/Media/Music/Unknown-Artist/Unknown-Album" }, 0));
            frmSkin box = program.Open("okbox");
            Assert.True(program.Printed(box, "message"));
            program.Click(box, "dispose");
            Assert.True(box.IsDisposed);
        }

        [Fact]
        public void DesktopModeHidesFreewayUntilTheIconIsClicked() {
            frmSkin main = frmSkin.forms[0];
            program.Click(main, "desktop");
            frmSkin icon = program.Open("desktopicon");
            Assert.False(main.Visible);
            // The desktop icon sits against the right edge of the primary screen.
            Assert.Equal(Screen.PrimaryScreen.Bounds.Width, icon.Left + icon.Width);

            MethodInfo onMouseDown = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
            // OnMouseDown is protected. A left press at (5, 5) on the icon must show the main
            // screen again and dispose the icon.
            program.Run(() => onMouseDown.Invoke(icon, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) }));
            Assert.True(main.Visible);
            Assert.True(icon.IsDisposed);
        }

        [Fact]
        public void StretchedSkinScalesEveryScreenToTheDisplay() {
            string stretch = frmSkin.settings[17];
            // content is cloned so the finally block can copy the saved values back into the same
            // array object.
            int[] content = (int[])frmSkin.content.Clone();
            // A value of "1" in settings[17] turns stretching on for the screens made below.
            frmSkin.settings[17] = "1";
            frmSkin stretched = null, box = null;
            try {
                stretched = program.Run(() => { frmSkin form = new frmSkin("main"); form.Show(); return form; });
                program.Run(() => frmSkin.OKBox("Stretched"));
                box = program.Open("okbox");
                Assert.Equal(Screen.PrimaryScreen.Bounds.Size, stretched.Size);
                // The okbox's size must be its tWidth and tHeight passed through ScaleX and
                // ScaleY.
                Assert.Equal(frmSkin.ScaleX((int)ProgramFixture.Field(box, "tWidth")), box.Width);
                Assert.Equal(frmSkin.ScaleY((int)ProgramFixture.Field(box, "tHeight")), box.Height);
                // yMult is the screen height divided by wHeight: a screen 768 high with wHeight
                // 480 gives 1.6.
                Assert.Equal((double)Screen.PrimaryScreen.Bounds.Height / frmSkin.wHeight, frmSkin.yMult);
            } finally {
                frmSkin.settings[17] = stretch;
                // Resetting both factors to 1.0 makes the screens made later unscaled again.
                frmSkin.xMult = frmSkin.yMult = 1.0;
                content.CopyTo(frmSkin.content, 0);
                // A main screen is never disposed while the program runs (its marquee keeps ticking): hidden.
                program.Run(() => { stretched?.Hide(); box?.Dispose(); });
            }
        }

        [Fact]
        public void FlashSkinLoadsItsMovieAndTheAudioMovieOnFSCommand() {
            string skin = frmSkin.settings[0];
            frmSkin.settings[0] = "flash";
            try {
                // Creation, the FSCommand and disposal all happen in one Run call, and only the
                // two movie paths come back.
                string[] movies = program.Run(() => {
                    frmSkin flash = new frmSkin("flash");
                    flash.Show();
                    AxShockwaveFlash control = (AxShockwaveFlash)ProgramFixture.Field(flash, "flashCtl");
                    string first = control.Movie;
                    // An AUDIO command with empty arguments must switch the control's movie from
                    // main.swf to audio.swf.
                    control.RaiseFSCommand("AUDIO", "");
                    string second = control.Movie;
                    flash.Dispose();
                    return new[] { first, second };
                });
                Assert.EndsWith("/skins/flash/main.swf", movies[0]);
                Assert.EndsWith("/skins/flash/audio.swf", movies[1]);
            } finally {
                frmSkin.settings[0] = skin;
            }
        }
    }
}
