/*
 * Saves a PNG screenshot whenever the configured key is pressed, naming each file from the batch
 * name plus a per-component counter starting at zero.
 */
using UnityEngine;

public class ScreenshotTaker : MonoBehaviour {
    public KeyCode key;
    public string batchname;
    int cnt = 0;
    private void Reset() {
        batchname = "SS";
        key = KeyCode.P;
    }
    private void Update() {
        // The counter is post-incremented, so with the Reset defaults successive presses write
        // SS_0.png, SS_1.png, and so on.
        if (Input.GetKeyDown(key)) ScreenCapture.CaptureScreenshot(batchname + "_" + cnt++.ToString() + ".png");
    }
    string GetTimeString() {
        var time = System.DateTime.Now;
        return "" + time.Month + "-" + time.Day + "_" + time.Hour + "_" + time.Minute + "_" + time.Second;
    }
}
