/*
 * Shows frames per second from a moving average that moves a tenth of the way toward each new
 * frame time.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowFps : MonoBehaviour
{
    public float deltaTime = 0.0f;
    private float fps;

    void Update()
    {
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        fps = 1.0f / deltaTime;
        GetComponent<Text>().text = fps.ToString("0");
    }
}
