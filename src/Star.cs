/*
 * Collectible star that pops once when a block of its own type enters its trigger. It plays a
 * sound, a firework in its colour and its animation, then asks the parent LevelMap to check. Clean
 * clears the one-shot latch and reactivates the star for reuse.
 */
using UnityEngine;

public class Star : MonoBehaviour, ICleanable
{
    protected Transform _transform;

    protected SpriteRenderer sr;

    public BlockType type;

    protected bool isActivated;

    private void Start()
    {
        this._transform = base.transform;
        if (this.sr == null)
        {
            this.sr = base.GetComponentInChildren<SpriteRenderer>();
        }
    }

    public void SetColor(Color c)
    {
        // SetColor can run before Start, so the renderer is also fetched lazily here.
        if (this.sr == null)
        {
            this.sr = base.GetComponentInChildren<SpriteRenderer>();
        }
        if (this.type == BlockType.normal)
        {
            this.sr.color = c;
        }
        else
        {
            // Non-normal stars ignore the given colour and take the theme material at the type's
            // integer value minus one.
            this.sr.color = Controller.Instance.themeMaterials[(int)this.type - 1].color;
        }
    }

    public void Active()
    {
        base.gameObject.active = true;
    }

    public void Deactive()
    {
        base.gameObject.active = false;
    }

    public virtual void Pop()
    {
        SoundManager.Instance.PlaySFX(SFX.star, 1f);
        EffectManager.Instance.GetEffect(EffectType.ExplodeFirework).Active(base.transform.position, this.sr.color);
        base.GetComponent<Animator>().SetTrigger("Active");
    }

    public virtual void OnTriggerEnter2D(Collider2D collision)
    {
        // The latch keeps a second overlapping block from popping the star again.
        if (this.isActivated)
        {
            return;
        }
        if (collision.CompareTag("Block"))
        {
            Block block = collision.GetComponent<Block>();
            if (block.type == this.type)
            {
                this.isActivated = true;
                this.Pop();
                this._transform.GetComponentInParent<LevelMap>().Check();
            }
        }
    }

    public void Clean()
    {
        this.isActivated = false;
        this.Active();
    }
}
