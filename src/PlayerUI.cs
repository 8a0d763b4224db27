/*
 * Abstract base for player interfaces. Subclasses must implement callbacks for per-frame state
 * updates, playback begin and end, errors and resolution changes. It also carries two public mode
 * flags.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public abstract class PlayerUI : MonoBehaviour {
	public bool ActiveIn2DMode;
	public bool ActiveInVRMode;

	public abstract void OnUpdate(float seekBarPos, MediaPlayerCtrl.MEDIAPLAYER_STATE state , bool VRModeEnabled, bool isBuffering );
	public abstract void OnPlayingEnd(VideoInfo nextVideoInfo);
	public abstract void OnPlayingBegin(VideoInfo currentVideoInfo);
	public abstract void OnError(int errorCode);
	public abstract void OnResolutionChanged(int resolution);
}
