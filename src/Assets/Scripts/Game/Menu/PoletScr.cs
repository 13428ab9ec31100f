using UnityEngine;

public class PoletScr : MonoBehaviour
{
    public int Side = 1;
    public float FloorY;
    Transform _transform;
    public Sprite _sprite;
    public Transform BloodFloor;
    // Start is called before the first frame update
    void Start()
    {
        // Integer Random.Range excludes the maximum, so x is 15000–19900 toward Side and y is
        // 10000.
        GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(150, 200) * Side, 100) * 100);
        _transform = transform;
    }

    // Update is called once per frame
    void Update()
    {
        if (_transform.position.y < FloorY)
        {
            // Destroy takes effect at the end of the frame, so _transform is still readable for
            // the decal below.
            Destroy(gameObject);
            if (BloodFloor!=null)
            {
                BloodFloor.GetComponent<PaintTest>().DrawDecal(_transform.position, _sprite.texture);
            }
        }
    }
}
