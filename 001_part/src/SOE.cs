namespace SOE
{
	static class Namespace
	{
	}
}
