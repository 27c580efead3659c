/*
 * Animates and voices the bull mount using clip names. Each move plays its clip and returns to the
 * running loop. Activated plays the mount sound, starts running and shows the glow; Deactivate
 * hides the glow and plays the crash sound.
 */
using UnityEngine;

[AddComponentMenu("EndlessRunner/ErBullController")]
public class ErBullController : MonoBehaviour
{
	public AudioClip sound = null;
	public AudioClip sfxBullCrash;
	public GameObject glow;

	void OnEnable()
	{
		ErController.onPauseE += OnPause;
	}
		
	void OnDisable()
	{
		ErController.onPauseE -= OnPause;
	}
		
	void OnPause( bool isPause )
	{
		animation.enabled = !isPause;
	}
	
	void Jump()
	{
		animation.Play("jump2");
	}
	
	void StrafeLeft()
	{
		animation.Play("BullStrafe_left");
		animation.PlayQueued("Bull_Running");
	}
	
	void StrafeRight()
	{
		animation.Play("Bull_Strafe_right");
		animation.PlayQueued("Bull_Running");
	}
	
	void Land()
	{
		animation.CrossFade("Bull_Running", 0.1f);
	}
    
    void Start()
    {
        Collider col = GetComponent<Collider>();
        if(!col)
        {
        }
        else
        {
            // Marks the collider as a trigger so it reports overlaps instead of blocking; without
            // a collider nothing changes.
            col.isTrigger = true;
        }

		glow.SetActive(false);   
    }
	
	public void Deactivate()
	{
		glow.SetActive(false);
		So.und.playSound( sfxBullCrash );
	}

    void Activated()
    {
		So.und.playSound(sound);
		animation.enabled = true;
        animation.Play("Bull_Running");
		glow.SetActive(true);
    }
}
