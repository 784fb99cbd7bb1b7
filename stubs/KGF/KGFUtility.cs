// Stands in for KGF (Kolmich Game Framework): KGFUtility and the namespaces that the client's usings name.
using System.Collections.Generic;

public static class KGFUtility
{
	public static List<T> ToDynList<T>(T[] theArray)
	{
		return new List<T>(theArray);
	}
}

namespace KGFExtensions { static class Namespace { } }
namespace KGFGameData { static class Namespace { } }
namespace KGFMobile { static class Namespace { } }
namespace KGFUtils.Settings { static class Namespace { } }
