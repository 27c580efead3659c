/*
 * Each frame places a shadow on the ground under anchor, found by a downward ray from 3 units
 * above against layers 10 and 12, and shrinks it as the anchor rises.
 */
using UnityEngine;
public class ErShadow: MonoBehaviour
{
	public float posZ;
	public Transform anchor;

    private RaycastHit mRaycastHit;
    
    private Vector3 mVec;
    private Vector3 mOrigScale;
    private ErWorldBender mWorldBender;
	
    private void Start()
    {
        mWorldBender = FindObjectOfType(typeof(ErWorldBender)) as ErWorldBender;
        mOrigScale = transform.localScale;
    }
    
    private void Update()
    {
		mVec = anchor.position;
		mVec.y += 3f;
        if (Physics.Raycast(mVec, Vector3.down, out mRaycastHit, 100f, (1 << 10) | (1 << 12)))
        {
			mVec = anchor.position;
			float offsetY = mVec.y - mRaycastHit.point.y;
			// The shadow shrinks with height: a 10 unit height gives 0.5, and from 20 on it is 0.
			offsetY = Mathf.Max(0f, 1f-(offsetY/20f));
			// Lifted 0.1 above the hit point and shifted by posZ along z.
			mVec.y = mRaycastHit.point.y + 0.1f;
			mVec.z += posZ;
			if (mWorldBender) {
				// x follows the world bender's horizontal bend, scaled by 1000.
				mVec.x = anchor.position.x + (mWorldBender.horizBend * 1000f);
			}
			transform.position = mVec;
			mVec.x = mOrigScale.x * offsetY;
			mVec.y = 1f;
			mVec.z = mOrigScale.z * offsetY;
			transform.localScale = mVec;
        }
    }
}
