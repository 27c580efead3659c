using UnityEngine;

[System.Serializable]
public class ErChunkPart : System.IComparable
{
    public int idx;
    public Vector3 pos;
    public Quaternion rot;
	public int mirrorIdx;

    /// <summary>
    /// Orders parts by their z position, so that the closest parts are at the top.
    /// </summary>
    public int CompareTo(object obj)
    {
        if (obj == null) return 1;
			
        ErChunkPart otherPart = obj as ErChunkPart;
        if (otherPart != null)
        {

            if (otherPart.pos.z > this.pos.z)
                return -1;
            else if (otherPart.pos.z < this.pos.z)
                return 1;
            else return 0;
        }
        else return 0;
    }
}

[System.Serializable]
public class ErChunkPartInfo
{
    public GameObject prefab;
	/// <summary>
	/// Number of instances created up front. The pool never holds more than this.
	/// </summary>
	public int maxUsed;
};

public class ErChunkPartMirror : MonoBehaviour {
    public GameObject mirrorReplacementPart;
}
