/*
 * Checks spectral indices and the smoothing, baseline, scatter and scaling extensions against
 * values worked out by hand. IndexOverItsDefaults creates each index by type name, reads its
 * default parameters and calls its Calculate method by reflection, with reflectances taken from
 * the smooth curve R. FloatEq provides a 1e-4 tolerance for comparing float sequences.
 */
using System;
using System.Linq;
using Hyperspectral.Index;
using Hyperspectral.Tools;
using Hyperspectral.Tools.BaselineCorrection;
using Hyperspectral.Tools.ScatterCorrection;
using Xunit;
using ValueType = Hyperspectral.Index.ValueType;

namespace Tests.Hyperspectral
{
    [Collection("Hyperspectral")]
    public class SpectrumTests
    {
        /// <summary>A vegetation-like reflectance: red edge at 715 nm, falling in the SWIR.</summary>
        static float R(double l) => (float)(0.05 + 0.5 / (1 + Math.Exp(-(l - 715) / 20)) * Math.Exp(-Math.Pow((l - 700) / 1200, 2)));

        /// <summary>Each index over its default parameters: reflectances at the wavelengths, constants as given;
        /// a parameter goes to the Calculate argument of its name, else by position. Expected values from the published formulas.</summary>
        [Theory]
        [InlineData("AmmoniaNitrogenIndex", 2.02562)]
        [InlineData("AnthocyaninReflectanceIndex1", 15.19609)]
        [InlineData("AnthocyaninReflectanceIndex2", 8.19915)]
        [InlineData("AtmosphericallyResistantVegetationIndex", 0.46308)]
        [InlineData("CarotenoidReflectanceIndex1", 0.04440)]
        [InlineData("CarotenoidReflectanceIndex2", 15.24049)]
        [InlineData("CelluloseAbsorptionIndex", 0.00153)]
        [InlineData("ChlorophyllAIndex", 103.90230)]
        [InlineData("DissolvedOxygenIndex", -5.78612)]
        [InlineData("EnhancedVegetationIndex", 0.54433)]
        [InlineData("FraunhoferLineDiscriminationIndex", 0.51145)]
        [InlineData("ModifiedRedEdgeNormalizedDifferenceVegetationIndex", 0.38513)]
        [InlineData("ModifiedRedEdgeRatioVegetationIndex", 2.25271)]
        [InlineData("ModifiedSimpleVegetationIndex", 1.44867)]
        [InlineData("ModifiedSoilAdjustedVegetationIndex", 0.53999)]
        [InlineData("MoistureStressIndex", 0.61809)]
        [InlineData("NormalizedDifferenceInfraredIndex", 0.26151)]
        [InlineData("NormalizedDifferenceLigninIndex", 0.03538)]
        [InlineData("NormalizedDifferenceNitrogenIndex", -0.08230)]
        [InlineData("NormalizedDifferenceSuspendedSedimentIndex", -0.74226)]
        [InlineData("NormalizedDifferenceVegetationIndex", 0.62625)]
        [InlineData("NormalizedDifferenceWaterIndex", 0.08314)]
        [InlineData("PermanganateIndex", 6.95448)]
        [InlineData("PhotochemicalReflectanceIndex", -0.00300)]
        [InlineData("PlantSenescenceReflectanceIndex", 0.15570)]
        [InlineData("RatioVegetationIndex", 4.35116)]
        [InlineData("RedEdgeNormalizedDifferenceVegetationIndex", 0.33119)]
        [InlineData("SoilAdjustedVegetationIndex", 0.53571)]
        [InlineData("SoilOrganicMatterIndex", 30.80000)]
        [InlineData("SoilPHIndex", 7.82281)]
        [InlineData("StructureInsensitivePigmentIndex", 1.17808)]
        [InlineData("SuspendedMatterIndex", 0.62653)]
        [InlineData("ThreeBandFLDIndex", 0.26782)]
        [InlineData("TotalNitrogeIndex", 0.36551)]
        [InlineData("TotalPhosphorusIndex", 0.56620)]
        [InlineData("TransformedChlorophyllAbsorptionIReflectanceIndex", 0.13107)]
        [InlineData("VogelmannRedEdgeIndex1", 1.32388)]
        [InlineData("VogelmannRedEdgeIndex2", -0.08263)]
        [InlineData("VogelmannRedEdgeIndex3", -0.08733)]
        [InlineData("WaterBandIndex", 1.02082)]
        public void IndexOverItsDefaults(string name, double expected)
        {
            // The type is looked up by name in Index's assembly, so each InlineData name must
            // match a class in Hyperspectral.Index exactly.
            var index = (Index)Activator.CreateInstance(typeof(Index).Assembly.GetType("Hyperspectral.Index." + name));
            var ps = index.GetIndexParams();
            object[] args;
            // This index takes a step of 10 and an array of 11 reflectances starting at its first
            // parameter's wavelength, not one argument per parameter.
            if (index is SoilOrganicMatterIndex)
                args = new object[] { 10f, Enumerable.Range(0, 11).Select(i => R(ps[0].Value + 10 * i)).ToArray() };
            else
            {
                // Single picks the Calculate overload whose parameter count equals the parameter
                // list, and throws if none or several fit.
                var calc = index.GetType().GetMethods().Single(m => m.Name == "Calculate" && m.GetParameters().Length == ps.Count);
                // Parameters are matched by name, ignoring case, and otherwise by position; those
                // whose ValueType is ValueType.波长反射率值 pass R(Value), and the rest pass Value
                // unchanged.
                args = calc.GetParameters().Select((p, i) => ps.FirstOrDefault(q => string.Equals(q.Name, p.Name, StringComparison.OrdinalIgnoreCase)) ?? ps[i])
                    .Select(q => (object)(q.ValueType == ValueType.波长反射率值 ? R(q.Value) : q.Value)).ToArray();
            }
            // The overload is chosen again by argument count, which also covers the two-argument
            // call built for SoilOrganicMatterIndex.
            var result = (float)index.GetType().GetMethods().Single(m => m.Name == "Calculate" && m.GetParameters().Length == args.Length).Invoke(index, args);
            Assert.Equal(expected, result, 3);
        }

