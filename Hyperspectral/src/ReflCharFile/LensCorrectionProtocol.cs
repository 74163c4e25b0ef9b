/*
 * Reads and writes a binary protocol header made of a version number, a declaration count and a
 * run of type-length-value declarations, working either on a memory-mapped file or on a plain
 * file. LensCorrectionProtocol parses the header from its map once, in the constructor.
 * LensProtocolHeader handles the layout, LensFunctionDeclaration holds one entry, and IProtocol
 * describes types that turn themselves into, and back from, a list of entries. The layout is an
 * int32 version at byte 0, an int32 count at byte 4, then per entry a ushort type, an int64 length
 * and that many value bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;

namespace Hyperspectral.ReflCharFile
{
    public class LensCorrectionProtocol
    {
        /// <summary>
        /// The map is kept as given and this class has no Dispose, so the caller still owns it.
        /// </summary>
        public MemoryMappedFile Raw { get; private set; }
        public LensProtocolHeader Header { get; private set; }

        public LensCorrectionProtocol(MemoryMappedFile mappedFile)
        {
            this.Raw = mappedFile;
            // Parsing happens once here; later changes to the map are not reflected in Header.
            this.Header = LensProtocolHeader.Read(mappedFile);
        }
         
        public class LensProtocolHeader
        {
            public int VersionCode { get; private set; }

            /// <summary>
            /// Written as the count field, so it must equal FunctionDeclarations.Count for Read to
            /// get the same entries back.
            /// </summary>
            public int FunctionDeclarationLength { get; private set; }

            public List<LensFunctionDeclaration> FunctionDeclarations { get; private set; }

            /// <summary>
            /// Bytes the header takes when written: 4 + 4, plus 2 + 8 + value length per entry; two
            /// entries with 3- and 5-byte values give 8 + 13 + 15 = 36.
            /// </summary>
            public long Size
            {
                get
                {
                    long size = BitConverter.GetBytes(VersionCode).Length;
                    size += BitConverter.GetBytes(FunctionDeclarationLength).Length;

                    foreach (var item in FunctionDeclarations)
                    {
                        size += BitConverter.GetBytes(item.Type).Length;
                        size += BitConverter.GetBytes(item.Length).Length;
                        size += item.Value.Length;
                    }

                    return size;
                }
            }

            public LensProtocolHeader(int versionCode, int functionDeclarationLength, List<LensFunctionDeclaration> functionDeclarations)
            {
                this.VersionCode = versionCode;
                this.FunctionDeclarationLength = functionDeclarationLength;
                this.FunctionDeclarations = functionDeclarations;
            }

            /// <summary>
            /// Returns the first entry with this type, or null when none has it.
            /// </summary>
            public LensFunctionDeclaration GetFunctionDeclaration(ushort type)
            {
                return FunctionDeclarations.Find(v => v.Type == type);
            }

            /// <summary>
            /// 从文件中读取镜头协议头部
            /// </summary>
            /// <param name="mappedFile"></param>
            /// <returns></returns>
            public static LensProtocolHeader Read(MemoryMappedFile mappedFile)
            {
                using (MemoryMappedViewAccessor accessor = mappedFile.CreateViewAccessor())
                {
                    // Reading starts at byte 0 of the map; the loop throws InvalidDataException
                    // when an entry's 10 bytes of type and length, or its value, would run past
                    // the view's capacity, or when a length is negative.
                    int versionCode = accessor.ReadInt32(0);
                    int functionTotal = accessor.ReadInt32(4);

                    var list = new List<LensFunctionDeclaration>();
                    // point is the running byte position, starting just after the two int32
                    // fields.
                    long point = 8;
                    long capacity = accessor.Capacity;

                    for (int i = 0; i < functionTotal; i++)
                    {
                        if (capacity - point < 10)
                            throw new InvalidDataException("Function declaration exceeds the protocol header");

                        ushort type = accessor.ReadUInt16(point);
                        point += 2;

                        long length = accessor.ReadInt64(point);
                        point += 8;

                        if (length < 0 || length > capacity - point)
                            throw new InvalidDataException("Function declaration length exceeds the protocol header");

                        // The length was checked against the remaining capacity first, so this
                        // allocation never asks for more than the view holds.
                        byte[] value = new byte[length];
                        accessor.ReadArray(point, value, 0, value.Length);

                        list.Add(new LensFunctionDeclaration(type, length, value));

                        point += length;
                    }

                    return new LensProtocolHeader(versionCode, functionTotal, list);
                }
            }

            /// <summary>
            /// 写入镜头协议头部
            /// </summary>
            /// <param name="mappedFile"></param>
            /// <param name="header"></param>
            public static void Write(MemoryMappedFile mappedFile, LensProtocolHeader header)
            {
                // Writes the same layout from byte 0, so the map must hold at least header.Size
                // bytes; each step advances by the size of the value's type as
                // BitConverter.GetBytes reports it: 4, 4, then 2 and 8 per entry.
                using (MemoryMappedViewAccessor accessor = mappedFile.CreateViewAccessor())
                {
                    long point = 0;

                    accessor.Write(point, header.VersionCode);
                    point += BitConverter.GetBytes(header.VersionCode).Length;

                    accessor.Write(point, header.FunctionDeclarationLength);
                    point += BitConverter.GetBytes(header.FunctionDeclarationLength).Length;

                    foreach (var item in header.FunctionDeclarations)
                    {
                        accessor.Write(point, item.Type);
                        point += BitConverter.GetBytes(item.Type).Length;

                        // Length is written as stored, but Value.Length bytes follow, so the two
                        // must agree for Read to find the next entry.
                        accessor.Write(point, item.Length);
                        point += BitConverter.GetBytes(item.Length).Length;

                        accessor.WriteArray(point, item.Value, 0, item.Value.Length);
                        point += item.Value.Length;
                    }
                }
            }

            /// <summary>
            /// 写入镜头协议头部
            /// </summary>
            /// <param name="fileName"></param>
            /// <param name="header"></param>
            public static void Write(string fileName, LensProtocolHeader header)
            {
                // FileMode.Create replaces any existing file; the numbers come from BitConverter
                // in this machine's byte order, in the same order as the map overload.
                using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
                {
                    var buffer = BitConverter.GetBytes(header.VersionCode);
                    fileStream.Write(buffer, 0, buffer.Length);

                    buffer = BitConverter.GetBytes(header.FunctionDeclarationLength);
                    fileStream.Write(buffer, 0, buffer.Length);

                    foreach (var item in header.FunctionDeclarations)
                    {
                        buffer = BitConverter.GetBytes(item.Type);
                        fileStream.Write(buffer, 0, buffer.Length);

                        buffer = BitConverter.GetBytes(item.Length);
                        fileStream.Write(buffer, 0, buffer.Length);

                        fileStream.Write(item.Value, 0, item.Value.Length);
                    }
                }
            }

        }

        /// <summary>
        /// One entry; Length is kept apart from Value, and both write paths emit the stored Length
        /// rather than Value.Length.
        /// </summary>
        public class LensFunctionDeclaration
        {
            public ushort Type { get; private set; }
            public long Length { get; private set; }
            public byte[] Value { get; private set; }


            public LensFunctionDeclaration(ushort type, long length, byte[] value)
            {
                this.Type = type;
                this.Length = length;
                this.Value = value;
            }
        }

        /// <summary>
        /// Implementers turn themselves into a list of entries and build an instance of T back from
        /// such a list.
        /// </summary>
        public interface IProtocol
        {
            List<LensFunctionDeclaration> Serialize();
            T Deserialize<T>(List<LensFunctionDeclaration> functionDeclarations);
        }
    }
}
