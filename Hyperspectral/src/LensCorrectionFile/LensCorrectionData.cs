/*
 * Stores lens correction data as rows of 32-bit floats in a memory-mapped file. Each row holds
 * Samples × Bands values laid out band after band, so sample s of band b sits at s + b × Samples.
 * A writable instance creates or opens a named map with no header: one row per line plus, for
 * Surface data, a trailing line-correction row at index Lines. Callers fill the rows with
 * SetFaceData and SetLineData, then call CreateVerificationCode and Save, which writes the header
 * and appends the rows after it. A read-only instance maps an existing file whose rows follow the
 * header, so reads add Header.Offset only in read-only mode. Reads return all bands or a chosen
 * band list, and the target methods pick the nearest source sample for another sample width.
 */
using Hyperspectral.Tools;
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Security.Cryptography;

namespace Hyperspectral.LensCorrectionFile
{
    public class LensCorrectionData : IDisposable
    {
        /// <summary>
        /// The file-name constructor checks this suffix and throws before anything is mapped when
        /// the name does not end with it.
        /// </summary>
        public const string FILE_EXTENSION = ".briretolens";
        public readonly LensCorrectionHeader Header;
        /// <summary>
        /// Holds either a whole file with the header first (read-only) or a header-less named map
        /// (writable); Dispose releases it in both cases.
        /// </summary>
        private readonly MemoryMappedFile _raw;
        /// <summary>
        /// True for both mapped-file constructors; it blocks every Set method and makes reads skip
        /// Header.Offset bytes.
        /// </summary>
        private readonly bool _readOnly;
        /// <summary>
        /// One flag per row of the writable map, set when that row is written. It stays null in
        /// read-only mode, which is why the completeness checks test _readOnly first.
        /// </summary>
        private bool[] _savedTags;

        public int Lines => Header.Lines;
        public int Samples => Header.Samples;
        public int Bands => Header.Bands;
        public long Offset => Header.Offset;
        /// <summary>
        /// Bytes per row at four bytes per float; for example, 640 samples × 224 bands gives
        /// 573,440 bytes.
        /// </summary>
        public int SizeOfLine => Samples * Bands * 4;

        /// <summary>
        /// 根据文件名初始化
        /// </summary>
        /// <param name="fileName"></param>
        public LensCorrectionData(string fileName)
        {
            if (!fileName.EndsWith(FILE_EXTENSION))
            {
                throw new ArgumentException("Please check file extension");
            }

            // The file is mapped in place and Header is parsed from the same map, so data rows
            // begin Header.Offset bytes in.
            _raw = MemoryMappedFile.CreateFromFile(fileName, FileMode.Open);
            Header = new LensCorrectionHeader(_raw);
            _readOnly = true;
        }

        /// <summary>
        /// 根据文件读取
        /// </summary>
        /// <param name="raw"></param>
        public LensCorrectionData(MemoryMappedFile raw)
        {
            // The caller's map is adopted and is disposed together with this instance.
            _raw = raw;
            Header = new LensCorrectionHeader(_raw);
            _readOnly = true;
        }

        /// <summary>
        /// 构造镜头校正数据
        /// </summary>
        /// <param name="header"></param>
        public LensCorrectionData(LensCorrectionHeader header) : this(Guid.NewGuid().ToString(), header)
        {

        }

        /// <summary>
        /// 构造镜头校正数据
        /// </summary>
        /// <param name="mapName"></param>
        /// <param name="header"></param>
        public LensCorrectionData(string mapName, LensCorrectionHeader header)
        {
            Header = header;
            // Surface data reserves one extra row after the face rows for the line-correction row;
            // for example, Lines = 100 gives 101 rows.
            var maxLines = header.Type == LensCorrectionHeader.CorrectionType.Surface ? Lines + 1 : Lines;
            _savedTags = new bool[maxLines];
            // The long cast keeps the capacity product out of int overflow. CreateOrOpen opens an
            // existing map of the same name, and the header-only constructor avoids that by
            // passing a new Guid as the name.
            _raw = MemoryMappedFile.CreateOrOpen(mapName, (long)maxLines * SizeOfLine, MemoryMappedFileAccess.ReadWrite);
            _readOnly = false;
        }

