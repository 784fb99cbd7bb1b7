// The start: does Unity's part (see README).
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
