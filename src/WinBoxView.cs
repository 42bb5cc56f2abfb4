/*
 * Caches its own transform in Awake and lets callers tint the assigned SpriteRenderer.
 */
using UnityEngine;

public class WinBoxView : MonoBehaviour
{
    [SerializeField] SpriteRenderer sRender;
    public Transform mainTransform;
    
	void Awake()
	{
		mainTransform = transform;
	}

    public void SetColor(Color color)
    {
        sRender.color = color;
    }    
}
