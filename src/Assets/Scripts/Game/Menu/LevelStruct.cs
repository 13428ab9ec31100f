/*
 * Plain serializable level data, so Unity can edit and save it inside a component's fields.
 */
using UnityEngine;

[System.Serializable]
public class LevelStruct
{
    public Sprite LevelSprite;
    public int LangTextIndex;
    public int Cost;
    public string LevelName;
}
