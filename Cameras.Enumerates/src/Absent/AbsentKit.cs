// What the camera makes whose kit is not part of this program share: CameraEnumerate names them, but no driver of theirs is in the source.
using Cameras.Parms;
using System;
using System.Collections.Generic;

namespace Cameras
{
    /// <summary>
    /// Stands in for a make that CameraEnumerate names but that has no driver here. Listing such a
    /// make throws instead of returning an empty list.
    /// </summary>
    public abstract class AbsentKitEnumerate : Enumerate
    {
        /// <summary>
        /// Used only to name the kit in the exception text.
        /// </summary>
        private readonly string kit;

        protected AbsentKitEnumerate(string kit)
        {
            this.kit = kit;
        }

        public override List<ICameraInfo> GetCameras()
        {
            throw new NotSupportedException($"The {kit} camera kit is not part of this program");
        }
    }

    /// <summary>
    /// Open, close and grab are left to Camera, which only sets its flags, so they succeed without
    /// any device. Every getter and setter below throws, so a saved pixel format, exposure, frame
    /// rate or gain passed to OpenCamera throws there. Binning and band region setters keep
    /// Camera's false result.
    /// </summary>
    public abstract class AbsentKitCamera : Camera
    {
        private readonly string kit;

        protected AbsentKitCamera(string kit, ICameraInfo cameraInfo, BrireToInf inf) : base(cameraInfo, inf)
        {
            this.kit = kit;
        }

        /// <summary>
        /// A new exception is built for each call, so every throw carries its own stack trace.
        /// </summary>
        private NotSupportedException Absent() => new NotSupportedException($"The {kit} camera kit is not part of this program");

        /// <summary>
        /// Handlers are accepted and dropped, so subscribing never throws and these events never
        /// fire.
        /// </summary>
        public override event GrabedDataEvent GrabedData { add { } remove { } }
        public override event ConnectionLostEvent ConnectionLost { add { } remove { } }
        public override AcquisitionFrameRate GetAcquisitionFrameRate() => throw Absent();
        public override bool SetAcquisitionFrameRate(float frameRate) => throw Absent();
        public override ExposureTime GetExposureTime() => throw Absent();
        public override bool SetExposureTime(float exposureTime) => throw Absent();
        public override Parms.PixelFormat GetPixelFormat() => throw Absent();
        public override bool SetPixelFormat(EnumPixelFormat pixelFormat) => throw Absent();
        public override TriggerMode GetTriggerMode() => throw Absent();
        public override bool SetTriggerMode(EnumTriggerMode triggerMode) => throw Absent();
        public override TriggerActivation GetTriggerActivation() => throw Absent();
        public override bool SetTriggerActivation(EnumTriggerActivation triggerActivation) => throw Absent();
        public override Gain GetGain() => throw Absent();
        public override bool SetGain(float gain) => throw Absent();
        public override ExposureMode GetExposureMode() => throw Absent();
        public override bool SetExposureMode(EnumExposureMode exposureMode) => throw Absent();
        public override SampleDirection GetSampleDirection() => throw Absent();
        public override bool SetSampleDirection(EnumDirection direction) => throw Absent();
        public override BandDirection GetBandDirection() => throw Absent();
        public override bool SetBandDirection(EnumDirection direction) => throw Absent();
        public override DigitalShift GetDigitalShift() => throw Absent();
        public override bool SetDigitalShift(float digitalShift) => throw Absent();
        public override SampleBinning GetSampleBinning() => throw Absent();
        public override BandBinning GetBandBinning() => throw Absent();
        public override Samples GetSamples() => throw Absent();
        public override Bands GetBands() => throw Absent();
        public override BandROI GetBandROI() => throw Absent();
        public override bool SoftwareTrigger() => throw Absent();
    }
}
