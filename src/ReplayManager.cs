/*
 * Wraps the engine's ReplayKit calls for screen recording. IsSupported and IsRecording read its
 * state directly, each start and stop is logged with its flag first, and StopRecording opens the
 * preview only when asked.
 */
using UnityEngine;
using UnityEngine.Apple.ReplayKit;

/// <summary>
/// Records the screen through the engine's screen recorder.
/// </summary>
public class ReplayManager : SingletonBehavior<ReplayManager>
{
    public bool IsSupported { get { return ReplayKit.APIAvailable; } }
    public bool IsRecording { get { return ReplayKit.isRecording; } }

    public void StartRecording(bool enableMicrophone)
    {
        Debug.Log("ReplayManager::StartRecording(" + enableMicrophone + ")");
        ReplayKit.StartRecording(enableMicrophone);
    }

    public void StopRecording(bool showPreview)
    {
        Debug.Log("ReplayManager::StopRecording(" + showPreview + ")");
        ReplayKit.StopRecording();

        if (showPreview)
        {
            ReplayKit.Preview();
        }
    }
}
