/*
 * Static logging helpers that join each argument's ToString into one message and send it to
 * Unity's console. Trace and ColorTrace print only when their level is at or below the shared
 * m_Verbosity threshold. ErrorMsg and WarningMsg always print.
 */
using UnityEngine;
//call these functions to display debug statements within the game

public class KiwiDebug
{
	/// <summary>
	/// The global threshold. A call prints only if its level is less than or equal to this value.
	/// </summary>
	public static Verbosity m_Verbosity = Verbosity.eQuiet;

	public static void Trace(Verbosity verbosity, params System.Object[] values)
	{
		string message = string.Empty;
		
		// The message is built even when it will be filtered out. A null element throws when
		// ToString is called on it.
		for (int i = 0; i < values.Length; ++i)
		{
			message += values[i].ToString();
		}

		if(verbosity <= m_Verbosity)
		{
			Debug.Log(message);
		}
	}

	/// <summary>
	/// colorHex is given without the '#'. For example, "ffff00ff" wraps the text in
	/// &lt;color=#ffff00ff&gt;...&lt;/color&gt;.
	/// </summary>
	public static void ColorTrace(Verbosity verbosity, string colorHex, params System.Object[] values)
	{
		string message = "<color=#"+colorHex+">";

		for(int i = 0; i < values.Length; ++i)
		{
			message += values[i].ToString();
		}
		message += "</color>";

		if(verbosity <= m_Verbosity)
		{
			Debug.Log(message);
		}
	}

	/// <summary>
	/// Uses level eQuiet, so it prints under the default threshold, since eQuiet &lt;= eQuiet.
	/// </summary>
	public static void ColorLog(params System.Object[] values)
	{
		//High priority data, all debug.Log's become yellow 
		ColorTrace(Verbosity.eQuiet, "ffff00ff", values);
	}

	/// <summary>
	/// Logs as an error regardless of m_Verbosity.
	/// </summary>
	public static void ErrorMsg(params System.Object[] values)
	{
		string message = string.Empty;
		
		for (int i = 0; i < values.Length; ++i)
		{
			message += values[i].ToString();
		}
		
		Debug.LogError(message);
	}

	public static void WarningMsg(params System.Object[] values)
	{
		string message = string.Empty;
		
		for (int i = 0; i < values.Length; ++i)
		{
			message += values[i].ToString();
		}
		
		Debug.LogWarning(message);
	}
}
