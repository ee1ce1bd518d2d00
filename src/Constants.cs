/*
 * Integer codes for order targets, filler border shapes and level target kinds. OrderTypesBinary
 * numbers its codes from 0 to 24 with no gap, while TargetType gives each member an explicit value
 * out of declaration order.
 */
using UnityEngine;

/// <summary>
/// Various game constants
/// </summary>
public static class OrderTypesBinary
{
    /// <summary>
    /// COLOR_ANY takes 0, so the six colors use 1 to 6, one above their position in CandyColors
    /// (red is 0 there and 1 here).
    /// </summary>
    public const int COLOR_ANY = 0;
    public const int COLOR_RED = 1;
    public const int COLOR_BLUE = 2;
    public const int COLOR_GREEN = 3;
    public const int COLOR_PURPLE = 4;
    public const int COLOR_YELLOW = 5;
    public const int COLOR_ORANGE = 6;
    public const int TWIST = 7;
    public const int BEAR = 8;
    public const int JOKER = 9;

    /// <summary>
    /// Codes 10 to 15 give each unordered pair of twist, bear and joker exactly one value,
    /// including the same-item pairs.
    /// </summary>
    public const int TWIST_TWIST = 10;
    public const int TWIST_BEAR = 11;
    public const int TWIST_JOKER = 12;

    public const int BEAR_BEAR = 13;
    public const int BEAR_JOKER = 14;

    public const int JOKER_JOKER = 15;

    public const int BEE = 16;
    public const int BEE_BEE = 17;
    public const int BEE_TWIST = 18;
    public const int BEE_BEAR = 19;
    public const int BEE_JOCKER = 20;

    public const int BOW = 21;
    public const int BOMB = 22;

    public const int CLAMBER = 23;

    public const int UNCOLORED = 24;
}

public enum FillerBorderStatus
{
    None,
    VerticalLine,
    HorizontalLine,
    CornerOuter,
    ConerInner,
}

/// <summary>
/// Target spendings during gameplay
/// </summary>
public enum TargetType
{
    /// <summary>
    /// Values are explicit, e.g. Time 41 and Clamber 0, so reordering members changes nothing, but
    /// editing a number changes which target that integer means; 16 and 37 to 39 are unused.
    /// </summary>
    Time = 41 ,
    Turn = 40 ,
    Score = 15 ,
    Jelly = 8 ,
    JellyStars = 9,
    Locks = 6,
    Ice = 4 ,
    Gum = 5 ,
    Popcorn = 3,
    Filler = 12 ,
    Filler2 = 13,
    Filler3 = 14,
    Watermelon = 1,
    Blackberry = 2,
    RedCandy = 17,
    BlueCandy = 18,
    GreenCandy = 19,
    PurpleCandy = 20,
    YellowCandy = 21,
    OrangeCandy = 22,
    Twist = 23,
    Bear = 24,
    Jocker = 25,
    TwistTwist = 27,
    TwistJocker = 28,
    TwistBear = 29,
    BearBear = 30,
    BearJocker = 31,
    JockerJocker = 32,
    Bee = 26,
    BeeBee = 33,
    BeeTwist = 34,
    BeeCross = 35,
    BeeJocker = 36,
    Bow = 10,
    Bomb = 11,
    Clamber = 0,
    Uncolored = 7,
}