        /// <summary>
        /// 写入线数据，原则上此数据每个像素的不应相同
        /// </summary>
        /// <param name="data"></param>
        public unsafe void SetLineData(float[] data)
        {
            if (_readOnly) throw new InvalidOperationException("This data is readOnly");
            // data must hold exactly one full row of Samples × Bands floats.
            if (data.Length != SizeOfLine / 4) throw new ArgumentOutOfRangeException();

            // Line data lives in row 0, while for Surface data it is the extra row at index Lines,
            // after all face rows.
            var index = Header.Type == LensCorrectionHeader.CorrectionType.Line ? 0 : Lines;

            // A writable map has no header, so the offset is just the row index times the row
            // size.
            var offset = (long)index * SizeOfLine;
            var length = data.Length * 4;
            var viewStream = _raw.CreateViewStream(offset, length);
            byte* pos = null;
            viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref pos);
            // The handle's pointer is the start of the underlying aligned view; PointerOffset
            // advances it to the first requested byte.
            pos += viewStream.PointerOffset;
            // The array is pinned so its bytes can be copied one by one into the view, keeping the
            // floats' in-memory byte order.
            fixed (float* pItem = data)
            {
                byte* pByte = (byte*)pItem;
                for (int b = 0; b < length; b++)
                {
                    *pos = *pByte;
                    pos++;
                    pByte++;
                }
            }

            // Marks the row as written for the completeness checks in CreateVerificationCode and
            // Save.
            _savedTags[index] = true;
            MemoryMappedFileEx.ReleaseStream(viewStream);
        }

        /// <summary>
        /// 写入面数据的一行
        /// </summary>
        /// <param name="lineIndex"></param>
        /// <param name="data"></param>
        public unsafe void SetFaceData(int lineIndex, float[] data)
        {
            if (_readOnly) throw new InvalidOperationException("This data is readOnly");
            if (Header.Type != LensCorrectionHeader.CorrectionType.Surface) throw new InvalidOperationException();
            // lineIndex must be below Lines, so the trailing line row cannot be written here and
            // is reached only through SetLineData.
            if (data.Length != SizeOfLine / 4 || lineIndex >= Lines) throw new ArgumentOutOfRangeException();

            var offset = (long)lineIndex * SizeOfLine;
            var length = data.Length * 4;
            var viewStream = _raw.CreateViewStream(offset, length);
            byte* pos = null;
            viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref pos);
            pos += viewStream.PointerOffset;
            fixed (float* pItem = data)
            {
                byte* pByte = (byte*)pItem;
                for (int b = 0; b < length; b++)
                {
                    *pos = *pByte;
                    pos++;
                    pByte++;
                }
            }

