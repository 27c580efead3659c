/*
 * Drives the donkey mount's Animation component from parameterless methods named for the player's
 * moves. Each strafe or roll stop ends with a queued return to Donkey_Running. Pausing through
 * ErController.onPauseE freezes the animation. Activated plays the mount sound, restores the
 * position captured in Awake and restarts running; Deactivate plays the crash sound.
 */
using UnityEngine;

[AddComponentMenu("EndlessRunner/ErDonkeyController")]
public class ErDonkeyController : MonoBehaviour
{
	public AudioClip sfxMount;
	public AudioClip sfxCrash;
	public string duckToRun = "Donkey_DuckToRun";
	public string duckIdle = "Donkey_DuckIdle";
	public string runToDuck = "Donkey_RunToDuck";
	private Vector3 mOrigPos;

	private void OnEnable()
	{
		// Subscribed only while enabled, so a disabled mount ignores pause changes.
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
		base.animation.Play("Donkey_Jump");
	}

	private void Land()
	{
		// Jump queues no follow-up; Land is what returns the donkey to running.
		base.animation.CrossFade("Donkey_Running", 0.1f);
	}

	private void StartRoll()
	{
		base.animation.CrossFade(this.runToDuck, 0.1f);
		// The duck idle clip follows the transition, and only StopRoll queues running again.
		base.animation.CrossFadeQueued(this.duckIdle, 0.1f);
	}

	private void StopRoll()
	{
		base.animation.CrossFade(this.duckToRun, 0.1f);
		base.animation.CrossFadeQueued("Donkey_Running", 0.1f);
	}

	private void StrafeLeft()
	{
		base.animation.CrossFade("Donkey_strafe_left", 0.1f);
		base.animation.CrossFadeQueued("Donkey_Running", 0.1f);
	}

	private void StrafeRight()
	{
		base.animation.CrossFade("Donkey_strafe_right", 0.1f);
		base.animation.CrossFadeQueued("Donkey_Running", 0.1f);
	}

	private void Activated()
	{
		// Play activated sound
		So.und.playSound(sfxMount);

		base.transform.position = mOrigPos;
		base.animation.enabled = true;
		base.animation.Play("Donkey_Running");
	}

	private void Deactivate()
	{
		So.und.playSound(sfxCrash);
	}
}
