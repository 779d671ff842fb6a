/*
 * Points from the edge of the screen toward a target transform and can show a level label. Once
 * SetTarget or SetSelf turns following on, Update projects a point up to 25 world units from self
 * toward the target onto the screen. When that point lies outside the central box, it shows the
 * arrow, rotates dir toward the target and clamps the element inside a margin rectangle; otherwise
 * it hides the arrow. Following stops as soon as either transform is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CArrowLockAt : MonoBehaviour
{
    public float angleOffect;
    public bool isRotation;
    public Text levelLabel;
    public RectTransform dir;
    public GameObject bg;
    Vector2 devValue = new Vector2(20, 100);


    private Transform target;
    private Transform self;
    private RectTransform rectTrans;
    private Canvas canvas;
    private RectTransform canvasRectTransform;
    private bool isFollow = false;
    void Start()
    {
        rectTrans = GetComponent<RectTransform>();
        // Start needs a scene object named "Canvas", and Unity runs it before the first Update,
        // which reads the cached rectTrans.
        canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        canvasRectTransform = canvas.GetComponent<RectTransform>();
    }

    public void ResetLevelLabel(int level)
    {
        if (levelLabel != null)
        {
            levelLabel.text = level.ToString();
        }
    }

    public void SetTarget(Transform target, Transform self)
    {
        isFollow = true;
        this.target = target;
        this.self = self;
    }

    /// <summary>
    /// The current target is kept, so an existing arrow can be rebound to a new self transform.
    /// </summary>
    public void SetSelf(Transform self)
    {
        isFollow = true;
        this.self = self;
    }

    void Update()
    {
        if (isFollow)
        {
            if (target != null && self != null)
            {
                Rect selfRect = CalRectByCanvas(canvasRectTransform, rectTrans.sizeDelta);
                Vector3 dis = target.position - self.position;
                if (dis.magnitude >= 25)
                {
                    dis = dis.normalized * 25;
                }
                Vector2 targetPos = RectTransformUtility.WorldToScreenPoint(Camera.main, self.position + dis);
                float offect = 0.5f;

                // Screen.width / 2 is integer division done before scaling; on a screen 1080 wide
                // the box spans x 270 to 810, the middle half of each axis.
                if (!(targetPos.x > Screen.width/2 * offect  &&
                    targetPos.x < Screen.width/2 + Screen.width / 2 * offect &&
                    targetPos.y > Screen.height / 2 * offect  &&
                    targetPos.y < Screen.height / 2 + Screen.height / 2 * offect))
                {
                    bg.SetActive(true);
                    dir.rotation = Quaternion.Euler(Utils.LookAt2D(self.position, target.position));
                    rectTrans.position = GetClampPos(targetPos, selfRect);

                }
                else
                {
                    bg.SetActive(false);
                }
            }
            else
            {
                isFollow = false;
                bg.SetActive(false);
            }
        }
    }

    Rect CalRectByCanvas(RectTransform c, Vector2 uiSize)
    {
        Rect tempRect = Rect.zero;
        // The rectangle comes from the screen size and the element's sizeDelta: a 100x100 element
        // on a 1080x1920 screen gives x 90..960 and y 250..1720.
        tempRect.xMin = devValue.x + uiSize.x / 2 + devValue.x;
        tempRect.yMin = devValue.y + uiSize.y / 2 + devValue.y;
        tempRect.xMax = Screen.width - uiSize.x - devValue.x;
        tempRect.yMax = Screen.height - uiSize.y - devValue.y;
        return tempRect;
    }

    Vector2 GetClampPos(Vector2 pos, Rect area)
    {
        Vector2 n = Vector2.zero;
        n.x = Mathf.Clamp(pos.x, area.xMin, area.xMax);
        n.y = Mathf.Clamp(pos.y, area.yMin, area.yMax);
        return n;
    }
}
