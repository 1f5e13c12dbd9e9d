// Stand-in for the Prime31 plugin's namespace Prime31: Utils.logObject.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		/// <summary>Logs the object, or each item of a collection.</summary>
		public static void logObject(object obj)
		{
			IEnumerable items = obj as IEnumerable;
			if (items == null || obj is string)
			{
				Debug.Log(obj == null ? "null" : obj.ToString());
				return;
			}
			List<string> lines = new List<string>();
			foreach (object item in items)
			{
				lines.Add(item == null ? "null" : item.ToString());
			}
			Debug.Log("[" + string.Join(", ", lines.ToArray()) + "]");
		}
	}
}
