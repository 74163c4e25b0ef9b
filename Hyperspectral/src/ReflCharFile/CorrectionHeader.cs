/*
 * Holds the settings of a reflectance correction file and converts them to and from a list of
 * numbered protocol declarations. The reading constructor parses the declarations at the start of
 * a mapped file and takes each field from a fixed type number, from 0 for VersionCode up to 16 for
 * CreateTime. It records the header's encoded size in Offset so the data after it can be found.
 * Save builds the same declarations from the properties and writes them to a new file through
 * CorrectionProtocol. Numbers are stored as BitConverter bytes, text and enum names as UTF-8, and
 * float arrays as four bytes per value.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Text;
using Hyperspectral.Tools;

namespace Hyperspectral.ReflCharFile
{
    public class CorrectionHeader
    {
        #region "Enumerate"

        /// <summary>
        /// RawData and Divide are aliases sharing the values of the first two members, so
        /// Enum.Parse accepts either name when reading.
        /// </summary>
        public enum CorrectionDataType
        {
            BlackCorrection,
            WhiteCorrection,
            RawData = BlackCorrection, Divide = WhiteCorrection
        }

        /// <summary>
        /// Face and PIXEL alias Suface and Point; Type is saved by name and parsed back with
        /// Enum.Parse.
        /// </summary>
        public enum CorrectionType
        {
            Point,
            Line,
            Suface,
            Face = Suface, PIXEL = Point
        }


        #endregion

        #region "Feature"

        public int Lines { get; set; }
        public int Samples { get; set; }
        public int Bands { get; set; }
        /// <summary>
        /// Byte size of the parsed header, so file data begins at this position; it stays 0 for a
        /// header built in memory.
        /// </summary>
        public long Offset { get; private set; }

        #endregion


        #region Param

        /// <summary>
        /// These defaults apply only to headers created in memory; the reading constructor
        /// overwrites them.
        /// </summary>
        public int VersionCode { get; set; } = 1;
        public string CameraSN { get; set; }
        public int SamplesBinning { get; set; } = 1;
        public int BandsBinning { get; set; } = 1;
        public SpectralFile.EnumInterleave SaveType { get; set; } = SpectralFile.EnumInterleave.bil;
        public CorrectionDataType DataType { get; set; } = CorrectionDataType.BlackCorrection;
        public CorrectionType Type { get; set; } = CorrectionType.Point;

        public float ExposureTime { get; set; }
        public float Gain { get; set; }
        public float FrameRate { get;set; } 

        public float[] WaveLength { get; set; }

        /// <summary>
        /// Backing store for ReflexCoefficient, kept private so every value passes through the
        /// setter's scaling.
        /// </summary>
        private float[] reflexCoefficient { get; set; }
        public float[] ReflexCoefficient
        {
            get => reflexCoefficient;
            set
            {
                // Null or empty input leaves the previous coefficients unchanged; otherwise the
                // array is copied rather than kept by reference.
                if (value != null && value.Length != 0)
                {
                    reflexCoefficient = new float[value.Length];
                    for (int b = 0; b < value.Length; b++)
                    {
                        // Values above 2 are taken as percentages, so 95 becomes 0.95 while 0.9 or
                        // 1.5 stay as given.
                        reflexCoefficient[b] = value[b] > 2 ? value[b] / 100 : value[b];
                    }
                }
            }
        }
        public string MD5 { get; set; }
        /// <summary>
        /// Set when the object is built and replaced by the stored ticks when a file has
        /// declaration 16.
        /// </summary>
        public DateTime CreateTime { get; set; } = DateTime.Now;
        #endregion

        /// <summary>
        /// 读取反射率文件
        /// </summary>
        /// <param name="mappedFile"></param>
        public CorrectionHeader(MemoryMappedFile mappedFile)
        {
            // Parses all declarations first, and each field below then looks one up by its type
            // number.
            var protocol = CorrectionProtocol.ProtocolHeader.Read(mappedFile);

            // The header's byte count: 8 fixed bytes plus 10 bytes of type and length per
            // declaration plus the value bytes.
            Offset = protocol.Size;

            using (var stream = mappedFile.CreateViewAccessor())
            {
                // Declarations 0 to 11 and 14 are used without a null check, so a file lacking any
                // of them fails when its Value is read; 12, 13, 15 and 16 are optional.
                var functionDeclaration_0 = protocol.GetFunctionDeclaration(0);

                VersionCode = BitConverter.ToInt32(functionDeclaration_0.Value, 0);

                var functionDeclaration_1 = protocol.GetFunctionDeclaration(1);

                Lines = BitConverter.ToInt32(functionDeclaration_1.Value,0);

                var functionDeclaration_2 = protocol.GetFunctionDeclaration(2);

                SamplesBinning = BitConverter.ToInt32(functionDeclaration_2.Value, 0);

                var functionDeclaration_3 = protocol.GetFunctionDeclaration(3);

                Samples = BitConverter.ToInt32(functionDeclaration_3.Value, 0);

                var functionDeclaration_4 = protocol.GetFunctionDeclaration(4);

                BandsBinning = BitConverter.ToInt32(functionDeclaration_4.Value, 0);

                var functionDeclaration_5 = protocol.GetFunctionDeclaration(5);

                Bands = BitConverter.ToInt32(functionDeclaration_5.Value, 0);

                var functionDeclaration_6 = protocol.GetFunctionDeclaration(6);
                
                CameraSN = Encoding.UTF8.GetString(functionDeclaration_6.Value);

                var functionDeclaration_7 = protocol.GetFunctionDeclaration(7);
                var st_ = Encoding.UTF8.GetString(functionDeclaration_7.Value);
                // The stored name must match a member name exactly, because this Enum.Parse
                // overload is case-sensitive; otherwise it throws.
                SaveType = (SpectralFile.EnumInterleave)Enum.Parse(typeof(SpectralFile.EnumInterleave), st_);

                var functionDeclaration_8 = protocol.GetFunctionDeclaration(8);
                var ct_ = Encoding.UTF8.GetString(functionDeclaration_8.Value);
                DataType = (CorrectionDataType)Enum.Parse(typeof(CorrectionDataType), ct_);

                var functionDeclaration_9 = protocol.GetFunctionDeclaration(9);
                var cot_ = Encoding.UTF8.GetString(functionDeclaration_9.Value);
                Type = (CorrectionType)Enum.Parse(typeof(CorrectionType), cot_);

                var functionDeclaration_10 = protocol.GetFunctionDeclaration(10);

                ExposureTime = BitConverter.ToSingle(functionDeclaration_10.Value, 0);

                var functionDeclaration_11 = protocol.GetFunctionDeclaration(11);

                Gain = BitConverter.ToSingle(functionDeclaration_11.Value, 0);

                var functionDeclaration_12 = protocol.GetFunctionDeclaration(12);

                if (functionDeclaration_12 != null)
                {
                    // Four bytes per float, so integer division by 4 drops any trailing partial
                    // value.
                    var wlength = new float[functionDeclaration_12.Length / 4];

                    for (int index = 0; index < wlength.Length; index++)
                    {
                        wlength[index] = BitConverter.ToSingle(functionDeclaration_12.Value, index * 4);
                    }

                    WaveLength = wlength;
                }

                var functionDeclaration_13 = protocol.GetFunctionDeclaration(13);

                if (functionDeclaration_13 != null)
                {
                    var rc = new float[functionDeclaration_13.Length / 4];

                    for (int index = 0; index < rc.Length; index++)
                    {
                        rc[index] = BitConverter.ToSingle(functionDeclaration_13.Value, index * 4);
                    }

                    // Assigned through the setter, so stored values above 2 are scaled as
                    // percentages on load as well.
                    ReflexCoefficient = rc;
                }

                var functionDeclaration_14 = protocol.GetFunctionDeclaration(14);
                MD5 = Encoding.UTF8.GetString(functionDeclaration_14.Value);

                var functionDeclaration_15 = protocol.GetFunctionDeclaration(15);

                if(functionDeclaration_15 != null)
                {
                    var fps = BitConverter.ToSingle(functionDeclaration_15.Value, 0);
                    FrameRate = fps;
                }

                var functionDeclaration_16 = protocol.GetFunctionDeclaration(16);

                if (functionDeclaration_16 != null)
                { 
                    // Stored as a tick count, so it is read back with DateTimeKind.Unspecified.
                    var ctime = new DateTime(BitConverter.ToInt64(functionDeclaration_16.Value, 0));
                    CreateTime = ctime;
                }
            }
        }

        /// <summary>
        /// 创建反射率文件头
        /// </summary>
        public CorrectionHeader()
        {

        }

        public void Save(string filename)
        {
            // CameraSN and MD5 are required; every other field either has a value or is skipped
            // when null.
            if (CameraSN == null) throw new ArgumentNullException(nameof(CameraSN) + " is null");
            if (MD5 == null) throw new ArgumentNullException(nameof(MD5) + " is null");

            var functions = new System.Collections.Generic.List<CorrectionProtocol.FunctionDeclaration>();
            var value = BitConverter.GetBytes(VersionCode);
            functions.Add(new CorrectionProtocol.FunctionDeclaration(0, value.Length, value));

            value = BitConverter.GetBytes(Lines);
            functions.Add(new CorrectionProtocol.FunctionDeclaration(1, value.Length, value));

            value = BitConverter.GetBytes(SamplesBinning);
            functions.Add(new CorrectionProtocol.FunctionDeclaration(2, value.Length, value));

            value = BitConverter.GetBytes(Samples);
            functions.Add(new CorrectionProtocol.FunctionDeclaration(3, value.Length, value));

            value = BitConverter.GetBytes(BandsBinning);
            functions.Add(new CorrectionProtocol.FunctionDeclaration(4, value.Length, value));

            value = BitConverter.GetBytes(Bands);
            functions.Add(new CorrectionProtocol.FunctionDeclaration(5, value.Length, value));

            value = Encoding.UTF8.GetBytes(CameraSN);
            functions.Add(new CorrectionProtocol.FunctionDeclaration(6, value.Length, value));
            
            value = Encoding.UTF8.GetBytes(SaveType.ToString());
            functions.Add(new CorrectionProtocol.FunctionDeclaration(7, value.Length, value));

            value = Encoding.UTF8.GetBytes(DataType.ToString());
            functions.Add(new CorrectionProtocol.FunctionDeclaration(8, value.Length, value));

            value = Encoding.UTF8.GetBytes(Type.ToString());
            functions.Add(new CorrectionProtocol.FunctionDeclaration(9, value.Length, value));

            value = BitConverter.GetBytes(ExposureTime);
            functions.Add(new CorrectionProtocol.FunctionDeclaration(10, value.Length, value));

            value = BitConverter.GetBytes(Gain);
            functions.Add(new CorrectionProtocol.FunctionDeclaration(11, value.Length, value));

            // WaveLength and ReflexCoefficient are written only when set, matching the optional
            // reads of declarations 12 and 13.
            if (WaveLength != null)
            {
                value = new byte[WaveLength.Length * 4];

                for (int index = 0; index < WaveLength.Length; index++)
                {
                    var item = BitConverter.GetBytes(WaveLength[index]);
                    for (int i = 0; i < item.Length; i++)
                    {
                        value[index * 4 + i] = item[i];
                    }
                }

                functions.Add(new CorrectionProtocol.FunctionDeclaration(12, value.Length, value));
            }

            if (ReflexCoefficient != null)
            {
                value = new byte[ReflexCoefficient.Length * 4];

                for (int index = 0; index < ReflexCoefficient.Length; index++)
                {
                    var item = BitConverter.GetBytes(ReflexCoefficient[index]);
                    for (int i = 0; i < item.Length; i++)
                    {
                        value[index * 4 + i] = item[i];
                    }
                }

                functions.Add(new CorrectionProtocol.FunctionDeclaration(13, value.Length, value));
            }

            value = Encoding.UTF8.GetBytes(MD5);
            functions.Add(new CorrectionProtocol.FunctionDeclaration(14, value.Length, value));

            // FrameRate and CreateTime are always written, even though the reader treats them as
            // optional.
            value = BitConverter.GetBytes(FrameRate);
            functions.Add(new CorrectionProtocol.FunctionDeclaration(15, value.Length, value));

            value = BitConverter.GetBytes(CreateTime.Ticks);
            functions.Add(new CorrectionProtocol.FunctionDeclaration(16, value.Length, value));

            // Protocol version 1. The count is the number of declarations, 15 to 17 here, and Read
            // uses it to know how many to parse.
            var protocol = new CorrectionProtocol.ProtocolHeader(1, unchecked((ushort)functions.Count), functions);

            // Writes to a new file and replaces any existing one, since the writer uses
            // FileMode.Create.
            CorrectionProtocol.ProtocolHeader.Write(filename, protocol);
        }
    }
}
