/*
 * Checks that CoveragePlanThread's cleanup deletes every file whose last write falls on the oldest
 * day, in the root folder and its subfolders, and leaves newer files alone. The test dates three
 * files three days back and two files later, starts the worker, and points it at a temp folder. It
 * then pushes the worker's private Stopwatch past ten minutes by reflection, waits for the old
 * files to vanish, stops the worker and asserts.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using PCB_Client;
using Xunit;

public class CoveragePlanThreadTests
{
    [Fact]
    public void CleanupDeletesOnlyTheOldestDayIncludingSubfolders()
    {
        string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        string sub = Directory.CreateDirectory(Path.Combine(root, "sub")).FullName;
        DateTime oldest = DateTime.Today.AddDays(-3).AddHours(12);
        string[] old = { Path.Combine(root, "a.jpg"), Path.Combine(sub, "b.jpg"), Path.Combine(root, "e.jpg") };
        string[] kept = { Path.Combine(root, "c.jpg"), Path.Combine(sub, "d.jpg") };
        foreach (string f in old) { File.WriteAllText(f, "x"); File.SetLastWriteTime(f, oldest); }
        // 12:00 moved to 86399.5 seconds after midnight is 23:59:59.5, still the same date, so
        // this file belongs to the oldest day and must be deleted.
        File.SetLastWriteTime(old[2], oldest.Date.AddSeconds(86399.5)); // the day's last second
        File.WriteAllText(kept[0], "x");
        File.SetLastWriteTime(kept[0], oldest.AddDays(1));
        // Keeps its current write time, so it is newer than the oldest day.
        File.WriteAllText(kept[1], "x");
        try
        {
            var plan = new CoveragePlanThread();
            plan.Start(); // reads the configuration first, so point it at root only afterwards
            plan.SetDirectoryPath(root);
            plan.SetSpace(double.MaxValue); // clean up whatever the drive size
            // Make the ten-minute interval already elapsed so the worker's next pass cleans up.
            var timer = (Stopwatch)typeof(CoveragePlanThread)
                .GetField("coverTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(plan);
            // The value is raw ticks: Frequency ticks per second times 601 is 601 seconds, one
            // second past ten minutes.
            typeof(Stopwatch).GetField("elapsed", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(timer, Stopwatch.Frequency * 601);
            // SpinUntil gives up after 10 seconds without failing; the assertions after Stop
            // decide.
            SpinWait.SpinUntil(() => !old.Any(File.Exists), 10000);
            plan.Stop();
            Assert.DoesNotContain(old, File.Exists);
            Assert.True(File.Exists(kept[0]) && File.Exists(kept[1]));
        }
        finally
        {
            Directory.Delete(root, true);
        }
    }
}
