/*
 * Stats screen that reuses the pause menu outside a run by clearing mIsInGame before base Start
 * reads it.
 */
using UnityEngine;

public class GuiStats : GuiPaused
{
	protected override void Start()
	{
		mIsInGame = false;
		base.Start();
	}
}
