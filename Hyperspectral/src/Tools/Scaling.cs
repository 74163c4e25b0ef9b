/*
 * Rescaling extensions that each return a new array. They offer min-max scaling to [0, 1],
 * division by the maximum, deviation relative to the mean, unit Euclidean length, and z-scores
 * using the sample (n − 1) standard deviation. Empty input throws from LINQ's Max, Min or Average.
 */
using System;
using System.Linq;

namespace Hyperspectral.Tools
{
    public static class Scaling
    {
        public static float[] MaxMinNormailize(this float[] values)
        {
            var max = values.Max();
            var min = values.Min();
            // A constant array makes max − min zero, so every result is NaN (0 / 0).
            return values.Select(v => (v - min) / (max - min)).ToArray();
        }

        public static float[] MaxNormalize(this float[] values)
        {
            var max = values.Max();
            return values.Select(v => v / max).ToArray();
        }

        public static float[] MeanNormalize(this float[] values) 
        {
            var mean = values.Average();
            // Divides by the mean itself, so {2, 4, 6} gives {−0.5, 0, 0.5}.
            return values.Select(v => (v - mean) / mean).ToArray();
        }

        public static float[] VectorNormalize(this float[] values) 
        {
            float magnitude = (float)Math.Sqrt(values.Select(x => x * x).Sum());
            return values.Select(v => v / magnitude).ToArray();
        } 

        public static float[] Standardize(this float[] values) 
        {
            float mean = values.Average();
            // Dividing by n − 1 gives the sample deviation: {1, 2, 3} has stdDev 1 and
            // standardizes to {−1, 0, 1}.
            float stdDev = (float)Math.Sqrt(values.Select(x => (x - mean) * (x - mean)).Sum() / (values.Length - 1));
            return values.Select(v => (v - mean) / stdDev).ToArray();
        }
    }
}
