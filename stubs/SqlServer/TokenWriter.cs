// Stand-in for SQL Server: writes TDS tokens (COLMETADATA, ROW, DONE, ERROR, ENVCHANGE ...), with
// result column types taken from the columns' declared SQL Server types, or from their values.
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
	/// <summary>
	/// Builds TDS reply bytes in one growing memory stream, read back with ToArray. Results writes
	/// the column metadata and then one row token per row. It takes each column's type from its
	/// declared SQL Server type. If the column declares none, it uses the first row whose value
	/// gives a type, and if none does, it falls back to a 4-byte int. Value then encodes each cell
	/// in the form that type fixed.
	/// </summary>
	public class TokenWriter
	{
		static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
		static readonly DateTime Epoch = new DateTime(1900, 1, 1);
		readonly MemoryStream ms = new MemoryStream();

		public byte[] ToArray() { return ms.ToArray(); }
		public void Byte(byte b) { ms.WriteByte(b); }
		public void Bytes(byte[] b) { ms.Write(b, 0, b.Length); }
		public void UShort(int v) { Bytes(BitConverter.GetBytes((ushort)v)); }
		public void Int(int v) { Bytes(BitConverter.GetBytes(v)); }

		public static byte[] BVarChar(string s)
		{
			byte[] b = Encoding.Unicode.GetBytes(s);
			byte[] r = new byte[b.Length + 1];
			r[0] = (byte)s.Length;
			Array.Copy(b, 0, r, 1, b.Length);
			return r;
		}

		public void USVarChar(string s)
		{
			UShort(s.Length);
			Bytes(Encoding.Unicode.GetBytes(s));
		}

		public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
		{
			Byte(0xE3);
			UShort(1 + newValue.Length + oldValue.Length);
			Byte(type);
			Bytes(newValue);
			Bytes(oldValue);
		}

		public void Done(byte token, ushort status, byte command, long count)
		{
			Byte(token);
			UShort(status);
			UShort(command);
			Bytes(BitConverter.GetBytes(count));
		}

		public void Error(string message)
		{
			byte[] server = BVarChar("(local)");
			Byte(0xAA);
			UShort(4 + 1 + 1 + 2 + message.Length * 2 + server.Length + 1 + 4);
			Int(50000);
			Byte(1);
			Byte(16);
			USVarChar(message);
			Bytes(server);
			Byte(0);
			Int(1);
		}

		/// <summary>The TDS type for a declared SQL Server type: a code and its sizes.</summary>
		public static int[] TypeOf(string declared)
		{
			Match m = Regex.Match(declared.ToLower(), @"^(\w+)\s*(?:\(\s*(\d+)\s*(?:,\s*(\d+)\s*)?\))?");
			int p = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 18;
			int s = m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 0;
			switch (m.Groups[1].Value)
			{
				case "int": return new int[] { 0x26, 4 };
				case "bigint": return new int[] { 0x26, 8 };
				case "smallint": return new int[] { 0x26, 2 };
				case "tinyint": return new int[] { 0x26, 1 };
				case "bit": return new int[] { 0x68, 1 };
				case "decimal": case "numeric": return new int[] { 0x6A, p <= 9 ? 5 : p <= 19 ? 9 : p <= 28 ? 13 : 17, p, s };
				case "money": return new int[] { 0x6E, 8 };
				case "smallmoney": return new int[] { 0x6E, 4 };
				case "float": return new int[] { 0x6D, 8 };
				case "real": return new int[] { 0x6D, 4 };
				case "datetime": return new int[] { 0x6F, 8 };
				case "smalldatetime": return new int[] { 0x6F, 4 };
				// Every character and text type, including char, varchar and text, is sent with
				// the same type code and fixed 8000-byte length as nvarchar, unlike SQL Server,
				// which gives non-Unicode and text columns their own type codes and the declared
				// length.
				case "char": case "varchar": case "text": case "nchar": case "nvarchar": case "ntext": case "sysname":
					return new int[] { 0xE7, 8000 };
				case "uniqueidentifier": return new int[] { 0x24, 16 };
				case "binary": case "varbinary": case "image": return new int[] { 0xA5, 8000 };
				default: return null;
			}
		}

		/// <summary>The TDS type for a value, for columns that declare none (expressions).</summary>
		public static int[] TypeOfValue(object v)
		{
			if (v is long || v is int || v is short || v is byte)
				return Convert.ToInt64(v) > int.MaxValue || Convert.ToInt64(v) < int.MinValue ? new int[] { 0x26, 8 } : new int[] { 0x26, 4 };
			if (v is double || v is float) return new int[] { 0x6D, 8 };
			if (v is decimal) return new int[] { 0x6A, 17, 38, 10 };
			if (v is bool) return new int[] { 0x68, 1 };
			if (v is DateTime) return new int[] { 0x6F, 8 };
			if (v is Guid) return new int[] { 0x24, 16 };
			if (v is byte[]) return new int[] { 0xA5, 8000 };
			if (v is string) return new int[] { 0xE7, 8000 };
			return null;
		}

		public void TypeInfo(int[] t)
		{
			Byte((byte)t[0]);
			if (t[0] == 0xE7 || t[0] == 0xA5) UShort(t[1]); else Byte((byte)t[1]);
			if (t[0] == 0x6A) { Byte((byte)t[2]); Byte((byte)t[3]); }
			if (t[0] == 0xE7) Bytes(Collation);
		}

		public void Results(Result r)
		{
			int[][] types = new int[r.Names.Count][];
			for (int i = 0; i < types.Length; i++)
			{
				types[i] = TypeOf(r.Types[i]);
				for (int j = 0; types[i] == null && j < r.Rows.Count; j++)
					types[i] = TypeOfValue(r.Rows[j][i]);
				if (types[i] == null) types[i] = new int[] { 0x26, 4 };
			}
			Byte(0x81);
			UShort(types.Length);
			for (int i = 0; i < types.Length; i++)
			{
				Int(0);
				UShort(r.Flags == null ? 0x09 : r.Flags[i]);
				TypeInfo(types[i]);
				Bytes(BVarChar(r.Names[i]));
			}
			if (r.Browse != null) Bytes(r.Browse);
			foreach (object[] row in r.Rows)
			{
				Byte(0xD1);
				for (int i = 0; i < types.Length; i++) Value(types[i], row[i]);
			}
		}

		/// <summary>Writes one value in the form its TDS type takes; null as that type's null.</summary>
		public void Value(int[] t, object v)
		{
			bool varlen = t[0] == 0xE7 || t[0] == 0xA5;
			if (v == null || v == DBNull.Value)
			{
				if (varlen) UShort(0xFFFF); else Byte(0);
				return;
			}
			switch (t[0])
			{
				case 0x26:
					Byte((byte)t[1]);
					long l = Convert.ToInt64(v);
					Bytes(t[1] == 8 ? BitConverter.GetBytes(l) : t[1] == 4 ? BitConverter.GetBytes((int)l) : t[1] == 2 ? BitConverter.GetBytes((short)l) : new byte[] { (byte)l });
					break;
				case 0x68:
					Byte(1);
					Byte((byte)(Convert.ToBoolean(v is string ? (object)(v.ToString() != "0" && v.ToString().ToLower() != "false") : v) ? 1 : 0));
					break;
				case 0x6A:
					decimal d = Math.Round(Convert.ToDecimal(v), t[3]);
					Byte((byte)t[1]);
					Byte((byte)(d < 0 ? 0 : 1));
					decimal whole = decimal.Truncate(Math.Abs(d) * (decimal)Math.Pow(10, t[3]));
					int[] bits = decimal.GetBits(whole);
					byte[] mant = new byte[16];
					for (int i = 0; i < 3; i++) Array.Copy(BitConverter.GetBytes(bits[i]), 0, mant, i * 4, 4);
					ms.Write(mant, 0, t[1] - 1);
					break;
				case 0x6E:
					long money = (long)Math.Round(Convert.ToDecimal(v) * 10000);
					Byte((byte)t[1]);
					if (t[1] == 8) { Int((int)(money >> 32)); Int((int)money); } else Int((int)money);
					break;
				case 0x6D:
					Byte((byte)t[1]);
					Bytes(t[1] == 8 ? BitConverter.GetBytes(Convert.ToDouble(v)) : BitConverter.GetBytes(Convert.ToSingle(v)));
					break;
				case 0x6F:
					DateTime dt = v is DateTime ? (DateTime)v : DateTime.Parse(v.ToString());
					Byte((byte)t[1]);
					if (t[1] == 8)
					{
						Int((dt.Date - Epoch).Days);
						Bytes(BitConverter.GetBytes((uint)Math.Round(dt.TimeOfDay.TotalMilliseconds * 0.3)));
					}
					else
					{
						UShort((dt.Date - Epoch).Days);
						UShort((int)dt.TimeOfDay.TotalMinutes);
					}
					break;
				case 0x24:
					Byte(16);
					Bytes(v is Guid ? ((Guid)v).ToByteArray() : v is byte[] ? (byte[])v : new Guid(v.ToString()).ToByteArray());
					break;
				case 0xA5:
					byte[] b = v is byte[] ? (byte[])v : Encoding.UTF8.GetBytes(v.ToString());
					UShort(b.Length);
					Bytes(b);
					break;
				default:
					string s = v is byte[] ? Encoding.UTF8.GetString((byte[])v) : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
					if (s.Length > 4000) s = s.Substring(0, 4000);
					UShort(s.Length * 2);
					Bytes(Encoding.Unicode.GetBytes(s));
					break;
			}
		}
	}
}
