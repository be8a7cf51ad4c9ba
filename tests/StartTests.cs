/*
 * Checks the state of the shared program right after it starts: mplayer runs with -slave,
 * freeway.ini holds the time format, the default skin is chosen, content has positive third and
 * fourth values, the main screen's labels appear on the captured start screen, and the welcome
 * marquee and the start question are shown.
 */
using System;
using System.Drawing;
using System.IO;
using FreewayUltra;
using Xunit;

namespace FreewayUltra.Tests {
    [Collection("Program")]
    public class StartTests {
        readonly ProgramFixture program;

        public StartTests(ProgramFixture program) {
            this.program = program;
        }

        [Fact]
        public void StartShowsTheMainScreenAndAsksForTheLibrary() {
            Assert.Contains("-slave", File.ReadAllText(Path.Combine(program.Folder, "mplayer.args")));
            Assert.Contains("TimeFormat=h:mm tt", File.ReadAllText(Path.Combine(program.Folder, "freeway.ini")));
            Assert.Equal("default", frmSkin.settings[0]);
            Assert.True(frmSkin.content[2] > 0 && frmSkin.content[3] > 0);
            frmSkin main = frmSkin.forms[0];
            foreach (string label in new[] { "artist", "album", "totalplays", "time", "date" })
                Assert.True(program.Printed(main, label, (Bitmap)program.StartScreen.Clone()), label);
            Assert.Equal("Welcome to Freeway", program.StartMarquee);
            Assert.NotNull(program.StartQuestion);
            Assert.True(program.Printed(program.StartQuestion, "message"));
        }
    }
}
