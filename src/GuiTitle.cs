/*
 * Title screen that parents the GuiTitle prefab under itself and fades in Menu unless it is
 * already playing.
 */
using UnityEngine;

public class GuiTitle : UiScreen
{
	private void Start()
	{
		GameObject go = (GameObject)Instantiate(Resources.Load("UI/GuiTitle"));
		go.transform.parent = transform;

		if (MusicTrackManager.sInstance && !MusicTrackManager.sInstance.IsPlaying("Menu"))
		{						
			MusicTrackManager.sInstance.FadeIn("Menu");
		}
	}
}
