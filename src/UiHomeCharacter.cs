/*
 * Drives one character, id 0 to 4, in the home-screen carousel. The selected character sits at x
 * 0, the next id (wrapping 4 to 0) waits at +10, and all others wait at -10. User events make it
 * slide between these spots, swap its weapon, update the locked icon, and start or stop repeating
 * voice lines. OnPlay makes the selected one run off along its forward axis.
 */
using UnityEngine;

public class UiHomeCharacter : MonoBehaviour 
{
	public static UiHomeCharacter sSelectedCharacter;
	/// <summary>
	/// One voice handle is shared by all characters, so any of them can stop whatever voice is
	/// playing.
	/// </summary>
	private static Sound sVox;
	
	public Transform weaponLocator;
	public GameObject[] weapon;
	public int id;
	public AnimationClip	runAnimClip;
	public GameObject		unlockIcon;
	public AudioClip[]		vfx;
	public AudioClip		vfxStart;
	
	public TextMesh			nameText;
	
	public float runSpeed = 1.0f;
	public float changeSpeed = 10.0f;
	
	/// <summary>
	/// Where a slide stops: once x passes this value, motion ends.
	/// </summary>
	private float mDestX;
	/// <summary>
	/// The x the character snaps to when the slide ends. It differs from mDestX only when the
	/// target was changed mid-slide.
	/// </summary>
	private float mX;
	/// <summary>
	/// Signed slide speed; 0 means idle.
	/// </summary>
	private float mVX;
	private bool mIsRunning = false;
	
	private GameObject mWeapon;

	void OnDisable()
	{
		User.onItemCount -= OnInventoryChanged;
		User.onCharacterId -= OnCharacterId;
		User.onWeaponId -= OnWeaponId;
	}
	
	void OnEnable()
	{
		User.onItemCount += OnInventoryChanged;
		User.onCharacterId += OnCharacterId;
		User.onWeaponId += OnWeaponId;
	}
	
	/// <summary>
	/// Cancelling first keeps repeated enables from stacking. The first line plays after delay,
	/// then one every 13 seconds. Disabling stops the shared voice even if another character
	/// started it.
	/// </summary>
	public void EnableVoice(bool inIsEnable, float delay = 0)
	{
		if (inIsEnable)
		{
			CancelInvoke("VoiceOver");
			
			if (vfx != null && vfx.Length > 0)
			{
				InvokeRepeating("VoiceOver", delay, 13.0f);
			}
		}
		else
		{
			CancelInvoke("VoiceOver");
			
			if (sVox != null)
			{
				sVox.stop();
			}
		}
	}
	
	void Start() 
	{
		int weaponId = (User.sInstance != null) ? User.sInstance.GetWeaponId() : 0;
		
		OnWeaponId(weaponId);
		
		if (User.sInstance != null)
		{
			if (id != User.sInstance.GetCharacterId())
			{
				Vector3 pos = transform.position;
				// Example: with character 4 selected, the next id wraps to 0, so character 0
				// starts at +10 and characters 1 to 3 start at -10.
				int cid = User.sInstance.GetCharacterId() + 1;
				
				if (cid >= 5)
				{
					cid = 0;
				}
				
				if (cid == id)
				{
					pos.x = mX = mDestX = + 10.0f;
				}
				else
				{
					pos.x = mX = mDestX = - 10.0f;
				}
				
				transform.position = pos;
			}
			else
			{
				sSelectedCharacter = this;

				EnableVoice(true, 3.0f);
			}
		}
		
		if (User.sInstance)
		{
			unlockIcon.SetActive(User.sInstance.GetItemCount("Character" + id) == 0);
		}
	}
	
