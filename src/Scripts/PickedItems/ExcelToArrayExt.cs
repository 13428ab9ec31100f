/*
 * Holds two inspector-editable strings, a path and a sheet name, and has no behavior of its own.
 */
using UnityEngine;

public class ExcelToArrayExt : MonoBehaviour
{
    public string ExcelPath = "";
    public string SheetName = "";
}
