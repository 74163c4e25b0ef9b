/*
 * Defines a binary header of typed, length-prefixed fields and reads and writes it. The layout is
 * a 4-byte version, a 4-byte count, then for each declaration a 2-byte type, an 8-byte length and
 * that many value bytes. ProtocolHeader.Read parses it from the start of a memory-mapped file, and
 * Size gives its encoded byte count so callers know where following data starts. The two Write
 * methods emit the same layout to a map or to a new file, and CorrectionProtocol parses a map's
 * header when constructed and keeps both.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;

namespace Hyperspectral.ReflCharFile
{
    public class CorrectionProtocol
    {
        /// <summary>
        /// Contract for types that convert themselves to and from a list of declarations.
        /// </summary>
        public interface IProtocol
        {
            List<FunctionDeclaration> Serialize();

            T Deserialize<T>(List<FunctionDeclaration> functionDeclarations);
        }

        public class ProtocolHeader
        {
            public int VersionCode { get; private set; }

            /// <summary>
            /// Count written to the file, which Read uses as the number of declarations; it must
            /// equal FunctionDeclarations.Count for a written header to read back.
            /// </summary>
            public int FunctionDeclarationLength { get; private set; }

            public List<FunctionDeclaration> FunctionDeclarations { get; private set; }

            /// <summary>
            /// Recomputed from the declarations on each call; one declaration with a 4-byte value
            /// gives 4 + 4 + 2 + 8 + 4 = 22 bytes.
            /// </summary>
            public long Size
            {
                get
                {
                    long size = 0;

                    size += BitConverter.GetBytes(VersionCode).Length;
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

            public ProtocolHeader(int versionCode, int functionDeclarationLength, List<FunctionDeclaration> functionDeclarations)
            {
                VersionCode = versionCode;
                FunctionDeclarationLength = functionDeclarationLength;
                FunctionDeclarations = functionDeclarations;
            }

            public FunctionDeclaration GetFunctionDeclaration(ushort type)
            {
                // Returns the first declaration with this type, or null when none exists.
                return FunctionDeclarations.Find(v => v.Type == type);
            }

            public static ProtocolHeader Read(MemoryMappedFile mappedFile)
            {
                using (var stream = mappedFile.CreateViewAccessor())
                {
                    var versionCode = stream.ReadInt32(0);
                    // The count is read as a 4-byte int, and the loop below runs that many times.
                    var functionDeclarationLength = stream.ReadInt32(4);

                    var functionDeclarations = new List<FunctionDeclaration>();

                    long position = 8;
                    for (int index = 0; index < functionDeclarationLength; index++)
                    {
                        var type = stream.ReadUInt16(position);
                        position += 2;

                        var length = stream.ReadInt64(position);
                        position += 8;

                        // Rejects negative lengths and values longer than the bytes left in the
                        // view before the buffer is allocated.
                        if (length < 0 || length > stream.Capacity - position)
                        {
                            throw new InvalidDataException("Function declaration length exceeds file size");
                        }

                        var value = new byte[length];
                        stream.ReadArray(position, value, 0, value.Length);

                        functionDeclarations.Add(new FunctionDeclaration(type, length, value));

                        // The next declaration starts right after this value; the first type is at
                        // byte 8, its length at 10 and its value at 18.
                        position += length;
                    }

                    return new ProtocolHeader(versionCode, functionDeclarationLength, functionDeclarations);
                }
            }

            /// <summary>
            /// The map must hold at least Size bytes. Type is written as 2 bytes and Length as 8,
            /// matching Read.
            /// </summary>
            public static void Write(MemoryMappedFile mappedFile, ProtocolHeader header)
            {
                using (var stream = mappedFile.CreateViewAccessor())
                {
                    long position = 0;
                    stream.Write(position, header.VersionCode);
                    position += BitConverter.GetBytes(header.VersionCode).Length;
                    stream.Write(position, header.FunctionDeclarationLength);
                    position += BitConverter.GetBytes(header.FunctionDeclarationLength).Length;

                    foreach (var item in header.FunctionDeclarations)
                    {
                        stream.Write(position, item.Type);
                        position += BitConverter.GetBytes(item.Type).Length;

                        stream.Write(position, item.Length);
                        position += BitConverter.GetBytes(item.Length).Length;

                        stream.WriteArray(position, item.Value, 0, item.Value.Length);
                        position += item.Value.Length;
                    }
                }
            }


            /// <summary>
            /// Creates or truncates the file and writes the same layout. Each Length field is
            /// written but Value.Length bytes follow it, so the two must agree for Read to stay
            /// aligned.
            /// </summary>
            public static void Write(string fileName, ProtocolHeader header)
            {
                using (var stream = new FileStream(fileName, FileMode.Create))
                {
                    var versionCode = BitConverter.GetBytes(header.VersionCode);

                    stream.Write(versionCode, 0, versionCode.Length);

                    var functionDeclarationLength = BitConverter.GetBytes(header.FunctionDeclarationLength);

                    stream.Write(functionDeclarationLength, 0, functionDeclarationLength.Length);

                    foreach (var item in header.FunctionDeclarations)
                    {
                        var type = BitConverter.GetBytes(item.Type);

                        stream.Write(type, 0, type.Length);

                        var length = BitConverter.GetBytes(item.Length);

                        stream.Write(length, 0, length.Length);

                        stream.Write(item.Value, 0, item.Value.Length);
                    }
                }
            }
        }

        public class FunctionDeclaration
        {
            public ushort Type { get; private set; }
            /// <summary>
            /// Number of value bytes as recorded in the file; Size and the writers use Value.Length
            /// for the bytes themselves.
            /// </summary>
            public long Length { get; private set; }
            public byte[] Value { get; private set; }

            public FunctionDeclaration(ushort type, long length, byte[] value)
            {
                Type = type;
                Length = length;
                Value = value;
            }
        }

        public MemoryMappedFile Raw { get; private set; }

        public ProtocolHeader Header { get; private set; }


        /// <summary>
        /// Parses the header at once; the map is kept but not disposed by this class.
        /// </summary>
        public CorrectionProtocol(MemoryMappedFile mappedFile)
        {
            Raw = mappedFile;
            Header = ProtocolHeader.Read(Raw);
        }
    }
}
