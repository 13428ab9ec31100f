/*
 * Makes sibling buttons act as exclusive tabs. Clicking one turns every sibling off and highlights
 * this one yellow. It also hides all panels under the first child of the grandparent, then shows
 * the panel at this button's sibling index.
 */
using UnityEngine;

public class ButtonToggle : MonoBehaviour
{
    public bool ToggleOn;
    public int index;
    GeneralScr _GeneralScr;
    void Start()
    {
        _GeneralScr = GameObject.Find("GeneralObj").GetComponent<GeneralScr>();
        // The sibling index links each button to the panel at the same index.
        index = transform.GetSiblingIndex();
        if (ToggleOn)
            Toggle(ToggleOn);
    }

    public void Toggle(bool isOn)
    {
        ToggleOn = isOn;
        if (ToggleOn )
            GetComponent<UnityEngine.UI.Image>().color = Color.yellow;
        else
            GetComponent<UnityEngine.UI.Image>().color = Color.white;
    }
    public void ToggleClick()
    {
        if (_GeneralScr.isSound)
            EazyTools.SoundManager.SoundManager.PlaySound(_GeneralScr.Sounds[25], 1f, true);

        for (int i = 0; i < transform.parent.childCount; i++)
        {
            transform.parent.GetChild(i).GetComponent<ButtonToggle>().Toggle(false);
        }
        // Panels are hidden up to the number of toggle buttons, so the panel container needs at
        // least that many children.
        for (int j = 0; j < transform.parent.childCount; j++)
        {
            transform.parent.parent.GetChild(0).GetChild(j).gameObject.SetActive(false);
        }
        Toggle(true);
        transform.parent.parent.GetChild(0).GetChild(index).gameObject.SetActive(ToggleOn);
    }
}
