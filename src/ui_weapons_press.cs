/*
 * Sends this button's name to the scene's GuiWeapons on press, ignoring presses while a game
 * launches; sound plays regardless, animation only with icons enabled.
 */
using UnityEngine;

public class ui_weapons_press : MonoBehaviour {

	public string uiButtonName;
	public AnimationClip pressAnimation;
	public Animation animationChild;
	public AudioClip sfx;
	
	void OnMouseDown() {
		GuiWeapons gui = FindObjectOfType(typeof(GuiWeapons)) as GuiWeapons;

		if(gui && !gui.bIsLaunchingGame) {
			if(sfx) {
				So.und.playSound(sfx);
			}

			if(pressAnimation && animationChild && gui.bIsIconEnabled) {
				
				animationChild.Play(pressAnimation.name);
			}
			gui.OnPress(uiButtonName);
		}
	}
}
