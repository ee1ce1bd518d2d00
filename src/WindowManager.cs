/*
 * Lazily created singleton that loads the UIRoot prefab and owns every window and widget, caching
 * one instance per type. At most one window is current: opening another hides it and can push its
 * type onto a static history that OpenPrevious pops. Widgets shown on top go into a list whose
 * last entry gets the Escape key before the current window, and the scene's EventSystem is
 * disabled while any are shown. Update raises OnUpdateEvent each frame.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

/// <summary>
/// Класс, управляющий окнами и анимациями виджетов.
/// </summary>
public class WindowManager : MonoBehaviour {
    private static WindowManager _instance;
    
    private Dictionary<Type, IWidget> _widgets;
    private List<IWidget> _showedWidgets;
    /// <summary>
    /// Static, so the window history outlives any single manager instance.
    /// </summary>
    private static List<Type> _previousWindows;
    
    public static WindowManager Instance {
        get {
            // The first access builds the GUI root; AddComponent runs Awake, which sets MenuParent
            // and the collections before the instance is returned.
            return _instance ?? (_instance = CreateGUIRoot());
        }
    }
    
    public IWidget CurrentWindow { get; private set; }
    public GameObject MenuParent { get; private set; }
    public event Action OnUpdateEvent;

    private static WindowManager CreateGUIRoot() {
        var prefabWindows = Resources.Load("Prefabs/GUI/UIRoot");
        if (prefabWindows == null) {
            Debug.LogError("Prefab UIRoot is not found. The path 'Resources/Prefabs/GUI'");
            throw new Exception("Prefab UIRoot is not found. The path 'Resources/Prefabs/GUI'");
        }

        var root = (Instantiate(prefabWindows) as GameObject).GetComponent<UIRoot>();
        root.name = "UIRoot";

        root.minimumHeight = root.maximumHeight = GUIResolution.ResetHeight();

        return root.gameObject.AddComponent<WindowManager>();
    }

    void Awake() {
        MenuParent = GetComponentInChildren<UICamera>().gameObject;
        _widgets = new Dictionary<Type, IWidget>();
        _showedWidgets = new List<IWidget>();
        if (_previousWindows == null) {
            _previousWindows = new List<Type>();
        }
    }

    private void OnDestroy() {
        // Destroys each cached widget; the static history is left as it is.
        foreach (var widget in _widgets.Values)
            widget.Destroy();

        CurrentWindow = null;
        MenuParent = null;
        _widgets = null;
        _instance = null;
    }
    
    void Update() {
        if (OnUpdateEvent != null) {
            OnUpdateEvent();
        }
        ProcessAndroidBackKey();
    }

    private void ProcessAndroidBackKey() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (_showedWidgets.Count > 0) {
                // The most recently shown widget handles Back before the current window.
                _showedWidgets[_showedWidgets.Count - 1].OnBackAction();
            } else if (CurrentWindow != null) {
                CurrentWindow.OnBackAction();
            }
        }
    }

    public void OpenWindow<T>() where T : BaseWindow {
        Open(typeof(T));
    }
    
    public void OpenWindow(string className, bool isSave)
    {
        // Type.GetType needs an assembly-qualified name unless the type is in the calling assembly
        // or mscorlib.
        Open(Type.GetType(className), isSave);
    }
    
    private void Open(Type key, bool isSave = true) {
        if (CurrentWindow != null) {
            if (isSave) {
                // Only the type is recorded; reopening it reuses the cached instance from
                // _widgets.
                _previousWindows.Add(CurrentWindow.GetType());
            }
            CurrentWindow.Hide();
        }

        if (!_widgets.ContainsKey(key)) {
            _widgets.Add(key, Activator.CreateInstance(key) as BaseWindow);
        }

        CurrentWindow = _widgets[key];
        CurrentWindow.Show();
    }
    
    public void PrepareWindow<T>() where T : BaseWindow {
        PrepareWindow(typeof(T));
    }
    
    public void PrepareWindow(string className) {
        PrepareWindow(Type.GetType(className));
    }
    
    public void PrepareWindow(Type key) {
        if (!_widgets.ContainsKey(key)) {
            var item = Activator.CreateInstance(key) as BaseWindow;
            _widgets.Add(key, item);
            // Prepared windows are cached hidden, so a later Open shows them without loading the
            // prefab again.
            item.Prepare();
        }
    }

    public bool OpenPrevious() {
        if (_previousWindows == null || _previousWindows.Count == 0) {
            return false;
        }

        var windowType = _previousWindows[_previousWindows.Count - 1];
        // Removes the last entry, even when the same type repeats earlier.
        _previousWindows.RemoveAt(_previousWindows.Count - 1);
        // Passing isSave false keeps the window being left out of the history, so repeated calls
        // keep walking back.
        Open(windowType, false);
        return true;
    }

    /// <summary>
    /// Отобразить виджет
    /// </summary>
    /// <typeparam name="T">Тип виждета</typeparam>
    public void ShowWidget<T>() where T : IWidget {
        ShowWidget(typeof(T));
    }
    
    public void ShowWidget(Type key) {
        if (!_widgets.ContainsKey(key)) {
            _widgets.Add(key, Activator.CreateInstance(key) as IWidget);
        }

        _widgets[key].Show();
        // Showing a widget that is already shown lists it again, and HideWidget removes only one
        // entry.
        _showedWidgets.Add(_widgets[key]);
        // Only the first shown widget disables the EventSystem; for later ones it is already off.
        if (_showedWidgets.Count == 1) {
            var eventSystem = FindObjectOfType<EventSystem>();
            if (eventSystem) {
                eventSystem.enabled = false;
            }
        }
    }

    /// <summary>
    /// Скрыть виджет
    /// </summary>
    /// <typeparam name="T">Тип виждета</typeparam>
    public void HideWidget<T>() where T : IWidget {
        HideWidget(typeof(T));
    }

    public void HideWidget(Type key) {
        if (!_widgets.ContainsKey(key)) {
            return;
        }
        // The widget leaves the list before Hide, so Back no longer reaches it while it animates
        // out.
        _showedWidgets.Remove(_widgets[key]);
        _widgets[key].Hide();

        // Input is turned back on once no widget stays shown.
        var eventSystem = FindObjectOfType<EventSystem>();
        if (eventSystem && _showedWidgets.Count == 0) {
            eventSystem.enabled = true;
        }
    }

    /// <summary>
    /// Проверяет отображается ли на экране виджет
    /// </summary>
    /// <typeparam name="T">Тип виджета</typeparam>
    public bool IsWidgedShowed<T>() where T : IWidget {
        return IsWidgedShowed(typeof(T));
    }
    
    public bool IsWidgedShowed(Type key) {
        // Matches by exact runtime type.
        return _showedWidgets.Find(widget => key == widget.GetType()) != null;
    }
}
