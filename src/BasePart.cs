using UnityEngine;

/// <summary>
/// Базовый класс для окон.
/// </summary>
public class BasePart : BaseWidget {
    protected override void Init() {
        // Appended before base.Init, which loads the prefab from Folder plus the name.
        Folder += "Parts/";
        base.Init();
    }

    /// <summary>
    /// Back key does nothing for parts.
    /// </summary>
    public override void OnBackAction() {
    }
}
