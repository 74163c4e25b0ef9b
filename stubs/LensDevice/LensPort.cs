// Stand-in for the motorised lens with laser range finder on a camera: keeps focus and aperture positions, measures a distance.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace LensDevice
{
    /// <summary>
    /// The lens of one camera (by instrument serial number). The range finder measures the scene
    /// distance in metres, LENSDEVICE_DISTANCE in the environment (default 1.5).
    /// </summary>
    public class LensPort
    {
        public const short FocusMin = 0;
        public const short FocusMax = 1000;
        public const byte ApertureMin = 0;
        public const byte ApertureMax = 100;
        /// <summary>Nearest focus distance in metres (focus at FocusMin; FocusMax is infinity).</summary>
        public const float NearestFocus = 0.3f;

        private static readonly Dictionary<string, LensPort> lenses = new Dictionary<string, LensPort>();

        private LensPort(string serialNumber)
        {
            SerialNumber = serialNumber;
        }

        public string SerialNumber { get; }

        public short FocusPosition { get; private set; } = FocusMin;

        public byte AperturePosition { get; private set; } = ApertureMax;

        /// <summary>The lens of the camera with this serial number; it keeps its positions between opens.</summary>
        public static LensPort Open(string serialNumber)
        {
            if (string.IsNullOrEmpty(serialNumber))
                return null;
            lock (lenses)
            {
                if (!lenses.TryGetValue(serialNumber, out var lens))
                    lenses[serialNumber] = lens = new LensPort(serialNumber);
                return lens;
            }
        }

        public bool MoveFocus(int steps)
        {
            FocusPosition = (short)Math.Max(FocusMin, Math.Min(FocusMax, FocusPosition + steps));
            return true;
        }

        public bool MoveFocusTo(short position)
        {
            if (position < FocusMin || position > FocusMax)
                return false;
            FocusPosition = position;
            return true;
        }

        public bool MoveAperture(int steps)
        {
            AperturePosition = (byte)Math.Max(ApertureMin, Math.Min(ApertureMax, AperturePosition + steps));
            return true;
        }

        public bool MoveApertureTo(byte position)
        {
            if (position > ApertureMax)
                return false;
            AperturePosition = position;
            return true;
        }

        /// <summary>Laser range finder: distance to the scene in metres, 0 when nothing is in range.</summary>
        public float MeasureDistance()
        {
            var text = Environment.GetEnvironmentVariable("LENSDEVICE_DISTANCE");
            if (string.IsNullOrEmpty(text))
                return 1.5f;
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) && d > 0 ? d : 0;
        }

        /// <summary>Laser autofocus: measures and moves the focus to that distance; false when nothing is in range.</summary>
        public bool Autofocus()
        {
            var distance = MeasureDistance();
            if (distance <= 0)
                return false;
            // Focus position grows as 1/distance falls: FocusMin at the nearest focus, FocusMax at infinity.
            var position = (int)Math.Round(FocusMax * (1f - Math.Min(1f, NearestFocus / distance)));
            return MoveFocusTo((short)position);
        }
    }
}
