// SQL Server stand-in: the TDS 7.4 side (packets, pre-login, login, batches, RPC requests, tokens), from the MS-TDS specification.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Threading;

namespace SqlServerStandIn {
	/// <summary>
	/// Answers TDS clients over a socket: each request message is answered with one tabular-result
	/// message built by Tokens, with batches and RPC calls handed to Database, and MARS sessions
	/// carried as SMP frames on the same connection. Unlike SQL Server, it offers no encryption,
	/// checks no credentials and handles only a subset of data types and procedures.
	/// </summary>
	sealed class RpcParam {
		public string Name;
		public bool Output;
		public TdsType Type;
		public object Value;
	}

	// A connection (or one MARS session of it): reads messages, answers each with one tabular-result message.
	sealed class TdsSession {
		const byte Batch = 0x01, Rpc = 0x03, Attention = 0x06, TransactionManager = 0x0E, Login7 = 0x10, PreLogin = 0x12;
		readonly Action _close;
		readonly Stream _stream;
		readonly Database _db;
		readonly object _frames = new object();
		int _packetSize = 4096;
		string _hostName = "";

		public TdsSession(TcpClient client, Database db) : this(client.GetStream(), db, client.Close) { }

		TdsSession(Stream stream, Database db, Action close) {
			_stream = stream;
			_db = db;
			_close = close;
		}

		public void Run() {
			try {
				byte type;
				byte[] message;
				bool mars = false;
				while ((message = ReadMessage(out type)) != null) {
					Tokens response = new Tokens();
					switch (type) {
						case PreLogin: mars = SendPreLoginResponse(message); continue;
						case Login7: mars &= DoLogin(message, response); break;
						case Batch: {
							int p = BitConverter.ToInt32(message, 0); // ALL_HEADERS
							// The ALL_HEADERS block, which holds the transaction descriptor, is
							// skipped without being read here; SQL Server applies that descriptor
							// to the batch.
							_db.Batch(Encoding.Unicode.GetString(message, p, message.Length - p), null, _hostName, response);
							break;
						}
						case Rpc: DoRpc(message, response); break;
						case Attention: response.Done(Tokens.DONE, Tokens.DoneAttn, 0, 0); break;
						default:
							// SQL Server serves transaction-manager requests such as begin, commit
							// and rollback; this stub answers type 0x0E, and every other unlisted
							// message type, with error 50000.
							response.Error(50000, "The SQL Server stand-in does not support TDS message type " + type + " (transactions).");
							response.Done(Tokens.DONE, Tokens.DoneError, 0, 0);
							break;
					}
					Send(response.ToArray());
					if (type == Login7 && mars) { RunMars(); return; }
				}
			} catch (IOException) {
			} catch (SocketException) {
			} catch (ObjectDisposedException) { // a MARS session whose connection has closed
			} finally {
				_close();
			}
		}

		// MARS, when the pre-login asked for it: after the login each TDS packet travels in a frame of the Session Multiplexing Protocol
		// (MC-SMP: a 16-byte header 0x53, flags SYN 1 / ACK 2 / FIN 4 / DATA 8, session id, length, sequence number, window). Each
		// session is a TDS conversation of its own, run by a TdsSession over an SmpStream, with the connection's login.
		void RunMars() {
			Dictionary<ushort, SmpStream> sessions = new Dictionary<ushort, SmpStream>();
			byte[] header = new byte[16];
			try {
				while (ReadExactly(header)) {
					ushort id = BitConverter.ToUInt16(header, 2);
					byte[] data = new byte[BitConverter.ToInt32(header, 4) - 16];
					if (!ReadExactly(data)) break;
					SmpStream s;
					if (header[1] == 1) {
						TdsSession session = new TdsSession(sessions[id] = new SmpStream(this, id), _db, () => { }) { _hostName = _hostName, _packetSize = _packetSize };
						new Thread(session.Run) { IsBackground = true }.Start();
					} else if (sessions.TryGetValue(id, out s) && header[1] == 8) {
						s.Received(data);
						SendFrame(2, id, s.Sent, s.Window, data, 0, 0); // ACK: the client may send 4 packets more
					} else if (s != null && header[1] == 4) {
						s.Received(null);
						sessions.Remove(id);
					}
				}
			} finally {
				foreach (SmpStream s in sessions.Values) s.Received(null);
			}
		}

