/// <summary>
/// Gives each kind of level item a fixed code from 1 to 15, so the default value 0 names none.
/// </summary>
public enum LevelSymbol 
{
    Count = 1,
    IceCake=2,
    Boss=3,
    IceCube=4,
    CookieKid=5,
    IceBag=6,
    Popsicle=7,
    Yogurt=8,
    Yeti=9,
    Candybag=10,
    Float=11,
    SmallYeti=12,
    MovingObject=13,
    Pretzel=14,
    SpreadJam=15,
}
