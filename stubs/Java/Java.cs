// Stand-ins for the Java side that the game reaches through AndroidJavaClass: java.util.Locale
// (the machine's language) and com.unity3d.player.UnityPlayer (the activity, and UnitySendMessage,
// which calls a method on a named GameObject on the main thread at the next frame).
using System.Globalization;
using UnityEngine;

namespace Java
{
	[JavaName("java.util.Locale")]
	public class Locale
	{
		readonly CultureInfo culture;
		Locale(CultureInfo culture) { this.culture = culture; }
		public static Locale getDefault() => new Locale(CultureInfo.CurrentCulture);
		public string getLanguage() => culture.TwoLetterISOLanguageName;
	}

	[JavaName("com.unity3d.player.UnityPlayer")]
	public class UnityPlayer
	{
		public static object currentActivity { get; } = new object();

		public static void UnitySendMessage(string objectName, string method, string message) =>
			Engine.Post(() => GameObject.Find(objectName)?.SendMessage(method, message));
	}
}