        [Fact]
        public void SmoothingBaselineScatterAndScaling()
        {
            float[] s = { 1, 3, 7, 8 }, t = { 1, 2, 3 };
            // The 3-wide mean shrinks at the ends: (1+3)/2 = 2, then (1+3+7)/3 = 11/3, (3+7+8)/3 =
            // 6 and (7+8)/2 = 7.5.
            Assert.Equal(new[] { 2f, 11 / 3f, 6, 7.5f }, s.MeanSmooth(3));
            // Each value is averaged with its predecessor: 1, (1+3)/2, (3+7)/2 and (7+8)/2.
            Assert.Equal(new[] { 1f, 2, 5, 7.5f }, s.SlidingSmooth(2));
            // The inner points equal the 3-point means, 11/3 and 6.
            Assert.Equal(new[] { 5 / 3f, 11 / 3f, 6, 23 / 3f }, s.SavitzkyGolay(3, 1), new FloatEq());
            // first derivative 2, 3, 2.5, 1: below 3 are 2, 2.5, 1 (mean 11/6); second 2, 2, -3, -1: below 2.5 mean 1
            Assert.Equal(s.Select(v => v - 11 / 6f), s.FirstDerivativeBaselineCorrention(3), new FloatEq());
            Assert.Equal(s.Select(v => v - 1f), s.SecondDerivativeBaselineCorrention(2.5f), new FloatEq());
            // The mean is 2 and the sample standard deviation (n − 1) is 1, which gives −1, 0 and
            // 1.
            Assert.Equal(new[] { -1f, 0, 1 }, t.StandardNormalTransform());
            Assert.Equal(t, new[] { 3f, 5, 7 }.MultipScatterCorrection(t), new FloatEq()); // 2 * ref + 1 corrects back to ref
            // (v − min) / (max − min) for the values 1 to 3.
            Assert.Equal(new[] { 0f, 0.5f, 1 }, t.MaxMinNormailize());
            Assert.Equal(new[] { 1 / 3f, 2 / 3f, 1 }, t.MaxNormalize());
            // Subtracts the mean 2 and divides by the range 2.
            Assert.Equal(new[] { -0.5f, 0, 0.5f }, t.MeanNormalize());
            // Divides by the Euclidean length √(1 + 4 + 9) = √14.
            Assert.Equal(t.Select(v => v / (float)Math.Sqrt(14)), t.VectorNormalize());
            Assert.Equal(new[] { -1f, 0, 1 }, t.Standardize());
        }
    }

    class FloatEq : System.Collections.Generic.IEqualityComparer<float>
    {
        /// <summary>
        /// Tolerance is 1e-4; GetHashCode is 0 for every value, so nearly equal floats never fall
        /// into different hash buckets.
        /// </summary>
        public bool Equals(float a, float b) => Math.Abs(a - b) < 1e-4;
        public int GetHashCode(float v) => 0;
    }
}
