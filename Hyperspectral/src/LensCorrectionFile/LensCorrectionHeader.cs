/*
 * Reads and writes the header of a lens correction file as a set of numbered declarations held by
 * LensProtocolHeader. The mapped-file constructor pulls declarations 0 through 21 and decodes each
 * into a typed property. Save encodes the same properties under the same numbers, so both sides
 * must change together when a field is added or renumbered. The parameterless constructor plus the
 * setters builds a header from scratch for Save, and after reading, Offset holds the size the
 * protocol header reports.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;
using System.Linq;
using static Hyperspectral.ReflCharFile.LensCorrectionProtocol;
using Hyperspectral.SpectralFile;

namespace Hyperspectral.LensCorrectionFile
{
    public class LensCorrectionHeader
    {
        /// <summary>
        /// Stored in the file as its member name through declaration 14, so renaming a member stops
        /// files written with the old name from parsing.
        /// </summary>
        public enum CorrectionType
        {
            Line, Surface
        }

        public int VersionCode { get; set; } = 1;
        public int Lines { get;set; }
        public int Samples { get; set; }
        /// <summary>
        /// Binning factors default to 1, which is the value written when a caller never sets them.
        /// </summary>
        public int SamplesBinning { get; set; } = 1;
        public int Bands { get; set; }
        public int BandsBinning { get; set; } = 1;
        /// <summary>
        /// Defaults to empty rather than null because Save encodes it with no null check.
        /// </summary>
        public string DisplayModel { get; set; } = "";
        /// <summary>
        /// 仪器序列号
        /// </summary>
        public string InstrumentSN { get; set; } = "";
        /// <summary>
        /// 传感器序列号
        /// </summary>
        public string SensorSn { get; set; } = "";
        /// <summary>
        /// 镜头型号
        /// </summary>
        public string LensModel { get; set; } = "";
        /// <summary>
        /// 数据描述
        /// </summary>
        public string Description { get; set; } = "";
        /// <summary>
        /// 数据存储方式
        /// </summary>
        public EnumInterleave SaveType { get; set; } = EnumInterleave.bil;
        /// <summary>
        /// 是否镜像行
        /// </summary>
        public bool LineReverse { get; set; }
        /// <summary>
        /// 是否镜像列
        /// </summary>
        public bool SampleReverse { get; set; }
        /// <summary>
        /// 是否镜像波段
        /// </summary>
        public bool BandReverse { get; set; }
        /// <summary>
        /// 数据类型
        /// </summary>
        public CorrectionType Type { get; set; } = CorrectionType.Line;
        /// <summary>
        /// Decoded from declaration 16 as consecutive 4-byte floats; Save throws if it is null.
        /// </summary>
        public float[] WaveLength { get; set; }
        public float Aperture { get; set; }
        public float FocalLength { get; set; }
        public float CaliberStart { get; set; }
        public float CaliberEnd { get; set; }
        /// <summary>
        /// Kept as text from declaration 15; Save throws if it is null, but an empty string is
        /// accepted.
        /// </summary>
        public string MD5 { get; set; }

        /// <summary>
        /// Set only by the mapped-file constructor, from header.Size; it stays 0 for a header made
        /// with the parameterless constructor.
        /// </summary>
        public long Offset { get; private set; }

        public LensCorrectionHeader(MemoryMappedFile mappedFile)
        {
            // Parses the protocol header once; every later lookup reads declarations from this
            // object by id.
            LensProtocolHeader header = LensProtocolHeader.Read(mappedFile);

            // Ids 0 to 15 are read with no null check, so a file missing any of them stops the
            // constructor with a NullReferenceException.
            var lensDec = header.GetFunctionDeclaration(0);
            // Integer fields take the first four bytes of a declaration's value in the machine's
            // byte order, matching what BitConverter.GetBytes produces in Save.
            VersionCode = BitConverter.ToInt32(lensDec.Value, 0);

            var linesDec = header.GetFunctionDeclaration(1);
            Lines = BitConverter.ToInt32(linesDec.Value, 0);

            // Ids 2 to 5 map to SamplesBinning, Samples, BandsBinning and Bands in that order, the
            // same order Save writes them.
            var binBandsDec = header.GetFunctionDeclaration(2);
            SamplesBinning = BitConverter.ToInt32(binBandsDec.Value, 0);

            var bandsDec = header.GetFunctionDeclaration(3);
            Samples = BitConverter.ToInt32(bandsDec.Value, 0);

            var binSampleDec = header.GetFunctionDeclaration(4);
            BandsBinning = BitConverter.ToInt32(binSampleDec.Value, 0);

            var samplesDec = header.GetFunctionDeclaration(5);
            Bands = BitConverter.ToInt32(samplesDec.Value, 0);

            var sensor = header.GetFunctionDeclaration(6);
            SensorSn = Encoding.UTF8.GetString(sensor.Value);

            var lensModel = header.GetFunctionDeclaration(7);
            LensModel = Encoding.UTF8.GetString(lensModel.Value);

            var aperture = header.GetFunctionDeclaration(8);
            Aperture = BitConverter.ToSingle(aperture.Value, 0);

            var focalLength = header.GetFunctionDeclaration(9);
            FocalLength = BitConverter.ToSingle(focalLength.Value, 0);
            var description = header.GetFunctionDeclaration(10);
            Description = Encoding.UTF8.GetString(description.Value);

            var start = header.GetFunctionDeclaration(11);
            CaliberStart = BitConverter.ToSingle(start.Value, 0);

            var end = header.GetFunctionDeclaration(12);
            CaliberEnd = BitConverter.ToSingle(end.Value, 0);

            var saveType = header.GetFunctionDeclaration(13);
            var saveTypeStr = Encoding.UTF8.GetString(saveType.Value);
            // Enum.Parse needs the exact member name Save wrote, such as "bil"; any other text
            // throws ArgumentException.
            SaveType = (EnumInterleave)Enum.Parse(typeof(EnumInterleave), saveTypeStr);

            var correctionType = header.GetFunctionDeclaration(14);
            var correctionTypeStr = Encoding.UTF8.GetString(correctionType.Value);
            Type = (CorrectionType)Enum.Parse(typeof(CorrectionType), correctionTypeStr);

            var md5 = header.GetFunctionDeclaration(15);
            var md5Str = Encoding.UTF8.GetString(md5.Value);
            MD5 = md5Str;

            var wlFun = header.GetFunctionDeclaration(16);
            // Ids 16 to 21 are optional; when a declaration is absent, the property keeps its
            // initializer or default value.
            if (wlFun != null)
            {
                // The byte length divided by 4 gives the float count. For example, 12 bytes give
                // three wavelengths read at offsets 0, 4 and 8, and any trailing 1 to 3 bytes are
                // ignored.
                WaveLength = new float[wlFun.Length / 4];
                for (int i = 0; i < WaveLength.Length; i++)
                {
                    WaveLength[i] = BitConverter.ToSingle(wlFun.Value, i * 4);
                }
            }

            var IndustrumentSNFun = header.GetFunctionDeclaration(17);
            if (IndustrumentSNFun != null)
                InstrumentSN = Encoding.UTF8.GetString(IndustrumentSNFun.Value);
            
            var displayModelFun = header.GetFunctionDeclaration(18);
            if (displayModelFun != null)
                DisplayModel = Encoding.UTF8.GetString(displayModelFun.Value);

            var lineReverseFun = header.GetFunctionDeclaration(19);
            // BitConverter.ToBoolean treats any nonzero first byte as true; Save writes a single
            // byte, 1 or 0.
            if (lineReverseFun != null)
                LineReverse = BitConverter.ToBoolean(lineReverseFun.Value, 0);
            var sampleReverseFun = header.GetFunctionDeclaration(20);
            if (sampleReverseFun != null)
                SampleReverse = BitConverter.ToBoolean(sampleReverseFun.Value, 0);

            var bandReverseFun = header.GetFunctionDeclaration(21);
            if (bandReverseFun != null)
                BandReverse = BitConverter.ToBoolean(bandReverseFun.Value, 0);
            Offset = header.Size;
        }

        /// <summary>
        /// Leaves every property at its initializer so a caller can fill the fields and then call
        /// Save.
        /// </summary>
        public LensCorrectionHeader() { }

        public void Save(string filename)
        {
            // Only SensorSn, InstrumentSN, MD5 and WaveLength are checked, and only InstrumentSN
            // must also be non-empty. Each check throws ArgumentNullException with the text passed
            // as the parameter name.
            if (SensorSn == null)
            {
                throw new ArgumentNullException("CameraSN is null");
            }
            if (string.IsNullOrEmpty(InstrumentSN))
            {
                throw new ArgumentNullException("InstrumentSN is null");
            }
            if (MD5 == null)
            {
                throw new ArgumentNullException("MD5 is null");
            }
            if (WaveLength == null)
            {
                throw new ArgumentNullException("WaveLength is null");
            }

            // Declarations are added in id order 0 to 21, the same numbering the constructor
            // reads.
            List<LensFunctionDeclaration> functions = new List<LensFunctionDeclaration>();
            var value = BitConverter.GetBytes(VersionCode);
            functions.Add(new LensFunctionDeclaration(0, value.Length, value));
            value = BitConverter.GetBytes(Lines);
            functions.Add(new LensFunctionDeclaration(1, value.Length, value));
            value = BitConverter.GetBytes(SamplesBinning);
            functions.Add(new LensFunctionDeclaration(2, value.Length, value));
            value = BitConverter.GetBytes(Samples);
            functions.Add(new LensFunctionDeclaration(3, value.Length, value));
            value = BitConverter.GetBytes(BandsBinning);
            functions.Add(new LensFunctionDeclaration(4, value.Length, value));
            value = BitConverter.GetBytes(Bands);
            functions.Add(new LensFunctionDeclaration(5, value.Length, value));
            value = Encoding.UTF8.GetBytes(SensorSn);
            functions.Add(new LensFunctionDeclaration(6, value.Length, value));
            value = Encoding.UTF8.GetBytes(LensModel);
            functions.Add(new LensFunctionDeclaration(7, value.Length, value));
            value = BitConverter.GetBytes(Aperture);
            functions.Add(new LensFunctionDeclaration(8, value.Length, value));
            value = BitConverter.GetBytes(FocalLength);
            functions.Add(new LensFunctionDeclaration(9, value.Length, value));
            value = Encoding.UTF8.GetBytes(Description);
            functions.Add(new LensFunctionDeclaration(10, value.Length, value));
            value = BitConverter.GetBytes(CaliberStart);
            functions.Add(new LensFunctionDeclaration(11, value.Length, value));
            value = BitConverter.GetBytes(CaliberEnd);
            functions.Add(new LensFunctionDeclaration(12, value.Length, value));
            value = Encoding.UTF8.GetBytes(SaveType.ToString());
            functions.Add(new LensFunctionDeclaration(13, value.Length, value));
            value = Encoding.UTF8.GetBytes(Type.ToString());
            functions.Add(new LensFunctionDeclaration(14, value.Length, value));
            value = Encoding.UTF8.GetBytes(MD5);
            functions.Add(new LensFunctionDeclaration(15, value.Length, value));

            // WaveLength becomes 4 bytes per float. Buffer.BlockCopy copies the raw machine
            // layout, which the constructor's BitConverter.ToSingle reads back on a machine with
            // the same byte order.
            value = new byte[WaveLength.Length * 4];
            Buffer.BlockCopy(WaveLength, 0, value, 0, value.Length);
            functions.Add(new LensFunctionDeclaration(16, value.Length, value));
            value = Encoding.UTF8.GetBytes(InstrumentSN);
            functions.Add(new LensFunctionDeclaration(17, value.Length, value));
            value = Encoding.UTF8.GetBytes(DisplayModel);
            functions.Add(new LensFunctionDeclaration(18, value.Length, value));

            value = BitConverter.GetBytes(LineReverse);
            functions.Add(new LensFunctionDeclaration(19, value.Length, value));
            value = BitConverter.GetBytes(SampleReverse);
            functions.Add(new LensFunctionDeclaration(20, value.Length, value));
            value = BitConverter.GetBytes(BandReverse);
            functions.Add(new LensFunctionDeclaration(21, value.Length, value));

            // The second argument is the declaration count, 22 here, cast to ushort;
            // LensProtocolHeader.Write then writes the header to filename.
            LensProtocolHeader header = new LensProtocolHeader(1, (ushort)functions.Count, functions);
            LensProtocolHeader.Write(filename, header);
        }
    }
}
