/*
 * Runs the in-run HUD. It brings the icons on screen one after another, and it shows score, bomb,
 * gem, mount and zombie counts with a short scale pulse. It also animates a zombie meter by
 * sliding its texture offset. Static ErController and User events drive the mount, crash, continue
 * and inventory changes, and OnEnable and OnDisable pair the subscriptions. UpdateZombies sets the
 * meter's target offset and Update eases toward it, handling multiplier changes only once the ease
 * has settled. After a crash, UpdateCount runs a continue countdown until a medpack continues the
 * run or the count expires and the run fails.
 */
using UnityEngine;

public class Ui_in_game : MonoBehaviour
{
	/// <summary>
	/// Index Length-3 holds the mount icon and Length-2 the pause icon; DisplayInterface reveals
	/// only the entries before them.
	/// </summary>
	public GameObject[] uiAnimIcons;
	/// <summary>
	/// Counter roots by role: 0 score, 1 bombs, 2 gems, 3 mounts, 4 zombies; each needs an
	/// Animation holding the scale clips.
	/// </summary>
	public GameObject[] uiAnimIconsText;

	public GameObject powerUpButton;
	public GameObject powerUpAnimObject;
	private float iconScaleTime = 0.1f;

	public TPMeshTextureEx powerUp;
	public TPMeshTextureEx coinMultiplier;

	public TextMesh itemInventoryCountDisplay;

	public AnimationClip animButtonPress;
	public AnimationClip animIconEnter;
	public AnimationClip animIconScaleUp;
	public AnimationClip animIconScaleDown;
	
	public GameObject tutMount;

	public Animation continueAnim;
	public AnimationClip continueAnimClip;
	
	public TextMesh countTxt;
	public TextMesh continueInvTxt;
	public TextMesh continueCostTxt;

	public TextMesh multiplierTxt;

	public Renderer meterRenderer;
	public Transform meterPointer;

	public GameObject meter;
	public TextMesh coinMultiplierTxt;

	public GameObject coinMultiplierButton;

	public int continueTime = 10;

	/// <summary>
	/// Mount durations in seconds, indexed by the Donkey upgrade level, so level 2 gives 15
	/// seconds.
	/// </summary>
	public float[] duration = { 10.0f, 12.5f, 15.0f, 17.5f, 20.0f, 22.5f };

	public float meterUVSpeed = 0.3f;
	public GameObject meterVFX;
	private Vector3 meterVfxLocation;
	/// <summary>
	/// Size of the meter effect pool built in Start; with one entry, a new burst is dropped while
	/// the previous one still plays.
	/// </summary>
	private int zombieMeterVfxCount = 1;

	private Vector2 mUV;
	/// <summary>
	/// Target y offset that Update eases mUV.y toward.
	/// </summary>
	private float mDy;

	private int mCount;

	/// <summary>
	/// Multiplier the meter was last laid out for; a mismatch with the live value is how Update
	/// detects a level change.
	/// </summary>
	private float mLastMultiplier;

	private ErExplosion[] mZombieMeterVfx;

	private Vector3 mpos;

	private void OnEnable()
	{
		ErController.onMountE += OnMount;
		ErController.onCrashE += OnCrash;
		User.onItemCount += OnInventoryChanged;
		ErController.onContinueE+=OnContinue;
	}
	
	private void OnDisable()
	{
		ErController.onMountE -= OnMount;
		ErController.onCrashE -= OnCrash;
		User.onItemCount -= OnInventoryChanged;
		ErController.onContinueE -= OnContinue;
	}

