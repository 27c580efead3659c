/*
 * Drives the giant lizard mount's Animation component from parameterless methods named for the
 * player's moves, using the names of the assigned AnimationClip fields. Land, StopRoll and the
 * strafes queue a crossfade to the run clip, while StartRoll queues the rolling clip. Pausing
 * through ErController.onPauseE freezes the animation. Activated plays the mount sound, restores
 * the position captured in Awake and restarts running.
 */
using UnityEngine;

[AddComponentMenu("EndlessRunner/ErGiantLizardController")]
public class ErGiantLizardController : MonoBehaviour
{
	public AnimationClip run;
	public AnimationClip jump;
	public AnimationClip land;
	public AnimationClip rollStart;
	public AnimationClip rolling;
	public AnimationClip rollStop;
	public AnimationClip strafeLeft;
	public AnimationClip strafeRight;
	public AudioClip sfxMount;
	public AudioClip sfxCrash;
	private Vector3 mOrigPos;

	private void OnEnable()
	{
		ErController.onPauseE += OnPause;
	}

	private void OnDisable()
	{
		ErController.onPauseE -= OnPause;
	}

	private void OnPause(bool isPause)
	{
		base.animation.enabled = !isPause;
	}

	private void Awake()
	{
		// Activated moves the mount back to this position each time.
		mOrigPos = base.transform.position;
	}

	private void Jump()
	{
		// Jump queues no follow-up; Land plays the land clip and then returns to running.
		base.animation.Play(jump.name);
	}

	private void Land()
	{
		base.animation.CrossFade(land.name, 0.1f);
		base.animation.CrossFadeQueued(run.name, 0.1f);
	}

	private void StartRoll()
	{
		base.animation.CrossFade(rollStart.name, 0.1f);
		// The rolling clip follows the roll start, and only StopRoll queues the run clip again.
		base.animation.CrossFadeQueued(rolling.name, 0.1f);
	}

	private void StopRoll()
	{
		base.animation.CrossFade(rollStop.name, 0.1f);
		base.animation.CrossFadeQueued(run.name, 0.1f);
	}

	private void StrafeLeft()
	{
		base.animation.CrossFade(strafeLeft.name, 0.1f);
		base.animation.CrossFadeQueued(run.name, 0.1f);
	}

	private void StrafeRight()
	{
		base.animation.CrossFade(strafeRight.name, 0.1f);
		base.animation.CrossFadeQueued(run.name, 0.1f);
	}

	private void Activated()
	{
		// Play activated sound
		So.und.playSound(sfxMount);

		base.transform.position = mOrigPos;
		base.animation.enabled = true;
		base.animation.Play(run.name);
	}

	private void Deactivate()
	{
		So.und.playSound(sfxCrash);
	}
}
