// Stands in for small plugin pieces: TexturePacker's TPMeshTextureEx (keeps the sprite name it
// shows; nothing is drawn), TrackedBundleVersionInfo (Unity's bundle version tracker),
// EncryptedPlayerPrefs (its key list only), and the BlurEffect image effect (nothing is drawn).
using UnityEngine;

public class TPMeshTextureEx : MonoBehaviour
{
	/// <summary>The sprite to show.</summary>
	public string texture;
	/// <summary>The sprite shown, as of the last UpdateView.</summary>
	public string shown;

	void Start()
	{
		UpdateView();
	}

	public void UpdateView()
	{
		shown = texture;
	}
}

public class TrackedBundleVersionInfo
{
	public readonly string version;
	public readonly int index;

	public TrackedBundleVersionInfo(string version, int index)
	{
		this.version = version;
		this.index = index;
	}

	public override string ToString()
	{
		return version;
	}
}

public static class EncryptedPlayerPrefs
{
	public static string[] keys;
}

public class BlurEffect : MonoBehaviour
{
}
