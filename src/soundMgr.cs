/*
 * A singleton that plays sound resources by clip name, each on its own child AudioSource created
 * on first use and found again by name. Names starting with bgm count as music. Muted music is
 * still played but silenced, while other sounds are not started at all when sound is muted. Both
 * mute flags load from PlayerPrefs in Awake, where 1 means muted.
 */
using UnityEngine;
using System.Collections;

public class soundMgr : MonoBehaviour {

	private static soundMgr _instance;
	public static soundMgr instance {
		get {
			if (_instance == null) {
				_instance = new GameObject ("soundMgr", typeof(soundMgr)).GetComponent<soundMgr>();
			}
			return _instance;
		}
	}

	bool musicMute;
	bool soundMute;

	void Awake(){
		_instance = this;
		musicMute = PlayerPrefs.GetInt (globalGameData.musicOption) == 1;
		soundMute = PlayerPrefs.GetInt (globalGameData.soundOption) == 1;
	}

	bool isMusic(string clip){
		return clip.StartsWith ("bgm");
	}

	AudioSource getSource(string clip){
		Transform tr = transform.Find (clip);
		if (tr == null) {
			GameObject go = new GameObject (clip);
			go.transform.parent = transform;
			AudioSource source = go.AddComponent<AudioSource> ();
			// The clip loads from the Resources folder under sound/, and the child keeps the clip
			// name so Find and isMusic work on it later.
			source.clip = Resources.Load<AudioClip> ("sound/" + clip);
			return source;
		}
		return tr.GetComponent<AudioSource> ();
	}

	public void PlaySound(string clip, float volume, float delay = 0f){
		bool music = isMusic (clip);
		if (!music && soundMute)
			return;
		AudioSource source = getSource (clip);
		source.volume = volume;
		source.mute = music && musicMute;
		// A delayed play runs as a coroutine on this object.
		if (delay > 0f)
			StartCoroutine (delayed (source, delay, true));
		else
			source.Play ();
	}

	IEnumerator delayed(AudioSource source, float delay, bool play){
		yield return new WaitForSeconds (delay);
		if (play)
			source.Play ();
		else
			source.Stop ();
	}

	public void StopSound(string clip, float delay){
		Transform tr = transform.Find (clip);
		if (tr == null)
			return;
		if (delay > 0f)
			StartCoroutine (delayed (tr.GetComponent<AudioSource> (), delay, false));
		else
			tr.GetComponent<AudioSource> ().Stop ();
	}

	public void setMusicMute(bool mute){
		musicMute = mute;
		foreach (AudioSource source in GetComponentsInChildren<AudioSource> ()) {
			if (isMusic (source.gameObject.name))
				source.mute = mute;
		}
	}

	public void setSoundMute(bool mute){
		soundMute = mute;
		foreach (AudioSource source in GetComponentsInChildren<AudioSource> ()) {
			// Muting sound stops effects that are playing; unmuting restarts nothing.
			if (!isMusic (source.gameObject.name) && mute)
				source.Stop ();
		}
	}
}
