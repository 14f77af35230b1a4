/*
 * Checks rules that need no database. These cover settings encryption, parsing a connection string
 * into Cstrs, the Modification flag and the ShowTableFlag range. They also cover MCodes and
 * Tableinfo validation, the member templates and Java type mapping, and the Tools, MakeStr and
 * RollTitle helpers. Some of these are static state, such as UserSets and the MakeStr settings,
 * that later asserts in the same test rely on.
 */
using System;
using System.Data;
using System.IO;
using dalbeTia;
using DBAccess;
using Xunit;

namespace CodeBuilder.Tests
{
	public class RuleTests
	{
		[Fact]
		public void SettingsEncryption()
		{
			string cipher = UserAes.Encrypt("Data Source=.;User ID=sa", UserSets.PWD);
			Assert.NotEqual("Data Source=.;User ID=sa", cipher);
			Assert.Equal("Data Source=.;User ID=sa", UserAes.Decrypt(cipher, UserSets.PWD));
			// A wrong password gives null, not an exception; so does a null plaintext. An empty
			// ciphertext gives "".
			Assert.Null(UserAes.Decrypt(cipher, "wrong password"));
			Assert.Null(UserAes.Encrypt(null, UserSets.PWD));
			Assert.Equal("", UserAes.Decrypt("", UserSets.PWD));
		}

		[Fact]
		public void ConnectionStringFillsCstrs()
		{
			// Keys may come in any order, and a password containing "=" is kept whole as "a=b".
			UserSets.ConnectionString = "Password=a=b;Persist Security Info=True;User ID=sa;Initial Catalog=demo;Data Source=srv";
			Assert.Equal(new ConnectStr("sa", "a=b", "srv", "demo"), UserSets.Cstrs);
			// Modification is true once after a change and reads false on the next call.
			Assert.True(UserSets.Modification);
			Assert.False(UserSets.Modification);
			// A missing Data Source becomes "." and a missing password "".
			UserSets.ConnectionString = "User ID=u;Initial Catalog=d";
			Assert.Equal(new ConnectStr("u", "", ".", "d"), UserSets.Cstrs);
			UserSets.ConnectionString = null;
			Assert.Equal(new ConnectStr("", "", "", ""), UserSets.Cstrs);
			// After the null assignments Modification reads false, even though a non-null string
			// was set since the last read.
			UserSets.ConnectionString = null;
			Assert.False(UserSets.Modification);

			UserSets.ShowTableFlag = 2;
			Assert.Equal(2, UserSets.ShowTableFlag);
			// Values outside the accepted range, here 0 and 4, turn into 3.
			UserSets.ShowTableFlag = 0;
			Assert.Equal(3, UserSets.ShowTableFlag);
			UserSets.ShowTableFlag = 4;
			Assert.Equal(3, UserSets.ShowTableFlag);
		}

		[Fact]
		public void CheckValueRefusesIncompleteCodes()
		{
			// Builds codes with an empty column table and no DBSql, so only the names vary.
			Func<string, string, string, string, MCodes> codes = (t, e, c, n) =>
				new MCodes(t, e, "", c, "", n, "", true, true, true, true, new System.Collections.Hashtable(), null);
			Assert.False(codes(null, "E", "C", "N").CheckValue(false));
			Assert.False(codes("T", " ", "C", "N").CheckValue(false));
			Assert.False(codes("T", "E", "", "N").CheckValue(false));
			Assert.False(codes("T", "E", "C", null).CheckValue(false));
			// Equal entity and control names are refused.
			Assert.False(codes("T", "E", "E", "N").CheckValue(false));
			// Even four distinct, filled names fail here, with an empty column table and no DBSql.
			Assert.False(codes("T", "E", "C", "N").CheckValue(false));
		}

		[Fact]
		public void TableinfoRefusesBadValues()
		{
			Tableinfo ti = new Tableinfo();
			// Blank names, zero length and negative precision throw; zero precision is accepted
			// and names are trimmed.
			Assert.Throws<Exception>(() => ti.Name = "  ");
			Assert.Throws<Exception>(() => ti.Lens = 0);
			Assert.Throws<Exception>(() => ti.Precision = -1);
			ti.Precision = 0;
			ti.Name = " id ";
			Assert.Equal("id", ti.Name);
		}

