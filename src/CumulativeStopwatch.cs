/*
 * Times several named measurements at once, with one Stopwatch per name, and logs each result to
 * the Unity console as CSW_, the watch name, the measurement name and the elapsed time to two
 * decimals. The first call for a name creates and starts its watch. After that, NewMeasure logs
 * and restarts from zero, while NewCycle pauses and resumes so time keeps accumulating.
 * PauseMeasure, StopMeasure and Report throw for a name that was never started.
 */
using System.Collections.Generic;
using System.Diagnostics;

public class CumulativeStopwatch
{
    private Dictionary<string, Stopwatch> stopwatches;
    protected string watchName;
    public StopwatchMode mode;
    public enum StopwatchMode
    {
        Seconds,
        Milliseconds
    }
    public CumulativeStopwatch(string watchName, StopwatchMode mode = StopwatchMode.Seconds)
    {
        stopwatches = new Dictionary<string, Stopwatch>();
        this.watchName = watchName;
        this.mode = mode;
    }

    public void NewMeasure(string name)
    {
        if (!stopwatches.ContainsKey(name))
        {
            stopwatches.Add(name, Stopwatch.StartNew());
        }
        else
        {
            StopMeasure(name);
            stopwatches[name].Reset();
            stopwatches[name].Start();
        }
    }
    public void NewCycle(string name)
    {
        if (!stopwatches.ContainsKey(name))
        {
            stopwatches.Add(name, Stopwatch.StartNew());
        }
        else
        {
            // Elapsed is not reset here, so each cycle adds to the running total.
            PauseMeasure(name);
            stopwatches[name].Start();
        }
    }

    public void PauseMeasure(string name)
    {
        stopwatches[name].Stop();
    }

    public void StopMeasure(string name)
    {
        stopwatches[name].Stop();
        Report(name);
    }

    public void Report(string name)
    {
        if (mode == StopwatchMode.Seconds)
        {
            UnityEngine.Debug.Log("CSW_" + watchName + " " + name + ": " + stopwatches[name].Elapsed.TotalSeconds.ToString("0.00") + " s");
        }
        else
        {
            UnityEngine.Debug.Log("CSW_" + watchName + " " + name + ": " + stopwatches[name].Elapsed.TotalMilliseconds.ToString("0.00") + " ms");
        }
    }
}
