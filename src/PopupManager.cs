/*
 * Tracks open popups in order and gives each a panel depth of ten times its position, so later
 * popups draw above earlier ones. It pauses the game while pausing popups are open. Removing a
 * popup shifts the ones after it down one step, fires HideAction with the popup's name and may
 * lift the pause.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Класс, управляющий открытыми попапами
/// </summary>
public static class PopupManager {
    private const int DepthStep = 10;
    
    private static List<GameObject> _children;
    public static event Action<string> HideAction;
    
    private static int _pauseCounter = 0;

    public static void Add(GameObject popup, bool withPause = true) {
        if (_children == null) {
            _children = new List<GameObject>();
        }

        if (_children.Contains(popup)) {
            return;
        }
        if (withPause) {
            ++_pauseCounter;
            PauseController.Paused = true;
        }
            
        _children.Add(popup);
            
        SetDepth(popup, _children.Count);
    }

    public static void Remove(GameObject popup, bool withUnpause = true) {
        if (_children == null || !_children.Contains(popup)) {
            return;
        }

        var isFound = false;
		// Popups after the removed one move down a slot: with depths 10, 20 and 30, removing the
		// first sets it to 0 and the others to 10 and 20.
		for (var i = 0; i < _children.Count; i++) {
		    if (isFound) {
                SetDepth(_children[i], i);
                continue;
		    } 
				
            if (_children[i] != popup) continue;
            isFound = true;
            SetDepth(_children[i], 0);
        }
        
        _children.Remove(popup);
        
        if (HideAction != null) {
            HideAction(popup.name);
        }
        if (withUnpause) {
            --_pauseCounter;
            // The pause lifts when no pausing popup is counted or no popup is left. With one
            // pausing and one non-pausing popup open, closing the pausing one drops the counter to
            // 0 and unpauses.
            if ((_pauseCounter <= 0) || (_children.Count == 0)) {
                PauseController.Paused = false;
            }
        }
    }
    
    private static void SetDepth(GameObject popup, int index) {
        var depth = DepthStep * index;

        var panel = popup.GetComponent<UIPanel>();
        var panels = popup.GetComponentsInChildren<UIPanel>();
        
        panel.depth = depth;
        foreach (var panelItem in panels) {
            if (panelItem != panel) {
                // Nested panels keep their offset within a step: a child at 23 under a root moved
                // to 10 becomes 23 % 10 + 10 = 13.
                panelItem.depth = panelItem.depth % DepthStep + depth;
            }
        }
    }
}
