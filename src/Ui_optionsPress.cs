/*
 * Plays an optional click sound, then passes a mouse press to Ui_options as buttonName.
 */
using UnityEngine;

public class Ui_optionsPress : MonoBehaviour
{
	public Ui_options ui;
	public string buttonName;
	public AudioClip sfx;

	private void OnMouseDown()
	{
		if (sfx)
		{
			So.und.playSound(sfx);
		}
		ui.OnPress(buttonName);
	}
}