	// Use this for initialization
	private void Start()
	{	
		
		// The mount and pause icons start hidden; AnimateMount and AnimatePause reveal them after
		// the staggered entry.
		uiAnimIcons[uiAnimIcons.Length - 2].SetActive(false);
		uiAnimIcons[uiAnimIcons.Length - 3].SetActive(false);
		continueAnim.gameObject.SetActive(false);
			
		StartCoroutine(DisplayInterface());

		// Starts the easing from the material's own offset.
		mUV = meterRenderer.material.GetTextureOffset("_MainTex");
		mDy = mUV.y;

		mpos.y = -0.58f;

		mLastMultiplier = User.sInstance.GetGameStats().GetMultiplier();

		multiplierTxt.text = string.Empty;

		// Shows zero and places the meter target from the current stats, since the multiplier
		// matches the value just cached.
		UpdateZombies(0);

		//Setup Coin Multiplier
		if (User.sInstance.GetItemCount("CoinMultiplier") > 0)
		{
			// The button lasts six seconds; an earlier press goes through HideCoinMultiplier,
			// which cancels this timer.
			Invoke("HideCoinMultiplier", 6.0f);
			coinMultiplierTxt.text = User.sInstance.GetItemCount("CoinMultiplier").ToString();
		}
		else
		{
			coinMultiplierButton.SetActive(false);
		}

		mZombieMeterVfx = new ErExplosion[zombieMeterVfxCount];

		for (int i = 0; i < zombieMeterVfxCount; i++)
		{
			GameObject entry = Instantiate(meterVFX) as GameObject;
			entry.transform.position = meter.transform.position;
			mZombieMeterVfx[i] = entry.GetComponent<ErExplosion>();
		}

		meterVfxLocation = meter.transform.position;
	}

	private void HideCoinMultiplier()
	{
		// Drops any pending timed call, so an early press also ends the six-second timer.
		CancelInvoke("HideCoinMultiplier");
		coinMultiplierButton.SetActive(false);
	}

	private System.Collections.IEnumerator DisplayInterface()
	{
		// Reveals each icon before index Length-3, 0.2 seconds apart.
		for (var iLoop = 0; iLoop < uiAnimIcons.Length-3; iLoop++)
		{
			yield return new WaitForSeconds(0.2f);
			uiAnimIcons[iLoop].SetActive(true);
			uiAnimIcons[iLoop].animation.Play(animIconEnter.name);
		}
		// Both delays count from the end of the loop, so the mount icon appears a second before
		// the pause icon.
		Invoke("AnimatePause", 5f);
		Invoke("AnimateMount", 4.0f);
		
	}
	
	private void AnimateMount()
	{
		uiAnimIcons[uiAnimIcons.Length - 3].SetActive(true);
		uiAnimIcons[uiAnimIcons.Length - 3].animation.Play(animIconEnter.name);
		// The mount prompt shows only to players who saw the first tutorial but have never
		// mounted, and removes itself after three seconds.
		if (PlayerPrefs.GetInt("saw_tutorial1") == 1
				&& !PlayerPrefs.HasKey("used_donkey"))
		{
			var inst = Object.Instantiate(this.tutMount) as GameObject;
			Object.Destroy(inst, 3f);	
		}
	}
	
	private void AnimatePause()
	{
		uiAnimIcons[uiAnimIcons.Length - 2].SetActive(true);
		uiAnimIcons[uiAnimIcons.Length - 2].animation.Play(animIconEnter.name);	
	}
	
	
	private void ShowStore()
	{
		UiManager.AddScreen("GuiShop", string.Empty, true, false);
	}
	
	private void EnableGrenade()
	{
		ErController.sInstance.EnableGrenade(true);
	}

	public void ShowHud(bool isShow)
	{
		uiAnimIcons[0].transform.parent.gameObject.SetActive(isShow);
		uiAnimIcons[1].transform.parent.gameObject.SetActive(isShow);
		uiAnimIcons[2].transform.parent.gameObject.SetActive(isShow);
		uiAnimIcons[5].transform.parent.gameObject.SetActive(isShow);
	}

	public void ShowPauseBtn(bool isShow)
	{
		uiAnimIcons[4].transform.parent.gameObject.SetActive(isShow);
	}

	public void ShowDonkeyBtn(bool isShow)
	{
		powerUp.gameObject.SetActive(isShow);
	}
	
	public void UpdateScore(int score)
	{
		var animater = uiAnimIconsText[0].GetComponentInChildren<TextMesh>();
		
		if (animater != null)
		{
			var tt = score.ToString();
			// Replaces the last digit with zero, so 1234 shows as 1230; one-digit scores leave the
			// text unchanged.
			if (tt.Length > 1){
				tt = tt.Remove((tt.Length - 1));
				tt = tt.Insert(tt.Length, "0");
				uiAnimIconsText[0].GetComponentInChildren<TextMesh>().text = tt;
			}
		}
	}

