/*
 * Each test instance gets its own site folder under the temp path, named with a new Guid, so tests
 * share no files. Make creates a folder under the site and writes a placeholder form into each
 * named file. The tests then check form listing (PathFile.GetAllDjFileName) and editeprint's
 * writefile, isUnder, delfile and readfile through Reflect.Call.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using eprintdll;
using Xunit;

// The design files of a site: its common folder is common/, its forms lie in fceform/djfile/.
public class FileTests
{
	/// <summary>
	/// The trailing slash lets folder and file names be joined by plain concatenation.
	/// </summary>
	readonly string site = Path.Combine(Path.GetTempPath(), "eprint-" + Guid.NewGuid().ToString("N")) + "/";

	string Make(string folder, params string[] names)
	{
		Directory.CreateDirectory(site + folder);
		foreach (string name in names)
			File.WriteAllText(site + folder + name, "<form/>");
		return site + folder;
	}

	[Fact]
	public void GetAllDjFileNameListsTheFormFolderSorted()
	{
		Make("common/");
		Make("fceform/djfile/", "b.xml", "a.xml");
		Make("other/", "c.xml");
		// With an empty name, the listing is of fceform/djfile/, sorted by name, and other/ is
		// left out.
		Assert.Equal("<option>a.xml</option><option>b.xml</option>",
			Reflect.Call(new PathFile(null, "<root><path></path><name></name></root>", site + "common/"), "GetAllDjFileName"));
		Assert.Equal("<option>c.xml</option>",
			Reflect.Call(new PathFile(null, "<root><path></path><name>other/</name></root>", site + "common/"), "GetAllDjFileName"));
		// A name holding ../ gives an empty list.
		Assert.Equal("",
			Reflect.Call(new PathFile(null, "<root><path></path><name>../other/</name></root>", site + "fceform/common/"), "GetAllDjFileName"));
	}

	[Fact]
	public void WritefileSavesDecodedTextInGb2312()
	{
		string folder = Make("fceform/djfile/");
		editeprint edit = new editeprint("", site + "common/", "djfile/", "1", "1_a.xml", "/fceform/");
		// %3C and %3E decode to < and >, and %u4E2D to 中, which GB2312 stores as the bytes D6 D0.
		// An XML declaration naming gb2312 is put in front.
		Assert.Equal("ok", Reflect.Call(edit, "writefile", "%3Cform/%3E%u4E2D", folder + "1_a.xml"));
		byte[] expected = Encoding.ASCII.GetBytes("<?xml version=\"1.0\" encoding=\"gb2312\"?><form/>").Concat(new byte[] { 0xD6, 0xD0 }).ToArray();
		Assert.Equal(expected, File.ReadAllBytes(folder + "1_a.xml"));

		// Text cut off inside an escape is refused and the saved design stays.
		Assert.StartsWith("写格式设计文件发生如下错误：", (string)Reflect.Call(edit, "writefile", "%3Cform/%3E%u4E", folder + "1_a.xml"));
		Assert.Equal(expected, File.ReadAllBytes(folder + "1_a.xml"));
	}

	[Fact]
	public void IsUnderRefusesAFileOutsideTheDesignFolder()
	{
		// The folder path itself holds common/../. A file directly inside it is accepted, while
		// ../x.xml leads out and is refused.
		string folder = site + "common/../fceform/djfile/";
		Assert.True((bool)Reflect.Call(typeof(editeprint), "isUnder", folder, folder + "1_a.xml"));
		Assert.False((bool)Reflect.Call(typeof(editeprint), "isUnder", folder, folder + "../x.xml"));
	}

	[Fact]
	public void DelfileRemovesTheFile()
	{
		string folder = Make("fceform/djfile/", "1_a.xml");
		editeprint edit = new editeprint("", site + "common/", "djfile/", "1", "1_a.xml", "/fceform/");
		Assert.Equal("ok", Reflect.Call(edit, "delfile", folder + "1_a.xml"));
		Assert.False(File.Exists(folder + "1_a.xml"));
	}

	[Fact]
	public void ReadfileListsTheFilesOfOneType()
	{
		string folder = Make("fceform/djfile/", "1_b.xml", "2_a.xml", "1_a.xml", "1_c.txt", "11_a.xml");
		editeprint edit = new editeprint("", site + "common/", "djfile/", "1", "", "/fceform/");
		// Only names starting with the type "1_" and ending in .xml are kept, sorted. 2_a.xml,
		// 11_a.xml and 1_c.txt are dropped.
		Assert.Equal("<option>1_a.xml</option><option>1_b.xml</option>", Reflect.Call(edit, "readfile", folder, "1"));
	}
}
