using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fixed pool of AudioSources built in Awake. channelCount must be set before then and left
/// unchanged, since ToggleSound loops to it over the array built there.
/// </summary>
public class AudioChannelBank : MonoBehaviour {
	
	public int channelCount = 0;

	
	private class ChannelRecord {
		public AudioSource channel;
		public Vector3 position;
		public float maxVolume;
		public bool fake3D = false;
		public bool wasPlayingBeforePause = false;
	}
	
	private AudioChannelBank.ChannelRecord[] channels; // This is an array of audio channels.  We keep track of their state here.
	
	/// <summary>
	/// Kept least recently played first; PlayOnChannel moves the used channel to the end.
	/// </summary>
	private List<AudioChannelBank.ChannelRecord> recentlyUsedChannels = new List<AudioChannelBank.ChannelRecord>(); // The channels, ordered from least to most recently played.
	
	private List<AudioChannelBank.ChannelRecord> channelsIn3D = new List<AudioChannelBank.ChannelRecord>(); // List of channels that are currently playing in 3D.
	
	private AudioDirector director;
	public AudioDirector Director {
		set { director = value; }
	}
	
	private bool soundEnabled = false;
	
	void Awake()
	{
		channels = new AudioChannelBank.ChannelRecord[channelCount];

		for(int i = 0 ; i < channelCount; i++) {
			// Create the audio channel and stop it.
			channels[i] = new AudioChannelBank.ChannelRecord();
			channels[i].channel = gameObject.AddComponent<AudioSource>();
			channels[i].channel.playOnAwake = false;
			channels[i].channel.loop = false;
			
			recentlyUsedChannels.Add (channels[i]);
		}
	}

	/// <summary>
	/// Takes the least recently played idle channel. Failing that, it steals the least recently
	/// played channel whose priority number is above maxPriority, since lower numbers are more
	/// important: a request at 64 can take a channel at 128 but not one at 64. Returns null
	/// otherwise. Paused channels report not playing, so they count as idle.
	/// </summary>
	private AudioChannelBank.ChannelRecord findFreeChannel(int maxPriority)
	{
		AudioChannelBank.ChannelRecord result = null;

		int index;
		AudioChannelBank.ChannelRecord channel;
		
		for(index = 0; index < recentlyUsedChannels.Count; index++) {
			channel = recentlyUsedChannels[index];

			if(!channel.channel.isPlaying) {
				result = channel;
				break;
			}
		}

		// We couldn't find any free channels to play on.
		if(result == null) {
			for(index = 0; index < recentlyUsedChannels.Count; index++) {
				channel = recentlyUsedChannels[index];
				
				// We found a channel lower in priority, play on that one instead.
			   	if(channel.channel.priority > maxPriority) {
					result = channel;
					break;
				}
			}
		}
		
		return result;
	}

	private void PlayOnChannel(AudioClip clip, AudioChannelBank.ChannelRecord channel, float volume, int priority)
	{
		// Moves the channel to the end of the recency order.
		recentlyUsedChannels.Remove(channel);
		recentlyUsedChannels.Add(channel);
		channelsIn3D.Remove(channel);
		
		channel.fake3D = false;
		channel.maxVolume = volume;
		channel.position = Vector3.zero;
		// Lets ToggleSound(true) restart this sound after a pause.
		channel.wasPlayingBeforePause = true;
		
		AudioSource audioChannel = channel.channel;
		
		audioChannel.volume = volume;
		audioChannel.pan = 0.0f;
		audioChannel.priority = priority;
		audioChannel.clip = clip;
		audioChannel.Play();
	}

	private void SetAs3D(AudioChannelBank.ChannelRecord channel, Vector3 position, float minDistance, float maxDistance)
	{
		channel.fake3D = true;
		channel.position = position;

		AudioSource audioChannel = channel.channel;
		
		// Force the AudioSource to restart to get rid of the "click".
		audioChannel.Stop();
		audioChannel.minDistance = minDistance;
		audioChannel.maxDistance = maxDistance;
		audioChannel.Play();
		
		channelsIn3D.Add (channel);
	}
	
	/// <summary>
	/// Plays the one shot, which searches until it finds the first free channel or the lowest priority channel to play on. Once it has found such a channel, it plays the passed audio clip with the specified volume and priority.
	/// </summary>
	/// <param name="clip">Clip.</param>
	/// <param name="volume">Volume.</param>
	/// <param name="priority">Priority.</param>
	public void PlayOneShot(AudioClip clip, float volume, int priority)
	{
		AudioChannelBank.ChannelRecord channel = findFreeChannel(priority);
		
		if(channel != null) {
			PlayOnChannel(clip, channel, volume, priority);
		}
	}
	
	/// <summary>
	/// Plays a 3D sound.
	/// </summary>
	/// <param name="clip">Clip.</param>
	/// <param name="volume">Volume.</param>
	/// <param name="priority">Priority.</param>
	/// <param name="position">Position.</param>
	/// <param name="minDistance">Minimum distance.</param>
	/// <param name="maxDistance">Max distance.</param>
	public void PlayOneShot3D(AudioClip clip, float volume, int priority, Vector3 position, float minDistance, float maxDistance)
	{
		AudioChannelBank.ChannelRecord channel = findFreeChannel(priority);

		if(channel != null) {
			PlayOnChannel(clip, channel, volume, priority);
			SetAs3D(channel, position, minDistance, maxDistance);
		}
	}
	
	void Update()
	{
		// Only ToggleSound sets this field, so no 3D updates happen while sound is off.
		if(soundEnabled) {
			int channelCount = channelsIn3D.Count;
	
			// Walking backwards makes swap-removal safe: the entry moved in from the end has
			// already been visited. Order is not kept.
			for(int i = channelCount - 1; i >= 0; i--) {
				if(channelsIn3D[i].channel.isPlaying) {
					director.Fake3DSound(channelsIn3D[i].channel, channelsIn3D[i].position, channelsIn3D[i].maxVolume);
				} else {
					channelsIn3D[i] = channelsIn3D[channelsIn3D.Count-1];
					channelsIn3D.RemoveAt(channelsIn3D.Count-1);
				}
			}
		}
	}
	
	public void ToggleSound(bool enabled) {
		soundEnabled = enabled;

		if(enabled == false) {
			// Calling with false twice loses the saved state, since paused channels report not
			// playing.
			for(int i = 0; i < channelCount; i++) {
				channels[i].wasPlayingBeforePause = channels[i].channel.isPlaying;
				channels[i].channel.Pause();
			}
		} else {
			for(int i = 0; i < channelCount; i++) {
				if(channels[i].wasPlayingBeforePause) {
					channels[i].channel.Play();
				}
			}
		}
	}
}