	private float GetMeterRatio()
	{
		float p = 1.0f;

		// Thresholds are indexed by multiplier minus one; past the end of the table the meter
		// stays full at 1.
		int m = User.sInstance.GetGameStats().GetMultiplier() - 1;
		// The float cast avoids integer division: with multiplier 2, a threshold of 25 and a count
		// of 5, p is 0.2, capped at 1.
		if (m < User.sInstance.numZombiesNextMultiplier.Length)
			p = Mathf.Min((float)User.sInstance.GetGameStats().GetMultInsects() / User.sInstance.numZombiesNextMultiplier[m], 1.0f);

		return p;
	}
	public bool UpdateZombies(int num)
	{
		var animater = uiAnimIconsText[4].GetComponentInChildren<TextMesh>();
		
		if (animater != null)
		{
			uiAnimIconsText[4].GetComponentInChildren<TextMesh>().text = num.ToString();
			StartCoroutine(UpdateNumber(4));

			int m = User.sInstance.GetGameStats().GetMultiplier() - 1;
			
			//Don't update pointer if we're resetting this time
			if (m < User.sInstance.numZombiesNextMultiplier.Length && User.sInstance.GetGameStats().GetMultiplier() == mLastMultiplier)
			{
				float p = GetMeterRatio();
				// The target is half the ratio, negated: p of 0.2 gives -0.1.
				mDy = (p * -1.0f * 0.5f);
				mpos.y = -0.58f + (p * 2.0886576f);
			}
			// Returns false only when the zombie counter has no TextMesh child.
			return true;
		}
		
		return false;
	}

	private void Update()
	{
		// The meter animates only while the run is running; its offset freezes otherwise.
		if (User.sInstance.GetGameStats().IsRunning())
		{
			// Each frame closes a fraction deltaTime*meterUVSpeed of the gap and stops within
			// 0.0001; multiplier changes wait until then.
			if (Mathf.Abs(mUV.y - mDy) > 0.0001f)
			{
				mUV.y = Mathf.Lerp(mUV.y, mDy, Time.deltaTime * meterUVSpeed);

				meterRenderer.material.SetTextureOffset("_MainTex", mUV);
			} else {
				if (User.sInstance.GetGameStats().GetMultiplier() != mLastMultiplier)
				{
					//Set VFX
					mLastMultiplier = User.sInstance.GetGameStats().GetMultiplier();

					// Text and effect appear only above the base multiplier.
					if (User.sInstance.GetGameStats().GetMultiplier() > 1)
					{
						if (mLastMultiplier == 1.0f) {
							multiplierTxt.text = string.Empty;
						} else {
							multiplierTxt.text = "x" + User.sInstance.GetGameStats().GetMultiplier();
						}
						ZombieMeterVfx();
					}
					
					float p = GetMeterRatio();
					// The x offset steps by 0.1 per level: multiplier 1 gives 0.6, multiplier 3
					// gives 0.8.
					mUV.x = 0.6f + (0.1f * (User.sInstance.GetGameStats().GetMultiplier() - 1));
					// The y offset jumps straight to the new ratio, so the meter restarts without
					// easing.
					mUV.y = mDy = (p * -1.0f  * 0.5f);
					mpos.y = -0.58f + (p * 2.036737f);

					meterRenderer.material.SetTextureOffset("_MainTex", mUV);
				}
			}
		}
	}

	public bool UpdateBombs(int bombs)
	{
		var animater = uiAnimIconsText[1].GetComponentInChildren<TextMesh>();
		
		if (animater != null)
		{
			uiAnimIconsText[1].GetComponentInChildren<TextMesh>().text = bombs.ToString();
			StartCoroutine(UpdateNumber(1));
			return true;
		}
		
		return false;
	}

	public bool UpdateGems(int gems)
	{
		var animater = uiAnimIconsText[2].GetComponentInChildren<TextMesh>();
		
		if (animater != null)
		{
			uiAnimIconsText[2].GetComponentInChildren<TextMesh>().text = gems.ToString();
			StartCoroutine(UpdateNumber(2));
			return true;
		}
		
		return false;
	}
	
