// Stand-in for NGUI's event delegates and controls (EventDelegate, UIButton, UIToggle, UIProgressBar/UISlider, UIInput,
// UIGrid, UIScrollView, UICenterOnChild) and NGUITools: clicks run the delegate lists, grids lay their children out.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;

    public EventDelegate(Callback call) { mCallback = call; }

    public bool isValid { get { return mCallback != null; } }

    public void Clear() { mCallback = null; }

    public bool Execute()
    {
        if (mCallback == null) return false;
        mCallback();
        return true;
    }

    // Runs the list in order; a callback may add to or remove from it while it runs.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            var del = list[i];
            if (del != null)
            {
                try { del.Execute(); }
                catch (Exception ex) { Debug.LogException(ex); }
                if (i >= list.Count) break;
                if (list[i] != del) continue;
            }
            i++;
        }
    }

    /// <summary>
    /// A null list throws here when the loop starts. NGUI's Add instead logs a warning and returns
    /// null.
    /// </summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        foreach (var del in list)
            if (del != null && del.mCallback == callback) return del;
        var ed = new EventDelegate(callback);
        list.Add(ed);
        return ed;
    }
}

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
    public GameObject tweenTarget;

    public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    string mNormalSprite;

    // NGUI needs an enabled collider for a clickable button; one without a collider counts as enabled here.
    public override bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            var col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            var col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            else enabled = value;
        }
    }

    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            var sprite = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UISprite>();
            if (sprite != null) sprite.spriteName = value;
        }
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

public class UIToggle : UIWidgetContainer
{
    static readonly List<UIToggle> all = new List<UIToggle>();

    public static UIToggle current;

    public int group;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool mIsActive = true;
    bool mStarted;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone) Set(value);
        }
    }

    void OnEnable() { all.Add(this); }
    void OnDisable() { all.Remove(this); }

    void Start()
    {
        mStarted = true;
        mIsActive = !startsActive;
        Set(startsActive);
    }

    void OnClick()
    {
        if (enabled) value = !value;
    }

    /// <summary>
    /// Set only flips the state, clears the rest of the group and runs onChange here. NGUI's
    /// UIToggle also shows or hides its active sprite and plays its active animation.
    /// </summary>
    void Set(bool state)
    {
        if (mIsActive == state) return;
        if (state && group != 0)
            foreach (var t in all.ToArray())
                if (t != this && t.group == group) t.Set(false);
        mIsActive = state;
        var before = current;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = before; }
    }
}

public class UIProgressBar : UIWidgetContainer
{
    float mValue = 1f;

    /// <summary>
    /// Setting value only clamps and stores it here. NGUI's UIProgressBar also redraws the bar and
    /// runs its onChange delegates when the value changes.
    /// </summary>
    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar
{
}

public class UIInput : MonoBehaviour
{
    /// <summary>
    /// isSelected is only a stored flag here. In NGUI it tells whether this input is the current
    /// selection, and setting it selects or deselects the input.
    /// </summary>
    public bool isSelected { get; set; }
}

// Lays the active children out in rows (Horizontal) or columns (Vertical) of maxPerLine cells, from the grid's origin.
public class UIGrid : UIWidgetContainer
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    void Start() { Reposition(); }

    public void Reposition()
    {
        int x = 0, y = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            var t = transform.GetChild(i);
            if (!t.gameObject.activeSelf) continue;
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                y++;
            }
        }
    }
}

// Scrolling only moves the view, and nothing drags a scroll view here.
public class UIScrollView : MonoBehaviour
{
    public bool isDragging { get { return false; } }

    public void SetDragAmount(float x, float y, bool updateScrollbars) { }

    public void UpdateScrollbars(bool recalculateBounds) { }
}

public class UICenterOnChild : MonoBehaviour
{
    // Centering only moves the view.
    public void Recenter() { }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            var t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // Detached at once so the parent's child list no longer holds it, then destroyed at the end of the frame.
    public static void Destroy(UnityEngine.Object obj)
    {
        if (obj == null) return;
        var go = obj as GameObject;
        if (go != null) go.transform.SetParent(null, false);
        UnityEngine.Object.Destroy(obj);
    }
}
