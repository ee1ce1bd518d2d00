/// <summary>
/// Index into LevelMetadata.Ingredients: Black is the blackberry, White the watermelon.
/// </summary>
public enum IngredientColor
{
    Black,
    White
}
