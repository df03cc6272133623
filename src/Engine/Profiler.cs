/*
 * Frame timing: callers bracket sections with StartSection and EndSectionMs, store each result
 * through a setter, and EndFrame prints the frame rate and section times when Enabled is set.
 */
using System.Diagnostics;

namespace Engine;

public static class Profiler
{
    private static double physicsMs, renderMs;
    public static bool Enabled { get; set; }
    public static double UpdateMs { get; private set; }

    public static long StartSection() => Stopwatch.GetTimestamp();
    public static double EndSectionMs(long start) => Stopwatch.GetElapsedTime(start).TotalMilliseconds;
    public static void SetUpdateMs(double ms) => UpdateMs = ms;
    public static void SetPhysicsMs(double ms) => physicsMs = ms;
    public static void SetRenderMs(double ms) => renderMs = ms;

    public static void EndFrame(float delta)
    {
        // Frame rate is 1/delta, so a delta of 0.5 prints 2.0.
        if (Enabled) Console.WriteLine($"PROFILE|{1 / delta:F1}|{UpdateMs:F3}|{physicsMs:F3}|{renderMs:F3}");
    }
}
