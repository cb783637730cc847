/// <summary>
/// Only Common, Rare and Epic enter the random pools; Free counts as always unlocked.
/// </summary>
public enum CharacterRarity
{
    Free,
    Common,
    Rare,
    Epic,
    Legendary
}