            _savedTags[lineIndex] = true;
            MemoryMappedFileEx.ReleaseStream(viewStream);
        }

        /// <summary>
        /// 写入面数据的一行
        /// </summary>
        /// <param name="lineIndex"></param>
        /// <param name="data"></param>
        public unsafe void SetFaceData(int lineIndex, byte[] data)
        {
            if (_readOnly) throw new InvalidOperationException("This data is readOnly");
            if (Header.Type != LensCorrectionHeader.CorrectionType.Surface) throw new InvalidOperationException();
            // This byte variant takes one raw row of exactly SizeOfLine bytes and copies it
            // unchanged.
            if (data.Length != SizeOfLine || lineIndex >= Lines) throw new ArgumentOutOfRangeException();

            var offset = (long)lineIndex * SizeOfLine;
            var length = data.Length;
            var viewStream = _raw.CreateViewStream(offset, length);
            byte* pos = null;
            viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref pos);
            pos += viewStream.PointerOffset;
            for (int b = 0; b < length; b++)
            {
                *pos = data[b];
                pos++;
            }
            _savedTags[lineIndex] = true;
            MemoryMappedFileEx.ReleaseStream(viewStream);
        }

        /// <summary>
        /// 全部读取行数据
        /// </summary>
        /// <param name="supportBands"></param>
        /// <returns></returns>
        public unsafe float[] GetLineData(int[] supportBands = null)
        {
            // With a band list, the result holds only those bands in list order, so its length is
            // Samples × supportBands.Length.
            var buffer = new float[supportBands == null ? SizeOfLine / 4 : Samples * supportBands.Length];

            var index = Header.Type == LensCorrectionHeader.CorrectionType.Line ? 0 : Lines;

            // A read-only map starts with the file header, so Header.Offset is added; a writable
            // map has no header.
            var offset = (_readOnly ? Header.Offset : 0) + (long)index * SizeOfLine;
            var length = SizeOfLine;
            var viewStream = _raw.CreateViewStream(offset, length);
            byte* pos = null;
            viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref pos);
            pos += viewStream.PointerOffset;

            var pFloat = (float*)pos;

            for (int s = 0; s < Samples; s++)
            {
                if (supportBands != null)
                {
                    for (int b = 0; b < supportBands.Length; b++)
                    {
                        // The source index uses the real band number and the destination uses the
                        // band's position in the list. For supportBands {5, 9} and 640 samples,
                        // band 9 of sample 3 is read from 9 × 640 + 3 and stored at 640 + 3.
                        var wavePosition = s + supportBands[b] * Samples;
                        buffer[s + b * Samples] = pFloat[wavePosition];
                    }
                }
                else
                {
                    // Without a band list, the row is copied index for index.
                    for (int b = 0; b < Bands; b++)
                    {
                        var wavePosition = s + b * Samples;
                        buffer[wavePosition] = pFloat[wavePosition];
                    }
                }
            }

            MemoryMappedFileEx.ReleaseStream(viewStream);

            return buffer;
        }

        /// <summary>
        /// 读取面数据
        /// </summary>
        /// <param name="line"></param>
        /// <param name="supportBands"></param>
        /// <returns></returns>
        public unsafe float[] GetFaceData(int line, int[] supportBands = null)
        {
            if (Header.Type != LensCorrectionHeader.CorrectionType.Surface)
            {
                throw new InvalidOperationException();
            }

            // line must be below Lines; the trailing line row of Surface data is read by
            // GetLineData instead.
            if (line >= Lines)
            {
                throw new ArgumentOutOfRangeException();
            }

            var buffer = new float[supportBands == null ? SizeOfLine / 4 : Samples * supportBands.Length];

            var offset = (_readOnly ? Header.Offset : 0) + (long)line * SizeOfLine;
            var length = SizeOfLine;
            var viewStream = _raw.CreateViewStream(offset, length);
            byte* pos = null;
            viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref pos);
            pos += viewStream.PointerOffset;

            var floatPtr = (float*)pos;

            for (int s = 0; s < Samples; s++)
            {
                if (supportBands != null)
                {
                    for (int b = 0; b < supportBands.Length; b++)
                    {
                        var wavePosition = s + supportBands[b] * Samples;
                        buffer[s + b * Samples] = floatPtr[wavePosition];
                    }
                }
                else
                {
                    for (int b = 0; b < Bands; b++)
                    {
                        var wavePosition = s + b * Samples;
                        buffer[wavePosition] = floatPtr[wavePosition];
                    }
                }
            }

            MemoryMappedFileEx.ReleaseStream(viewStream);

            return buffer;
        }


        /// <summary>
        /// 获取目标波段位置
        /// </summary>
        /// <param name="targetWaveLength"></param>
        /// <returns></returns>
        public int[] GetTargetWaveIndex(float[] targetWaveLength)
        {
            // WaveLength must be sorted ascending for Array.BinarySearch. Each target then gets
            // the index of an exact match or of the nearest wavelength, clamped to the first or
            // last entry when the target lies outside the range.
            if (Header.WaveLength == null) throw new InvalidOperationException("WaveLength is null");
            int[] orderIndexs = new int[targetWaveLength.Length];
            float[] orderWaveLength = Header.WaveLength;

            for (int w = 0; w < targetWaveLength.Length; w++)
            {
                var index = Array.BinarySearch(orderWaveLength, targetWaveLength[w]);

                if (index >= 0)
                {
                    orderIndexs[w] = index;
                }
                else
                {
                    // 当目标波段未获取 
                    // 对于二分查找，未找到时返回插入位置的补码
                    // 即返回 ~index 
                    // 最简单的做法是规范化目标波段的选择
                    // 做简单处理，暂不添加任何错误检测
                    var nearIndex = ~index;

                    // 越下界
                    if (nearIndex == 0) orderIndexs[w] = 0;
                    // 越上界
                    else if (nearIndex == orderWaveLength.Length) orderIndexs[w] = orderWaveLength.Length - 1;
                    // 在内
                    else
                    {
                        // 判断靠近哪个数值,向左还是向右
                        var len1 = Math.Abs(targetWaveLength[w] - orderWaveLength[nearIndex - 1]);
                        var len2 = Math.Abs(targetWaveLength[w] - orderWaveLength[nearIndex]);
                        // Ties go to the higher index because the comparison is strict. With
                        // wavelengths {400, 410, 420}, target 407 gives ~index = 1 and distances 7
                        // and 3, so index 1; target 405 is a tie and also yields 1.
                        orderIndexs[w] = len1 < len2 ? nearIndex - 1 : nearIndex;
                    }
                }
            }

            return orderIndexs;
        }

        /// <summary>
        /// 获取目标行的线
        /// </summary>
        /// <param name="line"></param>
        /// <param name="targetBands"></param>
        /// <param name="targetSamples"></param>
        /// <param name="sampleReverse"></param>
        /// <returns></returns>
        public unsafe float[] GetTargetLineData(int line, int[] targetBands, int targetSamples,bool sampleReverse = false)
        {
            // The result holds targetSamples values for each requested band, stored band after
            // band.
            float[] buffer = new float[targetSamples * targetBands.Length];

            // Maps target positions back to source samples; for example, 1280 samples and
            // targetSamples 640 give a ratio of 2.
            var ratio = (float)Samples / targetSamples;

            int maxSampleLength = Samples - 1;

            // The line index is scaled by the same sample ratio, rounded half away from zero, and
            // then clamped to Lines - 1.
            line = (int)Math.Round(ratio * line, MidpointRounding.AwayFromZero);

            line = line > (Lines - 1) ? Lines - 1 : line;

            // Line data always reads row 0, so line has no effect there; for Surface data the
            // clamp keeps reads within the face rows and away from the trailing line row.
            var offset = (_readOnly ? Header.Offset : 0) + (long)(Header.Type == LensCorrectionHeader.CorrectionType.Line ? 0 : line) * SizeOfLine;
            var viewStream = _raw.CreateViewStream(offset, SizeOfLine);
            byte* pos = null;
            viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref pos);
            pos += viewStream.PointerOffset;

            var pFloat = (float*)pos;

            for (int s = 0; s < targetSamples; s++)
            {
                // 插值
                var sampleIndex = (int)Math.Round(ratio * s, MidpointRounding.AwayFromZero);
                // Nearest-sample pick: with ratio 2, target s = 3 reads source 6 and s = 639 reads
                // 1278; the clamp catches rounding past the last sample.
                sampleIndex = sampleIndex > maxSampleLength ? maxSampleLength : sampleIndex;

                if (sampleReverse)
                {
                    // Mirrors the sample axis; with 1280 samples, source 6 becomes 1273.
                    sampleIndex = maxSampleLength - sampleIndex;
                }

                for (int b = 0; b < targetBands.Length; b++)
                {
                    // targetBands hold source band numbers and each must be below Bands, because
                    // they index the mapped row directly.
                    var pixelIndex = sampleIndex + targetBands[b] * Samples;
                    buffer[s + b * targetSamples] = pFloat[pixelIndex];
                }
            }

            MemoryMappedFileEx.ReleaseStream(viewStream);
            return buffer;
        }

        /// <summary>
        /// 获取目标点
        /// </summary>
        /// <param name="line"></param>
        /// <param name="targetSample"></param>
        /// <param name="targetBands"></param>
        /// <param name="targetSamples"></param>
        /// <param name="sampleReverse"></param>
        /// <returns></returns>
        public unsafe float[] GetTargetPointData(int line,int targetSample, int[] targetBands, int targetSamples,bool sampleReverse = false)
        {
            // Uses the same line and sample mapping as GetTargetLineData for a single target
            // sample and returns one value per requested band.
            float[] buffer = new float[targetBands.Length];

            var ratio = (float)Samples / targetSamples;

            int maxSampleLength = Samples - 1;

            line = (int)Math.Round(ratio * line, MidpointRounding.AwayFromZero);
            line = line > (Lines - 1) ? Lines - 1 : line;

            var offset = (_readOnly ? Header.Offset : 0) + (long)(Header.Type == LensCorrectionHeader.CorrectionType.Line ? 0 : line) * SizeOfLine;

            var viewStream = _raw.CreateViewStream(offset, SizeOfLine);
            byte* pos = null;
            viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref pos);
            pos += viewStream.PointerOffset;

            var pFloat = (float*)pos;

            // For example, with ratio 2, targetSample 10 reads source sample 20, or Samples - 21
            // when reversed.
            var sampleIndex = (int)Math.Round(ratio * targetSample, MidpointRounding.AwayFromZero);
            sampleIndex = sampleIndex > maxSampleLength ? maxSampleLength : sampleIndex;

            if (sampleReverse)
            {
                sampleIndex = maxSampleLength - sampleIndex;
            }

            for (int b = 0; b < targetBands.Length; b++)
            {
                var pixelIndex = sampleIndex + targetBands[b] * Samples;
                buffer[b] = pFloat[pixelIndex];
            }

            MemoryMappedFileEx.ReleaseStream(viewStream);

            return buffer;
        }

        #region "Math"

        /// <summary>
        /// Runs one incremental MD5 pass over the stored rows. Line data hashes its single line
        /// row; Surface data hashes every face row in order, then the line row as the final block.
        /// progress receives (step, total, finished), with Lines + 1 steps for Surface data and one
        /// for Line data.
        /// </summary>
        private String GetMD5(Action<int, int, bool> progress = null)
        {
            byte[] buffer = null;

            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                switch (Header.Type)
                {
                    case LensCorrectionHeader.CorrectionType.Line:
                        var linetData = GetLineData();
                        buffer = md5.TransformFinalBlock(Numbers.ToByteArray(linetData),0, linetData.Length);
                        progress?.Invoke(1, 1, true);
                        break;

                    case LensCorrectionHeader.CorrectionType.Surface:
                        for (int l = 0; l < Lines; l++)
                        {
                            var faceData = GetFaceData(l);
                            // TransformBlock feeds the row into the running hash, and no output
                            // copy is requested.
                            md5.TransformBlock(Numbers.ToByteArray(faceData), 0, faceData.Length, null, 0);
                            progress?.Invoke(l + 1, Lines + 1, false);
                        }
                        var lineData = GetLineData();
                        buffer = md5.TransformFinalBlock(Numbers.ToByteArray(lineData), 0, lineData.Length);
                        progress?.Invoke(Lines + 1, Lines + 1, true);
                        break;
                    default:
                        // Any other correction type cannot be hashed.
                        throw new NotSupportedException();
                }
            }

            // MD5Ex.ToMd5 turns the digest into the string kept in Header.MD5, the same form
            // VerifCorrectionData compares against.
            return MD5Ex.ToMd5(buffer);
        }

        /// <summary>
        /// 创建验证码，当数据完全写入后执行
        /// </summary>
        public void CreateVerificationCode(Action<int, int, bool> progress = null)
        {
            // In writable mode every row flag must be set, which for Surface data means each face
            // row plus the line row; read-only data is hashed as loaded.
            if (!_readOnly && _savedTags.ToList().Exists(v => v == false))
            {
                throw new ArgumentNullException("Correction data not fully added");
            }
            // Stores the hash in the header, where Save requires it.
            Header.MD5 = GetMD5(progress);
        }

        /// <summary>
        /// 验证数据
        /// </summary>
        /// <returns></returns>
        public bool VerifCorrectionData(Action<int, int, bool> progress = null)
        {
            // Recomputes the hash over the current rows and compares it with Header.MD5 as
            // strings.
            return Header.MD5 == GetMD5(progress);
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="filename"></param>
        public void Save(string filename)
        {
            if (!_readOnly && _savedTags.ToList().Exists(v => v == false))
            {
                throw new ArgumentNullException("Correction data not fully added");
            }

            // CreateVerificationCode must run before Save, because it sets this value.
            if (Header.MD5 == null) throw new ArgumentNullException(nameof(Header.MD5) + " is null");

            // The header is written to filename first, and the rows are appended after it, so they
            // follow the header bytes as the read-only constructors expect.
            Header.Save(filename);

            using (var fs = new FileStream(filename, FileMode.Append))
            {
                // One accessor spans the whole map; rows are copied out one at a time, each
                // through its own row-sized buffer.
                using (var viewAccessor = _raw.CreateViewAccessor())
                {
                    for (int l = 0; l < Lines; l++)
                    {
                        // A read-only instance reads its rows after Header.Offset, so re-saving a
                        // loaded file copies only its data rows below the new header.
                        var offset = (_readOnly ? Header.Offset : 0) + (long)l * SizeOfLine;

                        var lineData = new byte[SizeOfLine];
                        viewAccessor.ReadArray(offset, lineData, 0, lineData.Length);

                        fs.Write(lineData, 0, lineData.Length);
                    }

                    if (Header.Type == LensCorrectionHeader.CorrectionType.Surface)
                    {
                        //面数据结尾追加线数据
                        var offset = (_readOnly ? Header.Offset : 0) + (long)Lines * SizeOfLine;
                        var lineData = new byte[SizeOfLine];
                        viewAccessor.ReadArray(offset, lineData, 0, lineData.Length);
                        fs.Write(lineData, 0, lineData.Length);
                    }
                }
            }
        }

        #endregion

        public void Dispose()
        {
            // Releases the map, including one passed in through the MemoryMappedFile constructor.
            _raw.Dispose();
        }
    }
}
