// Stand-in for the Unity engine (not served by any registry): its maths, logging and random helpers.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public static int Min(int lA, int lB) {
			return Math.Min(lA, lB);
		}

		public static int Max(int lA, int lB) {
			return Math.Max(lA, lB);
		}

		public static int FloorToInt(float lValue) {
			return (int) Math.Floor(lValue);
		}
	}

	/// <summary>
	/// Logs to the console.
	/// </summary>
	public static class Debug
	{
		public static void Log(object lMessage) {
			Console.WriteLine(lMessage);
		}

		public static void LogWarning(object lMessage) {
			Console.Error.WriteLine("Warning: " + lMessage);
		}

		public static void LogError(object lMessage) {
			Console.Error.WriteLine("Error: " + lMessage);
		}
	}

	public static class Random
	{
		private static readonly System.Random m_Random = new System.Random();

		/// <summary>
		/// A random whole number from lMin up to, but not including, lMax.
		/// </summary>
		public static int Range(int lMin, int lMax) {
			return m_Random.Next(lMin, lMax);
		}
	}
}
