/// <summary>
/// All possible candy colors in game
/// </summary>
public enum CandyColors
{
    Red,    //0
    Blue,   //1
    Green,  //2
    Violet, //3
    Yellow, //4
    Orange, //5
}