	/// <summary>
	/// Running moves forward every frame without end. Otherwise, when mVX is nonzero, the character
	/// slides until its x passes mDestX, then stops and snaps to mX.
	/// </summary>
	void Update() 
	{
		if (mIsRunning)
		{
			transform.Translate(transform.forward * Time.deltaTime * runSpeed);
		}
		else
		{
			Vector3 pos;
			
			if (mVX > 0.0f)
			{
				transform.Translate(transform.right * Time.deltaTime * mVX);
				
				if (transform.position.x > mDestX)
				{
					mVX = 0.0f;
					
					pos = transform.position;
					
					// Example: sliding toward 0 when the selection moves on and sets mX to -10. On
					// crossing 0 the character jumps straight to -10.
					if (mX != mDestX)
					{
						pos.x = mX;
					}
					else
					{
						pos.x = mDestX;
					}
					
					transform.position = pos;
				}
			}
			else if (mVX < 0.0f)
			{
				transform.Translate(transform.right * Time.deltaTime * mVX);
				
				if (transform.position.x < mDestX)
				{
					mVX = 0.0f;
					
					pos = transform.position;
					
					if (mX != mDestX)
					{
						pos.x = mX;
					}
					else
					{
						pos.x = mDestX;
					}
					
					transform.position = pos;
				}
			}
		}
	}
	
	public void OnPlay()
	{
		if (id == User.sInstance.GetCharacterId())
		{
			if (sVox != null)
			{
				sVox.stop();
			}
			
			if (vfxStart != null)
			{
				So.und.playSound(vfxStart);
			}
			
			animation.Play(runAnimClip.name);
			
			mIsRunning = true;
			// The name label is detached so it stays in place while the character runs away.
			nameText.transform.parent = null;
		}
	}
	
	void OnInventoryChanged(string inName, int inAmount)
	{
		unlockIcon.SetActive(User.sInstance.GetItemCount("Character" + id) == 0);
	}
	
	void VoiceOver()
	{
		// Picks one random clip, stopping the previous voice first so only one plays.
		int index = Random.Range(0, vfx.Length);
		
		if (sVox != null)
		{
			sVox.stop();
		}
		
		sVox = So.und.playSound(vfx[index]);
	}
	
	void OnWeaponId(int inId)
	{
		if (mWeapon)
		{
			Destroy(mWeapon);
			mWeapon = null;
		}
		
		if (weapon != null && weapon.Length > 0)
		{
			// inId indexes the weapon array directly, so it needs an entry for every weapon id.
			mWeapon = Instantiate(weapon[inId]) as GameObject;
			mWeapon.transform.position = weaponLocator.position;
			mWeapon.transform.eulerAngles = weaponLocator.eulerAngles;
			mWeapon.transform.parent = weaponLocator;
			mWeapon.layer = LayerMask.NameToLayer("3DUIHome");
		}
	}

	void OnCharacterId(int inId)
	{
		if (inId == id)
		{
			sSelectedCharacter = this;
			
			EnableVoice(true);
		}
		else
		{
			EnableVoice(false);
			
			// When the selection becomes character 4, non-selected characters also clear the
			// shared voice handle.
			if (inId == 4)
			{
				if (sVox != null)
				{
					sVox.stop();
					sVox = null;
				}
			}
		}

		unlockIcon.SetActive(User.sInstance.GetItemCount("Character" + id) == 0);
		
		Vector3 pos;

		// Animate
		if (transform.position.x == 0.0f && inId != id)
		{
			int cid = inId + 1;
			
			if (cid >= 5)
			{
				cid = 0;
			}
			
			if (cid == id)
			{
				mX = mDestX = + 10.0f;
				mVX = changeSpeed;
			}
			else
			{
				mX = mDestX = - 10.0f;
				mVX = -changeSpeed;
			}
		}
		else if (inId == id)
		{
			mX = mDestX = 0.0f;
			
			if (transform.position.x > 0.0f)
			{
				mVX = -changeSpeed;
			}
			else
			{
				mVX = changeSpeed;
			}
		}
		else
		{
			pos = transform.position;
			
			int cid = inId + 1;
			
			if (cid >= 5)
			{
				cid = 0;
			}
			
			if (cid == id)
			{
				pos.x = + 10.0f;
			}
			else
			{
				pos.x = - 10.0f;
			}
			
			if (mVX != 0.0f)
			{
				mX = pos.x;
			}
			else
			{
				mX = mDestX = pos.x;
				transform.position = pos;
			}
		}
	}
}
