/*
 * Runs the weather, movies and album art features against Stubs.WebServices, which serves files
 * from the data folder beside its assembly. The server is started the first time a test instance
 * is built, and its port is kept in a static field. Every instance then points the http_proxy
 * variable and WebRequest.DefaultWebProxy at it, and Dispose, which xUnit calls after each test,
 * puts back the values found before. The helpers read a screen pixel, drop a screen so that it is
 * made again, list a menu's songs, expect a fresh okbox, and replay mplayer's announcement of a
 * song.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using FreewayUltra;
using Xunit;

namespace FreewayUltra.Tests {
    // Weather, movie showtimes and album art, against the web services stand-in reached as the http proxy.
    [Collection("Program")]
    public class WebTests : IDisposable {
        /// <summary>
        /// The port is static so it outlives the per-test instances; 0 means no server yet, and
        /// Start's result is kept as the port.
        /// </summary>
        static int port;
        readonly ProgramFixture program;
        /// <summary>
        /// These are read when the instance is built, before the constructor changes them, so
        /// Dispose restores what was there before this test.
        /// </summary>
        readonly string oldVariable = Environment.GetEnvironmentVariable("http_proxy");
        readonly IWebProxy oldProxy = WebRequest.DefaultWebProxy;

        public WebTests(ProgramFixture program) {
            this.program = program;
            if (port == 0)
                port = new Stubs.WebServices(Path.Combine(Path.GetDirectoryName(typeof(Stubs.WebServices).Assembly.Location), "data")).Start(0);
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
        }

        public void Dispose() {
            Environment.SetEnvironmentVariable("http_proxy", oldVariable);
            WebRequest.DefaultWebProxy = oldProxy;
        }

        [Fact]
        public void WeatherShowsTheFeedForTheZipCode() {
            frmSkin.settings[1] = "15068";
            frmSkin.settings[18] = "standard";
            program.Click(frmSkin.forms[0], "spawn weather");
            frmSkin weather = program.Form("weather");
            foreach (string label in new[] { "location", "curtemp", "windchill", "wind", "humidity", "pressure", "barometer", "visibility", "sunrise", "sunset", "day1", "temp1", "day2", "temp2" })
                Assert.True(program.Printed(weather, label), label);
            // Pictures and codes pair by index, so forecast2 must show
            // "skins/default/weather/11.png".
            string[] pictures = { "current", "forecast1", "forecast2" }, codes = { "30", "30", "11" };
            for (int i = 0; i < 3; i++) {
                PictureBox box = weather.picBox[weather.findPic(pictures[i])];
                Assert.Equal("skins/default/weather/" + codes[i] + ".png", box.ImageLocation);
                // The icon drawn on the screen (its plain corner), not the white of an empty picture box.
                using (Bitmap icon = new Bitmap(box.ImageLocation))
                    ProgramFixture.WaitFor(() => program.Run(() => OnScreen(box)) == icon.GetPixel(16, 16).ToArgb());
            }
            program.Click(weather, "hideme");
        }

        [Fact]
        public void WeatherForAnUnknownZipCodeShowsTheErrorAndNoScreen() {
            // The screen is forgotten before the click so the unknown zip code is fetched by a new
            // screen, and again afterwards so later tests do not reuse this hidden, failed one.
            Forget("weather");
            frmSkin.settings[1] = "99999";
            ClosesNewOkBox(() => program.Click(frmSkin.forms[0], "spawn weather"));
            frmSkin weather = program.Form("weather");
            ProgramFixture.WaitFor(() => !program.Run(() => weather.Visible));
            Forget("weather");
        }

        [Fact]
        public void MoviesShowTheatersMoviesAndShowtimes() {
            program.Click(frmSkin.forms[0], "spawn movies");
            frmSkin movies = program.Form("movies");
            program.Click(movies, "movback");
            // In the theater list each theater's name is in Artist. After menu1 the first
            // theater's movies carry their names in Title, and Album holds a movie's showtimes as
            // one string.
            Assert.Equal(new[] { "Regal Cinema 8", "Starlite Drive-In" }, Items(movies).Select(s => s.Artist));
            program.Click(movies, "menu1");
            Assert.Equal(new[] { "The Long Drive Home", "Night Shift at Pier 9", "Clockwork Garden" }, Items(movies).Select(s => s.Title));
            Assert.Equal("1:00pm 4:10pm 7:15pm 10:05pm", Items(movies)[1].Album);
            program.Click(movies, "menu2");
            frmSkin showtimes = program.Form("showtimes");
            foreach (string label in new[] { "theater", "title", "showtimes", "desc" })
                Assert.True(program.Printed(showtimes, label), label);
            program.Click(showtimes, "hideme");
            program.Click(movies, "movback");
            // Going back from the movies shows the two theaters again.
            Assert.Equal(2, movies.menu.MenuList.Count);
            program.Click(movies, "hideme");
        }

        [Fact]
        public void AlbumArtComesFromTheWebThenFromTheCache() {
            // For this pair, the expected cache name upper-cases artist and album, turns the
            // artist's space into an underscore, keeps the album's space and joins the two with
            // "_-_".
            string cover = Path.Combine(program.Folder, "albumart", "THE_BEATLES_-_ABBEY ROAD.jpg");
            // Deleting the cached file first means the first Play has to get the art from the web.
            File.Delete(cover);
            Assert.Equal("albumart/THE_BEATLES_-_ABBEY ROAD.jpg", Play("The Beatles", "Abbey Road"));
            // Loading the file proves it is a readable image, and Dispose releases it before its
            // time is changed.
            Image.FromFile(cover).Dispose();
            DateTime old = new DateTime(2000, 1, 1);
            // Had the second Play written the file again, its write time would no longer be the
            // old date, so an unchanged time shows the cached copy was used.
            File.SetLastWriteTime(cover, old);
            Assert.Equal("albumart/THE_BEATLES_-_ABBEY ROAD.jpg", Play("The Beatles", "Abbey Road"));
            Assert.Equal(old, File.GetLastWriteTime(cover));
        }

        [Fact]
        public void WebErrorsShowTheirMessageOrTheDefaultArt() {
            // movies.ini is kept in saved and written back in finally, because the test deletes it
            // and then rewrites it.
            string ini = Path.Combine(program.Folder, "movies.ini"), saved = File.ReadAllText(ini);
            program.Click(frmSkin.forms[0], "spawn movies");
            frmSkin movies = program.Form("movies");
            try {
                // With no movies.ini, the theater list ends up empty and an okbox carries the
                // error.
                File.Delete(ini);
                ClosesNewOkBox(() => program.Click(movies, "movback"));
                Assert.Empty(movies.menu.MenuList);
                // With just this one theater, opening its movies with menu1 must bring an error
                // box.
                File.WriteAllText(ini, "Nowhere Cinema,9999\r\n");
                program.Click(movies, "movback");
                ClosesNewOkBox(() => program.Click(movies, "menu1"));
            } finally {
                File.WriteAllText(ini, saved);
                program.Click(movies, "hideme");
            }
            // Playing this unknown pair must end on the skin's default album art.
            Assert.Equal("skins/default/defaultalbumart.jpg", Play("Nobody Known", "Lost Album"));
        }

        /// <summary>
        /// Copies the single screen pixel at a quarter of the box's width and height. A 64 by 64
        /// box is sampled at its own (16, 16), which PointToScreen turns into screen coordinates.
        /// </summary>
        static int OnScreen(Control box) {
            using (Bitmap shot = new Bitmap(1, 1)) {
                using (Graphics g = Graphics.FromImage(shot))
                    g.CopyFromScreen(box.PointToScreen(new Point(box.Width / 4, box.Height / 4)), Point.Empty, new Size(1, 1));
                return shot.GetPixel(0, 0).ToArgb();
            }
        }

        // The screen is made anew at its next opening, as at the program's start.
        void Forget(string name) {
            program.Run(() => {
                // A negative index means the screen was never made, so there is nothing to forget.
                int i = frmSkin.FindForm(name);
                if (i < 0) return;
                frmSkin.forms[i].Dispose();
                // Both the form slot and its name slot are cleared.
                frmSkin.forms[i] = null;
                frmSkin.formNames[i] = null;
            });
        }

        static frmSkin.SongInfo[] Items(frmSkin form) {
            return form.menu.MenuList.Cast<frmSkin.SongInfo>().ToArray();
        }

        /// <summary>
        /// Requires a box other than the okbox that was open before, with its message printed, and
        /// then closes it with the dispose command.
        /// </summary>
        void ClosesNewOkBox(Action click) {
            frmSkin before = program.Open("okbox");
            click();
            frmSkin box = program.Open("okbox");
            Assert.True(box != null && box != before && program.Printed(box, "message"));
            program.Click(box, "dispose");
        }

        // A song from a folder with no picture, as mplayer announces it: the album art it gets.
        string Play(string artist, string album) {
            frmSkin main = frmSkin.forms[0];
            PictureBox art = main.picBox[main.findPic("albumart")];
            // The "N" format gives 32 hex digits without hyphens, so each call gets its own new
            // folder.
            frmSkin.curFile = Path.Combine(Directory.CreateDirectory(Path.Combine(program.Folder, "web-" + Guid.NewGuid().ToString("N"))).FullName, "song.mp3");
            program.Run(() => {
                // ImageLocation is cleared first so the value returned comes from this playback
                // only.
                art.ImageLocation = null;
                foreach (string line in new[] { " Artist: " + artist, " Album: " + album, "Starting playback..." })
                    program.Mplayer(line);
            });
            return program.Run(() => art.ImageLocation);
        }
    }
}
