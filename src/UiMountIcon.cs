/*
 * Shows mountTexture at the selected character id, refreshed on Start and on each character
 * change; the mount index is the character id itself.
 */
using UnityEngine;

public class UiMountIcon : MonoBehaviour 
{
	public string[] mountTexture;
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
		int mountId = User.sInstance.GetCharacterId();

		if (texture != null) {
			texture.texture = mountTexture[mountId];
			texture.UpdateView();
		}
	}
}
