/// <summary>
/// Named game states and events, plus the kinds of score a game can count.
/// </summary>
public enum GameStatuses
{
    None,
    Start,
    KillingStart,
    Rescued,
    Death,
    FirstObject,
    StarCollected,
    OutOfScreen,
    FoodFound,
    HurryUp,
    Game,
};


public enum ScoreTypes
{
    Snails,
    Hours,
    Stars
}
