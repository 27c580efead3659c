using UnityEngine;
public class ErJumper: MonoBehaviour
{    
	public Animation animationNode;
    public AnimationClip jumpStartAnim;   
    public AnimationClip fallLoopAnim;
	public AnimationClip idleAnim;
	public float jumpInterval = 2f;
	public float jumpForce = 10f;
  
	private void Update()
	{
		// Rising keeps the jump clip; once falling, switch to the fall loop.
		if (animationNode.IsPlaying(jumpStartAnim.name))
		{
			if (rigidbody.velocity.y <= 0)
			{
				animationNode.Play(fallLoopAnim.name);
			}
		}
		else if (animationNode.IsPlaying(fallLoopAnim.name))
		{
			// Exact zero vertical speed means it has landed and gone back to idle.
			if (rigidbody.velocity.y == 0)
			{
				animationNode.Play(idleAnim.name);
			}
		}
		
	}
	
	/**
	* <summary>
	* Jump.
	* </summary>
	*/
	private void Jump()
	{
		rigidbody.AddForce(Vector3.up * jumpForce);
		animationNode.Play (jumpStartAnim.name);
	}

	private void OnDestroy()
	{
		CancelInvoke("Jump");
		ErController.onCrashE -= OnCrash;
	}
	
	/// <summary>
	/// Jumps repeat every jumpInterval seconds until destroyed or the player crashes; the first comes
	/// after one interval.
	/// </summary>
	private void OnCreate(float inTime)
	{
		ErController.onCrashE += OnCrash;
		rigidbody.isKinematic = false;
		animationNode.Play (idleAnim.name);
		InvokeRepeating("Jump", jumpInterval, jumpInterval);
	}
	
	/**
	* <summary>
	* Player crashed. Stop jumping behavior.
	* </summary>
	*/
	private void OnCrash()
	{
		ErController.onCrashE -= OnCrash;
		CancelInvoke("Jump");
		animationNode.Play(idleAnim.name);
		// A random start time stops animals crashing at once from idling in step.
		animationNode[idleAnim.name].time = Random.Range(0f, animationNode[idleAnim.name].length);
	}
}
