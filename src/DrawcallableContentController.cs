/*
 * Turns UI graphics on and off as the attached VisibilityChecker reports the object entering or
 * leaving view. OnEnable subscribes to the checker and gathers the Image and RawImage components
 * on the object plus any extra behaviours set in the inspector. Start applies the checker's
 * current state, and later changes arrive through its event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a VisibilityChecker on the same object so the GetComponent in OnEnable finds one.
/// </summary>
[RequireComponent (typeof(VisibilityChecker))]
public class DrawcallableContentController : MonoBehaviour
{
    
    private VisibilityChecker _visibilityChecker;
    private List<Behaviour> _drawcallableComponents;
    /// <summary>
    /// Created on first use, so the list exists whichever method reaches it first.
    /// </summary>
    private List<Behaviour> DrawcallableComponents {
        get {
            if (_drawcallableComponents == null) {
                _drawcallableComponents = new List<Behaviour>();
            }
            return _drawcallableComponents;
        }
    }

    [SerializeField] private List<Behaviour> _additionalComponents;

    void OnEnable()
    {
        _visibilityChecker = _visibilityChecker != null ? _visibilityChecker : GetComponent<VisibilityChecker>();
        _visibilityChecker.OnChangeVisibility += OnChangeVisibility;
        
        drawcallableTypes.ForEach((Type type) => {
            Behaviour component = GetComponent(type) as Behaviour;
            if (component != null) {
                DrawcallableComponents.Add(component);
            }
        });
        
        _additionalComponents.ForEach((Behaviour component) => {
           if (component != null) {
               DrawcallableComponents.Add(component);
           }
        });
    }

    void Start()
    {
        // When both components start in the same frame, the checker still reports false here, so
        // the graphics begin disabled and are turned back on once its first Update finds the
        // object visible.
        OnChangeVisibility(_visibilityChecker.IsVisible);
    }

    void OnDisable()
    {
        if (_visibilityChecker != null) {
            _visibilityChecker.OnChangeVisibility -= OnChangeVisibility;
        }
    }

    void OnChangeVisibility(bool visible)
    {
        DrawcallableComponents.ForEach((Behaviour component) => { component.enabled = visible; });
    }

    /// <summary>
    /// Only these two graphic types are picked up automatically; other behaviours go in
    /// _additionalComponents.
    /// </summary>
    static List<Type> drawcallableTypes = new List<Type>()
    {
        typeof(Image),
        typeof(RawImage)
    };
    
}
