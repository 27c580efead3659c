/*
 * Applies an explosion to ErDestructable objects. Play hits the collider passed in, then every
 * collider overlapping the sphere on mask, plus whatever a 20-unit upward ray from each
 * overlapping collider strikes. It then plays the sound and particles. When life is positive,
 * OnDestroy is invoked after that delay to stop and clear the particles and detach the object.
 */
using UnityEngine;

[AddComponentMenu("EndlessRunner/ErExplosion")]
public class ErExplosion : MonoBehaviour
{
	public LayerMask mask;
	public float radius;
	public float Force = 100f;
	public AudioClip sound;
	public float life;
	private ParticleSystem mParticleSystem;
	private RaycastHit mRayHit = default(RaycastHit);

	private void Awake()
	{
		this.mParticleSystem = base.GetComponent<ParticleSystem>();
		if (this.mParticleSystem != null)
		{
			// Particles stay stopped until Play starts them.
			this.mParticleSystem.Stop();
		}
	}

	public void Play(Collider col = null)
	{
		if (col != null)
		{
			ErDestructable component = col.gameObject.GetComponent<ErDestructable>();
			if (component != null)
			{
				component.OnExplode(base.transform.position, this.Force, this.radius);
			}
		}
		if (this.radius > 0f)
		{
			Collider[] array = Physics.OverlapSphere(base.transform.position, this.radius, this.mask);
			for (int i = 0; i < array.Length; i++)
			{
				Collider collider = array[i];
				// The directly hit collider is skipped here because it was already exploded above.
				if (collider && (!(col != null) || collider.gameObject != col.gameObject))
				{
					ErDestructable component = collider.gameObject.GetComponent<ErDestructable>();
					// One already exploded by the ray from an object below has its collider off.
					if (component != null && collider.enabled)
					{
						component.OnExplode(base.transform.position, this.Force, this.radius);
					}
					// The upward ray reaches objects stacked above an overlapping collider, even
					// outside the radius.
					if (Physics.Raycast(collider.transform.position, Vector3.up, out this.mRayHit, 20f, this.mask))
					{
						component = this.mRayHit.collider.gameObject.GetComponent<ErDestructable>();
						if (component != null)
						{
							component.OnExplode(base.transform.position, this.Force, this.radius);
						}
					}
				}
			}
		}
		if (this.sound)
		{
			So.und.playSound(this.sound);
		}
		if (this.mParticleSystem != null)
		{
			this.mParticleSystem.Play(true);
		}
		if (this.life > 0f)
		{
			base.Invoke("OnDestroy", this.life);
		}
	}

	public ParticleSystem GetPtxSystem()
	{
		return this.mParticleSystem;
	}

	private void OnDestroy()
	{
		// Cancelling keeps the timed call from running again once this has run.
		base.CancelInvoke("OnDestroy");
		if (this.mParticleSystem != null && this.mParticleSystem.IsAlive())
		{
			this.mParticleSystem.Stop(true);
			this.mParticleSystem.Clear();
		}
		base.transform.parent = null;
	}
}
