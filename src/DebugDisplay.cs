/*
 * Shows the names of the most recent chunks reported by ErChunkManager's onNextChunk event in an
 * on-screen label.
 */
using UnityEngine;

public class DebugDisplay : MonoBehaviour 
{
	string text = string.Empty;

	void OnDisable()
	{
		ErChunkManager.onNextChunk -= new ErChunkManager.NextChunkHandler(
			OnNextChunk);
	}

	void OnEnable()
	{
		ErChunkManager.onNextChunk += new ErChunkManager.NextChunkHandler(
			OnNextChunk);
	}

	void Start () 
	{
		if (!guiText) 
		{
			Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}
	}

	void OnNextChunk(ErChunkData chunkData)
	{
		// Drops text up to the first colon, then appends the new name, so two names remain at
		// most: "A:" plus B gives "A:B:", then C gives "B:C:".
		string tempString = text;
		int index = tempString.IndexOf( ":" );
		if( index != -1 && index+1 < tempString.Length )
			tempString = tempString.Substring( index+1 );
		
		if( chunkData != null )
			tempString += chunkData.name + ":";
		
		text = tempString ;
	}

	void OnGUI()
	{
		GUI.Label(new Rect(5, Screen.height-20, 300, 30), text );
	}
}
