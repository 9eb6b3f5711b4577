/// <summary>
/// Lists the measuring units for ingredient amounts: spoon, cup, bowl and piece.
/// </summary>
public enum IngredientUnit
{
	Spoon,
	Cup,
	Bowl,
	Piece
}
