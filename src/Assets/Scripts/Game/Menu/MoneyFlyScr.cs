using UnityEngine;

public class MoneyFlyScr : MonoBehaviour
{
    public float Speed = 3;
    public float LifeTime = 1;
    Transform _transform;
    // Start is called before the first frame update
    void Start()
    {
        // Destroys itself after LifeTime seconds.
        Invoke("Destroy", LifeTime);
        _transform = transform;
    }
    void Destroy()
    {
        Destroy(gameObject);
    }


    // Update is called once per frame
    void Update()
    {
        // Speed is scaled by deltaTime*60, so it means units per frame at 60 fps; Speed 3 moves
        // 180 units per second.
        _transform.position += new Vector3(0, Speed * Time.deltaTime * 60, 0);
    }
}
