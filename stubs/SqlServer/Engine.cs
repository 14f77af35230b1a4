// Stand-in for SQL Server: the SQL side. T-SQL statements are handed to one shared in-memory
// SQLite database, with the few T-SQL forms that CodeBuilder's SQL uses rewritten for SQLite and
// the SQL Server 2000 catalog (sysobjects, syscolumns, ...) kept as real tables.
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
	/// <summary>A statement's outcome: a result set (Columns not null) or a count of rows.</summary>
	public class Result
	{
		public List<string> Names;
		public List<string> Types;
		public List<object[]> Rows;
		public int Count = -1;
		public byte Command;
		/// <summary>COLMETADATA flags per column, and the TABNAME and COLINFO tokens (browse mode).</summary>
		public ushort[] Flags;
		public byte[] Browse;
	}

	/// <summary>An error that goes back to the client as an ERROR token.</summary>
	public class SqlError : Exception
	{
		public SqlError(string message) : base(message) { }
	}

	public class Engine
	{
		const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.Singleline;
		readonly SqliteConnection db;
		readonly object gate = new object();
		int nextId = 1;
		/// <summary>Identity columns: table name (upper case) → column, next value, step.</summary>
		readonly Dictionary<string, object[]> identities = new Dictionary<string, object[]>();
		/// <summary>Stored procedures: name → parameter list, body.</summary>
		readonly Dictionary<string, string[]> procedures = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

		static readonly string[] Catalog = {
			"create table sysobjects (id int, name nvarchar(128), xtype char(2), parent_obj int)",
			"create table syscolumns (id int, colid smallint, name nvarchar(128), xusertype smallint, length smallint, prec smallint, status tinyint, iscomputed int, isnullable int, isoutparam int, cdefault int)",
			"create table systypes (xusertype smallint, name nvarchar(128))",
			"create table sysproperties (id int, smallid smallint, value nvarchar(4000))",
			"create table syscomments (id int, text nvarchar(4000))",
			"create table sysindexes (id int, indid smallint, name nvarchar(128))",
			"create table sysindexkeys (id int, indid smallint, colid smallint)" };

		/// <summary>SQL Server 2000 type numbers (systypes.xusertype).</summary>
		static readonly Dictionary<string, int> TypeIds = new Dictionary<string, int> {
			{"image",34},{"text",35},{"uniqueidentifier",36},{"tinyint",48},{"smallint",52},{"int",56},
			{"smalldatetime",58},{"real",59},{"money",60},{"datetime",61},{"float",62},{"ntext",99},
			{"bit",104},{"decimal",106},{"numeric",108},{"smallmoney",122},{"bigint",127},{"varbinary",165},
			{"varchar",167},{"binary",173},{"char",175},{"nvarchar",231},{"nchar",239},{"sysname",256} };

		/// <summary>SQL Server's data type precedence, highest first: a computed column takes the
		/// highest type among the columns its expression names.</summary>
		static readonly string[] Precedence = { "datetime", "smalldatetime", "float", "real", "decimal", "numeric",
			"money", "smallmoney", "bigint", "int", "smallint", "tinyint", "bit", "ntext", "text", "image",
			"uniqueidentifier", "nvarchar", "nchar", "varchar", "char", "varbinary", "binary" };

		public Engine()
		{
			db = new SqliteConnection("Data Source=:memory:");
			db.Open();
			foreach (string ddl in Catalog)
			{
				Run(ddl, null);
			}
			foreach (string ddl in Catalog)
			{
				Register(Regex.Match(ddl, @"table (\w+)").Groups[1].Value, "S", null, new Dictionary<string, string>());
			}
			foreach (KeyValuePair<string, int> t in TypeIds)
			{
				Run("insert into systypes (xusertype, name) values (@x, @n)", P("@x", t.Value, "@n", t.Key));
			}
		}

		static Dictionary<string, object> P(params object[] kv)
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			for (int i = 0; i < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
			return d;
		}

		int Run(string sql, Dictionary<string, object> pars)
		{
			using (SqliteCommand cmd = Command(sql, pars))
			{
				return cmd.ExecuteNonQuery();
			}
		}

		object Scalar(string sql, Dictionary<string, object> pars)
		{
			using (SqliteCommand cmd = Command(sql, pars))
			{
				return cmd.ExecuteScalar();
			}
		}

		SqliteCommand Command(string sql, Dictionary<string, object> pars)
		{
			SqliteCommand cmd = db.CreateCommand();
			cmd.CommandText = sql;
			if (pars != null)
			{
				foreach (KeyValuePair<string, object> p in pars)
				{
					if (sql.IndexOf(p.Key, StringComparison.OrdinalIgnoreCase) == -1) continue;
					object v = p.Value;
					if (v is Guid) v = v.ToString();
					if (v is decimal) v = (double)(decimal)v;
					if (v is DateTime) v = ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.fff");
					cmd.Parameters.AddWithValue(p.Key, v ?? DBNull.Value);
				}
			}
			return cmd;
		}

		/// <summary>Runs a script: batches split on lines that hold GO.</summary>
		public void RunScript(string text)
		{
			foreach (string batch in Regex.Split(text, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
			{
				foreach (string st in Split(batch))
				{
					Execute(st, null);
				}
			}
		}

		/// <summary>Splits a batch into statements: on ';' and before a line that starts a new
		/// statement, outside quotes, brackets and parentheses.</summary>
		public static List<string> Split(string batch)
		{
			List<string> list = new List<string>();
			// CREATE PROCEDURE takes the whole batch as its body
			if (Regex.IsMatch(batch, @"^\s*create\s+proc", RegexOptions.IgnoreCase))
			{
				list.Add(batch.Trim());
				return list;
			}
			StringBuilder sb = new StringBuilder();
			int depth = 0;
			char quote = '\0';
			for (int i = 0; i < batch.Length; i++)
			{
				char c = batch[i];
				if (quote != '\0')
				{
					if (c == quote) quote = '\0';
				}
				else if (c == '\'' || c == '"') quote = c;
				else if (c == '[') quote = ']';
				else if (c == '(') depth++;
				else if (c == ')') depth--;
				else if (depth == 0 && (c == ';' || (c == '\n' && Regex.IsMatch(batch.Substring(i + 1),
					@"^\s*(select|insert|update|delete|create|drop|exec|execute|set)\b", RegexOptions.IgnoreCase))
					|| (char.IsWhiteSpace(c) && Regex.IsMatch(batch.Substring(i + 1), @"^set\s+(fmtonly|no_browsetable)\b", RegexOptions.IgnoreCase))))
				{
					if (sb.ToString().Trim() != "") list.Add(sb.ToString().Trim());
					sb.Length = 0;
					if (c == ';') continue;
				}
				sb.Append(c);
			}
			if (sb.ToString().Trim() != "") list.Add(sb.ToString().Trim());
			return list;
		}

		/// <summary>Runs one statement with the client's parameters (name → value).</summary>
		public Result Execute(string sql, Dictionary<string, object> pars)
		{
			lock (gate)
			{
				try
				{
					Match m;
					if ((m = Regex.Match(sql, @"^create\s+table\s+\[?(\w+)\]?\s*\((.*)\)\s*$", I)).Success)
						return CreateTable(m.Groups[1].Value, m.Groups[2].Value);
					if ((m = Regex.Match(sql, @"^drop\s+table\s+\[?(\w+)\]?\s*$", I)).Success)
						return DropTable(m.Groups[1].Value);
					if ((m = Regex.Match(sql, @"^create\s+(?:unique\s+)?(clustered\s+|nonclustered\s+)?index\s+\[?(\w+)\]?\s+on\s+\[?(\w+)\]?\s*\((.*)\)\s*$", I)).Success)
						return CreateIndex(m.Groups[2].Value, m.Groups[3].Value, m.Groups[4].Value, m.Groups[1].Value.Trim().ToLower() == "clustered");
					// Only an MS_Description property on a dbo table's column is recorded. Any
					// other sp_addextendedproperty call falls through to SQLite and fails there,
					// while SQL Server accepts properties of any name and at other levels.
					if ((m = Regex.Match(sql, @"^exec(?:ute)?\s+sp_addextendedproperty\s+N?'MS_Description'\s*,\s*N?'((?:[^']|'')*)'\s*,\s*N?'user'\s*,\s*N?'dbo'\s*,\s*N?'table'\s*,\s*N?'?(\w+)'?\s*,\s*N?'column'\s*,\s*N?'?(\w+)'?\s*$", I)).Success)
						return AddProperty(m.Groups[2].Value, m.Groups[3].Value, m.Groups[1].Value.Replace("''", "'"));
					if ((m = Regex.Match(sql, @"^create\s+proc(?:edure)?\s+\[?(\w+)\]?\s*\(?(.*?)\)?\s+as\s+(.*)$", I)).Success)
					{
						procedures[m.Groups[1].Value] = new string[] { m.Groups[2].Value, m.Groups[3].Value };
						return new Result();
					}
					if ((m = Regex.Match(sql, @"^(?:set\s+(@\w+\s*=.*)|select\s+(@\w+\s*=.*?)(\s+from\s.*)?)$", I)).Success)
						return Assign(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value, m.Groups[3].Value, pars);
					// Any other SET option is accepted and ignored here, while SQL Server applies
					// it; SET NOCOUNT ON, for one, would stop the row counts that this stub still
					// sends.
					if (Regex.IsMatch(sql, @"^set\s+\w+", I))
						return new Result();
					Result r = Query(Translate(sql), pars);
					if ((m = Regex.Match(sql, @"^insert\s+(?:into\s+)?\[?(\w+)\]?", I)).Success)
						NumberIdentity(m.Groups[1].Value);
					return r;
				}
				catch (SqliteException e)
				{
					// The error text is SQLite's own message, so it does not match the message SQL
					// Server would give for the same fault.
					throw new SqlError(Regex.Replace(e.Message, @"\s+", " ").Trim());
				}
			}
		}

		/// <summary>The T-SQL forms of the project's SQL that SQLite lacks.</summary>
		public static string Translate(string sql)
		{
			sql = Regex.Replace(sql, @"(?<![\w'])N'", "'");
			sql = Regex.Replace(sql, @"\bisnull\s*\(", "ifnull(", I);
			sql = Regex.Replace(sql, @"\bobject_name\s*\(([^()]*)\)", "(select name from sysobjects where id=$1)", I);
			sql = Regex.Replace(sql, @"\bselect\s+([^\s=,()'*@]+)\s*=\s*([\w.]+)", "select $2 as $1", I);
			Match m = Regex.Match(sql, @"^\s*select\s+top\s+(\d+)\s+(.*?);?\s*$", I);
			if (m.Success)
			{
				sql = "select " + m.Groups[2].Value + " limit " + m.Groups[1].Value;
			}
			return sql;
		}

		Result Query(string sql, Dictionary<string, object> pars)
		{
			Result r = new Result();
			string verb = Regex.Match(sql, @"^\s*(\w+)").Groups[1].Value.ToLower();
			r.Command = verb == "insert" ? (byte)0xC3 : verb == "update" ? (byte)0xC5 : verb == "delete" ? (byte)0xC4 : (byte)0xC1;
			using (SqliteCommand cmd = Command(sql, pars))
			using (SqliteDataReader rd = cmd.ExecuteReader())
			{
				if (rd.FieldCount > 0)
				{
					r.Names = new List<string>();
					r.Types = new List<string>();
					r.Rows = new List<object[]>();
					for (int i = 0; i < rd.FieldCount; i++)
					{
						r.Names.Add(rd.GetName(i));
						r.Types.Add(rd.GetDataTypeName(i) ?? "");
					}
					while (rd.Read())
					{
						object[] row = new object[rd.FieldCount];
						for (int i = 0; i < row.Length; i++)
						{
							try { row[i] = rd.GetValue(i); }
							catch (Exception) { row[i] = rd.GetString(i); }
							if (row[i] == DBNull.Value) row[i] = null;
						}
						r.Rows.Add(row);
					}
					r.Count = r.Rows.Count;
				}
				else
				{
					r.Count = verb == "insert" || verb == "update" || verb == "delete" ? rd.RecordsAffected : -1;
				}
			}
			return r;
		}

		/// <summary>Numbers the new rows of a table with an IDENTITY column.</summary>
		void NumberIdentity(string table)
		{
			object[] idn;
			// Only rows whose identity column is still null get a number, so an explicit value in
			// an INSERT is kept. SQL Server rejects such a value unless IDENTITY_INSERT is on.
			if (!identities.TryGetValue(table.ToUpper(), out idn)) return;
			List<long> rows = new List<long>();
			using (SqliteCommand cmd = Command("select rowid from [" + table + "] where [" + idn[0] + "] is null order by rowid", null))
			using (SqliteDataReader rd = cmd.ExecuteReader())
			{
				while (rd.Read()) rows.Add(rd.GetInt64(0));
			}
			foreach (long rowid in rows)
			{
				Run("update [" + table + "] set [" + idn[0] + "]=@v where rowid=@r", P("@v", idn[1], "@r", rowid));
				idn[1] = (long)idn[1] + (long)idn[2];
			}
		}

		static List<string> SplitItems(string body)
		{
			List<string> items = new List<string>();
			int depth = 0, start = 0;
			for (int i = 0; i < body.Length; i++)
			{
				if (body[i] == '(') depth++;
				else if (body[i] == ')') depth--;
				else if (body[i] == ',' && depth == 0)
				{
					items.Add(body.Substring(start, i - start).Trim());
					start = i + 1;
				}
			}
			items.Add(body.Substring(start).Trim());
			return items;
		}

		Result CreateTable(string table, string body)
		{
			List<string> items = SplitItems(body);
			Dictionary<string, string> declared = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			Dictionary<string, string> computed = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string item in items)
			{
				Match m = Regex.Match(item, @"^\[?(\w+)\]?\s+(\w+(?:\s*\(\s*\d+\s*(?:,\s*\d+\s*)?\))?)", I);
				if (m.Success && !Regex.IsMatch(m.Groups[1].Value, "^(constraint|primary|unique|foreign|check)$", I))
					declared[m.Groups[1].Value] = m.Groups[2].Value;
			}
			object[] identity = null;
			StringBuilder ddl = new StringBuilder();
			foreach (string item in items)
			{
				string it = item;
				Match m = Regex.Match(it, @"^\[?(\w+)\]?\s+as\s+(.*)$", I);
				if (m.Success)
				{
					// 计算列：类型取表达式中各列类型的最高优先级
					string expr = m.Groups[2].Value.Trim();
					string type = "int";
					int best = int.MaxValue;
					foreach (KeyValuePair<string, string> c in declared)
					{
						int rank = Array.IndexOf(Precedence, Regex.Match(c.Value, @"^\w+").Value.ToLower());
						if (rank >= 0 && rank < best && Regex.IsMatch(expr, @"\b" + c.Key + @"\b", RegexOptions.IgnoreCase))
						{
							best = rank;
							type = c.Value;
						}
					}
					computed[m.Groups[1].Value] = expr;
					it = m.Groups[1].Value + " " + type + " AS (" + expr + ")";
				}
				else if ((m = Regex.Match(it, @"^\[?(\w+)\]?.*\bidentity\s*\(\s*(-?\d+)\s*,\s*(-?\d+)\s*\)", I)).Success)
				{
					// 标识列由插入后编号，SQLite 中先允许为空
					identity = new object[] { m.Groups[1].Value, long.Parse(m.Groups[2].Value), long.Parse(m.Groups[3].Value) };
					it = Regex.Replace(it, @"\bnot\s+null\b", "", I);
				}
				ddl.Append(ddl.Length == 0 ? "" : ", ").Append(it);
			}
			Run("create table [" + table + "] (" + ddl + ")", null);
			Match pk = Regex.Match(body, @"constraint\s+\[?(\w+)\]?\s+primary\s+key", I);
			Register(table, "U", pk.Success ? pk.Groups[1].Value : "PK_" + table, computed);
			if (identity != null)
			{
				identities[table.ToUpper()] = identity;
				Run("update syscolumns set status=128, isnullable=0 where id=@id and name=@n", P("@id", ObjectId(table), "@n", identity[0]));
			}
			return new Result();
		}

		object ObjectId(string name)
		{
			return Scalar("select id from sysobjects where name=@n and xtype in ('U','S')", P("@n", name));
		}

		/// <summary>Writes a table's rows into the catalog from SQLite's own description of it.</summary>
		void Register(string table, string xtype, string pkname, Dictionary<string, string> computed)
		{
			int id = nextId++;
			Run("insert into sysobjects (id, name, xtype, parent_obj) values (@id, @n, @x, 0)", P("@id", id, "@n", table, "@x", xtype));
			List<int> keys = new List<int>();
			int colid = 0;
			List<object[]> cols = new List<object[]>();
			using (SqliteCommand cmd = Command("pragma table_xinfo([" + table + "])", null))
			using (SqliteDataReader rd = cmd.ExecuteReader())
			{
				while (rd.Read())
				{
					cols.Add(new object[] { rd["name"], rd["type"], rd["notnull"], rd["dflt_value"], rd["pk"] });
				}
			}
			foreach (object[] c in cols)
			{
				colid++;
				string name = c[0].ToString();
				Match t = Regex.Match(c[1].ToString().ToLower(), @"^(\w+)\s*(?:\(\s*(\d+)\s*(?:,\s*(\d+)\s*)?\))?");
				string type = t.Groups[1].Value;
				int n = t.Groups[2].Success ? int.Parse(t.Groups[2].Value) : (type == "decimal" || type == "numeric" ? 18 : 1);
				bool pk = Convert.ToInt32(c[4]) > 0;
				if (pk) keys.Add(colid);
				int cdefault = 0;
				if (c[3] != null && c[3] != DBNull.Value)
				{
					cdefault = nextId++;
					Run("insert into sysobjects (id, name, xtype, parent_obj) values (@id, @n, 'D', @p)", P("@id", cdefault, "@n", "DF_" + table + "_" + name, "@p", id));
					Run("insert into syscomments (id, text) values (@id, @t)", P("@id", cdefault, "@t", "(" + c[3] + ")"));
				}
				int typeid;
				TypeIds.TryGetValue(type, out typeid);
				Run("insert into syscolumns (id, colid, name, xusertype, length, prec, status, iscomputed, isnullable, isoutparam, cdefault) "
					+ "values (@id, @colid, @n, @x, @len, @prec, 0, @comp, @null, 0, @def)",
					P("@id", id, "@colid", colid, "@n", name, "@x", typeid, "@len", Length(type, n), "@prec", Prec(type, n),
					"@comp", computed.ContainsKey(name) ? 1 : 0, "@null", Convert.ToInt32(c[2]) == 0 && !pk ? 1 : 0, "@def", cdefault));
				if (computed.ContainsKey(name))
					Run("insert into syscomments (id, text) values (@id, @t)", P("@id", id, "@t", "(" + computed[name] + ")"));
			}
			if (keys.Count > 0)
			{
				Run("insert into sysobjects (id, name, xtype, parent_obj) values (@id, @n, 'PK', @p)", P("@id", nextId++, "@n", pkname, "@p", id));
				Run("insert into sysindexes (id, indid, name) values (@id, 1, @n)", P("@id", id, "@n", pkname));
				foreach (int k in keys)
					Run("insert into sysindexkeys (id, indid, colid) values (@id, 1, @c)", P("@id", id, "@c", k));
			}
		}

		/// <summary>syscolumns.length: bytes, as SQL Server 2000 gives them.</summary>
		static int Length(string type, int n)
		{
			switch (type)
			{
				case "bigint": case "float": case "money": case "datetime": return 8;
				case "int": case "real": case "smallmoney": case "smalldatetime": return 4;
				case "smallint": return 2;
				case "tinyint": case "bit": return 1;
				case "decimal": case "numeric": return n <= 9 ? 5 : n <= 19 ? 9 : n <= 28 ? 13 : 17;
				case "nchar": case "nvarchar": return 2 * n;
				case "text": case "ntext": case "image": case "uniqueidentifier": return 16;
				case "sysname": return 256;
				default: return n;
			}
		}

		/// <summary>syscolumns.prec: digits for numbers, characters for strings.</summary>
		static int Prec(string type, int n)
		{
			switch (type)
			{
				case "bigint": case "money": return 19;
				case "int": case "smallmoney": return 10;
				case "smallint": return 5;
				case "tinyint": return 3;
				case "bit": return 1;
				case "float": return 53;
				case "real": return 24;
				case "datetime": return 23;
				case "smalldatetime": return 16;
				case "text": case "ntext": case "image": case "uniqueidentifier": return 0;
				case "sysname": return 128;
				default: return n;
			}
		}

		Result DropTable(string table)
		{
			object id = ObjectId(table);
			Run("drop table [" + table + "]", null);
			Dictionary<string, object> p = P("@id", id);
			Run("delete from syscomments where id=@id or id in (select id from sysobjects where parent_obj=@id)", p);
			Run("delete from sysobjects where id=@id or parent_obj=@id", p);
			foreach (string t in new string[] { "syscolumns", "sysproperties", "sysindexes", "sysindexkeys" })
				Run("delete from " + t + " where id=@id", p);
			identities.Remove(table.ToUpper());
			return new Result();
		}

		/// <summary>CREATE INDEX: catalog rows only. A clustered index takes indid 1, as on SQL
		/// Server 2000; a nonclustered one the next number from 2.</summary>
		Result CreateIndex(string name, string table, string columns, bool clustered)
		{
			object id = ObjectId(table);
			if (id == null) throw new SqlError("Cannot find the object '" + table + "'.");
			object indid = clustered ? 1 : Scalar("select ifnull(max(indid), 1) + 1 from sysindexes where id=@id", P("@id", id));
			Run("insert into sysindexes (id, indid, name) values (@id, @i, @n)", P("@id", id, "@i", indid, "@n", name));
			foreach (string c in columns.Split(','))
				Run("insert into sysindexkeys (id, indid, colid) select id, @i, colid from syscolumns where id=@id and name=@n",
					P("@id", id, "@i", indid, "@n", c.Trim().Trim('[', ']')));
			return new Result();
		}

		Result AddProperty(string table, string column, string value)
		{
			object id = ObjectId(table);
			object colid = Scalar("select colid from syscolumns where id=@id and name=@n", P("@id", id, "@n", column));
			if (id == null || colid == null) throw new SqlError("Object is invalid. Extended properties are not permitted on '" + table + "." + column + "'.");
			Run("insert into sysproperties (id, smallid, value) values (@id, @c, @v)", P("@id", id, "@c", colid, "@v", value));
			return new Result();
		}
		/// <summary>SET @a = expr, or SELECT @a = expr, @b = expr [FROM ...]: the last row's values go
		/// into the parameters.</summary>
		Result Assign(string list, string from, Dictionary<string, object> pars)
		{
			List<string> names = new List<string>();
			StringBuilder select = new StringBuilder();
			foreach (string item in SplitItems(list))
			{
				Match m = Regex.Match(item, @"^(@\w+)\s*=\s*(.*)$", RegexOptions.Singleline);
				names.Add(m.Groups[1].Value);
				select.Append(select.Length == 0 ? "select " : ", ").Append(m.Groups[2].Value);
			}
			Result r = Query(Translate(select + from), pars);
			if (r.Rows.Count > 0)
			{
				for (int i = 0; i < names.Count; i++) pars[names[i]] = r.Rows[r.Rows.Count - 1][i];
			}
			return new Result();
		}

		/// <summary>A stored procedure's body as statements, its missing parameters set to their
		/// defaults (or null); null when there is no such procedure.</summary>
		public List<string> Procedure(string name, Dictionary<string, object> pars)
		{
			string[] proc;
			lock (gate)
			{
				if (!procedures.TryGetValue(name, out proc)) return null;
			}
			foreach (string item in SplitItems(proc[0]))
			{
				Match m = Regex.Match(item, @"^(@\w+)[^=]*?(?:=\s*(\S+))?(?:\s+out(?:put)?)?\s*$", I);
				if (m.Success && !pars.ContainsKey(m.Groups[1].Value))
					pars[m.Groups[1].Value] = m.Groups[2].Success && m.Groups[2].Value.ToLower() != "null" ? m.Groups[2].Value.Trim('\'') : null;
			}
			string body = Regex.Replace(proc[1].Trim(), @"^begin\b(.*)\bend$", "$1", I);
			return Split(body);
		}

		/// <summary>Browse mode: the table of a single-table SELECT, its key, identity and computed
		/// columns, as COLMETADATA flags and the TABNAME and COLINFO tokens.</summary>
		public void Browse(Result r, string sql)
		{
			Match m = Regex.Match(sql, @"\bfrom\s+\[?(\w+)\]?", I);
			object id;
			lock (gate)
			{
				id = m.Success ? ObjectId(m.Groups[1].Value) : null;
			}
			if (id == null) return;
			r.Flags = new ushort[r.Names.Count];
			System.IO.MemoryStream info = new System.IO.MemoryStream();
			for (int i = 0; i < r.Names.Count; i++)
			{
				Result c;
				lock (gate)
				{
					c = Query("select c.status, c.iscomputed, c.isnullable, (select count(*) from sysindexkeys k where k.id=c.id and k.colid=c.colid) "
						+ "from syscolumns c where c.id=@id and c.name=@n", P("@id", id, "@n", r.Names[i]));
				}
				// COLINFO status: 0x04 expression, 0x08 key. Flags: 0x01 nullable, 0x08 updatable
				// (unknown), 0x10 identity, 0x20 computed; identity and computed columns are read-only.
				byte status = 0x04;
				r.Flags[i] = 0x08;
				if (c.Rows.Count > 0)
				{
					object[] row = c.Rows[0];
					bool identity = Convert.ToInt32(row[0]) == 128, comp = Convert.ToInt32(row[1]) == 1;
					status = (byte)(Convert.ToInt32(row[3]) > 0 ? 0x08 : 0);
					r.Flags[i] = (ushort)((Convert.ToInt32(row[2]) == 1 ? 0x01 : 0) | (identity ? 0x10 : 0) | (comp ? 0x20 : 0)
						| (identity || comp ? 0 : 0x08));
				}
				info.WriteByte((byte)(i + 1));
				info.WriteByte((byte)1);
				info.WriteByte(status);
			}
			byte[] name = Encoding.Unicode.GetBytes(m.Groups[1].Value);
			System.IO.MemoryStream b = new System.IO.MemoryStream();
			b.WriteByte(0xA4);
			b.Write(BitConverter.GetBytes((ushort)(1 + 2 + name.Length)), 0, 2);
			b.WriteByte(1);
			b.Write(BitConverter.GetBytes((ushort)m.Groups[1].Value.Length), 0, 2);
			b.Write(name, 0, name.Length);
			b.WriteByte(0xA5);
			b.Write(BitConverter.GetBytes((ushort)info.Length), 0, 2);
			info.WriteTo(b);
			r.Browse = b.ToArray();
		}
	}
}
