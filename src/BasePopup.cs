/*
 * Loads a popup prefab from the Popups subfolder and plays open and close sounds. Showing
 * registers the body with PopupManager, which stacks it and may pause the game. Close and Destroy
 * unregister it, and Back asks the window manager to hide this popup type.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Базовый класс для попапов.
/// </summary>
public class BasePopup : BaseWidget
{
    protected override void Init()
    {
        Folder += "Popups/";
        base.Init();
    }

    /// <summary>
    /// Subclasses return false for popups that should not pause; the same value goes to both Add
    /// and Remove, so the pause counter rises and falls together.
    /// </summary>
    protected virtual bool IsPausable {
        get { return true; }
    }

    public override void Show()
    {
        base.Show();

        PopupManager.Add(Body, IsPausable);
        GUISoundManager.PlayOpenWindowEffect();
    }

    public override void OnBackAction()
    {
        Manager.HideWidget(GetType());
    }

    public override void Hide()
    {
        base.Hide();
        GUISoundManager.PlayCloseWindowEffect();
    }

    protected override void Close()
    {
        PopupManager.Remove(Body, IsPausable);
        base.Close();
    }

    public override void Destroy() {
        PopupManager.Remove(Body, IsPausable);
        base.Destroy();
    }
}
