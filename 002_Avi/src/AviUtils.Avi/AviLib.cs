/*
 * Defines the on-disk layouts of AVI header and index records, plus BinaryReader and BinaryWriter
 * extension methods that read and write them field by field in little-endian order. Each record
 * type is paired with a static class of extension methods. Its SizeOf reports the bytes those
 * methods handle, and records that begin with a four-character code derive their cb size field as
 * SizeOf minus the 8 bytes of code and size. The stream header and bitmap header readers check
 * codes, sizes and plane count, and throw IOException on a mismatch. The two index classes hold
 * fixed-capacity entry arrays but write only the first nEntriesInUse entries, computing cb from
 * that count at write time. DataBuffer tags a chunk's bytes with a time and an audio or video
 * kind, and DataBufferComparer orders such buffers by time, putting audio first on ties.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

    namespace AviUtils.Avi
    {
        #region Structures

        /// <summary>
        /// Chunk IDs
        /// </summary>
        static class AVI
        {
            /// <summary>
            /// Values for the bIndexType byte of an index chunk: SuperIndex fixes its type to
            /// INDEX_OF_INDEXES and StdIndex fixes its type to INDEX_OF_CHUNKS.
            /// </summary>
            public static readonly byte INDEX_OF_INDEXES    = 0x00;
            public static readonly byte INDEX_OF_CHUNKS     = 0x01;
            public static readonly byte INDEX_OF_TIMED_CHUNKS = 0x02;
            public static readonly byte INDEX_OF_SUB_2FIELD = 0x03;
            /// <summary>
            /// INDEX_IS_DATA is the high bit of the byte, kept apart from the small type codes 0x00
            /// to 0x03.
            /// </summary>
            public static readonly byte INDEX_IS_DATA = 0x80;
        }

        /// <summary>
        /// Main header flags
        /// </summary>
        static class AVIF
        {
            /// <summary>
            /// Each flag is a single distinct bit, so flags combine with bitwise OR; for example,
            /// HASINDEX | ISINTERLEAVED gives 0x110.
            /// </summary>
            public static readonly uint HASINDEX    = 0x00000010; // Index at end of file?
            public static readonly uint MUSTUSEINDEX = 0x00000020;
            public static readonly uint ISINTERLEAVED = 0x00000100;
            public static readonly uint TRUSTCKTYPE = 0x00000800; // Use CKType to find key frames?
            public static readonly uint WASCAPTUREFILE = 0x00010000;
            public static readonly uint COPYRIGHTED = 0x00020000;
        }

        /// <summary>
        /// Index chunk flags
        /// </summary>
        static class AVIIF
        {
            /// <summary>
            /// Declared as int while IndexEntry.dwFlags is uint, so combining or testing the two
            /// needs a cast. It shares the bit value 0x10 with AVIF.HASINDEX but belongs to a
            /// different flags field.
            /// </summary>
            public static readonly int KEYFRAME = 0x00000010; // frame is key frame
        }

        static class Util
        {
            /// <summary>
            /// Rounds up to an even number by adding one, dropping the low bit and shifting back.
            /// For 5: 6 &gt;&gt; 1 = 3, then 3 &lt;&lt; 1 = 6. For 4: 5 &gt;&gt; 1 = 2, then 4, so
            /// even input is unchanged.
            /// </summary>
            internal static uint RoundUpEven(uint x)
            {
                return ((x + 1) >> 1) << 1;
            }

            /// <summary>
            /// Divides with rounding
            /// </summary>
            /// <param name="nNumber"></param>
            /// <param name="nNumerator"></param>
            /// <param name="nDenominator"></param>
            /// <returns></returns>
            internal static int MulDiv(int nNumber, int nNumerator, int nDenominator)
            {
                // A zero denominator returns -1 without dividing; the catch below uses the same -1
                // for results that do not fit in an int.
                if (nDenominator == 0) return -1;

                try
                {
                    // The product is formed in 64 bits so two large ints cannot overflow before
                    // the division; for example, 100000 * 100000 = 10^10 exceeds the int range but
                    // fits in a long.
                    long lResult = (long)nNumber * (long)nNumerator;
                    double dResult = (double)lResult / (double)nDenominator;

                    // Rounds half away from zero. 7 * 1 / 2 = 3.5 gives Floor(4.0) = 4, and -7 * 1
                    // / 2 = -3.5 gives Ceiling(-4.0) = -4, so negative results round symmetrically
                    // with positive ones.
                    if (dResult < 0.0)
                        return Convert.ToInt32(Math.Ceiling(dResult - 0.5));
                    else
                        return Convert.ToInt32(Math.Floor(dResult + 0.5));
                }
                catch (OverflowException)
                {
                    // Convert.ToInt32 throws OverflowException when the rounded quotient lies
                    // outside the int range, for example int.MaxValue * 2 / 1; that case also
                    // yields -1.
                    return -1;
                }
            }
        }

        /// <summary>
        /// Four 8-bit characters packed into one uint with the first character in the lowest byte,
        /// so writing the uint little-endian puts the characters on disk in reading order.
        /// </summary>
        internal struct FourCC
        {
            public FourCC(string val)
            {
                Value = Compose(val);
            }
            public FourCC(char v0, char v1, char v2, char v3)
            {
                Value = Compose(v0, v1, v2, v3);
            }
            /// <summary>
            /// Wraps an already packed value, such as one ReadFourCC takes from a stream, without
            /// checking its bytes.
            /// </summary>
            public FourCC(uint value)
            {
                Value = value;
            }

            /// <summary>
            /// Always 4, the bytes a FourCC occupies on disk; the other SizeOf methods add it when
            /// totalling chunk sizes.
            /// </summary>
            public static uint SizeOf()
            {
                uint size = 0;
                {
                    size += 4 /* char[4] */;
                }
                return size;
            }

            /// <summary>
            /// The string needs at least four characters, or indexing throws
            /// IndexOutOfRangeException; characters past the fourth are ignored.
            /// </summary>
            public static uint Compose(string val)
            {
                return Compose(val[0], val[1], val[2], val[3]);
            }
            public static uint Compose(char v0, char v1, char v2, char v3)
            {
                // Each char is widened from its full 16-bit code, so characters are expected to be
                // below 256; a higher code would spill into the neighbouring byte slot once
                // shifted.
                uint v0l = (uint)v0;
                uint v1l = (uint)v1;
                uint v2l = (uint)v2;
                uint v3l = (uint)v3;

                uint val = 0;
                // The first character lands in bits 0 to 7 and each later one 8 bits higher, so
                // avih packs as 'a' | 'v' << 8 | 'i' << 16 | 'h' << 24.
                val |= v0l;
                val |= v1l << 8;
                val |= v2l << 16;
                val |= v3l << 24;

                return val;
            }

            /// <summary>
            /// Compares by packed value only, so the string goes through the same Compose packing
            /// and has the same four-character requirement.
            /// </summary>
            public bool Equals(string fcc)
            {
                return Equals(new FourCC(fcc));
            }

            public override bool Equals(object obj)
            {
                // Only another boxed FourCC can be equal; a plain uint holding the same number is
                // not.
                if (!(obj is FourCC))
                    return false;
                return ((FourCC)obj).Value == Value;
            }

            public override int GetHashCode()
            {
                // The packed value reinterpreted as int, so equal FourCCs always hash equally.
                return (int)Value;
            }

            public override string ToString()
            {
                // Unpacks the bytes lowest first, reversing Compose, so new
                // FourCC("strh").ToString() gives strh again.
                string str = "";
                str += Convert.ToChar(Value & 0xff);
                str += Convert.ToChar((Value >> 8) & 0xff);
                str += Convert.ToChar((Value >> 16) & 0xff);
                str += Convert.ToChar((Value >> 24) & 0xff);
                return str;
            }

            /// <summary>
            /// Public and mutable inside a struct, so changing Value on one copy is not seen by
            /// other copies.
            /// </summary>
            public uint Value;
        }

        static class FourCC_ExtensionMethods
        {
            internal static void Write(this BinaryWriter wrtr, FourCC fcc)
            {
                // BinaryWriter stores the uint little-endian, which emits the four characters in
                // order; ReadFourCC reads the same four bytes back into an identical value.
                wrtr.Write(fcc.Value);
            }

            internal static FourCC ReadFourCC(this BinaryReader rdr)
            {
                return new FourCC(rdr.ReadUInt32());
            }
        }

        /// <summary>
        /// All offsets are from the  first byte after the 'size' field.
        /// </summary>
        internal class IndexEntry
        {
            /// <summary>
            /// Always 16: four uints, matching the four writes in
            /// IndexEntry_ExtensionMethods.Write.
            /// </summary>
            public static uint SizeOf()
            {
                uint size = 0;
                {
                    size += 4;  // uint
                    size += 4;  // uint
                    size += 4;  // uint
                    size += 4;  // uint
                }

                return size;
            }

            public uint ckid;           // Chunk ID
            public uint dwFlags;        // Chunk flags
            public uint dwChunkOffset;  // Chunk offset
            public uint dwChunkLength;  // Chunk length
        }

        static class IndexEntry_ExtensionMethods
        {
            /// <summary>
            /// The field order here must match ReadIndexEntry; swapping two writes would shift
            /// every later field when the entry is read back.
            /// </summary>
            internal static void Write(this BinaryWriter wrtr, IndexEntry entry)
            {
                wrtr.Write(entry.ckid);
                wrtr.Write(entry.dwFlags);
                wrtr.Write(entry.dwChunkOffset);
                wrtr.Write(entry.dwChunkLength);
            }

            internal static IndexEntry ReadIndexEntry(this BinaryReader rdr)
            {
                IndexEntry entry = new IndexEntry();

                entry.ckid          = rdr.ReadUInt32();
                entry.dwFlags       = rdr.ReadUInt32();
                entry.dwChunkOffset = rdr.ReadUInt32();
                entry.dwChunkLength = rdr.ReadUInt32();

                return entry;
            }
        }

        /// <summary>
        /// [ckid] [cksize] WaveFormatEx
        /// </summary>
        public class WaveFormatEx
        {
            /// <summary>
            /// Always 18 bytes, counting only the seven fixed fields below.
            /// </summary>
            public static uint SizeOf()
            {
                uint size = 0;
                {
                    size += 2;  // ushort
                    size += 2;  // ushort
                    size += 4;  // uint
                    size += 4;  // uint
                    size += 2;  // ushort
                    size += 2;  // ushort
                    size += 2;  // ushort
                }
                return size;
            }

            public ushort wFormatTag;
            public ushort nChannels;
            public uint nSamplesPerSec;
            public uint nAvgBytesPerSec;
            public ushort nBlockAlign;
            public ushort wBitsPerSample;
            /// <summary>
            /// cbSize is read and written only as a number; the extra bytes it may count are not
            /// part of this class.
            /// </summary>
            public ushort cbSize;
        }

        static class WaveFormatEx_ExtensionMethods
        {
            internal static void Write(this BinaryWriter wrtr, WaveFormatEx format)
            {
                wrtr.Write(format.wFormatTag);
                wrtr.Write(format.nChannels);
                wrtr.Write(format.nSamplesPerSec);
                wrtr.Write(format.nAvgBytesPerSec);
                wrtr.Write(format.nBlockAlign);
                wrtr.Write(format.wBitsPerSample);
                wrtr.Write(format.cbSize);
            }

            /// <summary>
            /// Consumes exactly 18 bytes; any extra bytes that cbSize announces stay unread in the
            /// stream.
            /// </summary>
            internal static WaveFormatEx ReadWaveFormatEx(this BinaryReader rdr)
            {
                WaveFormatEx format = new WaveFormatEx();

                format.wFormatTag     = rdr.ReadUInt16();
	            format.nChannels      = rdr.ReadUInt16();
	            format.nSamplesPerSec = rdr.ReadUInt32();
	            format.nAvgBytesPerSec = rdr.ReadUInt32();
	            format.nBlockAlign    = rdr.ReadUInt16();
	            format.wBitsPerSample = rdr.ReadUInt16();
                format.cbSize         = rdr.ReadUInt16();

                return format;
            }
        }

        /// <summary>
        /// Microsoft uses this for the 'avih' (AVI HeaDeR) chunk.
        /// </summary>
        internal class MainHeader
        {
            /// <summary>
            /// 64 bytes in all: the avih code, the cb field and fourteen uints, one for each uint
            /// field declared below.
            /// </summary>
            public static uint SizeOf()
            {
                uint size = 0;
                {
                    size += FourCC.SizeOf();    // "avih"
                    size += 4;                  // cb
                    size += 4;                  // uint dwMicroSecPerFrame
                    size += 4;                  // uint dwMaxBytesPerSec
                    size += 4;                  // uint dwPaddingGranularity
                    size += 4;                  // uint dwFlags
                    size += 4;
                    size += 4;
                    size += 4;
                    size += 4;
                    size += 4;
                    size += 4;
                    size += 4;
                    size += 4;
                    size += 4;
                    size += 4;
                }
                return size;
            }

            /// <summary>
            /// fcc and cb are fixed at construction; cb = 64 - 4 - 4 = 56, the byte count after the
            /// size field.
            /// </summary>
            public readonly FourCC fcc = new FourCC("avih");
            public readonly uint cb = SizeOf() - 4 - FourCC.SizeOf();

            public uint dwMicroSecPerFrame;
            public uint dwMaxBytesPerSec;
            public uint dwPaddingGranularity;
            public uint dwFlags;
            public uint dwTotalFrames;
            public uint dwInitialFrames;
            public uint dwStreams;
            public uint dwSuggestedBufferSize;
            public uint dwWidth;
            public uint dwHeight;
            /// <summary>
            /// The reserved fields are readonly with no initializer, so they stay 0 and Write emits
            /// zeros for them.
            /// </summary>
            public readonly uint dwReserved0;
            public readonly uint dwReserved1;
            public readonly uint dwReserved2;
            public readonly uint dwReserved3;
        }

        static class MainHeader_ExtensionMethods
        {
            internal static void Write(this BinaryWriter wrtr, MainHeader header)
            {
                // Writes the full 64 bytes in the order SizeOf counts them, starting with the code
                // and size prefix.
                wrtr.Write(header.fcc);
                wrtr.Write(header.cb);
                wrtr.Write(header.dwMicroSecPerFrame);
                wrtr.Write(header.dwMaxBytesPerSec);
                wrtr.Write(header.dwPaddingGranularity);
                wrtr.Write(header.dwFlags);
                wrtr.Write(header.dwTotalFrames);
                wrtr.Write(header.dwInitialFrames);
                wrtr.Write(header.dwStreams);
                wrtr.Write(header.dwSuggestedBufferSize);
                wrtr.Write(header.dwWidth);
                wrtr.Write(header.dwHeight);
                wrtr.Write(header.dwReserved0);
                wrtr.Write(header.dwReserved1);
                wrtr.Write(header.dwReserved2);
                wrtr.Write(header.dwReserved3);
            }
        }

        /// <summary>
        /// Microsoft uses this for the 'dwExtendedAVIHeaderSize' chunk.
        /// </summary>
        internal class ExtHeader
        {
            /// <summary>
            /// 4 + 4 + 4 + 61 * 4 = 256 bytes, so the cb field comes out as 248.
            /// </summary>
            public static uint SizeOf()
            {
                uint size = 0;
                {
                    size += FourCC.SizeOf();    // "dmlh"
                    size += 4;                  // cb
                    size += 4;                  // uint dwGrandFrames
                    size += 4 * 61;             // uint dwFuture[61]
                }
                return size;
            }

            public readonly FourCC fcc = new FourCC("dmlh");
            public readonly uint cb = SizeOf() - 4 - FourCC.SizeOf();

            public uint dwGrandFrames;
            /// <summary>
            /// Not readonly, so the array can be replaced. Write emits whatever length it holds
            /// while cb stays at 248, so the array must keep 61 elements for cb to match the
            /// written bytes.
            /// </summary>
            public uint[] dwFuture = new uint[61];
        }

        static class ExtHeader_ExtensionMethods
        {
            internal static void Write(this BinaryWriter wrtr, ExtHeader header)
            {
                wrtr.Write(header.fcc);
                wrtr.Write(header.cb);
                wrtr.Write(header.dwGrandFrames);
                foreach (var i in header.dwFuture)
                {
                    wrtr.Write(i);
                }
            }
        }

        /// <summary>
        /// Stream headers appear within the hdrl list.
        /// </summary>
        internal class StreamHeader
        {
            /// <summary>
            /// 3 * 4 + 4 + 4 + 2 + 2 + 8 * 4 + 8 = 64 bytes, including the strh code and cb, so cb
            /// and SizeOfData both come out as 56.
            /// </summary>
            public static uint SizeOf()
            {
                uint size = 0;
                {
                    size += 3 * FourCC.SizeOf();  // FourCC fcc
			                 // FourCC fccType
			                 // FourCC fccHandler
                    size += 4;  // cb

                    size += 4;  // dwFlags
                    size += 2;  // wPriority
                    size += 2;  // wLanguage
                    size += 4;  // dwInitialFrames
                    size += 4;  // dwScale
                    size += 4;  // dwRate
                    size += 4;  // dwStart
                    size += 4;  // dwLength
                    size += 4;  // dwSuggestedBufferSize
                    size += 4;  // dwQuality
                    size += 4;  // dwSampleSize
                    size += 2 * 4; // RECT rcFrame
                }
                return size;
            }

            /// <summary>
            /// Same value as cb; ReadStreamHeader checks the incoming size against the equivalent
            /// expression, so all three must change together if the layout grows.
            /// </summary>
            public static uint SizeOfData()
            {
                return SizeOf() - 4 - FourCC.SizeOf(); // Excludes FourCC and cb
            }

            public readonly FourCC fcc = new FourCC("strh");
            public readonly uint cb = SizeOf() - 4 - FourCC.SizeOf();

            public FourCC fccType;
            public FourCC fccHandler;
            public uint dwFlags;
            public ushort wPriority;
            public ushort wLanguage;
            public uint dwInitialFrames;
            public uint dwScale;
            public uint dwRate;
            public uint dwStart;
            public uint dwLength;
            public uint dwSuggestedBufferSize;
            public uint dwQuality;
            public uint dwSampleSize;
            public Rect rcFrame;
            /// <summary>
            /// Four 16-bit values, 8 bytes in all, written and read in the order left, top, right,
            /// bottom.
            /// </summary>
            public struct Rect
            {
                public short left;          // Specifies the x-coordinate of the upper-left corner of the rectangle.
                public short top;           // Specifies the y-coordinate of the upper-left corner of the rectangle.
                public short right;         // Specifies the x-coordinate of the lower-right corner of the rectangle.
                public short bottom;        // Specifies the y-coordinate of the lower-right corner of the rectangle.
            }
        }

        static class StreamHeader_ExtensionMethods
        {
            /// <summary>
            /// The write order, including the 16-bit wPriority and wLanguage and the short
            /// rectangle fields, must match ReadStreamHeaderData and the 64 bytes counted by
            /// SizeOf.
            /// </summary>
            internal static void Write(this BinaryWriter wrtr, StreamHeader header)
            {
                wrtr.Write(header.fcc);
                wrtr.Write(header.cb);

                wrtr.Write(header.fccType);
                wrtr.Write(header.fccHandler);

                wrtr.Write(header.dwFlags);
                wrtr.Write(header.wPriority);
                wrtr.Write(header.wLanguage);
                wrtr.Write(header.dwInitialFrames);
                wrtr.Write(header.dwScale);
                wrtr.Write(header.dwRate);
                wrtr.Write(header.dwStart);
                wrtr.Write(header.dwLength);
                wrtr.Write(header.dwSuggestedBufferSize);
                wrtr.Write(header.dwQuality);
                wrtr.Write(header.dwSampleSize);

                wrtr.Write(header.rcFrame.left);                          
                wrtr.Write(header.rcFrame.top);
                wrtr.Write(header.rcFrame.right);
                wrtr.Write(header.rcFrame.bottom);
            }

            /// <summary>
            /// Reads a whole strh chunk: it checks the 8-byte prefix here and hands the body to
            /// ReadStreamHeaderData.
            /// </summary>
            internal static StreamHeader ReadStreamHeader(this BinaryReader rdr)
            {
                // [ckid] [cksize]  StreamHeader ...
                FourCC fcc = rdr.ReadFourCC();
                // Rejects any chunk that is not strh before reading its body; the message shows
                // the code through FourCC.ToString.
                if (fcc.Equals("strh") == false)
                    throw new IOException("Invalid stream header code: " + fcc.ToString());
                uint size = rdr.ReadUInt32();
                // Only a size of exactly 56 is accepted; any other value, larger or smaller,
                // throws IOException.
                if (size != (StreamHeader.SizeOf() - 4 - FourCC.SizeOf()))
                    throw new IOException("Invalid stream header size: " + size);

                return ReadStreamHeaderData(rdr);
            }

            /// <summary>
            /// Reads the 56 data bytes and expects the reader to sit just past the strh code and
            /// size, as ReadStreamHeader leaves it. Calling it at the chunk start would misread the
            /// code as fccType.
            /// </summary>
            internal static StreamHeader ReadStreamHeaderData(this BinaryReader rdr)
            {
                // A new header already carries fcc strh and cb 56 from its initializers, so only
                // the data fields are filled in.
                StreamHeader header = new StreamHeader();

                header.fccType        = rdr.ReadFourCC();
                header.fccHandler     = rdr.ReadFourCC();
                header.dwFlags        = rdr.ReadUInt32();
                header.wPriority      = rdr.ReadUInt16();
                header.wLanguage      = rdr.ReadUInt16();
                header.dwInitialFrames= rdr.ReadUInt32();
                header.dwScale        = rdr.ReadUInt32();
                header.dwRate         = rdr.ReadUInt32();
                header.dwStart        = rdr.ReadUInt32();
                header.dwLength       = rdr.ReadUInt32();
                header.dwSuggestedBufferSize = rdr.ReadUInt32();
                header.dwQuality      = rdr.ReadUInt32();
                header.dwSampleSize   = rdr.ReadUInt32();

                header.rcFrame.left   = rdr.ReadInt16();
                header.rcFrame.top    = rdr.ReadInt16();
                header.rcFrame.right  = rdr.ReadInt16();
                header.rcFrame.bottom = rdr.ReadInt16();

                return header;
            }
        }

        /// <summary>
        /// Microsoft uses this to describe bitmap data.
        /// </summary>
        public class BitmapInfoHeader
        {
            /// <summary>
            /// 20 + 16 + 4 = 40 bytes, counted from biSize itself. There is no code or size prefix,
            /// and biSize holds this full 40.
            /// </summary>
            public static uint SizeOf()
            {
                uint size = 0;
                {
                    size += 20;
                    size += 16;
                    size += 4;  // uint
                }
                return size;
            }

            public readonly uint biSize = SizeOf();
            public int biWidth;
            public int biHeight;
            /// <summary>
            /// biSize and biPlanes are readonly, so every instance carries 40 and 1;
            /// ReadBitmapInfoHeader accepts only streams that hold those same values.
            /// </summary>
            public readonly ushort biPlanes = 1;
            public ushort biBitCount;
            public uint biCompression;
            public uint biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public uint biClrUsed;
            public uint biClrImportant;
        }

        static class BitmapInfoHeader_ExtensionMethods
        {
            internal static void Write(this BinaryWriter wrtr, BitmapInfoHeader header)
            {
                wrtr.Write(header.biSize);
                wrtr.Write(header.biWidth);
                wrtr.Write(header.biHeight);
                wrtr.Write(header.biPlanes);
                wrtr.Write(header.biBitCount);
                wrtr.Write(header.biCompression);
                wrtr.Write(header.biSizeImage);
                wrtr.Write(header.biXPelsPerMeter);
                wrtr.Write(header.biYPelsPerMeter);
                wrtr.Write(header.biClrUsed);
                wrtr.Write(header.biClrImportant);
            }

            internal static BitmapInfoHeader ReadBitmapInfoHeader(this BinaryReader rdr)
            {
                var header = new BitmapInfoHeader();

                // The size and plane count go into locals because the matching fields are
                // readonly. Any size other than 40, or any plane count other than 1, throws
                // IOException.
                uint size = rdr.ReadUInt32();
                if (size != BitmapInfoHeader.SizeOf())
                    throw new IOException("Unexpected video header size: " + size);

                header.biWidth  = rdr.ReadInt32();
                header.biHeight = rdr.ReadInt32();
                ushort planes   = rdr.ReadUInt16();
                if (planes != 1)
                    throw new IOException("Unexpected plane count: " + planes);

                header.biBitCount         = rdr.ReadUInt16();
                header.biCompression      = rdr.ReadUInt32();
                header.biSizeImage        = rdr.ReadUInt32();
                header.biXPelsPerMeter    = rdr.ReadInt32();
                header.biYPelsPerMeter    = rdr.ReadInt32();
                header.biClrUsed          = rdr.ReadUInt32();
                header.biClrImportant     = rdr.ReadUInt32();

                return header;
            }
        }

        /// <summary>
        /// Index of indexes: a fixed 1022-slot array of which only the first nEntriesInUse entries
        /// count, each giving the 64-bit offset, size and duration of a sub index chunk.
        /// </summary>
        internal class SuperIndex
        {
            /// <summary>
            /// Four 32-bit units per entry (the 8-byte offset plus two uints), matching
            /// Entry.SizeOf of 16.
            /// </summary>
            private const int _longsPerEntry = 4;

            /// <summary>
            /// Must not exceed MaxEntries (1022). Write indexes aIndex with every value below this
            /// count, so a larger count throws IndexOutOfRangeException.
            /// </summary>
            public uint nEntriesInUse; // <= aIndex length after subtracting reserved entries

            public static int MaxEntries
            {
                get { return _indexLength; }
            }

            /// <summary>
            /// Header plus used entries only; with 3 entries in use, the size is 32 + 3 * 16 = 80
            /// bytes.
            /// </summary>
            public uint SizeOf()
            {
                uint size = BasicSizeOf();
                size += nEntriesInUse * Entry.SizeOf();
                return size;
            }

            /// <summary>
            /// 32 bytes: code, cb, the 2-byte units count, two type bytes, the entry count, the
            /// chunk id and three reserved uints.
            /// </summary>
            public static uint BasicSizeOf()
            {
                uint size = 0;
                {
                    size += FourCC.SizeOf();  // FourCC fcc       (indx)
                    size += 4;   // uint cb
                    size += 2;   // USHORT wLongsPerEntry
                    size += 1;   // BYTE bIndexSubType;
                    size += 1;   // BYTE bIndexType;
                    size += 4;   // uint nEntriesInUse
                    size += 4;   // uint dwChunkId
                    size += 4;
                    size += 4;
                    size += 4;
                }
                return size;
            }

            public readonly FourCC fcc = new FourCC("indx");
            /// <summary>
            /// Starts at 32 - 8 = 24, the size with no entries; Write does not read this field and
            /// computes cb from nEntriesInUse instead.
            /// </summary>
            public uint cb = BasicSizeOf() - 4 - FourCC.SizeOf();             // size of all fields minus 8 for FourCC code + size field
            public readonly ushort wLongsPerEntry = _longsPerEntry;
            public byte bIndexSubType;
            /// <summary>
            /// Fixed to INDEX_OF_INDEXES (0), which sets this index apart from a StdIndex carrying
            /// INDEX_OF_CHUNKS (1).
            /// </summary>
            public readonly byte bIndexType = AVI.INDEX_OF_INDEXES;
            public uint dwChunkId;
            public readonly uint dwReserved0;
            public readonly uint dwReserved1;
            public readonly uint dwReserved2;

            private const int _indexLength = 1022;
            /// <summary>
            /// With all 1022 slots used, the chunk is 32 + 1022 * 16 = 16384 bytes.
            /// </summary>
            public readonly Entry[] aIndex = new Entry[_indexLength];   // Important that this array length is a multiple of 4 longs = 16 bytes

            public struct Entry
            {
                public static uint SizeOf()
                {
                    uint size = 0;
                    {
                        size += 8;  
                        size += 4;  
                        size += 4;  
                    }

                    return size;
                }

                public ulong qwOffset;        // 64-bit offset to sub index chunk
                public uint dwSize;           // 32-bit size of sub index chunk
                public uint dwDuration;       // time span in stream ticks
            }
        }

        static class SuperIndex_ExtensionMethods
        {
            internal static void Write(this BinaryWriter wrtr, SuperIndex index)
            {
                wrtr.Write(index.fcc);
                // cb is derived from nEntriesInUse, so it always agrees with the entries written
                // below; 3 entries give 80 - 8 = 72.
                wrtr.Write(index.SizeOf() - 4 - FourCC.SizeOf());    // cb = whole thing - 8

                wrtr.Write(index.wLongsPerEntry);
                wrtr.Write(index.bIndexSubType);
                wrtr.Write(index.bIndexType);
                wrtr.Write(index.nEntriesInUse);
                wrtr.Write(index.dwChunkId);

                wrtr.Write(index.dwReserved0);
                wrtr.Write(index.dwReserved1);
                wrtr.Write(index.dwReserved2);

                // Each used slot is written as 8 + 4 + 4 bytes; unused slots never reach the
                // stream.
                for (uint i = 0; i < index.nEntriesInUse; i++)
                {
                    wrtr.Write(index.aIndex[i].qwOffset);
                    wrtr.Write(index.aIndex[i].dwSize);
                    wrtr.Write(index.aIndex[i].dwDuration);
                }
            }
        }

        /// <summary>
        /// Standard index of up to 2044 entries, each holding a 32-bit offset relative to
        /// qwBaseOffset and a size; only the first nEntriesInUse entries are written.
        /// </summary>
        internal class StdIndex
        {
            private const int _longsPerEntry = 2;

            /// <summary>
            /// A value above MaxEntries (2044) makes Write throw IndexOutOfRangeException.
            /// MaxEntries is an instance property here but static on SuperIndex.
            /// </summary>
            public uint nEntriesInUse; // <= MaxEntries

            public int MaxEntries 
            {
                get { return _indexLength; }
            }

            public uint SizeOf()
            {
                uint size = BasicSizeOf();
                size += nEntriesInUse * Entry.SizeOf();
                return size;
            }

            /// <summary>
            /// 32 bytes: code, cb, the 2-byte units count, two type bytes, entry count, chunk id,
            /// the 8-byte base offset and one reserved uint. With all 2044 entries, the chunk is 32
            /// + 2044 * 8 = 16384 bytes.
            /// </summary>
            public static uint BasicSizeOf()
            {
                uint size = 0;
                {
                    size += FourCC.SizeOf();     // FourCC fcc
                    size += 4;  // uint cb
                    size += 2;  // USHORT wLongsPerEntry
                    size += 1;  // BYTE   bIndexSubType;
                    size += 1;  // BYTE   bIndexType;
                    size += 4;  // uint   nEntriesInUse
                    size += 4;  // uint   dwChunkId
                    size += 8;  // ULONGLONG qwBaseOffset;
                    size += 4;  // uint   dwReserved_3
                }

                return size;
            }

            /// <summary>
            /// A dwSize with the high bit set marks a delta frame, and SIZEMASK strips that bit to
            /// get the length. 0x80001000 &amp; SIZEMASK = 0x1000 is a 4096-byte delta frame, while
            /// 0x00001000 is a 4096-byte frame that is not a delta.
            /// </summary>
            public static readonly uint DELTAFRAME = 0x80000000;  // Delta frames have the high bit set
            public static readonly uint SIZEMASK   = ~DELTAFRAME; // Mask for the actual size

            public FourCC fcc = new FourCC("indx");
            public uint cb = BasicSizeOf() - 4 - FourCC.SizeOf();             // size of all fields minus 8 for FourCC code + size field
            public readonly ushort wLongsPerEntry = _longsPerEntry;
            /// <summary>
            /// Readonly with no initializer, so it always writes as 0, unlike SuperIndex, whose
            /// subtype can be set.
            /// </summary>
            public readonly byte bIndexSubType;
            public readonly byte bIndexType = AVI.INDEX_OF_CHUNKS;
            public uint dwChunkId;

            public readonly Entry[] aIndex = new Entry[_indexLength];

            public struct Entry
            {
                public static uint SizeOf()
                {
                    uint size = 0;
                    {
                        size += 4;
                        size += 4;
                    }
                    return size;
                }

                public uint dwOffset;         // 32-bit offset to data (points to data, not riff header)
                public uint dwSize;           // Size of data
            }

            private const int _indexLength = 2044;

            public readonly uint dwReserved_3;
            /// <summary>
            /// Each data position is qwBaseOffset + dwOffset; a base of 0x100000 and a dwOffset of
            /// 0x20 address byte 0x100020. The 64-bit base lets 32-bit entries reach data beyond 4
            /// GiB.
            /// </summary>
            public ulong qwBaseOffset;      // All dwOffsets in indexes are relative to this
        }

        static class StdIndex_ExtensionMethods
        {
            internal static void Write(this BinaryWriter wrtr, StdIndex index)
            {
                wrtr.Write(index.fcc);
                // cb is the 24 header bytes after the prefix plus 8 per used entry; for example,
                // 10 entries give 32 + 80 - 8 = 104.
                wrtr.Write(index.SizeOf() - 4 - FourCC.SizeOf());

                wrtr.Write(index.wLongsPerEntry);
                wrtr.Write(index.bIndexSubType);
                wrtr.Write(index.bIndexType);
                wrtr.Write(index.nEntriesInUse);
                wrtr.Write(index.dwChunkId);
                // qwBaseOffset goes to disk before dwReserved_3, following BasicSizeOf, though the
                // fields are declared the other way round.
                wrtr.Write(index.qwBaseOffset);
                wrtr.Write(index.dwReserved_3);

                // Only used slots are written, 8 bytes each.
                for (uint i = 0; i < index.nEntriesInUse; i++)
                {
                    wrtr.Write(index.aIndex[i].dwOffset);
                    wrtr.Write(index.aIndex[i].dwSize);
                }
            }
        }
        #endregion

        #region Other

        /// <summary>
        /// Buffer with time and type information for each read chunk
        /// </summary>
        class DataBuffer
        {
            /// <summary>
            /// Constructor  for audio data buffer
            /// </summary>
            /// <param name="data"></param>
            /// <param name="time"></param>
            public DataBuffer(byte[] data, double time)
            {
                // Audio buffers have no frame, so FrameIndex is -1 and IsKeyFrame is false.
                this.IsVideo = false;
                this.Data = data;
                this.Time = time;
                this.FrameIndex = -1;
                this.IsKeyFrame = false;
            }

            /// <summary>
            /// Constructor for video buffer
            /// </summary>
            /// <param name="data"></param>
            /// <param name="time"></param>
            /// <param name="frameIndex"></param>
            /// <param name="isKeyFrame"></param>
            public DataBuffer(byte[] data, double time, int frameIndex, bool isKeyFrame)
            {
                // The only constructor that sets IsVideo; frameIndex and isKeyFrame are stored as
                // given, without checks.
                this.IsVideo = true;
                this.Data = data;
                this.Time = time;
                this.FrameIndex = frameIndex;
                this.IsKeyFrame = isKeyFrame;
            }

            /// <summary>
            /// Data byte array [...]
            /// </summary>
            public readonly byte[] Data;

            /// <summary>
            /// Time associated with the data
            /// </summary>
            public readonly double Time;

            /// <summary>
            /// Is video data
            /// </summary>
            public readonly bool IsVideo;

            /// <summary>
            /// Is audio data
            /// </summary>
            public bool IsAudio { get { return !IsVideo; } }

            /// <summary>
            /// Frame index (only for IsVideo data)
            /// </summary>
            public readonly int FrameIndex;

            /// <summary>
            /// Frame type (only for IsVideo data)
            /// </summary>
            public readonly bool IsKeyFrame;
        }

        /// <summary>
        /// IComparer for sorting data buffers
        /// </summary>
        class DataBufferComparer : IComparer<DataBuffer>
        {
            #region IComparer Members

            /// <summary>
            /// Compares two DataBuffers and sorts them according to their times.
            /// </summary>
            /// <param name="b1"></param>
            /// <param name="b2"></param>
            /// <returns></returns>
            public int Compare(DataBuffer b1, DataBuffer b2)
            {
                // Compare time
                if (b1.Time < b2.Time)
                    return -1;
                else if (b1.Time > b2.Time)
                    return 1;

                // Push audio data before video data
                else if (b1.IsAudio == true && b2.IsVideo == true)
                    return -1;
                else if (b1.IsVideo == true && b2.IsAudio == true)
                    return 1;

                // Reached when both buffers share a time and a kind; such pairs compare as equal,
                // leaving their order to the sort. For example, audio at 2.0 against video at 2.0
                // returns -1 above, so audio sorts first.
                return 0;
            }
            #endregion
        }

        #endregion
    }
