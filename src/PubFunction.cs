/*
 * Helpers shared by the request handlers: a cutoff check that every returnXml calls first, and a
 * decoder for JavaScript escape()-style text. unescape splits its input at each %u sequence. The
 * text before the sequence goes through tmptrans, which uses a fixed table of %XX codes, and the
 * sequence itself goes through unicode2String; unescape then recurses on the rest.
 */
using System;
using System.Globalization;

namespace eprintdll
{
	public class PubFunction
	{
		public PubFunction()
		{
		}
		
		/// <summary>
		/// Returns true once the current local time reaches a fixed cutoff date and false before
		/// it. Callers treat true as a reason to refuse the operation.
		/// </summary>
		public static bool compareDate()
		{
			int val;
			IFormatProvider provider = new CultureInfo("fr-FR", true);
			DateTime MyDT = DateTime.Parse("2009-01-01", provider);
			val = DateTime.Now.CompareTo(MyDT);
			if (val < 0)
				return false;
			else
				return true;
		}

		/// <summary>
		/// Any exception from unescape, such as a malformed hex digit, is logged to the console and
		/// turned into an empty result.
		/// </summary>
		public static string fcTrans(string sSource)
		{
			string sReturn="";
			try
			{
				sReturn = PubFunction.unescape(sSource);
			}
			catch (Exception e)
			{
				System.Console.WriteLine(e.Message);
			}
			return(sReturn);
		}

		/// <summary>
		/// 字符处理
		/// </summary>
		public static string unescape(string src)
		{
			// Null and empty input are returned unchanged, and this check also ends the recursion.
			if(src == null)
				return src;
			if(src.Equals(""))
				return src;
			int i;
			i = src.IndexOf("%u");
			if(i<0)
				return tmptrans(src);
			string tmp = src.Substring(0,i);
			string str = tmptrans(tmp);
			
			string pstr = "";
			// A %u escape is taken as six characters. For "ab%u00ffcd", i=2, so "ab" goes through
			// tmptrans, "%u00ff" is decoded, and unescape recurses on "cd". If fewer than six
			// characters remain, unicode2String reads past the end and throws.
			if(i+6<src.Length)
			{
				tmp = src.Substring(i,6);
				pstr = src.Substring(i+6,src.Length-i-6);
			}
			else
			{
				tmp = src.Substring(i,src.Length-i);
				pstr = "";
			}
			tmp= tmp.Replace("%","\\");
			str+=unicode2String(tmp);
			return str+unescape(pstr);
		}

		public static string unicode2String(string theString) 
		{

			char aChar;
			int len = theString.Length;
			string outBuffer  = "";
			int x = 0;
			while (x < len)
			{
				aChar = Convert.ToChar(theString.Substring(x,1));
				x++;
				if (aChar == '\\')
				{
					aChar = Convert.ToChar(theString.Substring(x,1));
					x++;
					if (aChar == 'u')
					{
						// Read the xxxx
						int value=0;	// 0 ... 65535
						// Exactly four hex digits are read. Each one shifts the running value left
						// by 4 bits and adds the digit, so "00ff" gives 0, 0, 15, and then
						// 15*16+15=255. The maximum, 65535, still fits in a char.
						for (int y=0; y<4; y++)
						{
							aChar = Convert.ToChar(theString.Substring(x,1));
							x++;
							
							switch (aChar)
							{
								case '0':
								case '1':
								case '2':
								case '3':
								case '4':
								case '5':
								case '6':
								case '7':
								case '8':
								case '9':
									value = (value << 4) + aChar - '0';
									break;
								case 'a':
								case 'b':
								case 'c':
								case 'd':
								case 'e':
								case 'f':
									value = (value << 4) + 10 + aChar - 'a';
									break;
								case 'A':
								case 'B':
								case 'C':
								case 'D':
								case 'E':
								case 'F':
									value = (value << 4) + 10 + aChar - 'A';
									break;
								// Any non-hex character throws, and fcTrans turns that into an
								// empty string.
								default:
									throw new Exception("Malformed \\uxxxx encoding.");
							}
						}
						outBuffer = Convert.ToChar(value).ToString();
					}
				}
				else
					outBuffer = aChar.ToString();
			}
			return outBuffer;
		}

		/// <summary>
		/// Scans left to right. At a % with at least two characters after it, the three-character
		/// code is looked up in the table; a code that is not in the table is kept verbatim, and
		/// either way the scan moves three characters on. Because decoding is a single pass,
		/// "%2527" yields "%27", not an apostrophe.
		/// </summary>
		public static string tmptrans(string theString) 
		{
			int len = theString.Length;
			string aChar="";
			string bChar="";
			string cChar="";
			string outbuff = "";
			int x = 0;
			while (x < len)
			{
				aChar = theString.Substring(x,1);
				//当出现转义符，判断是否三个字符
				if(aChar.Equals("%") && x<len-2)
				{
					bChar = theString.Substring(x,3);
					cChar=bChar;
					if(bChar.Equals("%27"))
						cChar="'";
					if(bChar.Equals("%21"))
						cChar="!";
					if(bChar.Equals("%23"))
						cChar="#";
					if(bChar.Equals("%24"))
						cChar="$";
					if(bChar.Equals("%25"))
						cChar="%";
					if(bChar.Equals("%5E"))
						cChar="^";
					if(bChar.Equals("%26"))
						cChar="&";
					if(bChar.Equals("%28"))
						cChar="(";
					if(bChar.Equals("%29"))
						cChar=")";
					if(bChar.Equals("%3D"))
						cChar="=";
					if(bChar.Equals("%7B"))
						cChar="{";
					if(bChar.Equals("%7D"))
						cChar="}";
					if(bChar.Equals("%5B"))
						cChar="[";
					if(bChar.Equals("%5D"))
						cChar="]";
					if(bChar.Equals("%20"))
						cChar=" ";
					if(bChar.Equals("%2C"))
						cChar=",";
					if(bChar.Equals("%3F"))
						cChar="?";
					if(bChar.Equals("%7C"))
						cChar="|";
					if(bChar.Equals("%60"))
						cChar="`";
					if(bChar.Equals("%7E"))
						cChar="~";
					// Line feed, carriage return and tab all become a single space, so decoded
					// text loses its line breaks.
					if(bChar.Equals("%0A"))
						cChar=" ";
					if(bChar.Equals("%0D"))
						cChar=" ";
					if(bChar.Equals("%09"))
						cChar=" ";
					if(bChar.Equals("%3C"))
						cChar="<";
					if(bChar.Equals("%3E"))
						cChar=">";
					if(bChar.Equals("%3B"))
						cChar=";";
					if(bChar.Equals("%5C"))
						cChar="\\";
					if(bChar.Equals("%22"))
						cChar="\"";
					
					outbuff=outbuff+cChar;
					x += 3;
				}
				else
				{
					//转义字符没有出现，直接拼出字符
					outbuff=outbuff+aChar;
					x ++;
				}
			}
			return outbuff; 
		}

	}
}
