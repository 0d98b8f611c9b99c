using System.Collections.Generic;
using UnityEngine;

namespace MathNet.Numerics.Interpolation.Algorithms
{
	/// <summary>
	/// Natural cubic spline through points given at increasing times (second derivative zero at both
	/// ends). Times outside the range continue the first or last piece.
	/// </summary>
	public class CubicSplineInterpolation
	{
		private readonly float[] times;
		private readonly Vector3[] values;
		private readonly Vector3[] secondDerivatives;

		public CubicSplineInterpolation(IList<float> times, IList<Vector3> values)
		{
			int n = times.Count;
			this.times = new float[n];
			this.values = new Vector3[n];
			times.CopyTo(this.times, 0);
			values.CopyTo(this.values, 0);
			secondDerivatives = new Vector3[n];

			// Tridiagonal system for the inner second derivatives, solved by the Thomas algorithm.
			var diagonal = new float[n];
			var rightSide = new Vector3[n];
			for (int i = 1; i < n - 1; i++)
			{
				float h0 = this.times[i] - this.times[i - 1];
				float h1 = this.times[i + 1] - this.times[i];
				diagonal[i] = 2f * (h0 + h1);
				rightSide[i] = 6f * ((this.values[i + 1] - this.values[i]) / h1 - (this.values[i] - this.values[i - 1]) / h0);
				if (i > 1)
				{
					float factor = h0 / diagonal[i - 1];
					diagonal[i] -= factor * h0;
					rightSide[i] -= factor * rightSide[i - 1];
				}
			}
			for (int i = n - 2; i > 0; i--)
			{
				float h1 = this.times[i + 1] - this.times[i];
				secondDerivatives[i] = (rightSide[i] - h1 * secondDerivatives[i + 1]) / diagonal[i];
			}
		}

		public Vector3 Interpolate(float t)
		{
			int i = 0;
			while (i < times.Length - 2 && t > times[i + 1])
			{
				i++;
			}
			float h = times[i + 1] - times[i];
			float a = (times[i + 1] - t) / h;
			float b = (t - times[i]) / h;
			return a * values[i] + b * values[i + 1]
				+ ((a * a * a - a) * secondDerivatives[i] + (b * b * b - b) * secondDerivatives[i + 1]) * (h * h / 6f);
		}
	}
}
