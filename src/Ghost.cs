/*
 * A Star that reacts once when a block of its own type enters its trigger. It stops its moving
 * platform and fires the Active animation, then after 0.8 seconds plays a sound, rises for 2
 * seconds and deactivates, while the parent LevelMap is asked to Check.
 */
using UnityEngine;
using System.Collections;

public class Ghost : Star {


    public override void Pop()
    {
        StartCoroutine(FlyUp());
        GetComponent<MoveablePlatform>().Stop();
        GetComponent<Animator>().SetTrigger("Active");
    }

    private IEnumerator FlyUp()
    {
        yield return new WaitForSeconds(0.8f);
        SoundManager.Instance.PlaySFX(SFX.ghost, 1);
        Vector3 stickSpeed = new Vector3(0, 0.034f);
        float timer = 2; 
        while (timer>0)
        {
            timer -= Time.deltaTime;
            // Moves 0.034 units per frame, so the distance depends on frame rate: about 4 units
            // over 2 seconds at 60 frames per second.
            _transform.localPosition += stickSpeed ;
            yield return null;
        }
        Deactive();
    }

    public override void OnTriggerEnter2D(Collider2D collision)
    {
        if (!isActivated && collision.CompareTag("Block"))
        {
            Block block = collision.GetComponent<Block>();
            if (block.type == type)
            {
                isActivated = true;
                Pop();
                Invoke("Check", 0.8f);
            }
        }
    }

    private void Check()
    {
        try
        {
            _transform.GetComponentInParent<LevelMap>().Check();
        }
        catch
        {
            Debug.Log("GE%@$!$");
        }
    }
}
