using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays the example's scene on a fresh preferences file, and logs no error.</summary>
public abstract class Play : IDisposable {
	readonly string prefs = Path.GetTempFileName();
	protected Scene scene;

	protected const string Level0 = "RRRRRR/RRRRRR/RRRRRR/BBBBBB/BBBBBB/BBBBBB/RRRRRR/RRRRRR/RRRRRR";
	protected const string Level1 = "YRGYBP/BPGPBP/BPGPBP/BPGGBP/BPGPBY/BPGPYY/BPRYBY/YRRRBY/YRRYBY";

	/// <summary>Launches the game on what earlier runs saved, and these values besides.</summary>
	protected void Launch(params (string key, object value)[] saved) {
		PlayerPrefs.Load(prefs);
		foreach (var (key, value) in saved)
			if (value is float f) PlayerPrefs.SetFloat(key, f); else PlayerPrefs.SetInt(key, (int)value);
		PlayerPrefs.Save();
		scene = Scene.Load(prefs);
	}

	/// <summary>A later launch, with the motion pack's levels before this one completed.</summary>
	protected void OnLevel(int level, params (string, object)[] saved) {
		Launch(Enumerable.Range(0, level).Select(i => ("level" + i + "complete", (object)1)).Concat(new[] { ("blevel0complete", (object)1), ("RunCount", 4) }).Concat(saved).ToArray());
	}

	/// <summary>Taps cells given as "column,row ...".</summary>
	protected void Taps(string cells) {
		foreach (int[] c in cells.Split(' ').Select(cell => cell.Split(',').Select(int.Parse).ToArray())) scene.Tap(Scene.Cell(c[0], c[1]));
	}

	protected string Board() { return string.Join("/", scene.Rows().Select(r => r.Replace(" ", ""))); }

	protected string Feedback() { return scene.feedback.gameObject.activeInHierarchy && scene.feedback.color.a > 0 ? scene.feedback.text : null; }

	protected bool Shown(Component c) { return c.gameObject.activeInHierarchy; }

	protected void Saved(string key, int value) { Assert.Contains(key + "\tint\t" + value, File.ReadAllLines(prefs)); }

	public void Dispose() {
		File.Delete(prefs);
		Assert.Empty(Host.errors);
	}
}