		internal void SendFrame(byte flags, ushort id, uint sequence, uint window, byte[] data, int offset, int count) {
			byte[] frame = new byte[16 + count];
			frame[0] = 0x53;
			frame[1] = flags;
			BitConverter.GetBytes(id).CopyTo(frame, 2);
			BitConverter.GetBytes(16 + count).CopyTo(frame, 4);
			BitConverter.GetBytes(sequence).CopyTo(frame, 8);
			BitConverter.GetBytes(window).CopyTo(frame, 12);
			Buffer.BlockCopy(data, offset, frame, 16, count);
			lock (_frames) {
				_stream.Write(frame, 0, frame.Length);
				_stream.Flush();
			}
		}

		byte[] ReadMessage(out byte type) {
			MemoryStream message = new MemoryStream();
			byte[] header = new byte[8];
			while (true) {
				if (!ReadExactly(header)) { type = 0; return null; }
				type = header[0];
				byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
				if (!ReadExactly(body)) return null;
				message.Write(body, 0, body.Length);
				if ((header[1] & 1) != 0) return message.ToArray(); // end of message
			}
		}

		bool ReadExactly(byte[] buffer) {
			int got = 0;
			while (got < buffer.Length) {
				int n = _stream.Read(buffer, got, buffer.Length - got);
				if (n == 0) return false;
				got += n;
			}
			return true;
		}

		void Send(byte[] data) {
			int chunk = _packetSize - 8, offset = 0;
			byte packetID = 1;
			do {
				int n = Math.Min(chunk, data.Length - offset);
				bool last = offset + n == data.Length;
				byte[] packet = new byte[n + 8];
				packet[0] = 0x04; // tabular result
				packet[1] = (byte)(last ? 1 : 0);
				packet[2] = (byte)((n + 8) >> 8);
				packet[3] = (byte)(n + 8);
				// Bytes 4 and 5, the SPID, stay zero here; SQL Server puts the session's process
				// id there.
				packet[6] = packetID++;
				Buffer.BlockCopy(data, offset, packet, 8, n);
				_stream.Write(packet, 0, packet.Length);
				offset += n;
			} while (offset < data.Length);
			_stream.Flush();
		}

		bool SendPreLoginResponse(byte[] request) {
			bool mars = false; // the client's MARS option (token 4)
			for (int i = 0; i + 4 < request.Length && request[i] != 0xFF; i += 5)
				if (request[i] == 4) mars = request[request[i + 1] << 8 | request[i + 2]] == 1;
			// options: VERSION 15.0.2000, ENCRYPTION = not supported, INSTOPT ok, THREADID empty, MARS as asked
			byte[][] data = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { (byte)(mars ? 1 : 0) } };
			// SQL Server can negotiate TLS at this step; this stub never does, whatever encryption
			// option the client sends.
			MemoryStream ms = new MemoryStream();
			int offset = data.Length * 5 + 1;
			for (int i = 0; i < data.Length; i++) {
				ms.Write(new byte[] { (byte)i, (byte)(offset >> 8), (byte)offset, 0, (byte)data[i].Length }, 0, 5);
				offset += data[i].Length;
			}
			ms.WriteByte(0xFF);
			foreach (byte[] d in data) ms.Write(d, 0, d.Length);
			Send(ms.ToArray());
			return mars;
		}

