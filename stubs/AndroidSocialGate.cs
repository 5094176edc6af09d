// Stand-in for the Android plug-in that opens the phone's share sheet (a device): it records each
// share for the host to print and tests to read.
using System.Collections.Generic;

public static class AndroidSocialGate {

	public static readonly List<(string title, string message)> shares = new List<(string title, string message)>();

	public static void StartShareIntent(string caption, string message, string imagePath) {
		shares.Add((caption, message));
	}
}