		static Tableinfo Info(string cname, string remark)
		{
			// The remark and cname go to FieldSay in that order; the column is always OrderID.
			return new Tableinfo("OrderID", false, true, false, "int", 4, 10, new FieldSay(remark, cname), true, new SearchInfos());
		}

		[Fact]
		public void MemberTemplates()
		{
			AutoCode ac = new AutoCode();
			DataColumn dc = new DataColumn("OrderID", typeof(int));
			// The fourth argument is the indent: 2 gives two spaces before each line, while -1 and
			// 0 give none. The comment shows cname followed by the remark in brackets, or the
			// remark alone when cname is empty.
			Assert.Equal("\r\n  /// <summary>\r\n  /// 编号(主键)\r\n  /// </summary>\r\n  private System.Int32 orderid_field;//编号(主键)",
				ac.VariableTemplate(dc, cLanguages.CS, false, 2, Info("编号", "主键")));
			Assert.Equal("\r\n/**\r\n * 主键\r\n */\r\nprivate java.lang.Long orderid;//主键",
				ac.VariableTemplate(dc, cLanguages.Java, false, -1, Info("", "主键")));
			Assert.EndsWith("private System.Int32 orderid_field;", ac.VariableTemplate(dc, cLanguages.CS, false, 0, Info("", "")));
			// A null column gives an empty string.
			Assert.Equal("", ac.VariableTemplate(null, cLanguages.CS, false, 0, Info("", "")));

			string cs = ac.AttributeTemplate(dc, cLanguages.CS, false, 0, Info("编号", ""));
			Assert.Contains("public System.Int32 Orderid_Property//编号(属性)", cs);
			Assert.Contains("return this.orderid_field;", cs);
			Assert.Contains("this.orderid_field=value;", cs);
			// With both set, the property summary reads cname, then 属性, then the remark in
			// brackets.
			Assert.Contains("/// 编号属性(主键)", ac.AttributeTemplate(dc, cLanguages.CS, false, 0, Info("编号", "主键")));
			string java = ac.AttributeTemplate(dc, cLanguages.Java, false, 0, Info("", "主键"));
			Assert.Contains("public java.lang.Long getOrderid()//主键(属性)(读取)", java);
			Assert.Contains("public void setOrderid(java.lang.Long orderid)//主键(属性)(写入)", java);
			Assert.Contains("this.orderid=orderid;", java);

			// With the flag false an int gives the primitive long. With it true boxed types come
			// back, so short gives java.lang.Integer.
			Assert.Equal("long", ac.ConvertToJava(typeof(int), false));
			Assert.Equal("java.lang.Integer", ac.ConvertToJava(typeof(short), true));
			Assert.Equal("java.util.Date", ac.ConvertToJava(typeof(DateTime), true));
			Assert.Equal("java.lang.Boolean", ac.ConvertToJava(typeof(bool), true));
		}

