// Stand-in for SQL Server: RPC requests, as SqlClient sends them for commands with parameters
// (sp_executesql) and for stored procedures; output parameters go back as RETURNVALUE tokens.
using System;
using System.Collections.Generic;
using System.Text;

namespace SqlServerStandIn
{
	public partial class Server
	{
		void Rpc(TokenWriter w, byte[] msg)
		{
			int pos = BitConverter.ToInt32(msg, 0);
			int nameLen = BitConverter.ToUInt16(msg, pos);
			pos += 2;
			string proc = null;
			if (nameLen == 0xFFFF)
			{
				pos += 2;
			}
			else
			{
				proc = Encoding.Unicode.GetString(msg, pos, nameLen * 2);
				pos += nameLen * 2;
			}
			pos += 2;
			Dictionary<string, object> pars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			List<string> order = new List<string>();
			Dictionary<string, int[]> outputs = new Dictionary<string, int[]>(StringComparer.OrdinalIgnoreCase);
			while (pos < msg.Length)
			{
				string name = Encoding.Unicode.GetString(msg, pos + 1, msg[pos] * 2);
				pos += 1 + msg[pos] * 2;
				byte status = msg[pos++];
				int[] type;
				object value = ReadValue(msg, ref pos, out type);
				if (name == "") name = "@" + order.Count;
				order.Add(name);
				pars[name] = value;
				if ((status & 0x01) != 0) outputs[name] = type;
			}
			List<string> statements;
			bool isProc = proc != null && !proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase);
			if (isProc)
			{
				statements = engine.Procedure(proc, pars);
			}
			else
			{
				statements = Engine.Split((string)pars[order[0]]);
			}
			if (statements == null)
			{
				w.Error("Could not find stored procedure '" + proc + "'.");
				w.Done(0xFE, 0x02, 0, 0);
				return;
			}
			// SET options inside a procedure or sp_executesql last until it returns
			bool fmt = fmtOnly, brw = browse;
			bool ok = Run(w, statements, pars, 0xFF);
			fmtOnly = fmt;
			browse = brw;
			if (isProc)
			{
				w.Byte(0x79);
				w.Int(ok ? 0 : -6);
			}
			int ordinal = 0;
			foreach (string name in order)
			{
				ordinal++;
				if (!outputs.ContainsKey(name)) continue;
				int[] t = outputs[name];
				w.Byte(0xAC);
				w.UShort(ordinal);
				w.Bytes(TokenWriter.BVarChar(name));
				w.Byte(0x01);
				w.Int(0);
				w.UShort(0x09);
				w.TypeInfo(t);
				w.Value(t, pars[name]);
			}
			w.Done(0xFE, (ushort)(ok ? 0 : 0x02), 0, 0);
		}

		static readonly DateTime Epoch = new DateTime(1900, 1, 1);

		/// <summary>Reads a parameter's TYPE_INFO and value; type gives the form a RETURNVALUE takes.</summary>
		static object ReadValue(byte[] m, ref int pos, out int[] type)
		{
			byte code = m[pos++];
			if (code == 0xE7 || code == 0xA7 || code == 0xA5 || code == 0xAD || code == 0xEF || code == 0xAF)
			{
				int max = BitConverter.ToUInt16(m, pos);
				pos += 2;
				bool text = code != 0xA5 && code != 0xAD;
				if (text) pos += 5;
				type = new int[] { text ? 0xE7 : 0xA5, 8000 };
				byte[] data;
				if (max == 0xFFFF)
				{
					// PLP: total length, then chunks until a zero-length one
					long total = BitConverter.ToInt64(m, pos);
					pos += 8;
					if (total == -1) return null;
					System.IO.MemoryStream ms = new System.IO.MemoryStream();
					int chunk;
					while ((chunk = BitConverter.ToInt32(m, pos)) != 0)
					{
						ms.Write(m, pos + 4, chunk);
						pos += 4 + chunk;
					}
					pos += 4;
					data = ms.ToArray();
				}
				else
				{
					int len = BitConverter.ToUInt16(m, pos);
					pos += 2;
					if (len == 0xFFFF) return null;
					data = new byte[len];
					Array.Copy(m, pos, data, 0, len);
					pos += len;
				}
				if (!text) return data;
				// varchar data is decoded as UTF-8, whatever collation came with it, where SQL
				// Server would use the code page of that collation.
				return code == 0xE7 || code == 0xEF ? Encoding.Unicode.GetString(data) : Encoding.UTF8.GetString(data);
			}
			int size = m[pos++];
			type = new int[] { code == 0x6C ? 0x6A : code, size, 0, 0 };
			if (code == 0x6A || code == 0x6C)
			{
				type[2] = m[pos++];
				type[3] = m[pos++];
			}
			int n = m[pos++];
			int at = pos;
			pos += n;
			if (n == 0) return null;
			switch (code)
			{
				case 0x26:
					return n == 1 ? (object)m[at] : n == 2 ? (object)BitConverter.ToInt16(m, at) : n == 4 ? (object)BitConverter.ToInt32(m, at) : BitConverter.ToInt64(m, at);
				case 0x68: return m[at] != 0;
				case 0x6A:
				case 0x6C:
					byte[] mant = new byte[12];
					Array.Copy(m, at + 1, mant, 0, Math.Min(12, n - 1));
					decimal d = new decimal(BitConverter.ToInt32(mant, 0), BitConverter.ToInt32(mant, 4), BitConverter.ToInt32(mant, 8), m[at] == 0, (byte)type[3]);
					return d;
				case 0x6E:
					long money = n == 8 ? ((long)BitConverter.ToInt32(m, at) << 32) | BitConverter.ToUInt32(m, at + 4) : BitConverter.ToInt32(m, at);
					return money / 10000m;
				case 0x6D: return n == 8 ? BitConverter.ToDouble(m, at) : (double)BitConverter.ToSingle(m, at);
				case 0x6F:
					if (n == 4) return Epoch.AddDays(BitConverter.ToUInt16(m, at)).AddMinutes(BitConverter.ToUInt16(m, at + 2));
					return Epoch.AddDays(BitConverter.ToInt32(m, at)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(m, at + 4) / 0.3));
				case 0x24:
					byte[] g = new byte[16];
					Array.Copy(m, at, g, 0, 16);
					return new Guid(g);
				default:
					// Parameter types outside this switch are refused here, such as the date, time
					// and datetime2 types of newer TDS versions, though SQL Server accepts them.
					throw new SqlError("Unsupported parameter type 0x" + code.ToString("X2") + ".");
			}
		}
	}
}
