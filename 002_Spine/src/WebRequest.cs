using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Form posts run as coroutines.
/// </summary>
public static class WebRequest
{
	/// <summary>
	/// Posts the items url-encoded to url; a failed post is logged and passed on like any other.
	/// </summary>
	public static IEnumerator Post(string url, List<PostItem> items, Action<WWW> callback)
	{
		var form = new StringBuilder();
		foreach (PostItem item in items)
		{
			if (form.Length > 0)
				form.Append('&');
			form.Append(Uri.EscapeDataString(item.Key)).Append('=').Append(Uri.EscapeDataString(item.Value == null ? string.Empty : item.Value.ToString()));
		}
		WWW www = new WWW(url, Encoding.UTF8.GetBytes(form.ToString()));
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
			Debug.Log("WebRequest: post to " + url + " failed: " + www.error);
		if (callback != null)
			callback(www);
	}
}
