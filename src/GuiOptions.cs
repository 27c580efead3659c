/*
 * Instantiates the options button prefab as a child of this screen.
 */
using UnityEngine;

public class GuiOptions : UiScreen 
{
	private void Start()
	{
		GameObject ui = Instantiate(Resources.Load("UI/pf_options_button")) as GameObject;
		ui.transform.parent = transform;
	}
}
