/*
 * Moves a platform along a looping DOTween path through the child points of wayPointHolder. The
 * tween moves an empty helper GameObject, and FixedUpdate copies the helper's position into the
 * Rigidbody2D and then onto carriedObject. The path is built half a second after Start. Disabling
 * the component kills the tween, and re-enabling it rebuilds the tween from the stored points.
 */
using UnityEngine;
using DG.Tweening;
public class MoveablePlatform : MonoBehaviour
{
    Rigidbody2D rb;
	[SerializeField] float speed = 3f;

	[SerializeField] Transform target;
	[SerializeField] PathType pathType = PathType.CatmullRom;
	private Vector3[] wayPoints;

	[SerializeField] Transform wayPointHolder;
	Transform _target;

	[SerializeField] Transform carriedObject;

	Tween t;

	float time;
	bool init;

	void Start () 
	{
		rb = GetComponent<Rigidbody2D>();
		Invoke ("Active",0.5f);
	}

	void Active()
	{
		_target = new GameObject ().transform;
		_target.position = transform.position;
		if (wayPointHolder != null) 
		{
			// The platform's start position is put in front of the child points. With legs of 2
			// and 4 units at speed 3, time = (2 + 4) / 3 = 2 seconds per pass.
			wayPoints = new Vector3[wayPointHolder.childCount + 1];

			wayPoints [0] = _target.position;
			float distance = 0;
			for (int i = 1; i <= wayPointHolder.childCount; i++) {
				wayPoints [i] = wayPointHolder.GetChild (i - 1).position;
				distance += Vector3.Distance (wayPoints [i], wayPoints [i - 1]);
			}
			time = distance / speed;
			init = true;

			t = _target.DOPath (wayPoints, time, pathType, PathMode.TopDown2D)
				.SetOptions (true)
				.SetLookAt (0.001f)
				.SetEase (Ease.Linear).SetLoops (999999);
			
			t.Play ();
		}

	}

	public void Stop()
	{
		enabled = false;
	}

	void OnDisable()
	{
		// Kill(false) stops the tween where it is rather than jumping it to the end.
		t.Kill (false);
	}

	void OnEnable()
	{		
		// The first OnEnable runs before Start, so it has no path to restart and returns here.
		if (init == false) {
			return;
		}
		t = _target.DOPath (wayPoints, time, pathType, PathMode.TopDown2D)
			.SetOptions (true)
			.SetLookAt (0.001f)
			.SetEase (Ease.Linear).SetLoops (999999);
		t.Play ();
	}


	void FixedUpdate()
	{
		// Exceptions from an unset rb, _target or carriedObject are swallowed, so the platform
		// stays put until Active creates _target.
		try {
			rb.MovePosition (_target.position);
			try {
				carriedObject.position = rb.position;
			} catch {
				
			}
		} catch {
			
		}
	}

}
