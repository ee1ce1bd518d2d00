/// <summary>
/// A candy with no colour that reports itself as not matchable.
/// </summary>
public class UncoloredCandy : BaseCandy
 {
	public override bool IsMatchable 
	{
		get { return false; }
	}
}
