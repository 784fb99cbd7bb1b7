//地图格子坐标
public struct UnitPt
{
	public int x;
	public int y;

	public UnitPt(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public static bool operator ==(UnitPt a, UnitPt b)
	{
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(UnitPt a, UnitPt b)
	{
		return !(a == b);
	}

	public override bool Equals(object obj)
	{
		return obj is UnitPt && this == (UnitPt)obj;
	}

	/// <summary>
	/// The hash is x * 1000 + y, so (0, 1000) and (1, 0) collide; Equals still tells them apart.
	/// </summary>
	public override int GetHashCode()
	{
		return x * 1000 + y;
	}
}
