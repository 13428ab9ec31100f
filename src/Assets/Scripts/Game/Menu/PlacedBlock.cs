using UnityEngine;

/// <summary>
/// Placement preview. _count holds how many colliders currently overlap its trigger, and
/// OpenShopScr places only at 0.
/// </summary>
public class PlacedBlock : MonoBehaviour
{
    Material _material;
    public int _count = 0;
    // Start is called before the first frame update
    void Start()
    {
        _material = GetComponent<SpriteRenderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        // Colour type 1 is set on any overlap and reset to 0 once _count returns to zero.
        if (_count==0)
        {
            _material.SetInt("_TypeColor", 0);
        }
        // Follows the parent at -150 on x when flipped and at +225 (150 * 1.5) otherwise.
        transform.position = transform.parent.position + new Vector3(150 * (UniScrs.GetAnimFlipX(transform.parent.gameObject) ? -1 : 1.5f), 0);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        _material.SetInt("_TypeColor", 1);
        _count++;
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        _count--;
    }
}
