using UnityEngine;

/// <summary>
/// Базовый класс для окон.
/// </summary>
public class BaseWindow : BaseWidget {
    protected override void Init() {
        Folder += "Windows/";
        base.Init();
    }

    public override void OnBackAction() {
    }
}
