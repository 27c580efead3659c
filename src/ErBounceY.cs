/*
 * Makes an object bob up and down on a sine wave. When OnCreate finds ground below it, the object
 * first drops at 8 units per second until it is 4 units above the ground, then bobs around the
 * height where it stopped.
 */
using UnityEngine;

[AddComponentMenu("EndlessRunner/ErBounceY")]
public class ErBounceY : MonoBehaviour
{
    public float    speed   = 3f;
    public float    amp     = 2f;
    public float    offsetY = 1f;
    public LayerMask layerMask;

    float           mY;
    Vector3         mPos;
    float           mTime;
    bool            mIsFalling  = false;
    float           mFallY;

    void OnCreate(float inTime)
    {
        mY = transform.position.y;
        mTime = 0;

        mIsFalling = false;
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.down, out hit, 100f, layerMask.value))
        {
            if (hit.collider.GetComponent<ErMover>() != null)
            {
                // A hit on a moving object is replaced by a cast against only the Floor layer. If
                // that cast misses, the object skips the fall and bobs at its spawn height.
                if (Physics.Raycast(transform.position, Vector3.down, out hit, 100f, 1<<LayerMask.NameToLayer("Floor")))
                {
                    mFallY = hit.point.y + 4f;
                    mIsFalling = true;
                }
            }
            else
            {
                mFallY = hit.point.y + 4f;
                mIsFalling = true;
            }
        }
    }

    void Update()
    {
        if (mIsFalling)
        {
            mPos = transform.position;
            mPos.y -= Time.deltaTime * 8f;
            transform.position = mPos;
            if (transform.position.y <= mFallY)
            {
                mIsFalling = false;
                mY = transform.position.y;
            }
        }
        else
        {
            mPos = transform.position;
            // With offsetY 1 and amp 2, y swings between mY - 1 and mY + 3; at speed 3 a full
            // cycle takes about 2.1 seconds.
            mPos.y = mY + offsetY + Mathf.Sin( mTime * speed ) * amp;
            transform.position = mPos;
            mTime += Time.deltaTime;
        }
    }
}