		// The one database held here is SMS (master may be named too); a login to any other fails as on SQL Server (error 4060).
		bool DoLogin(byte[] m, Tokens response) {
			// The login's user name and password fields are never read, so any credentials are
			// accepted; SQL Server authenticates them and refuses a failed login.
			_packetSize = Math.Max(512, Math.Min(32767, BitConverter.ToInt32(m, 8)));
			Func<int, string> field = pos => Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, pos), BitConverter.ToUInt16(m, pos + 2) * 2);
			_hostName = field(36);
			string database = field(68);
			if (!(database == "" || database.Equals("master", StringComparison.OrdinalIgnoreCase) || database.Equals("SMS", StringComparison.OrdinalIgnoreCase))) {
				response.Error(4060, "Cannot open database \"" + database + "\" requested by the login. The login failed.");
				response.Done(Tokens.DONE, Tokens.DoneError, 0, 0);
				return false;
			}
			response.EnvChange(1, database == "" ? "master" : database, "master");
			response.Token(0xE3, w => { w.Write((byte)7); w.Write((byte)5); w.Write(Tokens.Collation); w.Write((byte)0); });
			response.Token(0xAD, w => { // LOGINACK: SQL_TSQL, TDS 7.4, program name and version
				w.Write((byte)1);
				w.Write(new byte[] { 0x74, 0, 0, 4 });
				Tokens.BVarChar(w, "Microsoft SQL Server");
				w.Write(new byte[] { 15, 0, 0x07, 0xD0 });
			});
			response.EnvChange(4, _packetSize.ToString(CultureInfo.InvariantCulture), "4096");
			response.Done(Tokens.DONE, 0, 0, 0);
			return true;
		}

		void DoRpc(byte[] m, Tokens response) {
			Reader r = new Reader(m, BitConverter.ToInt32(m, 0));
			int nameLength = r.U16();
			// SQL Server runs many system procedures by id, such as sp_prepare and sp_execute.
			// Here only id 10 is given a name, and every other id reaches Database under a
			// placeholder name.
			string name = nameLength == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "(unsupported system procedure)") : r.Unicode(nameLength);
			r.U16(); // option flags
			List<RpcParam> parameters = new List<RpcParam>();
			while (r.Pos < m.Length && m[r.Pos] != 0x80 && m[r.Pos] != 0xFF) {
				RpcParam p = new RpcParam { Name = r.Unicode(r.U8()) };
				p.Output = (r.U8() & 1) != 0;
				p.Type = TdsType.Read(r);
				p.Value = p.Type.ReadValue(r);
				parameters.Add(p);
			}
			_db.Rpc(name, parameters, _hostName, response);
		}
	}

	// One MARS session's TDS packets: reads the DATA frames received for it, writes each packet as one DATA frame.
	sealed class SmpStream : Stream {
		readonly TdsSession _connection;
		readonly ushort _id;
		readonly BlockingCollection<byte[]> _received = new BlockingCollection<byte[]>();
		byte[] _current = new byte[0];
		int _position;
		public uint Sent, Window = 4;

		public SmpStream(TdsSession connection, ushort id) { _connection = connection; _id = id; }

		public void Received(byte[] data) { // null: the session or connection ended
			if (data != null) Window++;
			_received.Add(data);
		}

		public override int Read(byte[] buffer, int offset, int count) {
			if (_current != null && _position == _current.Length) { _current = _received.Take(); _position = 0; }
			if (_current == null) return 0;
			int n = Math.Min(count, _current.Length - _position);
			Buffer.BlockCopy(_current, _position, buffer, offset, n);
			_position += n;
			return n;
		}

		public override void Write(byte[] buffer, int offset, int count) {
			lock (this) _connection.SendFrame(8, _id, Sent++, Window, buffer, offset, count);
		}

		public override void Flush() { }
		public override bool CanRead => true;
		public override bool CanSeek => false;
		public override bool CanWrite => true;
		public override long Length => throw new NotSupportedException();
		public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
		public override void SetLength(long value) => throw new NotSupportedException();
	}

	sealed class Reader {
		readonly byte[] _b;
		public int Pos;
		public Reader(byte[] b, int pos) { _b = b; Pos = pos; }
		public byte U8() { return _b[Pos++]; }
		public int U16() { Pos += 2; return BitConverter.ToUInt16(_b, Pos - 2); }
		public byte[] Bytes(int n) { byte[] r = new byte[n]; Buffer.BlockCopy(_b, Pos, r, 0, n); Pos += n; return r; }
		public string Unicode(int chars) { Pos += chars * 2; return Encoding.Unicode.GetString(_b, Pos - chars * 2, chars * 2); }
		public byte[] Plp() { // partially length-prefixed value
			ulong total = BitConverter.ToUInt64(Bytes(8), 0);
			if (total == ulong.MaxValue) return null;
			MemoryStream ms = new MemoryStream();
			for (int n; (n = BitConverter.ToInt32(Bytes(4), 0)) != 0; ) ms.Write(Bytes(n), 0, n);
			return ms.ToArray();
		}
	}

	// A TDS data type (TYPE_INFO), with the conversion of values from and to its wire form.
	sealed class TdsType {
		public const byte GUID = 0x24, INTN = 0x26, BITN = 0x68, DECIMALN = 0x6A, NUMERICN = 0x6C, FLTN = 0x6D, DATETIMN = 0x6F,
			BIGVARBINARY = 0xA5, BIGVARCHAR = 0xA7, BIGBINARY = 0xAD, BIGCHAR = 0xAF, NVARCHAR = 0xE7, NCHAR = 0xEF, XML = 0xF1;
		public byte Type;
		public int Length;
		public byte Precision, Scale;
		public byte[] Collation = Tokens.Collation;
		bool _fixed;

		public static TdsType Int(int length) { return new TdsType { Type = INTN, Length = length }; }
		public static readonly TdsType Bit = new TdsType { Type = BITN, Length = 1 }, Float = new TdsType { Type = FLTN, Length = 8 },
			DateTime = new TdsType { Type = DATETIMN, Length = 8 }, Guid = new TdsType { Type = GUID, Length = 16 },
			Decimal = new TdsType { Type = DECIMALN, Length = 17, Precision = 38, Scale = 4 },
			NVarCharMax = new TdsType { Type = NVARCHAR, Length = 0xFFFF }, VarBinaryMax = new TdsType { Type = BIGVARBINARY, Length = 0xFFFF };

		bool IsShortLength { get { return Type == NVARCHAR || Type == NCHAR || Type == BIGVARCHAR || Type == BIGCHAR || Type == BIGVARBINARY || Type == BIGBINARY; } }
		bool IsPlp { get { return IsShortLength && Length == 0xFFFF || Type == XML; } }

		public static TdsType Read(Reader r) {
			TdsType t = new TdsType { Type = r.U8() };
			switch (t.Type) {
				case INTN: case BITN: case FLTN: case DATETIMN: case GUID: t.Length = r.U8(); break;
				case DECIMALN: case NUMERICN: t.Length = r.U8(); t.Precision = r.U8(); t.Scale = r.U8(); break;
				case NVARCHAR: case NCHAR: case BIGVARCHAR: case BIGCHAR: t.Length = r.U16(); t.Collation = r.Bytes(5); break;
				case BIGVARBINARY: case BIGBINARY: t.Length = r.U16(); break;
				case XML: if (r.U8() != 0) throw new NotSupportedException("typed xml"); break;
				case 0x30: t.Set(INTN, 1); break; // fixed-length types: INT1, INT2, INT4, INT8, BIT, FLT4, FLT8, DATETIME
				case 0x34: t.Set(INTN, 2); break;
				case 0x38: t.Set(INTN, 4); break;
				case 0x7F: t.Set(INTN, 8); break;
				case 0x32: t.Set(BITN, 1); break;
				case 0x3B: t.Set(FLTN, 4); break;
				case 0x3E: t.Set(FLTN, 8); break;
				case 0x3D: t.Set(DATETIMN, 8); break;
				// SQL Server also sends types such as date, time, datetime2, datetimeoffset and
				// money, which this stub rejects with NotSupportedException.
				default: throw new NotSupportedException("TDS type 0x" + t.Type.ToString("X2"));
			}
			return t;
		}

		void Set(byte type, int length) { Type = type; Length = length; _fixed = true; }

		public void WriteInfo(BinaryWriter w) {
			w.Write(Type);
			if (Type == DECIMALN || Type == NUMERICN) { w.Write((byte)Length); w.Write(Precision); w.Write(Scale); }
			else if (IsShortLength) { w.Write((ushort)Length); if (Type != BIGVARBINARY && Type != BIGBINARY) w.Write(Collation); }
			else if (Type == XML) w.Write((byte)0);
			else w.Write((byte)Length);
		}

		public object ReadValue(Reader r) {
			byte[] b;
			if (IsPlp) b = r.Plp();
			else if (_fixed) b = r.Bytes(Length);
			else if (IsShortLength) { int n = r.U16(); b = n == 0xFFFF ? null : r.Bytes(n); }
			else { int n = r.U8(); b = n == 0 ? null : r.Bytes(n); }
			if (b == null) return null;
			switch (Type) {
				case INTN: return b.Length == 1 ? b[0] : b.Length == 2 ? BitConverter.ToInt16(b, 0) : b.Length == 4 ? BitConverter.ToInt32(b, 0) : BitConverter.ToInt64(b, 0);
				case BITN: return b[0] != 0;
				case FLTN: return b.Length == 4 ? BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
				case DATETIMN:
					if (b.Length == 4) return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2));
					return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds((int)(BitConverter.ToUInt32(b, 4) / 0.3 + 0.5));
				case GUID: return new Guid(b);
				case DECIMALN: case NUMERICN: {
					byte[] magnitude = new byte[b.Length];
					Buffer.BlockCopy(b, 1, magnitude, 0, b.Length - 1);
					decimal d = (decimal)new BigInteger(magnitude) / (decimal)BigInteger.Pow(10, Scale);
					return b[0] == 1 ? d : -d;
				}
				case NVARCHAR: case NCHAR: case XML: return Encoding.Unicode.GetString(b).TrimStart('\uFEFF');
				case BIGVARCHAR: case BIGCHAR: return Encoding.Latin1.GetString(b);
				default: return b;
			}
		}

		// The wire form of a value of this type; v is an SQLite value (long, double, string, byte[], null) or a value read from TDS.
		public byte[] Encode(object v) {
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			if (v == null || v is DBNull) {
				if (IsPlp) w.Write(ulong.MaxValue);
				else if (IsShortLength) w.Write((ushort)0xFFFF);
				else w.Write((byte)0);
				return ms.ToArray();
			}
			IFormatProvider inv = CultureInfo.InvariantCulture;
			switch (Type) {
				case INTN: {
					long x = v is bool ? ((bool)v ? 1 : 0) : Convert.ToInt64(v, inv);
					w.Write((byte)Length);
					w.Write(BitConverter.GetBytes(x), 0, Length);
					break;
				}
				case BITN: w.Write((byte)1); w.Write((byte)(v is bool ? ((bool)v ? 1 : 0) : Convert.ToInt64(v, inv) != 0 ? 1 : 0)); break;
				case FLTN:
					w.Write((byte)Length);
					if (Length == 4) w.Write(Convert.ToSingle(v, inv)); else w.Write(Convert.ToDouble(v, inv));
					break;
				case DATETIMN: {
					DateTime d = v is DateTime ? (DateTime)v : System.DateTime.Parse(Convert.ToString(v, inv), inv);
					int days = (d.Date - new DateTime(1900, 1, 1)).Days;
					w.Write((byte)Length);
					if (Length == 4) { w.Write((ushort)days); w.Write((ushort)d.TimeOfDay.TotalMinutes); }
					else { w.Write(days); w.Write((uint)(d.TimeOfDay.Ticks / 10000 * 0.3 + 0.5)); }
					break;
				}
				case GUID: w.Write((byte)16); w.Write((v is Guid ? (Guid)v : v is byte[] ? new Guid((byte[])v) : System.Guid.Parse((string)v)).ToByteArray()); break;
				case DECIMALN: case NUMERICN: {
					decimal d = Convert.ToDecimal(v, inv);
					byte[] magnitude = new BigInteger(Math.Abs(Math.Round(d, Scale)) * (decimal)BigInteger.Pow(10, Scale)).ToByteArray();
					w.Write((byte)Length);
					w.Write((byte)(d < 0 ? 0 : 1));
					w.Write(magnitude, 0, Math.Min(magnitude.Length, Length - 1));
					for (int i = magnitude.Length; i < Length - 1; i++) w.Write((byte)0);
					break;
				}
				default: {
					byte[] b = v as byte[];
					if (b == null) {
						string s = v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.fff", inv) : v is Guid ? v.ToString().ToUpperInvariant() : Convert.ToString(v, inv);
						b = Type == BIGVARCHAR || Type == BIGCHAR ? Encoding.Latin1.GetBytes(s) : Encoding.Unicode.GetBytes(s);
					}
					if (IsPlp) {
						w.Write((ulong)b.Length);
						if (b.Length > 0) { w.Write(b.Length); w.Write(b); }
						w.Write(0);
					} else {
						w.Write((ushort)Math.Min(b.Length, Length));
						w.Write(b, 0, Math.Min(b.Length, Length));
					}
					break;
				}
			}
			return ms.ToArray();
		}
	}

	// The tokens of one response message.
	sealed class Tokens {
		public const byte DONE = 0xFD, DONEPROC = 0xFE, DONEINPROC = 0xFF;
		public const ushort DoneMore = 0x1, DoneError = 0x2, DoneCount = 0x10, DoneAttn = 0x20;
		public const ushort CmdSelect = 0xC1, CmdInsert = 0xC3;
		public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
		readonly MemoryStream _ms = new MemoryStream();
		readonly BinaryWriter _w;

		public Tokens() { _w = new BinaryWriter(_ms); }
		public byte[] ToArray() { return _ms.ToArray(); }

		public static void BVarChar(BinaryWriter w, string s) { w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }

		public void Token(byte token, Action<BinaryWriter> body) {
			MemoryStream ms = new MemoryStream();
			body(new BinaryWriter(ms));
			_w.Write(token);
			_w.Write((ushort)ms.Length);
			_w.Write(ms.ToArray());
		}

		public void EnvChange(byte type, string newValue, string oldValue) {
			Token(0xE3, w => { w.Write(type); BVarChar(w, newValue); BVarChar(w, oldValue); });
		}

		public void Done(byte token, ushort status, ushort command, long count) {
			_w.Write(token);
			_w.Write(status);
			_w.Write(command);
			_w.Write(count);
		}

		public void Error(int number, string message) {
			Token(0xAA, w => {
				w.Write(number);
				w.Write((byte)1); // state
				w.Write((byte)16); // class: an error the user can correct
				w.Write((ushort)message.Length);
				w.Write(Encoding.Unicode.GetBytes(message));
				BVarChar(w, "SqlServerStandIn");
				BVarChar(w, "");
				w.Write(1); // line number
			});
		}

		public void Columns(IList<string> names, IList<TdsType> types) {
			_w.Write((byte)0x81); // COLMETADATA
			_w.Write((ushort)names.Count);
			for (int i = 0; i < names.Count; i++) {
				_w.Write(0); // user type
				// Every column is reported as nullable; SQL Server sets this flag from each
				// column's own nullability.
				_w.Write((ushort)1); // flags: nullable
				types[i].WriteInfo(_w);
				BVarChar(_w, names[i]);
			}
		}

		public void Row(IList<byte[]> values) {
			_w.Write((byte)0xD1);
			foreach (byte[] v in values) _w.Write(v);
		}

		public void ReturnStatus(int value) { _w.Write((byte)0x79); _w.Write(value); }

		public void ReturnValue(int ordinal, string name, TdsType type, byte[] value) {
			_w.Write((byte)0xAC);
			_w.Write((ushort)ordinal);
			BVarChar(_w, name);
			_w.Write((byte)1); // output parameter
			_w.Write(0); // user type
			_w.Write((ushort)1); // flags: nullable
			type.WriteInfo(_w);
			_w.Write(value);
		}
	}
}
