using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using AviUtils.Avi;
using Xunit;

namespace Program.Tests.Avi
{
    public class WriterTests
    {
        // Walks the chunks of a RIFF/LIST body and returns "id" or "LIST:type" in file order, checking every size against the bytes.
        static void Walk(byte[] d, int off, int end, List<string> seen)
        {
            while (off < end)
            {
                Assert.True(off + 8 <= end, "chunk header runs past its parent at " + off);
                string id = Encoding.ASCII.GetString(d, off, 4);
                int size = BitConverter.ToInt32(d, off + 4);
                Assert.True(off + 8 + size <= end, id + " at " + off + " claims more bytes than its parent holds");
                if (id == "LIST")
                {
                    seen.Add("LIST:" + Encoding.ASCII.GetString(d, off + 8, 4));
                    Walk(d, off + 12, off + 8 + size, seen);
                }
                else seen.Add(id);
                off += 8 + size + (size & 1);
            }
            Assert.Equal(end, off);
        }

        // With a non-ASCII camera name, under a culture whose day and month names are not English; with video and audio-only.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void VideoAndAudioWithDefaultFisheyeOptionsMakeAWellFormedFile(bool withVideo)
        {
            var video = new BitmapInfoHeader { biWidth = 8, biHeight = 4, biBitCount = 24, biCompression = BI.RGB, biSizeImage = 96 };
            var audio = new WaveFormatEx { wFormatTag = WAVE_FORMAT.PCM, nChannels = 1, nSamplesPerSec = 8000, wBitsPerSample = 16, nBlockAlign = 2, nAvgBytesPerSec = 16000 };
            var writer = new Writer(cameraName: "Caméra", fisheyeOptions: new FisheyeOptions());
            if (withVideo) writer.SetVideoProperties(video, 10, 1, new DateTime(2024, 1, 2, 3, 4, 5));
            writer.SetAudioProperties(audio);
            var stream = new MemoryStream();
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                writer.Open(stream);
                for (int i = 0; i < 3; i++)
                {
                    if (withVideo) writer.WriteVideoFrame(new byte[96], i, true);
                    writer.WriteAudioSamples(new byte[1600]);
                }
                writer.Close(false);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            byte[] d = stream.ToArray();

            Assert.Equal("RIFF", Encoding.ASCII.GetString(d, 0, 4));
            Assert.Equal(d.Length - 8, BitConverter.ToInt32(d, 4));
            Assert.Equal("AVI ", Encoding.ASCII.GetString(d, 8, 4));
            var seen = new List<string>();
            Walk(d, 12, d.Length, seen);

            Assert.Equal(new[] { "LIST:hdrl", "avih", "IDIT", "ISRC" }, seen.GetRange(0, 4));
            int idit = Encoding.ASCII.GetString(d).IndexOf("IDIT");
            Assert.Equal(withVideo ? "Tue Jan 02 03:04:05 2024\n\0" : "Mon Jan 01 00:00:00 0001\n\0", Encoding.ASCII.GetString(d, idit + 8, BitConverter.ToInt32(d, idit + 4)));
            int movi = seen.IndexOf("LIST:movi");
            Assert.True(movi > seen.IndexOf("JUNK") && seen.IndexOf("JUNK") > seen.IndexOf("LIST:odml"));
            Assert.DoesNotContain("ILPD", seen);
            string[] chunks = withVideo ? new[] { "00dc", "01wb", "00dc", "01wb", "00dc", "01wb", "ix00", "ix01", "idx1" } : new[] { "00wb", "00wb", "00wb", "ix00", "idx1" };
            Assert.Equal(chunks, seen.GetRange(movi + 1, seen.Count - movi - 1));
        }

        // A buffering writer with a buffer span and no video to interleave with takes every audio write.
        [Fact]
        public void BufferedAudioOnlyTakesEveryWrite()
        {
            var writer = new Writer(buffering: true, bufferSeconds: 0.1, cameraName: "Camera");
            writer.SetAudioProperties(new WaveFormatEx { wFormatTag = WAVE_FORMAT.PCM, nChannels = 1, nSamplesPerSec = 8000, wBitsPerSample = 16, nBlockAlign = 2, nAvgBytesPerSec = 16000 });
            var stream = new MemoryStream();
            writer.Open(stream);
            for (int i = 0; i < 5; i++)
                Assert.True(writer.WriteAudioSamples(new byte[1600]), "audio write " + i);
            writer.Close(false);
            var seen = new List<string>();
            Walk(stream.ToArray(), 12, stream.ToArray().Length, seen);
            Assert.Equal(5, seen.FindAll(id => id == "00wb").Count);
        }
    }
}
