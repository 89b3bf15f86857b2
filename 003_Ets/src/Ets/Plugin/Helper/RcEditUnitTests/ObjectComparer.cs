/*
 * Compares by reference identity, so RecursiveDump registers distinct but equal objects
 * separately.
 */
using System.Collections.Generic;

namespace Ets.Plugin.Helper.RcEditUnitTests
{
	class ObjectComparer : IEqualityComparer<object>
	{
		public bool Equals(object x, object y)
		{
			return object.ReferenceEquals(x, y);
		}

		public int GetHashCode(object obj)
		{
			return obj.GetHashCode();
		}
	}
}
