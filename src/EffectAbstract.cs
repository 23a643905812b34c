/*
 * Base for effects: Active(pos) moves the object and shows it, Deactive hides it, and each
 * subclass defines the coloured Active.
 */
using UnityEngine;

public abstract class EffectAbstract : MonoBehaviour
{
	public abstract void Active(Vector3 pos, Color color);

	public virtual bool IsActive()
	{
		return gameObject.active;
	}

	public void Deactive()
	{
		gameObject.active = false;
	}

	public virtual void Active(Vector3 pos)
	{
		transform.position = pos;
		gameObject.active = true;
	}
}
