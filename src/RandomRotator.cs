/*
 * On every enable, sets a random whole-degree Z rotation from 0 to 359; the int overload of
 * Random.Range excludes its upper bound of 360.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomRotator : MonoBehaviour
{

    void OnEnable()
    {
        GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
    }
}