	public void UpdateDonkeys(int num)
	{
		itemInventoryCountDisplay.text = num.ToString();

		// The texture name doubles as the button's enabled state: ActivatePowerUp acts only on the
		// on texture.
		if (num > 0 && !ErController.sInstance.GetIsMounted())
		{
			powerUp.texture = "ui_btn_mount.png";
		}
		else
		{
			powerUp.texture = "ui_btn_mount_off.png";
		}
		powerUp.UpdateView();

		StartCoroutine(UpdateNumber(3));
	}
	
	private System.Collections.IEnumerator UpdateNumber(int inputAnimNumber)
	{
		// Scales up, waits iconScaleTime (0.1 seconds), then scales down.
		uiAnimIconsText[inputAnimNumber].animation.Play(animIconScaleUp.name);
		yield return new WaitForSeconds(iconScaleTime);
		uiAnimIconsText[inputAnimNumber].animation.Play(animIconScaleDown.name);
	}
	
	public void Pause()
	{
		if (ErController.sInstance.GetIsRunning())
		{
			uiAnimIcons[4].animation.Play(animButtonPress.name);
			ErController.sInstance.Pause(true);
			// The pause screen opens half a second later, after the press animation; the run is
			// already paused.
			Invoke("ShowPause", 0.5f);
		}
	}

	private void OnApplicationFocus(bool focusStatus)
	{
		if (focusStatus)
		{
			// Regaining focus only restores the time scale; the controller isn't unpaused here.
			Time.timeScale = 1.0f;
		}
		else
		{
			// Losing focus mid-run opens the pause screen without its intro animation; time
			// freezes either way.
			if (ErController.sInstance.GetIsRunning())
			{
				UiManager.AddScreen("GuiPaused", "skipAnim", true, false);
				ErController.sInstance.Pause(true);
			}
			Time.timeScale = 0.0f;
		}
	}
		
	private void ShowPause()
	{
		UiManager.AddScreen("GuiPaused", string.Empty, true, false);
	}	

	public void CancelMedpack()
	{
		// Stops the countdown first so UpdateCount cannot call Fail as well.
		CancelInvoke("UpdateCount");
		if (ErController.sInstance != null)
			ErController.sInstance.Fail();
	}

	public void ErrorMedpack()
	{
		if (ErController.sInstance != null)
			ErController.sInstance.isPendingContinuePurchase = false;
		// Restarts the countdown a second later from the remaining count, since mCount isn't
		// reset.
		InvokeRepeating("UpdateCount", 1, 1);
	}

	public void UseMedpack()
	{
		// Ignored while a continue purchase is pending.
		if (ErController.sInstance != null && !ErController.sInstance.isPendingContinuePurchase)
		{
			CancelInvoke("UpdateCount");
			ErController.sInstance.Continue();
		}
	}

	public void ActivatePowerUp(string inButtonName)
	{
		// This branch pauses grenade input for half a second and hides the button. When stock
		// remains, it spends one and doubles coins, then always returns.
		if (inButtonName == "coinMultiplier")
		{
			if (ErController.sInstance)
			{
				ErController.sInstance.EnableGrenade(false);
				Invoke("EnableGrenade", 0.5f);
			}

			HideCoinMultiplier();

			if (User.sInstance.GetItemCount("CoinMultiplier") > 0)
			{
				User.sInstance.SetItemCount("CoinMultiplier", User.sInstance.GetItemCount("CoinMultiplier") - 1);
				User.sInstance.GetGameStats().SetCoinMultiplier(2);

				coinMultiplier.texture = "ui_display_double_coins.png";
				coinMultiplier.UpdateView();

				uiAnimIcons[2].animation.Play();
			}
			return;
		}

		// Mounting needs an unmounted controller that is running and moving.
		if (ErController.sInstance == null || ErController.sInstance.GetIsMounted() ||
			!ErController.sInstance.GetIsRunning() || ErController.sInstance.GetVelocity() == Vector3.zero)
		{
			return;
		}

		if (ErController.sInstance)
		{
			ErController.sInstance.EnableGrenade(false);
			Invoke("EnableGrenade", 0.33f);	
		}
		
		// Acts only when the button shows the on texture set by UpdateDonkeys or OnMount.
		if (powerUp.texture == "ui_btn_mount.png")
		{
			User user = User.sInstance;

			// Without a User, the duration stays -1 and the display shows 0.
			float powerUpTime = -1.0f;
			int numMounts = 1;

			if (user)
			{
				// For example, upgrade level 1 gives 12.5 seconds.
				powerUpTime = duration[ user.GetItemUpgrade("Donkey") ];
				numMounts = user.GetItemCount("Donkey");
				
				// spend it
				user.SetItemCount("Donkey", numMounts - 1);
			}

			ErController.sInstance.SetMount(true, ErController.MountType.kLight, powerUpTime);
			powerUpAnimObject.animation.Play(animButtonPress.name);
			// Shows the count left after spending, which OnMount reads back when the mount ends.
			itemInventoryCountDisplay.text = (numMounts - 1).ToString();

			powerUp.texture = "ui_btn_mount_off.png";
			powerUp.UpdateView();
			
			FlurryAnalyticsManager.sInstance.TrackEvent("Donkey Use", false);
		}
	}

