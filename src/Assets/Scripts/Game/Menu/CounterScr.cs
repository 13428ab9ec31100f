/*
 * Counts a label up from 0 toward TargetNumber, a step of TargetNumber/60 (at least 1) per frame,
 * never past it.
 */
using TMPro;
using UnityEngine;

public class CounterScr : MonoBehaviour
{
    public float TargetNumber;
    float Number;

    void Update()
    {
        if (Number < TargetNumber)
        {
            Number = Mathf.Min(Number + Mathf.Max(1, TargetNumber / 60), TargetNumber);
        }
        GetComponent<TextMeshProUGUI>().text = ((int)Number).ToString();
    }
}
