/// <summary>
/// Places every candy waiting in the field's spawn queue into the model and updates the affected
/// cells' state indexes. It then empties the queue, pushes one spawn command for all of them and
/// hands over to the moving state.
/// </summary>
public class FillingCandiesState : BaseCandyFieldState
{
    public FillingCandiesState(ICandyField field, ILevelProvider levelProvider)
        : base(field, levelProvider)
    { }

    public override ICandyFieldState ProcessState()
    {
        SpawnSpecialCandies();
        return new MovingCandyFieldState(_field, _levelProvider);
    }

    private void SpawnSpecialCandies()
    {
        if (_field.SpawnCandyQueue.Count > 0)
        {
            var spawnCommands = new SpawnCandiesCommand();
            foreach (var candySpawnInfo in _field.SpawnCandyQueue)
            {
                _field.Candies[candySpawnInfo.CandyIndex] = candySpawnInfo.Candy;
                spawnCommands.Add(candySpawnInfo);
                UpdateCellsStateIndexes(candySpawnInfo.CandyIndex);
            }
            _field.SpawnCandyQueue.Clear();
            CommandsQueue.Instance.Push(spawnCommands);
        }
    }
}
