using TMPro;
using UnityEngine;

public class MoneyScr : MonoBehaviour
{
    GameObject General;
    // Start is called before the first frame update
    void Start()
    {
        General = GameObject.Find("GeneralObj");
    }

    // Update is called once per frame
    void Update()
    {
        // Rewritten every frame, so the label follows any change to Money without a notification.
        transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = General.GetComponent<GeneralScr>().Money.ToString();
    }
}
