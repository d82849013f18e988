/// <summary>
/// Selects a level's map layout and neighbour rule: a square grid or a honeycomb of offset hexagon
/// columns.
/// </summary>
public enum CharArrayType
{
	Square,
	Honeycomb
}
