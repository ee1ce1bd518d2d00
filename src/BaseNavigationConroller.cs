/*
 * Manages popups as a stack. Awake registers each direct child that has an IMatch3Popup under its
 * concrete type, then shows StartPopup. Showing a popup pushes it onto _openedPopus, and closing
 * pops or removes entries. Each change ends in OnTopPopupChanged, so the new top popup gets OnTop.
 * The last instance to run Awake becomes Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseNavigationConroller : MonoBehaviour, INavigationController
{
    /// <summary>
    /// Keyed by the concrete runtime type, so a lookup needs that exact class, not a base class or
    /// interface.
    /// </summary>
    private Dictionary<Type, GameObject> _popupObjectsByType = new Dictionary<Type, GameObject>();
    protected Stack<IMatch3Popup> _openedPopus = new Stack<IMatch3Popup>();

    public GameObject StartPopup;

    private static INavigationController _instance;
    public static INavigationController Instance => _instance;

    //------------------------------
    // UNITY CALLS
    //------------------------------

    protected virtual void Awake() {
        _instance = this;
        FindPopupsInChields();
        ShowStartPopup();
    }

    private void ShowStartPopup() {
        if (StartPopup == null) return;
        IMatch3Popup match3Popup = StartPopup.GetComponent<IMatch3Popup>();
        _openedPopus.Push(match3Popup);
        match3Popup.Show();
        OnTopPopupChanged();
    }

    private void FindPopupsInChields() {
        for (int i = 0; i < transform.childCount; i++) {
            Transform child = transform.GetChild(i);
            IMatch3Popup matc3Popup = child.GetComponent<IMatch3Popup>();
            if (matc3Popup != null) {
                // Two children with the same popup type make Add throw ArgumentException.
                _popupObjectsByType.Add(matc3Popup.GetType(), child.gameObject);
            }
        }
    }

    protected T GetPopupObject<T>() where T : IMatch3Popup {
        if (!_popupObjectsByType.ContainsKey(typeof(T))) {
            throw new ArgumentException($"Can't find popup with type {typeof(T)}");
        }

        return _popupObjectsByType[typeof(T)].GetComponent<T>();
    }

    public virtual void ShowPopup<T>(bool solo = false, params object[] options) where T : IMatch3Popup {
        // Solo first unwinds the stack to the nearest popup of type T. If one exists, it is shown
        // again with options and no new copy is pushed; otherwise the emptied stack gets a fresh
        // T.
        if (solo && CloseAllExceptInternal<T>(options)) {
            OnTopPopupChanged();
            return;
        }

        T instance = GetPopupObject<T>();
        _openedPopus.Push(instance);
        instance.Show(options);
        OnTopPopupChanged();
    }

    public virtual void CloseAllExcept<T>() where T : IMatch3Popup {
        CloseAllExceptInternal<T>();
        OnTopPopupChanged();
    }

    protected virtual bool CloseAllExceptInternal<T>(params object[] options) where T : IMatch3Popup {
        // Example: with stack A, B, C and C on top, closing all except A closes C, then B, and
        // shows A again. With no A on the stack, everything closes and the method returns false.
        while (_openedPopus.Count > 0) {
            IMatch3Popup popup = _openedPopus.Peek();
            if (popup is T) {
                popup.Show(options);
                return true;
            }

            _openedPopus.Pop();
            popup.Close();
        }

        return false;
    }

    public virtual void CloseSpecific<T>() where T : IMatch3Popup {
        // Popups of other types wait in backTo and are pushed back, which restores their original
        // order. Every T anywhere in the stack is closed.
        Stack<IMatch3Popup> backTo = new Stack<IMatch3Popup>();
        while (_openedPopus.Count > 0) {
            IMatch3Popup popup = _openedPopus.Pop();
            if (popup is T) {
                popup.Close();
            }
            else {
                backTo.Push(popup);
            }
        }

        while (backTo.Count > 0) {
            _openedPopus.Push(backTo.Pop());
        }

        OnTopPopupChanged();
    }

    public virtual void CloseTop() {
        if (_openedPopus.Count <= 0) {
            return;
        }

        IMatch3Popup popup = _openedPopus.Pop();
        popup.Close();
        OnTopPopupChanged();
    }

    protected virtual void OnTopPopupChanged() {
        if (_openedPopus.Count > 0) {
            _openedPopus.Peek().OnTop();
        }
    }
}
