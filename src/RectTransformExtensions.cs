using UnityEngine;

public static class RectTransformExtensions
{
    static int CountCornersVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        // Corners are tested against the whole screen, so a camera with a smaller viewport rect
        // gives wrong answers.
        Rect screenBounds = new Rect(0f, 0f, Screen.width, Screen.height); // Screen space bounds (assumes camera renders across the entire screen)
        Vector3[] objectCorners = new Vector3[4];
        rectTransform.GetWorldCorners(objectCorners);

        int visibleCorners = 0;
        Vector3 tempScreenSpaceCorner; // Cached
        // The centre counts as a fifth point, so a rect larger than the screen, with all corners
        // outside, still reads as visible.
        Vector3 worldCentre = (objectCorners[2] + objectCorners[0]) * 0.5f;
        tempScreenSpaceCorner = camera.WorldToScreenPoint(worldCentre); // Transform world space position to screen space
        if (screenBounds.Contains(tempScreenSpaceCorner)) // If the centre is inside the screen
        {
            visibleCorners++;
        }

        for (var i = 0; i < objectCorners.Length; i++) // For each corner in rectTransform
        {
            tempScreenSpaceCorner = camera.WorldToScreenPoint(objectCorners[i]); // Transform world space position to screen space
            if (screenBounds.Contains(tempScreenSpaceCorner)) // If the corner is inside the screen
            {
                visibleCorners++;
            }
        }
        return visibleCorners;
    }

    static int CountCornersVisibleFrom(this RectTransform rectTransform, Camera camera, RectTransform clippingContainer) {
        // Get object corners
        Vector3[] objectCorners = new Vector3[4];
        rectTransform.GetWorldCorners(objectCorners);
        // Get container corners
        Vector3[] containerCorners = new Vector3[4];
        clippingContainer.GetWorldCorners(containerCorners);

        // Corner 0 is bottom-left and corner 2 is top-right, so the min and max give a positive
        // width and height.
        Vector3 containerMin = camera.WorldToScreenPoint(containerCorners[0]);
        Vector3 containerMax = camera.WorldToScreenPoint(containerCorners[2]);

        Rect containerRect = new Rect(containerMin.x, containerMin.y, containerMax.x - containerMin.x, containerMax.y - containerMin.y);

        int visibleCorners = 0;
        // The centre is not tested here, so an object that covers the container on all sides
        // counts as hidden.
        for (var i = 0; i < objectCorners.Length; i++) // For each corner in rectTransform
        {
            Vector3 tempScreenSpaceCorner = camera.WorldToScreenPoint(objectCorners[i]); // Transform world space position to screen space
            if (containerRect.Contains(tempScreenSpaceCorner)) // If the corner is inside the container
            {
                visibleCorners++;
            }
        }
        return visibleCorners;
    }

    public static bool IsFullyVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        // Four corners plus the centre give a maximum of five hits, so five means everything is on
        // screen.
        return CountCornersVisibleFrom(rectTransform, camera) == 5; // True if all 4 corners and the centre are visible
    }

    public static bool IsVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        return CountCornersVisibleFrom(rectTransform, camera) > 0; // True if any corners are visible
    }

    public static bool IsVisibleFrom(this RectTransform rectTransform, Camera camera, RectTransform clippingContainer)
    {
        return CountCornersVisibleFrom(rectTransform, camera, clippingContainer) > 0;
    }
}
