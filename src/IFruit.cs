/// <summary>
/// Marks the fruit candies that are collected in baskets.
/// </summary>
public interface IFruit : ICandy
{
}
