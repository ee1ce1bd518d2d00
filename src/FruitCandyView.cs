/// <summary>
/// Candy view that only adds a fruit kind, blackberry or watermelon, to the base candy.
/// </summary>
public class FruitCandyView : BaseCandyView {
	public enum FruitType {
		Blackberry,
		Watermelon
	}

	public FruitType Type;
}
