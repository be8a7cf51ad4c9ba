/*
 * Builds tiny audio files in memory holding only the tag layouts the library's readers look at: an
 * ID3v1 trailer, a Vorbis comment header, an MP4 ilst tree and two ASF metadata objects. The tests
 * then drive the library screen to refresh and browse them. SongTests holds these byte builders
 * and the navigation helpers that PlaybackTests also uses. Each test writes to a fresh folder and
 * filters Library.AllSongs by that folder, so songs left by other tests don't count. Navigation
 * starts from Top, which brings the library screen back toward its first page before a menu item
 * is clicked.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Xunit;
using Song = FreewayUltra.frmSkin.SongInfo;

namespace FreewayUltra.Tests {
    // Small songs as the tag readers read them; the library screen as a user drives it.
    public abstract class SongTests {
        protected readonly ProgramFixture program;

        protected SongTests(ProgramFixture program) {
            this.program = program;
        }

        /// <summary>
        /// L gives one Latin-1 byte per character; U gives UTF-16LE with a terminating NUL, so "ab"
        /// becomes 6 bytes.
        /// </summary>
        static byte[] L(string s) => Encoding.GetEncoding("iso-8859-1").GetBytes(s);
        static byte[] U(string s) => Encoding.Unicode.GetBytes(s + "\0");
        /// <summary>
        /// On a little-endian machine Le keeps the low size bytes of n, least significant first,
        /// and Be gives the four bytes of n most significant first.
        /// </summary>
        static byte[] Le(long n, int size) => BitConverter.GetBytes(n).Take(size).ToArray();
        static byte[] Be(int n) => BitConverter.GetBytes(n).Reverse().ToArray();
        static byte[] Cat(params byte[][] parts) => parts.SelectMany(p => p).ToArray();
        /// <summary>
        /// An MP4 atom: a 4-byte big-endian size that counts its own 8-byte header, then the type
        /// and body, so Box("mvhd") is 8 bytes.
        /// </summary>
        static byte[] Box(string type, params byte[][] b) => Cat(Be(8 + Cat(b).Length), L(type), Cat(b));
        /// <summary>
        /// An ASF object: a 16-byte Guid, an 8-byte little-endian size that counts the 24-byte
        /// header, then the body.
        /// </summary>
        static byte[] Asf(string guid, params byte[][] b) => Cat(new Guid(guid).ToByteArray(), Le(24 + Cat(b).Length, 8), Cat(b));

        protected static byte[] Id3(string title, string artist, string album, string year) {
            byte[] tag = new byte[128];
            string[] fields = { "TAG", title, artist, album, year };
            // Field i starts at i*30-27, so title, artist, album and year land at 3, 33, 63 and 93
            // after "TAG" at 0; unused bytes stay zero, and the 64 leading bytes put the 128-byte
            // tag at the end of the file.
            for (int i = 0; i < 5; i++) L(fields[i]).CopyTo(tag, i == 0 ? 0 : i * 30 - 27);
            return Cat(new byte[64], tag);
        }

        protected static byte[] Ogg(params string[] comments) {
            // "OggS" and 24 zero bytes stand for the page header; then comes a comment packet with
            // vendor "test", the comment count and each length-prefixed comment, a framing byte 1,
            // and the start of the next packet.
            return Cat(L("OggS"), new byte[24], L("\u0003vorbis"), Le(4, 4), L("test"), Le(comments.Length, 4),
                Cat(comments.Select(c => Cat(Le(c.Length, 4), L(c))).ToArray()), new byte[] { 1 }, L("\u0005vorbis"));
        }

        // ftyp, moov with trak and udta/meta/ilst, as iTunes lays them out.
        protected static byte[] M4a(string title, string artist, string album) {
            // Each ilst item is an atom named for its field holding a "data" atom: two big-endian
            // words, 1 and 0, then the text.
            Func<string, string, byte[]> item = (t, v) => Box(t, Box("data", Be(1), Be(0), L(v)));
            // meta is followed by four zero bytes before ilst; no year item is written.
            return Cat(Box("ftyp", L("M4A ")), Box("moov", Box("mvhd"), Box("trak", new byte[200]),
                Box("udta", Box("meta", new byte[4], Box("ilst", item("\u00a9nam", title), item("\u00a9ART", artist), item("\u00a9alb", album))))));
        }

        protected static byte[] Wma(string title, string author, string album, string year) {
            // Each descriptor is a name length, a UTF-16 name, a value type of 0, a value length
            // and the UTF-16 value.
            Func<string, string, byte[]> d = (n, v) => Cat(Le(U(n).Length, 2), U(n), Le(0, 2), Le(U(v).Length, 2), U(v));
            // The first inner object gives the title and author lengths, then 6 zero bytes for
            // three further empty lengths, then both strings; the second holds two descriptors,
            // album and year.
            return Asf("75B22630-668E-11CF-A6D9-00AA0062CE6C", Le(2, 4), new byte[2],
                Asf("75B22633-668E-11CF-A6D9-00AA0062CE6C", Le(U(title).Length, 2), Le(U(author).Length, 2), new byte[6], U(title), U(author)),
                Asf("D2D0A440-E307-11D2-97F0-00A0C95EA850", Le(2, 2), d("WM/AlbumTitle", album), d("WM/Year", year)));
        }

        /// <summary>
        /// Takes alternating file names and byte arrays; the folder name holds a whole Guid.
        /// </summary>
        protected string Folder(params object[] namesAndBytes) {
            string folder = Path.Combine(program.Folder, "wt5-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            for (int i = 0; i < namesAndBytes.Length; i += 2)
                File.WriteAllBytes(Path.Combine(folder, (string)namesAndBytes[i]), (byte[])namesAndBytes[i + 1]);
            return folder;
        }

        /// <summary>
        /// Sorting by path gives files named 0.mp3, 1.mp3… in their written order.
        /// </summary>
        protected static Song[] In(string folder) =>
            Library.AllSongs.Cast<Song>().Where(s => s.Filename.StartsWith(folder)).OrderBy(s => s.Filename).ToArray();

        /// <summary>
        /// Opens the library from the main screen; if a lower level is shown (libState not -1) it
        /// clicks libback once, otherwise it scrolls back up if the list is past its first page.
        /// </summary>
        protected frmSkin Top() {
            program.Click(frmSkin.forms[0], "library");
            frmSkin lib = program.Form("library");
            if (frmSkin.library.libState != -1) program.Click(lib, "libback");
            else if (lib.menu.menuStart > 0) Up(lib, "scrlup");
            return lib;
        }

        protected void Up(frmSkin form, string action = null) {
            if (action != null) program.Click(form, action);
            // frmSkin_MouseUp is private, so it is called by reflection on the program's thread
            // with null event args, ending what the press started, such as scrolling.
            program.Run(() => typeof(frmSkin).GetMethod("frmSkin_MouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, null }));
        }

        // "Refresh Library" (the first menu's second page) of MusicDir.
        protected void Refresh(string folder) {
            // settings[2] is the folder to refresh and settings[8] the patterns, which list all
            // five extensions the tests write.
            frmSkin.settings[2] = folder;
            frmSkin.settings[8] = "*.mp3;*.m4a;*.ogg;*.wav;*.wma";
            frmSkin lib = Top();
            Up(lib, "scrldn");
            program.Click(lib, "menu1");
        }

        protected void Choose(frmSkin form, Func<Song, bool> match) {
            // Pages hold six entries: a match at index 8 shows the page starting at 6 and clicks
            // "menu3".
            int i = form.menu.MenuList.Cast<Song>().ToList().FindIndex(s => match(s));
            Assert.NotEqual(-1, i);
            if (form.menu.menuStart != i - i % 6) program.Run(() => form.menu.DisplayMenu(i - i % 6));
            program.Click(form, "menu" + (i % 6 + 1));
        }

        protected static string[] Listed(frmSkin form, Func<Song, string> field) => form.menu.MenuList.Cast<Song>().Select(field).ToArray();

        protected static string[] Titles(frmSkin form) => Listed(form, s => s.Title);
    }

    [Collection("Program")]
    public class LibraryTests : SongTests {
        public LibraryTests(ProgramFixture program) : base(program) { }

        [Fact]
        public void RefreshLibraryReadsEachKindOfTag() {
            // The wav and the 300-byte mp3 carry no tag, and the last ogg uses mixed-case keys.
            string folder = Folder("a.mp3", Id3("T1", "A1", "L1", "2001"), "b.ogg", Ogg("TITLE=T2", "ARTIST=A2", "ALBUM=L2", "DATE=2005"),
                "c.m4a", M4a("T3", "A3", "L3"), "d.wma", Wma("T4", "A4", "L4", "2012"), "e.wav", new byte[44], "f.mp3", new byte[300], "g.ogg", Ogg("title=T5", "Artist=A5", "album=L5", "date=2006"));
            Refresh(folder);
            // Untagged files take their file name as title, "Unknown Artist" and "Orphaned"; the
            // m4a has no year and shows "*".
            Assert.Equal(new[] { "T1 A1 L1 2001", "T2 A2 L2 2005", "T3 A3 L3 *", "T4 A4 L4 2012", "e.wav Unknown Artist Orphaned *", "f.mp3 Unknown Artist Orphaned *", "T5 A5 L5 2006" },
                In(folder).Select(s => string.Join(" ", s.Title, s.Artist, s.Album, s.Year)));
            // library.xml stores a song's title in the attribute t.
            Assert.Contains("t=\"T4\"", File.ReadAllText(Path.Combine(program.Folder, "library.xml")));
            // Refreshing the same folder again adds no duplicates.
            Refresh(folder);
            Assert.Equal(7, In(folder).Length);

            // A folder that doesn't exist opens an okbox with a message, which is then closed.
            Refresh(folder + "-missing");
            frmSkin box = program.Open("okbox");
            Assert.True(program.Printed(box, "message"));
            program.Click(box, "dispose");
        }

        [Fact]
        public void BrowseArtistAlbumsSongsAndTheArtistPlaying() {
            // A random artist name makes these three songs the only ones that match.
            string artist = Guid.NewGuid().ToString("N").Substring(0, 20);
            Refresh(Folder("1.mp3", Id3("Two", artist, "Pale", "1"), "2.mp3", Id3("One", artist, "Pale", "1"), "3.mp3", Id3("Three", artist, "Quiet", "2")));
            frmSkin lib = Top(), main = frmSkin.forms[0];
            string mainTitle = Pixels(main), libTitle = Pixels(lib);
            // Opening the first item changes the library's printed title but not the main
            // screen's, so each screen draws its own title label.
            program.Click(lib, "menu1");
            Assert.NotEqual(libTitle, Pixels(lib));
            Assert.Equal(mainTitle, Pixels(main));

            Choose(lib, s => s.Artist == artist);
            Assert.True(program.Printed(lib, "title"));
            // The artist's list begins with "(All Songs by …)", followed by the albums sorted by
            // name.
            string[] albums = { "(All Songs by " + artist + ")", "Pale", "Quiet" };
            Assert.Equal(albums, Listed(lib, s => s.Album));
            Choose(lib, s => s.Album == "Pale");
            // Titles within an album are sorted, although "Two" was written first.
            Assert.Equal(new[] { "One", "Two" }, Titles(lib));

            program.Mplayer(" Artist: " + artist);
            // After mplayer reports the artist, queryartist on the main screen opens that artist's
            // album list.
            program.Click(main, "queryartist");
            Assert.Equal(albums, Listed(lib, s => s.Album));
            // Index -2 marks the "(All Songs by …)" entry, which lists every song by the artist
            // sorted by title.
            Choose(lib, s => s.Index == -2);
            Assert.Equal(new[] { "One", "Three", "Two" }, Titles(lib));
        }

        string Pixels(frmSkin form) {
            // Joins the colours of every pixel along the middle row of the "title" label, so two
            // calls compare as equal only if that row looks the same.
            var o = form.skinInfo.Cast<frmSkin.ObjectInfo>().First(i => i.Name == "title");
            using (var shot = program.Screen(form))
                return string.Concat(Enumerable.Range(o.Left, o.Width).Select(x => shot.GetPixel(x, o.Top + o.Height / 2)));
        }
    }
}
