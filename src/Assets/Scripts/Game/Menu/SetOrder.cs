/*
 * Sets the sorting order from height, so objects lower on screen draw in front. It uses
 * UniScrs.SetAnimOrder when isSpineAnim is set and the sprite renderer otherwise, once at Start or
 * every frame with isChangeAlways.
 */
using UnityEngine;


public class SetOrder : MonoBehaviour
{
    public bool isSpineAnim;
    public bool isChangeAlways;
    public int AddY;
    // Start is called before the first frame update
    void Start()
    {
        if (isSpineAnim)
        {
            // With AddY 0, an object at y 100 gets order -100 and one at y 250 gets -250, so the
            // lower one is drawn over.
            UniScrs.SetAnimOrder(gameObject, -(int)transform.position.y + AddY);
        }
        else
        {
            GetComponent<SpriteRenderer>().sortingOrder = -(int)transform.position.y + AddY;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isChangeAlways)
        {
            if (isSpineAnim)
            {
                UniScrs.SetAnimOrder(gameObject, -(int)transform.position.y + AddY);
            }
            else
            {
                GetComponent<SpriteRenderer>().sortingOrder = -(int)transform.position.y + AddY;
            }
        }
    }
}
