/*
 * Drags its transform along x when isHorizontal is set, otherwise along y, following the mouse or
 * touch. It keeps the position between bottom and top and lets it keep gliding after release.
 * sDidScroll turns true once a press has moved more than 10 pixels, and UiStoreSlotBuyPress checks
 * it to ignore buttons released during a drag.
 */
using UnityEngine;

public class UiTouchScroll : MonoBehaviour
{
    public static bool sDidScroll = false;

    public bool isHorizontal;
    public float top;
    public float bottom;
    /// <summary>
    /// Scene units moved per pixel of pointer movement; at 0.001, a 50-pixel drag in one frame
    /// moves the list 0.05.
    /// </summary>
    public float scaleFactor = 0.001f;
    public float dampening = 0.00001f;

    private Vector3 mPos;
    private float mMouseY;
    private float mDeltaY;
    private float mSY;
    /// <summary>
    /// False until the first press, so nothing moves before the user touches the list.
    /// </summary>
    private bool mIsReady;

    void Start()
    {
        mPos = transform.position;

        // Horizontal lists start at top and vertical lists start at bottom.
        if (isHorizontal) {
            mPos.x = top;
        } else {
            mPos.y = bottom;
        }

        transform.position = mPos;
    }

    void Update()
    {
        mPos = transform.position;

        if (Input.GetMouseButtonDown(0)) {
            sDidScroll = false;
            mIsReady = true;
            mDeltaY = 0f;

            if (isHorizontal) {
                mSY = Input.mousePosition.x;
                mMouseY = Input.mousePosition.x;
            } else {
                mSY = Input.mousePosition.y;
                mMouseY = Input.mousePosition.y;
            }
        } else if (mIsReady) {
            if (Input.GetMouseButton(0)) {
                if (isHorizontal) {
                    if (Mathf.Abs(Input.mousePosition.x - mSY) > 10f) {
                        sDidScroll = true;
                    }

                    // The delta is this frame's pointer movement, so holding still while pressed
                    // stops the list.
                    mDeltaY = (Input.mousePosition.x - mMouseY) * scaleFactor;
                    mMouseY = Input.mousePosition.x;
                } else {
                    if (Mathf.Abs(Input.mousePosition.y - mSY) > 10f) {
                        sDidScroll = true;
                    }

                    mDeltaY = (Input.mousePosition.y - mMouseY) * scaleFactor;
                    mMouseY = Input.mousePosition.y;
                }
            } else if (Input.GetMouseButtonUp(0)) {
                sDidScroll = false;

                if (isHorizontal) {
                    mMouseY = Input.mousePosition.x;
                } else {
                    mMouseY = Input.mousePosition.y;
                }
            } else if (mDeltaY > 0f) {
                mDeltaY -= Time.deltaTime * dampening;

                if (mDeltaY < 0f) {
                    mDeltaY = 0f;
                }
            } else if (mDeltaY < 0f) {
                mDeltaY += Time.deltaTime * dampening;

                if (mDeltaY > 0f) {
                    mDeltaY = 0f;
                }
            }

            if (mDeltaY != 0f) {
                if (isHorizontal) {
                    mPos.x += mDeltaY;

                    // Past either bound the position is clamped and the delta is set to 0.007
                    // pointing back inward, so the list keeps easing away from the edge.
                    if (mPos.x > top) {
                        mDeltaY = -0.007f;
                        mPos.x = top;
                    }

                    if (mPos.x < bottom) {
                        mPos.x = bottom;
                        mDeltaY = 0.007f;
                    }
                } else {
                    mPos.y += mDeltaY;

                    if (mPos.y > top) {
                        mDeltaY = -0.007f;
                        mPos.y = top;
                    }

                    if (mPos.y < bottom) {
                        mPos.y = bottom;
                        mDeltaY = 0.007f;
                    }
                }

                transform.position = mPos;
            }
        }
    }
}
