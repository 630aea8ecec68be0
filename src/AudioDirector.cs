using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// This class enables cheating in sound directions.
public class AudioDirector : MonoBehaviour {
	
	GameObject listener;
	
	Dictionary<AudioClip, float> lastPlayedTime = new Dictionary<AudioClip, float>();
	
	public float collapseTimeTolerance = 0.1f; // Tolerance of collapsing sounds into one.  Set to a tenth of a second.
	
	public AudioChannelBank audioBank;
	
	/// Looping sources registered per clip, and the closest of them to the listener.
	Dictionary<AudioClip, ArrayList> registeredSources = new Dictionary<AudioClip, ArrayList>();
	Dictionary<AudioClip, AudioSource> currentClosest = new Dictionary<AudioClip, AudioSource>();
	
	// Use this for initialization
	void Start () {
		// Cache this.
		listener = GameObject.FindWithTag("Player");
		
		// Lets the bank call Fake3DSound for its 3D channels.
		audioBank.Director = this;
		
		// The bank takes the same flag, so its 3D channels are updated from the start.
		soundEnabled = InventoryManager.Instance.GetSoundOn();
		audioBank.ToggleSound(soundEnabled);
	}
	
	private bool soundEnabled = true;
	
	/// <summary>
	/// Here we take into account overlapping sources and source fading to constantly deliver 
	/// the volume and pan values of the sound that is currently playing and closest to the listener.
	/// If all sources are too far away from the listener - we do not play anything, even if some 
	/// source managed to fade our to zero and remain invisible.
	/// All we care about here is the configuration of virtality rules and the reality.
	/// </summary>
	void Update(){
		
		// For each clip, picks the nearest registered source within its own maxDistance, or null
		// if none is in range.
		foreach(KeyValuePair<AudioClip, ArrayList> regSources in registeredSources) {
			AudioSource closestSource = null;
			float closestSqrDist = 0;
			
			int len = regSources.Value.Count;
			for(int i = 0; i < len; i++) {
				AudioSource source = (AudioSource)regSources.Value[i];
				// Squared distances avoid a square root. A maxDistance of 10 compares against 100.
				float sqrDist = (source.transform.position - listener.transform.position).sqrMagnitude;
				
				if(sqrDist < source.maxDistance * source.maxDistance) // If within hearing range
				{
					if((closestSource == null) || sqrDist < closestSqrDist) // If closest so far or first source
					{
						closestSource = source;
						closestSqrDist = sqrDist;
					}
				}
			}
			
			// Written to a separate dictionary; changing registeredSources here would break the
			// enumeration.
			currentClosest[regSources.Key] = closestSource; // This sets the newly closest sound, or no sound if null.
		}
	}
	
	/// <summary>
	/// Gets the director if it exists.
	/// </summary>
	public static AudioDirector GetDirector() {        
		  AudioDirector director = null;
		
		  // Searched by name on every call; returns null when no active object has that name.
		  GameObject obj = GameObject.Find("Audio Director");
		
		  if(obj) {
			  director = obj.GetComponent<AudioDirector>();
		  }
		  
		  return director;
	}
	
	bool validToPlay(AudioClip clip, bool collapse) {
		bool valid = true;
		
		if(!soundEnabled) {
			valid = false;
			return valid;
		}
		
		if(collapse) {
			float lastPlayed;
			
			if(lastPlayedTime.TryGetValue(clip, out lastPlayed)) {
				// With 0.1, a clip played at 5.00 is dropped at 5.05 and plays again at 5.10.
				// Dropped calls do not move the window.
				if(Time.time - lastPlayed < collapseTimeTolerance) // We already played a sound within the last tenth second. Don't play.
				{
					valid = false;
				}
			}
		}

		return valid;
	}
	
	public void PlayOneShot(AudioClip clip, bool collapse = false) 
	{
		bool valid = validToPlay(clip, collapse);
		
		if(valid) { // Passes the obtuse tolerance check.
			// Always full volume and priority 128.
			audioBank.PlayOneShot(clip, 1.0f, 128);
			// Recorded even when the bank found no free channel.
			lastPlayedTime[clip] = Time.time;
		}
	}
	
	public void PlayOneShot(AudioClip clip, AudioSource source, bool collapse) 
	{
		bool valid = validToPlay(clip, collapse);
		
		if(valid) { // Passes the obtuse tolerance check.
			audioBank.PlayOneShot(clip, source.volume, source.priority);
			lastPlayedTime[clip] = Time.time;
		}
	}
	
	public void PlayOneShot3D(AudioClip clip, AudioSource source, bool collapse) 
	{
		bool valid = validToPlay(clip, collapse);
		
		if(valid) { // Passes the obtuse tolerance check.
			audioBank.PlayOneShot3D(clip, source.volume, source.priority, source.transform.position, source.minDistance, source.maxDistance);
			lastPlayedTime[clip] = Time.time;
		}
	}

	/// <summary>
	/// Gets the closest source.  Not the recommended interface because multiple sounds can play at once.
	/// </summary>
	/// <returns>The closest source.</returns>
	/// <param name="clip">Clip.</param>
	public AudioSource GetClosestSource(AudioClip clip)
	{
		AudioSource closestSource = null;
		currentClosest.TryGetValue(clip, out closestSource);
		
		return closestSource;
	}
	
	public void RegisterLooping(AudioClip clip, AudioSource obj)
	{
		if(!registeredSources.ContainsKey(clip)){
			ArrayList sources = new ArrayList();
			registeredSources[clip] = sources;
		}
		
		ArrayList objects = registeredSources[clip];
		
		if(!objects.Contains(obj)){ // Add the source to the enabled list.
			objects.Add(obj);
		}
	}
	
	public void UnregisterLooping(AudioClip clip, AudioSource obj)
	{
		ArrayList objects;
		
		if(registeredSources.TryGetValue(clip, out objects)){
			objects.Remove(obj);
		}
	}

	public void Fake3DSound(AudioSource source, Vector3 position, float maxVolume)
	{
		// Holds the squared distance until the square root below.
		float distance = (position - listener.transform.position).sqrMagnitude;
		
		if(distance < source.maxDistance * source.maxDistance)
		{
			distance = Mathf.Sqrt(distance);
			float volume = 1.0f;
			
			if(distance > source.minDistance) 
			{
				float range = source.maxDistance - source.minDistance;
				// Linear fall-off: min 2, max 12 and distance 7 give volume 0.5 and a pan of 0.5,
				// negated when the sound is left of the listener. Inside minDistance the volume is
				// 1 and the pan is 0.
				volume = 1.0f - ((distance - source.minDistance) / range);
			}

			float panRaw = 1.0f - volume;
			if(position.x < listener.transform.position.x){
				panRaw = -panRaw;
			}
			
			source.volume = volume * maxVolume; // Reintroduce Linear fall-off since we've turned off the panLevel hack.
			source.pan = panRaw;
		}
		else
		{
			// Out of range the sound is muted and the previous pan is left as it was.
			source.volume = 0.0f;
		}
	}
	
	/// <summary>
	/// Re-reads the inventory setting and passes it to the bank, keeping both flags in step.
	/// </summary>
	public void ToggleSound() {
		soundEnabled = InventoryManager.Instance.GetSoundOn();
		audioBank.ToggleSound(soundEnabled);
	}
}
