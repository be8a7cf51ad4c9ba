/*
 * Drives the running program's file browsers, picture album, on-screen keyboard, playlist search
 * and lock through clicks on named button actions, all in the one program shared by the "Program"
 * collection. Each test writes its files to a new folder with a random name under the fixture's
 * media folders, so its listings hold only its own entries. Helpers open a screen from the main
 * form, load a folder through the private BrowseFiles, and read back the titles of the whole menu
 * list. Tests that change static settings or the lock password put them back in finally blocks,
 * because later tests see the same static state.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FreewayUltra;
using Xunit;

namespace FreewayUltra.Tests {
    // File browsers, pictures, on-screen keyboard, search, lock.
    [Collection("Program")]
    public class BrowseTests {
        readonly ProgramFixture program;

        public BrowseTests(ProgramFixture program) {
            this.program = program;
        }

        /// <summary>
        /// Creates a folder named "t" plus eight hex digits of a new Guid under root and writes
        /// each relative path into it, making subfolders first. A .png name gets a real 4x4 bitmap
        /// so picture code can load it, and any other name holds "x". With no files the path is
        /// returned but nothing is created.
        /// </summary>
        string Folder(string root, params string[] files) {
            string dir = Path.Combine(root, "t" + Guid.NewGuid().ToString("N").Substring(0, 8));
            foreach (string file in files) {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, file)));
                if (file.EndsWith(".png")) using (var b = new Bitmap(4, 4)) b.Save(Path.Combine(dir, file));
                else File.WriteAllText(Path.Combine(dir, file), "x");
            }
            return dir;
        }

        /// <summary>
        /// Clicks the main form's "spawn" button for this screen, then finds the screen by name,
        /// which is null if FindForm finds none.
        /// </summary>
        frmSkin Spawn(string name) {
            program.Click(frmSkin.forms[0], "spawn " + name);
            return program.Form(name);
        }

        // The folder shown as when the user has browsed to it.
        void Browse(frmSkin form, string path, string patterns) {
            // BrowseFiles is non-public, so it is called by reflection on the program's thread
            // with patterns passed unchanged: settings[8] for music, settings[9] for video,
            // "\0pictures" for the picture browser.
            program.Run(() => typeof(frmSkin).GetMethod("BrowseFiles", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { path, patterns }));
        }

        /// <summary>
        /// Covers the whole menu list, not just the page on screen.
        /// </summary>
        static string[] Titles(frmSkin form) {
            return form.menu.MenuList.Cast<frmSkin.SongInfo>().Select(s => s.Title).ToArray();
        }

        void Choose(frmSkin form, string title) {
            // Turns a title's index in the full list into its slot on the shown page: with
            // menuStart 6 and the title at index 7, this clicks "menu2".
            program.Click(form, "menu" + (Array.IndexOf(Titles(form), title) - form.menu.menuStart + 1));
        }

        void Type(frmSkin osk, params string[] keys) {
            // Names that already start with "key" (keyshift, keyok, keybksp, keycapslock) are
            // clicked unchanged; bare numbers become "key N".
            foreach (string key in keys) program.Click(osk, key.StartsWith("key") ? key : "key " + key);
        }

        void ClickControl(Control control) {
            // OnMouseClick is protected on Control, so reflection raises a left click at (1,1) on
            // the program's thread, which is how a picture box receives a user's click.
            program.Run(() => typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0) }));
        }

        [Fact]
        public void MusicFolderPlaysAndFillsThePlaylist() {
            // Files are given out of order, so the expected listing shows that folders come first,
            // each group sorted by name, and that notes.txt is left out because it matches no
            // music pattern.
            string root = Folder(program.Music, "b.mp3", "a.wav", "notes.txt", "Sub/d.mp3", "Sub/c.mp3");
            // With settings[10] at "1", the browsed root itself lists "[Parent Directory]" first.
            frmSkin.settings[10] = "1";
            frmSkin files = Spawn("filesmusic");
            Browse(files, root, frmSkin.settings[8]);
            Assert.Equal(new[] { "[Parent Directory]", "[Sub]", "a.wav", "b.mp3" }, Titles(files));
            Choose(files, "[Sub]");
            Assert.Equal(new[] { "[Parent Directory]", "c.mp3", "d.mp3" }, Titles(files));
            program.Mplayer("MPEG Stream reached EOF");
            Choose(files, "d.mp3");
            // Choosing a file sends loadfile with its full quoted path, fills curpls with the
            // files of the folder shown, in listed order, and sets plsIndex to the chosen file's
            // position, here 1.
            Assert.Contains("loadfile \"" + Path.Combine(root, "Sub", "d.mp3") + "\"", program.MplayerLog());
            Assert.Equal(new[] { "c.mp3", "d.mp3" }, Titles(program.Form("curpls")));
            Assert.Equal(1, frmSkin.plsIndex);
            Choose(files, "[Parent Directory]");
            Assert.Contains("[Sub]", Titles(files));
        }

        [Fact]
        public void VideoScreenListsAndPlaysVideos() {
            // Videos are listed like music, with the patterns taken from settings[9].
            string root = Folder(program.Videos, "clip.avi", "Sub/x.avi");
            frmSkin video = Spawn("video");
            Browse(video, root, frmSkin.settings[9]);
            Assert.Equal(new[] { "[Parent Directory]", "[Sub]", "clip.avi" }, Titles(video));
            program.Mplayer("MPEG Stream reached EOF");
            Choose(video, "clip.avi");
            Assert.Contains("loadfile \"" + Path.Combine(root, "clip.avi") + "\"", program.MplayerLog());
        }

        [Fact]
        public void RootWithoutAscendIsSortedAndASubFolderWithoutSubFoldersOpensAsAlbum() {
            // Five subfolders, each holding one png, are created in scrambled order; settings[13]
            // is pointed at root and settings[10] set to "0", so the root lists no parent entry.
            string root = Folder(program.Pictures, "c/1.png", "a/1.png", "e/1.png", "b/1.png", "d/1.png");
            string[] saved = { frmSkin.settings[10], frmSkin.settings[13] };
            frmSkin.settings[10] = "0";
            frmSkin.settings[13] = root;
            try {
                frmSkin files = Spawn("filespictures");
                Browse(files, root, "\0pictures");
                Assert.Equal(new[] { "[a]", "[b]", "[c]", "[d]", "[e]" }, Titles(files));
                // A folder with no subfolders opens the pictures screen on that folder instead of
                // listing it, and the browser keeps its sorted root listing.
                Choose(files, "[b]");
                Assert.Equal(Path.Combine(root, "b"), program.Form("pictures").picturePath);
                Assert.Equal("[a]", Titles(files)[0]);
            } finally {
                frmSkin.settings[10] = saved[0];
                frmSkin.settings[13] = saved[1];
            }
        }

        [Fact]
        public void AlbumShowsPagesOfThumbnailsAndAPictureFullScreen() {
            // Seven pngs give pages of six thumbnails; the txt file and the png inside Sub count
            // for nothing, as the five empty boxes on page two show.
            string root = Folder(program.Pictures, "p1.png", "p2.png", "p3.png", "p4.png", "p5.png", "p6.png", "p7.png", "q.txt", "Sub/x.png");
            frmSkin files = Spawn("filespictures");
            Browse(files, root, "\0pictures");
            program.Click(files, "showalbum");
            frmSkin pictures = program.Form("pictures");
            Assert.True(program.Printed(pictures, "page"));
            program.Click(pictures, "scrldn");
            Assert.Equal(6, ProgramFixture.Field(pictures, "menuStart"));
            Assert.True(program.Printed(pictures, "page"));
            Assert.StartsWith(root, pictures.picBox[0].ImageLocation);
            Assert.True(program.Run(() => pictures.picBox.Skip(1).Take(5).All(p => p.ImageLocation == null && p.Image == null)));
            // A second scrldn stays on the last page, at 6, and scrlup goes back to 0.
            program.Click(pictures, "scrldn");
            Assert.Equal(6, ProgramFixture.Field(pictures, "menuStart"));
            program.Click(pictures, "scrlup");
            Assert.Equal(0, ProgramFixture.Field(pictures, "menuStart"));
            // A thumbnail click opens viewpic showing the same file, and clicking that picture
            // closes the viewer.
            ClickControl(pictures.picBox[2]);
            frmSkin view = program.Open("viewpic");
            Assert.Equal(pictures.picBox[2].ImageLocation, ((PictureBox)view.Controls[0]).ImageLocation);
            ClickControl(view.Controls[0]);
            Assert.True(view.IsDisposed);

            // With p7 gone, six pictures fill exactly one page, so scrldn leaves menuStart at 0.
            File.Delete(Path.Combine(root, "p7.png"));
            program.Click(files, "showalbum");
            program.Click(pictures, "scrldn");
            Assert.Equal(0, ProgramFixture.Field(pictures, "menuStart"));
        }

        [Fact]
        public void KeyboardTypesShiftsCapsAndDeletes() {
            program.Click(frmSkin.forms[0], "lock");
            frmSkin osk = program.Form("osk");
            // The result "aBcDEf" shows that shift capitalises only the next key, while caps lock
            // capitalises every key up to the second caps lock press.
            Type(osk, "25", "keyshift", "40", "38", "keycapslock", "27", "15", "keycapslock", "28");
            Assert.Equal("aBcDEf", frmSkin.oskEntry);
            Assert.True(program.Printed(osk, "input"));
            Type(osk, "keybksp", "keybksp", "keybksp", "keybksp", "keybksp", "keybksp");
            Assert.Equal("", frmSkin.oskEntry);
            // Hiding the keyboard without keyok leaves the lock password empty.
            program.Click(osk, "hideme");
            Assert.False(osk.Visible);
            Assert.Equal("", frmSkin.lockPassword);
        }

        [Fact]
        public void SearchJumpsToTheChosenMatch() {
            string root = Folder(program.Music, "s1.mp3", "s2.mp3", "s3.mp3", "s4.mp3", "s5.mp3", "s6.mp3", "s7.mp3", "s8.mp3");
            frmSkin files = Spawn("filesmusic");
            Browse(files, root, frmSkin.settings[8]);
            program.Mplayer("MPEG Stream reached EOF");
            Choose(files, "s1.mp3");
            frmSkin curpls = Spawn("curpls");
            // scrldn starts the menu's scroll timer; stopping it keeps menuStart at 6, the page
            // reached, for the check.
            program.Click(curpls, "scrldn");
            program.Run(() => curpls.menu.tmrScroll.Enabled = false);
            Assert.Equal(6, curpls.menu.menuStart);
            program.Click(curpls, "search");
            frmSkin osk = program.Form("osk");
            // The typed text matches only s8.mp3, so the results list holds that one song.
            Type(osk, "8", "keyok");
            frmSkin results = program.Form("results");
            Assert.Equal(new[] { "s8.mp3" }, Titles(results));
            program.Mplayer("MPEG Stream reached EOF");
            program.Click(results, "menu1");
            Assert.False(results.Visible);
            // Choosing a result hides the results screen and loads that file, followed by a length
            // query.
            Assert.EndsWith(Path.Combine(root, "s8.mp3") + "\"\nget_time_length\n", program.MplayerLog());

            program.Click(curpls, "search");
            // A search with no match gives an empty list, and clicking its first slot does
            // nothing: the results screen stays visible.
            Type(osk, "36", "36", "keyok");
            Assert.Empty(Titles(results));
            program.Click(results, "menu1");
            Assert.True(results.Visible);
        }

        [Fact]
        public void LockAsksForThePasswordOnEveryClick() {
            // curpls is hidden first, so whether it shows again reveals whether the lock let the
            // spawn through.
            frmSkin curpls = Spawn("curpls");
            program.Click(curpls, "hideme");
            try {
                program.Click(frmSkin.forms[0], "lock");
                frmSkin osk = program.Form("osk");
                // keyok stores the typed entry as the lock password and hides the keyboard.
                Type(osk, "32", "1", "keyok");
                Assert.Equal("k1", frmSkin.lockPassword);
                Assert.False(osk.Visible);
                // While a password is set, a spawn click shows the keyboard instead of the screen.
                program.Click(frmSkin.forms[0], "spawn curpls");
                Assert.False(curpls.Visible);
                Assert.True(osk.Visible);
                // A wrong entry leaves the password set and the next click asks again; typing the
                // same password again clears it, and the screen opens.
                Type(osk, "1", "keyok");
                Assert.Equal("k1", frmSkin.lockPassword);
                program.Click(frmSkin.forms[0], "spawn curpls");
                Assert.True(osk.Visible);
                Type(osk, "32", "1", "keyok");
                Assert.Equal("", frmSkin.lockPassword);
                program.Click(frmSkin.forms[0], "spawn curpls");
                Assert.True(curpls.Visible);
            } finally {
                // Clears the lock so no later test finds its clicks blocked.
                frmSkin.lockPassword = "";
            }
        }
    }
}
