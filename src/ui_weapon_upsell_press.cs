/*
 * Forwards a press on this collider to the upsell panel by name, with optional sound and press
 * animation; it does nothing when no panel is set.
 */
using UnityEngine;

public class ui_weapon_upsell_press : MonoBehaviour {

	public ui_weapon_upsell ui;
	public string uiButtonName;
	public AnimationClip pressAnimation;
	public Animation animationChild;
	public AudioClip sfx;
	
	void OnMouseDown() {
		if(ui) {
			if(sfx) {
				So.und.playSound(sfx);
			}
			
			if(pressAnimation && animationChild) {
				
				animationChild.Play(pressAnimation.name);
			}
			ui.OnPress(uiButtonName);
		}
	}
}
