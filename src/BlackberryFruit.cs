/// <summary>
/// Fruit with no behaviour of its own beyond BaseFruit's flags.
/// </summary>
public class BlackberryFruit : BaseFruit
{
}
