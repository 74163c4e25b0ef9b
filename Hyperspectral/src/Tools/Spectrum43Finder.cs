/*
 * Resamples a sensor's band list onto a fixed grid of 43 wavelengths, 360 to 780 in steps of 10.
 * The constructor matches each grid point to its nearest band once, marking the point as failed
 * when even that band lies farther than the allowed interval. The Find overloads then pick those
 * band indices out of each spectrum, using defValue for failed points. One overload takes float
 * spectra and the other raw byte buffers decoded by data-type code.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hyperspectral.Tools
{
    public class Spectrum43Finder
    {
        /// <summary>
        /// One entry per grid point in grid order; index is -1 whenever isPass is false.
        /// </summary>
        public readonly List<(bool isPass, int index)> WaveLengthIndexs = new List<(bool, int)>();

        public Spectrum43Finder(float[] waveLengths, float allowMaxWaveLengthInterval)
        {
            int startWavelength = 360;
            for (int i = 0; i < 43; i++)
            {
                WaveLengthIndexs.Add(FindClosestWaveLengthIndex(waveLengths, startWavelength + i * 10, allowMaxWaveLengthInterval));
            }
        }

        public float[] Find(float[] spectrum, float defValue = 0)
            => WaveLengthIndexs.Select(v => v.isPass ? spectrum[v.index] : defValue).ToArray();

        /// <summary>
        /// Band indices count samples, not bytes: codes 0/1 read one byte per band, 4 reads floats,
        /// and 12/16 read 16-bit words. Any other code leaves every result at 0 without throwing.
        /// </summary>
        public unsafe float[] Find(byte[] spectrum, int dataType, float defValue = 0)
        {
            float[] results = new float[WaveLengthIndexs.Count];
            fixed (byte* s = spectrum)
            {
                if (dataType == 0 || dataType == 1)
                {
                    for (int i = 0; i < WaveLengthIndexs.Count; i ++)
                    {
                        results[i] = WaveLengthIndexs[i].isPass ? s[WaveLengthIndexs[i].index] : defValue;
                    }
                }
                else if(dataType == 4) // float
                {
                    float* f32 = (float*)s;
                    for(int i = 0;i <WaveLengthIndexs.Count; i ++)
                    {
                        results[i] = WaveLengthIndexs[i].isPass ? f32[WaveLengthIndexs[i].index] : defValue;
                    }
                }
                else if(dataType == 12 || dataType == 16)
                {
                    ushort* u16 = (ushort*)s;
                    for(int i = 0;i < WaveLengthIndexs.Count; i ++)
                    {
                        results[i] = WaveLengthIndexs[i].isPass ? u16[WaveLengthIndexs[i].index] : defValue;
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Linear scan for the smallest absolute distance, where ties keep the first band found.
        /// For bands {398, 405} and target 400 it picks index 0 at distance 2; with an interval of
        /// 1 it returns (false, -1). A distance exactly equal to the interval still passes.
        /// </summary>
        private (bool, int) FindClosestWaveLengthIndex(float[] waveLengths, float findWavelength, float allowMaxWaveLengthInterval = 10)
        {
            if(waveLengths == null || waveLengths.Length == 0)
            {
                throw new ArgumentException();
            }

            (int, float) i = (0, float.MaxValue);
            for (int j = 0; j < waveLengths.Length; j++)
            {
                float curv = Math.Abs(waveLengths[j] - findWavelength);
                if (curv < i.Item2)
                {
                    i = (j, curv);
                }
            }

            if (i.Item2 > allowMaxWaveLengthInterval)
            {
                return (false, -1);
            }

            return (true, i.Item1);
        }
    }
}
