using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace AviUtils.Avi {
	/// <summary>
	/// Provides functionality to write AVI files.
	/// </summary>
	/// <remarks>
	/// <para>
	/// A Writer can write video or audio streams, or both. If you intend to write a video stream, you must call
	/// <see cref="SetVideoProperties"/>. If you intend to write audio, you must call <see cref="SetAudioProperties"/>.
	/// </para>
	/// <para>
	/// You may call <see cref="SetVideoProperties"/> or <see cref="SetAudioProperties"/> while a stream is attached, as
	/// long as no frames or samples have been written.
	/// </para>
	/// <para>
	/// To begin writing the AVI file, you must first call <see cref="Open"/>, which attaches a <see cref="Stream"/> as
	/// the output. When you are done writing, you must call <see cref="Close"/>, which ends the AVI file and detaches
	/// the output stream.
	/// </para>
	/// <para>
	/// After calling <see cref="Open"/> (but before calling <see cref="Close"/>), you may call <see cref="WriteVideoFrame(byte[],int,bool)"/>
	/// and/or <see cref="WriteAudioSamples"/> to write video and/or audio data to the stream. When you are finished writing some data, you
	/// may call <see cref="Close"/> in order to detach the output stream, then call <see cref="Open"/> again using a
	/// new output stream, in order to create a new AVI file.
	/// </para>
	/// </remarks>
	public class Writer {
		// Standard index size.
		private const Int32 STDINDEXSIZE = 0x4000;

		/// <summary>
		/// The hdrl list is always padded with JUNK to exactly this size, so WriteHeaders can
		/// rewrite it at Close, with super index entries added, without moving the movi data that
		/// follows.
		/// </summary>
		private const Int32 MAX_HDRL_SIZE = 0x8400; // 32K + 1K
		/// <summary>
		/// Once the current RIFF reaches this size, EnforceRIFFSize closes it and starts an AVIX
		/// RIFF. This keeps each size comfortably inside the DWORD size field.
		/// </summary>
		private const Int32 MAX_RIFF_SIZE = 1000000000;		// RIFF chunk size is a DWORD

		private Stream _stream;
		private Int64 _startPosition;
		private readonly Boolean _buffering;
		private readonly TimeSpan _bufferSpan;

		private readonly String _cameraName;
		private readonly String _serverName;
		private readonly String _serverTimeZone;
		private readonly String _cameraTimeZone;
		private readonly FisheyeOptions _fisheyeOptions;

		private BitmapInfoHeader _videoProperties;

		private WaveFormatEx _audioProperties;

		private DateTime _start;

		private readonly UInt32 sizeof_FOURCC = FourCC.SizeOf();

		private readonly UInt32 sizeof_RIFFCHUNK = FourCC.SizeOf() + sizeof(UInt32);

		private readonly MainHeader _aviHeader = new MainHeader();

		private readonly StreamHeader _videoHeader = new StreamHeader();
		private readonly SuperIndex _videoSuperIndex = new SuperIndex();

		private readonly StreamHeader _audioHeader = new StreamHeader();
		private readonly SuperIndex _audioSuperIndex = new SuperIndex();

		private readonly ExtHeader _odmlHeader = new ExtHeader();

		private readonly StdIndex _videoIndex = new StdIndex();
		private readonly StdIndex _audioIndex = new StdIndex();

		private readonly List<IndexEntry> _legacyIndex = new List<IndexEntry>();

		private readonly List<UInt64> _riffOffsets = new List<UInt64>();

		private readonly List<DataBuffer> _bufferList = new List<DataBuffer>();

		private UInt64 _filePosition;

		private UInt64 _audioSampleCount;

		/// <summary>
		/// Initializes a new instance of the <see cref="Writer"/> class with the specified buffering method.
		/// </summary>
		/// <param name="buffering">
		/// If <c>true</c>, buffer output so that the audio and video can be sorted by time.
		/// </param>
		/// <param name="bufferSeconds">
		/// If <see cref="buffering"/> is <c>true</c>, specifies the length of time (in seconds) which will be
		/// buffered. Set to a negative number (the default) to buffer the entire contents.
		/// </param>
		public Writer(Boolean buffering = false, Double bufferSeconds = -1d, String cameraName = null, String serverName = null, String serverTimeZone = null, String cameraTimeZone = null, FisheyeOptions fisheyeOptions = null) {
			_buffering = buffering;
			// A negative value gives a negative span, which the write methods treat as no limit.
			_bufferSpan = TimeSpan.FromSeconds(bufferSeconds);
			// Null becomes empty, and an empty string's chunk is skipped in WriteHeaders.
			_cameraName = (cameraName ?? "");
			_serverName = (serverName ?? "");
			_serverTimeZone = (serverTimeZone ?? "");
			_cameraTimeZone = (cameraTimeZone ?? "");
			_fisheyeOptions = (fisheyeOptions ?? new FisheyeOptions());

			_aviHeader.dwFlags = AVIF.HASINDEX | AVIF.TRUSTCKTYPE;

			_videoHeader.fccType = new FourCC("vids");
			_videoSuperIndex.dwChunkId = FourCC.Compose("00dc");

			_audioHeader.fccType = new FourCC("auds");

			_videoIndex.fcc = new FourCC("ix00");
			_videoIndex.dwChunkId = FourCC.Compose("00dc");
		}

		/// <summary>
		/// Sets the properties of the video stream.
		/// </summary>
		/// <param name="videoProperties">
		/// A <see cref="BitmapInfoHeader"/> containing the properties of the video stream.
		/// This value should not be <c>null</c>.
		/// </param>
		/// <param name="fpsNumerator">Numeric portion of frame rate.</param>
		/// <param name="fpsDenominator">Denominator portion of frame rate. Set this to 1 to use a simple integer frame rate.</param>
		/// <param name="start">DateTime of start of video file.</param>
		/// <remarks>
		/// Calling this method will overwrite any previous <see cref="Writer.VideoProperties"/>.
		/// </remarks>
		public void SetVideoProperties(BitmapInfoHeader videoProperties, UInt32 fpsNumerator, UInt32 fpsDenominator, DateTime start) {
			// Can't change properties while a stream is attached
			if (_stream != null && _stream.Position > _startPosition) {
				throw new InvalidOperationException("Cannot set video properties while a stream is attached.");
			}

			if (fpsNumerator == 0) {
				throw new ArgumentOutOfRangeException("fpsNumerator");
			} else if (fpsDenominator == 0) {
				throw new ArgumentOutOfRangeException("fpsDenominator");
			} else if (videoProperties == null) {
				throw new ArgumentNullException("videoProperties");
			} else if (videoProperties.biWidth <= 0) {
				throw new ArgumentException("Specified video width is non-positive.");
			} else if (videoProperties.biHeight == 0) {
				throw new ArgumentException("Specified video height is zero.");
			}

			this._videoProperties = videoProperties;
			this._start = start;

			this._videoHeader.fccHandler = new FourCC(videoProperties.biCompression);
			this._videoHeader.dwRate = fpsNumerator;
			this._videoHeader.dwScale = fpsDenominator;
			this._videoHeader.rcFrame.right = Convert.ToInt16(videoProperties.biWidth);
			// A negative biHeight marks a top-down bitmap, so its magnitude is used.
			// Convert.ToInt16 throws if a dimension exceeds 32767.
			this._videoHeader.rcFrame.bottom = Convert.ToInt16(Math.Abs(videoProperties.biHeight));

			// With 30000/1001 fps: 1,000,000 × 1,001 / 30,000 = 33,366 microseconds.
			this._aviHeader.dwMicroSecPerFrame = (1000000 * fpsDenominator) / fpsNumerator;
		}

		/// <summary>
		/// Gets the properties of the video stream.
		/// </summary>
		public BitmapInfoHeader VideoProperties {
			get {
				return _videoProperties;
			}
		}

		/// <summary>
		/// Sets the properties of the audio stream.
		/// </summary>
		/// <param name="audioProperties">
		/// A <see cref="WaveFormatEx"/> containing the properties of the audio stream.
		/// This value should not be <c>null</c>.
		/// </param>
		/// <remarks>
		/// Calling this method will overwrite any previous <see cref="Writer.AudioProperties"/>.
		/// </remarks>
		public void SetAudioProperties(WaveFormatEx audioProperties) {
			if (audioProperties == null) {
				throw new ArgumentNullException("audioProperties");
			}
			else if (audioProperties.nSamplesPerSec == 0) {
				throw new ArgumentException("Specified sample-per-second count is zero.");
			}

			this._audioProperties = audioProperties;

			this._audioHeader.dwRate = _audioProperties.nSamplesPerSec;
			this._audioHeader.dwScale = 1;
			this._audioHeader.dwSampleSize = _audioProperties.nBlockAlign;
		}

		/// <summary>
		/// Gets the properties of the audio stream.
		/// </summary>
		public WaveFormatEx AudioProperties {
			get {
				return _audioProperties;
			}
		}

		private String StartString {
			get {
				// With a four-digit year this is always 26 characters, an even count, so IDIT is
				// written without a pad byte. The invariant culture fixes the day and month names.
				return _start.ToString("ddd MMM dd HH:mm:ss yyyy\n\0", System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		private Boolean HasAudio {
			get {
				return (_audioProperties != null);
			}
		}

		private Boolean HasVideo {
			get {
				return (_videoProperties != null);
			}
		}

		// The audio stream follows the video stream, or is stream 00 when there is no video
		private String AudioStreamNumber {
			get {
				return HasVideo ? "01" : "00";
			}
		}

		/// <summary>
		/// Opens an AVI file in the specified stream.
		/// </summary>
		/// <param name="stream">
		/// Pointer to a <b>Stream</b> object that represents the AVI file to be opened.
		/// </param>
		/// <remarks>
		/// <para>
		/// This method attaches the <see cref="Stream"/> as the target stream to which the AVI data will be written.
		/// If another stream is attached when this method is called, the file is first closed with
		/// <see cref="Close"/>.
		/// </para>
		/// <para>
		/// You may call this method immediately after setting video properties, audio properties, or both to
		/// write the metadata to the stream. Until video or audio frames are written, it is still safe to call this
		/// method again to replace the destination stream (for example, after a previous call to <see cref="Close"/>).
		/// </para>
		/// </remarks>
		public void Open(Stream stream) {
			// Finishes any previously attached file and closes its stream before attaching the new
			// one.
			Close(true);

			if (stream == null) {
				throw new ArgumentNullException("stream");
			}
			else if (!stream.CanWrite) {
				throw new ArgumentException("Stream is not writable");
			}
			else if (!stream.CanSeek) {
				throw new ArgumentException("Stream is not seekable.");
			}

			_stream = stream;
			// All file offsets are relative to this position, so the AVI may start partway into
			// the stream.
			_startPosition = _stream.Position;

			// Set here rather than in the constructor, because the audio stream number depends on
			// whether video properties exist at Open.
			_audioSuperIndex.dwChunkId = FourCC.Compose(AudioStreamNumber + "wb");
			_audioIndex.fcc = new FourCC("ix" + AudioStreamNumber);
			_audioIndex.dwChunkId = FourCC.Compose(AudioStreamNumber + "wb");

			// Reserves the full header area now; the real values are written over it at Close.
			WriteHeaders();						// Write an AVI header and AVIX headers
		}

		/// <summary>
		/// Writes a video frame to the AVI.
		/// </summary>
		/// <param name="frame">
		/// Pointer to a buffer that contains the data to be written to the AVI file.
		/// </param>
		/// <param name="frameIndex">
		/// The (zero-based) index of frame to be written.
		/// </param>
		/// <param name="isKey">
		/// Specifies if this frame is a key frame.
		/// </param>
		/// <returns>
		/// <c>true</c> if the frame was written; <c>false</c> if the writer was unable to
		/// buffer the specified frame due to exceeding the buffer size.
		/// </returns>
		public Boolean WriteVideoFrame(Byte[] frame, Int32 frameIndex, Boolean isKey) {
			// Sanity checks
			if (frame == null) {
				throw new ArgumentNullException("frame");
			}
			else if (_videoProperties == null) {
				throw new InvalidOperationException("No video properties -- SetVideoProperties must be called before writing video frames.");
			}
			else if (_stream == null) {
				throw new InvalidOperationException("No stream is attached -- Open must be called before writing video frames.");
			}

			// Write or buffer the frame
			if (HasAudio && _buffering) {
				// Presentation time in seconds: frame 90 at rate 30, scale 1 is 3.0.
				Double time = (Double) frameIndex * _videoHeader.dwScale / _videoHeader.dwRate;

				Double lastVideoFrameTime = -1.0d;
				Double lastVideoFrameBufferedTime = -1.0d;
				Int32 end = 0;
				// Rejects a frame older than any buffered frame. It also finds end, which is one
				// past the last video frame that has audio buffered after it; everything before
				// that point can be written.
				for (Int32 i = 0; i < _bufferList.Count; i++) {
					DataBuffer dataBuffer = _bufferList[i];
					if (dataBuffer.IsVideo) {
						if (dataBuffer.FrameIndex > frameIndex) {
							return false;
						}

						if (lastVideoFrameBufferedTime < 0) {
							lastVideoFrameBufferedTime = dataBuffer.Time;
						}

						lastVideoFrameTime = dataBuffer.Time;
						if (i + 1 < _bufferList.Count && _bufferList[i + 1].IsAudio) {
							end = i + 1;
						}
					}
				}

				// A negative span means unlimited buffering. Otherwise the buffered video may
				// cover at most this many seconds.
				if (_bufferSpan.TotalSeconds >= 0) {
					if (_bufferSpan.TotalSeconds < (lastVideoFrameTime - lastVideoFrameBufferedTime)) {
						return false;
					}
				}

				FlushBuffers(end);

				DataBuffer newDataBuffer = new DataBuffer(frame, time, frameIndex, isKey);

				// BinarySearch returns the complement of the insertion point when no equal item
				// exists; inserting there keeps the list sorted by time.
				Int32 index = _bufferList.BinarySearch(newDataBuffer, _dataBufferComparer);
				if (index < 0) {
					index = ~index;
				}

				_bufferList.Insert(index, newDataBuffer);

				return true;
			}
			else {
				return WriteVideoFrameUnbuffered(frame, frameIndex, isKey);
			}
		}

		/// <summary>
		/// Writes audio samples to the AVI.
		/// </summary>
		/// <param name="data">
		/// Pointer to a buffer that contains the data to be written to the AVI file.
		/// </param>
		/// <returns>
		/// <c>true</c> if the frame was written; <c>false</c> if the writer was unable to
		/// buffer the specified samples due to exceeding the buffer size.
		/// </returns>
		public Boolean WriteAudioSamples(Byte[] data) {
			// Sanity checks
			if (data == null) {
				throw new ArgumentNullException("data");
			}
			else if (_audioProperties == null) {
				throw new InvalidOperationException("No audio properties -- SetAudioProperties must be called before writing audio data.");
			}
			else if (_stream == null) {
				throw new InvalidOperationException("No stream is attached -- Open must be called before writing audio data.");
			}

			if (HasVideo && _buffering) {
				UInt32 bufferedDataSize = 0;

				Double firstAudioSampleTime = -1.0d;
				Double lastAudioSampleTime = -1.0d;
				Int32 end = 0;
				for (Int32 i = 0; i < _bufferList.Count; i++) {
					DataBuffer dataBuffer = _bufferList[i];
					if (dataBuffer.IsAudio) {
						bufferedDataSize += ((UInt32) dataBuffer.Data.Length);

						if (firstAudioSampleTime < 0) {
							firstAudioSampleTime = dataBuffer.Time;
						}

						lastAudioSampleTime = dataBuffer.Time;
						if (i + 1 < _bufferList.Count && _bufferList[i + 1].IsVideo) {
							end = i + 1;
							// Restarts the count so it covers only audio after the last
							// audio-to-video boundary, which is the audio that stays buffered
							// after the flush.
							bufferedDataSize = 0;
						}
					}
				}

				if (_bufferSpan.TotalSeconds >= 0) {
					if (_bufferSpan.TotalSeconds < (lastAudioSampleTime - firstAudioSampleTime)) {
						return false;
					}
				}

				FlushBuffers(end);

				// Time of the first sample of this data: samples already written plus samples
				// still buffered. With 48,000 written, 8,820 bytes buffered, nBlockAlign 4 and
				// 44,100 Hz, this is (48,000 + 2,205) / 44,100, about 1.14 s.
				Double time = (Double) (_audioSampleCount + (bufferedDataSize / _audioProperties.nBlockAlign)) * _audioHeader.dwScale / _audioHeader.dwRate;

				DataBuffer newDataBuffer = new DataBuffer(data, time);

				Int32 index = _bufferList.BinarySearch(newDataBuffer, _dataBufferComparer);
				if (index < 0) {
					index = ~index;
				}

				_bufferList.Insert(index, newDataBuffer);

				return true;
			}
			else {
				WriteAudioSamplesUnbuffered(data);
				return true;
			}
		}

		/// <summary>
		/// Closes the AVI file and the destination stream.
		/// </summary>
		/// <param name="closeStream">
		/// Specifies if the destination stream will be closed.
		/// </param>
		public void Close(Boolean closeStream = true) {
			if (_stream == null) {
				return;
			}

			// Close out strm buffers
			if (_buffering) {
				FlushBuffers(_bufferList.Count);
			}
			// close out the strm0, strm1
			CloseRIFFChunk();				// add index also

			// Must run after CloseRIFFChunk, because the sizes and super indexes it writes depend
			// on the final _filePosition.
			WriteHeaders();

			if (closeStream) {
				_stream.Close();
			}
			_stream = null;

			// And reset all variables
			_aviHeader.dwTotalFrames = 0;

			_videoHeader.dwLength = 0;
			_videoHeader.dwSuggestedBufferSize = 0;
			_videoSuperIndex.nEntriesInUse = 0;

			_audioHeader.dwLength = 0;
			_audioHeader.dwSuggestedBufferSize = 0;
			_audioSuperIndex.nEntriesInUse = 0;

			_odmlHeader.dwGrandFrames = 0;

			_legacyIndex.Clear();

			_videoIndex.qwBaseOffset = 0;
			_videoIndex.nEntriesInUse = 0;

			_audioIndex.qwBaseOffset = 0;
			_audioIndex.nEntriesInUse = 0;

			_riffOffsets.Clear();

			_filePosition = 0;
			_audioSampleCount = 0;
			// Cleared so the next file's movi size is not reduced by this file's idx1.
			idx1size = 0;
		}

		private void WriteHeaders() {
			Seek(0);

			String startString = StartString;
			UInt32 startSize = (UInt32) Encoding.UTF8.GetByteCount(startString);

			String cameraNameData = _cameraName + '\0';
			UInt32 cameraNameSize = (UInt32) Encoding.UTF8.GetByteCount(cameraNameData);

			String serverNameData = _serverName + '\0';
			UInt32 serverNameSize = (UInt32) Encoding.UTF8.GetByteCount(serverNameData);

			String serverTimeZoneData = _serverTimeZone + '\0';
			UInt32 serverTimeZoneSize = (UInt32) Encoding.UTF8.GetByteCount(serverTimeZoneData);

			String cameraTimeZoneData = _cameraTimeZone + '\0';
			UInt32 cameraTimeZoneSize = (UInt32) Encoding.UTF8.GetByteCount(cameraTimeZoneData);

			String lensTypeData = _fisheyeOptions.LensType.ToString("D") + '\0';
			UInt32 lensTypeSize = (UInt32) lensTypeData.Length;

			String lensOrientationData = _fisheyeOptions.LensOrientation.ToString("D") + '\0';
			UInt32 lensOrientationSize = (UInt32) lensOrientationData.Length;

			String lensProfileTypeData = _fisheyeOptions.LensProfile.ToString("D") + '\0';
			UInt32 lensProfileTypeSize = (UInt32) lensProfileTypeData.Length;

			String centerXData = _fisheyeOptions.CenterX.ToString() + '\0';
			UInt32 centerXSize = (UInt32) centerXData.Length;

			String centerYData = _fisheyeOptions.CenterY.ToString() + '\0';
			UInt32 centerYSize = (UInt32) centerYData.Length;

			String radiusData = _fisheyeOptions.Radius.ToString() + '\0';
			UInt32 radiusSize = (UInt32) radiusData.Length;

			// Lens curve data is stored as hex bytes separated by spaces
			String lensCurveData = "";
			if (_fisheyeOptions.LensCurveData != null) {
				StringBuilder builder = new StringBuilder(_fisheyeOptions.LensCurveData.Length * 3);
				foreach (Byte value in _fisheyeOptions.LensCurveData) {
					builder.AppendFormat("{0:x2} ", value);
				}
				lensCurveData = builder.ToString() + '\0';
			}
			UInt32 lensCurveSize = (UInt32) lensCurveData.Length;

			String lensProfileData = "";
			if (_fisheyeOptions.LensProfileData != null) {
				lensProfileData = _fisheyeOptions.LensProfileData + '\0';
			}
			UInt32 lensProfileSize = (UInt32) Encoding.UTF8.GetByteCount(lensProfileData);

			// The 32 is the fixed super index header including its own chunk header, which is
			// already counted separately. The list grows with nEntriesInUse, which is 0 at Open
			// and higher at Close; the JUNK padding absorbs the difference.
			UInt32 videoListSize = sizeof_FOURCC + sizeof_RIFFCHUNK + _videoHeader.cb + sizeof_RIFFCHUNK + BitmapInfoHeader.SizeOf() + sizeof_RIFFCHUNK + (32 - sizeof_RIFFCHUNK + _videoSuperIndex.nEntriesInUse * SuperIndex.Entry.SizeOf());
			UInt32 audioListSize = sizeof_FOURCC + sizeof_RIFFCHUNK + _audioHeader.cb + sizeof_RIFFCHUNK + WaveFormatEx.SizeOf() + sizeof_RIFFCHUNK + (32 - sizeof_RIFFCHUNK + _audioSuperIndex.nEntriesInUse * SuperIndex.Entry.SizeOf());
			UInt32 odmlListSize = sizeof_FOURCC + ExtHeader.SizeOf();

			UInt32 hdrlSize = (
				sizeof_FOURCC + sizeof_RIFFCHUNK + _aviHeader.cb +
				sizeof_RIFFCHUNK + startSize +
				(_cameraName.Length > 0 ? sizeof_RIFFCHUNK + Util.RoundUpEven(cameraNameSize) : 0) +
				(_serverName.Length > 0 ? sizeof_RIFFCHUNK + Util.RoundUpEven(serverNameSize) : 0) +
				(_serverTimeZone.Length > 0 ? sizeof_RIFFCHUNK + Util.RoundUpEven(serverTimeZoneSize) : 0) +
				(_cameraTimeZone.Length > 0 ? sizeof_RIFFCHUNK + Util.RoundUpEven(cameraTimeZoneSize) : 0) +
				(_fisheyeOptions.LensType.ToString("D").Length > 0 ? sizeof_RIFFCHUNK + Util.RoundUpEven(lensTypeSize) : 0) +
				(_fisheyeOptions.LensOrientation.ToString("D").Length > 0 ? sizeof_RIFFCHUNK + Util.RoundUpEven(lensOrientationSize) : 0) +
				(_fisheyeOptions.LensProfile.ToString("D").Length > 0 ? sizeof_RIFFCHUNK + Util.RoundUpEven(lensProfileTypeSize) : 0) +
				(_fisheyeOptions.CenterX.ToString().Length > 0 ? sizeof_RIFFCHUNK + Util.RoundUpEven(centerXSize) : 0) +
				(_fisheyeOptions.CenterY.ToString().Length > 0 ? sizeof_RIFFCHUNK + Util.RoundUpEven(centerYSize) : 0) +
				(_fisheyeOptions.Radius.ToString().Length > 0 ? sizeof_RIFFCHUNK + Util.RoundUpEven(radiusSize) : 0) +
				(lensCurveSize > 1 ? sizeof_RIFFCHUNK + Util.RoundUpEven(lensCurveSize) : 0) +
				(lensProfileSize > 1 ? sizeof_RIFFCHUNK + Util.RoundUpEven(lensProfileSize) : 0) +
				(HasVideo ? sizeof_RIFFCHUNK + videoListSize : 0) +
				(HasAudio ? sizeof_RIFFCHUNK + audioListSize : 0) +
				sizeof_RIFFCHUNK + odmlListSize +
				sizeof_RIFFCHUNK
			);

			// The JUNK chunk fills hdrl to exactly MAX_HDRL_SIZE. hdrlSize already counts the JUNK
			// header. If the headers outgrow the reservation, junkSize is 0 and the check below
			// throws, rather than overwriting movi data.
			UInt32 junkSize = (hdrlSize > MAX_HDRL_SIZE) ? 0 : MAX_HDRL_SIZE - hdrlSize;

			UInt32 resHdrlSize = hdrlSize + junkSize;

			if (resHdrlSize > MAX_HDRL_SIZE) {
				throw new IOException("hdrl size exceeds maximum of " + MAX_HDRL_SIZE + " bytes.");
			}

			// At Open, _filePosition is 0, so both sizes are written as 0 and rewritten at Close.
			UInt32 moviSize = GetMOVISize(0);
			UInt32 riffSize = GetRIFFSize(0);

			// Not disposed, since disposing a BinaryWriter closes the underlying stream.
			BinaryWriter writer = new BinaryWriter(_stream, Encoding.UTF8);

			// Begin with the file header
			FourCC_ExtensionMethods.Write(writer, new FourCC("RIFF"));
			writer.Write(riffSize);
			FourCC_ExtensionMethods.Write(writer, new FourCC("AVI "));

			// This is the start of the 'hdrl' list
			FourCC_ExtensionMethods.Write(writer, new FourCC("LIST"));
			writer.Write(resHdrlSize);
			FourCC_ExtensionMethods.Write(writer, new FourCC("hdrl"));

			// Compute max bytes per second
			Int32 nBytesPerSec = Util.MulDiv(Convert.ToInt32(_videoHeader.dwLength), Convert.ToInt32(_videoHeader.dwScale), Convert.ToInt32(_videoHeader.dwRate));
			// The zero and -1 results map to 0, so riffSize is never divided by them.
			_aviHeader.dwMaxBytesPerSec = Convert.ToUInt32(nBytesPerSec == -1 || nBytesPerSec == 0 ? 0 : riffSize / nBytesPerSec);
			_aviHeader.dwStreams = (UInt32) ((HasAudio ? 1 : 0) + (HasVideo ? 1 : 0));
			_aviHeader.dwSuggestedBufferSize = Math.Max(_videoHeader.dwSuggestedBufferSize, _audioHeader.dwSuggestedBufferSize);
			if (HasVideo) {
				_aviHeader.dwWidth = Convert.ToUInt32(_videoProperties.biWidth);
				_aviHeader.dwHeight = Convert.ToUInt32(Math.Abs(_videoProperties.biHeight));
			}

			// AVI main header
			MainHeader_ExtensionMethods.Write(writer, _aviHeader);

			// Write out 'IDIT'
			FourCC_ExtensionMethods.Write(writer, new FourCC("IDIT"));
			writer.Write(startSize);
			writer.Write(StartString.ToCharArray());

			// Write out 'ISRC'
			if (cameraNameSize > 1) {
				FourCC_ExtensionMethods.Write(writer, new FourCC("ISRC"));
				writer.Write(cameraNameSize);
				writer.Write(cameraNameData.ToCharArray());
				// pad byte should be unnecessary
				if ((cameraNameSize % 2) != 0) {
					writer.Write((Byte) 0);
				}
			}

			// Write out 'IPRD'
			if (serverNameSize > 1) {
				FourCC_ExtensionMethods.Write(writer, new FourCC("IPRD"));
				writer.Write(serverNameSize);
				writer.Write(serverNameData.ToCharArray());
				// pad byte should be unnecessary
				if ((serverNameSize % 2) != 0) {
					writer.Write((Byte) 0);
				}
			}
			
			if (lensTypeSize > 1) {
				FourCC_ExtensionMethods.Write(writer, new FourCC("IFLT"));
				writer.Write(lensTypeSize);
				// The size is a character count. That matches the UTF-8 bytes written only while
				// the text is ASCII digits and signs.
				writer.Write(lensTypeData.ToCharArray());
				if ((lensTypeSize % 2) != 0) {
					writer.Write((Byte) 0);
				}
			}

			if (lensOrientationSize > 1) {
				FourCC_ExtensionMethods.Write(writer, new FourCC("IFLO"));
				writer.Write(lensOrientationSize);
				writer.Write(lensOrientationData.ToCharArray());
				if ((lensOrientationSize % 2) != 0) {
					writer.Write((Byte) 0);
				}
			}

			if (lensProfileTypeSize > 1) {
				FourCC_ExtensionMethods.Write(writer, new FourCC("IFLP"));
				writer.Write(lensProfileTypeSize);
				writer.Write(lensProfileTypeData.ToCharArray());
				if ((lensProfileTypeSize % 2) != 0) {
					writer.Write((Byte) 0);
				}
			}

			if (centerXSize > 1) {
				FourCC_ExtensionMethods.Write(writer, new FourCC("IFLX"));
				writer.Write(centerXSize);
				writer.Write(centerXData.ToCharArray());
				if ((centerXSize % 2) != 0) {
					writer.Write((Byte) 0);
				}
			}

			if (centerYSize > 1) {
				FourCC_ExtensionMethods.Write(writer, new FourCC("IFLY"));
				writer.Write(centerYSize);
				writer.Write(centerYData.ToCharArray());
				if ((centerYSize % 2) != 0) {
					writer.Write((Byte) 0);
				}
			}

			if (radiusSize > 1) {
				FourCC_ExtensionMethods.Write(writer, new FourCC("IFLR"));
				writer.Write(radiusSize);
				writer.Write(radiusData.ToCharArray());
				if ((radiusSize % 2) != 0) {
					writer.Write((Byte) 0);
				}
			}

			if (lensCurveSize > 1) {
				FourCC_ExtensionMethods.Write(writer, new FourCC("ILCD"));
				writer.Write(lensCurveSize);
				writer.Write(lensCurveData.ToCharArray());
				if ((lensCurveSize % 2) != 0) {
					writer.Write((Byte) 0);
				}
			}

			if (lensProfileSize > 1) {
				FourCC_ExtensionMethods.Write(writer, new FourCC("ILPD"));
				writer.Write(lensProfileSize);
				writer.Write(lensProfileData.ToCharArray());
				if ((lensProfileSize % 2) != 0) {
					writer.Write((Byte) 0);
				}
			}

			if (serverTimeZoneSize > 1) {
				FourCC_ExtensionMethods.Write(writer, new FourCC("ISTZ"));
				writer.Write(serverTimeZoneSize);
				writer.Write(serverTimeZoneData.ToCharArray());
				if ((serverTimeZoneSize % 2) != 0) {
					writer.Write((Byte) 0);
				}
			}
			if (cameraTimeZoneSize > 1) {
				FourCC_ExtensionMethods.Write(writer, new FourCC("ICTZ"));
				writer.Write(cameraTimeZoneSize);
				writer.Write(cameraTimeZoneData.ToCharArray());
				if ((cameraTimeZoneSize % 2) != 0) {
					writer.Write((Byte) 0);
				}
			}

			// Write out the video info
			if (HasVideo) {
				// First, put in the description of the video stream
				FourCC_ExtensionMethods.Write(writer, new FourCC("LIST"));
				writer.Write(videoListSize);
				FourCC_ExtensionMethods.Write(writer, new FourCC("strl"));

				// The main description
				StreamHeader_ExtensionMethods.Write(writer, _videoHeader);

				// Write out the details of how the video is defined
				FourCC_ExtensionMethods.Write(writer, new FourCC("strf"));
				writer.Write(BitmapInfoHeader.SizeOf());
				BitmapInfoHeader_ExtensionMethods.Write(writer, _videoProperties);

				// Write the superindex to the video
				SuperIndex_ExtensionMethods.Write(writer, _videoSuperIndex);
			}

			// Write out the audio info
			if (HasAudio) {
				// First the header
				FourCC_ExtensionMethods.Write(writer, new FourCC("LIST"));
				writer.Write(audioListSize);
				FourCC_ExtensionMethods.Write(writer, new FourCC("strl"));

				// The main header
				StreamHeader_ExtensionMethods.Write(writer, _audioHeader);

				// Audio format information
				FourCC_ExtensionMethods.Write(writer, new FourCC("strf"));
				writer.Write(WaveFormatEx.SizeOf());
				WaveFormatEx_ExtensionMethods.Write(writer, _audioProperties);

				// Write out the super index
				SuperIndex_ExtensionMethods.Write(writer, _audioSuperIndex);
			}

			// Write out the odml extension
			FourCC_ExtensionMethods.Write(writer, new FourCC("LIST"));
			writer.Write(odmlListSize);
			FourCC_ExtensionMethods.Write(writer, new FourCC("odml"));
			// dwGrandFrames counts frames across all RIFFs, while dwTotalFrames and idx1 cover
			// only the first RIFF.
			ExtHeader_ExtensionMethods.Write(writer, _odmlHeader);

			// fill out the rest of the header chunk to equal exactly hdrlsize bytes
			// PAD IF WE NEED TO
			if (junkSize > 0) {
				FourCC_ExtensionMethods.Write(writer, new FourCC("JUNK"));
				writer.Write(junkSize);
				for (UInt32 i = 0; i < junkSize; i++) {
					writer.Write((Byte) 0);
				}
			}

			// finalize the header
			FourCC_ExtensionMethods.Write(writer, new FourCC("LIST"));
			writer.Write(moviSize);
			FourCC_ExtensionMethods.Write(writer, new FourCC("movi"));

			// Write subsequent RIFF chunks
			for (Int32 i = 0; i < _riffOffsets.Count; i++) {
				UInt32 newRIFFSize = GetRIFFSize(i + 1);
				Seek(_riffOffsets[i] + sizeof_FOURCC);
				writer.Write(newRIFFSize);

				UInt32 newMOVISize = GetMOVISize(i + 1);
				Seek(_riffOffsets[i] + sizeof_RIFFCHUNK + sizeof_FOURCC + sizeof_FOURCC);
				writer.Write(newMOVISize);
			}

			// Leaves _filePosition at the first byte after the 'movi' fourcc of the first RIFF.
			_filePosition = sizeof_RIFFCHUNK + sizeof_FOURCC + sizeof_RIFFCHUNK + resHdrlSize + sizeof_RIFFCHUNK + sizeof_FOURCC;
		}

		private void Seek(Int64 offset) {
			_stream.Seek(_startPosition + offset, SeekOrigin.Begin);
		}

		private void Seek(UInt64 offset) {
			Seek(Convert.ToInt64(offset));
		}

		// This routine computes the total size of chunk 'chunk'
		private UInt32 GetMOVISize(Int32 chunk) {
			// Must at least have an INDEX
			if (_filePosition == 0) {
				return 0;
			}

			// The RIFF payload holds the form type ('AVI ' or 'AVIX'), for chunk 0 the fixed hdrl
			// list and any idx1, then the movi LIST. What remains after removing those and the
			// movi LIST header is the movi size, which counts the 'movi' fourcc and all data.
			Int64 retSize = GetRIFFSize(chunk);

			if (chunk == 0) {
				// subtract junk
				retSize -= (sizeof_RIFFCHUNK + MAX_HDRL_SIZE);

				// Don't count legacy index
				if (idx1size > 0) {
					retSize -= (sizeof_RIFFCHUNK + idx1size);
				}
			}

			// subtract LIST tag
			retSize -= FourCC.SizeOf();

			// subtract size
			retSize -= sizeof_RIFFCHUNK;

			return Convert.ToUInt32(retSize);
		}

		// compute [just] the size of the given RIFF chunk
		private UInt32 GetRIFFSize(Int32 chunk) {
			if (_filePosition == 0) {
				return 0;
			}

			// A RIFF ends where the next one starts, or at _filePosition for the last one. With
			// offsets [1,000,000,000] and _filePosition 1,400,000,000, chunk 1 is 400,000,000
			// minus the chunk header.
			Int64 retSize = Convert.ToInt64(_filePosition);
			if (chunk < _riffOffsets.Count) {
				retSize = Convert.ToInt64(_riffOffsets[chunk]);
			}

			if (chunk > 0) {
				retSize -= Convert.ToInt64(_riffOffsets[chunk - 1]);
			}

			retSize -= sizeof_RIFFCHUNK;

			return Convert.ToUInt32(retSize);
		}

		private UInt32 idx1size;

		//*
		//*	Closes a RIFF chunk, sets all the sizes properly and writes any queued
		//*	up indices.
		//*
		private void CloseRIFFChunk() {
			if (HasVideo) {
				WriteVideoIndex();
			}

			if (HasAudio) {
				WriteAudioIndex();
			}

			// idx1 covers only the first RIFF. It is written either on the first split, when
			// EnforceRIFFSize calls this while the count is still 0, or at Close if the file never
			// split.
			if (_riffOffsets.Count == 0) {
				WriteLegacyIndex();
			}
		}

		private void WriteVideoIndex() {
			// Fill in ix00
			if (_videoIndex.nEntriesInUse > 0 && _videoSuperIndex.nEntriesInUse < SuperIndex.MaxEntries) {
				UInt32 videoIndexSize = 32 - sizeof_RIFFCHUNK + _videoIndex.nEntriesInUse * StdIndex.Entry.SizeOf();
				_videoIndex.cb = videoIndexSize;

				// Write the super index
				BinaryWriter writer = new BinaryWriter(_stream);
				StdIndex_ExtensionMethods.Write(writer, _videoIndex);
				// The offset of the ix chunk header, taken before _filePosition moves past it.
				// Like every position here, it is relative to _startPosition.
				_videoSuperIndex.aIndex[_videoSuperIndex.nEntriesInUse].qwOffset = _filePosition;
				_videoSuperIndex.aIndex[_videoSuperIndex.nEntriesInUse].dwSize = sizeof_RIFFCHUNK + videoIndexSize;
				// One entry is added per video frame, so the entry count is the duration in
				// frames.
				_videoSuperIndex.aIndex[_videoSuperIndex.nEntriesInUse].dwDuration = _videoIndex.nEntriesInUse;
				_videoSuperIndex.nEntriesInUse++;
				_videoIndex.nEntriesInUse = 0;

				// Update position
				_filePosition += sizeof_RIFFCHUNK + videoIndexSize;
			}
		}

		private void WriteAudioIndex() {
			// fill in ix01
			if (_audioIndex.nEntriesInUse > 0 && _audioSuperIndex.nEntriesInUse < SuperIndex.MaxEntries) {
				UInt32 audioIndexSize = 32 - sizeof_RIFFCHUNK + _audioIndex.nEntriesInUse * StdIndex.Entry.SizeOf();
				_audioIndex.cb = audioIndexSize;

				// Write the super index
				BinaryWriter writer = new BinaryWriter(_stream);
				StdIndex_ExtensionMethods.Write(writer, _audioIndex);
				// This ix entry's duration is total samples minus those already credited to
				// earlier entries. With 220,500 samples total and 132,300 in earlier entries, it
				// is 88,200.
				ulong myqAudioFrameCount = _audioSampleCount;
				for (UInt32 i = 0; i < _audioSuperIndex.nEntriesInUse; i++) {
					myqAudioFrameCount -= _audioSuperIndex.aIndex[i].dwDuration;
				}
				_audioSuperIndex.aIndex[_audioSuperIndex.nEntriesInUse].qwOffset = _filePosition;
				_audioSuperIndex.aIndex[_audioSuperIndex.nEntriesInUse].dwSize = sizeof_RIFFCHUNK + audioIndexSize;
				_audioSuperIndex.aIndex[_audioSuperIndex.nEntriesInUse].dwDuration = Convert.ToUInt32(myqAudioFrameCount);
				_audioSuperIndex.nEntriesInUse++;

				_audioIndex.nEntriesInUse = 0;

				// Update position
				_filePosition += sizeof_RIFFCHUNK + audioIndexSize;
			}
		}

		private void WriteLegacyIndex() {
			BinaryWriter writer = new BinaryWriter(_stream);

			UInt32 idxSize = Convert.ToUInt32(_legacyIndex.Count * IndexEntry.SizeOf());

			FourCC_ExtensionMethods.Write(writer, new FourCC("idx1"));
			writer.Write(idxSize);
			foreach (IndexEntry indexEntry in _legacyIndex) {
				IndexEntry_ExtensionMethods.Write(writer, indexEntry);
			}

			_legacyIndex.Clear();

			idx1size = idxSize;

			_filePosition += sizeof_RIFFCHUNK + idxSize;
		}

		/// <summary>
		/// Writes a video frame to the AVI.
		/// </summary>
		/// <param name="frame">
		/// Pointer to a buffer that contains the data to be written to the AVI file.
		/// </param>
		/// <param name="frameIndex">
		/// The (zero-based) index of frame to be written.
		/// </param>
		/// <param name="isKey">
		/// Specifies if this frame is a key frame.
		/// </param>
		/// <returns>
		/// <c>true</c> if the frame was written; <c>false</c> if the frame simply cannot
		/// be written at the specified index. This can happen if a frame at that index has
		/// already been written.
		/// </returns>
		public Boolean WriteVideoFrameUnbuffered(Byte[] frame, Int32 frameIndex, Boolean isKey) {
			// If the indices are a problem, return a warning
			if (frameIndex < _videoHeader.dwLength) {
				return false;
			}

			EnforceRIFFSize();

			// Write one or more fake frames at the end of the stream until we are caught up
			while (_odmlHeader.dwGrandFrames < frameIndex) {
				WriteVideoFrameUnbuffered(new Byte[0], Convert.ToInt32(_odmlHeader.dwGrandFrames), false);
			}

			BinaryWriter writer = new BinaryWriter(_stream);

			UInt32 frameSize = (UInt32) frame.Length;

			// Write the header for the chunk
			FourCC_ExtensionMethods.Write(writer, new FourCC("00dc"));
			writer.Write(frameSize);

			writer.Write(frame);

			if (frameSize % 2 == 1) {
				// pad byte should be unnecessary
				writer.Write((Byte) 0);
			}

			// track stream length and suggested buffer size for headers
			_videoHeader.dwSuggestedBufferSize = Math.Max(frameSize + sizeof_RIFFCHUNK, _videoHeader.dwSuggestedBufferSize);

			// Legacy index entries and dwTotalFrames are kept only while the file is a single
			// RIFF.
			if (_riffOffsets.Count == 0) {
				IndexEntry indexEntry = new IndexEntry();
				indexEntry.ckid = new FourCC("00dc").Value;
				if (isKey) {
					indexEntry.dwFlags = (UInt32) AVIIF.KEYFRAME;
				}
				// Taken before _filePosition advances, so it is the distance from the 'movi'
				// fourcc to this chunk's header, the offset idx1 entries use.
				indexEntry.dwChunkOffset = GetMOVISize(0);
				indexEntry.dwChunkLength = frameSize;
				_legacyIndex.Add(indexEntry);

				_aviHeader.dwTotalFrames++;
			}

			_videoHeader.dwLength++;					// 'strh' chunk
			_odmlHeader.dwGrandFrames++;

			// Taken before _filePosition advances, so it points at this frame's data, just past
			// its chunk header.
			UInt64 offset = _filePosition + sizeof_RIFFCHUNK;

			// update file position
			UInt32 fixedFrameSize = Convert.ToUInt32(sizeof_RIFFCHUNK + ((frameSize + 1) & ~1));
			_filePosition += fixedFrameSize;

			// Add an index entry
			AddToIndex(true, offset, frameSize | (isKey ? 0 : StdIndex.DELTAFRAME));

			return true;
		}

		private void EnforceRIFFSize() {
			// Checked before the chunk is written, so a RIFF can grow past MAX_RIFF_SIZE by one
			// chunk plus its pending indexes. Those indexes are written into the closing RIFF.
			if (GetRIFFSize(_riffOffsets.Count) >= MAX_RIFF_SIZE) {
				CloseRIFFChunk();
				NewRIFFChunk();
			}
		}

		private void NewRIFFChunk() {
			// Records where this RIFF starts. GetRIFFSize uses it as the end of the previous RIFF,
			// and WriteHeaders uses it to patch this RIFF's sizes.
			_riffOffsets.Add(_filePosition);

			BinaryWriter writer = new BinaryWriter(_stream);

			UInt32 dummySize = 0;

			// AVIX header
			FourCC_ExtensionMethods.Write(writer, new FourCC("RIFF"));
			// A zero placeholder, patched by WriteHeaders at Close.
			writer.Write(dummySize);
			FourCC_ExtensionMethods.Write(writer, new FourCC("AVIX"));
			_filePosition += sizeof_RIFFCHUNK + sizeof_FOURCC;

			// set up a new sDataVideo/sDataAudio LIST and make a note of it
			FourCC_ExtensionMethods.Write(writer, new FourCC("LIST"));
			writer.Write(dummySize);
			FourCC_ExtensionMethods.Write(writer, new FourCC("movi"));
			_filePosition += sizeof_RIFFCHUNK + sizeof_FOURCC;
		}

		private void AddToIndex(Boolean videoIndex, UInt64 offset, UInt32 size) {
			StdIndex index = (videoIndex ? _videoIndex : _audioIndex);
			UInt32 max = (UInt32) index.aIndex.Length;

			// A full standard index is written as an ix chunk at the current position, inside
			// movi, before the new entry is added.
			if (index.nEntriesInUse >= max) {
				if (videoIndex) {
					WriteVideoIndex();
				}
				else {
					WriteAudioIndex();
				}
			}

			if (index.nEntriesInUse == 0) {
				// Entries store 32-bit offsets relative to qwBaseOffset. The delta stays in range
				// because CloseRIFFChunk flushes this index whenever a RIFF is closed near
				// MAX_RIFF_SIZE.
				index.qwBaseOffset = offset;
			}

			index.aIndex[index.nEntriesInUse].dwOffset = Convert.ToUInt32(offset - index.qwBaseOffset);
			index.aIndex[index.nEntriesInUse].dwSize = size;
			index.nEntriesInUse++;
		}

		/// <summary>
		/// Writes audio samples to the AVI.
		/// </summary>
		/// <param name="data">
		/// Pointer to a buffer that contains the data to be written to the AVI file.
		/// </param>
		private void WriteAudioSamplesUnbuffered(Byte[] data) {
			EnforceRIFFSize();

			UInt32 dataSize = (UInt32) data.Length;

			BinaryWriter writer = new BinaryWriter(_stream);

			FourCC_ExtensionMethods.Write(writer, new FourCC(AudioStreamNumber + "wb"));
			writer.Write(dataSize);

			writer.Write(data);

			if (data.Length % 2 != 0) {
				// pad byte should be unnecessary
				writer.Write((Byte) 0);
			}

			// track stream length and suggested buffer size
			_audioHeader.dwSuggestedBufferSize = Math.Max(dataSize + sizeof_RIFFCHUNK, _audioHeader.dwSuggestedBufferSize);

			// Bytes left over after whole blocks are not counted. 4,410 bytes with nBlockAlign 4
			// count as 1,102 samples.
			UInt32 samples = dataSize / _audioProperties.nBlockAlign;

			if (_riffOffsets.Count == 0) {
				IndexEntry indexEntry = new IndexEntry();
				indexEntry.ckid = new FourCC(AudioStreamNumber + "wb").Value;
				indexEntry.dwChunkOffset = GetMOVISize(0);
				indexEntry.dwChunkLength = dataSize;
				_legacyIndex.Add(indexEntry);
			}

			_audioHeader.dwLength += samples;

			UInt64 offset = _filePosition + sizeof_RIFFCHUNK;

			// update file position
			UInt32 fixedDataSize = (UInt32) (sizeof_RIFFCHUNK + ((dataSize + 1) & ~1));
			_filePosition += fixedDataSize;

			_audioSampleCount += samples;

			// Add an index entry
			AddToIndex(false, offset, dataSize);
		}

		private Boolean IsBufferListSorted {
			get {
				for (Int32 i = 1; i < _bufferList.Count; i++) {
					if (_dataBufferComparer.Compare(_bufferList[i - 1], _bufferList[i]) > 0) {
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Writes the first end items in list order, then removes them.
		/// </summary>
		private void FlushBuffers(Int32 end) {
			for (Int32 j = 0; j < end; j++) {
				DataBuffer dataBuffer = _bufferList[j];
				if (dataBuffer.IsVideo) {
					WriteVideoFrameUnbuffered(dataBuffer.Data, dataBuffer.FrameIndex, dataBuffer.IsKeyFrame);
				}
				else {
					WriteAudioSamplesUnbuffered(dataBuffer.Data);
				}
			}

			_bufferList.RemoveRange(0, end);
		}

		private static readonly IComparer<DataBuffer> _dataBufferComparer = new DataBufferComparer();
	}
}
