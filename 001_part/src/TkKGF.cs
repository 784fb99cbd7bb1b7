namespace TkKGF
{
	static class Namespace
	{
	}
}
