using UnityEngine;
using System.Collections.Generic;

namespace LORVINEX {
	/// <summary>
	/// Colour keys added in ascending t; GetColor blends linearly between the two keys around t
	/// and holds the end colours outside them.
	/// </summary>
	public class ColorRamp {
		private List<Color> colors = new List<Color>();
		private List<float> times = new List<float>();

		public void Add(Color c, float t) {
			colors.Add(c);
			times.Add(t);
		}

		public Color GetColor(float t) {
			if (t <= times[0])
				return colors[0];
			for (int i = 1; i < times.Count; i++) {
				if (t <= times[i])
					return Color.Lerp(colors[i - 1], colors[i], (t - times[i - 1]) / (times[i] - times[i - 1]));
			}
			return colors[colors.Count - 1];
		}
	}
}
