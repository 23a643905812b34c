/*
 * Physics crate holding a star that pops after staying one second in a matching DeliverZone or
 * under a laser. Start builds its mesh from its collider, and Update runs two timers: timer counts
 * down the stay and triggers Pop, while laserTimer ends laser contact once hits stop arriving. Pop
 * marks the box destroyed, tells its LevelMap and plays effects; Destroy separately removes it
 * with an explosion after 0.1 s. Water triggers change drag and gravity according to the material.
 */
using UnityEngine;

public class StarBox : MonoBehaviour
{
    private Rigidbody2D rigidbody;

    [SerializeField]
    protected SpriteRenderer starSR;

    private Transform starTransform;

    [SerializeField]
    private Animator ani;

    [SerializeField]
    public BlockType type;

    public LevelMap selectedLevelMap;

    private Polygon.ColliderType colliderType;

    public Material material;

    private Color mainColor;

    private float timer;

    private float laserTimer;

    private bool isStay;

    private bool isDestroyed;

    [SerializeField]
    private BlockMaterial mat = BlockMaterial.Plastic;

    private bool isHittedByLaser;

    private void Start()
    {
        this.starTransform = this.starSR.transform;
        this.rigidbody = base.GetComponent<Rigidbody2D>();
        this.Initialize();
        // From level 505 on, physics is held off for 0.3 s after start, until Wake turns it back
        // on.
        if (GameController.Instance.selectedLevelData.level >= 505)
        {
            this.rigidbody.simulated = false;
            base.Invoke("Wake", 0.3f);
        }
    }

    private void Wake()
    {
        this.rigidbody.simulated = true;
    }

    public virtual void Initialize()
    {
        this.colliderType = Polygon.GetColliderType(base.gameObject);
        // The mesh is generated from the object's own collider shape at unit scale, so collider
        // and visuals match.
        PolygonGenerator2D.GenerateMesh(base.gameObject, Polygon.CreateFromCollider(base.gameObject), new Vector2(1f, 1f), Vector2.zero);
        base.GetComponent<MeshRenderer>().material = this.material;
    }

    public virtual void SetUp(LevelMap levelMap, Color c)
    {
        this.selectedLevelMap = levelMap;
        // Non-normal boxes take the theme colour indexed by type value minus one instead of the
        // given colour.
        if (this.type != BlockType.normal)
        {
            c = Controller.Instance.themeMaterials[(int)this.type - 1].color;
        }
        this.starSR.color = c;
    }

    private void Update()
    {
        // After Pop, Update stops entirely, so Pop runs only once.
        if (this.isDestroyed)
        {
            return;
        }
        if (this.isStay)
        {
            // Timer is set to 1 s when the stay begins; when it reaches zero while the box is
            // still staying, the box pops.
            if (this.timer > 0f)
            {
                this.timer -= Time.deltaTime;
                this.ani.SetBool("Stay", this.isStay);
            }
            else
            {
                this.Pop();
                this.isStay = false;
            }
        }
        if (this.isHittedByLaser)
        {
            // Each laser hit refreshes laserTimer to 0.1 s, so contact ends 0.1 s after the last
            // hit.
            if (this.laserTimer > 0f)
            {
                this.laserTimer -= Time.deltaTime;
            }
            else
            {
                this.isHittedByLaser = false;
                this.ExitLaser();
            }
        }
    }

    private void Pop()
    {
        SoundManager.Instance.PlaySFX(SFX.pop, 0.45f);
        this.isDestroyed = true;
        this.selectedLevelMap.OnStarBoxDestroyed(this);
        EffectManager.Instance.GetEffect(EffectType.StarPopUp).Active(base.transform.position, this.starSR.color);
        EffectManager.Instance.GetEffect(EffectType.Explode).Active(base.transform.position);
        this.ani.SetTrigger("Pop");
    }

    public void Destroy()
    {
        base.Invoke("DelayDestroy", 0.1f);
    }

    public void DelayDestroy()
    {
        Color color;
        if (this.type == BlockType.normal)
        {
            // Normal boxes use the theme of the current chapter, (selected level - 1) / levels per
            // chapter; for example, level 25 with 20 levels per chapter gives index 1.
            int chapter = (PrefInfo.GetSelectedLevel(GameController.Instance.selectedLevelData.mode) - 1) / Controller.GetTotalLevelPerChapter(GameController.Instance.selectedLevelData.mode);
            color = Controller.Instance.themeMaterials[chapter].color;
        }
        else
        {
            color = Controller.Instance.themeMaterials[(int)this.type - 1].color;
        }
        EffectAbstract effect = EffectManager.Instance.GetEffect(EffectType.Explode);
        effect.Active(base.transform.position, color);
        SoundManager.Instance.PlaySFX(SFX.destroy, 0.45f);
        this.Deactive();
    }

    public void Deactive()
    {
        base.gameObject.active = false;
    }

    public void Active()
    {
        base.gameObject.active = true;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("DeliverZone"))
        {
            DeliverZone deliverZone = collision.GetComponentInParent<DeliverZone>();
            // Only a zone of the same type starts the 1 s stay.
            if (deliverZone.type == this.type)
            {
                this.isStay = true;
                this.timer = 1f;
            }
        }
        else if (collision.CompareTag("Underwater"))
        {
            this.Watered();
        }
    }

    public void HitByLaser(Laser laser)
    {
        this.isStay = true;
        if (!this.isHittedByLaser)
        {
            // The timer restarts only on the first hit of a contact, so a continuous beam pops the
            // box after about 1 s instead of delaying it indefinitely.
            this.timer = 1f;
        }
        this.isHittedByLaser = true;
        this.laserTimer = 0.1f;
    }

    public void ExitLaser()
    {
        this.isStay = false;
        this.ani.SetBool("Stay", this.isStay);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("DeliverZone"))
        {
            DeliverZone deliverZone = collision.GetComponentInParent<DeliverZone>();
            if (deliverZone.type == this.type)
            {
                // Leaving the zone cancels the stay; re-entering starts a fresh 1 s timer.
                this.isStay = false;
                this.ani.SetBool("Stay", this.isStay);
            }
        }
        else if (collision.CompareTag("Underwater"))
        {
            this.ExitWater();
        }
    }

    public void ExitWater()
    {
        // Restores drag and angular drag.
        this.rigidbody.drag = 0f;
        this.rigidbody.angularDrag = 0.05f;
    }

    public void Watered()
    {
        // Plastic loses gravity and hovers, wood gets negative gravity and rises, and metal keeps
        // normal gravity with higher drag and sinks slowly.
        switch (this.mat)
        {
            case BlockMaterial.Plastic:
                this.rigidbody.drag = 3f;
                this.rigidbody.angularDrag = 0.1f;
                this.rigidbody.gravityScale = 0f;
                break;
            case BlockMaterial.Wood:
                this.rigidbody.drag = 3f;
                this.rigidbody.angularDrag = 0.1f;
                this.rigidbody.gravityScale = -1f;
                break;
            case BlockMaterial.Metal:
                this.rigidbody.drag = 4f;
                this.rigidbody.angularDrag = 0.1f;
                this.rigidbody.gravityScale = 1f;
                break;
        }
    }
}
