/*
 * Runs a SQL query over an OLE DB connection whose connection string comes from the eprintsample
 * app setting, and serializes the result into one XML string rooted at <root>. Each method first
 * writes the data rows as <tr> elements, with an escaped <td> per cell or an empty <fcnull> for a
 * database null. It then appends a <set> block holding a page count and one <field> descriptor per
 * column. The multi-column variant repeats the descriptors once per layout column and packs
 * several records into each <tr>. If the query fails, the whole result is replaced by the
 * exception message instead of XML.
 */
using System;
using System.Data.OleDb;
using System.Configuration;

namespace eprintdll
{
	public class DataSet
	{
		OleDbConnection con = new OleDbConnection();	
		public DataSet()
		{
		}
		
		//字符转换
		public static string repxml(string s1)
		{
			s1 = s1.Replace("&",  "&amp;");
			s1 = s1.Replace("<","&lt;");
			s1 = s1.Replace(">","&gt;");
			return(s1);
		}
		
		/// <summary>
		/// Produces the &lt;visible&gt; value for a column. A case-insensitive match in the
		/// hidden-field list gives 否, and anything else, including a null list, gives 是. For
		/// example, the list {"Price"} with the field "price" gives 否.
		/// </summary>
		private string dataset_select_sub(string[] tmpField,string sFieldName)
		{
			if(tmpField != null)
			{
				for(int i = 0;i < tmpField.Length;i ++)
				{
					if(tmpField[i].ToUpper().Equals(sFieldName.ToUpper()))
						return "否";
				}
			}

			return "是";

		}
		
