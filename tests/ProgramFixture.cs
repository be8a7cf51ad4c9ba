using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FreewayUltra;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("FreewayUltra.Tests.QuitLast", "FreewayUltra.Tests")]

namespace FreewayUltra.Tests {
    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture> { }

    // Quitting ends the program that every test runs in: its collection comes last.
    public class QuitLast : ITestCollectionOrderer {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections) {
            // OrderBy is stable, so the other collections keep their order and only "Quit" moves
            // last.
            return collections.OrderBy(c => c.DisplayName.Contains("Quit") ? 1 : 0);
        }
    }

    // Starts Freeway Ultra once, as its users start it: frmSkin.Main in a fresh program folder
    // (the build's skins, playlists/ and albumart/, no freeway.ini, no library.xml) whose
    // mplayer/mplayer.exe records the commands it is sent in mplayer.log.
    public class ProgramFixture : IDisposable {
        public readonly string Folder, Music, Videos, Pictures;
        public readonly frmSkin StartQuestion;
        public readonly Bitmap StartScreen;
        public readonly string StartMarquee;

        static ProgramFixture started;

        // The one program of this test run, for the quitting test that comes after the others.
        public static ProgramFixture Started {
            // QuitLastTests is outside the "Program" collection, so it reuses the fixture made
            // there or starts one if run alone.
            get { return started ?? new ProgramFixture(); }
        }

        public ProgramFixture() {
            started = this;
            string build = Path.GetDirectoryName(typeof(frmSkin).Assembly.Location);
            Folder = Path.Combine(Path.GetTempPath(), "freeway-" + Guid.NewGuid().ToString("N"));
            Music = Path.Combine(Folder, "Media", "Music");
            Videos = Path.Combine(Folder, "Media", "Videos");
            Pictures = Path.Combine(Folder, "Media", "Pictures");
            foreach (string dir in new[] { "mplayer", "playlists", "albumart", Music, Videos, Pictures })
                Directory.CreateDirectory(Path.Combine(Folder, dir));
            CopyFolder(Path.Combine(build, "skins"), Path.Combine(Folder, "skins"));
            File.Copy(Path.Combine(build, "movies.ini"), Path.Combine(Folder, "movies.ini"));
            string mplayer = Path.Combine(Folder, "mplayer", "mplayer.exe");
            File.WriteAllText(mplayer, "#!/bin/sh\necho \"$@\" > mplayer.args\nexec cat >> mplayer.log\n");
            Process.Start("chmod", "+x " + mplayer).WaitForExit();
            // The program and the tests find mplayer/, library.xml and freeway.ini relative to
            // this folder.
            Environment.CurrentDirectory = Folder;

            // Main is private, so it is invoked by reflection on an STA thread. It is a background
            // thread so the test host can exit while the program still runs.
            Thread program = new Thread(() => typeof(frmSkin).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
            program.SetApartmentState(ApartmentState.STA);
            program.IsBackground = true;
            program.Start();
            // The && order matters: Open invokes on forms[0], which needs its handle first.
            WaitFor(() => frmSkin.forms[0] != null && frmSkin.forms[0].IsHandleCreated && Open("yesorno") != null);
            StartQuestion = Open("yesorno");
            // Captured before any test changes the screen, for StartTests.
            StartScreen = Screen(frmSkin.forms[0]);
            StartMarquee = Marquee();
            frmSkin.settings[2] = Music;
            frmSkin.settings[3] = Videos;
            frmSkin.settings[13] = Pictures;
        }

        static void CopyFolder(string from, string to) {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from)) CopyFolder(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        public static void WaitFor(Func<bool> condition) {
            // Polls every 50 ms and throws after 20 seconds.
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition()) {
                if (DateTime.Now > end) throw new TimeoutException("condition not met");
                Thread.Sleep(50);
            }
        }

        // Runs on the program's own thread, as its clicks and timers do.
        public void Run(Action action) {
            // Invoke blocks until the action finishes and rethrows its exceptions here.
            frmSkin.forms[0].Invoke(action);
        }

        public T Run<T>(Func<T> function) {
            return (T)frmSkin.forms[0].Invoke(function);
        }

        public frmSkin Form(string name) {
            int i = frmSkin.FindForm(name);
            return i > -1 ? frmSkin.forms[i] : null;
        }

        // A screen the program opened by itself (yesorno, okbox, wait, desktopicon, viewpic), the newest first.
        public frmSkin Open(string name) {
            return Run(() => {
                // Iterating backwards returns the newest form, and disposed forms are skipped.
                for (int i = Application.OpenForms.Count - 1; i >= 0; i--) {
                    frmSkin form = Application.OpenForms[i] as frmSkin;
                    if (form != null && !form.IsDisposed && (string)Field(form, "formName") == name) return form;
                }
                return null;
            });
        }

        // A click on the button with this action, where a user would click it.
        public void Click(frmSkin form, string action) {
            Run(() => form.ClickButton(action));
        }

        // A line that mplayer prints, as frmSkin's OutputDataReceived gets it on another thread; then waits until it is handled.
        public void Mplayer(string line) {
            // DataReceivedEventArgs has only a non-public constructor.
            var args = (DataReceivedEventArgs)typeof(DataReceivedEventArgs).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(string) }, null).Invoke(new object[] { line });
            typeof(frmSkin).GetMethod("OutputDataReceived", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(frmSkin.forms[0], new object[] { null, args });
            // An empty Invoke returns only after work queued earlier on the program thread has
            // run.
            Run(() => { });
        }

        public string MplayerLog() {
            // Flushes what was written to mplayer's stdin; the pause gives cat time to append it.
            frmSkin.SWMplayer.Flush();
            Thread.Sleep(200);
            // cat holds the log open, so it is read with ReadWrite sharing.
            using (var stream = new FileStream(Path.Combine(Folder, "mplayer.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return new StreamReader(stream).ReadToEnd();
        }

        // What the main screen's marquee says.
        public static string Marquee() {
            return ((frmSkin.ObjectInfo)Field(Field(frmSkin.forms[0], "marquee"), "label")).Caption;
        }

        public static object Field(object owner, string name) {
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
        }

        // What a screen shows: its background with everything printed on it, copied as the program copies it.
        public Bitmap Screen(frmSkin form) {
            return Run(() => {
                Graphics picBg = form.picBg;
                Bitmap shot = new Bitmap((int)Field(form, "tWidth"), (int)Field(form, "tHeight"));
                Graphics g = Graphics.FromImage(shot);
                // Both device contexts are released in reverse order after the copy.
                IntPtr dest = g.GetHdc(), src = form.GetHdc(ref picBg, 0);
                win32.BitBlt(dest, 0, 0, shot.Width, shot.Height, src, 0, 0, win32.TernaryRasterOperations.SRCCOPY);
                form.ReleaseHdc(ref picBg, 0);
                g.ReleaseHdc();
                g.Dispose();
                return shot;
            });
        }

        // Whether a label's rectangle holds pixels of its text colour.
        public bool Printed(frmSkin form, string label, Bitmap shown = null) {
            foreach (frmSkin.ObjectInfo o in form.skinInfo) {
                if (o.Name != label || o.Type == "button") continue;
                Color color = ((SolidBrush)o.Brush).Color;
                // A bitmap passed in is disposed here, so callers pass a clone of one they keep.
                using (Bitmap shot = shown ?? Screen(form))
                    for (int x = o.Left; x < o.Left + o.Width && x < shot.Width; x++)
                        for (int y = o.Top; y < o.Top + o.Height && y < shot.Height; y++)
                            if (shot.GetPixel(x, y).ToArgb() == color.ToArgb()) return true;
                // Only the first non-button object with this name is checked. An unknown label
                // throws instead of returning false.
                return false;
            }
            throw new ArgumentException("no label " + label);
        }

        // The program ends with the test run, or by the quitting test.
        public void Dispose() { }
    }
}
