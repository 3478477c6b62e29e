using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using eprintdll;

// Does what a page of the web application does: example.exe SQL ESCAPED-TEXT [editeprint-operator]
// The site is the current folder; its design files lie in fceform/djfile/.
class Program
{
	static void Main(string[] args)
	{
		string sPath = Directory.GetCurrentDirectory() + "/common/";
		DataSet ds = new DataSet();
		Console.WriteLine(ds.sql_xmldata(args[0]));
		Console.WriteLine(ds.sql_columnsXmldata(args[0], 2));
		Console.WriteLine(PubFunction.fcTrans(args[1]));

		Console.WriteLine(new PathFile(null, "<root><path></path><name></name></root>", sPath).returnXml("GetAllDjFileName"));
		string op = args.Length > 2 ? args[2] : "readfile";
		Console.WriteLine(new editeprint(args[1], sPath, "djfile/", "1", "1_form.xml", "/fceform/").returnXml(op));
		HttpContext context = new HttpContext(new SimpleWorkerRequest("image.aspx", "", Console.Out));
		Console.WriteLine(new imagefield("t", "img", "id", "1", context.Request, context.Response).returnXml("readimage"));
	}
}
