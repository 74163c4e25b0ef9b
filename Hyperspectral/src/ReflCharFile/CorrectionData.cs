/*
 * Stores a black or white correction frame as Lines rows of float pixels inside a memory-mapped
 * file. The map is either opened from a saved file, whose header precedes the pixels, or created
 * empty and filled row by row. Within a row the values are grouped by band: band b of sample s
 * sits at float index s + b * Samples. Writable instances track which rows were added;
 * CreateVerificationCode needs every row and stores a checksum in Header.MD5, and Save then needs
 * that checksum and writes the header followed by the rows. Dispose releases the map and any
 * temporary backing file.
 */
using Hyperspectral.Tools;
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace Hyperspectral.ReflCharFile
{
    /// <summary>
    /// 黑白校正数据类
    /// </summary>
    public class CorrectionData : IDisposable
    {
        /// <summary>
        /// The extension used must agree with Header.DataType, since the file constructor rejects a
        /// file whose extension and header type disagree.
        /// </summary>
        public const string FILE_EXTENSION_BLACK = ".briretoblack";
        public const string FILE_EXTENSION_WHITE = ".briretowhite";

        /// <summary>
        /// 校正数据头部
        /// </summary>
        public readonly CorrectionHeader Header;

        /// <summary>
        /// 内存映射
        /// </summary>
        private readonly MemoryMappedFile _raw;

        /// <summary>
        /// 只读
        /// </summary>
        private readonly bool _readOnly;

        /// <summary>
        /// 保存标记
        /// </summary>
        private bool[] _savedTags;

        /// <summary>
        /// 一个数据有多少行
        /// </summary>
        public int Lines => this.Header.Lines;

        /// <summary>
        /// 一行数据有多少像素
        /// </summary>
        public int Samples => this.Header.Samples;

        /// <summary>
        /// 文件包含的波段数量
        /// </summary>
        public int Bands => this.Header.Bands;

        /// <summary>
        /// 数据的真实起始位置
        /// </summary>
        public long Offset => Header.Offset;

        /// <summary>
        /// 1行数据的字节数
        /// </summary>
        public int SizeOfLine => Samples * Bands * sizeof(float);

        /// <summary>
        /// Path of the temporary file that backs the map on Linux; it stays empty otherwise, and
        /// Dispose deletes the file only when it is set.
        /// </summary>
        private string _tempMapPath = string.Empty;
        /// <summary>
        /// 从文件中创建校正数据(创建为只读)
        /// </summary>
        /// <param name="fileName"></param>
        public CorrectionData(string fileName)
        {
            // The test is an EndsWith on the exact strings, so a name ending in an upper-case
            // variant of either extension is rejected.
            if (!fileName.EndsWith(FILE_EXTENSION_BLACK) && !fileName.EndsWith(FILE_EXTENSION_WHITE))
            {
                throw new ArgumentException("Please check file extension");
            }

            // The whole file is mapped, header included; the header is parsed from this map, and
            // pixel reads later skip Header.Offset bytes to reach row 0.
            _raw = MemoryMappedFile.CreateFromFile(fileName, FileMode.Open);
            this.Header = new CorrectionHeader(_raw);

            // Only a black or white header whose extension names the other kind is rejected; other
            // data types pass without this check. The map is disposed before throwing so the file
            // is not left open.
            if (Header.DataType == CorrectionHeader.CorrectionDataType.BlackCorrection)
            {
                if (!fileName.EndsWith(FILE_EXTENSION_BLACK))
                {
                    Dispose();
                    throw new ArgumentException("CorrectionDataType error, please file extension");
                }
            }

            if (Header.DataType == CorrectionHeader.CorrectionDataType.WhiteCorrection)
            {
                if (!fileName.EndsWith(FILE_EXTENSION_WHITE))
                {
                    Dispose();
                    throw new ArgumentException("CorrectionDataType error, please file extension");
                }
            }

            // This flag belongs to this class only: it blocks AddLineData and makes the readers
            // add Header.Offset to every position.
            _readOnly = true;
        }

        /// <summary>
        /// 从已有的MemoryMappedFile创建校正数据(创建为只读)
        /// </summary>
        /// <param name="raw"></param>
        public CorrectionData(MemoryMappedFile raw)
        {
            // The map is read as a header followed by pixels, as with the file constructor, but no
            // extension or type check applies; Dispose will dispose this caller-supplied map.
            _raw = raw;
            this.Header = new CorrectionHeader(_raw);
            _readOnly = true;
        }

        /// <summary>
        /// 创建一个新的校正数据类
        /// </summary>
        /// <param name="header"></param>
        public CorrectionData(CorrectionHeader header) : this(Guid.NewGuid().ToString(), header)
        {
        }

        /// <summary>
        /// 创建一个新的校正数据类
        /// </summary>
        /// <param name="mapName"></param>
        /// <param name="header"></param>
        public CorrectionData(string mapName, CorrectionHeader header)
        {
            // The header is kept as given and the map holds pixels only, with no header in front,
            // so offsets in this mode start at 0.
            this.Header = header;
            // One flag per row, set by AddLineData; only this constructor allocates it, so it
            // stays null for read-only instances, which is why CreateVerificationCode and Save
            // test _readOnly before reading it.
            _savedTags = new bool[header.Lines];

            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // On Windows the map is a named map with no file behind it; CreateOrOpen attaches
                // to an existing map of the same name, so instances given the same mapName share
                // their pixels. The size Lines * SizeOfLine is computed as long, e.g. 2000 rows of
                // 640 samples by 300 bands give 2000 * 768000 = 1,536,000,000 bytes.
                _raw = MemoryMappedFile.CreateOrOpen(mapName, (long)Lines * SizeOfLine, MemoryMappedFileAccess.ReadWrite);
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                // On Linux a file named mapName in the temp folder backs the map; FileMode.Create
                // replaces an existing file of that name, and the path is kept so Dispose can
                // delete it.
                string path = Path.Combine(Path.GetTempPath(), mapName);
                _tempMapPath = path;

                _raw = MemoryMappedFile.CreateFromFile(path, FileMode.Create, null, (long)Lines * SizeOfLine, MemoryMappedFileAccess.ReadWrite);
            }   

            _readOnly = false;
        }

        /// <summary>
        /// 添加行数据(当行数超出Header的Lines时会抛出异常)
        /// </summary>
        /// <param name="lineIndex"></param>
        /// <param name="data"></param>
        public unsafe void AddLineData(int lineIndex, float[] data)
        {
            // Only maps made by the header constructors accept rows; data must hold exactly one
            // row, Samples * Bands floats, already grouped by band as GetLineData returns it.
            if (_readOnly)
                throw new InvalidOperationException("This correctionData is readOnly");
            if (data.Length != SizeOfLine / 4 || lineIndex >= Lines)
                throw new ArgumentOutOfRangeException();

            // Rows are packed back to back from byte 0: row 3 with 7680-byte rows starts at byte
            // 23040. The cast to long keeps the product from overflowing int on large frames.
            var offset = (long)lineIndex * SizeOfLine;
            var length = data.Length * (long)sizeof(float);

            MemoryMappedViewStream viewStream = _raw.CreateViewStream(offset, length);

            byte* lineStart = null;
            // AcquirePointer yields the start of the mapped view, which is aligned to a page
            // boundary; adding PointerOffset moves the pointer to the requested offset.
            viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref lineStart);
            lineStart += viewStream.PointerOffset;

            fixed (float* pStart = data)
            {
                byte* pData = (byte*)pStart;

                // The floats are copied one byte at a time, so values land in the map in this
                // machine's byte order.
                for (int i = 0; i < length; i++)
                {
                    *(lineStart) = *(pData);
                    lineStart++;
                    pData++;
                }
            }

            // The row is marked only after its bytes are written; CreateVerificationCode and Save
            // refuse to run while any row is unmarked, and writing a row again simply overwrites
            // it.
            _savedTags[lineIndex] = true;
            MemoryMappedFileEx.ReleaseStream(viewStream);
        }

        /// <summary>
        /// 添加行数据(当行数超出Header的Lines时会抛出异常)
        /// </summary>
        /// <param name="lineIndex"></param>
        /// <param name="data"></param>
        public unsafe void AddLineData(int lineIndex, byte[] data)
        {
            if (_readOnly)
                throw new InvalidOperationException("This correctionData is readOnly");
            // Same as the float overload, but data must be SizeOfLine raw bytes, four per float
            // value.
            if (data.Length != SizeOfLine || lineIndex >= Lines)
                throw new ArgumentOutOfRangeException();

            var offset = (long)lineIndex * SizeOfLine;
            int length = data.Length;

            MemoryMappedViewStream viewStream = _raw.CreateViewStream(offset, length);

            byte* lineStart = null;
            viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref lineStart);
            lineStart += viewStream.PointerOffset;

            for (int i = 0; i < length; i++)
            {
                *(lineStart) = data[i];
                lineStart++;
            }

            _savedTags[lineIndex] = true;

            MemoryMappedFileEx.ReleaseStream(viewStream);
        }

        /// <summary>
        /// 获取某一行的数据
        /// </summary>
        /// <param name="line"></param>
        /// <param name="supportBands">支持的波段(Null为所有波段)</param>
        /// <returns></returns>
        public unsafe float[] GetLineData(int line = 0, int[] supportBands = null)
        {
            //检测行越界
            if (line >= Lines)
                throw new ArgumentOutOfRangeException();

            //检测支持波段越界
            if (supportBands != null && supportBands.ToList().Exists(v => v >= Bands))
                throw new ArgumentOutOfRangeException();

            // With no band list the result is the whole row, Samples * Bands values; with a list
            // it holds Samples values per listed band, in the list's order.
            float[] result = new float[supportBands == null ? (SizeOfLine / 4) : Samples * supportBands.Length];
            // Read-only instances skip the header at Header.Offset; writable maps hold no header,
            // so their rows start at 0.
            var offset = (_readOnly ? Offset : 0) + (long)line * SizeOfLine;
            var length =  SizeOfLine;

            // The view always covers a full row, even when only some bands are wanted.
            MemoryMappedViewStream stream = _raw.CreateViewStream(offset, length); //分块读取追踪文件

            byte* start = null; //起始指针
            stream.SafeMemoryMappedViewHandle.AcquirePointer(ref start);
            start += stream.PointerOffset;

            float* intensity = (float*)start;

            for (int i = 0; i < Samples; i++)
            {
                //单次循环只添加这个像素下 supportBands 的值
                if (supportBands != null)
                {
                    for (int j = 0; j < supportBands.Length; j++)
                    {
                        // With Samples = 4 and supportBands = {2, 0}, result[0..3] come from
                        // intensity[8..11] (band 2) and result[4..7] from intensity[0..3] (band
                        // 0); a band listed twice is copied twice.
                        int pos = i + supportBands[j] * Samples;
                        result[i + j * Samples] = intensity[pos];
                    }
                }
                else
                {
                    // Without a band list each position is copied to the same index, so the result
                    // mirrors the row's layout.
                    for (int j = 0; j < Bands; j++)
                    {
                        int pos = i + j * Samples;
                        result[pos] = intensity[pos];
                    }
                }
            }

            // The result is a new array, so it stays usable after the view is released.
            MemoryMappedFileEx.ReleaseStream(stream);

            return result;
        }


        /// <summary>
        /// 获取某一行下某一个像素的值
        /// </summary>
        /// <param name="line"></param>
        /// <param name="sample"></param>
        /// <param name="supportBands"></param>
        /// <returns></returns>
        public unsafe float[] GetPointData(int line = 0, int sample = 0, int[] supportBands = null)
        {
            //检测行越界
            if (line >= Lines || sample >= Samples)
                throw new ArgumentOutOfRangeException();

            //检测支持波段越界
            if (supportBands != null && supportBands.ToList().Exists(v => v >= Bands))
                throw new ArgumentOutOfRangeException();

            // One value per band, or per listed band, for a single pixel.
            float[] result = new float[supportBands == null ? Bands : supportBands.Length];
            var offset = (_readOnly ? Offset : 0) + (long)line * SizeOfLine;
            var length =  SizeOfLine;

            MemoryMappedViewStream stream = _raw.CreateViewStream(offset, length); //分块读取追踪文件

            byte* start = null; //起始指针
            stream.SafeMemoryMappedViewHandle.AcquirePointer(ref start);
            start += stream.PointerOffset;

            float* intensity = (float*)start;
            if (supportBands != null)
            {
                for (int i = 0; i < supportBands.Length; i++)
                {
                    // For sample 5 of band 2 with Samples = 640, this is float 5 + 2 * 640 = 1285
                    // of the row.
                    int pos = sample + supportBands[i] * Samples;
                    result[i] = intensity[pos];
                }
            }
            else
            {
                for (int i = 0; i < Bands; i++)
                {
                    int pos = sample + i * Samples;
                    result[i] = intensity[pos];
                }
            }

            MemoryMappedFileEx.ReleaseStream(stream);

            return result;
        }

        /// <summary>
        /// 生成MD5
        /// </summary>
        /// <param name="progress"></param>
        public void CreateVerificationCode(Action<int, int, bool> progress = null)
        {
            // A writable instance must have every row added first; read-only instances skip the
            // test, so their null flag array is never read.
            if (!_readOnly && _savedTags.ToList().Exists(v => v == false))
            {
                throw new ArgumentNullException("Correction data not fully added");
            }

            // Rows are fed to MD5 in order from row 0, the last row closing the hash.
            // VerifCorrectionData repeats these exact steps, so any change here must be made there
            // too or stored checksums will stop matching.
            using (MD5 md5 = MD5.Create())
            {
                byte[] result = null;
                for (int i = 0; i < Lines; i++)
                {
                    float[] data = GetLineData(i);

                    if (i == Lines - 1)
                    {
                        result = md5.TransformFinalBlock(data.ToByteArray(), 0, data.Length);
                    }
                    else
                    {
                        md5.TransformBlock(data.ToByteArray(), 0, 0, result, 0);
                    }

                    // progress receives (current row, total rows, false) after each row, then
                    // (Lines, Lines, false) once the hash is stored.
                    progress?.Invoke(i, Lines, false);
                }

                // The hash is held only in Header.MD5 and reaches disk when Save writes the
                // header.
                Header.MD5 = result.ToMd5();
                progress?.Invoke(Lines, Lines, false);
            }
        }

        /// <summary>
        /// 验证数据是否通过
        /// </summary>
        /// <param name="progress"></param>
        /// <returns></returns>
        public bool VerifCorrectionData(Action<int, int, bool> progress = null)
        {
            // Recomputes the checksum with the same steps as CreateVerificationCode, without the
            // added-row check, and compares the ToMd5 text with Header.MD5 by string equality.
            byte[] result = null;
            using (MD5 md5 = MD5.Create())
            {
                for (int i = 0; i < Lines; i++)
                {
                    float[] data = GetLineData(i);

                    if (i == Lines - 1)
                    {
                        result = md5.TransformFinalBlock(data.ToByteArray(), 0, data.Length);
                    }
                    else
                    {
                        md5.TransformBlock(data.ToByteArray(), 0, 0, result, 0);
                    }

                    progress?.Invoke(i, Lines, false);
                }

                progress?.Invoke(Lines, Lines, false);
            }
            return Header.MD5 == result.ToMd5();
        }

        /// <summary>
        /// Checks run in order: per-band arrays in the header must have Bands entries when present,
        /// every row must be added on a writable instance, and Header.MD5 must be set, so
        /// CreateVerificationCode has to run before Save.
        /// </summary>
        public void Save(string filename)
        {
            
            if (Header.WaveLength != null && Header.WaveLength.Length != Bands)
            {
                throw new ArgumentNullException("WaveLength length must equal Bands");
            }

            if (Header.ReflexCoefficient != null && Header.ReflexCoefficient.Length != Bands)
            {
                throw new ArgumentNullException("ReflexCoefficient length must equal Bands");
            }

            if (!_readOnly && _savedTags.ToList().Exists(v => v == false))
            {
                throw new ArgumentNullException("Correction data not fully added");
            }

            if (Header.MD5 == null)
            {
                throw new ArgumentNullException("MD5 is null");
            }

            // Header.Save writes the header first; the rows are then appended after it, so the
            // file ends with Lines * SizeOfLine bytes of pixels.
            Header.Save(filename);

            using (FileStream stream = new FileStream(filename, FileMode.Append))
            {
                using (var accessor = _raw.CreateViewAccessor())
                {
                    for (int i = 0; i < Lines; i++)
                    {
                        // Rows are read from past Header.Offset on read-only instances and from 0
                        // on writable ones, matching the readers' layout.
                        var offset = (_readOnly ? Offset : 0) + (long)i * SizeOfLine;
                        byte[] buffer = new byte[SizeOfLine];

                        accessor.ReadArray(offset, buffer, 0, buffer.Length);
                        stream.Write(buffer, 0, buffer.Length);
                    }
                    
                }
            }
        }

        /// <summary>
        /// The failing file constructor also calls this before throwing, at which point
        /// _tempMapPath is still empty, so no file is deleted.
        /// </summary>
        public void Dispose()
        {
            _raw.Dispose();

            if (!string.IsNullOrEmpty(_tempMapPath) && File.Exists(_tempMapPath))
            {
                File.Delete(_tempMapPath);
            }
        }
    }

}
