/*
 * Plays a particle burst at a given position, optionally tinted, and counts as active until its
 * ParticleSystem stops.
 */
using UnityEngine;
public class ParticleFireWorkEffect : EffectAbstract
{
	private ParticleSystem ps;

	private BlockType type;

	void Awake ()
	{
		ps = GetComponent<ParticleSystem> ();
	}

	public override bool IsActive()
	{
		// Fetched again here because Awake does not run while the object is inactive, but IsActive
		// can still be called.
		if (ps == null) {
			ps = GetComponent<ParticleSystem> ();
		}
		return !ps.isStopped;
	}

	public override void Active(Vector3 pos)
	{
		gameObject.SetActive (true);

		transform.position = pos;

		ps.Play ();
	}

	public override void Active(Vector3 pos, Color c)
	{
		Active (pos);
		// The color is applied after Play.
		ps.startColor = c;
	}

}
