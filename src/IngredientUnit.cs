/// <summary>
/// Four units with default values, Spoon 0 through Piece 3.
/// </summary>
public enum IngredientUnit
{
    Spoon,
    Cup,
    Bowl,
    Piece
}
