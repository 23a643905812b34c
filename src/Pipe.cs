/*
 * Casts a ray along the pipe's right axis each frame. It sizes the BoxCollider2D and the light
 * particles' lifetime to the distance hit, and spins the blade child. Start derives the
 * PointEffector2D force and the spin speed from power, which replaces any rotateSpeed set in the
 * Inspector. The children must be ordered sprite, blade, light.
 */
using UnityEngine;

public class Pipe : MonoBehaviour
{
    Transform _transform;
    
	Transform blade;
	
	SpriteRenderer pipeSprite;
	
	ParticleSystem lightPS;
	BoxCollider2D bc;

    PointEffector2D pointEffector2D;

	[SerializeField] BlockType type;

	bool isActivated = true;

	float length = 10f;

    [Range(1, 40)]
    [SerializeField] float power = 5;
	Vector2 size = new Vector2(0, 0.5f);
	Vector2 offset = new Vector2(0, 0);

	[SerializeField] Vector3 rotateSpeed;

	// Use this for initialization
	void Start () {		

		_transform = transform;
		blade = _transform.GetChild(1);
		pipeSprite = transform.GetChild(0).GetComponent<SpriteRenderer>();
		lightPS = transform.GetChild(2).GetComponent<ParticleSystem>();
        pointEffector2D = GetComponent<PointEffector2D>();
		bc = GetComponent<BoxCollider2D>();

        pointEffector2D.forceMagnitude = power*2;
        rotateSpeed = new Vector3(0, 0, power*2);
    }
	
	// Update is called once per frame
	void Update ()
	{
		RaycastHit2D hit2D = Physics2D.Raycast (_transform.position, _transform.right, 100);

		if (hit2D) {
			// With a hit at 6 units, the collider becomes 6 wide and is centred 3 units ahead, and
			// particles live 1.2 seconds. With no hit within 100 units, the previous size is kept.
			length = hit2D.distance;
			
			size.x = length;
			bc.size = size;
			
			offset.x = length / 2;
			
			bc.offset = offset;
			
			lightPS.startLifetime =0.2f*length;
			
		}

		blade.localEulerAngles += rotateSpeed;
	}
}
