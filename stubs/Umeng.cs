// Stand-in for the Umeng analytics SDK (Umeng.Analytics, Umeng.GA, Umeng.ExceptHandler): each call
// prints a line instead of reaching the analytics service.
using System;
using System.Collections.Generic;

namespace Umeng
{
	public class Analytics
	{
		public static string AppKey { get; private set; }
		public static string ChannelId { get; private set; }

		protected static void Report(params object[] parts)
		{
			Console.WriteLine("umeng: " + string.Join(" ", parts));
		}

		public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
		{
			AppKey = appKey;
			ChannelId = channelId;
			Report("Start", appKey, channelId);
		}

		public static void Event(string eventId, string label)
		{
			Report("Event", eventId, label);
		}

		public static void Event(string eventId, Dictionary<string, string> attributes, int value)
		{
			Report("Event", eventId, value);
		}

		public static void PageBegin(string pageName)
		{
			Report("PageBegin", pageName);
		}

		public static void PageEnd(string pageName)
		{
			Report("PageEnd", pageName);
		}

		public static void onResume(string appKey, string channelId)
		{
			Report("onResume", appKey, channelId);
		}

		public static void onPause()
		{
			Report("onPause");
		}

		public static void onKillProcess()
		{
			Report("onKillProcess");
		}
	}

	public class GA : Analytics
	{
		public static void StartLevel(string level)
		{
			Report("StartLevel", level);
		}

		public static void FailLevel(string level)
		{
			Report("FailLevel", level);
		}

		public static void FinishLevel(string level)
		{
			Report("FinishLevel", level);
		}
	}

	public static class ExceptHandler
	{
		public static void Init(string appId)
		{
			Console.WriteLine("umeng: ExceptHandler " + appId);
		}
	}
}
