/*
 * Wraps Unity's PlayerPrefs as a static key-value store. The typed getters return a caller default
 * when a key is missing. Every typed setter writes and then calls PlayerPrefs.Save at once, while
 * the array setters save only when PlayerPrefsX reports success. Vector3 and Color values are
 * split into one float key per component with fixed suffixes, and their Has checks require every
 * component key. The nested _PrefixVar binds a key prefix to one getter/setter pair so callers can
 * index a family of related keys by a short suffix, and the _PrefixVar factories wire each
 * supported type to the matching static methods.
 */
using UnityEngine;
using System;

public class AEDatabase : MonoBehaviour
{
	/// <summary>
	/// An instance built with only a constructor has null getValue and setValue, so the indexer
	/// works only after both are assigned, as the factories below do.
	/// </summary>
	public class _PrefixVar<T>
	{
		public delegate T GetValue (string name, T defaultValue);
		public delegate void SetValue (string name, T value);
		public delegate bool HasValue (string name);
		
		public T defaultValue;
		public GetValue getValue;
		public SetValue setValue;
		/// <summary>
		/// Defaults to a single-key check; the Vector3 and Color factories replace it because their
		/// data lives under several suffixed keys, so a plain HasKey on the bare key would find
		/// nothing.
		/// </summary>
		public HasValue hasValue = AEDatabase.HasKey;
		
		public _PrefixVar (string p)
		{
			// The prefix includes the full type name, e.g. _PrefixVarInt("score") gives
			// "db-System.Int32-strscore", so the same name under different types never collides.
			this.prefix = "db-" + typeof(T).ToString () + "-str" + p;
		}
		
		/// <summary>
		/// Without this overload defaultValue stays default(T): 0, false, null for string, or an
		/// all-zero Vector3 or Color.
		/// </summary>
		public _PrefixVar (string p, T defValue)
		{
			this.prefix = "db-" + typeof(T).ToString () + "-str" + p;
			this.defaultValue = defValue;
		}

		public string prefix {get;private set;}
		
		public bool Exists (string varName)
		{
			return this.hasValue (this.prefix + varName);
		}

		/// <summary>
		/// Reads and writes prefix + varName; continuing the example, ["level3"] addresses
		/// "db-System.Int32-strscorelevel3", and a missing key yields defaultValue.
		/// </summary>
		public T this [string varName] {
			get {
				return this.getValue (this.prefix + varName, this.defaultValue);
			}
			set {
				this.setValue (this.prefix + varName, value);
			}
		}
	}
	
	public static void ClearDatabase ()
	{
		// Removes every PlayerPrefs key, including ones not written through this class.
		PlayerPrefs.DeleteAll ();
	}

	public static bool HasKey (string name)
	{
		return PlayerPrefs.HasKey (name);
	}

	#region Get Value
	public static bool GetBool (string name, bool defaultValue = false)
	{
		// Bools are stored as ints 1 or 0; on read any nonzero int counts as true, and the default
		// is converted the same way for the missing-key case.
		return Convert.ToBoolean (PlayerPrefs.GetInt (name, Convert.ToInt32 (defaultValue)));
	}

	public static int GetInt (string name, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt (name, defaultValue);
	}

	public static bool HasVector3(string name){
		return PlayerPrefs.HasKey (name + "__v3__x") && PlayerPrefs.HasKey (name + "__v3__y") && PlayerPrefs.HasKey (name + "__v3__z");
	}

	public static Vector3 GetVector3 (string name, Vector3 defaultValue)
	{
		// Starts from the default so a partly stored vector, with any component key missing,
		// returns the default unchanged rather than a mix of stored and default parts.
		Vector3 v = defaultValue;
		
		if (HasVector3(name)) {
			v.x = PlayerPrefs.GetFloat (name + "__v3__x");
			v.y = PlayerPrefs.GetFloat (name + "__v3__y");
			v.z = PlayerPrefs.GetFloat (name + "__v3__z");
		}

		return v;
	}

	public static bool HasColor(string name){
		return PlayerPrefs.HasKey (name + "__color__r") && PlayerPrefs.HasKey (name + "__color__g") &&
		PlayerPrefs.HasKey (name + "__color__b") && PlayerPrefs.HasKey (name + "__color__a");
	}


	public static Color GetColor (string name, Color defaultValue)
	{
		// Same all-or-nothing rule as GetVector3, across the four channel keys.
		Color v = defaultValue;
		
		if (HasColor(name)) {
			v.r =PlayerPrefs.GetFloat (name + "__color__r");
			v.g =PlayerPrefs.GetFloat (name + "__color__g");
			v.b =PlayerPrefs.GetFloat (name + "__color__b");
			v.a = PlayerPrefs.GetFloat (name + "__color__a");
		}
		
		return v;
	}

	public static float GetFloat (string name, float defaultValue = 0)
	{
		return PlayerPrefs.GetFloat (name, defaultValue);
	}
	
	public static string GetString (string name, string defaultValue = "")
	{
		return PlayerPrefs.GetString (name, defaultValue);
	}
	
	public static bool[] GetBoolArray(string name)
	{
		// Unlike the scalar getters this takes no default; the result comes entirely from
		// PlayerPrefsX.
		return PlayerPrefsX.GetBoolArray (name);
	}
	
	public static string[] GetStringArray(string name)
	{
		return PlayerPrefsX.GetStringArray (name);
	}
	
