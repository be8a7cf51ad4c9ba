/*
 * Plays library songs through the running program, whose mplayer only records the commands it
 * gets, and checks what is sent, what the screens show and what library.xml stores. Each test
 * first uses AllSongs to write ID3-tagged songs for a fresh random artist, refresh the library and
 * open that artist's "(All Songs by …)" list. Lines mplayer would print are fed through the
 * fixture, and results are read from mplayer.log, the curpls screen, the marquee and library.xml.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace FreewayUltra.Tests {
    [Collection("Program")]
    public class PlaybackTests : SongTests {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own artist.
        /// </summary>
        string artist = Guid.NewGuid().ToString("N").Substring(0, 20), folder;
        frmSkin main = frmSkin.forms[0];

        public PlaybackTests(ProgramFixture program) : base(program) { }

        // Songs beside a cover, listed by "(All Songs by …)"; queue off, mplayer ready.
        frmSkin AllSongs(params string[] titles) {
            // Files are named 0.mp3, 1.mp3… in title order, so In(folder)[n] is the nth title
            // given.
            folder = Folder(titles.SelectMany((t, i) => new object[] { i + ".mp3", Id3(t, artist, "L", "1") }).ToArray());
            new System.Drawing.Bitmap(4, 4).Save(Path.Combine(folder, "cover.jpg"));
            Refresh(folder);
            frmSkin lib = Top();
            program.Click(lib, "menu1");
            Choose(lib, s => s.Artist == artist);
            Choose(lib, s => s.Index == -2);
            // Clicking playqueue toggles the queue, so it is clicked only when its button is down.
            if (frmSkin.GetButtonByAction(main.skinInfo, "playqueue").buttonDown) program.Click(main, "playqueue");
            frmSkin.readyToPlay = true;
            return lib;
        }

        string Stored(int song, string attribute) {
            var xml = new XmlDocument();
            xml.Load(Path.Combine(program.Folder, "library.xml"));
            // Finds the s element whose f attribute is the song's file name.
            return xml.SelectSingleNode("//s[@f='" + In(folder)[song].Filename + "']").Attributes[attribute].Value;
        }

        void Rate(int percent) {
            var r = frmSkin.GetButtonByAction(main.skinInfo, "rating");
            // A mouse-down across the rating button's width sets the rating: 50 percent of a
            // 100-pixel button lands at Left+50.
            program.Run(() => main.frmSkin_MouseDown(main, new MouseEventArgs(MouseButtons.Left, 1, r.Left + r.Width * percent / 100, r.Top + 1, 0)));
        }

        [Fact]
        public void ASongPlaysWithItsControlsAndTheNextFollows() {
            frmSkin lib = AllSongs("First", "Second");
            Choose(lib, s => s.Title == "First");
            Assert.Contains("loadfile \"" + In(folder)[0].Filename, program.MplayerLog());
            Assert.Equal(new[] { "First", "Second" }, Titles(program.Form("curpls")));
            // One play is stored in p as five digits.
            Assert.Equal("00001", Stored(0, "p"));
            // mplayer's lines reach the screens on the program's own thread, and its length is read the same in any culture.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // German culture writes decimals with a comma, so a length of 100.0 proves "100.00" is
            // parsed without the current culture; the cross-thread check makes WinForms throw if
            // handling these lines touches controls from another thread.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            Control.CheckForIllegalCrossThreadCalls = true;
            try {
                program.Mplayer("Starting playback...");
                program.Mplayer("ANS_LENGTH=100.00");
            } finally {
                Control.CheckForIllegalCrossThreadCalls = false;
                Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Equal(100.0, frmSkin.curLength);
            Assert.Equal(artist + " - First", ProgramFixture.Marquee());
            // cover.jpg beside the songs becomes the albumart picture.
            Assert.Equal(Path.Combine(folder, "cover.jpg"), main.picBox[main.findPic("albumart")].ImageLocation);

            foreach (string action in new[] { "play", "play", "fwd", "rew", "mute", "progressbar" }) program.Click(main, action);
            // Each click sends one command, play twice pausing and resuming.
            Assert.EndsWith("pause\npause\nseek +10 0\nseek -10 0\nmute\nseek 0 2\n", program.MplayerLog());
            program.Click(main, "volup");
            // volup puts the volume in the marquee for a while; the mouse-up brings back artist
            // and title.
            ProgramFixture.WaitFor(() => ProgramFixture.Marquee().StartsWith("Volume: "));
            Up(main);
            Assert.Equal(artist + " - First", ProgramFixture.Marquee());
            Rate(50);
            // The rating is stored as three digits.
            Assert.Equal("050", Stored(0, "r"));

            program.Mplayer("EOF code: 1");
            // The end of a song loads the next one, which may happen after a delay.
            ProgramFixture.WaitFor(() => program.MplayerLog().Contains("loadfile \"" + In(folder)[1].Filename));
        }

        [Fact]
        public void MostPopularByPlaysHighestRatedByRating() {
            frmSkin lib = AllSongs("Two", "Rated");
            // "Two" is played twice and "Rated" once; the rating then goes to "Rated", the song
            // playing.
            foreach (string title in new[] { "Two", "Two", "Rated" }) {
                Choose(lib, s => s.Title == title);
                program.Mplayer("Starting playback...");
            }
            Rate(90);
            Func<int, string[]> mine = item => {
                program.Click(Top(), "menu" + item);
                return Listed(lib, s => s.Artist == artist ? s.Title : null).Where(t => t != null).ToArray();
            };
            // Top menu item 5 orders by plays and item 6 by rating.
            Assert.Equal(new[] { "Two", "Rated" }, mine(5));
            Assert.Equal(new[] { "Rated", "Two" }, mine(6));
        }

        [Fact]
        public void CurrentPlaylistShufflesBackQueuesAndPlays() {
            string[] order = { "A1", "A2", "A3", "A4" };
            frmSkin lib = AllSongs(order), cur = program.Form("curpls");
            Choose(lib, s => s.Title == "A1");
            // One shuffle reorders the same songs, and a second restores the original order.
            program.Click(main, "shuffle");
            Assert.Equal(order, Titles(cur).OrderBy(t => t));
            program.Click(main, "shuffle");
            Assert.Equal(order, Titles(cur));

            // With the queue on, choosing a song only appends it to curpls and sends nothing to
            // mplayer.
            program.Click(main, "playqueue");
            string log = program.MplayerLog();
            Choose(lib, s => s.Title == "A3");
            Assert.Equal(order.Concat(new[] { "A3" }), Titles(cur));
            Assert.Equal(log, program.MplayerLog());
            program.Click(main, "playqueue");
            program.Mplayer("Starting playback...");
            // Clicking a curpls entry plays that entry's file.
            program.Click(cur, "menu2");
            Assert.Contains("loadfile \"" + In(folder)[1].Filename, program.MplayerLog());
        }

        [Fact]
        public void PlaylistTypedEditedLoadedAndDeleted() {
            frmSkin lib = AllSongs("P1", "P2"), cur = program.Form("curpls");
            program.Click(main, "spawn playlists");
            frmSkin lists = program.Form("playlists");
            // Nothing chosen yet: Delete and Edit do nothing.
            program.Click(lists, "delpls");
            program.Click(lists, "plsedit");
            Assert.Null(program.Form("plsedit"));
            program.Click(lists, "newpls");
            var keys = new Random();
            // Eight presses of keys numbered 13 to 22 give a random name, read from the entry
            // before keyok.
            for (int i = 0; i < 8; i++) program.Click(program.Form("osk"), "key " + keys.Next(13, 23));
            string name = frmSkin.oskEntry, file = Path.Combine(program.Folder, "playlists", name + ".fpl");
            program.Click(program.Form("osk"), "keyok");
            Choose(lists, s => s.Title == name);
            program.Click(lists, "plsedit");
            frmSkin edit = program.Form("plsedit");
            foreach (var song in In(folder)) {
                // addentry, followed by choosing a song in the library, adds that song to the
                // list, and the file holds one library index per line.
                program.Click(edit, "addentry");
                Choose(lib, s => s.Filename == song.Filename);
            }
            Assert.Equal(new[] { "P1", "P2" }, Titles(edit));
            Assert.Equal(string.Concat(In(folder).Select(s => s.Index + "\n")), File.ReadAllText(file));
            program.Click(edit, "menu1");
            program.Click(edit, "delentry");
            Assert.Equal(In(folder)[1].Index + "\n", File.ReadAllText(file));
            program.Click(edit, "addtocur");
            Assert.Equal("P2", Titles(cur).Last());
            // addtocur appends the list to curpls, while loadpls replaces curpls with it.
            program.Click(edit, "loadpls");
            Assert.Equal(new[] { "P2" }, Titles(cur));

            program.Click(edit, "hideme");
            Choose(lists, s => s.Title == name);
            program.Click(lists, "delpls");
            Assert.False(File.Exists(file));
            program.Click(main, "library");
        }
    }
}
