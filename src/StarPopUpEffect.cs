/*
 * Pooled pop-up effect that shows a tinted star and glow at a position. The colour given to Active
 * is kept, so Pop can hide the effect, play a dust sound and spawn a firework of the same colour
 * at the star sprite's current position.
 */
using UnityEngine;

public class StarPopUpEffect : EffectAbstract
{
    [SerializeField]
    private SpriteRenderer sr;

    [SerializeField]
    private SpriteRenderer glowSr;

    private Transform starTransform;

    private ParticleSystem ps;

    private Animator ani;

    private BlockType type;

    private Color c;

    private void Awake()
    {
        this.starTransform = this.sr.transform;
    }

    public override bool IsActive()
    {
        return base.gameObject.active;
    }

    public override void Active(Vector3 pos)
    {
        base.gameObject.active = true;
        base.transform.position = pos;
    }

    public override void Active(Vector3 pos, Color c)
    {
        this.Active(pos);
        this.c = c;
        this.sr.color = c;
        this.glowSr.color = c;
    }

    public void Pop()
    {
        this.Deactive();
        SoundManager.Instance.PlaySFX(SFX.dust, 0.5f);
        EffectManager.Instance.GetEffect(EffectType.ExplodeFirework).Active(this.starTransform.position, this.c);
    }
}
