/*
 * Opens the GuiHome screen on start, then removes its own object.
 */
using UnityEngine;

public class EmptySceneGui : MonoBehaviour 
{
	
	void Start () 
	{
		UiManager.AddScreen("GuiHome", string.Empty);
		Destroy( this.gameObject );
	}
	
	void Update () 
	{
		
	}
}
