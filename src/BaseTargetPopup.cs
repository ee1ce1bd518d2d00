/*
 * Base for popups that list the level's targets. CreateTargets builds one PartTargetShow per
 * target found in the level metadata. SetupLevelTargets fills those displays by index, optionally
 * with progress read from PartTarget objects in the scene. ClearLevelTargets removes them again on
 * close.
 */
using System;
using System.Collections.Generic;

public class BaseTargetPopup : BasePopup
{
    protected PartTargetShow[] _targets;
    protected List<Target>     _levelTargets;

    protected void CreateTargets()
    {
        _levelTargets = TargetTypesHelper.GetTargets(AppModel.LevelModel.Metadata);
        this.CreateGroup<PartTargetShow>(_levelTargets.Count);

        _targets = this.Body.GetComponentsInChildren<PartTargetShow>();
    }

    protected void SetupLevelTargets(bool withCurrent = false)
    {
        // Without withCurrent every target shows 0 progress. Indexing _targets by i requires
        // CreateTargets to have run first, so that both lists line up.
        var current = withCurrent ? this.GetCurrentTargetsValues() : new Dictionary<TargetType, Int32>();

        for (var i = 0; i < _levelTargets.Count; i++)
        {
            var targetShow = _targets[i];
            targetShow.SetupTargetInfo(_levelTargets[i], current.ContainsKey(_levelTargets[i].Type) ? current[_levelTargets[i].Type] : 0);
      		targetShow.Show();
        }
    }

    protected void ClearLevelTargets()
    {
        // The loop starts at 1, so the first display object stays and every later one is
        // destroyed.
        for (var i = 1; i < _targets.Length; i++)
        {
            UnityEngine.Object.Destroy(_targets[i].gameObject);
        }
    }

    protected Dictionary<TargetType, Int32> GetCurrentTargetsValues()
    {
        var targets = UnityEngine.Object.FindObjectsOfType<PartTarget>();
        var result  = new Dictionary<TargetType, Int32>();

        foreach (var target in targets)
        {
            var info = target.GetTargetInfo();
            // Dictionary.Add throws if two PartTarget objects report the same target type.
            result.Add(info.Key.Type, info.Value);
        }

        return result;
    }
}