		[Fact]
		public void ToolsHelpers()
		{
			Assert.Equal("星期日", Tools.GetDayOfWeek(new DateTime(2008, 5, 4)));
			// The date string is trimmed before parsing, and an unparsable one gives "".
			Assert.Equal("星期一", Tools.GetDayOfWeek(" 2008-05-05 "));
			Assert.Equal("", Tools.GetDayOfWeek("not a date"));
			// 1984 gives the rat and 2004 the monkey; year 11 gives null.
			Assert.Equal("鼠", Tools.GetAnimal(1984));
			Assert.Equal("猴", Tools.GetAnimal(new DateTime(2004, 1, 1)));
			Assert.Null(Tools.GetAnimal(11));
			Assert.True(Tools.IsNull(null, true));
			// Whitespace counts as empty only when the second argument is true.
			Assert.True(Tools.IsNull("  ", true));
			Assert.False(Tools.IsNull("  ", false));
			Assert.True(Tools.IsDate("2008-02-29"));
			Assert.False(Tools.IsDate("2007-02-29"));
			Assert.Equal("ababab", Tools.FillStr(3, "ab"));
			// A count of 0 with null text gives a single space.
			Assert.Equal(" ", Tools.FillStr(0, null));
			// Every character of the first argument is a separator; empty separators give null.
			Assert.Equal(new string[] { "a", "b", "c" }, Tools.SplitStr(",;", "a,b;c"));
			Assert.Null(Tools.SplitStr("", "a"));
			Assert.Matches(@"^\d+天\d+时\d+分\d+秒$", Tools.GetWindowTimes());

			string dir = Ui.Temp();
			// With the first flag, one trailing backslash is added. Without the flags, trailing
			// backslashes are stripped. A missing folder with both flags gives "".
			Assert.Equal(dir + "\\", Tools.Addstr(dir, true, true));
			Assert.Equal(dir, Tools.Addstr(dir + "\\\\", false, false));
			Assert.Equal("", Tools.Addstr(dir + "/missing", true, true));
			Assert.True(Tools.MkDir(dir + "/a/b", false, true));
			Assert.True(Directory.Exists(dir + "/a/b"));
			Assert.False(Tools.MkDir(" ", false, true));
			Assert.True(Tools.WriteTxt(dir + "/a/b/x.txt", "text", false, true));
			// WriteTxt appends a newline after the text.
			Assert.Equal("text" + Environment.NewLine, File.ReadAllText(dir + "/a/b/x.txt"));
			// A missing folder gives false when the last argument is true and throws when it is
			// false.
			Assert.False(Tools.WriteTxt(dir + "/missing/x.txt", "text", false, true));
			Assert.ThrowsAny<Exception>(() => Tools.WriteTxt(dir + "/missing/x.txt", "text", false, false));
		}

		[Fact]
		public void MakeStrAndRollTitle()
		{
			MakeStr.NStr = "-";
			MakeStr.StrNum = 2;
			MakeStr.NStrnum = 2;
			MakeStr.Step = 3;
			// GetStrings(false) gives StrNum copies, here 2. Each true call adds Step more: 2 + 3
			// = 5, then 5 + 3 = 8.
			Assert.Equal("--", MakeStr.GetStrings(false));
			Assert.Equal("-----", MakeStr.GetStrings(true));
			Assert.Equal("--------", MakeStr.GetStrings(true));
			Assert.Throws<Exception>(() => MakeStr.NStr = "");
			Assert.Throws<Exception>(() => MakeStr.StrNum = 0);
			// NStrnum rejects 1 though 2 was accepted.
			Assert.Throws<Exception>(() => MakeStr.NStrnum = 1);
			Assert.Throws<Exception>(() => MakeStr.Step = 0);
			// With 0, " hELLO" is trimmed and becomes "Hello". A count past the length upper-cases
			// all of "abc", and a blank string throws.
			Assert.Equal("Hello", MakeStr.UPStr(" hELLO", 0));
			Assert.Equal("ABC", MakeStr.UPStr("abc", 5));
			Assert.Throws<Exception>(() => MakeStr.UPStr(" ", 1));
			// Delstr keeps the text after the last separator, and returns text without one
			// unchanged.
			Assert.Equal("c", MakeStr.Delstr("a.b.c", "."));
			Assert.Equal("c", MakeStr.Delstr("a::b::c", "::"));
			Assert.Equal("abc", MakeStr.Delstr("abc", "."));
			Assert.Equal("xyxy", MakeStr.GetStr("xy", 2));
			Assert.Equal("", MakeStr.GetStr("xy", 0));
			Assert.Throws<Exception>(() => MakeStr.GetStr(null, 1));

			// Successive calls give "", "a", "ab", then "" again; without text, GetStr returns
			// null.
			RollTitle roll = new RollTitle("ab");
			Assert.Equal("", roll.GetStr());
			Assert.Equal("a", roll.GetStr());
			Assert.Equal("ab", roll.GetStr());
			Assert.Equal("", roll.GetStr());
			Assert.Equal("", roll.GetStr());
			Assert.Null(new RollTitle().GetStr());
		}
	}
}
