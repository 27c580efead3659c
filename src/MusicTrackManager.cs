/*
 * Persistent music player that cross-fades between child AudioSources found by name. Start maps
 * names to sources and reads the mute preference into mVolume. FadeIn restarts the ChangeMusic
 * coroutine for a named track, which fades the new source up and the previous one down.
 * currentSound holds the playing index, or -1 for none.
 */
using UnityEngine;
using System.Collections;

public class MusicTrackManager : MonoBehaviour 
{
	public string[] 			names 	= new string[0];
	public static MusicTrackManager 	sInstance;
	
	private AudioSource[] 	audioSources;
	private int 			currentSound;
	private float 			mVolume;
	
	
	void Start()
	{
		DontDestroyOnLoad(gameObject);
		sInstance = this;
		
		if( !PlayerPrefs.HasKey("muteMusic")) 
		{
			PlayerPrefs.SetInt("muteMusic", 0);
		}
		
		// The automatic mute flag is cleared on every start, so Mute toggles only while nothing
		// sets it back to 1.
		PlayerPrefs.SetInt("muteMusicAuto", 0);
				
		if (names != null && names.Length > 0) 
		{
			audioSources = new AudioSource[names.Length];
			for (int i = 0; i < names.Length; i++) 
			{
				audioSources[i] = transform.FindChild(names[i]).audio;
			}

			currentSound = -1;
			enabled = true;
		} 
		else 
		{
			Debug.LogError("No AudioSource names set - disabling script");
			enabled = false;
		}
		
		mVolume = PlayerPrefs.GetInt("muteMusic") == 1 || PlayerPrefs.GetInt("muteMusicAuto") == 1?0:0.5f;		
	}
	
	public void Mute()
	{
		if( PlayerPrefs.GetInt("muteMusicAuto") == 0 )
		{
			bool wasMute = PlayerPrefs.GetInt("muteMusic") == 1;
			if( wasMute  )
			{
				PlayerPrefs.SetInt("muteMusic", 0);
			}
			else
			{
				PlayerPrefs.SetInt("muteMusic", 1);
			}	
				
			// Volume follows the new state: unmuting restores 0.5, muting gives 0, applied to the
			// current source at once.
			mVolume = (!wasMute?0:0.5f);

			if( currentSound != -1 ) 
			{
				audioSources[currentSound].volume = mVolume;
			}
		}		
	}
	
	public bool IsMute()
	{
		return PlayerPrefs.GetInt("muteMusic") == 1;
	}
	
	public string GetCurrentTrackName()
	{
		return names[currentSound];
	}
	
	public bool IsPlaying(string inName)
	{
		int i = 0;
		for(  ; i < names.Length; i++ )  
		{
			if( inName == names[i] )
				break;
		}		
		// An unknown name leaves i equal to names.Length, which never equals currentSound, so the
		// result is false.
		return i==currentSound;
	}

	public void FadeIn(string inName) 
	{
		int i = 0;
		for(  ; i < names.Length; i++ )  
		{
			if( inName == names[i] )
				break;
		}
		
		if( i < names.Length  )
		{
			// Stopping by string works because the coroutine is started by name; a new fade
			// replaces any running one.
			StopCoroutine("ChangeMusic");
			StartCoroutine("ChangeMusic", i);
		}
	}
	
	public void StopAll() 
	{
		StopCoroutine("ChangeMusic");
		foreach ( AudioSource src in audioSources ) 
		{
			src.Stop();
		}
		currentSound = -1;
	}
	
	IEnumerator ChangeMusic(int id) 
	{
		float fTimeCounter = 0;
		
		int oldSound = currentSound;
		currentSound = id;
		
		if( currentSound != oldSound )
		{
			if( currentSound != -1 && currentSound < audioSources.Length ) 
			{
				audioSources[currentSound].time = 0;	
				audioSources[currentSound].Play();
			}	

			// The counter grows by deltaTime each step up to 1, so the fade lasts about one
			// second; at 0.5 both sources sit at 0.25.
			while (!Mathf.Approximately(fTimeCounter,1))
			{
				fTimeCounter = Mathf.Clamp01(fTimeCounter+Time.deltaTime);

				if( mVolume == 0.5f )
				{
					if( oldSound != -1 && oldSound < audioSources.Length )
						audioSources[oldSound].volume = (1-fTimeCounter)*0.5f;
					if( currentSound != -1 && currentSound < audioSources.Length )
						audioSources[currentSound].volume = (fTimeCounter)*0.5f;
				}
				else
				{
					if( currentSound != -1 && currentSound < audioSources.Length )
						audioSources[currentSound].volume = 0;
					if( oldSound != -1 && oldSound < audioSources.Length )
						audioSources[oldSound].volume = 0;
				}
				yield return new WaitForSeconds(0.02f);
			}
			if(oldSound != -1 && oldSound < audioSources.Length )
			{
				audioSources[oldSound].Stop();
			}
		}
	}
}
