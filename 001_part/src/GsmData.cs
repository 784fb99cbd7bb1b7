namespace GsmData
{
	static class Namespace
	{
	}
}
