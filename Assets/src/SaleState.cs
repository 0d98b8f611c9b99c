/// <summary>
/// Sale phases; NotInited is 0, so an unset field reads as not initialised.
/// </summary>
public enum SaleState
{
    NotInited,
    FirstInit,
    Active,
    LastChance,
    Disabled
}
