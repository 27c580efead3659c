/*
 * Instantiates the gift-receive UI prefab as a child of this screen.
 */
using UnityEngine;
	
public class GuiGiftRecieve : UiScreen {
	
	void Start()
	{	
		GameObject ui = Instantiate(Resources.Load("UI/ui_gift_recieve")) as GameObject;
		ui.transform.parent = transform;
	}
}
