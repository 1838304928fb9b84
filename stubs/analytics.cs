// Stand-in for the Google Analytics plug-in: the service can't be reached from here, so each event
// is printed and nothing is sent.
using System;

public static class GoogleAnalyticsHelper {
	static string account;

	public static void Settings(string accountId, string domain) { account = accountId; }

	public static void LogEvent(string studio, string game, string category, string action, int value) {
		Console.WriteLine("analytics " + account + ": " + studio + "/" + game + " " + category + " " + action + " " + value);
	}
}
