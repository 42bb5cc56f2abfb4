/*
 * Round-trips text through Base64 using UTF-8 bytes, so FromBase64String undoes ToBase64String;
 * input that is not valid Base64 throws.
 */
using UnityEngine;
using System.Text;
using System;

public class Converter {

	public static string ToBase64String(string str)
	{
		var bytes = Encoding.UTF8.GetBytes(str);
		return Convert.ToBase64String(bytes);
	}

	public static string FromBase64String(string str)
	{
		var bytes = Convert.FromBase64String(str);
		return Encoding.UTF8.GetString(bytes);
	}
}
