/*
 * Cell view that stores a level number set through InitLeveledCell, with an empty hook that
 * subclasses can override for when the top level is destroyed.
 */
using UnityEngine;

public class BaseLeveledCellView : BaseCellView {
    protected int _currentLevel;

    public int CurrentLevel {
        get {
            return _currentLevel;
        }
    }

    public virtual void InitLeveledCell(int currentLevel) {
        _currentLevel = currentLevel;
    }

    public virtual void OnTopLevelDestroyed() {
    }
}
