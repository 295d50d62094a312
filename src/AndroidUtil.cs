/*
 * Keeps a reference to the current Unity Android activity, fetched when the lazy singleton is
 * created, and calls Java methods on it by name with zero, one or two string arguments.
 */
using UnityEngine;

public class AndroidUtil
{
	//SINGLETON
	private static AndroidUtil instance;

	private AndroidJavaObject activity;

	private AndroidUtil()
	{
		Refresh();
	}

	public static AndroidUtil GetInstance()
	{
		if (instance == null)
		{
			instance = new AndroidUtil();
		}

		return instance;
	}

	/// <summary>
	/// Re-fetches currentActivity; every Call overload uses whatever this last stored.
	/// </summary>
	public void Refresh()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
	}

	public void Call(string func)
	{
		activity.Call(func);
	}

	public void Call(string func, string str)
	{
		string[] param = { str };
		// The string array becomes the params argument list, so each element arrives as its own
		// Java argument.
		activity.Call(func, param);
	}

	public void Call(string func, string str1, string str2)
	{
		string[] param = { str1, str2 };
		activity.Call(func, param);
	}
}
