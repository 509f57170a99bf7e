// Stand-in for the audio toolkit's AudioController: logs the sound it would play.
using UnityEngine;

public static class AudioController
{
    public static void Play(string audioID) { Debug.Log("AudioController.Play " + audioID); }
}
