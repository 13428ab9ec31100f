/*
 * Sizes a health bar's first child from Hp/MaxHp each frame. When isMoving is set it follows its
 * owner at an offset, and it destroys itself once the owner is destroyed.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class HpRectangleScr : MonoBehaviour
{
    public GameObject parent;
    public float MaxHp;
    public float Hp;
    public float MaxWidth;
    public bool isMoving;
    public Vector2 OffsetMoving;
    RectTransform Rectangle;
    void Start()
    {
        // The child's starting width is taken as the full-health width.
        MaxWidth = transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x;
        Rectangle = transform.GetChild(0).GetComponent<RectTransform>();

    }

    // Update is called once per frame
    void Update()
    {
        // Hp 30 of 100 with MaxWidth 100 gives width 30 and x = -(100 - 30) / 2 = -35; both values
        // are clamped to the full-bar range.
        Rectangle.sizeDelta = new Vector2(Mathf.Clamp( MaxWidth * Hp / MaxHp,0,MaxWidth), Rectangle.sizeDelta.y);
        Rectangle.anchoredPosition = new Vector2(Mathf.Clamp(-(MaxWidth - MaxWidth * Hp / MaxHp) / 2, - MaxWidth/2, 0), Rectangle.anchoredPosition.y);

        // Runs after the resize, so the frame that finds the owner gone still resizes first, then
        // destroys the bar and returns before following.
        if (parent == null)
        {
            Destroy(gameObject);
            return;
        }
        if (isMoving)
        {
            transform.position = new Vector3(parent.transform.position.x + OffsetMoving.x, parent.transform.position.y + OffsetMoving.y);
        }
    }
}
