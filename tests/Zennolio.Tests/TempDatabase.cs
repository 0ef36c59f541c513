using System;
using System.IO;
using System.Linq;
using Xunit;
using Zennolio.Common.SQLite;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zennolio.Tests
{
    /// <summary>Points the program's database at a fresh temporary file for one test.</summary>
    public sealed class TempDatabase : IDisposable
    {
        public TempDatabase()
        {
            SqLiteDbHelper.DataBasePath = Path.Combine(Path.GetTempPath(), "zennolio-" + Guid.NewGuid() + ".db");
            SqLiteDbHelper.HistoryDataBasePath = SqLiteDbHelper.DataBasePath + ".history";
        }

        public void Dispose()
        {
            foreach (string suffix in new[] { "", "-wal", "-shm", ".history", ".history-wal", ".history-shm" })
                File.Delete(SqLiteDbHelper.DataBasePath + suffix);
        }

        /// <summary>How many files of the database this process holds open (a reader left open keeps its connection).</summary>
        public static int OpenHandles()
        {
            return new DirectoryInfo("/proc/self/fd").GetFiles().Count(fd => (fd.LinkTarget ?? "").StartsWith(SqLiteDbHelper.DataBasePath));
        }
    }
}
