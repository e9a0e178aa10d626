/*
 * Cuts strings to a display width in which narrow characters count 1 and wide ones count 2,
 * looking at one UTF-16 char at a time. The two Parse methods add "..." when the width passes
 * maxLength. GetSplitString first trims the input to maxLength+1 chars. It then picks one of four
 * width rules by SplitType and cuts with no suffix. Every method is static and keeps no state
 * between calls.
 */
using UnityEngine;
using System.Text;

namespace Game.Utils.UGUI{
public class StringLengthLimit
{
	public enum SplitType
	{  
	ASCII = 1,  
	GB = 2,  
	Unicode = 3,  
	UTF8 = 4  
	}  


	/*
	 * 按照中文占据两位字节，中英文计算长度来截取最大长度并以‘...’显示后续辞
	 */
	public static string ParseEndWithEllipsis(string text, int maxLength)
	{
		// A null input is treated as empty, and empty input returns an empty string with no
		// suffix.
		if(text == null)
			text = string.Empty;
		
		string suffix = "...";
		
		string result = string.Empty;
		int showLength = 0;
		
		for (int i = 0; i < text.Length; i++){
			string temp = text.Substring(i,1);
			// A char's width comes from its UTF-8 byte count: ASCII is 1 byte and counts 1; a
			// Chinese char is 3 bytes and counts 2.
			int len = System.Text.Encoding.UTF8.GetByteCount(temp);
			
			if (len > 1)
					showLength = showLength + 2;
			else
			    showLength = showLength + 1;
				// The check runs after the width is added, so the char that crosses the limit is
				// dropped and "..." is added in its place. With "ab中文" and maxLength 4, the
				// running widths are a=1, b=2, 中=4 (kept) and 文=6, giving "ab中...". The suffix is
				// not counted in the width, and text that fits gets no suffix.
				if (showLength <= maxLength)
					result = result + temp;
				else{
					result = result + suffix;
					break;
				}
			
		}
		
		return result;
	}
	
	/// <summary>
	/// Works like ParseEndWithEllipsis, but adds "\n" once the per-line count passes numPerLine.
	/// The count resets to 0, so the char that caused the break is not counted on its new line.
	/// With numPerLine 4, "abcde" becomes "abcd\ne".
	/// </summary>
	public static string ParseEndWithEllipsisMuticleLine(string text, int maxLength, int numPerLine)
	{
		if(text == null)
			text = string.Empty;
		
		string suffix = "...";
		
		string result = string.Empty;
		int showLength = 0;
		int temChNum =0;
		
		for (int i = 0; i < text.Length; i++){
			string temp = text.Substring(i,1);
			int len = System.Text.Encoding.UTF8.GetByteCount(temp);
			
			if (len > 1){
				showLength = showLength + 2;
				temChNum = temChNum + 2;
			}
			else{
				showLength = showLength + 1;
				temChNum = temChNum + 1;
			}
			
			if (temChNum > numPerLine){
				temChNum = 0;
				result = result + "\n";
			}
			
			// The newline is added before this check, so a string cut at a line break ends in
			// "\n...".
			if (showLength <= maxLength)
				result = result + temp;
			else{
				result = result + suffix;
				break;
			}
			
		}
		
		return result;
	}

	/*
	 * 不是自动补充...的截取方式
	 */
	/// <summary>
	/// 分割名字
	/// </summary>

	public static string GetSplitString(SplitType checkType, string text, int maxLength)
	{
		// Every mode counts each char as at least 1, so chars past maxLength+1 can never be kept.
		// The one extra char lets the loops see an overflow. text must not be null, and maxLength
		// must be at least -1, or Substring throws.
		string temp = text.Substring(0, text.Length < (maxLength+1) ? text.Length : (maxLength+1));

		if(checkType == SplitType.ASCII)
			return SplitNameByASCII(temp, maxLength);
		else if(checkType == SplitType.GB)
			return SplitNameByGB(temp, maxLength);
		else if(checkType == SplitType.Unicode)
			return SplitNameByUnicode(temp, maxLength);
		else if(checkType == SplitType.UTF8)
			return SplitNameByUTF8(temp, maxLength);

		// A SplitType value outside the four handled ones returns an empty string.
		return string.Empty;
	}  
	  
	private static string SplitNameByUTF8(string temp, int maxLength)
	{
		string result = string.Empty;
		int showLength = 0;  
		for (int i = 0; i < temp.Length; i++){

			string tempStr = temp.Substring(i,1);
			// Same UTF-8 width rule as ParseEndWithEllipsis, but the cut is silent.
			int len = System.Text.Encoding.UTF8.GetByteCount(tempStr);
			if(len>1)
				showLength = showLength+2;
			else
				showLength += 1;
			if (showLength <= maxLength)
				result = result + tempStr;
			else
			break;  
		}  
		
		return result;
	}
	  
	private static string SplitNameByUnicode(string temp, int maxLength)
	{
		string result = string.Empty;
		int showLength = 0;  
		for (int i = 0; i < temp.Length; i++){  
			string tempStr = temp.Substring(i,1);
			byte[] utf16Bytes = System.Text.Encoding.Unicode.GetBytes(tempStr);
			// Encoding.Unicode is UTF-16 little-endian, so byte [1] is the high byte of the code
			// unit. Zero means the unit is at most 0xFF and counts 1. So 'é' (E9 00) counts 1 here
			// but 2 in UTF-8 mode, while '中' (2D 4E) counts 2.
			if (utf16Bytes.Length == 2){
				int lowerByte = utf16Bytes[1];
				if (lowerByte == 0x00){
					showLength += 1;
				} else {
					showLength = showLength+2;
				}
			}
			
			if (showLength <= maxLength)
				result = result + tempStr;
			else
			break;  
		}  
		
		return result;
	}
	  
	private static string SplitNameByGB(string temp, int maxLength)
	{
		string result = string.Empty;
		int showLength = 0;  
		for (int i = 0; i < temp.Length; i++){  
			string tempStr = temp.Substring(i,1);
			// The width depends on the byte length under Encoding.Default, which is the runtime's
			// default encoding. Only a one-byte result counts as 1.
			byte[] gbBytes = Encoding.Default.GetBytes(tempStr);
			if(gbBytes.Length==1)
				showLength += 1;
			else
				showLength += 2;
			if (showLength <= maxLength)
				result = result + tempStr;
			else
			break;  
		}  
		
		return result;
	}
	  
	private static string SplitNameByASCII(string temp, int maxLength) {
		string result = string.Empty;
		int showLength = 0;  
		for (int i = 0; i < temp.Length; i++)  
		{
			// Encoding.ASCII writes '?' (63) for any non-ASCII char, so those count as width 2; a
			// literal '?' in the name is counted as 2 too. Each char is encoded alone, so each half
			// of a surrogate pair counts 2, as in the other split modes.
			byte[] asciiBytes = Encoding.ASCII.GetBytes(temp.Substring(i, 1));
			if(asciiBytes[0] == 63)  
				showLength = showLength + 2;
			else
				showLength += 1;
			if (showLength <= maxLength)
				result = result + temp.Substring(i, 1);
			else if (showLength > maxLength)
				break;
		}
	    // If the whole trimmed input fitted, the input string itself is returned; it holds the
	    // same chars as the built result.
	    if (showLength <= maxLength) 
			result = temp;
	
		return result;
	}  
}
}
