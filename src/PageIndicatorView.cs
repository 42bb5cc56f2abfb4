/*
 * Shows exactly one page marker, chosen from value in the range 0 to 1.
 */
using UnityEngine;

public class PageIndicatorView : MonoBehaviour
{
    [SerializeField] private GameObject[] pages;

    public void SetValue(float value)
    {
        for(int i = 0; i < pages.Length; i++)
        {
            pages[i].SetActive(false);
        }
        // Example with 5 pages: value 0.5 gives Mathf.Round(2.5) = 2, because .5 rounds to even,
        // so index 2. Value 1 gives 5, which is clamped to 4.
        int activeIndex = (int)Mathf.Clamp(Mathf.Round(pages.Length * value), 0, pages.Length - 1);
        pages[activeIndex].SetActive(true);
    }
}
