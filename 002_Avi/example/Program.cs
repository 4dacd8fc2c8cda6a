/*
 * Writes a small AVI through AviUtils.Avi.Writer. The stream properties are set before Open, then
 * each of ten loop passes writes one generated 64x48 RGB frame and a fifth of a second of 440 Hz
 * tone, and Close ends the file.
 */
using System;
using System.IO;
using AviUtils.Avi;

// Writes a short AVI file: 10 generated 24-bit frames (BI.RGB, 64x48, 5 fps) and one second of PCM tone,
// with the default FisheyeOptions. Usage: mono AviExample.exe <output.avi> [camera name] [audio]   (audio: the tone only, no video)
static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 1 || args.Length > 3) { Console.Error.WriteLine("usage: AviExample <output.avi> [camera name] [audio]"); return 2; }
        // Only a third argument of exactly "audio" skips SetVideoProperties and every
        // WriteVideoFrame; the tone is written either way.
        bool withVideo = !(args.Length > 2 && args[2] == "audio");
        const int width = 64, height = 48, frames = 10, fps = 5, rate = 8000;

        var video = new BitmapInfoHeader { biWidth = width, biHeight = height, biBitCount = 24, biCompression = BI.RGB, biSizeImage = width * height * 3 };
        var audio = new WaveFormatEx { wFormatTag = WAVE_FORMAT.PCM, nChannels = 1, nSamplesPerSec = rate, wBitsPerSample = 16, nBlockAlign = 2, nAvgBytesPerSec = rate * 2 };

        var writer = new Writer(cameraName: args.Length > 1 ? args[1] : "Example camera", serverName: "Example server", fisheyeOptions: new FisheyeOptions());
        if (withVideo) writer.SetVideoProperties(video, fps, 1, DateTime.Now);
        writer.SetAudioProperties(audio);
        using (var file = File.Create(args[0]))
        {
            writer.Open(file);
            for (int i = 0; i < frames; i++)
            {
                var frame = new byte[width * height * 3];
                // Byte 0 of each pixel steps by 25 per frame, byte 1 follows the column (x*4, at
                // most 252) and byte 2 the row (y*5, at most 235).
                for (int p = 0; p < frame.Length; p += 3) { frame[p] = (byte)(i * 25); frame[p + 1] = (byte)(p / 3 % width * 4); frame[p + 2] = (byte)(p / 3 / width * 5); }
                if (withVideo) writer.WriteVideoFrame(frame, i, true);
                // 8000*2/5 = 3200 bytes, 1600 samples per frame, so ten frames give exactly one
                // second at 8000 Hz; the sample index i*1600+s carries on across blocks, so the
                // sine has no break between frames.
                var samples = new byte[rate * 2 / fps];
                for (int s = 0; s < samples.Length / 2; s++) BitConverter.GetBytes((short)(8000 * Math.Sin(2 * Math.PI * 440 * (i * samples.Length / 2 + s) / rate))).CopyTo(samples, s * 2);
                writer.WriteAudioSamples(samples);
            }
            writer.Close(false);
        }
        Console.WriteLine("wrote " + args[0] + " (" + new FileInfo(args[0]).Length + " bytes, " + frames + " frames)");
        return 0;
    }
}
