/// <summary>
/// Integer 2D pair; the float constructor truncates toward zero, so -1.7 becomes -1.
/// </summary>
public struct intVec2D
{
	public int x;
	public int y;

	public intVec2D(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public intVec2D(float x, float y)
	{
		this.x = (int)x;
		this.y = (int)y;
	}
}
