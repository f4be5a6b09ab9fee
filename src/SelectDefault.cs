/*
 * Gives UI focus to this object's Selectable when it starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectDefault : MonoBehaviour
{
    void Start()
    {
        GetComponent<Selectable>().Select();
    }
}
