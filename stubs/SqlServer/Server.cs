// Stand-in for SQL Server: the TDS 7.4 side. Listens on 127.0.0.1, accepts any login, answers as
// SQL Server 2000 (version 8.00) and hands every statement to the Engine.
//   mono SqlServer.exe [port] [script.sql]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SqlServerStandIn
{
	public partial class Server
	{
		static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
		readonly Engine engine;
		readonly NetworkStream stream;
		int packetSize = 4096;
		bool fmtOnly, browse;

		public static void Main(string[] args)
		{
			int port = 1433;
			Engine engine = new Engine();
			foreach (string a in args)
			{
				if (Regex.IsMatch(a, @"^\d+$")) port = int.Parse(a);
				else engine.RunScript(File.ReadAllText(a));
			}
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				Server s = new Server(engine, client.GetStream());
				Thread t = new Thread(delegate () { s.Serve(client); });
				t.IsBackground = true;
				t.Start();
			}
		}

		Server(Engine engine, NetworkStream stream)
		{
			this.engine = engine;
			this.stream = stream;
		}

		void Serve(TcpClient client)
		{
			try
			{
				byte type;
				byte[] msg;
				while ((msg = ReadMessage(out type)) != null)
				{
					TokenWriter w = new TokenWriter();
					switch (type)
					{
						case 0x12: PreLogin(w); break;
						case 0x10: Login(w, msg); break;
						case 0x01: Batch(w, msg); break;
						case 0x03:
							try { Rpc(w, msg); }
							catch (SqlError e) { w = new TokenWriter(); w.Error(e.Message); w.Done(0xFE, 0x02, 0, 0); }
							break;
						case 0x06: w.Done(0xFD, 0x20, 0, 0); break;
						default: w.Done(0xFD, 0, 0, 0); break;
					}
					Send(w.ToArray());
				}
			}
			catch (IOException) { }
			finally
			{
				client.Close();
			}
		}

		byte[] ReadMessage(out byte type)
		{
			MemoryStream ms = new MemoryStream();
			byte[] head = new byte[8];
			type = 0;
			while (true)
			{
				if (!ReadFull(head, 8)) return null;
				type = head[0];
				int len = (head[2] << 8 | head[3]) - 8;
				byte[] body = new byte[len];
				if (!ReadFull(body, len)) return null;
				ms.Write(body, 0, len);
				if ((head[1] & 0x01) != 0) return ms.ToArray();
			}
		}

		bool ReadFull(byte[] buf, int len)
		{
			int got = 0;
			while (got < len)
			{
				int n = stream.Read(buf, got, len - got);
				if (n <= 0) return false;
				got += n;
			}
			return true;
		}

		void Send(byte[] data)
		{
			int max = packetSize - 8, id = 1, off = 0;
			do
			{
				int n = Math.Min(max, data.Length - off);
				byte[] p = new byte[n + 8];
				p[0] = 0x04;
				p[1] = (byte)(off + n >= data.Length ? 1 : 0);
				p[2] = (byte)((n + 8) >> 8);
				p[3] = (byte)(n + 8);
				p[6] = (byte)id++;
				Array.Copy(data, off, p, 8, n);
				stream.Write(p, 0, p.Length);
				off += n;
			} while (off < data.Length);
		}

		static void PreLogin(TokenWriter w)
		{
			// VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS, terminator; then data.
			byte[][] data = { new byte[] { 8, 0, 0x07, 0xD7, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
			int off = data.Length * 5 + 1;
			for (int i = 0; i < data.Length; i++)
			{
				w.Byte((byte)i);
				w.Byte((byte)(off >> 8)); w.Byte((byte)off);
				w.Byte(0); w.Byte((byte)data[i].Length);
				off += data[i].Length;
			}
			w.Byte(0xFF);
			foreach (byte[] d in data) w.Bytes(d);
		}

		void Login(TokenWriter w, byte[] msg)
		{
			int dbOff = BitConverter.ToUInt16(msg, 68), dbLen = BitConverter.ToUInt16(msg, 70);
			// The database named at login is only echoed back in the ENVCHANGE, and every
			// connection shares the one SQLite database. SQL Server would switch to that database,
			// or fail the login if it cannot be opened.
			string database = dbLen > 0 ? Encoding.Unicode.GetString(msg, dbOff, dbLen * 2) : "master";
			w.EnvChange(1, TokenWriter.BVarChar(database), TokenWriter.BVarChar("master"));
			byte[] coll = new byte[6];
			coll[0] = 5;
			Array.Copy(Collation, 0, coll, 1, 5);
			w.EnvChange(7, coll, new byte[] { 0 });
			byte[] name = TokenWriter.BVarChar("Microsoft SQL Server");
			w.Byte(0xAD);
			w.UShort(1 + 4 + name.Length + 4);
			w.Byte(1);
			w.Bytes(new byte[] { 0x74, 0, 0, 0x04 });
			w.Bytes(name);
			w.Bytes(new byte[] { 8, 0, 0x07, 0xD7 });
			// The packet size the client asks for in its login is ignored, so this stub always
			// stays at 4096. SQL Server would agree to the size the client requested.
			w.EnvChange(4, TokenWriter.BVarChar(packetSize.ToString()), TokenWriter.BVarChar("4096"));
			w.Done(0xFD, 0, 0, 0);
		}

		void Batch(TokenWriter w, byte[] msg)
		{
			int headers = BitConverter.ToInt32(msg, 0);
			string text = Encoding.Unicode.GetString(msg, headers, msg.Length - headers);
			Run(w, Engine.Split(text), new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase), 0xFD);
		}

		/// <summary>Runs statements in order and writes their results, each closed by a DONE token of
		/// the given kind; the first error ends them. Returns false after an error.</summary>
		bool Run(TokenWriter w, List<string> statements, Dictionary<string, object> pars, byte done)
		{
			for (int i = 0; i < statements.Count; i++)
			{
				ushort more = (ushort)(i < statements.Count - 1 || done != 0xFD ? 1 : 0);
				Match set = Regex.Match(statements[i], @"^set\s+(fmtonly|no_browsetable)\s+(on|off)\s*$", RegexOptions.IgnoreCase);
				try
				{
					Result r;
					if (set.Success)
					{
						bool on = set.Groups[2].Value.ToLower() == "on";
						if (set.Groups[1].Value.ToLower() == "fmtonly") fmtOnly = on; else browse = on;
						r = new Result();
					}
					else if (fmtOnly && !Regex.IsMatch(statements[i], @"^select\b", RegexOptions.IgnoreCase))
						r = new Result();
					else
					{
						r = engine.Execute(statements[i], pars);
						if (r.Names != null && browse) engine.Browse(r, statements[i]);
						if (r.Names != null && fmtOnly) { r.Rows.Clear(); r.Count = -1; }
					}
					if (r.Names != null) w.Results(r);
					w.Done(done, (ushort)(more | (r.Count >= 0 ? 0x10 : 0)), r.Command, r.Count < 0 ? 0 : r.Count);
				}
				catch (SqlError e)
				{
					w.Error(e.Message);
					w.Done(done, (ushort)(0x02 | more), 0, 0);
					return false;
				}
			}
			if (statements.Count == 0 && done == 0xFD) w.Done(done, 0, 0, 0);
			return true;
		}
	}
}
