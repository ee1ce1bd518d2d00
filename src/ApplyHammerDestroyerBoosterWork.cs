/*
 * Plays the destroyer hammer at the targeted cell and starts the hammer sound as soon as the work
 * is built. The effect's hit signal spawns a hit particle at the cell, and its removal signal ends
 * the work.
 */
using UnityEngine;

public class ApplyHammerDestroyerBoosterWork : BaseFieldWork
{
    private GameObject _hammer;
    private Vector3 _targetPos;
    public ApplyHammerDestroyerBoosterWork(ICandyFieldView fieldView, RemoveCandyBoosterCommand command) : base(fieldView, command)
    {
        _hammer = Object.Instantiate(Resources.Load("Prefabs/Models/HammerDestroyer")) as GameObject;
        _targetPos = GameFieldHelper.IndexToWorld(command.Index, _fieldView.FieldDimensions);
        _hammer.transform.position = _targetPos;

        var effect = _hammer.GetComponentInChildren<HammerEffect>();
        effect.OnCandyRemovedPoint += OnCandyRemovedPoint;
        effect.OnCandyHitPoint += OnCandyHitPoint;

        GameSoundsManager.PlayHammerDestroyerEffect();
    }

    private void OnCandyHitPoint()
    {
        EffectsManager.PlayEffect("HammerHitEffect", _targetPos);
    }
    
    /// <summary>
    /// Both handlers are detached here because completion ends this work's interest in the effect,
    /// so a hit signal arriving afterwards is ignored.
    /// </summary>
    private void OnCandyRemovedPoint()
    {
        _isDone = true;

        _hammer.GetComponentInChildren<HammerEffect>().OnCandyRemovedPoint -= OnCandyRemovedPoint;
        _hammer.GetComponentInChildren<HammerEffect>().OnCandyHitPoint -= OnCandyHitPoint;
    }
}
