/*
 * Switches on objs one at a time in a cycle: the first after timer runs out, then every 300 to 599
 * whole seconds, because the int overload of Random.Range excludes the maximum.
 */
using UnityEngine;

public class GhostDecorate2 : MonoBehaviour {

    [SerializeField] private GameObject[] objs;
    private int index;
    [SerializeField] private float timer = 20f;
    void Start()
    {

    }

    void Update()
    {
        if (timer > 0) timer -= Time.deltaTime;
        else
        {
            timer = Random.Range(300, 600);
            objs[index].active = true;
            index++;
            if (index >= objs.Length) index = 0;
        }
    }
}
