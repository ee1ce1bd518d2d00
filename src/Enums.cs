/// <summary>
/// Game-wide enumerations for boosters, layouts, game modes and states, mail items, slot contents
/// and input handling. Most use default sequential values, while MailItemType and SlotsItmes set
/// explicit numbers.
/// </summary>
public enum Boosters
{
    Mixer,       //0
    Manipulator, //1
    Retake,      //2
    Hive,        //3
    Time,        //4
    Moves,       //5
}

public enum ContentLocation
{
    Internal,
    External,
}

public enum Disposition
{
    Vertical,
    Horisontal,
}

public enum Layout
{
    _2X3,
    _3X4,
    _3X5,
    _9X16,
    _10X16
}

public enum GameMode
{
    Classic,
    DropDown,
    LightUp,
    Order,
    Universal
}

public enum DeferredActions
{
    Remove,
    Publish,
}

public enum GameState
{
    Playing,
    Win,
    Loose
}

public enum GuiAnimationType
{
    Show,
    Hide
}

public enum LevelDifficulty
{
    Normal,
    Hard,
    VeryHard
}

public enum AudioPlayMode
{
    ForcePlay,
    SingleClip,
    HalfLapping
}

public enum MailItemType
{
    Undefined,

    Life,
    DailyBonus,

    /// <summary>
    /// Award jumps to 10, so 3 to 9 name no item; Undefined is 0 and is the default value.
    /// </summary>
    Award = 10,
}

public enum MoneySet
{
    coins1,
    coins2,
    coins3,
    coins4,
}

public enum SlotsItmes
{
    /// <summary>
    /// Empty is -1 so it stays apart from every real slot value, which start at Candy 0; most codes
    /// step by ten, and the filler well variants sit at 50, 100, 110 and 120, out of declaration
    /// order.
    /// </summary>
    Empty = -1,

    // CellFlags consts from level ID
    Candy = 0,
    Bomb = 10,
    TwistVertical = 20,
    TwistHorisontal = 30,
    Cross = 40,
    FillerWell = 50, // 50
    FillerWell2 = 100, 
    FillerWell3 = 110, // 110
    FillerWellPopcorn = 120,
    Clamber = 60,
    Bee = 70,
    Fruits = 80,
    Jocker = 90,
    Uncolored = 91,     // Layout Visible
    Trash = 99         // Layout Visible
}

public enum SpawnElementsMode
{
    RemovedItems,
    PlayerMoves
}

public enum TouchContolType 
{
    Candy, 
    Booster
}

public enum ViewState
{
    Idle,
    TasksPlaying,
}
