/*
 * Window manager contract for initializing, showing and closing windows identified by the Windows
 * enum.
 */
using System;

public interface ILogicViewWindow {
    void Initizalization();

    void CloseCurrentWindow(Action callback = null);
    void CloseWindowByType(Windows type, Action callback = null, bool animate = true);
    void ShowWindow(Windows type, bool animate = true);
    /// <summary>
    /// Looks up the window registered under a type and returns it cast as the requested class.
    /// </summary>
    T GetClass<T>(Windows type);
}
