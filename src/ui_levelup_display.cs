using UnityEngine;
using System.Collections;

//This is the class for the ui element that pops up when completing a level on an item tier.
// Note - taken from the ui_quest_display and tweaked a bit.

public class ui_levelup_display : MonoBehaviour
{
	public GameObject animObject;
	public TextMesh levelMultiplyText;
	public AnimationClip popupAnim;
	public AudioClip sfxEnter;
	public AudioClip sfxExit;
	public Transform offset;

	public bool hasText = true;

	// Use this to display the level up ui element from elsewhere in the code.
	public void DisplayLevelUp(int inMultiplier)
	{
		// When hasText is false, levelMultiplyText is never touched and may be left unassigned.
		if(hasText)
			{levelMultiplyText.text = inMultiplier.ToString();}

		if(sfxEnter)
			{audio.PlayOneShot(sfxEnter);}

		animObject.animation.Play(popupAnim.name);

		// The display destroys itself, so each level-up needs a fresh instance.
		StartCoroutine(DisplayQuestAchieveExit());
	}

	IEnumerator DisplayQuestAchieveExit() 
	{
		yield return new WaitForSeconds(1.5f);
		if(sfxExit)
			{audio.PlayOneShot(sfxExit);}

		// Gives the exit sound and animation 0.3 seconds before the object goes, about 1.8 seconds
		// after it appears.
		yield return new WaitForSeconds(0.3f);

		Destroy(gameObject);
	}
}
