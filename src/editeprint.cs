/*
 * Writes, deletes and lists design files under a folder built from the application path. The
 * constructor combines its paths into pubBase (sPath + ".." + sPathfceform) and pubPath (pubBase +
 * designFilePath). returnXml checks the cutoff and then dispatches on the operation name; for
 * writes and deletes, isUnder must confirm that the target stays inside pubBase. Results are "ok",
 * an error message, or a list of <option> elements.
 */
using System;
using System.IO;
using System.Text;
using System.Data.OleDb;

namespace eprintdll
{
	public class editeprint 
	{

		private string pubBase;
		private string pubPath;
		private string pubFileName;
		private string ptypeid;
		private string pubXml;

		public editeprint(string strXml,string sPath,string designFilePath,string typeid,string sFileName,string sPathfceform)
		{
			// The paths are joined by plain concatenation, so designFilePath needs a trailing
			// separator for pubPath+pubFileName to name a file inside that folder.
			pubBase=sPath+".."+sPathfceform;
			pubPath=pubBase+designFilePath;
			pubFileName=sFileName;
			ptypeid=typeid;
			pubXml = strXml;
		}

		public string returnXml(string strOperator)
		{
			string returnxml = "";
			if(PubFunction.compareDate())
			{
				returnxml = "演示版过期，操作失败";
				return returnxml;
			}
			
			// The containment check runs only for writefile and delfile. readfile lists pubPath
			// directly, and an unknown operation returns an empty string.
			if(strOperator.Equals("writefile") || strOperator.Equals("delfile"))
			{
				if(!isUnder(pubBase, pubPath) || !isUnder(pubPath, pubPath+pubFileName))
				{
					returnxml = "文件路径无效，操作失败";
					return returnxml;
				}
			}

			if(strOperator.Equals("writefile"))
				returnxml = writefile(pubXml, pubPath+pubFileName);

			if(strOperator.Equals("delfile"))
				returnxml = delfile(pubPath+pubFileName);

			if(strOperator.Equals("readfile"))
				returnxml = readfile(pubPath,ptypeid);

			return returnxml;


		}

		/// <summary>
		/// Both paths are normalized with GetFullPath, so ".." segments are resolved before
		/// comparing. The trailing separator stops "/app/forms" from matching "/app/formsX", and
		/// the comparison ignores case. Example: base "/app/forms" and target "/app/forms/../x"
		/// become "/app/x/", which does not start with "/app/forms/", so the result is false; equal
		/// paths give true. GetFullPath throws on malformed paths.
		/// </summary>
		internal static bool isUnder(string sBase,string sTarget)
		{
			string sep = Path.DirectorySeparatorChar.ToString();
			string fullBase = Path.GetFullPath(sBase);
			if(!fullBase.EndsWith(sep))
				fullBase += sep;
			string fullTarget = Path.GetFullPath(sTarget) + sep;
			return fullTarget.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
		}

		private string writefile(string sXml,string sFile)
		{	
			string reState="ok";
			try
			{
				if(sXml != null)
				{
					// The text is decoded with unescape, prefixed with a gb2312 XML declaration
					// and encoded as GB2312, so the declared and actual encodings agree.
					// Characters that GB2312 lacks are replaced by the encoder's fallback.
					sXml = "<?xml version=\"1.0\" encoding=\"gb2312\"?>"+PubFunction.unescape(sXml);
					byte[] myByte = Encoding.GetEncoding("GB2312").GetBytes(sXml.ToCharArray());

					if(myByte!=null)
					{
						// FileMode.Create overwrites an existing file, and the using block closes
						// the stream.
						using(FileStream stream = new FileStream(sFile,FileMode.Create))
							if(stream.CanWrite)
							{
								stream.Write(myByte,0,myByte.Length);
							}
					}
				}
			}
			catch(Exception e)
			{
				reState="写格式设计文件发生如下错误："+e.Message;
			}
			
			return reState;
		}

 		private string delfile(string sFile)
 		{
				// Exceptions here reach the caller of returnXml. FileInfo.Delete does not throw
				// when the file is absent, so a missing file still yields "ok".
				FileInfo myfile=new FileInfo(sFile);
				myfile.Delete();
			return "ok";
 		}

		private string readfile(string filePath,string typeid)
		{
			string filename = "";
			string returnstr = "";

			try
			{
				//打开指定文件夹文件目录 
				DirectoryInfo dirs = new DirectoryInfo(filePath);
				FileInfo[] fi=dirs.GetFiles();
				string[] arrStr=new string[fi.Length];
				for (int i=0;i<fi.Length;i++) 
				{
					arrStr[i]=fi[i].ToString();
				}
				Array.Sort(arrStr);
				for (int i=0;i<fi.Length;i++) 
				{
					filename= Path.GetFileName(arrStr[i]);
					// Only names of the form typeid_*.xml are listed, in sorted order.
					if(filename.StartsWith(typeid+"_") && filename.EndsWith(".xml"))
						returnstr = returnstr + "<option>"+filename+"</option>";
				}
			}
			catch(Exception ex)
			{
				// Errors such as a missing folder are written to the console, and an empty list is
				// returned.
				Console.Write(ex.Message);
			}
			return returnstr;
		}
	}
}
