/*
 * Star rating dialog: clicking a star lights it and every star before it. OK opens UrlToOpen only
 * for a five-star rating, and the dialog closes either way.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsScr : MonoBehaviour
{
    public GameObject[] Stars;
    public int Number;

    public string UrlToOpen;

    public Sprite[] StarImgs;

    GeneralScr _GeneralScr;
    // Start is called before the first frame update
    void Start()
    {
        _GeneralScr = GameObject.Find("GeneralObj").GetComponent<GeneralScr>();
    }

    /// <summary>
    /// The star number arrives as text; "3" lights stars 0 to 2 and sets stars 3 and 4 back to the
    /// unlit sprite.
    /// </summary>
    public void ClickStar(string num)
    {
        Number = int.Parse(num);
        for (int i = 0; i < 5; i++)
        {
            Stars[i].GetComponent<Image>().sprite = StarImgs[0];
            if (Number-1>=i)
            {
                Stars[i].GetComponent<Image>().sprite = StarImgs[1];
            }
        }
        _GeneralScr.PlaySound(25);
    }
    public void ClickOk()
    {
        _GeneralScr.PlaySound(25);
        if (Number == 5)
        {
            Application.OpenURL(UrlToOpen);
            Destroy(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
