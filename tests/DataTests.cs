/*
 * Rebuilds a three-row goods table in eprintsample.db once, in the static constructor, before any
 * test here runs. It then checks the XML that DataSet.sql_xmldata and sql_columnsXmldata build
 * from queries on that table, and that a failing query puts the database's error text in the
 * answer. It also checks that imagefield.readimage writes the keyed row's blob to the response,
 * reached through Reflect.Call.
 */
using System.IO;
using System.Web;
using System.Web.Hosting;
using eprintdll;
using Mono.Data.Sqlite;
using Xunit;

// Queries and the image column, on the SQLite file that the "eprintsample" setting names.
public class DataTests
{
	static DataTests()
	{
		using (SqliteConnection con = new SqliteConnection("Data Source=eprintsample.db"))
		{
			con.Open();
			SqliteCommand cmd = con.CreateCommand();
			// Dropping the table first means every run starts from the same rows. Row 1's name
			// holds <, & and > to test escaping, and row 3 has NULL in name and img.
			cmd.CommandText = "drop table if exists goods; create table goods(id INT, name VARCHAR(20), price DECIMAL(10,2), img BLOB);"
				+ "insert into goods values(1, 'a<b & c>d', 1.5, cast('img1' as blob)), (2, 'pen', 2.25, cast('img2' as blob)), (3, NULL, 3, NULL);";
			cmd.ExecuteNonQuery();
		}
	}

	[Fact]
	public void SqlXmldataAnswersRowsAndFieldTypes()
	{
		string xml = new DataSet().sql_xmldata("select id, name, price from goods order by id");
		// A NULL value gives an empty fcnull element in place of its td cell. The set part follows
		// the rows, with pages and one field entry per column.
		Assert.StartsWith("<root><tr><td>1</td><td>a&lt;b &amp; c&gt;d</td><td>1.5</td></tr><tr><td>2</td><td>pen</td><td>2.25</td></tr><tr><td>3</td><fcnull></fcnull><td>3</td></tr><set><pages>1</pages><fields>", xml);
		Assert.Contains("<fieldname>id</fieldname><datatype>整数</datatype>", xml);
		Assert.Contains("<fieldname>name</fieldname><datatype>字符</datatype>", xml);
		Assert.Contains("<fieldname>price</fieldname><datatype>实数</datatype>", xml);
		Assert.EndsWith("</fields></set></root>", xml);
	}

	[Fact]
	public void SqlColumnsXmldataPutsRecordsSideBySide()
	{
		string xml = new DataSet().sql_columnsXmldata("select id, name from goods order by id", 2);
		// With two records per line, records 1 and 2 share the first tr. Record 3 is alone in the
		// second tr, so the missing record's cells are empty td elements.
		Assert.StartsWith("<root><tr><td>1</td><td>a&lt;b &amp; c&gt;d</td><td>2</td><td>pen</td></tr><tr><td>3</td><fcnull></fcnull><td></td><td></td></tr><set><pages>3</pages>", xml);
		Assert.Contains("<displaylabel>name</displaylabel>", xml);
		// The second record's copy of each column gets the suffix 2 in both fieldname and
		// displaylabel.
		Assert.Contains("<fieldname>id2</fieldname><datatype>整数</datatype><displaylabel>id2</displaylabel>", xml);
		Assert.Contains("<displaylabel>name2</displaylabel>", xml);
		// Two columns times two records gives 4 field entries; a split yields one piece more than
		// its matches.
		Assert.Equal(4, xml.Split(new[] { "<field>" }, System.StringSplitOptions.None).Length - 1);
	}

	[Fact]
	public void QueryOnMissingTableAnswersTheError()
	{
		Assert.Contains("no such table: nosuchtable", new DataSet().sql_xmldata("select * from nosuchtable"));
		Assert.Contains("no such table: nosuchtable", new DataSet().sql_columnsXmldata("select * from nosuchtable", 2));
	}

	[Fact]
	public void ReadimageWritesTheKeyedRowsBytes()
	{
		StringWriter output = new StringWriter();
		HttpContext context = new HttpContext(new SimpleWorkerRequest("image.aspx", "", output));
		imagefield image = new imagefield("goods", "img", "id", "2", context.Request, context.Response);
		// readimage answers an empty string and writes the blob to the response; the Flush sends
		// it to the StringWriter.
		Assert.Equal("", Reflect.Call(image, "readimage"));
		context.Response.Flush();
		Assert.Equal("img2", output.ToString());

		// A column read that throws must still release the database.
		Reflect.Call(new imagefield("goods", "[img]", "id", "2", context.Request, context.Response), "readimage");
		// The one-second timeout makes this write fail fast if the throwing read above still holds
		// the file, instead of waiting.
		using (SqliteConnection con = new SqliteConnection("Data Source=eprintsample.db; Default Timeout=1"))
		{
			con.Open();
			new SqliteCommand("update goods set id = id where id = 2", con).ExecuteNonQuery();
		}
	}
}
