/*
 * Shows the high score of the currently selected character, refreshed at Start and on each
 * character change while enabled.
 */
using UnityEngine;

public class UiBestRun : MonoBehaviour 
{
	public TextMesh scoreText;
	public AudioClip sfx;

	void OnDisable()
	{
		User.onCharacterId -= OnCharacterId;
	}
	
	void OnEnable()
	{
		User.onCharacterId += OnCharacterId;
	}

	void Start () 
	{
		if (User.sInstance)
		{
			OnCharacterId(User.sInstance.GetCharacterId());
		}
	}

	void OnCharacterId(int inId)
	{
		scoreText.text = User.sInstance.GetHighScore(User.sInstance.GetCharacterId()).ToString();
	}
}
