/// <summary>
/// A board cell: x is the row (0 at the bottom), y the column.
/// </summary>
public class CharVector2
{
	public int x;
	public int y;

	public CharVector2(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public static void Set(CharVector2 target, int x, int y)
	{
		target.x = x;
		target.y = y;
	}

	public static void Set(CharVector2 target, CharVector2 other)
	{
		Set(target, other.x, other.y);
	}
}
