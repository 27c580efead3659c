/*
 * Sets the texture to statTexture at the selected character id, on Start and on each character
 * change. The array needs one entry per id.
 */
using UnityEngine;

public class UiCharacterStats : MonoBehaviour 
{
	public string[] statTexture;
	public TPMeshTextureEx texture;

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
		if (User.sInstance != null)
		{
			OnCharacterId(User.sInstance.GetCharacterId());
		}
	}

	void OnCharacterId(int inId)
	{
		int characterId = User.sInstance.GetCharacterId();

		if (texture != null) {
			texture.texture = statTexture[characterId];
			texture.UpdateView();
		}
	}
}
