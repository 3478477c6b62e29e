/*
 * Sends an image stored in a database column to the HTTP response as JPEG. The constructor keeps
 * the table, column and key names, the key value, and the request and response objects. returnXml
 * sets no-cache headers, and then readimage writes the bytes straight into the response with
 * BinaryWrite. For that reason returnXml returns an empty string unless the cutoff message
 * applies.
 */
using System;
using System.Data.OleDb;
using System.Configuration;
using System.Web;

namespace eprintdll
{
	public class imagefield
	{
		private HttpRequest Request;
		private HttpResponse Response;
		
		private string sTablename = "";
		private string sImgname = "";
		private string sKeyname = "";
		private string sKeyvalue = "";
		private string sSql = "";
		
		public imagefield(string _sTablename,string _sImgname,string _sKeyname,string _sKeyvalue,HttpRequest _Request, HttpResponse _Response)
		{
			sTablename = _sTablename;
			sImgname = _sImgname;
			sKeyname = _sKeyname;
			sKeyvalue = _sKeyvalue;
			
			Request = _Request;
			Response = _Response;
		}

		public string returnXml(string strOperator)
		{
			string returnxml = "";
			if(PubFunction.compareDate())
			{
				returnxml = "演示版过期，操作失败";
				return returnxml;
			}
			//读图像字段
			if(strOperator.Equals("readimage"))
			{
				// The headers are set before any body bytes are written. Refresh asks the browser
				// to reload the image every 10 seconds.
				Response.ContentType = "image/jpeg";
				Response.AppendHeader("Pragma","No-cache");
				Response.AppendHeader("Expires","0");
				Response.AppendHeader("Cache-control","no-cache");
				Response.AppendHeader("Refresh","10");
				returnxml = readimage();
			}
			return returnxml;
		}
		
		//读图像
		private string readimage()
		{
			OleDbConnection myConnection = null;
			try
			{
				string sConnstr = ConfigurationSettings.AppSettings["eprintsample"];
				myConnection = new OleDbConnection(sConnstr);

				myConnection.Open();
	
				// Only the key value is passed as a parameter. OLE DB binds ? placeholders by
				// position, so the name "keyvalue" is not used for matching.
				sSql = "select "+sImgname+" from "+sTablename+" where "+sKeyname+"=?";
				OleDbCommand myCommand2 = new OleDbCommand(sSql);
				myCommand2.Connection = myConnection;
				// A null key value is sent as an empty string.
				myCommand2.Parameters.Add(new OleDbParameter("keyvalue", sKeyvalue == null ? "" : sKeyvalue));
				
				OleDbDataReader SQLDR = myCommand2.ExecuteReader();
				
				// Only the first matching row is used. A null or non-binary column value writes
				// nothing to the response.
				if(SQLDR.Read())
				{
					byte[] imageValue = SQLDR[sImgname] as byte[];
					if(imageValue!=null)
						Response.BinaryWrite(imageValue);
				}
				
				SQLDR.Close();
				myCommand2.Dispose();
			}
			catch(Exception) 
			{
				
			}
			finally
			{
				// The connection is closed even after an error; in that case the response body
				// stays empty, because the catch block ignores the exception.
				if(myConnection!=null)
					myConnection.Close();
			}
			
			return "";
		}
	}
}
