/*
 * Base for every GUI widget. Init loads a prefab from Resources at Folder plus Name (or ToString),
 * places a copy under the manager's MenuParent, and indexes its labels and buttons by name,
 * sending every stored button's click to OnClick. Show runs Init lazily, subscribes Translate to
 * language changes and either starts the animation controller or calls Open directly. Hide
 * unsubscribes and either animates out or calls Close. When a WidgetAnimationController exists,
 * its finished-show and finished-hide callbacks drive Open and Close. Destroy detaches the
 * handlers and drops the references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Базовый класс виджета. Частный случай окна.
/// </summary>
public abstract class BaseWidget : IWidget {
    protected WindowManager Manager;

    /// <summary>
    /// Subclass Init methods append their subfolder before calling base, giving for example
    /// Prefabs/GUI/Popups/.
    /// </summary>
    protected string Folder = "Prefabs/GUI/";
    protected string Name;

    protected GameObject Body;
    protected Dictionary<string, UIButton> Buttons;
    protected Dictionary<string, UILabel> Labels;

    protected EventDelegate OnClickHandler;

    private WidgetAnimationController _animationController;

    public BaseWidget() {
        Manager = WindowManager.Instance;
        OnClickHandler = new EventDelegate(OnClick);
    }

    protected virtual void Init() {
        // A non-null Name wins; otherwise the ToString result is used as the prefab file name.
        var prefab = Resources.Load(Folder + (Name ?? ToString()));
        if (prefab == null) {
            Debug.LogError("Prefab window is not found. The path 'Resources/" + Folder + (Name ?? ToString()) + "'");
            throw new Exception("Prefab window is not found. The path 'Resources/" + Folder + (Name ?? ToString()) + "'");
        }

        Body = NGUITools.AddChild(Manager.MenuParent, prefab as GameObject);
        Body.name = ToString();

        _animationController = Body.GetComponentInChildren<WidgetAnimationController>();
        if (_animationController != null) {
            // With a controller, Open and Close run when the animations finish instead of straight
            // from Show and Hide.
            _animationController.OnFinishedShow.Add(new EventDelegate(Open));
            _animationController.OnFinishedHide.Add(new EventDelegate(Close));
        }

        var labels = Body.GetComponentsInChildren<UILabel>();
        var buttons = Body.GetComponentsInChildren<UIButton>();

        if (labels != null) {
            Labels = new Dictionary<string, UILabel>();
            // Labels named "Label" are skipped; among the rest only the first of each name is kept.
            foreach (var lbl in labels.Where(label => label.name != "Label" && !Labels.ContainsKey(label.name))) {
                Labels.Add(lbl.name, lbl);
            }
        }

        // Only the first button of each name is stored and subscribed; a later button with the
        // same name gets no click handler.
        if (buttons == null) return;
        Buttons = new Dictionary<string, UIButton>();
        foreach (
            var btn in
                buttons.Where(
                    button => !Buttons.ContainsKey(button.name))) {
            Buttons.Add(btn.name, btn);
            btn.onClick.Add(OnClickHandler);
        }
    }

    /// <summary>Создает объекты в UI линейкой</summary>
    /// <param name="count"></param> Количество копий
    protected void CreateGroup<T>(int count) where T : MonoBehaviour {
        if (Body == null) {
            return;
        }

        CreateGroup<T>(Body, count);
    }

    /// <summary>
    /// Clones the first child component of type T count-1 times into its parent, names the copies 1
    /// to count-1 and the original 0, so count 3 yields children 0, 1 and 2. A count of 1 or less
    /// adds no copies. Each copy gets the original's scale, and a UICenterOnChild in the group is
    /// recentered.
    /// </summary>
    protected void CreateGroup<T>(GameObject body, int count) where T : MonoBehaviour {
        var foo = body.GetComponentInChildren<T>().gameObject;
        var group = foo.transform.parent.gameObject;
        var centerOfChild = group.GetComponentInChildren<UICenterOnChild>();

        var scale = foo.transform.localScale;
        for (var i = 1; i < count; i++) {
            var buf = NGUITools.AddChild(group, foo);
            buf.name = i.ToString();
            buf.transform.localScale = scale;
        }
        foo.name = "0";

        if (centerOfChild != null) {
            centerOfChild.Recenter();
        }
    }

    /// <summary>
    /// Builds the body ahead of time but leaves it inactive, so a later Show skips Init.
    /// </summary>
    public virtual void Prepare() {
        Init();
        Body.SetActive(false);
    }

    public virtual void Show() {
        if (Body == null) {
            Init();
        }
        Body.SetActive(true);

        // Translate runs once now, then on every LanguageChangeEvent until Hide or Destroy removes
        // it.
        Translate();
        EventsBus.AddEventListener(typeof(LanguageChangeEvent), Translate);

        if (_animationController != null) {
            _animationController.Show();
        } else {
            Open();
        }
    }

    protected virtual void Translate(IEvent @event = null) {}

    protected virtual void Open() {}

    protected virtual void OnClick() {}

    public virtual void Hide() {
        EventsBus.RemoveEventListener(Translate);
        if (_animationController != null) {
            _animationController.Hide();
        } else {
            Close();
        }
    }

    protected virtual void Close() {
        Body.SetActive(false);
    }

    /// <summary>
    /// Buttons and OnClickHandler are used without null checks, so Init must have run first.
    /// </summary>
    public virtual void Destroy() {
        EventsBus.RemoveEventListener(Translate);

        if (_animationController != null) {
            // Clearing these callbacks stops the controller from calling Open or Close on this
            // widget after it is destroyed.
            _animationController.OnFinishedShow = null;
            _animationController.OnFinishedHide = null;
        }

        foreach (var button in Buttons.Values) {
            button.onClick.Remove(OnClickHandler);
        }
        OnClickHandler.Clear();
        OnClickHandler = null;

        UnityEngine.Object.Destroy(Body);
        Buttons = null;
        Labels = null;
        Body = null;

        Manager = null;
    }

    public abstract void OnBackAction();
}
