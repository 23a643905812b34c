/*
 * Draws an animated dashed guide line between two endpoint markers taken from the child at index,
 * with an optional pointer object riding along it. Init reads the endpoints and precomputes the
 * direction, the cycle length and a label position. Show and Hide gate both Update and
 * OnRenderObject: Update moves the point pointC along the line and loops it, and OnRenderObject
 * draws from pointA up to pointC. Once the one-second delay has passed, the first mouse press
 * hides the pointer for good; in tutorial mode a release must come before that press.
 */
using System.Collections.Generic;
using UnityEngine;

public class Hint : MonoBehaviour
{
    [SerializeField] public Vector2f pointA;
    [SerializeField] public Vector2f pointB;

    [SerializeField] private GameObject indexA;
    [SerializeField] private GameObject indexB;

    [SerializeField] private GameObject pA;
    [SerializeField] private GameObject pB;

    /// <summary>
    /// Moving head of the line; it starts at pointA and Update advances it in place.
    /// </summary>
    private Vector2f pointC;
    private List<Vector2f> points;
    private Vector2 direction;
    [SerializeField] private Transform pointer;
    [SerializeField] private bool isUsingPointer;
    [SerializeField] private bool isTutorial;
    [SerializeField] private bool isUsingIndex;

    /// <summary>
    /// Depth passed to every Max2D draw call.
    /// </summary>
    private float zPosition = -6f;

    /// <summary>
    /// Number of frames in one animation cycle, set by Init.
    /// </summary>
    private int count;
    [SerializeField] private bool isShown = false;
    public int index;
    bool isInit = false;

    public Vector3 hintPosition;
    private int t;
    private bool isMouseDown;
    private float timer = 1f;

    private void Awake()
    {
        // Init can be called from outside before Awake; the flag keeps a second run from
        // rebuilding the state.
        if (isInit)
            return;
        Init();
    }

    public void Init()
    {
        points = new List<Vector2f>();

        try
        {
            // The child at index must hold the two endpoint objects as its first and second
            // children.
            pA = transform.GetChild(index).GetChild(0).gameObject;
            pB = transform.GetChild(index).GetChild(1).gameObject;

            Transform gameTransform = GameController.Instance.transform;
            // Endpoints are stored relative to the game controller's local position. They are read
            // before the marker nudge below, so the nudge moves only the markers and not the line.
            pointA = new Vector2f(pA.transform.position - gameTransform.localPosition);
            pointB = new Vector2f(pB.transform.position - gameTransform.localPosition);

            direction = new Vector2(pointB.GetX() - pointA.GetX(), pointB.GetY() - pointA.GetY());
            direction = direction.normalized;

            float adjustSpeed = 0.1f; //Xác định lại tốc độ đoạn nét đứt
            // Update moves pointC 0.05 units per frame, so one cycle covers count * 0.05 =
            // distance + 0.4 units and runs a little past B before looping. For a distance of 3,
            // count = 68 and the head travels 3.4.
            count = (int)(Vector2f.Distance(pointB, pointA) * 2 / adjustSpeed) + 8;

            // Built as its own instance because Update changes pointC with Set.
            pointC = new Vector2f(pointA.Get());

            try
            {
                // The last child counts as the pointer only if its name contains "Pointer"; any
                // exception here just leaves the pointer unused.
                if (transform.GetChild(transform.childCount - 1).gameObject.name.Contains("Pointer"))
                {
                    pointer = transform.GetChild(transform.childCount - 1);
                    isUsingPointer = true;
                }
            }
            catch {   }

            if (isUsingIndex == false)
            {
                try
                {
                    pA.GetComponent<SpriteRenderer>().enabled = false;
                    pB.GetComponent<SpriteRenderer>().enabled = false;
                }
                catch { }
            }
            else
            {
                try
                {
                    // Labels are 1-based, so index 0 shows "1".
                    pA.GetComponentInChildren<TextMesh>().text = (index + 1).ToString() + string.Empty;
                    pB.GetComponentInChildren<TextMesh>().text = (index + 1).ToString() + string.Empty;
                    // Markers stay hidden until Show.
                    pA.SetActive(false);
                    pB.SetActive(false);

                    // Each marker is pushed 1/8 unit outward along the line, A backwards and B
                    // forwards, so the labels sit just beyond the line ends.
                    pA.transform.localPosition -= new Vector3(direction.x, direction.y) / 8f;
                    pB.transform.localPosition += new Vector3(direction.x, direction.y) / 8f;
                }
                catch { }
            }

            float maxY = pA.transform.position.y;
            float minY = pB.transform.position.y;

            // Both branches give the midpoint of the two marker heights; for y values 4 and 2 the
            // result is 3. x is always 0.
            hintPosition = new Vector3(0f, maxY > minY ? maxY - (maxY - minY) / 2f : minY - (minY - maxY) / 2f);
        }
        catch (System.Exception e)
        {
            // Any failure above disables the component, so Update and OnRenderObject stop. isInit
            // is still set, so Awake will not retry.
            this.enabled = false;
            Debug.Log(e);
        }
        isInit = true;
    }

