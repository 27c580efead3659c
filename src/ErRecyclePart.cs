using UnityEngine;
/**
*
* <summary>
* Handles object recycling when outside of view.
* </summary>
*
*/
public class ErRecyclePart : MonoBehaviour
{
    public int id; ///< This part's number identifier.
    private float mMoverSpeed; ///< Mover speed bonus if there's any.
    public float recycleDistance = 10f; ///< At what distance should it be considered to recycling.

	///
	/// <summary>
	/// MonoBehaviour callback event handler.
	/// </summary>
	/// 

	private void OnEnable()
    {
        ErController.onCrashE += OnPlayerCrash;
    }

	///
	/// <summary>
	/// MonoBehaviour callback event handler.
	/// </summary>
	///
	
	private void OnDisable()
	{
		ErController.onCrashE -= OnPlayerCrash;
	}

    private void Start()
    {
        ErMover mover = gameObject.GetComponent<ErMover>();
        if (mover != null)
        {
            // Taken in Start, so the value is only there for OnCreate calls after Start.
            mMoverSpeed = mover.speed;
        }
    }
    
    /**
     *
     * <summary>
     * MonoBehaviour callback event handler.
     * </summary>
     *
     */
    public void OnDestroy()
    {
        CancelInvoke("Recycle");
    }

    private void OnCreate(float inTime)
    {
		float runSpeed = ErController.sInstance.GetRunSpeed ();
		// Distance to reach: the far edge of the part plus 15 units.
		float myPos = transform.position.z + (collider == null ? 0f : collider.bounds.extents.z) + 15f;
		float timeAdd = 0f;
		// Before the run starts, the start speed is used with 8 seconds added.
		if (runSpeed == 0f) {
			runSpeed = ErController.sInstance.startRunSpeed;
			timeAdd = 8f;
		}
		runSpeed += mMoverSpeed * ErController.sInstance.GetRunSpeed();
		// Time until the part passes, e.g. 300 / 20 + 0 gives 15 seconds.
		float time = (myPos / runSpeed) + timeAdd;
		CancelInvoke("Recycle");
		Invoke("Recycle", time);
    }
    
    private void OnPlayerCrash()
    {
        CancelInvoke("Recycle");
    }
    
    private void Recycle()
    {
        if (gameObject.activeSelf) {
            // Removed only once the part's front edge is more than recycleDistance behind the
            // player.
            if (transform.position.z + (collider == null ? 0f : collider.bounds.extents.z) < -recycleDistance)
            {
                ErChunkManager.sInstance.RemovePart(gameObject);
            }
        }
    }
}
