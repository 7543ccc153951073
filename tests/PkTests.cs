/*
 * Tests for pk that copy the `_pk` templates and write per-label fragment files into a temporary
 * folder, then check what pk produces. The first test switches the current directory to that
 * folder and calls `ObjStreamReader` and then `ObjStreamWriter`. It then compares `pk.ps` and
 * `pk.bat` line by line. The second runs a stub script under a time limit and inspects the
 * resulting PDF with `pdfinfo` and `pdftotext`. Both tests share the `Labels` table and the
 * `Fragment` layout.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace pk.Tests
{
    public class PkTests
    {
        /// <summary>
        /// Combined under the temporary folder and also read relative to the current directory;
        /// `Path.Combine` keeps the folder prefix only while this value is not rooted.
        /// </summary>
        const string PostScript = "C:/xampp/htdocs/dorranex_DEVEL/PostScript/";

        /// <summary>
        /// The fragments of each label, in the order pk joins them. Each draws its own name.
        /// </summary>
        static readonly string[][] Labels =
        {
            new[] { "tpk1", "text10", "text14", "text16", "text19", "text20" },
            new[] { "text21", "text22", "text23", "text24" },
            new[] { "text25", "text26", "tpk3" },
        };

        static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);

        static string FindRoot(string dir)
        {
            // Walks up one parent at a time until a folder holding `stubs/run` is found; trimming
            // the trailing '/' makes `GetDirectoryName` return the parent rather than the same
            // folder.
            return File.Exists(Path.Combine(dir, "stubs/run")) ? dir : FindRoot(Path.GetDirectoryName(dir.TrimEnd('/')));
        }

        static string Fragment(string name, int line)
        {
            return "72 " + (700 - 20 * line) + " moveto (" + name + ") show";
        }

        static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        static void WriteFragments(string dir)
        {
            Directory.CreateDirectory(dir);
            foreach (var label in Labels)
                for (int i = 0; i < label.Length; i++)
                    File.WriteAllText(Path.Combine(dir, label[i] + ".jdoe"), Fragment(label[i], i) + "\n");
        }

        static string Run(string file, string arguments)
        {
            var start = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = Process.Start(start))
            {
                // Reading all output before waiting avoids a hang when the child fills the pipe.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        [Fact]
        public void JoinsThreeLabelsEachOpenedByTheHeaderAndWritesTheBatch()
        {
            string drive = NewFolder();
            string templates = Path.Combine(Root, "PostScript/_pk");
            Directory.CreateDirectory(Path.Combine(drive, PostScript, "_pk"));
            foreach (var file in Directory.GetFiles(templates))
                File.Copy(file, Path.Combine(drive, PostScript, "_pk", Path.GetFileName(file)));
            WriteFragments(Path.Combine(drive, PostScript, "tmp_jdoe"));
            // Makes the relative paths used by pk and by the asserts below resolve inside the
            // temporary folder.
            Directory.SetCurrentDirectory(drive);

            var form = new Form1();
            form.ObjStreamReader();
            form.ObjStreamWriter();

            Func<string, string[]> template = name => File.ReadAllLines(Path.Combine(templates, name + ".ps"));
            // For label i, this expects the header, then the fragments of `Labels[i]` (`Select`
            // passes each index as the line), then that label's own template.
            var expected = new[] { "label", "label1", "label2" }.SelectMany((label, i) =>
                template("header").Concat(Labels[i].Select(Fragment)).Concat(template(label)));
            Assert.Equal(expected, File.ReadAllLines(PostScript + "pk.ps"));
            string batch = Assert.Single(File.ReadAllLines(PostScript + "pk.bat"));
            Assert.StartsWith(@"c:\xampp\htdocs\dorranex_DEVEL\PostScript\gs\gswin32c.exe ", batch);
            Assert.Contains(" -sDEVICE=pdfwrite -sOwnerPassword=", batch);
            Assert.EndsWith(" -sOutputFile=" + PostScript + "pk.pdf " + PostScript + "pk.ps", batch);
        }

        [Fact]
        public void StartMakesAnEncryptedPdfOfTheThreeLabelsInOrder()
        {
            string fragments = NewFolder();
            WriteFragments(fragments);
            // Ghostscript prints more to pk's redirected output than a pipe holds.
            File.AppendAllText(Path.Combine(fragments, "tpk1.jdoe"), "1 1 20000 { = } for\n");

            // `timeout` stops the stub after 60 seconds, which then fails the exit-code check in
            // `Run`.
            Run("timeout", "60 bash " + Path.Combine(Root, "stubs/run") + " " + fragments);

            string pdf = Path.Combine(Root, "run", PostScript, "pk.pdf");
            string info = Run("pdfinfo", pdf);
            Assert.Matches(@"Pages:\s+3\n", info);
            Assert.Matches(@"Encrypted:\s+yes", info);
            for (int page = 1; page <= 3; page++)
            {
                string text = Run("pdftotext", "-f " + page + " -l " + page + " " + pdf + " -");
                // Page n must show every name of label n, which confirms the labels keep their
                // order.
                Assert.All(Labels[page - 1], name => Assert.Contains(name, text));
            }
        }
    }
}
