/*
 * Plays an opening cutscene for the player character, or goes straight to gameplay when
 * cutsceneActive is false. Awake spawns the player and Start fills in missing scene references
 * before choosing a path. CutsceneStart runs the timeline alongside CutsceneStartSounds and flips
 * igorMove, which Update reads to slide the player, gruntA and the soldiers. The cutscene ends by
 * destroying this object.
 */
using System.Collections;
using UnityEngine;

public class CutsceneManager : MonoBehaviour
{
	public bool 	cutsceneActive 	= true;
	
	public ErWorldBender 	erWorldBender;
	public ErFollowCamera 	erFollowCamera;
	public	string[] 		characters;	
	public	GameObject[] 	soldiers;
	public	float[] 		soldiersSpeed;
	public 	GameObject 		camMain;
	public 	GameObject 		doorRig;
	public 	GameObject 		gruntA;
	
	public 	Transform 		igorStart;
	public 	Transform 		igorGoal;
	public 	Transform 		gruntAStart;
	public 	Transform 		gruntAGoal;
	
	
	public 	AnimationClip 	animDoorOpen;
	public 	AnimationClip 	animCamStart;
	public 	AnimationClip 	animIgorRun;
	public 	AnimationClip 	animSoldierRun;
	public 	AnimationClip 	animSoldierWalk;
	public 	AnimationClip 	animGruntARun;
	
	public 	AudioClip 		sfxBreakDoor;
	public 	AudioClip 		sfxHitDoor;
	public 	AudioClip 		sfxCreakDoor;
	public 	AudioClip 		sfxSoliers;
	
	
	bool 	igorMove = false;
	public 	GameObject 		mPlayer;
	
	float 	moveTimeSeconds = 0;
	
	private void Awake()
	{
		// Character index 0 is used when User.sInstance is null; otherwise GetCharacterId() picks
		// the prefab name loaded from Resources under Characters.
		mPlayer = Instantiate(Resources.Load("Characters/"+characters[User.sInstance == null ? 0 : User.sInstance.GetCharacterId()])) as GameObject;
		mPlayer.name = "Igor";
	}

	// Use this for initialization
	void Start ()
	{
		if( !gruntA )
		{
			gruntA = GameObject.FindGameObjectWithTag("Captain");	
		}
		
		if( !camMain )
		{
			camMain = GameObject.FindGameObjectWithTag("MainCamera");
		}		
		
		if( cutsceneActive )
		{
			StartCoroutine(CutsceneStart());
			StartCoroutine(PlaySoldierAnim());
		}
		else
		{
			// Skipping applies the end state of CutsceneStart at once: camera animation off,
			// follow camera and world bender on, player sent Go.
			camMain.animation.enabled = false;
			erFollowCamera.enabled = true;
			erWorldBender.enabled = true;
			mPlayer.SendMessage("Go");
		}
	}
	
	IEnumerator PlaySoldierAnim()
	{
		int i = 0;
		while( i < soldiers.Length )
		{
			// Soldiers start 0.1 s apart; the run clip is preferred, walk is the fallback, and a
			// soldier with neither clip is left alone.
			if( soldiers[i].animation[animSoldierRun.name] != null )
				soldiers[i].animation.Play(animSoldierRun.name);
			else if( soldiers[i].animation[animSoldierWalk.name] != null )
				soldiers[i].animation.Play(animSoldierWalk.name);
			
			yield return new WaitForSeconds(0.1f);
			i++;
		}
	}
	
	IEnumerator CutsceneStart()
	{		
		erWorldBender.enabled = false;
		StartCoroutine(CutsceneStartSounds());
		
		mPlayer.transform.position = igorStart.position;
		gruntA.transform.position = gruntAStart.position;
		
		doorRig.animation.Play(animDoorOpen.name);
		camMain.animation.Play(animCamStart.name);
		
		// Timeline from start: door and camera play for 2 s, then 2 s of lerped running, Go at 4
		// s, follow camera at 5 s, destroy at 7 s.
		yield return new WaitForSeconds(2f);

		mPlayer.GetComponent<ErAnimation>().Run();
		gruntA.animation.Play(animGruntARun.name);
		igorMove = true;
		yield return new WaitForSeconds(2f);
		igorMove = false;
		mPlayer.SendMessage("Go");
		yield return new WaitForSeconds(1f);
		erFollowCamera.enabled = true;		
		yield return new WaitForSeconds(2f);
		Destroy(gameObject);
	}
	
	IEnumerator CutsceneStartSounds()
	{
		yield return new WaitForSeconds(1f);
		audio.volume = (So.und.IsMute()?0:0.25f);
		audio.PlayOneShot(sfxHitDoor);
		yield return new WaitForSeconds(1f);
		audio.volume = (So.und.IsMute()?0:1);
		erWorldBender.enabled = true;
		audio.PlayOneShot(sfxHitDoor);
		audio.PlayOneShot(sfxSoliers);
		yield return new WaitForSeconds(0.05f);
		audio.PlayOneShot(sfxBreakDoor);
		audio.PlayOneShot(sfxCreakDoor);
	}
	
			

	// Update is called once per frame
	void Update ()
	{
		if( igorMove )
		{
			moveTimeSeconds += Time.deltaTime;
			// Lerp reaches its goal after 2 s, matching the wait in CutsceneStart; after 1 s both
			// characters are halfway.
			mPlayer.transform.position = Vector3.Lerp(igorStart.position,igorGoal.position, moveTimeSeconds/2);
			gruntA.transform.position = Vector3.Lerp(gruntAStart.position, gruntAGoal.position, moveTimeSeconds/2);
			// soldiersSpeed is read at the same index as soldiers, so it needs at least as many
			// entries.
			for( int i = 0; i < soldiers.Length; i++ )
				soldiers[i].transform.Translate( Vector3.forward * Time.deltaTime *  soldiersSpeed[i] );
		}
	}
}
