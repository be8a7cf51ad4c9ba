using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using FreewayUltra;
using Xunit;

namespace FreewayUltra.Tests {
    [Collection("Program")]
    public class QuitTests {
        readonly ProgramFixture program;

        public QuitTests(ProgramFixture program) {
            this.program = program;
        }

        internal static void Answer(ProgramFixture program, string command, string answer) {
            program.Click(frmSkin.forms[0], command);
            frmSkin question = program.Open("yesorno");
            program.Click(question, answer);
            Assert.True(question.IsDisposed);
        }

        // The system's commands are replaced by scripts, first on PATH, that only write down how they were called.
        [Fact]
        public void HibernateAndRestartRunTheSystemCommandsWhenAnsweredYes() {
            string bin = Path.Combine(program.Folder, "bin"), log = Path.Combine(program.Folder, "commands.log");
            Directory.CreateDirectory(bin);
            foreach (string command in new[] { "shutdown", "rundll32" }) {
                // Each script appends its own name and its arguments as one line, so the restart
                // call shows up as "shutdown -r -t 1".
                File.WriteAllText(Path.Combine(bin, command), "#!/bin/sh\necho " + command + " \"$@\" >> " + log + "\n");
                Process.Start("chmod", "+x " + Path.Combine(bin, command)).WaitForExit();
            }
            string path = Environment.GetEnvironmentVariable("PATH");
            // The colon is the PATH separator here, and putting bin first means these scripts are
            // found before the real commands.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try {
                // Answering no comes first: had it run anything, the log would start with an extra
                // line and the exact comparison at the end would fail.
                Answer(program, "hibernate", "no");
                Answer(program, "hibernate", "yes");
                // Waiting for hibernate's line before asking to restart keeps the two lines in the
                // order the comparison expects.
                ProgramFixture.WaitFor(() => File.Exists(log));
                Answer(program, "restart", "yes");
                ProgramFixture.WaitFor(() => File.ReadAllLines(log).Length == 2);
            } finally {
                Environment.SetEnvironmentVariable("PATH", path);
            }
            Assert.Equal(new[] { "rundll32 powrprof.dll,SetSuspendState", "shutdown -r -t 1" }, File.ReadAllLines(log));
        }
    }

    [Collection("Quit")]
    public class QuitLastTests {
        readonly ProgramFixture program = ProgramFixture.Started;

        [Fact]
        public void QuitSavesTheCurrentPlaylistAndQuitsMplayer() {
            frmSkin.SongInfo[] playlist = program.Form("curpls").menu.MenuList.Cast<frmSkin.SongInfo>().ToArray();
            QuitTests.Answer(program, "quit", "yes");
            Assert.EndsWith("quit\n", program.MplayerLog());
            // resume.fpl must hold each song's Index on its own line, in playlist order, so
            // indexes 3 and 7 give "3\n7\n".
            Assert.Equal(string.Concat(playlist.Select(s => s.Index + "\n")), File.ReadAllText(Path.Combine(program.Folder, "resume.fpl")));
        }
    }
}
