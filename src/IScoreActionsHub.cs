public interface IScoreActionsHub
{
    int Score { get; }
    /// <summary>
    /// Вызывается в момент удаления конфеты с поля в ходе матчей и активации бонусов
    /// </summary>
    /// <param name="candy">Удаляемый элемент</param>
    /// <param name="scoreFactorForRegular">
    /// Дополнительный множитель для регулярных конфет, потребность в котроом возникла для
    /// активированных джокера и бомбы
    /// </param>
    /// <returns>Сколько очков отаётся начислить</returns>
    int OnCandyRemoved(ICandy candy, float scoreFactorForRegular = 1f);
    /// <summary>
    /// Each On method returns the points to award for that event.
    /// </summary>
    int OnFruitCollected(IFruit fruit);
    int OnCellRemoved(ICell cell);
    int OnCellSpawned(ICell cell);
    int OnBonusTwistCreated();
    /// <summary>
    /// Scores the end-of-level bonus from the number of free cells and the count of winning twists.
    /// </summary>
    int FinishTwistFreeCellsBonus(int cellsCount, int totalWinTwists);
    void ResetScoreMultiplier();
    /// <summary>
    /// Multiplier for a whole match; ResetScoreMultiplier clears the running multiplier.
    /// </summary>
    float GetCandiesMatchedScoreFactor(ICombinationInfo match);
}
