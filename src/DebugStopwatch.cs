/*
 * Times one named task at a time with a single Stopwatch and formats the result as watch name,
 * task name and elapsed time to two decimals in seconds or milliseconds. Starting a new task while
 * the watch runs first stops and logs the old one. Stop pauses without logging, so Report or
 * GetTimeString can read the time later.
 */
using System.Diagnostics;

public class DebugStopwatch
{
    public Stopwatch sw { get; protected set; }
    private string currentTaskName;
    protected string watchName;
    public StopwatchMode mode;
    public enum StopwatchMode
    {
        Seconds,
        Milliseconds
    }
    public DebugStopwatch(string watchName = "", StopwatchMode mode = StopwatchMode.Seconds)
    {
        sw = new Stopwatch();
        this.watchName = watchName;
        this.mode = mode;
    }

    public void StartMeasure(string name)
    {
        if (sw.IsRunning)
        {
            StopAndReport();
        }
        currentTaskName = name;
        sw.Reset();
        sw.Start();
    }

    public void Stop()
    {
        sw.Stop();
    }

    public void StopAndReport()
    {
        sw.Stop();
        Report();
    }
    public string GetTimeString()
    {
        if (mode == StopwatchMode.Seconds)
        {
            return watchName + " " + currentTaskName + ": " + sw.Elapsed.TotalSeconds.ToString("0.00") + " s";
        }
        else
        {
            return watchName + " " + currentTaskName + ": " + sw.Elapsed.TotalMilliseconds.ToString("0.00") + " ms";
        }
    }

    public void Report()
    {
        UnityEngine.Debug.Log(GetTimeString());
    }
}