    public void Active()
    {
        gameObject.active = true;
        // Restarts the one-second delay before mouse input can hide the pointer.
        timer = 1f;
    }

    public void Deactive()
    {
        gameObject.active = false;

    }

    public void Show()
    {
        // Show and Hide do nothing when already in the requested state; markers are toggled only
        // when labels are in use.
        if (isShown)
            return;

        isShown = true;
        if (isUsingIndex)
        {
            pA.SetActive(true);
            pB.SetActive(true);
        }
    }

    public void Hide()
    {
        if (isShown == false)
            return;
        isShown = false;
        if (isUsingIndex)
        {
            pA.SetActive(false);
            pB.SetActive(false);
        }
    }

    private void Update()
    {
        if (isShown == false)
            return;

        if (t < count)
        {
            // This is the same 0.05 step per frame that Init's count is based on.
            pointC.Set(pointC.GetX() + direction.x * 0.1f/2, pointC.GetY() + direction.y * 0.1f / 2);
            t++;
        }
        else
        {
            t = 0;
            // After count steps the head jumps back to pointA, restarting the animation.
            pointC.Set(pointA.GetX(), pointA.GetY());
        }

        if (isUsingPointer)
        {
            // The pointer is positioned in its parent's local space.
            pointer.localPosition = pointC.Get();
        }

        if (timer > 0f)
        {
            timer -= Time.deltaTime;
        }
        else
        {
            if (isTutorial == false)
            {
                // isMouseDown makes this one-shot: the first press after the delay turns the
                // pointer off, and nothing here turns it back on.
                if (isMouseDown == false && Input.GetMouseButton(0))
                {
                    timer = 1f;
                    isMouseDown = true;
                    isUsingPointer = false;
                    try
                    {
                        pointer.gameObject.active = false;
                    }
                    catch { }
                }
            }else
            {
                // In tutorial mode a release ends tutorial mode, so the pointer only hides on a
                // later press.
                if(Input.GetMouseButtonUp(0))
                    isTutorial = false;
            }
        }
    }

    public void OnRenderObject()
    {
        if (isShown == false)
            return;
        //Set line Style
        Max2D.SetBorder(false);
        Max2D.SetSmooth(true);
        // SET THE THICKNESS OF THE LINE
        Max2D.SetLineWidth(0.3f);

        //DRAW THE NORMAL LINE

        float d = Vector2f.Distance(pointC, pointA);
        //DIVIDE THE LINE INTO SEVERAL OBJECTS
        float step = 0.2f;
        // Number of whole 0.2-unit segments between pointA and the head. A distance of 1.0 gives 5
        // points, at 0, 0.2, 0.4, 0.6 and 0.8 along the line. This local hides the field of the
        // same name.
        int count = (int)(d / step);

        points.Clear();
        // Stays null while the head is closer than one step to pointA; the draw call below is
        // wrapped so that case does not throw out of rendering.
        Vector2f last = null;
        for (int i = 0; i < count; i++)
        {
            last = new Vector2f(new Vector2(pointA.GetX() + direction.x * step * i, pointA.GetY() + direction.y * step * i));
            points.Add(last);
        }

        Max2D.SetLineWidth(0.3f);
        // A white solid line is drawn first and the black striped line goes over the same points,
        // giving the two-tone dashed look.
        Max2D.SetColor(Color.white);
        try
        {
            Max2D.DrawLine(pointA, last, zPosition);
        }
        catch
        { }
        Max2D.SetLineWidth(0.3f);
        Max2D.SetColor(Color.black);

        if (points.Count > 0)
            Max2D.DrawStrippedLine(points, step, zPosition, false, null);
    }
}
