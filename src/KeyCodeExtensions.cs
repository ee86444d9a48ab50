/*
 * Reads Unity's legacy Input for any key in an array, with a Plus entry also accepting the Equals
 * key.
 */
using UnityEngine;

public static class KeyCodeExtensions {
    public static bool IsHeld(this KeyCode[] keyCodes) {
        for (int i = 0; i < keyCodes.Length; i++) {
            // Either physical key satisfies a Plus entry; an empty array returns false.
            if (keyCodes[i] == KeyCode.Plus && Input.GetKey(KeyCode.Equals)) return true;

            if (Input.GetKey(keyCodes[i])) return true;
        }

        return false;
    }
    
    public static bool IsAnyUp(this KeyCode[] keyCodes) {
        for (int i = 0; i < keyCodes.Length; i++) {
            if (keyCodes[i] == KeyCode.Plus && Input.GetKeyUp(KeyCode.Equals)) return true;

            // GetKeyUp is true only during the frame the key is released.
            if (Input.GetKeyUp(keyCodes[i])) return true;
        }

        return false;
    }

    public static bool IsHeld(this KeyCode code) {
        return Input.GetKey(code);
    }
}
