/*
 * Level-design helper for placing hint lines. Pressing V clones the first child as a new entry
 * named after the current level; while placement is on, a mouse press sets the entry's first child
 * and dragging sets its second, and C turns placement off. Each clone has the layout Hint reads: a
 * child whose first two children are the endpoints.
 */
using UnityEngine;

public class hintmaker : MonoBehaviour
{
    int currentLevel;
    GameObject prefab;
    GameObject current;
    GameObject currentA, currentB;
    bool start = false;

    private void Start()
    {
        prefab = transform.GetChild(0).gameObject;
        currentLevel = GameController.Instance.levelGenerator.selectedLevelMap.levelData.level;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.V))
        {
            current = Instantiate(prefab, transform);
            current.active = true;
            currentA = current.transform.GetChild(0).gameObject;
            currentB = current.transform.GetChild(1).gameObject;
            start = true;

            currentLevel = GameController.Instance.levelGenerator.selectedLevelMap.levelData.level;
            current.name = "LEVEL " + currentLevel;
        }

        if (Input.GetKeyDown(KeyCode.C))
        {
            start = false;
        }

        if (start)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // The press frame sets only A; B follows the cursor on later frames while the
                // button stays down.
                currentA.transform.position = GetMousePosition();
            }else
            {
                if (Input.GetMouseButton(0))
                {
                    currentB.transform.position = GetMousePosition();
                }

            }
        }
    }

    public static Vector2 GetMousePosition()
    {
        // Converts the screen point to the world; the Vector2 return drops depth, so positions set
        // from it have z = 0.
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

}
