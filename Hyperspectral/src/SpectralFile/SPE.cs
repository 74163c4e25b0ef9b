/*
 * Wraps a hyperspectral cube kept as a raw binary file plus a header, memory-mapping the raw data
 * so lines can be read and written by byte offset. Each line takes SizeOfLine bytes at index *
 * SizeOfLine. In bil layout, band b of sample y sits at element y + b * Samples of that line; in
 * bip layout it sits at b + y * Bands. Three constructors open an existing file pair, create a new
 * raw file, or create a named map that falls back to a cache file. Every reader, per-pixel
 * iterator, per-line iterator and save method does the same steps: open a view over one line or
 * pixel, acquire a raw pointer, add the view's PointerOffset, convert elements by DataType (code 4
 * as float, 12 and 14 as 16-bit unsigned, 0 and 1 as bytes), then release and dispose the view.
 */
using Hyperspectral.Expections;
using Hyperspectral.Tools;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace Hyperspectral.SpectralFile
{
    /// <summary>
    /// Holds the mapped raw data in Raw and the header that gives its shape. Every offset below is
    /// derived from Hdr, so Hdr must describe Raw's actual layout. Disposing releases the mapping.
    /// </summary>
    public class SPE : IDisposable
    {
        /// <summary>
        /// mmap raw file stream
        /// </summary>
        public MemoryMappedFile Raw;
        /// <summary>
        /// Supplies the shape used by the forwarding properties below. Changing it, as the filename
        /// constructor does with Lines, changes every offset computed afterwards.
        /// </summary>
        public HDR Hdr;
        /// <summary>
        /// Assigned only by the public IrradianceCalibration, from the file at IrradiancePath.
        /// </summary>
        public Irradiance Irradiance;
        /// <summary>
        /// The filename constructor sets all three paths. The header-plus-path constructor sets
        /// only SpePath, and the named-map constructor sets none.
        /// </summary>
        public string SpePath, HdrPath, IrradiancePath;
        /// <summary>
        /// For a file opened by name this is capped to the number of whole lines the raw file can
        /// actually hold.
        /// </summary>
        public int Lines => Hdr.Lines;
        public int Samples => Hdr.Samples;
        public int Bands => Hdr.Bands;
        public int DataType => Hdr.DataType;
        /// <summary>
        /// SizeOfBand is used as the byte size of one element. SizeOfLine is the byte size of a
        /// whole line and is the stride of every line view.
        /// </summary>
        public int SizeOfBand => Hdr.SizeOfBand;
        public int SizeOfLine => Hdr.SizeOfLine;

        /// <param name="filename">spe 文件名</param>
        public SPE(string filename)
        {
            // Strips one known extension so any of the sibling files can be named. For example,
            // "scene.hdr" becomes "scene", and then .hdr, .spe and .e are appended to it.
            if (filename.EndsWith(".hdr") || filename.EndsWith(".spe") || filename.EndsWith(".gps"))
                filename = filename.Substring(0, filename.Length - 4);
            // A name ending in .e is also accepted; only two characters are removed for it.
            if (filename.EndsWith(".e"))
                filename = filename.Substring(0, filename.Length - 2);
            HdrPath = filename + ".hdr";
            SpePath = filename + ".spe";
            IrradiancePath = filename + ".e";
            // Both the header and the raw file must exist here. The irradiance file is checked
            // only later, by IrradianceCalibration.
            if (!File.Exists(HdrPath)) throw new FileNotFoundException("HDR file not found: " + HdrPath);
            if (!File.Exists(SpePath)) throw new FileNotFoundException("SPE file not found: " + SpePath);
            Hdr = HDR.FromFile(HdrPath);
            // Counts the whole lines that the raw file holds. For example, 10,500 bytes with
            // SizeOfLine 1,000 gives 10, so a short file reports fewer lines than its header
            // claims.
            long lines = new FileInfo(SpePath).Length / Hdr.SizeOfLine;
            // Overwrites the header's Lines with the smaller count, so every later bounds check
            // uses the capped value.
            Hdr.Lines = Math.Min((int)lines, Hdr.Lines);
            // Maps the entire file; it stays open until Dispose or process exit.
            Raw = MemoryMappedFile.CreateFromFile(SpePath, FileMode.Open);
        }

        /// <summary>
        /// Creates a new raw file of hdr.Size bytes for writing. HdrPath and IrradiancePath stay
        /// null, so the header has to be saved by the caller.
        /// </summary>
        public SPE(HDR hdr, string speFilePath)
        {
            // Only a .spe name is accepted here, unlike the name-based constructor.
            if (!speFilePath.EndsWith(".spe"))
                throw new Exception("SPE filename error");
            SpePath = speFilePath;
            Hdr = hdr;
            // Deleting first means FileMode.Create starts from an empty file, which the mapping
            // then sizes to exactly hdr.Size bytes.
            File.Delete(SpePath);
            Raw = MemoryMappedFile.CreateFromFile(SpePath, FileMode.Create, null, hdr.Size, MemoryMappedFileAccess.ReadWrite);
            // Releases the mapping at process exit. The file itself is kept.
            AppDomain.CurrentDomain.ProcessExit += (s, e) =>
            {
                Raw?.Dispose();
            };
        }

        /// <summary>
        /// Creates or opens a shared map named mapName of hdr.Size bytes. Transform builds its
        /// result this way under a new GUID name.
        /// </summary>
        public SPE(string mapName, HDR hdr, string cachePath = "")
        {
            Hdr = hdr;
            try
            {
                // Any exception here, such as a platform without named maps, switches to a
                // file-backed cache in the catch block.
                Raw = MemoryMappedFile.CreateOrOpen(mapName, hdr.Size, MemoryMappedFileAccess.ReadWrite);
            }
            catch (Exception)
            {
                // An empty cachePath keeps the CachePath field's initial value.
                if (!string.IsNullOrEmpty(cachePath))
                {
                    CachePath = cachePath;
                }
                // The name is built by plain concatenation with no separator added. For example,
                // "/tmp/" + "abc" gives "/tmp/abc.spe".
                cacheFileName = CachePath + mapName + ".spe";
                // Marks the instance so that Dispose also deletes cacheFileName.
                isFileCache = true;
                // On Linux the map name is null; elsewhere mapName is reused for the file-backed
                // map.
                Raw = MemoryMappedFile.CreateFromFile(cacheFileName, FileMode.Create, RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? null : mapName, hdr.Size);
                // Calls Dispose at process exit, so the cache file is removed even when the caller
                // never disposes.
                AppDomain.CurrentDomain.ProcessExit += (s, e) =>
                {
                    Dispose();
                };
            }
        }

        /// <summary>
        /// Writes one whole line at index by copying data byte by byte through a pointer into a
        /// view of exactly SizeOfLine bytes. The line indexer's setter and every in-place rewrite
        /// go through here. index is not compared with Lines; only the mapping's capacity limits
        /// it.
        /// </summary>
        public unsafe void AddLineData(int index, byte[] data)
        {
            // Partial lines cannot be written; the array must be exactly one line long.
            if (data.Length != SizeOfLine)
            {
                throw new ArgumentException("Add data fail, data count != SizeOfLine");
            }
            // Casting to long before multiplying keeps index * SizeOfLine from overflowing int on
            // large cubes.
            long offset = (long)index * SizeOfLine;
            var viewStream = Raw.CreateViewStream(offset, data.Length);
            byte* ptr = null;
            // AcquirePointer gives the start of the mapped range. PointerOffset is added next
            // because a view can begin before the requested offset to meet page alignment.
            viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref ptr);
            ptr = ptr + viewStream.PointerOffset;
            foreach (var item in data)
            {
                *ptr++ = item;
            }
            // Releasing before disposing pairs with AcquirePointer. Every reader and writer in
            // this class follows the same acquire, offset, copy, release, dispose order.
            viewStream.SafeMemoryMappedViewHandle.ReleasePointer();
            viewStream.Dispose();
        }

        /// <summary>
        /// Copies line index into a new array, so callers may change the result without touching
        /// the mapping. The line indexer's getter uses this.
        /// </summary>
        public unsafe byte[] GetLineData(int index)
        {
            // Compares against Lines, which may have been capped when the file was opened by name.
            if (index >= Lines)
            {
                throw new ArgumentOutOfRangeException();
            }
            long offset = (long)index * SizeOfLine;
            var viewStream = Raw.CreateViewStream(offset, SizeOfLine);
            byte* ptr = null;
            viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref ptr);
            ptr = ptr + viewStream.PointerOffset;
            byte[] data = new byte[SizeOfLine];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = *ptr++;
            }
            viewStream.SafeMemoryMappedViewHandle.ReleasePointer();
            viewStream.Dispose();
            return data;
        }

        /// <summary>
        /// Returns the raw bytes of all bands at line x, sample y, packed band after band with
        /// SizeOfBand bytes each. No numeric conversion is done.
        /// </summary>
        public unsafe byte[] GetPointData(int x, int y)
        {
            if (x < 0 || y < 0 || x >= Lines || y >= Samples)
            {
                throw new IndexOutOfRangeException();
            }
            // In bil the bands of one sample lie Samples elements apart, so the whole line is
            // viewed and the bytes are gathered from it.
            if (Hdr.Interleave == EnumInterleave.bil)
            {
                byte[] data = new byte[Bands * SizeOfBand];
                long offset = (long)x * SizeOfLine;
                var viewStream = Raw.CreateViewStream(offset, SizeOfLine);
                byte* ptr = null;
                viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref ptr);
                ptr = ptr + viewStream.PointerOffset;
                for (int b = 0; b < Bands; b++)
                {
                    // Byte position of band b for sample y. For example, Samples 640, SizeOfBand
                    // 2, y 5 and b 3 give (5 + 1920) * 2 = 3850.
                    int i = (y + b * Samples) * SizeOfBand;
                    int j = b * SizeOfBand;
                    for (int c = 0; c < SizeOfBand; c++)
                    {
                        data[j + c] = ptr[i + c];
                    }
                }
                viewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                viewStream.Dispose();
                return data;
            }
            else if (Hdr.Interleave == EnumInterleave.bip)
            {
                byte[] data = new byte[Bands * SizeOfBand];
                // In bip a pixel's bands are adjacent, so only Bands * SizeOfBand bytes starting
                // at the pixel are viewed. For example, y 5, Bands 100 and SizeOfBand 2 add 1,000
                // bytes to the line start.
                long offset = (long)x * SizeOfLine + y * Bands * SizeOfBand;
                var viewStream = Raw.CreateViewStream(offset, Bands * SizeOfBand);
                byte* ptr = null;
                viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref ptr);
                ptr = ptr + viewStream.PointerOffset;
                for (int b = 0; b < Bands; b++)
                {
                    int j = b * SizeOfBand;
                    for (int c = 0; c < SizeOfBand; c++)
                    {
                        // Source and destination share one index because the view starts at the
                        // pixel and its bytes are already in band order.
                        data[j + c] = ptr[j + c];
                    }
                }
                viewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                viewStream.Dispose();
                return data;
            }
            // Any interleave other than bil and bip throws.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Inverse of GetPointData: writes one pixel's raw bytes, in band order, Bands * SizeOfBand
        /// bytes long.
        /// </summary>
        public unsafe void SetPointData(int x, int y, byte[] data)
        {
            if (x < 0 || y < 0 || x >= Lines || y >= Samples)
            {
                throw new IndexOutOfRangeException();
            }
            if (data.Length != Bands * SizeOfBand)
            {
                throw new ArgumentException("Add data fail, data count != Bands * SizeOfBand");
            }
            if (Hdr.Interleave == EnumInterleave.bil)
            {
                // For bil the pixel's bytes are spread across the line. The whole line is
                // therefore read through the indexer, patched at the pixel's band positions, and
                // written back.
                var bilLineData = this[x];
                for (int b = 0; b < Bands; b++)
                {
                    int i = (y + b * Samples) * SizeOfBand;
                    int j = b * SizeOfBand;
                    for (int c = 0; c < SizeOfBand; c++)
                    {
                        bilLineData[i + c] = data[j + c];
                    }
                }
                // Writes the patched line back through AddLineData.
                this[x] = bilLineData;
            }
            else if (Hdr.Interleave == EnumInterleave.bip)
            {
                // For bip the pixel's bytes are contiguous, so they are written in place through a
                // small view without copying the line.
                long offset = (long)x * SizeOfLine + y * Bands * SizeOfBand;
                var viewStream = Raw.CreateViewStream(offset, Bands * SizeOfBand);
                byte* ptr = null;
                viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref ptr);
                ptr = ptr + viewStream.PointerOffset;
                for (int b = 0; b < Bands; b++)
                {
                    int j = b * SizeOfBand;
                    for (int c = 0; c < SizeOfBand; c++)
                    {
                        ptr[j + c] = data[j + c];
                    }
                }
                viewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                viewStream.Dispose();
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void SetPointData(Point point, byte[] data) => SetPointData(point.X, point.Y, data);

        /// <summary>
        /// The int casts truncate PointF coordinates toward zero; 3.9 becomes 3.
        /// </summary>
        public void SetPointData(PointF point, byte[] data) => SetPointData((int)point.X, (int)point.Y, data);

        public byte[] GetPointData(Point point) => GetPointData(point.X, point.Y);

        public byte[] GetPointData(PointF point) => GetPointData((int)point.X, (int)point.Y);

        /// <summary>
        /// Folder prefix for the file-backed cache. Its initializer runs before any constructor
        /// body, so the named-map constructor can still replace it.
        /// </summary>
        public string CachePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        /// <summary>
        /// True only when the named-map constructor fell back to a file. Dispose then also deletes
        /// cacheFileName.
        /// </summary>
        private readonly bool isFileCache;
        private readonly string cacheFileName;

        /// <summary>
        /// Line indexer. get returns a copy from GetLineData, and set writes a full line through
        /// AddLineData, so result[i] = bytes replaces line i entirely.
        /// </summary>
        public byte[] this[int index]
        {
            get
            {
                return GetLineData(index);
            }
            set
            {
                AddLineData(index, value);
            }
        }

        /// <summary>
        /// Pixel indexer returning the spectrum at line x, sample y as one float per band, with
        /// elements converted according to DataType.
        /// </summary>
        public unsafe float[] this[int x, int y]
        {
            get
            {
                if (x < 0 || y < 0 || x >= Lines || y >= Samples)
                {
                    throw new IndexOutOfRangeException();
                }
                if (Hdr.Interleave == EnumInterleave.bil)
                {
                    float[] data = new float[Bands];
                    // The bil branch views the whole line because the pixel's bands lie Samples
                    // elements apart.
                    long offset = (long)x * SizeOfLine;
                    var viewStream = Raw.CreateViewStream(offset, SizeOfLine);
                    byte* pline = null;
                    viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref pline);
                    pline = pline + viewStream.PointerOffset;
                    for (int i = 0; i < Bands; i++)
                    {
                        // Arithmetic on a typed pointer steps by element size, so (float*)pline +
                        // y is element y of band 0 and i * Samples moves it to band i. A DataType
                        // matched by none of the branches leaves the band at 0.
                        if (DataType == 4)
                        {
                            float* pt = (float*)pline + y;
                            data[i] = pt[i * Samples];
                        }
                        else if (DataType == 12 || DataType == 14)
                        {
                            // Codes 12 and 14 are both read as 16-bit unsigned values.
                            UInt16* pui16 = (UInt16*)pline + y;

                            data[i] = pui16[i * Samples];
                        }
                        else if (DataType == 1 || DataType == 0)
                        {
                            // Codes 0 and 1 are read as single bytes.
                            byte* pbyte = pline + y;

                            data[i] = pbyte[i * Samples];
                        }
                    }
                    viewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                    viewStream.Dispose();
                    return data;
                }
                else if (Hdr.Interleave == EnumInterleave.bip)
                {
                    float[] data = new float[Bands];
                    // The bip branch views only this pixel. Its bands are consecutive, so band i
                    // is element i from the start of the view.
                    long offset = (long)x * SizeOfLine + y * Bands * SizeOfBand;
                    var viewStream = Raw.CreateViewStream(offset, Bands * SizeOfBand);
                    byte* pline = null;
                    viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref pline);
                    pline = pline + viewStream.PointerOffset;
                    for (int i = 0; i < Bands; i++)
                    {
                        if (DataType == 4)
                        {
                            float* pt = (float*)pline;

                            data[i] = pt[i];
                        }
                        else if (DataType == 12 || DataType == 14)
                        {
                            UInt16* pui16 = (UInt16*)pline;

                            data[i] = pui16[i];
                        }
                        else if (DataType == 1 || DataType == 0)
                        {
                            byte* pbyte = pline;

                            data[i] = pbyte[i];
                        }
                    }
                    viewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                    viewStream.Dispose();
                    return data;
                }
                // Any interleave other than bil and bip throws.
                throw new NotImplementedException();
            }
        }

        public float[] this[Point point]
        {
            get
            {
                return this[point.X, point.Y];
            }
        }

        public float[] this[PointF point]
        {
            get
            {
                return this[(int)point.X, (int)point.Y];
            }
        }

        /// <summary>
        /// Calls action once per point, in list order, with that point's spectrum from the pixel
        /// indexer. Each point opens its own view, and duplicate points are read again.
        /// </summary>
        public void For(List<Point> points, Action<int, int, float[]> action)
        {
            foreach (var point in points)
            {
                // With a null action the null-conditional call skips evaluating its arguments, so
                // no spectrum is read at all.
                action?.Invoke(point.X, point.Y, this[point]);
            }
        }

        /// <summary>
        /// Groups the points by line so each line is viewed once, then processes lines in parallel.
        /// action can run on several threads at once. The spectrum holds all bands, or only
        /// supportBands in that array's order. Offsets follow the bil layout.
        /// </summary>
        public unsafe void ParallelFor(List<Point> points, Action<int, int, float[]> action, int[] supportBands = null, CancellationTokenSource cts = null)
        {
            try
            {
                ParallelOptions option = new ParallelOptions();
                // A cancelled token stops Parallel.ForEach from starting further lines and
                // surfaces as OperationCanceledException, which is caught below.
                if (cts != null)
                {
                    option.CancellationToken = cts.Token;
                }
                // Maps each line index to its samples. For example, points (2,5), (2,7) and (4,1)
                // give {2: [5,7], 4: [1]}; input order and duplicates are kept.
                var data = new Dictionary<int, List<int>>();
                points.ForEach(point =>
                {
                    if (!data.ContainsKey(point.X))
                    {
                        data.Add(point.X, new List<int>());
                    }
                    data[point.X].Add(point.Y);
                });
                // Each dictionary entry is one parallel work item, so parallelism depends on how
                // many distinct lines the points cover.
                Parallel.ForEach(data, option, pair =>
                {
                    int x = pair.Key;
                    float[] calcValue;
                    // One view serves every sample requested on this line.
                    var viewStream = Raw.CreateViewStream((long)x * SizeOfLine, SizeOfLine);
                    byte* pline = null;
                    viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref pline);
                    pline = pline + viewStream.PointerOffset;
                    for (int _y = 0; _y < pair.Value.Count; _y++)
                    {
                        int y = pair.Value[_y];
                        // An out-of-range point throws inside the parallel body. Parallel.ForEach
                        // then reports it as an AggregateException, which the
                        // OperationCanceledException catch does not handle.
                        if (x < 0 || y < 0 || x >= Lines || y >= Samples)
                        {
                            throw new IndexOutOfRangeException();
                        }
                        // An empty supportBands array is treated like null, and all bands are
                        // read.
                        if (supportBands != null && supportBands.Length > 0)
                        {
                            calcValue = new float[supportBands.Length];
                            for (int i = 0; i < supportBands.Length; i++)
                            {
                                int band = supportBands[i];
                                if (DataType == 4)
                                {
                                    float* pt = (float*)pline + y;
                                    // The band taken from supportBands selects the element y +
                                    // band * Samples within the line.
                                    calcValue[i] = pt[band * Samples];
                                }
                                else if (DataType == 12 || DataType == 14)
                                {
                                    UInt16* pui16 = (UInt16*)pline + y;

                                    calcValue[i] = pui16[band * Samples];
                                }
                                else if (DataType == 1 || DataType == 0)
                                {
                                    byte* pbyte = pline + y;

                                    calcValue[i] = pbyte[band * Samples];
                                }
                            }
                        }
                        else
                        {
                            calcValue = new float[Bands];
                            for (int i = 0; i < Bands; i++)
                            {
                                if (DataType == 4)
                                {
                                    float* pt = (float*)pline + y;
                                    calcValue[i] = pt[i * Samples];
                                }
                                else if (DataType == 12 || DataType == 14)
                                {
                                    UInt16* pui16 = (UInt16*)pline + y;

                                    calcValue[i] = pui16[i * Samples];
                                }
                                else if (DataType == 1 || DataType == 0)
                                {
                                    byte* pbyte = pline + y;

                                    calcValue[i] = pbyte[i * Samples];
                                }
                            }
                        }

                        // Invoked directly, so a null action fails here, unlike the sequential For
                        // overloads.
                        action.Invoke(x, y, calcValue);
                    }
                    viewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                    viewStream.Dispose();
                });
            }
            catch (OperationCanceledException)
            {
                // On cancellation only a console message is written. The method returns normally,
                // with some lines processed and others not.
                Console.WriteLine("Calc Stop");
            }
        }

        /// <summary>
        /// Same as the list overload: one view per point, sequential, in array order.
        /// </summary>
        public void For(Point[] points, Action<int, int, float[]> action)
        {
            foreach (var point in points)
            {
                action?.Invoke(point.X, point.Y, this[point]);
            }
        }

        /// <summary>
        /// 异步计算，无返回值
        /// 会将数据拆分进行并行读取避免使用GetPointData读取造成的频繁IO操作
        /// </summary>
        /// <param name="points"></param>
        /// <param name="action"></param>
        /// <param name="supportBands"></param>
        /// <returns></returns>
        public unsafe void ParallelFor(Point[] points, Action<int, int, float[]> action, int[] supportBands = null, CancellationTokenSource cts = null)
        {
            try
            {
                ParallelOptions option = new ParallelOptions();
                if (cts != null)
                {
                    option.CancellationToken = cts.Token;
                }
                // Grouping and per-line reading match the List overload above; only the input is
                // an array.
                Dictionary<int, List<int>> data = new Dictionary<int, List<int>>();
                foreach (var point in points)
                {
                    if (!data.ContainsKey(point.X))
                    {
                        data.Add(point.X, new List<int>());
                    }
                    data[point.X].Add(point.Y);
                }
                // Lines run in no fixed order, so callbacks for different lines interleave. Within
                // one line, samples arrive in the order they were given.
                Parallel.ForEach(data, option, pair =>
                {
                    int x = pair.Key;
                    float[] calcValue;
                    var viewStream = Raw.CreateViewStream((long)x * SizeOfLine, SizeOfLine);
                    byte* pline = null;
                    viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref pline);
                    pline = pline + viewStream.PointerOffset;
                    for (int _y = 0; _y < pair.Value.Count; _y++)
                    {
                        int y = pair.Value[_y];
                        // The bounds check runs after the line's view is opened, once for each
                        // sample on that line.
                        if (x < 0 || y < 0 || x >= Lines || y >= Samples)
                        {
                            throw new IndexOutOfRangeException();
                        }
                        if (supportBands != null && supportBands.Length > 0)
                        {
                            calcValue = new float[supportBands.Length];
                            for (int i = 0; i < supportBands.Length; i++)
                            {
                                int band = supportBands[i];
                                if (DataType == 4)
                                {
                                    float* pt = (float*)pline + y;
                                    calcValue[i] = pt[band * Samples];
                                }
                                else if (DataType == 12 || DataType == 14)
                                {
                                    UInt16* pui16 = (UInt16*)pline + y;

                                    calcValue[i] = pui16[band * Samples];
                                }
                                else if (DataType == 1 || DataType == 0)
                                {
                                    byte* pbyte = pline + y;

                                    calcValue[i] = pbyte[band * Samples];
                                }
                            }
                        }
                        else
                        {
                            calcValue = new float[Bands];
                            for (int i = 0; i < Bands; i++)
                            {
                                if (DataType == 4)
                                {
                                    float* pt = (float*)pline + y;
                                    calcValue[i] = pt[i * Samples];
                                }
                                else if (DataType == 12 || DataType == 14)
                                {
                                    UInt16* pui16 = (UInt16*)pline + y;

                                    calcValue[i] = pui16[i * Samples];
                                }
                                else if (DataType == 1 || DataType == 0)
                                {
                                    byte* pbyte = pline + y;

                                    calcValue[i] = pbyte[i * Samples];
                                }
                            }
                        }

                        // action receives absolute line and sample indexes along with the
                        // spectrum.
                        action.Invoke(x, y, calcValue);
                    }
                    viewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                    viewStream.Dispose();
                });
            }
            catch (OperationCanceledException)
            {
                // Cancellation is swallowed after a console message, as in the List overload.
                Console.WriteLine("Calc Stop");
            }
        }

        /// <summary>
        /// For 聚合光谱
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="action">回调方法</param>
        /// <param name="stepX">X轴步长</param>
        /// <param name="stepY">Y轴步长</param>
        public unsafe void For(int x, int y, int width, int height, Action<int, int, float[]> action, int stepX = 1, int stepY = 1)
        {
            // Negative origins are clamped to 0 rather than rejected, so the check below can only
            // fail on size or step.
            y = y < 0 ? 0 : y;
            x = x < 0 ? 0 : x;
            if (x < 0 || y < 0 || width <= 0 || height <= 0 || stepX <= 0 || stepY <= 0)
                throw new InvalidArgumentsException();
            int calcWidth = Math.Min(width, Lines - x),
                widthCount = calcWidth / stepX, // x方向上数据量
                calcHeight = Math.Min(height, Samples - y), // y方向上的数据量
                heightCount = calcHeight / stepY;
            for (int _x = 0; _x < widthCount; _x++)
            {
                int realX = x + _x * stepX; // 实际的x坐标
                // One view per visited line; every stepped sample on that line is read from it.
                var viewStream = Raw.CreateViewStream((long)realX * SizeOfLine, SizeOfLine);
                byte* pline = null;
                viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref pline);
                pline = pline + viewStream.PointerOffset;
                for (int _y = 0; _y < heightCount; _y++)
                {
                    int realY = y + _y * stepY; // 实际的y坐标
                    float[] calcValue = new float[Bands];
                    for (int i = 0; i < Bands; i++)
                    {
                        // bil element index of band i at sample realY within this line.
                        int index = realY + i * Samples;
                        if (DataType == 4)
                        {
                            float* pt = (float*)pline;

                            calcValue[i] = pt[index];
                        }
                        else if (DataType == 12 || DataType == 14)
                        {
                            UInt16* pui16 = (UInt16*)pline;

                            calcValue[i] = pui16[index];
                        }
                        else if (DataType == 1 || DataType == 0)
                        {
                            byte* pbyte = pline;

                            calcValue[i] = pbyte[index];
                        }
                    }
                    // action receives absolute coordinates, not offsets within the region.
                    action?.Invoke(realX, realY, calcValue);
                }
                viewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                viewStream.Dispose();
            }
        }
        /// <summary>
        /// For 聚合光谱
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="action"></param>
        /// <param name="stepX"></param>
        /// <param name="stepY"></param>
        public void For(Rectangle rect, Action<int, int, float[]> action, int stepX = 1, int stepY = 1) => For(rect.X, rect.Y, rect.Width, rect.Height, action, stepX, stepY);

        /// <summary>
        /// For 聚合光谱
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="action"></param>
        /// <param name="stepX"></param>
        /// <param name="stepY"></param>
        public void For(RectangleF rect, Action<int, int, float[]> action, int stepX = 1, int stepY = 1) => For((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height, action, stepX, stepY);

        /// <summary>
        /// ParallelFor 聚合光谱
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="action"></param>
        /// <param name="stepX"></param>
        /// <param name="stepY"></param>
        /// <param name="supportBands"></param>
        /// <param name="cts"></param>
        /// <param name="cancel"></param>
        public unsafe void ParallelFor(int x, int y, int width, int height, Action<int, int, float, float[]> action, int stepX = 1, int stepY = 1, int[] supportBands = null, CancellationTokenSource cts = null, Action cancel = null)
        {
            try
            {
                // Clamping and clipping match the sequential For above.
                y = y < 0 ? 0 : y;
                x = x < 0 ? 0 : x;
                if (x < 0 || y < 0 || width <= 0 || height <= 0 || stepX <= 0 || stepY <= 0)
                    throw new InvalidArgumentsException();
                int calcWidth = Math.Min(width, Lines - x),
                    widthCount = calcWidth / stepX, // x方向上数据量
                    calcHeight = Math.Min(height, Samples - y), // y方向上的数据量
                    heightCount = calcHeight / stepY;
                // sum is the expected number of callbacks and serves as the progress denominator.
                // For example, 3 lines by 4 samples gives 12, so the k-th callback reports k / 12.
                int count = 0, sum = widthCount * heightCount;
                ParallelOptions option = new ParallelOptions();
                if (cts != null)
                {
                    option.CancellationToken = cts.Token;
                }
                // Each stepped line is one parallel work item; within it, samples are visited in
                // order.
                Parallel.For(0, widthCount, option, _x =>
                {
                    int realX = x + _x * stepX; // 实际的x坐标
                    var viewStream = Raw.CreateViewStream((long)realX * SizeOfLine, SizeOfLine);
                    byte* pline = null;
                    viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref pline);
                    pline = pline + viewStream.PointerOffset;
                    for (int _y = 0; _y < heightCount; _y++)
                    {
                        // Cancellation is checked per pixel, so a running line stops early and
                        // releases its view before returning. Parallel.For then throws
                        // OperationCanceledException for the rest.
                        if (cts != null && cts.Token.IsCancellationRequested)
                        {
                            viewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                            viewStream.Dispose();
                            return;
                        }
                        int realY = y + _y * stepY; // 实际的y坐标
                        float[] calcValue;
                        if (supportBands != null && supportBands.Length > 0)
                        {
                            calcValue = new float[supportBands.Length];
                            for (int i = 0; i < supportBands.Length; i++)
                            {
                                int band = supportBands[i];
                                int index = realY + band * Samples;
                                if (DataType == 4)
                                {
                                    float* pt = (float*)pline;

                                    calcValue[i] = pt[index];
                                }
                                else if (DataType == 12 || DataType == 14)
                                {
                                    UInt16* pui16 = (UInt16*)pline;

                                    calcValue[i] = pui16[index];
                                }
                                else if (DataType == 1 || DataType == 0)
                                {
                                    byte* pbyte = pline;

                                    calcValue[i] = pbyte[index];
                                }
                            }
                        }
                        else
                        {
                            calcValue = new float[Bands];
                            for (int i = 0; i < Bands; i++)
                            {
                                int index = realY + i * Samples;

                                if (DataType == 4)
                                {
                                    float* pt = (float*)pline;

                                    calcValue[i] = pt[index];
                                }
                                else if (DataType == 12 || DataType == 14)
                                {
                                    UInt16* pui16 = (UInt16*)pline;

                                    calcValue[i] = pui16[index];
                                }
                                else if (DataType == 1 || DataType == 0)
                                {
                                    byte* pbyte = pline;

                                    calcValue[i] = pbyte[index];
                                }
                            }
                        }
                        count++;
                        // The progress argument is a fraction between 0 and 1, not a percentage.
                        action?.Invoke(realX, realY, count * 1f / sum, calcValue);
                    }
                    viewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                    viewStream.Dispose();
                });
            }
            catch (OperationCanceledException)
            {
                // Cancellation invokes the cancel callback instead of rethrowing.
                cancel?.Invoke();
            }
        }

        /// <summary>
        /// Splits the region into blocks of binningX lines by binningY samples and hands each
        /// block's points and spectra to action in a single call. Unlike the stepped overloads,
        /// every pixel in the region is visited and the region is not clipped to the cube.
        /// </summary>
        public void ParallelFor(int x, int y, int width, int height, Action<List<Point>, float, List<float[]>> action, int binningX = 1, int binningY = 1, int[] supportBands = null, CancellationTokenSource cts = null, Action cancel = null)
        {
            // This local delegate shadows the GetLineData method, so this. is needed to call the
            // method. It passes each line's bytes with DataType to Numbers.ToFloat, and the
            // resulting float array is indexed per element.
            Func<int, float[]> GetLineData = lineIndex => Numbers.ToFloat(this.GetLineData(lineIndex), this.DataType);
            try
            {
                y = y < 0 ? 0 : y;
                x = x < 0 ? 0 : x;
                if (x < 0 || y < 0 || width <= 0 || height <= 0 || binningX <= 0 || binningY <= 0)
                    throw new InvalidArgumentsException();
                ParallelOptions option = new ParallelOptions();
                if (cts != null)
                {
                    option.CancellationToken = cts.Token;
                }
                List<int[]> linesIndexList = new List<int[]>();
                // Full blocks of lines. For example, x 10, width 7 and binningX 3 give [10,11,12]
                // and [13,14,15].
                for (int _x = 0; _x < width / binningX; _x++)
                {
                    int[] lineIndex = new int[binningX];
                    for (int i = 0; i < binningX; i++)
                    {
                        lineIndex[i] = x + _x * binningX + i;
                    }
                    linesIndexList.Add(lineIndex);
                }
                // The remainder becomes a shorter final block. With the numbers above, width % 3
                // is 1, which adds [16].
                if (width % binningX > 0)
                {
                    int[] lineIndex = new int[width % binningX];
                    for (int i = 0; i < width % binningX; i++)
                    {
                        lineIndex[i] = x + width - width % binningX + i;
                    }
                    linesIndexList.Add(lineIndex);
                }
                // Samples are grouped into blocks along y in the same way, including a shorter
                // final block.
                var samplesIndexList = new List<int[]>();
                for (int _y = 0; _y < height / binningY; _y++)
                {
                    int[] sampleIndex = new int[binningY];
                    for (int i = 0; i < binningY; i++)
                    {
                        sampleIndex[i] = y + _y * binningY + i;
                    }
                    samplesIndexList.Add(sampleIndex);
                }
                if (height % binningY > 0)
                {
                    int[] sampleIndex = new int[height % binningY];
                    for (int i = 0; i < height % binningY; i++)
                    {
                        sampleIndex[i] = y + height - height % binningY + i;
                    }
                    samplesIndexList.Add(sampleIndex);
                }
                // sum counts blocks, so progress advances once per block. Interlocked.Increment
                // keeps the counter exact across threads.
                int sum = linesIndexList.Count * samplesIndexList.Count, current = 0;
                Parallel.ForEach(linesIndexList, option, linesIndex =>
                {

                    List<float[]> lines = new List<float[]>();
                    // Every line of the block is read and converted once, then reused for each
                    // sample block.
                    lines.AddRange(linesIndex.Select(GetLineData));
                    foreach (var samples in samplesIndexList)
                    {
                        var calcSamples = new List<Point>();
                        var calcValues = new List<float[]>();
                        for (int i = 0; i < linesIndex.Length; i++)
                        {
                            foreach (var sample in samples)
                            {
                                Point point = new Point(linesIndex[i], sample);
                                // A null supportBands selects every band. Unlike the other
                                // overloads, an empty array yields zero-length spectra here.
                                float[] val = new float[supportBands == null ? Bands : supportBands.Length];
                                for (int j = 0; j < val.Length; j++)
                                {
                                    int band;
                                    try
                                    {
                                        band = supportBands == null ? j : supportBands[j];
                                        // bil element of the band at this sample within the
                                        // converted line.
                                        val[j] = lines[i][sample + band * Samples];
                                    }
                                    catch (Exception)
                                    {
                                        // The rethrow passes an out-of-range sample or band on
                                        // unchanged; Parallel.ForEach reports it as an
                                        // AggregateException.
                                        throw;
                                    }
                                }
                                calcSamples.Add(point);
                                calcValues.Add(val);
                            }
                        }
                        // Points and spectra are paired by position in the two lists, ordered line
                        // by line and, within a line, sample by sample.
                        action?.Invoke(calcSamples, Interlocked.Increment(ref current) * 1f / sum, calcValues);
                    }
                });
            }
            catch (OperationCanceledException)
            {
                cancel?.Invoke();
            }
        }

        /// <summary>
        /// Two Rectangle overloads differ only in callback shape: a list callback selects binning,
        /// and a per-pixel callback with progress selects stepping.
        /// </summary>
        public void ParallelFor(Rectangle rect, Action<List<Point>, float, List<float[]>> action, int binningX = 1, int binningY = 1, int[] supportBands = null, CancellationTokenSource cts = null, Action cancel = null) => ParallelFor(rect.X, rect.Y, rect.Width, rect.Height, action, binningX, binningY, supportBands, cts, cancel);

        /// <summary>
        /// Forwards to the stepped overload, with its steps, bands and cancellation arguments
        /// passed through.
        /// </summary>
        public void ParallelFor(Rectangle rect, Action<int, int, float, float[]> action, int stepX = 1, int stepY = 1, int[] supportBands = null, CancellationTokenSource cts = null, Action cancel = null) => ParallelFor(rect.X, rect.Y, rect.Width, rect.Height, action, stepX, stepY, supportBands, cts, cancel);

        public void ParallelFor(RectangleF rect, Action<int, int, float, float[]> action, int stepX = 1, int stepY = 1, int[] supportBands = null, CancellationTokenSource cts = null, Action cancel = null) => ParallelFor((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height, action, stepX, stepY, supportBands, cts, cancel);

        /// <summary>
        /// 依次处理所有点并进行修改
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="action">参数：x，y ，进度，bands[], 修改后的数组</param>
        /// <param name="cts"></param>
        /// <param name="cancel"></param>
        public void ParallelForWithHandle(int x, int y, int width, int height, Func<int, int, float, float[], float[]> action, CancellationTokenSource cts = null, Action cancel = null)
        {
            // Negative origins are clamped to 0, as in the other region methods.
            y = y < 0 ? 0 : y;
            x = x < 0 ? 0 : x;
            if (x < 0 || y < 0 || width <= 0 || height <= 0)
                throw new InvalidArgumentsException();
            // Clips the region to the cube; lines are written back in full, so samples outside the
            // region keep their original values.
            int calcWidth = Math.Min(width, Lines - x),
                calcHeight = Math.Min(height, Samples - y);
            // sum is the region's pixel count and serves as the progress denominator.
            int count = 0, sum = calcWidth * calcHeight;
            ParallelOptions option = new ParallelOptions();
            if (cts != null)
            {
                option.CancellationToken = cts.Token;
            }
            try
            {
                // Each region line is one parallel item. The whole line is read, edited as a float
                // copy and written back as bytes, so one iteration owns one line.
                Parallel.For(0, calcWidth, option, _x =>
                {
                    int realX = x + _x; // 实际的x坐标
                    var oldData = Numbers.ToFloat(this[realX], Hdr.DataType); //这一行的数据已经被改变的数据
                    // Edits go into a clone, so every spectrum passed to action comes from the
                    // line's values before the edit.
                    var newData = (float[])oldData.Clone();
                    for (int _y = 0; _y < calcHeight; _y++)
                    {

                        int realY = y + _y; // 实际的y坐标
                        float[] dataOfRealXY = new float[Hdr.Bands];
                        // 实际读取的参数，通道数的光谱数据
                        for (int i = 0; i < Hdr.Bands; i++)
                        {
                            // Gathers the pixel's bands from the bil positions realY + i *
                            // Samples.
                            dataOfRealXY[i] = oldData[realY + i * Hdr.Samples];
                        }
                        count++;
                        // The returned array needs at least Hdr.Bands entries; any extra entries
                        // are ignored.
                        var setValue = action(realX, realY, count * 1f / sum, dataOfRealXY);
                        for (int i = 0; i < Hdr.Bands; i++)
                        {
                            newData[realY + i * Hdr.Samples] = setValue[i];
                        }

                    }
                    // Converts back with the cube's DataType and writes the line through
                    // AddLineData, which requires exactly SizeOfLine bytes.
                    this[realX] = Numbers.ToByte(newData, DataType);
                });
            }
            catch (OperationCanceledException)
            {
                // Cancellation invokes cancel; lines already written stay modified.
                cancel?.Invoke();
            }
        }

        public void ParallelForWithHandle(Rectangle rect, Func<int, int, float, float[], float[]> action, CancellationTokenSource cts = null, Action cancel = null) => ParallelForWithHandle(rect.X, rect.Y, rect.Width, rect.Height, action, cts, cancel);

        public void ParallelForWithHandle(RectangleF rect, Func<int, int, float, float[], float[]> action, CancellationTokenSource cts = null, Action cancel = null) => ParallelForWithHandle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height, action, cts, cancel);

        /// <summary>
        /// 获取图片所有像素点的 spe 数据并进行处理
        /// </summary>
        /// <param name="start">开始行号</param>
        /// <param name="count">需要处理行数</param>
        /// <param name="action">处理函数</param>
        /// <param name="step">间隔处理行数</param>
        public unsafe void ForFrame(int start, int count, Action<int, byte[]> action, int step = 1)
        {
            // A negative start, or a non-positive count or step, is rejected before anything is
            // read.
            if (start < 0 || count <= 0 || step <= 0)
                throw new InvalidArgumentsException();
            // Visits count / step lines in order. For example, start 0, count 10 and step 3 visit
            // 0, 3 and 6.
            int calcCount = count / step;
            for (int i = 0; i < calcCount; i++)
            {
                int index = start + i * step;
                var viewStream = Raw.CreateViewStream((long)index * SizeOfLine, SizeOfLine);
                byte* pline = null;
                viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref pline);
                pline = pline + viewStream.PointerOffset;
                byte[] ImageFrame = new byte[SizeOfLine];
                // Marshal.Copy moves the whole line in one call instead of looping byte by byte.
                Marshal.Copy((IntPtr)pline, ImageFrame, 0, SizeOfLine);
                // The array belongs to the callback. Transform stores it straight into its result
                // cube.
                action?.Invoke(index, ImageFrame);
                viewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                viewStream.Dispose();
            }
        }

        public void ParallelForFrame(Rectangle rectangle, Action<int, float, byte[]> action, int step = 1, CancellationTokenSource cts = null, Action cancel = null) => ParallelForFrame(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, action, step, cts, cancel);

        public unsafe void ParallelForFrame(int x, int y, int width, int height, Action<int, float, byte[]> action, int step = 1, CancellationTokenSource cts = null, Action cancel = null)
        {
            try
            {
                y = y < 0 ? 0 : y;
                x = x < 0 ? 0 : x;
                if (x < 0 || y < 0 || width <= 0 || height <= 0)
                    throw new InvalidArgumentsException();
                int calcWidth = Math.Min(width, Lines - x),
                    calcHeight = Math.Min(height, Samples - y);
                // sum is Bands times the clipped sample count, which is the element count of each
                // output buffer, not a progress total.
                int count = 0, sum = Bands * calcHeight;
                ParallelOptions option = new ParallelOptions();
                if (cts != null)
                {
                    option.CancellationToken = cts.Token;
                }
                Parallel.For(0, calcWidth, option, _x =>
                {
                    // Once cancellation is requested, iterations return at once and Parallel.For
                    // then throws OperationCanceledException.
                    if (cts != null && cts.Token.IsCancellationRequested)
                    {
                        return;
                    }
                    count++;
                    // Parallel.For runs over calcWidth lines but the line index advances by step,
                    // so indexes past the clipped width are skipped.
                    int realX = x + _x * step; // 实际的x坐标
                    if (realX >= x + calcWidth) return;
                    var viewStream = Raw.CreateViewStream((long)realX * SizeOfLine, SizeOfLine);
                    byte* pline = null;
                    viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref pline);
                    pline = pline + viewStream.PointerOffset;
                    byte[] source = new byte[SizeOfLine];
                    Marshal.Copy((IntPtr)pline, source, 0, SizeOfLine);
                    // The buffer holds only the clipped samples, band after band, with element
                    // (_y, b) at _y + b * calcHeight. For example, calcHeight 50, SizeOfBand 2, _y
                    // 3 and b 2 give (3 + 100) * 2 = 206.
                    byte[] calcValue = new byte[sum * Hdr.SizeOfBand];
                    for (int _y = 0; _y < calcHeight; _y++)
                    {
                        for (int b = 0; b < Bands; b++)
                        {
                            int t1 = (_y + b * calcHeight) * Hdr.SizeOfBand;
                            // The source position uses the absolute sample _y + y within the
                            // full-width bil line.
                            int realIndex = (_y + y + b * Samples) * Hdr.SizeOfBand;
                            for (int d = 0; d < Hdr.SizeOfBand; d++)
                            {
                                calcValue[t1 + d] = source[realIndex + d];
                            }
                        }
                    }
                    // Progress is the counter over calcWidth, a fraction; the counter is advanced
                    // at the start of each iteration.
                    action?.Invoke(realX, (float)count / calcWidth, calcValue);
                    viewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                    viewStream.Dispose();
                });
            }
            catch (OperationCanceledException)
            {
                cancel?.Invoke();
            }
        }

        public unsafe void ParallelForFrame(int start, int count, Action<int, byte[]> action, int step = 1, CancellationTokenSource cts = null, Action cancel = null)
        {
            try
            {
                if (start < 0 || count <= 0 || step <= 0)
                    throw new InvalidArgumentsException();
                // Visits count / step lines like ForFrame, but in parallel, so callbacks arrive in
                // no fixed order and may overlap.
                int calcCount = count / step;
                ParallelOptions option = new ParallelOptions();
                if (cts != null)
                {
                    option.CancellationToken = cts.Token;
                }
                Parallel.For(0, calcCount, option, _x =>
                {
                    if (cts != null && cts.Token.IsCancellationRequested)
                    {
                        return;
                    }
                    // With a step above 1, the visited lines are start, start + step, and so on,
                    // not consecutive lines.
                    int index = start + _x * step;
                    var viewStream = Raw.CreateViewStream((long)index * SizeOfLine, SizeOfLine);
                    byte* pline = null;
                    viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref pline);
                    pline = pline + viewStream.PointerOffset;
                    byte[] ImageFrame = new byte[SizeOfLine];
                    Marshal.Copy((IntPtr)pline, ImageFrame, 0, SizeOfLine);
                    action?.Invoke(index, ImageFrame);
                    viewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                    viewStream.Dispose();
                });
            }
            catch (OperationCanceledException)
            {
                // Cancellation invokes cancel. IrradianceCalibration drives its per-line rescale
                // through this overload.
                cancel?.Invoke();
            }
        }

        public unsafe void ParallelForFrame(Rectangle rect, Action<int, byte[]> action, int[] supportBnads = null, Action<float, bool> onProgress = null, int interval = 10, CancellationTokenSource cts = null, Action cancel = null, bool frameBandFirst = false)
        {

            // A null supportBnads defaults to every band, from 0 to Bands - 1.
            if (supportBnads == null)
            {
                supportBnads = new int[Bands];
                for (int i = 0; supportBnads.Length > i; i++)
                {
                    supportBnads[i] = i;
                }
            }
            // Unlike the coordinate overloads, the rectangle is validated rather than clipped: it
            // must lie fully within Lines by Samples.
            if (!(rect.X >= 0 && rect.X < Lines && rect.Right <= Lines && rect.Y >= 0 && rect.Y < Samples && rect.Bottom <= Samples))
                throw new ArgumentException("Rect out of range");
            // Each selected band must be below Bands.
            foreach (var band in supportBnads)
            {
                if (band >= Bands)
                {
                    throw new IndexOutOfRangeException("SupportBands out of range bands");
                }
            }
            int finish = 0;
            ParallelOptions option = new ParallelOptions();
            if (cts != null)
            {
                option.CancellationToken = cts.Token;
            }
            try
            {
                int bands = supportBnads.Length, // 需要读取的通道数
                    startX = rect.X,
                    startY = rect.Y,
                    rectWidth = rect.Width,
                    rectHeight = rect.Height;
                // x is the offset within the rectangle. action receives this offset, not the
                // absolute line rect.X + x.
                Parallel.For(0, rectWidth, option, x =>
                {
                    var viewStream = Raw.CreateViewStream((long)(x + startX) * SizeOfLine, SizeOfLine);
                    byte* pline = null;
                    viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref pline);
                    pline = pline + viewStream.PointerOffset;
                    // One output buffer per line, holding the selected bands for the rectangle's
                    // samples.
                    byte[] lineArr = new byte[SizeOfBand * bands * rectHeight];
                    for (int b = 0; b < bands; b++)
                    {
                        for (int _y = 0; _y < rectHeight; _y++)
                        {


                            if (cts != null && cts.Token.IsCancellationRequested)
                            {
                                viewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                                viewStream.Dispose();
                                return;
                            }
                            // Reads from the bil source at absolute sample _y + startY of band
                            // supportBnads[b].
                            int r = (_y + startY + supportBnads[b] * Samples) * SizeOfBand;
                            // frameBandFirst picks the output order: true keeps each sample's
                            // bands together, false keeps each band's samples together. For
                            // example, bands 3, rectHeight 4, b 1 and _y 2 give element 7 versus
                            // 6.
                            int w = frameBandFirst ? (b + _y * bands) * SizeOfBand : (_y + b * rectHeight) * SizeOfBand;
                            for (int k = 0; k < SizeOfBand; k++) lineArr[w + k] = pline[r + k];
                        }
                    }
                    action(x, lineArr);
                    viewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                    viewStream.Dispose();
                    finish++;
                    // Reports a percentage of rect.Width each time finish reaches a multiple of
                    // interval.
                    if (finish % interval == 0) onProgress?.Invoke(finish * 100f / rect.Width, false);
                });
                // Reached only when Parallel.For completes; cancellation skips this final report.
                onProgress?.Invoke(100, true);
            }
            catch (OperationCanceledException)
            {
                cancel?.Invoke();
            }
        }

        /// <summary>
        /// 依次处理所有点并保存到文件中
        /// </summary>
        /// <param name="filename">保存文件名</param>
        /// <param name="hdr"></param>
        /// <param name="action">处理函数</param>
        /// <param name="onProgress">进度回调 参数： float 进度；bool 是否已经结束</param>
        /// <param name="interval">行数超过这个时回调，值越大越消耗性能</param>
        /// <param name="cts"></param>
        /// <param name="cancel"></param>
        public unsafe void SaveWithHandlePixel(string filename, HDR hdr, Func<int, int, float[], float[]> action, Action<float, bool> onProgress = null, int interval = 10, CancellationTokenSource cts = null, Action cancel = null)
        {
            // The output keeps the cube's lines and samples; only the band count and data type may
            // differ.
            if (hdr.Lines != Lines || hdr.Samples != Samples)
                throw new Exception($"Invalid Hdr Shape: {Lines} * {Samples} -> {hdr.Lines} * {hdr.Samples}");

            // Strips one known extension so the .hdr and .spe names share a base name.
            if (filename.EndsWith(".hdr") || filename.EndsWith(".spe") || filename.EndsWith(".gps"))
                filename = filename.Substring(0, filename.Length - 4);
            string hdrFilename = $"{filename}.hdr";
            string speFilename = $"{filename}.spe";

            // Any old file is removed first; the mapping creates it at hdr.Size.
            File.Delete(speFilename);
            int finish = 0;
            // The map name is null on Linux and fixed elsewhere.
            var map = System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? null : "tmp";
            var nRaw = MemoryMappedFile.CreateFromFile(speFilename, FileMode.Create, map, hdr.Size);
            // Leaves one processor free, with at least one thread always running.
            ParallelOptions option = new ParallelOptions
            {
                MaxDegreeOfParallelism = Math.Max(Environment.ProcessorCount - 1, 1)
            };
            if (cts != null)
            {
                option.CancellationToken = cts.Token;
            }
            try
            {
                // Each source line is read from Raw and written to the same line index in the new
                // file; both are in bil layout.
                Parallel.For(0, Lines, option, x =>
                 {
                     var viewStream = Raw.CreateViewStream((long)x * SizeOfLine, SizeOfLine);
                     byte* pline = null;
                     viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref pline);
                     pline = pline + viewStream.PointerOffset;
                     // The output line's offset and size come from hdr, which differ from the
                     // source's when the band count or data type changes.
                     var nViewStream = nRaw.CreateViewStream((long)x * hdr.SizeOfLine, hdr.SizeOfLine);
                     byte* nPtr = null;
                     nViewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref nPtr);
                     nPtr = nPtr + nViewStream.PointerOffset;
                     for (int y = 0; y < Samples; y++)
                     {
                         if (cts != null && cts.Token.IsCancellationRequested)
                         {
                             viewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                             viewStream.Dispose();
                             nViewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                             nViewStream.Dispose();
                             return;
                         }
                         // The source spectrum is converted to floats by the source DataType.
                         var pixelSpectrum = new float[Bands];
                         for (int b = 0; b < Bands; b++)
                         {
                             int ver = y + b * Samples;
                             if (DataType == 4)
                             {
                                 float* pf = (float*)pline;

                                 pixelSpectrum[b] = pf[ver];
                             }
                             else if (DataType == 12 || DataType == 14)
                             {
                                 UInt16* pui16 = (UInt16*)pline;

                                 pixelSpectrum[b] = pui16[ver];
                             }
                             else if (DataType == 1 || DataType == 0)
                             {
                                 byte* pbyte = pline;

                                 pixelSpectrum[b] = pbyte[ver];
                             }
                         }
                         var nValue = action(x, y, pixelSpectrum);
                         // A spectrum of the wrong length aborts the save. It leaves the parallel
                         // body as an AggregateException and no header is written, but the finally
                         // block still disposes the new map.
                         if (nValue.Length != hdr.Bands)
                             throw new InvalidArgumentsException($"光谱通道数({nValue.Length})和 hdr 中声明的数量({hdr.Bands})不符");
                         for (int b = 0; b < nValue.Length; b++)
                         {
                             // Band b of sample y goes to bil element y + b * Samples of the
                             // output line, typed by hdr.DataType. The UInt16 and byte casts drop
                             // any fraction.
                             if (hdr.DataType == 4)
                             {
                                 float* pt = (float*)nPtr;
                                 (pt + y)[b * Samples] = nValue[b];
                             }
                             else if (hdr.DataType == 12 || hdr.DataType == 14)
                             {
                                 UInt16* pui16 = (UInt16*)nPtr;

                                 (pui16 + y)[b * Samples] = (UInt16)nValue[b];
                             }
                             else if (hdr.DataType == 1 || hdr.DataType == 0)
                             {
                                 byte* pbyte = nPtr;

                                 (pbyte + y)[b * Samples] = (byte)nValue[b];
                             }
                         }
                     }
                     viewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                     viewStream.Dispose();
                     nViewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                     nViewStream.Dispose();
                     finish++;
                     if (finish % interval == 0) onProgress?.Invoke(finish * 100f / Lines, false);
                 });
                // The header is saved only after every line has finished without error or
                // cancellation.
                hdr.Save(hdrFilename);
                onProgress?.Invoke(100, true);
            }
            catch (OperationCanceledException)
            {
                cancel?.Invoke();
            }
            finally
            {
                // The new map is disposed on every path. After cancellation the partly written
                // .spe file stays on disk without a new header.
                nRaw.Dispose();
            }
        }

        /// <summary>
        /// Extracts the rectangle's samples and the selected bands of each rectangle line into a
        /// bil buffer, passes it to action, and copies the returned bytes to the start of the
        /// matching output line in a new file described by hdr.
        /// </summary>
        public unsafe void SaveWithHandleFrame(string filename, HDR hdr, Func<int, byte[], byte[]> action, Rectangle rect, int[] supportBnads = null, Action<float, bool> onProgress = null, int interval = 10, CancellationTokenSource cts = null, Action cancel = null)
        {
            if (supportBnads == null)
            {
                supportBnads = new int[Bands];
                for (int i = 0; supportBnads.Length > i; i++)
                {
                    supportBnads[i] = i;
                }
            }
            if (!(rect.X >= 0 && rect.X < Lines && rect.Right <= Lines && rect.Y >= 0 && rect.Y < Samples && rect.Bottom <= Samples))
                throw new ArgumentException("Rect out of range");
            // The output must have exactly rect.Height samples and at least rect.Width lines.
            if ((hdr.Lines < rect.Width) || (hdr.Samples != rect.Height))
                throw new ArgumentException($"Invalid Hdr Shape: {Lines} * {Samples} -> {hdr.Lines} * {hdr.Samples}");
            // The output band count must equal the number of selected bands, because band b of the
            // buffer comes from supportBnads[b].
            if (hdr.Bands != supportBnads.Length)
                throw new ArgumentException("Invalid Hdr bands != supportBands count");
            foreach (var band in supportBnads)
            {
                if (band >= Bands)
                {
                    throw new IndexOutOfRangeException("SupportBands out of range bands");
                }
            }

            if (filename.EndsWith(".hdr") || filename.EndsWith(".spe") || filename.EndsWith(".gps"))
                filename = filename.Substring(0, filename.Length - 4);
            string hdrFilename = $"{filename}.hdr";
            string speFilename = $"{filename}.spe";
            File.Delete(speFilename);
            var nRaw = MemoryMappedFile.CreateFromFile(speFilename, FileMode.Create, RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? null : "tmp", hdr.Size);
            int finish = 0;
            ParallelOptions option = new ParallelOptions();
            if (cts != null)
            {
                option.CancellationToken = cts.Token;
            }
            try
            {
                // Iterates over the rectangle's lines and reads line x + rect.X; output lines past
                // rect.Width are left empty.
                Parallel.For(0, rect.Width, option, x =>
                {
                    var viewStream = Raw.CreateViewStream((long)(x + rect.X) * SizeOfLine, SizeOfLine);
                    byte* pline = null;
                    viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref pline);
                    pline = pline + viewStream.PointerOffset;
                    var nViewStream = nRaw.CreateViewStream((long)x * hdr.SizeOfLine, hdr.SizeOfLine);
                    byte* nPtr = null;
                    nViewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref nPtr);
                    nPtr = nPtr + nViewStream.PointerOffset;
                    // Buffer elements keep the source element size. For example, 3 bands, 50
                    // samples and 2 bytes give 300 bytes.
                    byte[] data = new byte[SizeOfBand * supportBnads.Length * rect.Height];
                    for (int b = 0; b < hdr.Bands; b++)
                    {
                        for (int y = 0; y < hdr.Samples; y++)
                        {
                            if (cts != null && cts.Token.IsCancellationRequested)
                            {
                                viewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                                viewStream.Dispose();
                                nViewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                                nViewStream.Dispose();
                                return;
                            }
                            for (int i = 0; i < SizeOfBand; i++)
                            {
                                int realY = y + rect.Y;
                                int availableBand = supportBnads[b];
                                int realIndex = (realY + availableBand * Samples) * SizeOfBand;
                                // Element (y, b) is stored at y + b * hdr.Samples, the bil order
                                // of the cropped line.
                                data[(y + b * hdr.Samples) * SizeOfBand + i] = pline[realIndex + i];
                            }
                        }
                    }
                    var nValue = action(x, data);
                    // The copy length is nValue.Length, so action decides how many bytes of the
                    // output line are filled.
                    Marshal.Copy(nValue, 0, (IntPtr)nPtr, nValue.Length);
                    viewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                    viewStream.Dispose();
                    nViewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                    nViewStream.Dispose();
                    finish++;
                    // The progress denominator is hdr.Lines, which can exceed the rect.Width lines
                    // actually processed.
                    if (finish % interval == 0) onProgress?.Invoke(finish * 100f / hdr.Lines, false);
                });
                hdr.Save(hdrFilename);
                onProgress?.Invoke(100, true);
            }
            catch (OperationCanceledException)
            {
                cancel?.Invoke();
            }
            finally
            {
                nRaw.Dispose();
            }
        }

        /// <summary>
        /// 保存时提高 ENVI 读取文件的性能
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="action"></param>
        /// <param name="onProgress"></param>
        /// <param name="interval"></param>
        /// <exception cref="Exception"></exception>
        public unsafe void SaveCompatibleWithENVI(string filename, HDR hdr, Func<int, int, float[], float[]> action, Action<float, bool> onProgress = null, int interval = 10)
        {
            if (hdr.Lines != Lines || hdr.Samples != Samples)
                throw new Exception($"Invalid Hdr Shape: {Lines} * {Samples} -> {hdr.Lines} * {hdr.Samples}");
            if (filename.EndsWith(".hdr") || filename.EndsWith(".spe") || filename.EndsWith(".gps"))
                filename = filename.Substring(0, filename.Length - 4);
            string hdrFilename = $"{filename}.hdr";
            string speFilename = $"{filename}.spe";

            File.Delete(speFilename);
            var nRaw = MemoryMappedFile.CreateFromFile(speFilename, FileMode.Create, RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? null : "tmp", hdr.Size);
            int finish = 0;
            // At most three threads run. Unlike the other save methods, this one takes no
            // cancellation token.
            ParallelOptions option = new ParallelOptions
            {
                MaxDegreeOfParallelism = 3
            };
            // A single view covers the whole output, because each source line's pixels land on
            // different output lines.
            var nViewStream = nRaw.CreateViewStream(0, hdr.Size);
            byte* nPtr = null;
            nViewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref nPtr);
            nPtr = nPtr + nViewStream.PointerOffset;
            Parallel.For(0, Lines, option, x =>
            {
                var viewStream = Raw.CreateViewStream((long)x * SizeOfLine, SizeOfLine);
                byte* pline = null;
                viewStream.SafeMemoryMappedViewHandle.AcquirePointer(ref pline);
                pline = pline + viewStream.PointerOffset;
                for (int y = 0; y < Samples; y++)
                {
                    var pixelSpectrum = new float[Bands];
                    for (int b = 0; b < Bands; b++)
                    {
                        int ver = y + b * Samples;

                        if (DataType == 4)
                        {
                            float* pt = (float*)pline;

                            pixelSpectrum[b] = pt[ver];
                        }
                        else if (DataType == 12 || DataType == 14)
                        {
                            UInt16* pui16 = (UInt16*)pline;

                            pixelSpectrum[b] = pui16[ver];
                        }
                        else if (DataType == 1 || DataType == 0)
                        {
                            byte* pbyte = pline;

                            pixelSpectrum[b] = pbyte[ver];
                        }
                    }
                    // The bands of nValue are all written, so its length sets how many bands reach
                    // each output pixel.
                    var nValue = action(x, y, pixelSpectrum);
                    // Rotate90AndFlipHorizontal returns (y, x), so the pixel at line x, sample y
                    // goes to output line y, sample x, and the output is the transpose.
                    int tx = Rotate90AndFlipHorizontal(x, y, Lines, Samples).Item1;
                    int ty = Rotate90AndFlipHorizontal(x, y, Lines, Samples).Item2;
                    long interleaveoffset = (long)tx * hdr.Lines * hdr.Bands * hdr.SizeOfBand;
                    for (int i = 0; i < nValue.Length; i++)
                    {
                        // Within that line, band i of sample ty sits at element ty + i *
                        // hdr.Lines: bil order with hdr.Lines samples per band.
                        if (hdr.DataType == 4)
                        {
                            float* pt = (float*)(nPtr + interleaveoffset);
                            ((pt + i * hdr.Lines))[ty] = nValue[i];
                        }
                        else if (hdr.DataType == 12 || hdr.DataType == 14)
                        {
                            UInt16* pui16 = (UInt16*)(nPtr + interleaveoffset);
                            ((pui16 + i * hdr.Lines))[ty] = (UInt16)nValue[i];
                        }
                        else if (hdr.DataType == 1 || hdr.DataType == 0)
                        {

                            *((nPtr + i * hdr.Lines + ty) + interleaveoffset) = (byte)nValue[i];
                        }
                    }
                }
                viewStream.SafeMemoryMappedViewHandle.ReleasePointer();
                viewStream.Dispose();
                finish++;
                if (finish % interval == 0) onProgress?.Invoke(finish * 100f / Lines, false);
            });
            nViewStream.SafeMemoryMappedViewHandle.ReleasePointer();
            nViewStream.Dispose();
            (hdr.Samples, hdr.Lines) = (hdr.Lines, hdr.Samples);
            // Saved after lines and samples are swapped, so the written header describes the
            // transposed file.
            hdr.Save(hdrFilename);
            onProgress?.Invoke(100, true);
            nRaw.Dispose();
        }

        /// <summary>
        /// Composes a rotation with a horizontal flip; the two steps cancel to (y, x). For example,
        /// (2, 5) becomes (5, 2) for any size, and width is unused.
        /// </summary>
        public static Tuple<int, int> Rotate90AndFlipHorizontal(int x, int y, int width, int height)
        {
            // 先顺时针旋转90度
            int temp = height - y - 1;
            int a = x;

            // 然后水平翻转
            int c = height - 1 - temp;
            int b = a;

            return Tuple.Create(c, b);
        }

        /// <summary>
        /// Copies the cube into a new SPE built on a fresh named map or cache file, with a cloned
        /// header, converting between bil and bip one line at a time. The caller owns the result
        /// and disposes it.
        /// </summary>
        public SPE Transform(EnumInterleave interleave)
        {
            // A new GUID name keeps each result's map apart from any other.
            SPE result = new SPE(Guid.NewGuid().ToString(), Hdr.Clone(), CachePath);
            if (Hdr.Interleave == EnumInterleave.bil)
            {
                switch (interleave)
                {
                    case EnumInterleave.bil:
                        // Same layout, so each line is copied unchanged.
                        ForFrame(0, Lines, (i, lineData) =>
                        {
                            result[i] = lineData;
                        });
                        break;
                    case EnumInterleave.bip:
                        // The result header's interleave is set so the result's readers use the
                        // new layout.
                        result.Hdr.Interleave = EnumInterleave.bip;
                        ForFrame(0, Lines, (lineIndex, lineData) =>
                        {
                            byte[] val = new byte[lineData.Length];
                            for (int x = 0; x < Samples; x++)
                            {
                                for (int b = 0; b < Bands; b++)
                                {
                                    // bil element (x, b) at x + b * Samples moves to bip position
                                    // b + x * Bands. For example, Samples 4, Bands 3, x 1 and b 2
                                    // move element 9 to 5.
                                    int j = (b + x * Bands) * SizeOfBand;
                                    int i = (x + b * Samples) * SizeOfBand;
                                    for (int d = 0; d < SizeOfBand; d++)
                                    {
                                        val[j + d] = lineData[i + d];
                                    }
                                }
                            }
                            result[lineIndex] = val;
                        });
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }
            else if (Hdr.Interleave == EnumInterleave.bip)
            {
                switch (interleave)
                {
                    case EnumInterleave.bil:
                        // The reverse move, from bip position j + i * Bands to bil position i + j
                        // * Samples.
                        result.Hdr.Interleave = EnumInterleave.bil;
                        ForFrame(0, Lines, (lineIndex, lineData) =>
                        {
                            byte[] val = new byte[lineData.Length];
                            for (int i = 0; i < Samples; i++)
                            {
                                for (int j = 0; j < Bands; j++)
                                {
                                    int t1 = (i + j * Samples) * SizeOfBand;
                                    int t2 = (j + i * Bands) * SizeOfBand;
                                    for (int d = 0; d < SizeOfBand; d++)
                                    {
                                        val[t1 + d] = lineData[t2 + d];
                                    }
                                }
                            }
                            result[lineIndex] = val;
                        });
                        break;
                    case EnumInterleave.bip:
                        ForFrame(0, Lines, (i, lineData) => result[i] = lineData);
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }
            else
            {
                // Source interleaves other than bil and bip throw.
                throw new NotImplementedException();
            }
            return result;

        }
        /// <summary>
        /// Releases the map. For a cache-backed instance the cache file is then deleted, after the
        /// map is closed.
        /// </summary>
        public void Dispose()
        {
            if (isFileCache)
            {
                Raw?.Dispose();
                File.Delete(cacheFileName);
            }
            else
            {
                Raw?.Dispose();
            }
            // Nulling Raw makes a second Dispose, or the process-exit handlers, skip the map.
            Raw = null;
        }

        /// <summary>
        /// Loads the irradiance file and, unless the header already records calibration, rescales
        /// every line in place.
        /// </summary>
        public void IrradianceCalibration(string irradiancePath = null, Action<float, bool> onProgress = null)
        {
            if (!string.IsNullOrWhiteSpace(irradiancePath))
            {
                IrradiancePath = irradiancePath;
            }
            if (!File.Exists(IrradiancePath)) throw new FileNotFoundException("Irradiance file not found: " + IrradiancePath);
            Irradiance = Irradiance.FromFile(IrradiancePath);
            // 如果尚未进行定标操作
            if (!Hdr.IrradianceCalibration.HasValue || !Hdr.IrradianceCalibration.Value)
            {
                IrradianceCalibration(Irradiance, onProgress);
            }
        }

        /// <summary>
        /// Scales each line i by a factor taken from the two irradiance items around i, relative to
        /// the first item's value, and writes the line back through the line indexer.
        /// </summary>
        private void IrradianceCalibration(Irradiance irradiance, Action<float, bool> onProgress = null)
        {
            int finish = 0;
            ParallelForFrame(0, Lines, (i, bytesData) =>
            {
                var floatArr = Numbers.ToFloat(bytesData, DataType);
                var first = irradiance.Items.First();
                var last = irradiance.Items.Last();
                // Finds the first item at or after line i. A result of 0 or -1 skips scaling, so
                // lines up to the first item's LineIndex and past the last item's keep their
                // values.
                int index = irradiance.Items.FindIndex(item => item.LineIndex >= i);
                if (index > 0)
                {
                    // CalcLinearEquation receives the points (prev.LineIndex, first / prev) and
                    // (next.LineIndex, first / next). For example, a first value of 200 and prev
                    // 100 give a ratio of 2 at prev's line.
                    Irradiance.IrradianceItem prev = irradiance.Items[index - 1], next = irradiance.Items[index];
                    (float A, float B, bool success) = Calculate.CalcLinearEquation(prev.LineIndex, first.IrradianceValue / prev.IrradianceValue, next.LineIndex, first.IrradianceValue / next.IrradianceValue);//y=Ax+B
                    if (success)
                    {
                        // When success is true, the line is multiplied by i * A + B and written
                        // back. Each parallel iteration writes only its own line i.
                        this[i] = Numbers.ToByte(floatArr.Select(value => (i * A + B) * value).ToArray(), DataType);
                    }
                }
                finish++;
                // Progress here is a fraction of Lines, while the final call below passes 100.
                onProgress?.Invoke(finish * 1f / Lines, false);
            }, 1);
            onProgress?.Invoke(100, true);

            // Marks the header as calibrated in memory; nothing here saves the header to disk.
            Hdr.IrradianceCalibration = true;
        }
    }
}