	public static int[] GetIntArray(string name)
	{
		return PlayerPrefsX.GetIntArray (name);
	}
	#endregion
	
	#region Set Value
	public static void SetBool (string name, bool value)
	{
		// Save follows each write, so writing many values in a row costs one disk flush per value.
		PlayerPrefs.SetInt (name, Convert.ToInt32 (value));
		PlayerPrefs.Save ();
	}

	public static void SetInt (string name, int value)
	{
		PlayerPrefs.SetInt (name, value);
		PlayerPrefs.Save ();
	}

	public static void SetVector3 (string name, Vector3 value)
	{
		// Written as three separate keys; HasVector3 reports true only once all three exist.
		PlayerPrefs.SetFloat (name + "__v3__x", value.x);
		PlayerPrefs.SetFloat (name + "__v3__y", value.y);
		PlayerPrefs.SetFloat (name + "__v3__z", value.z);

		PlayerPrefs.Save ();
	}


	public static void SetColor (string name, Color value){
		PlayerPrefs.SetFloat (name + "__color__r", value.r);
		PlayerPrefs.SetFloat (name + "__color__g", value.g);
		PlayerPrefs.SetFloat (name + "__color__b", value.b);
		PlayerPrefs.SetFloat (name + "__color__a", value.a);
		
		PlayerPrefs.Save ();
	}

	public static void SetFloat (string name, float value)
	{
		PlayerPrefs.SetFloat (name, value);
		PlayerPrefs.Save ();
	}

	public static void SetString (string name, string value)
	{
		PlayerPrefs.SetString (name, value);
		PlayerPrefs.Save ();
	}

	public static void SetBoolArray(string name, bool[] value)
	{
		// Save runs only when PlayerPrefsX returns true, so a failed array write triggers no flush
		// from this call.
		if (PlayerPrefsX.SetBoolArray (name, value))
		{
			PlayerPrefs.Save ();
		}
	}

	public static void SetStringArray(string name, string[] value)
	{
		if (PlayerPrefsX.SetStringArray (name, value))
		{
			PlayerPrefs.Save ();
		}
	}

	public static void SetIntArray(string name, int[] value)
	{
		if (PlayerPrefsX.SetIntArray (name, value))
		{
			PlayerPrefs.Save ();
		}
	}
	#endregion

	/// <summary>
	/// Each factory pair differs only in the default; the string, int, bool and float variants keep
	/// the single-key HasKey check.
	/// </summary>
	public static _PrefixVar<string> _PrefixVarString (string name)
	{
		return new _PrefixVar<string> (name) {
			getValue = GetString,
			setValue = SetString,
		};
	}
	
	public static _PrefixVar<string> _PrefixVarString (string name, string defaultValue)
	{
		return new _PrefixVar<string> (name, defaultValue) {
			getValue = GetString,
			setValue = SetString,
		};
	}
	
	public static _PrefixVar<int> _PrefixVarInt (string name)
	{
		return new _PrefixVar<int> (name) {
			getValue = GetInt,
			setValue = SetInt,
		};
	}
	
	public static _PrefixVar<int> _PrefixVarInt (string name, int defaultValue)
	{
		return new _PrefixVar<int> (name, defaultValue) {
			getValue = GetInt,
			setValue = SetInt,
		};
	}
	
	public static _PrefixVar<bool> _PrefixVarBool (string name)
	{
		return new _PrefixVar<bool> (name) {
			getValue = GetBool,
			setValue = SetBool,
		};
	}
	
	public static _PrefixVar<bool> _PrefixVarBool (string name, bool defaultValue)
	{
		return new _PrefixVar<bool> (name, defaultValue) {
			getValue = GetBool,
			setValue = SetBool,
		};
	}
	
	public static _PrefixVar<float> _PrefixVarFloat (string name)
	{
		return new _PrefixVar<float> (name) {
			getValue = GetFloat,
			setValue = SetFloat,
		};
	}
	
	public static _PrefixVar<float> _PrefixVarFloat (string name, float defaultValue)
	{
		return new _PrefixVar<float> (name, defaultValue) {
			getValue = GetFloat,
			setValue = SetFloat,
		};
	}
	
	public static _PrefixVar<Vector3> _PrefixVarVector3 (string name)
	{
		// Swaps in HasVector3 so Exists tests all three component keys of prefix + varName.
		return new _PrefixVar<Vector3> (name) {
			getValue = GetVector3,
			setValue = SetVector3,
			hasValue = HasVector3
		};
	}
	
	public static _PrefixVar<Vector3> _PrefixVarVector3 (string name, Vector3 defaultValue)
	{
		return new _PrefixVar<Vector3> (name, defaultValue) {
			getValue = GetVector3,
			setValue = SetVector3,
			hasValue = HasVector3
		};
	}
	
	public static _PrefixVar<Color> _PrefixVarColor(string name)
	{
		// Swaps in HasColor so Exists needs all four channel keys.
		return new _PrefixVar<Color> (name) {
			getValue = GetColor,
			setValue = SetColor,
			hasValue = HasColor
		};
	}
	
	public static _PrefixVar<Color> _PrefixVarColor(string name, Color defaultValue)
	{
		return new _PrefixVar<Color> (name, defaultValue) {
			getValue = GetColor,
			setValue = SetColor,
			hasValue = HasColor
		};
	}
}
