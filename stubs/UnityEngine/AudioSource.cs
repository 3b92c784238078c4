// Stands in for Unity's engine API: UnityEngine.AudioSource (records what it is asked to play and logs it; no sound output).
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool mute;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Debug.Log("AudioSource.Play " + (clip == null ? "(no clip)" : clip.name) + " volume " + volume + (mute ? " (muted)" : ""));
		}

		public void Stop()
		{
			if (isPlaying)
				Debug.Log("AudioSource.Stop " + (clip == null ? "(no clip)" : clip.name));
			isPlaying = false;
		}
	}
}
