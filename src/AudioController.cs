using UnityEngine;
using System.Collections;

public class AudioController : MonoBehaviour {
	public void Awake()
	{
		// Runs before Start, so source must already be assigned.
		currentVolume = source.volume;
	}

	// Use this for initialization
	void Start () {
		audioDirector = AudioDirector.GetDirector();

		if(audioDirector && source.loop) // Sychronized playback only for looping sounds.
		{
			audioDirector.RegisterLooping(source.clip, source);
			// SynchronizePlayback later starts this source only if it is the closest one.
			source.Stop(); // We want to have it wait until it comes back on screen before playing it.
		}
		
		// Must come before the volume is zeroed below, because Fake3DSound scales by this value.
		maxVolume = source.volume;
		
		if(fake3Dsound && source.loop) 
		{
			source.panLevel = 0.0f; // Turn off Unity's 3D hack.
			source.volume = 0.0f;
		}
		
		fading = false;
		
		soundOff = false;
	}
	
	private void SynchronizePlayback(){
		if(!InventoryManager.Instance.GetSoundOn()){
			if(source.isPlaying){
				source.Stop(); // Always stop to avoid clipping.
			} // else do nothing.
		}
		else{
			if (source.loop && audioDirector) { // Sychronized playback for looping sounds only..
				AudioSource closest = audioDirector.GetClosestSource(source.clip);

				// Other sources stay stopped but copy the closest one's time, so a source that
				// becomes closest plays from the current position.
				if(closest != source){ // Stop playback if not the closest source.
					source.Stop();

					if(closest){ // Synchronize playback when we're active.
						source.time = closest.time;
					}
				} else if(!source.isPlaying){ // Run playback normally if we're the active source and we're off.
					source.Play();
				}
			}


		}
	}

	// Update is called once per frame
	void LateUpdate () {
		if(!soundOff){
			
			if(!fading)
			{
				SynchronizePlayback();
			}
		
			if(!fading && fake3Dsound && source.isPlaying && audioDirector) 
			{
				audioDirector.Fake3DSound(source, source.transform.position, maxVolume);
			}
		}
		
	}
	
	public void FadeOut() {
		if(currentVolume != 0.0f)
		{
			StartCoroutine(AdjustVolume(-1.0f));
		}
	}
	
	public void FadeIn() {
		if(currentVolume != 1.0f)
		{
			StartCoroutine(AdjustVolume(1.0f));
		}
	}
	
	float maxVolume;
	
	IEnumerator AdjustVolume(float direction) {
		float startTime = Time.time;
		
		fading = true;
		
		if(currentVolume == 0.0f)
		{
			if(source.loop)
			{
				audioDirector.RegisterLooping(source.clip, source);
			}
			else
			{
				source.Play();
			}
		}
		
		soundOff = false;
		
		while(Time.time < startTime + fadeSpeed)
		{
			// Each frame moves deltaTime/fadeSpeed in the fade's direction: with fadeSpeed 1 and
			// 0.016 s frames, 0.016 per frame, about 1.0 over a second.
			currentVolume = Mathf.Clamp01(currentVolume + direction * Time.deltaTime / fadeSpeed);
			source.volume = currentVolume;
			
			yield return null;

			SynchronizePlayback();
		}
		
		// After any fade soundOff stays true, which halts LateUpdate's sync and panning until
		// another fade starts.
		soundOff = true;
		fading = false;
		
		if(currentVolume == 0.0f)
		{
			source.Stop();
			
			if(source.loop)
			{
				audioDirector.UnregisterLooping(source.clip, source);
			}
		}
	}
	
	public AudioSource source;
	private float currentVolume;
	public float fadeSpeed = 1.0f;
	
	private bool fading;
	
	public bool fake3Dsound = true;
	
	private AudioDirector audioDirector;
	
	private bool soundOff;
}