		//从sql脚本中查询出数据集的xml格式化数据
		public string sql_xmldata(string strSql)
		{
			string sConnstr = ConfigurationSettings.AppSettings["eprintsample"];
			OleDbConnection myConnection2 = new OleDbConnection(sConnstr);
			// Open sits outside the try, so a connection failure reaches the caller as an
			// exception rather than as returned text.
			myConnection2.Open();
			
			//不想以该选项显示的字段，在不修改eprint主程序情况通过该参数设定
			string fieldname = "";
			
			// fieldname is the empty literal here, so tmpField stays null and dataset_select_sub
			// marks every column visible.
			string[] tmpField = null;
			if(!fieldname.Equals(""))
				tmpField = fieldname.Split(',');
			
			string sReturn = "<root>";
			string errstr = "";
			string tmps = "";
			
			int i = 1,i1 = 1;
			try{
				OleDbCommand myCommand2 = new OleDbCommand(strSql);
				myCommand2.Connection = myConnection2;
				
				OleDbDataReader SQLDR2 = myCommand2.ExecuteReader();
				
				//拼出字段名
				string colfield = "";
				//字段名
				tmps = "";

				// The descriptors come from the reader's schema before any row is read, so they
				// are produced even when the query returns no rows.
				for (i = 0;i<SQLDR2.FieldCount;i++)
				{
					tmps = SQLDR2.GetName(i);
					string displaylabel = tmps;
					// Every column gets the fixed size 15 and precision 0, whatever its real type.
					string sWidth = "15";
					string sPrecision="0";
					tmps = tmps.ToLower();
					string sFieldName = tmps;
					colfield = colfield+"<field><fieldname>"+tmps+"</fieldname>";

					//取字段类型
					tmps = Convert.ToString(SQLDR2.GetFieldType(i));
					tmps = tmps.ToLower();
				    if(tmps.Equals("system.char") || tmps.Equals("system.string"))
						tmps = "字符";
					if(tmps.Equals("system.decimal"))
						tmps = "实数";
					if(tmps.Equals("system.int32"))
						tmps = "整数";
					colfield = colfield+"<datatype>"+tmps+"</datatype><displaylabel>"+displaylabel+"</displaylabel><size>"+sWidth+"</size><precision>"+sPrecision+"</precision><fieldkind>数据项</fieldkind><defaultvalue></defaultvalue><displayformat></displayformat><isnull>否</isnull><iskey>否</iskey><valid>否</valid><procvalid>否</procvalid><link>否</link><target>_blank</target><href></href><visible>"+dataset_select_sub(tmpField,sFieldName)+"</visible><primarykey>否</primarykey></field>";
				}

				while (SQLDR2.Read())
				{
					sReturn = sReturn+"<tr>";
					i1 = SQLDR2.FieldCount;
					
					for (i=0;i<i1;i++) 
					{
						// A DBNull is written as an empty <fcnull> element instead of <td>, so a
						// reader of the XML can tell a null from an empty string.
						object oSqlvalue = SQLDR2[i] is DBNull ? null : SQLDR2[i];
						if(oSqlvalue==null)
							sReturn = sReturn+"<fcnull></fcnull>";
						else 
						{
							tmps = SQLDR2[i].ToString();
							if(tmps==null)
								tmps = "";
							tmps = repxml(tmps);
							sReturn = sReturn+ "<td>"+tmps+"</td>"; 
						}
					}
					sReturn = sReturn+ "</tr>";
				}
				
				// This single-column form always reports one page, whatever the row count.
				sReturn = sReturn+"<set><pages>1</pages><fields>"+colfield+"</fields></set>";
				
				sReturn = sReturn+"</root>";
				SQLDR2.Close();
				myCommand2.Dispose();
			}
			catch(Exception e3) 
			{
				Console.WriteLine(e3.Message);
				// The partial XML is discarded here. A caller can only recognize a failure by the
				// returned text not starting with <root>.
				errstr = e3.Message;
				sReturn = errstr;
			}
			myConnection2.Close();
			return sReturn;
		}
		//从sql脚本中查询出数据集的xml格式化数据
		public string sql_columnsXmldata(string strSql,int columns)
		{
			string sConnstr = ConfigurationSettings.AppSettings["eprintsample"];
			OleDbConnection myConnection2 = new OleDbConnection(sConnstr);
			myConnection2.Open();
			
			//不想以该选项显示的字段，在不修改eprint主程序情况通过该参数设定
			string fieldname = "";
			
			string[] tmpField = null;
			if(!fieldname.Equals(""))
				tmpField = fieldname.Split(',');
			
			string sReturn = "<root>";
			string errstr = "";
			string tmps = "";
			
			int i = 1,i1 = 1;
			try{
				OleDbCommand myCommand2 = new OleDbCommand(strSql);
				myCommand2.Connection = myConnection2;
				
				OleDbDataReader SQLDR2 = myCommand2.ExecuteReader();
				
				//拼出字段名
				string colfield = "";
				//字段名
				tmps = "";

				// The descriptor set is repeated once per layout column, and copies after the
				// first get the column number appended to the name and the label. For example,
				// columns=3 and the field "id" give id, id2 and id3.
				for(int jj=1;jj<=columns;jj++)
				{
					for (i = 0;i<SQLDR2.FieldCount;i++)
					{
				
						tmps = SQLDR2.GetName(i);
						string displaylabel = tmps;
						string sWidth = "15";
						string sPrecision="0";
					
						tmps = tmps.ToLower();
						string sFieldName = tmps;
						// The suffix is added before dataset_select_sub runs, so a hidden-field
						// entry matches only the exact suffixed name.
						if(jj>1)
						{
							sFieldName += jj;
							displaylabel += jj;
						}
						colfield = colfield+"<field><fieldname>"+sFieldName+"</fieldname>";
						//取字段类型
						tmps = Convert.ToString(SQLDR2.GetFieldType(i));
						tmps = tmps.ToLower();
					    if(tmps.Equals("system.char") || tmps.Equals("system.string"))
							tmps = "字符";
						if(tmps.Equals("system.decimal"))
							tmps = "实数";
						if(tmps.Equals("system.int32"))
							tmps = "整数";
						colfield = colfield+"<datatype>"+tmps+"</datatype><displaylabel>"+displaylabel+"</displaylabel><size>"+sWidth+"</size><precision>"+sPrecision+"</precision><fieldkind>数据项</fieldkind><defaultvalue></defaultvalue><displayformat></displayformat><isnull>否</isnull><iskey>否</iskey><valid>否</valid><procvalid>否</procvalid><link>否</link><target>_blank</target><href></href><visible>"+dataset_select_sub(tmpField,sFieldName)+"</visible><primarykey>否</primarykey></field>";
					}
				}
				
				//计算表格分页
				int pagenum = 1;
				int newcolumns = 1;
				// newcolumns counts the slots used in the current row, from 1 to columns, and
				// bopentr records that a new <tr> must be opened. Trace with columns=2 and three
				// records: record 1 opens <tr> and newcolumns becomes 2; record 2 closes </tr> and
				// resets it to 1; record 3 opens <tr> and leaves it at 2, so the padding below
				// fills the last row.
				bool bopentr = true;
				while (SQLDR2.Read())
				{
					if (newcolumns <= columns)
					{
						if (bopentr == true)
						{
							sReturn = sReturn+"<tr>";
							bopentr = false;
						}
					}
					
					i1 = SQLDR2.FieldCount;
					
					for (i=0;i<i1;i++) 
					{
						object oSqlvalue = SQLDR2[i] is DBNull ? null : SQLDR2[i];
						if(oSqlvalue==null)
							sReturn = sReturn+"<fcnull></fcnull>";
						else 
						{
							tmps = SQLDR2[i].ToString();
							if(tmps==null)
								tmps = "";
							tmps = repxml(tmps);
							sReturn = sReturn+ "<td>"+tmps+"</td>"; 
						}
					}
					
					if(newcolumns == columns)
					{
						sReturn = sReturn+"</tr>";
						newcolumns = 1;
						bopentr = true;
					}
					else
						newcolumns ++;
					
					
					// pagenum starts at 1 and is incremented once per record read.
					pagenum ++;
				}
				
				//补上缺位的<td></td>
				if(newcolumns>1)
				{
					// This runs only when the last row is partly filled, i.e. newcolumns>1. i1
					// still holds the FieldCount of the last record, and that many empty <td> are
					// added for each unused slot. With no rows, newcolumns stays 1 and nothing is
					// padded.
					for(int jj = newcolumns;jj <= columns;jj ++)
						for(i=1;i<=i1;i++) 
							sReturn = sReturn+ "<td></td>";
					sReturn = sReturn+"</tr>";
				}
				
				// After the decrement, pagenum equals the number of records read (0 for an empty
				// result), and that value is written as <pages>.
				pagenum --;
				
				sReturn = sReturn+"<set><pages>"+pagenum+"</pages><fields>"+colfield+"</fields></set>";
				
				sReturn = sReturn+"</root>";
				SQLDR2.Close();
				myCommand2.Dispose();
			}
			catch(Exception e3) 
			{
				Console.WriteLine(e3.Message);
				errstr = e3.Message;
				sReturn = errstr;
			}
			myConnection2.Close();
			return sReturn;
		}
	}
}
