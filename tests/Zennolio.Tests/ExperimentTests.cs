/*
 * Builds a small zip with one nested entry and one entry whose path climbs out of the target, then
 * runs zipClass.Extract three times: on a missing archive, on a target where a folder occupies the
 * file's path, and on a clean target. The first two must leave the progress callback's value at
 * zero; the third must write the nested file, leave the climbing entry unwritten, and report 100
 * with the tool it was given.
 */
using System.IO;
using System.IO.Compression;
using Xunit;
using VELRINIX.OnlinePreview.Service.zip;
using Zennolio.Module.Experiment.Enum;

namespace Zennolio.Tests
{
    public class ExperimentTests
    {
        [Fact]
        public void ZipExtractUnpacksNestedFoldersAndSkipsEntriesOutsideTheTarget()
        {
            string work = Directory.CreateTempSubdirectory().FullName;
            string zip = Path.Combine(work, "lab.zip");
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                using (StreamWriter w = new StreamWriter(archive.CreateEntry("sim/data/run.txt").Open())) w.Write("run");
                // From the target out, "sim/../../evil.txt" resolves to work/evil.txt, the file
                // checked for below.
                using (StreamWriter w = new StreamWriter(archive.CreateEntry("sim/../../evil.txt").Open())) w.Write("evil");
            }
            double done = 0;
            ToolsEnum reported = ToolsEnum.None;
            // A missing archive, or an entry that cannot be written (a folder stands in its place), reports no completion.
            new zipClass().Extract(Path.Combine(work, "missing.zip"), Path.Combine(work, "out"), "", ToolsEnum.App3, (s, value, tool) => done = value);
            Directory.CreateDirectory(Path.Combine(work, "blocked\\sim", "data", "run.txt"));
            new zipClass().Extract(zip, Path.Combine(work, "blocked"), "", ToolsEnum.App3, (s, value, tool) => done = value);
            // Both earlier calls write to the same variable, so this single check covers them
            // both.
            Assert.Equal(0, done);
            new zipClass().Extract(zip, Path.Combine(work, "out"), "", ToolsEnum.App3, (s, value, tool) => { done = value; reported = tool; });

            // The target gets a trailing backslash, which on Linux is part of the folder's name.
            Assert.Equal("run", File.ReadAllText(Path.Combine(work, "out\\sim", "data", "run.txt")));
            Assert.False(File.Exists(Path.Combine(work, "evil.txt")));
            Assert.Equal(100, done);
            Assert.Equal(ToolsEnum.App3, reported);
        }
    }
}
