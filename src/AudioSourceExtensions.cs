/*
 * Adds an AudioSource on a new named child placed at the parent's world position, so each call
 * creates another child.
 */
using UnityEngine;

public static class AudioSourceExtensions {
    public static AudioSource AttachAudioSource(this GameObject gameObject, string name) {
        var child = new GameObject(name) {
            transform = {
                position = gameObject.transform.position
            }
        };
        child.transform.SetParent(gameObject.transform);
        return child.AddComponent<AudioSource>();
    }
}
