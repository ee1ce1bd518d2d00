public interface ITask
{
    void Start(); // Метод вызывается вначале
    void Finished();// Метод вызывается в конце (после всех обновлений)
    void Update();
    bool IsDone { get; } // Возвращает закончена ли задача
}
