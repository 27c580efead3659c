using UnityEngine;
using System.Collections;

//This is the class for the ui element that pops up when completing a parse quest.

public class ui_quest_display : MonoBehaviour
{
	public GameObject questMesh;
	public Texture[] questTexture;
	public TextMesh descriptionText;
	public TextMesh numText;
	public AudioClip sfxQuestEnter;
	public AudioClip sfxQuestExit;
	public Transform offset;

	// Use this to display the quest achievement from elsewhere in the code.
	public void DisplayQuestAchieve(int inputQuest, string inDescription)
	{
		// inputQuest is a zero-based index into questTexture, and the player sees it plus one.
		questMesh.renderer.material.mainTexture = questTexture[inputQuest];
		// Unlike the level-up display, the sounds are not null-checked, so both clips must be
		// assigned.
		audio.PlayOneShot(sfxQuestEnter);
		descriptionText.text = inDescription;
		numText.text = (inputQuest + 1).ToString();

		StartCoroutine(DisplayQuestAchieveExit());
	}

	IEnumerator DisplayQuestAchieveExit() 
	{
		yield return new WaitForSeconds(1.5f);
		audio.PlayOneShot(sfxQuestExit);

		yield return new WaitForSeconds(0.3f);

		// Destroys itself about 1.8 seconds after display; each quest needs a new instance.
		Destroy(gameObject);
	}
}
