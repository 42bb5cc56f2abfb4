/*
 * Base for window controllers. Initizalization must run before Show. Both Show overloads do
 * nothing, so calling the one a subclass doesn't override shows nothing.
 */
using UnityEngine;

public class BaseWindowController
{
	protected ILogicViewWindow logicView;
	protected Windows _type;

	/// <summary>
	/// Инициализация контролера
	/// </summary>
	public virtual void Initizalization(Windows type, ILogicViewWindow manager)
	{
	    logicView = manager;
		_type = type;
	}
	/// <summary>
	/// Показывает окно
	/// </summary>
	public virtual void Show()
	{
	}
    /// <summary>
    /// Параметры окна
    /// </summary>
    public virtual void Show(params object[] list)
    {
    }
}
