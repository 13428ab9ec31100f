/*
 * Holds an inspector-set array of GameObjects for other scripts to read.
 */
using UnityEngine;

public class GetChilds : MonoBehaviour
{
    public GameObject[] Childs;
}
