/*
 * Checks that fcTrans decodes %uXXXX and %XX escapes and answers empty on a broken %u escape. Also
 * checks that returnXml on PathFile, editeprint and imagefield answers the expired-demo message.
 */
using System.Web;
using System.Web.Hosting;
using eprintdll;
using Xunit;

public class PubFunctionTests
{
	[Fact]
	public void FcTransDecodesUnicodeAndEscapedPieces()
	{
		// %u4E2D is 中, %20 a space, %3C is <, %u6587 is 文 and %27 an apostrophe.
		Assert.Equal("a中 b<文'c", PubFunction.fcTrans("a%u4E2D%20b%3C%u6587%27c"));
	}

	[Fact]
	public void FcTransAnswersEmptyOnMalformedUnicode()
	{
		Assert.Equal("", PubFunction.fcTrans("ab%u4Z00"));
		Assert.Equal("", PubFunction.fcTrans("ab%u4E"));
	}

	[Fact]
	public void ReturnXmlAnswersExpiredDemo()
	{
		HttpContext context = new HttpContext(new SimpleWorkerRequest("image.aspx", "", new System.IO.StringWriter()));
		Assert.Equal("演示版过期，操作失败", new PathFile(null, "<root/>", "/").returnXml("GetAllDjFileName"));
		Assert.Equal("演示版过期，操作失败", new editeprint("", "/", "", "1", "1_a.xml", "").returnXml("readfile"));
		Assert.Equal("演示版过期，操作失败", new imagefield("t", "img", "id", "1", context.Request, context.Response).returnXml("readimage"));
	}
}
