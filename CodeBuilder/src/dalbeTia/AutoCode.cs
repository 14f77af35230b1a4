/*
 * Generates source text from SQL Server table metadata. Static helpers read column facts through a
 * DBSql connection, and instance methods turn them into a C# or Java entity class, a C#
 * data-access class, or iBATIS SQL-map XML. The generators read a Hashtable of Tableinfo from
 * mc.tablestruct, keyed by upper-cased column name; that is the same shape GetSqlServerTableInfo
 * builds. GetSqlServerTableColumns supplies the column order and CLR types. MC must hold a checked
 * MCodes before any Make method runs. All output is built by string concatenation, with
 * indentation given as a count to MakeStr.GetStr.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Windows.Forms;
using DBAccess;

namespace dalbeTia
{
    /// <summary>
    /// 代码自动生成类
    /// </summary>
    public class AutoCode
    {
        /// <summary>
        /// The indentation unit. Every indent in the generated text is this single space handed to
        /// MakeStr.GetStr together with a count, for example 6 for class members and 10 for
        /// constructor bodies.
        /// </summary>
        private const string ter = " ";
        /// <summary>
        /// Placed before each emitted line rather than after it. So every fragment the templates
        /// return begins with a line break, and fragments can simply be appended one after another.
        /// </summary>
        private const string enter = "\r\n";

        /// <summary>
        /// 有没有索引，一般是判断是不是表，因：视图也有索引(可能性是有聚集索引)
        /// true：表示有    false：表示没有或者不存在…
        /// </summary>
        /// <param name="cn"></param>
        /// <param name="tablename"></param>
        /// <param name="del"></param>
        /// <returns></returns>
        public static bool HasIndexs(DBSql cn, string tablename, bool del)
        {
            // The DataSet is declared outside the try so that the finally block can dispose it
            // whether the query succeeds or throws. There is no catch, so every exception raised
            // here reaches the caller.
            DataSet ds = null;
            try
            {
                // The preconditions are checked in order: a null connection object is tested
                // first, then a null or blank name. Both raise exceptions that go straight to the
                // caller.
                if (cn == null) throw new Exception("自定义的数据库操作对象未实例化！");
                if(tablename == null || tablename.Trim() == "") throw new Exception("要检索的数据表名不可为空！");
                tablename = tablename.Trim();
                // Opens only when the connection is not already open. The finally block closes it
                // in every case, so a connection the caller had open is closed when this method
                // returns.
                if (!cn.EasyConnectionState() && !cn.Open(false)) throw new Exception("未能与指定的数据库建立连接！");
                // Counts sysobjects rows of type PK whose parent is the object with this name. The
                // result therefore reflects primary-key constraints only: a table with a primary
                // key gives 1 and true, while a view or a keyless table gives 0 and false. If no
                // object has the name, the subquery yields NULL, nothing matches, and the result
                // is false.
                ds = cn.GetDataSet("SELECT isnull(count(*),0) FROM sysobjects where xtype='PK' and parent_obj=(select id from sysobjects where name='" + tablename.Replace("'", "''") + "')", false);
                // count(*) always yields one row when the query runs. This branch therefore covers
                // only an absent or empty result set from GetDataSet, not a table name that does
                // not exist.
                if (ds == null || ds.Tables.Count < 1 || ds.Tables[0].Rows.Count < 1 || ds.Tables[0].Rows[0][0] == DBNull.Value)
                    throw new Exception("查询的表在数据库中不存在！");
                // Any count of 1 or more means true. For example, "1" parses to 1, and 1 > 0.
                return int.Parse(ds.Tables[0].Rows[0][0].ToString()) > 0;
            }
            finally
            {
                if (ds != null) ds.Dispose();
                ds = null;
                if (cn != null) cn.Close(false);
                if (del) cn = null;
            }
        }

        /// <summary>
        ///  得到表的信息
        /// </summary>
        /// <param name="cn">数据库访问对象</param>
        /// <param name="tablename">表名</param>
        /// <param name="del">要不要清除</param>
        /// <returns>表的结构集合</returns>
        public static Hashtable GetSqlServerTableInfo(DBSql cn,string tablename, bool del)
        {
            // These locals live outside the try so that the finally block can release the DataSet
            // and clear the references on every exit path, including the early null returns inside
            // the loop.
            Hashtable ht = null;
            string ver = null;
            string sql = null;
            DataSet ds = null;
            int rc;
            DataRow dr = null;

            try
            {
                // A null name, a blank name and a null connection object each throw. There is no
                // catch here, so these exceptions reach the caller rather than turning into a null
                // result.
                if (tablename == null) throw new Exception("要生成的表名为null！");
                if (tablename.Trim() == "") throw new Exception("要生成的表名为空！");
                if (cn == null) throw new Exception("数据库操作对象为空！");
                // The connection is opened only when it is closed. An open failure throws, and the
                // finally block closes the connection afterwards either way.
                if (!cn.EasyConnectionState() && !cn.Open(false))
                {
                    cn = null;
                    throw new Exception("与数据库建立连接失败！");
                }
                // The product version string is reduced to its major number. For example,
                // "8.00.2039" becomes "8" and takes the first query, while "7.00.623" becomes "7"
                // and takes the second. A version with no dot, or a non-numeric prefix, raises an
                // exception.
                ver = cn.GetSqlServerVersion;
                if(ver == null) throw new Exception("获取SQL SERVER数据库版本错误！");
                ver = ver.Trim();
                if (ver == "") throw new Exception("获取SQL SERVER数据库版本错误！");
                if (ver.IndexOf(".") == -1) throw new Exception("获取SQL SERVER数据库版本错误！");
                ver = ver.Substring(0, ver.IndexOf("."));
                if (int.Parse(ver) >= 8)//2000或者更高
                {
                    // The loop reads columns by position, so the select order is part of the
                    // contract. Position 1 is the name, 2 the type, 3 the length, 4 the precision,
                    // 5 the description, 7 the identity flag (status 0x80), 8 the computed flag, 9
                    // nullability and 11 the primary-key flag. Positions 0 and 6 are never read,
                    // and position 10 is only checked for null. A column is flagged as primary key
                    // when it belongs to an index whose name matches a PK constraint.
                    sql = "select "
                        + "object_name(c.id) as 表名,"
                        + "c.name as 字段名 ,"
                        + "t.name 数据类型 ,"
                        + "c.length 长度 ,"
                        + "c.prec as 精度 ,"
                        + "p.value as 字段说明 ,"
                        + "m.text as 默认值 ,"
                        + "case when c.status=0x80 then 1 else 0 end 标识 ,"
                        + "c.iscomputed 是否已计算该列的标志,"
                        + "c.isnullable 是否允许空值 ,"
                        + "c.isoutparam 是否输出参数, "
                        + "case when c.name in (select 主键=a.name FROM syscolumns a "
                        + " inner join sysobjects b on a.id=b.id and b.name<>'dtproperties' "
                        + " where exists(SELECT 1 FROM sysobjects where xtype='PK' and name in ( SELECT name FROM sysindexes WHERE id = a.id AND indid in"
                        + "(SELECT indid FROM sysindexkeys WHERE id = a.id AND colid=a.colid))) "
                        + " and b.name=object_name(c.id)) then 1 else 0 end as 是否主键 "
                        + "from syscolumns c "
                        + "inner join systypes t on c.xusertype=t.xusertype "
                     + "left join sysproperties p on c.id=p.id and c.colid = p.smallid "
                     + "left join syscomments m on c.cdefault=m.id "
                     + "where object_name(c.id)='" + tablename.Replace("'", "''") + "'";
                }
                else//2000之前的
                {
                    // Keeps the same column positions as the other query, but selects a literal
                    // null for the description because sysproperties is not joined. Every remark
                    // built from this query is therefore the empty string, since DBNull converts
                    // to "".
                    sql = "select object_name(c.id) as 表名,"
                     + "c.name as 字段名 ,"
                     + "t.name 数据类型 ,"
                     + "c.length 长度 ,"
                     + "c.prec as 精度 ,"
                     + "null as 字段说明 ,"
                     + "m.text as 默认值 ,"
                     + "case when c.status=0x80 then 1 else 0 end 标识 ,"
                     + "c.iscomputed 是否已计算该列的标志,"
                     + "c.isnullable 是否允许空值 ,"
                     + "c.isoutparam 是否输出参数, "
                        + "case when c.name in (select 主键=a.name FROM syscolumns a "
                        + " inner join sysobjects b on a.id=b.id and b.name<>'dtproperties' "
                        + " where exists(SELECT 1 FROM sysobjects where xtype='PK' and name in ( SELECT name FROM sysindexes WHERE id = a.id AND indid in"
                        + "(SELECT indid FROM sysindexkeys WHERE id = a.id AND colid=a.colid))) "
                        + " and b.name=object_name(c.id)) then 1 else 0 end as 是否主键 "
                     + "from syscolumns c "
                     + "inner join systypes t on c.xusertype=t.xusertype "
                     + "left join syscomments m on c.cdefault=m.id "
                     + "where object_name(c.id)='" + tablename.Replace("'", "''") + "'";
                }
                // An unknown table name or an empty result throws rather than returning null.
                // Single quotes in the name were doubled when the name was placed in the where
                // clause.
                ds = cn.GetDataSet(sql, false);
                if (ds == null) throw new Exception("获取表架构信息失败，可能的原因：数据集为空！");
                if (ds.Tables.Count == 0) throw new Exception("获取表架构信息失败，可能的原因：数据集中没有表！");
                if (ds.Tables[0].Rows.Count == 0) throw new Exception("获取表架构信息失败，可能的原因：数据集中没有数据！");
                ht = new Hashtable();
                if (ht == null) throw new Exception("获取表架构信息失败，可能的原因：实例化哈希表失败！");
                ht.Clear();
                // The two struct locals are reused for every row. Each of their fields is
                // reassigned before every Tableinfo is built, so no value leaks from one column
                // into the next.
                rc = ds.Tables[0].Rows.Count;
                FieldSay say;
                SearchInfos infos;
                for (int i = 0; i < rc; i++)
                {
                    dr = ds.Tables[0].Rows[i];
                    if(dr != null)
                    {
                        if(dr == null) return null;
                        // A null in any required position aborts the whole call with null instead
                        // of skipping the row. The caller therefore receives either every column
                        // of the table or nothing.
                        if(dr[1] == DBNull.Value) return null;
                        if(dr[2] == DBNull.Value) return null;
                        if(dr[3] == DBNull.Value) return null;
                        if(dr[7] == DBNull.Value) return null;
                        if(dr[8] == DBNull.Value) return null;
                        if(dr[9] == DBNull.Value) return null;
                        if(dr[10] == DBNull.Value) return null;
                        if(dr[11] == DBNull.Value) return null;
                        // The Chinese name is always left empty here. Only the database
                        // description reaches the remark, and it is "" when the column has none.
                        say.cname = "";
                        say.remark = dr[5].ToString().Trim();
                        // Primary-key columns become the delete, select and update parameters. The
                        // generators later use exactly these columns to build their where clauses.
                        infos.deleteparameter = dr[11].ToString().Trim() == "1";
                        // A column is insertable only when it is not an identity and its computed
                        // flag is "0". For example, an identity key gives "1" and "0", so it is
                        // false. A plain column gives "0" and "0", so it is true. A computed
                        // column gives "0" and "1", so it is false.
                        infos.insertshow = !(dr[7].ToString().Trim() == "1") && !(dr[8].ToString().Trim() !="0");
                        infos.selectparameter = dr[11].ToString().Trim() =="1";
                        // Every column is marked selectable, so the select lists built from this
                        // table contain all of its columns.
                        infos.selectshow = true;
                        infos.updateparameter = dr[11].ToString().Trim() == "1";
                        infos.updateshow = !(dr[7].ToString().Trim() == "1") && !(dr[8].ToString().Trim() != "0");
                        // A null precision becomes 0. The length is parsed in both branches, so a
                        // non-numeric length raises a FormatException to the caller.
                        if (dr[4] == DBNull.Value)
                        {
                            // The key is the trimmed, upper-cased column name, while Tableinfo
                            // keeps the original casing. Two columns that differ only by case
                            // would share one entry. The arguments are the name, nullability,
                            // identity flag, computed flag, type name, length, precision, remarks,
                            // primary-key flag and the search flags.
                            ht[dr[1].ToString().ToUpper().Trim()] = new Tableinfo(dr[1].ToString().Trim(), //名称
                                                    dr[9].ToString().Trim() == "1",
                                                    dr[7].ToString().Trim() == "1",//是否标识列
                                                    dr[8].ToString().Trim() != "0",
                                                    dr[2].ToString().Trim(),//类型
                                                    int.Parse(dr[3].ToString().Trim()),//长度
                                                    0,//精度
                                                    say,//中文备注信息
                                                    dr[11].ToString().Trim() == "1",
                                                    infos);//信息集合
                        }
                        else
                        {
                            ht[dr[1].ToString().ToUpper().Trim()] = new Tableinfo(dr[1].ToString().Trim(), //名称
                                                    dr[9].ToString().Trim()=="1",
                                                    dr[7].ToString().Trim()=="1",//是否标识列
                                                    dr[8].ToString().Trim() != "0",
                                                    dr[2].ToString().Trim(),//类型
                                                    int.Parse(dr[3].ToString().Trim()),//长度
                                                    int.Parse(dr[4].ToString().Trim()),//精度
                                                    say,//中文备注信息
                                                    dr[11].ToString().Trim() == "1",
                                                    infos);//信息集合
                        }
                    }
                }
                if (ht.Count == 0) return null;
                return ht;
            }
            finally
            {
                // The connection is closed even on success. The return expression was evaluated
                // before this block runs, so setting ht to null below does not change the
                // Hashtable the caller receives.
                if (cn != null) cn.Close(false);
                if (del) cn = null;
                if (ds != null) ds.Dispose();
                ds = null;
                ht = null;
                dr = null;
            }
        }

        /// <summary>
        /// 得到数据表中的字段结构信息
        /// </summary>
        /// <param name="cn">数据库操作对象</param>
        /// <param name="tablename">数据表</param>
        /// <param name="del">是否删除数据库操作对象</param>
        /// <returns></returns>
        public static DataColumnCollection GetSqlServerTableColumns(DBSql cn, string tablename, bool del)
        {
            // Returns the schema of the table as a DataColumnCollection, in table order and with
            // CLR data types. The generators rely on this both for the order of their output and
            // for type names.
            DataSet ds = null;
            try
            {
                // These checks match GetSqlServerTableInfo: a null or blank name, or a null
                // connection object, throws to the caller.
                if (tablename == null) throw new Exception("要生成的表名为null！");
                if (tablename.Trim() == "") throw new Exception("要生成的表名为空！");
                if (cn == null) throw new Exception("数据库操作对象为空！");
                if (!cn.EasyConnectionState() && !cn.Open(false))
                {
                    cn = null;
                    throw new Exception("与数据库建立连接失败！");
                }
                // "top 0" fetches no rows but a full schema. Each DataColumn therefore carries the
                // column name and its mapped CLR type, for example int as System.Int32, varchar as
                // System.String and datetime as System.DateTime.
                ds = cn.GetDataSet("select top 0 * from " + tablename, false);
                // A missing table set or a table without columns returns null. Callers treat null
                // the same as an empty collection and stop generating.
                if (ds == null || ds.Tables.Count < 1 || ds.Tables[0].Columns.Count < 1)
                {
                    return null;
                }
                return ds.Tables[0].Columns;
            }
            finally
            {
                if (ds != null) ds.Dispose();
                ds = null;
                // The connection is closed here, so a caller that opened it just before this call,
                // as MakeEntityCode does, finds it closed afterwards.
                if (cn != null) cn.Close(false);
                if (del) cn = null;
            }
        }
        

        /// <summary>
        /// A banner that is appended to the comments of every generated class. DateTime.Now is read
        /// once, when this AutoCode instance is created, so all output from one instance carries
        /// the same time.
        /// </summary>
        private string copyrights = "欢迎使用 ybhzf代码自动生成器 OICQ:000000000 生成时间：" 
                                    + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "！";
        /// <summary>
        /// Placed on both sides of attribute values and generated string literals, for example
        /// around obj in the param tag and around the SQL text in CFunctionTemplate.
        /// </summary>
        private string mh = Convert.ToString(Convert.ToChar(34));
        /// <summary>
        /// Backing field for MC. It stays null after the parameterless constructor until MC is
        /// assigned, and every Make method reads it directly.
        /// </summary>
        private MCodes mc = null;

        /// <summary>
        /// 代码生成信息类，为属性赋值前必须先进行检查！！！
        /// </summary>
        public MCodes MC
        {
            get
            {
                return mc;
            }
            set
            {
                // Only a value whose CheckValue(true) passes is stored. On failure an exception is
                // thrown and the previous value is kept. Assigning null raises a
                // NullReferenceException from the call itself.
                if (!value.CheckValue(true))//检查失败
                {
                    throw new Exception("结构信息不完全！");
                }
                else
                    mc = value;
            }
        }
        /// <summary>
        /// Leaves mc null. MC must be assigned before any Make method runs. MakeEntityCode calls
        /// mc.CheckValue outside its try block, so without mc it throws to the caller, while the
        /// other Make methods catch the error and return "".
        /// </summary>
        public AutoCode()
        {
           
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="mc">代码生成信息对象</param>
        public AutoCode(MCodes mc)
        {
            // Assigns through the property so that the same CheckValue validation applies to
            // constructor input.
            MC = mc;
        }
        /// <summary>
        /// 转换cs类型到java类型
        /// </summary>
        /// <param name="lx">CS类型</param>
        /// <param name="fullname">true 获取全名 false 不获取全名</param>
        /// <returns>java类型名称</returns>
        public string ConvertToJava(Type lx, bool fullname)
        {
            // Matches each type exactly, so only the listed CLR types map. For example,
            // System.Int32 gives "long" for the short form and "java.lang.Long" for the full form.
            // Any other type falls through to null, which becomes empty text when the callers
            // concatenate it into a declaration.
            try
            {
                if(!fullname)
                {
                    if(lx == typeof(string)) return "String";
                    if(lx == typeof(Int16)) return "int";
                    if(lx == typeof(Int32)) return "long";
                    if(lx == typeof(Int64)) return "long";
                    if(lx == typeof(byte)) return "byte";
                    if(lx == typeof(byte[])) return "byte[]";
                    if(lx == typeof(object)) return "Object";
                    if(lx == typeof(decimal)) return "Double";
                    if(lx == typeof(DateTime)) return "Date";
                    if(lx == typeof(bool)) return "boolean";
                    if(lx == typeof(double)) return "double";
                    if(lx == typeof(float)) return "float";
                    if(lx == typeof(Guid)) return "String";
                }
                else
                {
                    if(lx == typeof(string)) return "java.lang.String";
                    if(lx == typeof(Int16)) return "java.lang.Integer";
                    if(lx == typeof(Int32)) return "java.lang.Long";
                    if(lx == typeof(Int64)) return "java.lang.Long";
                    if(lx == typeof(byte)) return "java.lang.Byte";
                    if(lx == typeof(byte[])) return "java.lang.Byte[]";
                    if(lx == typeof(object)) return "java.lang.Object";
                    if(lx == typeof(decimal)) return "java.lang.Double";
                    if(lx == typeof(DateTime)) return "java.util.Date";
                    if(lx == typeof(bool)) return "java.lang.Boolean";
                    if(lx == typeof(double)) return "java.lang.Double";
                    if(lx == typeof(float)) return "java.lang.Float";
                    if(lx == typeof(Guid)) return "java.lang.String";
                }
                // Any other type gives null.
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
        
        /// <summary>
        /// 生成变量申明模版
        /// </summary>
        /// <param name="dc">架构</param>
        /// <param name="cl">编程语言</param>
        /// <param name="del">是否删除架构</param>
        /// <param name="retract">缩进</param>
        /// <param name="ti">表的属性</param>
        /// <returns>写好的代码</returns>
        public string VariableTemplate(DataColumn dc, cLanguages cl,bool del, int retract, Tableinfo ti)
        {
            // Slot 0 holds the C# field name, slot 5 the Java field name, slots 1 and 2 the
            // Chinese name and remark, slot 3 the combined label, and slot 4 the output being
            // built.
            string[] strs = new string[6];
            try
            {
                // A null column or null table info yields "" so that the caller's concatenation
                // still works. A negative indent is clamped to 0.
                if(dc == null || ti == null) return "";
                if(retract <0) retract = 0;
                // The C# field is the lower-cased column name plus "_field", while Java uses the
                // bare lower-cased name. For example, "UserName" gives "username_field" and
                // "username". AttributeTemplate derives the same names, so its accessors refer to
                // these fields.
                strs[0] = dc.ColumnName.ToLower().Trim() + "_field";
                strs[5] = dc.ColumnName.ToLower().Trim();
                // The label combines both texts when both exist. For example, the name 用户 with the
                // remark 登录名 gives "用户(登录名)". With only one of them present, that one is used
                // alone, and with neither the label is "".
                strs[1]= ti.Remarks.cname == null || ti.Remarks.cname == "" ? "" : ti.Remarks.cname.Trim();
                strs[2] = ti.Remarks.remark == null || ti.Remarks.remark == "" ? "" : ti.Remarks.remark.Trim();
                if(strs[2] != "" && strs[2] !=null)
                {
                    if(strs[1] != "" && strs[1] !=null)
                    {
                        strs[3] = strs[1] + "(" + strs[2] + ")";
                    }
                    else
                    {
                        strs[3] = strs[2];
                    }
                }
                else
                {
                    strs[3] = strs[1];
                }
                switch (cl)
                {
                    case cLanguages.CS:
                        // The summary block is written even when the label is empty, which leaves
                        // a bare "///" line. Only the trailing line comment on the declaration
                        // depends on a non-empty label.
                        strs[4] = enter + MakeStr.GetStr(ter, retract) + "/// <summary>";
                        strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract) + "/// " + strs[3];
                        strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract) + "/// </summary>";
                        if(strs[3] != null && strs[3] != "")
                            strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract) + "private " + dc.DataType.ToString().Trim() + " " + strs[0] + ";" + "//" + strs[3];
                        else
                            strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract) + "private " + dc.DataType.ToString().Trim() + " " + strs[0] + ";";
                        break;
                    case cLanguages.Java:
                        strs[4] = enter + MakeStr.GetStr(ter, retract) + "/**";
                        strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract) + " * " + strs[3];
                        strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract) + " */";
                        if(strs[3] != null && strs[3] != "")
                            strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract) + "private " + ConvertToJava(dc.DataType,true) + " " + strs[5] + ";" + "//" + strs[3];
                        else
                            strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract) + "private " + ConvertToJava(dc.DataType,true) + " " + strs[5] + ";";
                        break;
                    // Any language other than CS and Java produces no code.
                    default:
                        return "";
                }
                return strs[4];
            }
            finally
            {
                strs = null;
                // The finally block runs after the return value has been built. Disposing the
                // column when del is true therefore does not alter the text that was just
                // returned.
                if (del)
                {
                    if (dc != null) dc.Dispose(); dc = null;
                    ti = null;
                }
            }
        }

        /// <summary>
        /// 生成属性模版
        /// </summary>
        /// <param name="dc">数据架构</param>
        /// <param name="cl">编程语言</param>
        /// <param name="del">是否删除架构</param>
        /// <param name="retract">缩进</param>
        /// <param name="ti">表的属性</param>
        /// <returns></returns>
        public string AttributeTemplate(DataColumn dc, cLanguages cl, bool del, int retract, Tableinfo ti)
        {
            // Slot 0 holds the C# property name, slot 6 the name stem used for Java get and set,
            // slots 5 and 7 the field names, slot 3 the label and slot 4 the output.
            string[] strs = new string[8];
            try
            {
                if (dc == null || ti == null) return "";
                if (retract < 0) retract = 0;
                // The C# property is MakeStr.UPStr of the column name plus "_Property".
                // MakeCortrolCodeCS reads this same member name on the entity object when it fills
                // SqlParameters.
                strs[0] = MakeStr.UPStr(dc.ColumnName.Trim(), 1) + "_Property";
                strs[6] = MakeStr.UPStr(dc.ColumnName.Trim(), 1); 
                strs[1] = ti.Remarks.cname == null || ti.Remarks.cname == "" ? "" : ti.Remarks.cname.Trim(); ;
                strs[2] = ti.Remarks.remark == null || ti.Remarks.remark == "" ? "" : ti.Remarks.remark.Trim(); 
                // The label always carries the 属性 marker. Both texts give "name属性(remark)", a
                // remark alone gives "remark(属性)", a name alone gives "name(属性)", and neither
                // gives "".
                if(strs[2] != "" && strs[2] !=null)
                {
                    if(strs[1] != "" && strs[1] !=null)
                    {
                        strs[3] = strs[1] + "属性(" + strs[2] + ")";
                    }
                    else
                    {
                        strs[3] = strs[2] + "(属性)";
                    }
                }
                else
                {
                    if(strs[1] != "" && strs[1] !=null)
                    {
                        strs[3] = strs[1] + "(属性)";
                    }
                    else
                    {
                        strs[3] = strs[1];
                    }
                }
                // These are the same field names VariableTemplate emits, so the getter and setter
                // generated here read and write the fields declared there.
                strs[5] = dc.ColumnName.ToLower().Trim() + "_field";
                strs[7] = dc.ColumnName.ToLower().Trim();
                switch (cl)
                {
                    case cLanguages.CS:
                        // The nesting is fixed relative to retract. With retract 6, the
                        // declaration sits at 6, the property braces at 8, get and set at 10,
                        // their braces at 12 and the statements at 14.
                        strs[4] = enter + MakeStr.GetStr(ter, retract) + "/// <summary>";
                        strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract) + "/// " + strs[3];
                        strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract) + "/// </summary>";
                        if(strs[3] == null || strs[3] == "")
                            strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract) + "public " + dc.DataType.ToString().Trim() + " " 
                                        + strs[0];
                        else
                            strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract) + "public " + dc.DataType.ToString().Trim() + " "
                                        + strs[0] + "//" + strs[3];
                        strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract + 2) + "{";
                        strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract + 4) + "get";
                        strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract + 6) + "{";
                        strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract + 8) + "return this." + strs[5] + ";";
                        strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract + 6) + "}";
                        strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract + 4) + "set";
                        strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract + 6) + "{";
                        strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract + 8) + "this." + strs[5] + "=value;";
                        strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract + 6) + "}";
                        strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract + 2) + "}";
                        break;
                    case cLanguages.Java:
                        // Java gets a getter followed by a setter, each with its own doc comment.
                        // The label is suffixed 读取 for the getter and 写入 for the setter, and the
                        // suffix is dropped when the label is blank.
                        strs[4] = enter + MakeStr.GetStr(ter, retract) + "/**" + "\r\n" + MakeStr.GetStr(ter, retract) + " * ";
                        strs[4] = strs[4] + (strs[3] == null || strs[3].Trim() == "" ? "" : strs[3] + "(读取)");
                        strs[4] = strs[4] +enter + MakeStr.GetStr(ter, retract) + " */";
                        if(strs[3] == null || strs[3] == "")
                            strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract) + "public " + ConvertToJava(dc.DataType,true) + " "
                                        + "get" + strs[6] + "()";
                        else
                        {
                            strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract) + "public " + ConvertToJava(dc.DataType,true) + " "
                                        + "get" + strs[6] + "()";
                            if(strs[3] != null && !(strs[3].Trim() == ""))
                                strs[4] = strs[4] + "//" + strs[3] + "(读取)";
                        }
                        strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract + 2) + "{";
                        // The getter returns the bare lower-case field that VariableTemplate
                        // declares for Java, so both methods depend on identical column naming.
                        strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract + 4) + "return this." + strs[7] + ";";
                        strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract + 2) + "}";
                        strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract ) + "/**" + "\r\n" + MakeStr.GetStr(ter, retract) + " * ";
                        strs[4] = strs[4] + (strs[3] == null || strs[3].Trim() == "" ? "" : strs[3] + "(写入)");
                        strs[4] = strs[4] +enter + MakeStr.GetStr(ter, retract) + " */";
                        if(strs[3] == null || strs[3] == "")
                            strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract) + "public void " + "set" + strs[6] + "(" 
                                        + ConvertToJava(dc.DataType,true) + " " + strs[7] + ")";
                        else
                        {
                            strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract) + "public void " + "set" + strs[6] + "("
                                        + ConvertToJava(dc.DataType,true) + " " + strs[7] + ")";
                            if(strs[3] != null && !(strs[3].Trim() == ""))
                                strs[4] = strs[4] + "//" + strs[3] + "(写入)";
                        }
                        strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract + 2) + "{";
                        // The setter parameter has the same name as the field, so the assignment
                        // needs "this." to reach the field.
                        strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract + 4) + "this." + strs[7] + "=" + strs[7] + ";";
                        strs[4] = strs[4] + enter + MakeStr.GetStr(ter, retract + 2) + "}";
                        break;
                    default:
                        return "";
                }
                return strs[4];
            }
            finally
            {
                strs = null;
                if (del)
                {
                    if (dc != null) dc.Dispose(); dc = null;
                    ti = null;
                }
            }
        }
        
        /// <summary>
        /// 生成模版函数
        /// </summary>
        /// <param name="sjl">缩进</param>
        /// <param name="bt">是否包含参数</param>
        /// <param name="sql">sql语句</param>
        /// <param name="lx">1 插入 2 更改 3 删除</param>
        /// <returns></returns>
        public string CFunctionTemplate( int sjl, string bt, string sql , int lx)
        {
            // An empty SQL text returns "" before any other input is examined. A negative indent
            // is clamped to 0, and a null bt becomes "", so bt is non-null from here on.
            if (sql == null || sql.Trim() == "") return "";
            if(sjl < 0) sjl =0;
            if(bt == null) bt = "";
            string[] s = new string[12];
            try
            {
                // The entity class name is read through MC. If mc is null, the exception is caught
                // below and the method returns "".
                s[2] = MakeStr.UPStr(MC.entityname, 1);
                s[4] = "/// <param name=" + mh + "obj" + mh +">实体类对象</param>";
                switch (lx)
                {
                    // Insert and update need the parameter-building code in bt, otherwise nothing
                    // is generated. Delete accepts an empty bt and then documents a batch delete
                    // that takes no entity argument.
                    case 1://插入
                        s[0] = "InsertFunction";
                        if (bt == null || bt.Trim() == "") return "";
                        s[3] = "函数功能：向数据库插入一条记录，返回类型int插入失败将返回-7，并返回异常，否则将返回语句的影响行数";
                        break;
                    case 2://更改
                        s[0] = "UpdateFunction";
                        if (bt == null || bt.Trim() == "") return "";
                        s[3] = "函数功能：更新数据库的一条记录，返回类型int更新失败将返回-7，并返回异常，否则将返回语句的影响行数";
                        break;
                    case 3://删除
                        s[0] = "DeleteFunction";
                        if (bt == null || bt.Trim() == "")
                        {
                            s[3] = "函数功能：删除数据库的一批记录，返回类型int删除失败将返回-7，并返回异常，否则将返回语句的影响行数";
                        }
                        else
                        {
                            s[3] = "函数功能：删除数据库的一条记录，返回类型int删除失败将返回-7，并返回异常，否则将返回语句的影响行数";
                        }
                        break;
                    default:
                        return "";
                }
                // The generated method takes "EntityName obj" only when parameter code exists. For
                // example, entityname Users gives "public int UpdateFunction (Users obj)".
                if (bt == null || bt.Trim() == "") s[1] = ""; else s[1] = s[2] + " obj";
                s[5] = enter + MakeStr.GetStr(ter, sjl) + "/// <summary>";
                s[5] = s[5] + enter + MakeStr.GetStr(ter, sjl) + "/// " + s[3];
                s[5] = s[5] + enter + MakeStr.GetStr(ter, sjl) + "/// </summary>";
                if (bt != "")
                    s[5] = s[5] + enter + MakeStr.GetStr(ter, sjl) + s[4];
                s[5] = s[5] + enter + MakeStr.GetStr(ter, sjl) + "/// <returns></returns>";
                s[5] = s[5] + enter + MakeStr.GetStr(ter, sjl) + "public int " + s[0] + " (" + s[1] + ")//" + s[3];
                s[5] = s[5] + enter + MakeStr.GetStr(ter, sjl) + "{";
                if (bt != "")
                {
                    // The generated body rejects a null entity first and declares the ht and sp
                    // locals that the code inserted from bt fills in.
                    s[5] = s[5] + enter + MakeStr.GetStr(ter, 2 + sjl) + "if (obj==null) throw new Exception(" + mh + "传入的实体类对象为空！" + mh + ");";
                    s[5] = s[5] + enter + MakeStr.GetStr(ter, 2 + sjl) + "Hashtable ht=null;//临时存放传入参数的哈希表";
                    s[5] = s[5] + enter + MakeStr.GetStr(ter, 2 + sjl) + "SqlParameter sp=null;//临时的SQL参数对象";
                }
                s[5] = s[5] + enter + MakeStr.GetStr(ter, 2 + sjl) + "DBSql cn=null;//通用数据访问层对象";
                s[5] = s[5] + enter + MakeStr.GetStr(ter, 2 + sjl) + "try";
                s[5] = s[5] + enter + MakeStr.GetStr(ter, 2 + sjl) + "{";
                // The SQL is embedded as a string literal between mh marks. The generated line
                // comment calls it an insert statement for all three kinds.
                s[5] = s[5] + enter + MakeStr.GetStr(ter, 4 + sjl) + "string sqlstr=" + mh + sql + mh + ";//定义SQL插入语句";
                s[5] = s[5] + enter + MakeStr.GetStr(ter, 4 + sjl) + "cn=ConfigureClass.GetDBConnection();//从数据库全局配置类得到一个实例化好的数据访问层对象";
                s[5] = s[5] + enter + MakeStr.GetStr(ter, 4 + sjl) + "if (cn==null) throw new Exception(" + mh + "通用数据访问层对象，创建失败！" + mh + ");";
                s[5] = s[5] + enter + MakeStr.GetStr(ter, 4 + sjl) + "if (!cn.EasyConnectionState())//没有打开数据库连接";
                s[5] = s[5] + enter + MakeStr.GetStr(ter, 4 + sjl) + "{";
                s[5] = s[5] + enter + MakeStr.GetStr(ter, 6 + sjl) + "if (!cn.Open(false))//打开数据库连接失败";
                s[5] = s[5] + enter + MakeStr.GetStr(ter, 6 + sjl) + "{";
                s[5] = s[5] + enter + MakeStr.GetStr(ter, 8 + sjl) + "throw new Exception(" + mh + "打开数据库连接失败！" + mh + ");";
                s[5] = s[5] + enter + MakeStr.GetStr(ter, 6 + sjl) + "}";
                s[5] = s[5] + enter + MakeStr.GetStr(ter, 4 + sjl) + "}";
                // The bt code is placed after the connection-opening block, so the SqlParameter
                // objects are built inside the generated try block and ht is ready before
                // ExecuteSql is called.
                if (bt != "")
                {
                    s[5] = s[5] + enter + MakeStr.GetStr(ter, 4 + sjl) + bt;
                }
                // With parameters, the generated call passes ht and CommandType.Text. Without
                // them, it calls the two-argument ExecuteSql overload.
                if (bt != "")
                    s[5] = s[5] + enter + MakeStr.GetStr(ter, 4 + sjl) + "return cn.ExecuteSql(sqlstr,ht,CommandType.Text,false);//调用数据访问层组件";
                else
                    s[5] = s[5] + enter + MakeStr.GetStr(ter, 4 + sjl) + "return cn.ExecuteSql(sqlstr,false);//调用数据访问层组件";
                s[5] = s[5] + enter + MakeStr.GetStr(ter, 2 + sjl) + "}";
                s[5] = s[5] + enter + MakeStr.GetStr(ter, 2 + sjl) + "finally";
                s[5] = s[5] + enter + MakeStr.GetStr(ter, 2 + sjl) + "{";
                // The generated finally block closes the connection and clears its locals whatever
                // the execution result.
                s[5] = s[5] + enter + MakeStr.GetStr(ter, 4 + sjl) + "if (cn !=null) cn.Close(false);//关闭与数据库的连接";
                s[5] = s[5] + enter + MakeStr.GetStr(ter, 4 + sjl) + "cn=null;//释放对象以便垃圾回收";
                if (bt != "")
                {
                    s[5] = s[5] + enter + MakeStr.GetStr(ter, 4 + sjl) + "obj=null;//释放传入的对象";
                    s[5] = s[5] + enter + MakeStr.GetStr(ter, 4 + sjl) + "sp=null;ht=null;//释放对象";
                }
                s[5] = s[5] + enter + MakeStr.GetStr(ter, 2 + sjl) + "}";
                s[5] = s[5] + enter + MakeStr.GetStr(ter, sjl) + "}";
                return s[5];
            }
            catch (Exception ex)
            {
                Tools.GetFormatErrorText(ex);
                return "";
            }
            finally
            {
                s = null;
            }
        }
       
        /// <summary>
        /// 生成实体类填充代码
        /// </summary>
        /// <param name="showinfo">是否现实信息</param>
        /// <param name="del">是否删除</param>
        /// <returns>生成的代码</returns>
        public string MakeEntityCode(cLanguages cl,bool showinfo,bool del)
        {
            // This check runs outside the try block, so a null mc throws straight to the caller
            // instead of reaching the showinfo handling below.
            if(!mc.CheckValue(true)) return "";
            DBSql cn = null;
            Hashtable struc = null;
            Tableinfo info= null;
            DataColumnCollection dcc = null;
            DataColumn dc = null;

            // The slots are used as follows. Slots 1 and 2 hold the field and property text. Slots
            // 3 to 9 hold per-column names and types, and slots 10 to 12 the remarks and label.
            // Slots 13 to 16 hold the parameter lists of four constructors: all columns, non-null
            // columns, columns that are neither identity nor computed, and the last two conditions
            // combined. Slots 18 to 21 and 22 to 25 hold the C# and Java parameter docs, slots 31
            // to 34 the constructor bodies, and slots 17 and 26 to 36 the assembled pieces.
            string[] s = new string[50];
            // existsnull becomes true once any column allows nulls, and existsaads once any column
            // is identity or computed. They decide whether the reduced constructors are worth
            // emitting at all.
            bool existsnull = false;
            bool existsaads = false;
            try
            {
                cn = MC.cn;
                if(cn == null) throw new Exception("创建自定义数据库操作对象失败！");
                // Opens the connection, which GetSqlServerTableColumns then closes in its own
                // finally block. Afterwards only the columns returned by that call and
                // mc.tablestruct are used.
                if(!cn.Open(true)) throw new Exception("与目标数据库建立链接失败！");
                dcc = GetSqlServerTableColumns(cn,MC.tablename,del);
                if(dcc == null || dcc.Count <1) return "";
                struc = MC.tablestruct;
                if(struc == null || struc.Count <1) return "";
                // The schema and the stored structure must describe the same number of columns.
                // Otherwise nothing is generated.
                if(dcc.Count != struc.Count) return "";
                for(int i=0;i<dcc.Count;i++)
                {
                    dc = dcc[i];
                    if(dc == null) return "";
                    s[0] = dc.ColumnName.ToUpper().Trim();
                    // Each schema column is looked up by its trimmed, upper-cased name, the key
                    // form GetSqlServerTableInfo uses. A missing entry returns null rather than
                    // "".
                    info = (Tableinfo)struc[s[0]];
                    if(info == null) return null;
                    s[3] = dc.ColumnName.ToLower().Trim() + "_field";
                    s[4] = dc.ColumnName.ToLower().Trim();
                    // The names are derived the same way as in the templates. For example,
                    // "UserName" gives the field username_field, the property UPStr form plus
                    // "_Property", and the Java field username.
                    s[5] = MakeStr.UPStr(dc.ColumnName.Trim(), 1) + "_Property";
                    s[6] = dc.ColumnName.ToLower().Trim();
                    s[7] = MakeStr.UPStr(mc.entityname, 1);
                    s[8] = dc.DataType.ToString();
                    s[9] = ConvertToJava(dc.DataType,true);
                    s[10] = info.Remarks.cname == null || info.Remarks.cname == "" 
                        ? "" : info.Remarks.cname.Trim();
                    s[11] = info.Remarks.remark == null || info.Remarks.remark == "" 
                        ? "" : info.Remarks.remark.Trim();
                    if(s[11] != "" && s[11] !=null)
                    {
                        if(s[10] != "" && s[10] !=null)
                        {
                            s[12] = s[10] + "(" + s[11] + ")";
                        }
                        else
                        {
                            s[12] = s[11];
                        }
                    }
                    else
                    {
                        s[12] = s[10];
                    }
                    // The flags only ever move from false to true, so after the loop they tell
                    // whether any column at all was nullable or generated by the server.
                    if(existsnull == false) existsnull = info.IsNulls;
                    if (existsaads== false) existsaads = (info.IsAuto || info.Computed);
                    /****************生成一个变量定义模版*****************/
                    s[1] =s[1]+VariableTemplate(dc,cl,del,6,info);
                    // The field and property fragments from the two templates are appended in
                    // column order at indent 6. The slots start as null, and null concatenated
                    // with a string gives that string.
                    s[2] = s[2] + AttributeTemplate(dc, cl, del, 6, info);
                    switch (cl)
                    {
                        case cLanguages.CS:
                            // Slot 13 collects every column as "Type name" joined by commas. For
                            // example, columns ID (int) and Name (varchar) give "System.Int32
                            // id_field,System.String name_field".
                            if(s[13] == null || s[13].Trim() == "")
                                s[13] = s[13] +  s[8] + " " + s[3];
                            else
                                s[13] = s[13] + "," + s[8] + " " + s[3];
                            s[18] = s[18] + enter + MakeStr.GetStr(ter, 6) + "/// <param name=" + mh + s[3] + mh + ">" + s[12] + "</param>";
                            // The constructor assigns through the generated property, for example
                            // "this.Name_Property=name_field;", at indent 10, followed by the
                            // label as a line comment when there is one.
                            s[31] = s[31] + enter + MakeStr.GetStr(ter, 10) + "this." + s[5] + "=" + s[3] + ";";
                            if(s[12] != null && s[12].Trim()!="") s[31] = s[31] +  "//" + s[12];
                            // Only columns that reject nulls enter the second constructor. In the
                            // example above, only ID is not nullable, so slot 14 becomes
                            // "System.Int32 id_field".
                            if(!(info.IsNulls))
                            {
                                if(s[14] == null || s[14].Trim() == "")
                                    s[14] = s[14] +  s[8] + " " + s[3];
                                else
                                    s[14] = s[14] + "," + s[8] + " " + s[3];
                                s[19] = s[19] + enter + MakeStr.GetStr(ter, 6) + "/// <param name=" + mh + s[3] + mh + ">" + s[12] + "</param>";
                                s[32] = s[32] + enter + MakeStr.GetStr(ter, 10) + "this." + s[5] + "=" + s[3] + ";";
                                if(s[12] != null && s[12].Trim()!="") s[32] = s[32] +  "//" + s[12];
                            }
                            // Identity and computed columns are left out of the third constructor.
                            // In the example, ID is an identity, so slot 15 becomes "System.String
                            // name_field".
                            if(!(info.IsAuto) && !(info.Computed))
                            {
                                if(s[15] == null || s[15].Trim() == "")
                                    s[15] = s[15] +  s[8] + " " + s[3];
                                else
                                    s[15] = s[15] + "," + s[8] + " " + s[3];
                                s[20] = s[20] + enter + MakeStr.GetStr(ter, 6) + "/// <param name=" + mh + s[3] + mh + ">" + s[12] + "</param>";
                                s[33] = s[33] + enter + MakeStr.GetStr(ter, 10) + "this." + s[5] + "=" + s[3] + ";";
                                if(s[12] != null && s[12].Trim()!="") s[33] = s[33] +  "//" + s[12];
                            }
                            // The fourth list needs a column that is neither nullable nor identity
                            // or computed. In the example, no column qualifies, so slot 16 stays
                            // null and that constructor is skipped.
                            if(!(info.IsAuto) && !(info.Computed) && !(info.IsNulls))
                            {
                                if(s[16] == null || s[16].Trim() == "")
                                    s[16] = s[16] +  s[8] + " " + s[3];
                                else
                                    s[16] = s[16] + "," + s[8] + " " + s[3];
                                s[21] = s[21] + enter + MakeStr.GetStr(ter, 6) + "/// <param name=" + mh + s[3] + mh + ">" + s[12] + "</param>";
                                s[34] = s[34] + enter + MakeStr.GetStr(ter, 10) + "this." + s[5] + "=" + s[3] + ";";
                                if(s[12] != null && s[12].Trim()!="") s[34] = s[34] +  "//" + s[12];
                            }
                            break;
                        case cLanguages.Java:
                            if(s[13] == null || s[13].Trim() == "")
                                s[13] = s[13] +  s[9] + " " + s[4];
                            else
                                s[13] = s[13] + "," + s[9] + " " + s[4];
                            // The Java parameter doc writes the name and the label with nothing
                            // between them, for example " * usernameUser".
                            s[22] = s[22] + enter + MakeStr.GetStr(ter, 6) + " * " + s[4] + s[12];
                            s[31] = s[31] + enter + MakeStr.GetStr(ter, 10) + "this." + s[6] + "=" + s[4] + ";";
                            if(s[12] != null && s[12].Trim()!="") s[31] = s[31] +  "//" + s[12];
                            if(!(info.IsNulls))
                            {
                                if(s[14] == null || s[14].Trim() == "")
                                    s[14] = s[14] +  s[9] + " " + s[4];
                                else
                                    s[14] = s[14] + "," + s[9] + " " + s[4];
                                s[23] = s[23] + enter + MakeStr.GetStr(ter, 6) + " * " + s[4] + s[12];
                                s[32] = s[32] + enter + MakeStr.GetStr(ter, 10) + "this." + s[6] + "=" + s[4] + ";";
                                if(s[12] != null && s[12].Trim()!="") s[32] = s[32] +  "//" + s[12];
                            }
                            if(!(info.IsAuto) && !(info.Computed))
                            {
                                if(s[15] == null || s[15].Trim() == "")
                                    s[15] = s[15] +  s[9] + " " + s[4];
                                else
                                    s[15] = s[15] + "," + s[9] + " " + s[4];
                                s[24] = s[24] + enter + MakeStr.GetStr(ter, 6) + " * " + s[4] + s[12];
                                s[33] = s[33] + enter + MakeStr.GetStr(ter, 10) + "this." + s[6] + "=" + s[4] + ";";
                                if(s[12] != null && s[12].Trim()!="") s[33] = s[33] +  "//" + s[12];
                            }
                            if(!(info.IsAuto) && !(info.Computed) && !(info.IsNulls))
                            {
                                if(s[16] == null || s[16].Trim() == "")
                                    s[16] = s[16] +  s[9] + " " + s[4];
                                else
                                    s[16] = s[16] + "," + s[9] + " " + s[4];
                                s[25] = s[25] + enter + MakeStr.GetStr(ter, 6) + " * " + s[4] + s[12];
                                s[34] = s[34] + enter + MakeStr.GetStr(ter, 10) + "this." + s[6] + "=" + s[4] + ";";
                                if(s[12] != null && s[12].Trim()!="") s[34] = s[34] +  "//" + s[12];
                            }
                            break;
                        default:
                            // An unsupported language stops generation for the whole class, not
                            // just for this column.
                            return "";
                    }
                }
                //防止变量重复（数据表中某些变量的类型恰好可以被当作查询参数）
                if(s[13] == s[14])
                    s[14] = "";
                // Identical lists would produce constructors with the same signature, so the later
                // one is blanked. For example, a table with no nullable, identity or computed
                // columns gives four equal lists, and only the full constructor survives.
                if(s[13] == s[15])
                    s[15] = "";
                if(s[13] == s[16])
                    s[16] = "";
                if(s[14] == s[15])
                    s[15] = "";
                if(s[14] == s[16])
                    s[16] = "";
                if(s[15] == s[16])
                    s[16] = "";
                switch (cl)
                {
                    case cLanguages.CS:
                        if (s[1] != null || !(s[1] == ""))
                            s[ 1] = enter + MakeStr.GetStr(ter, 6) + "#region//成员变量" + s[1] +  enter + MakeStr.GetStr(ter, 6) + "#endregion";
                        if (s[2] != null || !(s[2] == ""))
                            s[2] = enter + MakeStr.GetStr(ter, 6) + "#region//成员属性" + s[2] +  enter + MakeStr.GetStr(ter, 6) + "#endregion";
                        // The parameterless constructor is always emitted at indent 6, with its
                        // braces at indent 8.
                        s[17] = enter + MakeStr.GetStr(ter, 6) + "/// <summary>";
                        s[17] = s[17] + enter + MakeStr.GetStr(ter, 6) + "/// 默认的构造函数";
                        s[17] = s[17] + enter + MakeStr.GetStr(ter, 6) + "/// </summary>";
                        s[17] = s[17] + enter + MakeStr.GetStr(ter, 6) + "public " + s[7] +  "()//默认的构造函数";
                        s[17] = s[17] + enter + MakeStr.GetStr(ter, 8) + "{";
                        s[17] = s[17] + enter + MakeStr.GetStr(ter, 8) + "}";
                        // The full constructor is emitted whenever at least one column exists. Its
                        // parameter docs come from slot 18 and its assignments from slot 31.
                        if (s[13] != null && !(s[13].Trim() == ""))
                        {
                            s[26] = enter + MakeStr.GetStr(ter, 6) + "/// <summary>";
                            s[26] = s[26] + enter + MakeStr.GetStr(ter, 6) + "/// 重载的构造函数可初始化所有的成员，包括自动增长变量计算列变量，以及允许为空的变量";
                            s[26] = s[26] + enter + MakeStr.GetStr(ter, 6) + "/// </summary>";
                            s[26] = s[26] + s[18];
                            s[26] = s[26]+ enter + MakeStr.GetStr(ter, 6) + "public " + s[7] + "(" + s[13] + ")//重载的构造函数可初始化所有的成员，包括自动增长变量计算列变量，以及允许为空的变量";
                            s[26] = s[26] + enter + MakeStr.GetStr(ter, 8) + "{" + s[31];
                            s[26] = s[26] + enter + MakeStr.GetStr(ter, 8) + "}";
                        }
                        // The non-null constructor is added only when some column allows nulls.
                        // Otherwise its list would equal the full one, and it would already have
                        // been blanked.
                        if (existsnull && s[14] != null && !(s[14].Trim() == ""))
                        {
                            s[27] = enter + MakeStr.GetStr(ter, 6) + "/// <summary>";
                            s[27] = s[27] + enter + MakeStr.GetStr(ter, 6) + "/// 重载的构造函数可初始化所有的成员，包括自动增长变量计算列变量，不包括允许为空的变量";
                            s[27] = s[27] + enter + MakeStr.GetStr(ter, 6) + "/// </summary>";
                            s[27] = s[27] + s[19];
                            s[27] = s[27] + enter + MakeStr.GetStr(ter, 6) + "public " + s[7] + "(" + s[14] +")//重载的构造函数可初始化所有的成员，包括自动增长变量计算列变量，不包括允许为空的变量";
                            s[27] = s[27] + enter + MakeStr.GetStr(ter, 8) + "{" + s[32];
                            s[27] = s[27] + enter + MakeStr.GetStr(ter, 8) + "}";
                        }
                        // Likewise, the constructor without identity and computed columns appears
                        // only when such a column exists.
                        if (existsaads && s[15] != null && !(s[15].Trim() == ""))
                        {
                            s[28] = enter + MakeStr.GetStr(ter, 6) + "/// <summary>";
                            s[28] = s[28] + enter + MakeStr.GetStr(ter, 6) + "/// 重载的构造函数可初始化所有的成员，不包括自动增长变量计算列变量，包括允许为空的变量"; 
                            s[28] = s[28] + enter + MakeStr.GetStr(ter, 6) + "/// </summary>";
                            s[28] = s[28] + s[20];
                            s[28] = s[28] + enter + MakeStr.GetStr(ter, 6) + "public " + s[7] + "(" + s[15] +")//重载的构造函数可初始化所有的成员，不包括自动增长变量计算列变量，包括允许为空的变量";
                            s[28] = s[28] + enter + MakeStr.GetStr(ter, 8) + "{" + s[33];
                            s[28] = s[28] + enter + MakeStr.GetStr(ter, 8) + "}";
                        }
                        // The fourth constructor needs both flags and a non-empty list. In the ID
                        // and Name example, slot 16 is null, so three parameterised constructors
                        // result.
                        if (existsnull && existsaads)
                        {
                            if (s[16] != null && !(s[16].Trim() == ""))
                            {
                                s[29] = enter + MakeStr.GetStr(ter, 6) + "/// <summary>";
                                s[29] = s[29] + enter + MakeStr.GetStr(ter, 6) + "/// 重载的构造函数可初始化所有的成员，不包括自动增长变量计算列变量，不包括允许为空的变量"; 
                                s[29] = s[29] + enter + MakeStr.GetStr(ter, 6) + "/// </summary>";
                                s[29] = s[29]+s[21];
                                s[29] = s[29]+enter + MakeStr.GetStr(ter, 6) + "public " + s[7] + "(" + s[16]+")//重载的构造函数可初始化所有的成员，不包括自动增长变量计算列变量，不包括允许为空的变量";
                                s[29] = s[29] + enter + MakeStr.GetStr(ter, 8) + "{" + s[34];
                                s[29] = s[29] + enter + MakeStr.GetStr(ter, 8) + "}";
                            }
                        }
                        // The default constructor and the four optional constructors are
                        // concatenated in a fixed order. Unused slots are null and contribute
                        // nothing.
                        s[30] = enter + MakeStr.GetStr(ter, 6) + "#region//构造函数" +s[17] + s[26]+s[27]+s[28]+s[29] +enter + MakeStr.GetStr(ter, 6) + "#endregion";
                        // The class sits inside a region at indent 2. Its summary, its line
                        // comment and the region title each repeat the entity remark and the
                        // banner.
                        s[35] = enter + MakeStr.GetStr(ter, 2) + "#region//" + s[7] + "类" + mc.entityremark + " " + copyrights;
                        s[35] = s[35] + enter + MakeStr.GetStr(ter, 2) + "/// <summary>";
                        s[35] = s[35] + enter + MakeStr.GetStr(ter, 2) + "/// " + s[7] + "类" + mc.entityremark;
                        s[35] = s[35] + enter + MakeStr.GetStr(ter, 2) + "/// " + copyrights;
                        s[35] = s[35] + enter + MakeStr.GetStr(ter, 2) + "/// </summary>";
                        s[35] = s[35] + enter + MakeStr.GetStr(ter, 2) + "public class " + s[7] +"//" + s[7] + "类" + mc.entityremark + " " + copyrights;
                        s[35] = s[35] + enter + MakeStr.GetStr(ter, 4) + "{" + s[1] + s[2] + s[30];
                        s[35] = s[35] + enter + MakeStr.GetStr(ter, 4) + "}";
                        s[35] = s[35] + enter + MakeStr.GetStr(ter, 2) + "#endregion";
                        // The file imports only System, which is all the generated fields and
                        // properties need, and wraps the class in the configured namespace.
                        s[36] = enter + "#region//引用部分" + "\r\n"
                                + "using System;\r\n"
                                + "#endregion";
                        s[36] = s[36] + "\r\nnamespace "+mc.namespacename + "//" + mc.namespacename + "命名空间" + mc.namespaceremark ;
                        s[36] = s[36] + enter + MakeStr.GetStr(ter, 2) + "{" + s[35];
                        s[36] = s[36] + enter + MakeStr.GetStr(ter, 2) + "}";
                        break;
                    // The Java output mirrors the C# construction, but uses doc blocks instead of
                    // summaries and includes no region markers.
                    case cLanguages.Java:
                        s[17] = enter + MakeStr.GetStr(ter, 6) + "/**";
                        s[17] = s[17] + enter + MakeStr.GetStr(ter, 6) + " * 默认的构造函数";
                        s[17] = s[17] + enter + MakeStr.GetStr(ter, 6) + " */";
                        s[17] = s[17] + enter + MakeStr.GetStr(ter, 6) + "public " + s[7] +  "()//默认的构造函数";
                        s[17] = s[17] + enter + MakeStr.GetStr(ter, 8) + "{";
                        s[17] = s[17] + enter + MakeStr.GetStr(ter, 8) + "}";
                        if (s[13] != null && !(s[13].Trim() == ""))
                        {
                            s[26] = enter + MakeStr.GetStr(ter, 6) + "/**";
                            s[26] = s[26] + enter + MakeStr.GetStr(ter, 6) + " * 重载的构造函数可初始化所有的成员，包括自动增长变量计算列变量，以及允许为空的变量";
                            s[26] = s[26] + s[22];
                            s[26] = s[26] + enter + MakeStr.GetStr(ter, 6) + " */";
                            s[26] = s[26]+ enter + MakeStr.GetStr(ter, 6) + "public " + s[7] + "(" + s[13] + ")//重载的构造函数可初始化所有的成员，包括自动增长变量计算列变量，以及允许为空的变量";
                            s[26] = s[26] + enter + MakeStr.GetStr(ter, 8) + "{" + s[31];
                            s[26] = s[26] + enter + MakeStr.GetStr(ter, 8) + "}";
                        }
                        if (existsnull && s[14] != null && !(s[14].Trim() == ""))
                        {
                            s[27] = enter + MakeStr.GetStr(ter, 6) + "/**";
                            s[27] = s[27] + enter + MakeStr.GetStr(ter, 6) + " * 重载的构造函数可初始化所有的成员，包括自动增长变量计算列变量，不包括允许为空的变量";
                            s[27] = s[27] + s[23];
                            s[27] = s[27] + enter + MakeStr.GetStr(ter, 6) + " */";
                            s[27] = s[27] + enter + MakeStr.GetStr(ter, 6) + "public " + s[7] + "(" + s[14] +")//重载的构造函数可初始化所有的成员，包括自动增长变量计算列变量，不包括允许为空的变量";
                            s[27] = s[27] + enter + MakeStr.GetStr(ter, 8) + "{" + s[32];
                            s[27] = s[27] + enter + MakeStr.GetStr(ter, 8) + "}";
                        }
                        if (existsaads && s[15] != null && !(s[15].Trim() == ""))
                        {
                            s[28] = enter + MakeStr.GetStr(ter, 6) + "/**";
                            s[28] = s[28] + enter + MakeStr.GetStr(ter, 6) + " * 重载的构造函数可初始化所有的成员，不包括自动增长变量计算列变量，包括允许为空的变量"; 
                            s[28] = s[28] + s[24];
                            s[28] = s[28] + enter + MakeStr.GetStr(ter, 6) + " */";
                            s[28] = s[28] + enter + MakeStr.GetStr(ter, 6) + "public " + s[7] + "(" + s[15] +")//重载的构造函数可初始化所有的成员，不包括自动增长变量计算列变量，包括允许为空的变量";
                            s[28] = s[28] + enter + MakeStr.GetStr(ter, 8) + "{" + s[33];
                            s[28] = s[28] + enter + MakeStr.GetStr(ter, 8) + "}";
                        }
                        if (existsnull && existsaads)
                        {
                            if (s[16] != null && !(s[16].Trim() == ""))
                            {
                                s[29] = enter + MakeStr.GetStr(ter, 6) + "/**";
                                s[29] = s[29] + enter + MakeStr.GetStr(ter, 6) + " * 重载的构造函数可初始化所有的成员，不包括自动增长变量计算列变量，不包括允许为空的变量"; 
                                s[29] = s[29]+s[25];
                                s[29] = s[29]+ enter + MakeStr.GetStr(ter, 6) + " */";
                                s[29] = s[29]+ enter + MakeStr.GetStr(ter, 6) + "public " + s[7] + "(" + s[16]+")//重载的构造函数可初始化所有的成员，不包括自动增长变量计算列变量，不包括允许为空的变量";
                                s[29] = s[29] + enter + MakeStr.GetStr(ter, 8) + "{" + s[34];
                                s[29] = s[29] + enter + MakeStr.GetStr(ter, 8) + "}";
                            }
                        }
                        s[30] = enter + MakeStr.GetStr(ter, 4) + "" +s[17] + s[26]+s[27]+s[28]+s[29] ;
                        s[35] = enter + MakeStr.GetStr(ter, 2) + "/** ";
                        s[35] = s[35] + enter + MakeStr.GetStr(ter, 2) + " * " + s[7] + "类" + mc.entityremark;
                        s[35] = s[35] + enter + MakeStr.GetStr(ter, 2) + " * " + copyrights;
                        s[35] = s[35] + enter + MakeStr.GetStr(ter, 2) + " */ ";
                        s[35] = s[35] + enter + MakeStr.GetStr(ter, 2) + "public class " + s[7] +"//" + s[7] + "类" + mc.entityremark + " " + copyrights;
                        s[35] = s[35] + enter + MakeStr.GetStr(ter, 4) + "{" + s[1] + s[2] + s[30];
                        s[35] = s[35] + enter + MakeStr.GetStr(ter, 4) + "}";
                        // The package is the configured namespace plus ".domain". The iBATIS
                        // typeAlias written by MakeCortrolCodeJava points at the same package.
                        s[36] = "\r\npackage " + mc.namespacename + ".domain;";
                        if(mc.namespaceremark == null || mc.namespaceremark.Trim() == "")
                            s[36] = s[36] + "//打包";
                        else
                            s[36] = s[36] + "//打包(" + mc.namespaceremark + ")";
                        s[36] = s[36] + "\r\nimport java.io.Serializable;";
                        s[36] = s[36] + "\r\nimport java.util.Set;";
                        s[36] = s[36] + "\r\nimport java.util.HashSet;" + s[35];
                        break;
                    default:
                        return "";
                }
                // Slot 36 holds the whole file, from its header down to the closing brace of the
                // class.
                return s[36];
            }
            catch (Exception ex)
            {
                // With showinfo, the error is passed to Tools.GetFormatErrorText and "" is
                // returned. Otherwise the exception is rethrown to the caller.
                if(showinfo)
                    Tools.GetFormatErrorText(ex);
                else
                    throw ex;
                return "";
            }
            finally
            {
                // Closes the connection again and disposes the last column read in the loop.
                if (cn != null) cn.Close(false);
                if (del) cn = null;
                struc = null;
                info= null;
                dcc = null;
                if (dc != null) dc.Dispose(); dc = null;
                s = null;
            }
        }

        /// <summary>
        /// 生成C#控制类代码（插入、更新、删除函数调用DBAccess）
        /// </summary>
        /// <param name="showinfo">是否显示操作信息</param>
        /// <returns>生成的代码</returns>
        public string MakeCortrolCodeCS(bool showinfo)
        {
            // Builds a C# class with insert, update and delete methods from the IsSearch flags of
            // each column. The flags decide where each column appears.
            string[] s = new string[20];
            Hashtable struc = null;
            Tableinfo info = null;
            DataColumnCollection dcc = null;
            try
            {
                // Here the mc check sits inside the try block, so a null mc ends in the catch and
                // returns "".
                if(!mc.CheckValue(true)) return "";
                struc = mc.tablestruct;
                if(struc == null || struc.Count <1) return "";
                // Uses mc.cn with del set to true. The connection is closed once the schema has
                // been read.
                dcc = GetSqlServerTableColumns(mc.cn,mc.tablename,true);
                if(dcc == null || dcc.Count < 1 || dcc.Count != struc.Count) return "";
                for(int i=0;i<dcc.Count;i++)
                {
                    // A column without a matching structure entry stops generation. The key is the
                    // trimmed, upper-cased name, as in GetSqlServerTableInfo.
                    info = (Tableinfo)struc[dcc[i].ColumnName.Trim().ToUpper()];
                    if(info == null) return "";
                    s[10] = dcc[i].ColumnName.Trim().ToLower();
                    // One SqlParameter per @name, its value read from the entity's _Property member.
                    s[11] = "sp=new SqlParameter(" + mh + "@" + s[10] + mh + ",(object)obj." + MakeStr.UPStr(dcc[i].ColumnName.Trim(), 1) + "_Property??DBNull.Value);ht[" + mh + "@" + s[10] + mh + "]=sp;";
                    // Insertable columns feed the column list, the value list and the parameter
                    // code. For example, ID and Name with only Name insertable give "name" and
                    // "@name".
                    if(info.IsSearch.insertshow)
                    {
                        s[1] = (s[1] == null ? "" : s[1] + ",") + s[10];
                        s[2] = (s[2] == null ? "" : s[2] + ",") + "@" + s[10];
                        s[3] = s[3] + s[11];
                    }
                    // SET items are joined with commas and where items with " and ". For example,
                    // this gives "name=@name" and "id=@id".
                    if(info.IsSearch.updateshow)
                        s[4] = (s[4] == null ? "" : s[4] + ",") + s[10] + "=@" + s[10];
                    if(info.IsSearch.updateparameter)
                        s[5] = (s[5] == null ? "" : s[5] + " and ") + s[10] + "=@" + s[10];
                    // Each column used in SET or WHERE adds its SqlParameter line once, even when
                    // it appears in both places.
                    if(info.IsSearch.updateshow || info.IsSearch.updateparameter)
                        s[6] = s[6] + s[11];
                    if(info.IsSearch.deleteparameter)
                    {
                        s[7] = (s[7] == null ? "" : s[7] + " and ") + s[10] + "=@" + s[10];
                        s[8] = s[8] + s[11];
                    }
                }
                // The insert method is generated only when at least one column is insertable. For
                // example, the result is "INSERT INTO Users ( name ) VALUES ( @name )".
                if(mc.isinsertmake && s[1] != null)
                    s[12] = CFunctionTemplate(6, "ht=new Hashtable();" + s[3], "INSERT INTO " + mc.tablename + " ( " + s[1] + " ) VALUES ( " + s[2] + " )", 1);
                // The update method needs at least one SET column. The where clause appears only
                // when some column is an update parameter.
                if(mc.isupdatemake && s[4] != null)
                    s[13] = CFunctionTemplate(6, "ht=new Hashtable();" + s[6], "UPDATE " + mc.tablename + " SET " + s[4] + (s[5] == null ? "" : " where " + s[5]), 2);
                // When no column is a delete parameter, bt is "". CFunctionTemplate then generates
                // a parameterless DeleteFunction whose statement has no where clause.
                if(mc.isdeletemake)
                    s[14] = CFunctionTemplate(6, s[8] == null ? "" : "ht=new Hashtable();" + s[8], "delete from " + mc.tablename + (s[7] == null ? "" : " where " + s[7]), 3);
                // The usings cover Hashtable, SqlParameter, CommandType and DBSql, which the
                // generated methods use.
                s[15] = enter + "#region//引用部分" + "\r\n"
                        + "using System;\r\nusing System.Collections;\r\nusing System.Data;\r\nusing System.Data.SqlClient;\r\nusing DBAccess;\r\n"
                        + "#endregion";
                s[15] = s[15] + "\r\nnamespace " + mc.namespacename + "//" + mc.namespacename + "命名空间" + mc.namespaceremark;
                s[15] = s[15] + enter + MakeStr.GetStr(ter, 2) + "{";
                s[15] = s[15] + enter + MakeStr.GetStr(ter, 2) + "/// <summary>";
                s[15] = s[15] + enter + MakeStr.GetStr(ter, 2) + "/// " + mc.cortrolname + "类" + mc.cortrolremark;
                s[15] = s[15] + enter + MakeStr.GetStr(ter, 2) + "/// " + copyrights;
                s[15] = s[15] + enter + MakeStr.GetStr(ter, 2) + "/// </summary>";
                s[15] = s[15] + enter + MakeStr.GetStr(ter, 2) + "public class " + mc.cortrolname + "//" + mc.cortrolname + "类" + mc.cortrolremark + " " + copyrights;
                s[15] = s[15] + enter + MakeStr.GetStr(ter, 4) + "{" + s[12] + s[13] + s[14];
                s[15] = s[15] + enter + MakeStr.GetStr(ter, 4) + "}";
                s[15] = s[15] + enter + MakeStr.GetStr(ter, 2) + "}";
                return s[15];
            }
            catch (Exception ex)
            {
                // Errors are shown only when showinfo is set. In every case the caller receives
                // "".
                if(showinfo)
                    Tools.GetFormatErrorText(ex);
                return "";
            }
            finally
            {
                s = null;
                struc = null;
                info = null;
                dcc = null;
            }
        }

        /// <summary>
        /// 生成控制器代码
        /// </summary>
        /// <param name="showinfo">是否显示操作信息</param>
        /// <param name="del">是否清除结构信息</param>
        /// <param name="iscortrol">是控制器还是SQLmap样式文件</param>
        /// <returns></returns>
        public string MakeCortrolCodeJava(bool showinfo, bool del, bool iscortrol)
        {
            string[] s = new string[30];
            Hashtable struc = null;
            Tableinfo info= null;
            DataColumnCollection dcc = null;
            DataColumn dc = null;
            //开始程序的执行过程

            try
            {
                if(!mc.CheckValue(true)) return "";

                // iscortrol selects the SQL-map configuration file. Otherwise the per-table SQL
                // map is generated.
                if(iscortrol)
                {
                    // The connection details come from UserSets. An empty connection string, a
                    // failed TestCn, or a blank database, server or user stops generation with "".
                    // A null password becomes "".
                    s[0] = UserSets.ConnectionString; 
                    s[1] = UserSets.Cstrs.database; 
                    s[2] = UserSets.Cstrs.pwd; 
                    s[3] = UserSets.Cstrs.server; 
                    s[4] = UserSets.Cstrs.userid;
                    if(s[0] == null || s[0].Trim() == "") return "";
                    if(!UserSets.TestCn(s[0],false))return "";
                    if(s[1] == null || s[1].Trim() == "" ||
                        s[3]== null || s[3].Trim() == "" ||
                        s[4]== null || s[4].Trim() == "") return "";
                    if(s[2] == null) s[2] = "";
                    // The configuration fixes the settings and pool values and uses a JDBC
                    // transaction manager with a SIMPLE data source for the SQL Server driver.
                    s[5] = "<?xml version=" + mh + "1.0" + mh + " encoding=" + mh + "UTF-8" +mh + " ?>";
                    s[5] =  s[5] + "\r\n" + "<!DOCTYPE sqlMapConfig" +
                        "\r\n" + "PUBLIC " + mh + "-//iBATIS.com//DTD SQL Map Config 2.0//EN" + mh +
                        enter + mh + "http://www.ibatis.com/dtd/sql-map-config-2.dtd" + mh + ">";

                    s[5] =  s[5] + "\r\n" + "<sqlMapConfig>";
                    s[5] =  s[5] + "\r\n" + "  <settings cacheModelsEnabled=" + mh + "true" + mh + 
                        "\r\n" + "            enhancementEnabled=" + mh + "true" + mh + 
                        "\r\n" + "            lazyLoadingEnabled=" + mh + "true" + mh + 
                        "\r\n" + "            errorTracingEnabled=" + mh + "true" + mh + 
                        "\r\n" + "            maxRequests=" + mh + "32" + mh + 
                        "\r\n" + "            maxSessions=" + mh + "10" + mh + 
                        "\r\n" + "            maxTransactions=" + mh + "5" + mh + 
                        "\r\n" + "            useStatementNamespaces=" + mh + "false" + mh + 
                            "/>";

                    s[5] =  s[5] + "\r\n" + "  <transactionManager type=" + mh + "JDBC" + mh +  ">";

                    s[5] =  s[5] + "\r\n" + "    <dataSource type=" + mh + "SIMPLE" + mh +  ">";

                    s[5] =  s[5] + "\r\n" + "      <property name=" + mh + "JDBC.Driver" + mh + " value=" + mh + "com.microsoft.jdbc.sqlserver.SQLServerDriver" + mh +  "/>";
                    // A server given as "." is written as localhost. Any other server name is used
                    // as the host, always with port 1433.
                    if(s[3] == null || s[3].Trim() == null || s[3] == ".")
                        s[5] =  s[5] + "\r\n" + "      <property name=" + mh + "JDBC.ConnectionURL" + mh + " value=" + mh + "jdbc:microsoft:sqlserver://localhost:1433;databaseName=" + s[1] + mh +  "/>";
                    else
                        s[5] =  s[5] + "\r\n" + "      <property name=" + mh + "JDBC.ConnectionURL" + mh + " value=" + mh + "jdbc:microsoft:sqlserver://" + s[3] + ":1433;databaseName=" + s[1] + mh +  "/>";
                    s[5] =  s[5] + "\r\n" + "      <property name=" + mh + "JDBC.Username" + mh + " value=" + mh + s[4] + mh +  "/>";
                    s[5] =  s[5] + "\r\n" + "      <property name=" + mh + "JDBC.Password" + mh + " value=" + mh + s[2] + mh +  "/>";
                    s[5] =  s[5] + "\r\n" + "      <property name=" + mh + "Pool.MaximumActiveConnections" + mh + " value=" + mh + "4" + mh +  "/>";
                    s[5] =  s[5] + "\r\n" + "      <property name=" + mh + "Pool.MaximumIdleConnections" + mh + " value=" + mh + "2" + mh +  "/>";
                    s[5] =  s[5] + "\r\n" + "      <property name=" + mh + "Pool.MaximumCheckoutTime" + mh + " value=" + mh + "120000" + mh +  "/>";
                    s[5] =  s[5] + "\r\n" + "      <property name=" + mh + "Pool.TimeToWait" + mh + " value=" + mh + "500" + mh +  "/>";
                    // The ping query reads the generated table, for example "select top 1 * from
                    // Users".
                    s[5] =  s[5] + "\r\n" + "      <property name=" + mh + "Pool.PingQuery" + mh + " value=" + mh + "select top 1 * from " + mc.tablename + mh +  "/>";
                    s[5] =  s[5] + "\r\n" + "      <property name=" + mh + "Pool.PingEnabled" + mh + " value=" + mh + "false" + mh +  "/>";
                    s[5] =  s[5] + "\r\n" + "      <property name=" + mh + "Pool.PingConnectionsOlderThan" + mh + " value=" + mh + "1" + mh +  "/>";
                    s[5] =  s[5] + "\r\n" + "      <property name=" + mh + "Pool.PingConnectionsNotUsedFor" + mh + " value=" + mh + "1" + mh +  "/>";
                    s[5] =  s[5] + "\r\n" + "    </dataSource>";
                    s[5] =  s[5] + "\r\n" + "  </transactionManager>";

                    // The map resource path is namespacename/dao/entityname.xml. It uses the raw
                    // entityname, not the MakeStr.UPStr form.
                    s[5] =  s[5] + "\r\n" + "  <sqlMap resource=" + mh + mc.namespacename + "/dao/" + mc.entityname + ".xml" + mh +  "/>";
                    s[5] =  s[5] + "\r\n" + "</sqlMapConfig>";
                    return s[5];
                }
                // The alias name is also the parameter and result class of every statement below.
                s[0] = MakeStr.UPStr(mc.entityname, 1);
                struc = mc.tablestruct;
                if(struc == null || struc.Count <1) return "";
                // The schema and the structure must agree in column count. The connection is
                // closed afterwards because del is true.
                dcc = GetSqlServerTableColumns(mc.cn,mc.tablename,true);
                if(dcc == null || dcc.Count < 1 || dcc.Count != struc.Count) return "";
                for(int i=0;i<dcc.Count;i++)
                {
                    dc = dcc[i];
                    if(dc == null) return "";
                    s[10] = dc.ColumnName.Trim().ToLower();
                    if(struc[dc.ColumnName.Trim().ToUpper()] == null) return "";
                    info = (Tableinfo)struc[dc.ColumnName.Trim().ToUpper()];
                    if(info == null) return "";
                    s[1] = ConvertToJava(dc.DataType,true);
                    // The select list takes columns marked selectshow, and the where clause takes
                    // those marked selectparameter, as "name=#name#" joined by " and ".
                    if(mc.isselectmake)
                    {
                        if(s[2] == null || s[2].Trim() == "")
                        {
                            if(info.IsSearch.selectshow)
                                s[2] = s[10];
                        }
                        else
                        {
                            if(info.IsSearch.selectshow)
                                s[2] = s[2] + "," + s[10];
                        }
                        if(s[3]== null || s[3].Trim() == "")
                        {
                            if(info.IsSearch.selectparameter)
                                s[3] = s[10] + "=#" + s[10] + "#";
                        }
                        else
                        {
                            if(info.IsSearch.selectparameter)
                                s[3] = s[3] + " and " + s[10] + "=#" + s[10] + "#";
                        }
                    }
                    // Insert columns and their #name# placeholders are built in step, so both
                    // lists keep the same order and length.
                    if(mc.isinsertmake)
                    {
                        if(s[4] == null || s[4].Trim() == "")
                        {
                            if(info.IsSearch.insertshow)
                                s[4] = s[10];
                        }
                        else
                        {
                            if(info.IsSearch.insertshow)
                                s[4] = s[4] + "," + s[10];
                        }
                        if(s[5] == null || s[5].Trim() == "")
                        {
                            if(info.IsSearch.insertshow)
                                s[5] = "#" + s[10] + "#";
                        }
                        else
                        {
                            if(info.IsSearch.insertshow)
                                s[5] = s[5] + ",#" + s[10] + "#";
                        }
                    }
                    // SET items are joined with commas and WHERE items with " and ". For example,
                    // the result is "name=#name#" and "id=#id#".
                    if(mc.isupdatemake)
                    {
                        if(s[6] == null || s[6].Trim() == "")
                        {
                            if(info.IsSearch.updateshow)
                                s[6] = s[10] + "=#" + s[10] + "#";
                        }
                        else
                        {
                            if(info.IsSearch.updateshow)
                                s[6] = s[6] + "," + s[10] + "=#" + s[10] + "#";
                        }
                        if(s[7]== null || s[7].Trim() == "")
                        {
                            if(info.IsSearch.updateparameter)
                                s[7] = s[10] + "=#" + s[10] + "#";
                        }
                        else
                        {
                            if(info.IsSearch.updateparameter)
                                s[7] = s[7] + " and " + s[10] + "=#" + s[10] + "#";
                        }
                    }
                    // Delete parameters build the delete where clause in the same "col=#col#"
                    // form.
                    if(mc.isdeletemake)
                    {
                        if(s[9]== null || s[9].Trim() == "")
                        {
                            if(info.IsSearch.deleteparameter)
                                s[9] = s[10] + "=#" + s[10] + "#";
                        }
                        else
                        {
                            if(info.IsSearch.deleteparameter)
                                s[9] = s[9] + " and " + s[10] + "=#" + s[10] + "#";
                        }
                    }
                }
                // For example, with columns id and name and key id, the statement is "select
                // id,name from Users where id=#id#".
                if(mc.isselectmake)
                {
                    if(s[3] == null || s[3].Trim() == "")
                        s[11] = "select " + s[2] + " from " + mc.tablename;
                    else
                        s[11] = "select " + s[2] + " from " + mc.tablename + " where " + s[3];
                    s[12] = "<![CDATA[";
                    s[12] = s[12] + enter + MakeStr.GetStr(ter, 4) +  s[11];
                    s[12] = s[12] + enter + MakeStr.GetStr(ter, 4) +  "]]>";
                    // parameterClass is declared only when the statement has a where clause.
                    // Otherwise the select takes no input.
                    if(s[3] == null || s[3].Trim() == "")
                       s[13] =  enter + MakeStr.GetStr(ter, 4) + "<select id=" + mh + "selectfunction" + mh + " resultClass=" + mh + s[0] + mh + ">";
                    else
                       s[13] =  enter + MakeStr.GetStr(ter, 4) + "<select id=" + mh + "selectfunction" + mh + " parameterClass=" + mh + s[0] + mh + " resultClass=" + mh + s[0] + mh + ">";
                    s[13] =  s[13] + enter + MakeStr.GetStr(ter, 4) + s[12];
                    s[13] =  s[13] + enter + MakeStr.GetStr(ter, 4) + "</select>";
                }
                // The insert statement always declares the entity as its parameterClass, because
                // its values come from the entity's properties.
                if(mc.isinsertmake)
                {
                    s[14] =  enter + MakeStr.GetStr(ter, 4) + "<insert id=" + mh + "insertfunction" + mh + " parameterClass=" + mh + s[0] + mh + ">";
                    s[14] =  s[14] + enter + MakeStr.GetStr(ter, 4) + "<![CDATA[";
                    s[14] =  s[14] + enter + MakeStr.GetStr(ter, 4) + "INSERT INTO " + mc.tablename + " ( ";
                    s[14] =  s[14] + enter + MakeStr.GetStr(ter, 4) + s[4] + " ) ";
                    s[14] =  s[14] + enter + MakeStr.GetStr(ter, 4) + " VALUES ( ";
                    s[14] =  s[14] + enter + MakeStr.GetStr(ter, 4) + s[5] + "  ) ]]>";
                    s[14] =  s[14] + enter + MakeStr.GetStr(ter, 4) + "</insert>";
                }
                // The update statement is split over indented lines, and the where part is added
                // only when there are update parameters.
                if(mc.isupdatemake)
                {
                    if(s[7] == null || s[7].Trim() == "")
                    {
                        s[15] =  "UPDATE " +  mc.tablename;
                        s[15] =  s[15] + enter + MakeStr.GetStr(ter, 4) + " SET ";
                        s[15] =  s[15] + enter + MakeStr.GetStr(ter, 4) + s[6];
                    }
                    else
                    {
                        s[15] =  enter + MakeStr.GetStr(ter, 4) + "UPDATE " + mc.tablename;
                        s[15] =  s[15] + enter + MakeStr.GetStr(ter, 4) + " SET ";
                        s[15] =  s[15] + enter + MakeStr.GetStr(ter, 4) + s[6];
                        s[15] =  s[15] + enter + MakeStr.GetStr(ter, 4) + " where ";
                        s[15] =  s[15] + enter + MakeStr.GetStr(ter, 4) + s[7];
                    }
                    // The update text is wrapped in CDATA so that the SQL's comparison signs are
                    // not parsed as XML.
                    s[15] =  enter + MakeStr.GetStr(ter, 4) + "<![CDATA[" + s[15]  + " ]]>";
                    if(s[7] == null || s[7].Trim() == "")
                        s[15] = enter + MakeStr.GetStr(ter, 4) + "<update id=" + mh + "updatefunction" + mh + ">" + s[15]  +  
                        enter + MakeStr.GetStr(ter, 4) + "</update>";
                    else
                        s[15] = enter + MakeStr.GetStr(ter, 4) + "<update id=" + mh + "updatefunction" + mh + " parameterClass=" + mh + s[0] + mh + ">" + s[15]  +  
                        enter + MakeStr.GetStr(ter, 4) + "</update>";
                }
                // When no key column exists, the delete statement has no where clause and declares
                // no parameterClass.
                if(mc.isdeletemake)
                {
                    if(s[9] == null || s[9].Trim() == "")
                    {
                        s[16] = enter + MakeStr.GetStr(ter, 4) + "delete from " + mc.tablename;
                    }
                    else
                    {
                        s[16] = enter + MakeStr.GetStr(ter, 4) +  "delete from " + mc.tablename + " where " + s[9];
                    }
                    s[16] = enter + MakeStr.GetStr(ter, 4) + 
                        "<![CDATA[" +MakeStr.GetStr(ter, 0)+ s[16]  + enter + MakeStr.GetStr(ter, 4) + "]]>";
                    if(s[9] == null || s[9].Trim() == "")
                    s[16] = enter + MakeStr.GetStr(ter, 4) + "<delete id=" + mh + "deletefunction" + mh + " >" + s[16]  +  
                        enter + MakeStr.GetStr(ter, 4) + "</delete>";
                    else
                    s[16] = enter + MakeStr.GetStr(ter, 4) + "<delete id=" + mh + "deletefunction" + mh + " parameterClass=" + mh + s[0] + mh + ">" + s[16]  +  
                        enter + MakeStr.GetStr(ter, 4) + "</delete>";
                }
                
                // Assembles the map in a fixed order: the header and DOCTYPE, then the namespace
                // and typeAlias, then the select, insert, update and delete statements. Slots that
                // are not generated are null and add nothing.
                s[17] =MakeStr.GetStr(ter, 0) +  "<?xml version=" + mh + "1.0" + mh + " encoding=" + mh + "UTF-8" +mh + "?>";
                s[17] = s[17] + enter + MakeStr.GetStr(ter, 0) + "<!DOCTYPE sqlMap";
                s[17] = s[17] + enter + MakeStr.GetStr(ter, 0) + "PUBLIC " + mh + "-//iBATIS.com//DTD SQL Map 2.0//EN" + mh;
                s[17] = s[17] + enter + MakeStr.GetStr(ter, 0) + mh + "http://www.ibatis.com/dtd/sql-map-2.dtd" + mh + ">";
                s[17] = s[17] + enter + MakeStr.GetStr(ter, 0) + "<sqlMap namespace=" + mh + s[0] + mh +  ">";
                // The alias resolves to namespacename.domain.Entity, the package and class that
                // MakeEntityCode writes for Java.
                s[17] = s[17] + enter + MakeStr.GetStr(ter, 2) + "<typeAlias alias=" + mh + s[0] + mh + " type=" + mh + mc.namespacename + ".domain." + s[0] + mh +  "/>";
                s[17] = s[17] + s[13] + s[14] + s[15] + s[16];
                s[17] = s[17] + enter + MakeStr.GetStr(ter, 0) +  "</sqlMap>";
                return s[17];
            }
            catch (Exception ex)
            {
                // Errors are shown only when showinfo is set, and the caller always receives "".
                if(showinfo)
                    Tools.GetFormatErrorText(ex);
                return "";
            }
            finally
            {
                s = null;
                struc = null;
                info= null;
                dcc = null;
                dc = null;
            }
        }
    }
}