	private void OnCrash()
	{
		// Resets the meter to an empty offset and the base x at once, without easing.
		mUV.y = mDy = 0.0f;
		mUV.x = 0.6f;
		meterRenderer.material.SetTextureOffset("_MainTex", mUV);

		multiplierTxt.text = string.Empty;

		// The continue offer appears only after the first tutorial was seen.
		if (PlayerPrefs.GetInt("saw_tutorial1") == 1)
		{
			Resources.UnloadUnusedAssets();
			System.GC.Collect();

			ShowPauseBtn(false);
			ShowDonkeyBtn(false);
			
			mCount = continueTime;
			countTxt.text = mCount.ToString();
			
			InvokeRepeating("UpdateCount", 1.5f, 1);
			
			continueAnim.gameObject.SetActive(true);
			continueAnim.Play(continueAnimClip.name);
			continueInvTxt.text = User.sInstance.GetItemCount("Medpack").ToString();

			var bags = ErChunkManager.sInstance.GetTotalBags();
			// Cost rises with bags: under 10 costs 1, under 20 costs 2, under 30 costs 3,
			// otherwise 5; for example, 25 bags cost 3.
			var cost = bags < 10 ? 1 : (bags < 20 ? 2 : (bags < 30 ? 3 : 5));
			
			continueCostTxt.text = cost.ToString();
		}
	}
	
	private void OnContinue()
	{
		ShowPauseBtn(true);
		ShowDonkeyBtn(true);
		continueAnim.gameObject.SetActive(false);
	}
	
	private void OnInventoryChanged(string inName, int inAmount)
	{
		if (inName == "Medpack")
		{
			continueInvTxt.text = inAmount.ToString();
		}
	}

	private void UpdateCount()
	{
		mCount--;
		// With continueTime 10 the display steps 10, 9 … 0, and the run fails on the next tick,
		// about 11.5 seconds after the crash.
		if (mCount == -1)
		{
			CancelInvoke("UpdateCount");
			ErController er = FindObjectOfType(typeof(ErController)) as ErController;
			er.Fail();
		}
		else
		{
			countTxt.text = mCount.ToString();
		}
	}

	private void OnMount(ErController.MountType type, bool isMount)
	{
		if (isMount)
		{
			// A light mount from ActivatePowerUp already switched the button off; other mount
			// types switch it off here.
			if (type != ErController.MountType.kLight)
			{
				powerUp.texture = "ui_btn_mount_off.png";
				powerUp.UpdateView();
			}
		}
		else
		{
			// Reads the remaining count back from the display, so that text must stay a plain
			// integer or int.Parse throws.
			int mountCount = int.Parse(itemInventoryCountDisplay.text);
			if (mountCount > 0)
			{
				powerUp.texture = "ui_btn_mount.png";
				powerUp.UpdateView();
			}
			else
			{
				powerUp.texture = "ui_btn_mount_off.png";
				powerUp.UpdateView();
			}
		}
	}

	public void ZombieMeterVfx()
	{
		// Plays the first pooled effect whose particle system is missing or stopped; if every
		// effect is busy, nothing plays.
		foreach (var vfx in mZombieMeterVfx)
		{
			if (vfx.GetPtxSystem() == null || vfx.GetPtxSystem().isStopped)
			{
				vfx.transform.position = meterVfxLocation;
				vfx.Play();
				break;
			}
		}
	}
}
