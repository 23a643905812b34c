/*
 * Keeps one pool of effect instances per EffectType and reuses inactive ones before making new
 * ones.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools the effects; prefabs[(int)type] is the prefab of each EffectType.
/// </summary>
public class EffectManager : MonoBehaviour
{
    public static EffectManager Instance;

    [SerializeField] EffectAbstract[] prefabs;

    List<EffectAbstract>[] pools;

    void Awake()
    {
        Instance = this;
        // One pool per prefab, so every EffectType value must be below prefabs.Length.
        pools = new List<EffectAbstract>[prefabs.Length];
        for (int i = 0; i < pools.Length; i++)
        {
            pools[i] = new List<EffectAbstract>();
        }
    }

    public EffectAbstract GetEffect(EffectType type)
    {
        // The first inactive instance is reused; otherwise a new one is made under this manager
        // and kept. Pools only grow, and the caller must activate what it gets.
        List<EffectAbstract> pool = pools[(int)type];
        for (int i = 0; i < pool.Count; i++)
        {
            if (!pool[i].IsActive())
            {
                return pool[i];
            }
        }
        EffectAbstract effect = Instantiate(prefabs[(int)type], transform);
        pool.Add(effect);
        return effect;
    }

    public void FireWork()
    {
        Vector3 center = Camera.main.transform.position;
        Material[] materials = Controller.Instance.themeMaterials;
        // Five bursts within 2 units sideways and 3 up or down of the camera, each in a random
        // theme colour.
        for (int i = 0; i < 5; i++)
        {
            Vector3 pos = new Vector3(center.x + Random.Range(-2f, 2f), center.y + Random.Range(-3f, 3f), 0);
            Color color = materials[Random.Range(0, materials.Length)].color;
            GetEffect(EffectType.ExplodeFirework).Active(pos, color);
        }
    }
}
