/// <summary>
/// Object, that provides interfaces to get access to level state and game actions
/// </summary>
public interface ILevelProvider
{
    /// <summary>
    /// Gives matchers and candies one access point to stats, scoring and goal state.
    /// </summary>
    LevelStats LevelStats { get; }
    IScoreActionsHub ActionsHub { get; }
    IGameStateController GameStateController { get; }
}
