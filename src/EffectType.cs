/// <summary>
/// Also the index of the effect's prefab in EffectManager.
/// </summary>
public enum EffectType
{
    Smoke,
    ExplodeFirework,
    StarPopUp,
    Explode
}
