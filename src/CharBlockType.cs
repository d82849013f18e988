/// <summary>
/// Names the shape of a single letter cell: square or hexagon.
/// </summary>
public enum CharBlockType
{
	Square,
	Hexagon
}
