/*
 * Calls private RealTimeThread methods by reflection on instances made with
 * GetUninitializedObject, so no constructor runs and every field is null until the test sets it.
 * The first test maps a rectangle corner onto a temperature grid smaller than the picture. The
 * second test checks that the queue reads return once the token is already cancelled.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using PCB_Client;
using Xunit;

public class RealTimeThreadTests
{
    [Fact]
    public void RectangleCornerOnTheBottomRightOfA720x576PictureReadsTheLastCellOfA384x288Grid()
    {
        // 384 * 288 = 110592 cells. The last cell, index 287 * 384 + 383 = 110591, is the only
        // non-zero value, so a MaxTemp of 50 can come only from that cell.
        float[] grid = new float[384 * 288];
        grid[grid.Length - 1] = 50;
        var region = new RegionViewModel() { Type = (int)RegionType.Rect };
        region.Points.Add(new Point(719, 575));
        // The constructor builds the WPF renderers, which are not needed for the temperature math.
        object thread = FormatterServices.GetUninitializedObject(typeof(RealTimeThread));
        typeof(RealTimeThread).GetMethod("GetAreaTemperature", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(thread, new object[] { region, grid, 384u, 288u, 720.0, 576.0 });
        Assert.Equal(50, region.MaxTemp);
    }

    [Theory]
    [InlineData("ReadFromIrQueue")]
    [InlineData("ReadFromTempQueue")]
    public void QueueReadAfterStopsCancelAndPulseReturns(string method)
    {
        object thread = FormatterServices.GetUninitializedObject(typeof(RealTimeThread));
        var cts = new CancellationTokenSource();
        cts.Cancel(); // Stop has cancelled and pulsed before the loop reaches the queue
        typeof(RealTimeThread).GetField("_cts", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(thread, cts);
        // Each lock and queue gets a fresh instance from its type's parameterless constructor,
        // because GetUninitializedObject leaves them null.
        foreach (string name in new[] { "_irLock", "_tempLock", "_irQueue", "_tempQueue" })
        {
            FieldInfo field = typeof(RealTimeThread).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
            field.SetValue(thread, Activator.CreateInstance(field.FieldType));
        }
        MethodInfo read = typeof(RealTimeThread).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance);
        // Wait returns false if the read still blocks after 5 seconds; the blocked task is left
        // running.
        Assert.True(Task.Run(() => read.Invoke(thread, null)).Wait(5000));
    }
}
