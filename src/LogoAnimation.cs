/*
 * Plays the splash sequence while scene 1 loads additively in the background. It sizes the logo
 * and copy textures, waits 2 seconds, then fades both out and plays the rig animation. After that
 * it polls every half second until UiManager exists, destroys itself and adds the GuiTitle screen.
 */
using UnityEngine;

public class LogoAnimation : MonoBehaviour {
	public AudioClip sfxSectionGames;
	public GameObject transformRig;
	public GUITexture logo;
	public GUITexture copy;
		
	// Use this for initialization
	void Start () {
		FlurryAnalyticsManager.sInstance.TrackEvent("LogoAnimation:Start", true, null);
		
		float deviceResolution = 768.0f;
		
		float pixelW = 128.0f;
		
		// Layout width is clamped to 768–1024. For example, a 640 px screen gives a 640 px logo
		// and a copy height of 128 × 640/768 ≈ 106.7 px, while anything over 1024 gives 1024 and ≈
		// 170.7.
		if(Screen.width < 768) {
			pixelW = (Screen.width / deviceResolution) * pixelW;
			
			deviceResolution = Screen.width;
		}
		else if(Screen.width > 1024) {			
			pixelW = (1024.0f / deviceResolution) * pixelW;
			
			deviceResolution = 1024.0f;
		}
		
		float yOffset = -Screen.height / 2;
		
		copy.pixelInset = new Rect(-deviceResolution * 0.5f, yOffset, deviceResolution, pixelW);
		
		logo.pixelInset = new Rect(-deviceResolution * 0.5f, -deviceResolution * 0.5f, deviceResolution, deviceResolution);
		
		transformRig.SetActive(false);
		
		
		Invoke("Logo0Fadeout" ,2.0f);
		
		Application.LoadLevelAdditiveAsync(1);
	}
	
	void Logo0Fadeout() {
		transformRig.SetActive(true);
	}
	
	void Update() {
		if (transformRig.activeSelf && (logo as Component).gameObject.activeSelf) {
			Color c = logo.color;
			c.a -= 1.0f * Time.deltaTime;
			// Alpha drops by 1 per second; at zero the logo hides, so this branch and Logo1 run
			// once.
			if (c.a <= 0.0f) {
				(logo as Component).gameObject.SetActive(false);
				(copy as Component).gameObject.SetActive(false);
				
				Logo1();
			} else {
				logo.color = c;
				copy.color = c;
			}
		}
	}
	
	void Logo1() {
		transformRig.GetComponent<Animation>().Play();
		Invoke("PlaySfx", 0.5f);
		
		InvokeRepeating("IsLoaded", 3.0f, 0.5f);
	}
	
	void PlaySfx() {
		GetComponent<AudioSource>().PlayOneShot(sfxSectionGames);
	}
	
	void IsLoaded() {
		if (null != UiManager.sInstance) {
			FlurryAnalyticsManager.sInstance.EndEvent("LogoAnimation:Start", null);
			
			CancelInvoke("IsLoaded");
			
			Destroy(this.gameObject);
			
			System.GC.Collect();
			
			UiManager.AddScreen("GuiTitle", string.Empty, true, false);
		}
	}
}
