/*
 * Lists the files of a directory chosen by a request XML document and returns their names, sorted,
 * as <option> elements. The first child of the document element gives a subpath, and the second
 * optionally names the directory to list. The listing is refused unless both resolved paths stay
 * under the parent of pubPath. Every request is rejected with a fixed message whenever
 * PubFunction.compareDate returns true.
 */
using System;
using System.IO;
using System.Xml;
using System.Data.OleDb;

namespace eprintdll
{
	public class PathFile
	{
		private XmlDocument xdoc;
		private string pubPath;
		/// <summary>
		/// The connection argument is not kept. LoadXml throws if strXml is not well-formed XML.
		/// </summary>
		public PathFile(OleDbConnection myCn,string strXml,string sPath)
		{
			xdoc = new XmlDocument();
			xdoc.LoadXml(strXml);

			pubPath = sPath;
		}

		public string returnXml(string strOperator)
		{
			string returnxml = "";
			if(PubFunction.compareDate())
			{
				returnxml = "演示版过期，操作失败";
				return returnxml;
			}
			if(strOperator.Equals("GetAllDjFileName"))
				returnxml = GetAllDjFileName();
			return returnxml;
		}
		private string GetAllDjFileName()
		{
			string djfilename = "";
			try
			{
				// A missing child makes Item return null, so InnerText throws; the empty catch
				// then leaves the value as an empty string.
				djfilename = xdoc.DocumentElement.ChildNodes.Item(1).InnerText;
			}
			catch(Exception)
			{}

			string djfilepath = "";
			try
			{
				djfilepath = xdoc.DocumentElement.ChildNodes.Item(0).InnerText;
			}
			catch(Exception)
			{}

			string sPath = pubPath+".."+djfilepath+"/";
			
			string returnstr = "";
			try
			{
				string fixedPath = sPath+"fceform/";
				string listPath = fixedPath+"djfile/";
				
				// Without a name, the default fceform/djfile/ folder under sPath is listed.
				if(!djfilename.Equals(""))
					listPath = sPath+djfilename;
				// A failed containment check returns the same empty string as an empty directory.
				if(!editeprint.isUnder(pubPath+"..", sPath) || !editeprint.isUnder(sPath, listPath))
					return returnstr;

				DirectoryInfo files=new DirectoryInfo(listPath);
				FileInfo[] arrFiles=files.GetFiles();
				string[] arrStr=new string[arrFiles.Length];
				for (int i=0;i<arrFiles.Length;i++) 
					arrStr[i]=arrFiles[i].ToString();
				// All entries share one directory, so sorting the full path strings orders them by
				// file name.
				Array.Sort(arrStr);
				string filename;
				for (int i=0;i<arrFiles.Length;i++) 
				{	
					filename= Path.GetFileName(arrStr[i]);
					returnstr = returnstr+"<option>"+filename+"</option>";
				}
			}
			catch(Exception)
			{
			}


			return returnstr;
		}
	}
}
