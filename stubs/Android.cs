// Stand-in for Unity's Android bridge and the Android activity that embeds the game (ads, toasts,
// the feedback page): the activity prints each call it gets.
using System;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public void Call(string methodName, params object[] args)
		{
			Console.WriteLine(string.Join(" ", new[] { "activity:", methodName }.Concat(args.Select(arg => arg.ToString()))));
		}

		public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
		{
			return (T)new AndroidJavaObject();
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
		}
	}
}
