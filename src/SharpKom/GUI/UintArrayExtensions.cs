/*
 * Helper that returns the distinct values of a uint array.
 */
using System.Collections.Generic;
using System.Linq;

namespace SharpKom.GUI
{
	static class UintArrayExtensions
	{
		internal static uint[] Distinct(uint[] t)
		{
			var tempDic = new Dictionary<uint, uint>();
			foreach (uint i in t)
			{
				// Assigning by key never throws on a repeated value; a duplicate just overwrites
				// its own entry.
				tempDic[i] = i;
			}
			var tempList = new List<uint>(tempDic.Keys);
			return tempList.ToArray();
		}
	}
}
