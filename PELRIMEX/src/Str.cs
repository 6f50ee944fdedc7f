namespace PELRIMEX
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.IO;
	using System.Text;
	using System.Windows.Forms;
	using PELRIMEX.Translate;

/**
Class that contain text processing methods.  
*/
	public static class Str
	{
		#region Fields

		/** Directory separator char. */
		public static readonly string DS = Path.DirectorySeparatorChar.ToString();
		/** Alternative directory separator char. */
		public static readonly string ADS = Path.AltDirectorySeparatorChar.ToString();
		/** Double directory separator char.*/
		public static readonly string DSS = DS + DS;
		/** New line environment. */
		public static readonly string NL = Environment.NewLine;
		/** Double new line (NL + NL). */
		public static readonly string NLL = NL + NL;
		/** Triple new line (NL + NL + NL).*/
		public static readonly string NLLL = NLL + NL;
		/** Windows New Line environment (CR + LF). */
		public static readonly string WinNL = "\r\n";
		/** Unix New Line environment (LF). */
		public static readonly string UnixNL = "\n";
		/** Carriage Return (CR). */
		public static readonly string CR = "\r";
		/** Volum separator char. */
		public static readonly string VS = Path.VolumeSeparatorChar.ToString();
		/** Empty string. */
		public static readonly string Empty = string.Empty;
		/** Dot (.) */
		public static readonly string DOT = ".";
		/** Space () */
		public static readonly string SP = " ";
		/** Underscore (_) */
		public static readonly string US = "_";
		/** Dash (-) */
		public static readonly string DASH = "-";
		/** Hash (#) */
		public static readonly string HASH = "#";
		/** Tab (\t) */
		public static readonly string TAB = "\t";
		/** Qoute (") */
		public static readonly string QU = "\"";
		/** String comparison type. */
		public static readonly StringComparison Case = StringComparison.OrdinalIgnoreCase;
		/** Remove empty entries. */
		public static readonly StringSplitOptions RemEmpty = StringSplitOptions.RemoveEmptyEntries;
		/** Keep empty entries. */
		public static readonly StringSplitOptions RemNone = StringSplitOptions.None;
		/** Arrow down. */
		public static readonly string ArrowDown = "  🡓";
		/** Arrow up. */
		public static readonly string ArrowUp = "  🡑";
		/** Down. */
		public static readonly string Down = "🞃";
		/** Up. */
		public static readonly string Up = "🞁";
		/** Contain the string representation of this character: ' '.<br/>
		<b>Used with 'string.Split(...)'</b> */
		public static readonly string[] SepSP = new string[] { SP };
		/** Contain the string representation of these 2 character: ' ', '_'.<br/>
		<b>Used with 'string.Split(...)'</b>*/
		public static readonly string[] SepSPUS = new string[] { SP, US };

		#endregion



		#region General

		/**
		 Converts this <see cref="int"/> value into its <see cref="string"/> representation.
		 @param n <b>int</b>
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				int n = 34506;
				string nAsString = Str.N(n);

				// 'nAsString' is now "34506".
			</code>
		 
		*/
		public static string N(int n) => n.ToString();
		/**
		 Converts this <see cref="int"/> value into its <see cref="string"/> representation, with a specific zero prefix size.
		 @param n <b>int</b>
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;
	
				int n = 34506;
				string nAsString = Str.N(n, (byte)6);
				
				// 'nAsString' is now "0034506".
			</code>
		 
		*/
		public static string N(int n, byte zeroPrefix = 0)
		{
			// zeroPrefix k pads to k + 1 digits. Example: 34506 with 6 gives "0034506" (7 digits).
			// Every value above 9 pads to 11 digits. A negative number keeps its minus sign ahead
			// of the padding, so -5 with 2 gives "-005".
			switch (zeroPrefix)
			{
				case 0: return n.ToString();
				case 1: return n.ToString("00");
				case 2: return n.ToString("000");
				case 3: return n.ToString("0000");
				case 4: return n.ToString("00000");
				case 5: return n.ToString("000000");
				case 6: return n.ToString("0000000");
				case 7: return n.ToString("00000000");
				case 8: return n.ToString("000000000");
				case 9: return n.ToString("0000000000");
				default: return n.ToString("00000000000");
			}
		}



		/**
		 Returns a string array which contains the substrings in this text that are delimited by the <paramref name="sep"/>'s.<br/>
		 If <paramref name="remEmpty"/> is 'true' it will <see cref="StringSplitOptions.RemoveEmptyEntries"/>.<br/>
		 @param text The string to split.
		*/
		public static string[] Split(string text, bool remEmpty, params string[] sep) => text.Split((sep == null || sep.Length == 0) ? SepSP : sep, remEmpty ? RemEmpty : RemNone);
		/**
		 Returns a string array which contains the substrings in this text that are delimited by the <paramref name="sep"/>'s.<br/>
		 It will <see cref="StringSplitOptions.RemoveEmptyEntries"/>.<br/>
		 @param text The string to split.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string[] arr = Str.Split("john\r\nwick\r\nkilled\r\nall\r\nthe\r\nconstant", true, Str.NL);
				Console.WriteLine(arr.Length); // Will be 6.
			</code>
		 
		*/
		public static string[] Split(string text, params string[] sep) => Split(text, true, sep);
		/**
		 Returns a string array which contains the substrings in this text that are delimited by the <paramref name="sep"/>'s, and the amount they Split it into via <paramref name="count"/>.<br/>
		 If <paramref name="remEmpty"/> is 'true' it will <see cref="StringSplitOptions.RemoveEmptyEntries"/>.<br/>
		 @param text The string to split.
		*/
		public static string[] Split(string text, out int count, bool remEmpty, params string[] sep)
		{
			// A null or empty separator array falls back to a single space, so callers may pass no
			// separators at all.
			string[] arr = text.Split((sep == null || sep.Length == 0) ? SepSP : sep, remEmpty ? RemEmpty : RemNone);
			count = arr.Length;
			return arr;
		}
		/**
		 Returns a string array which contains the substrings in this text that are delimited by the <paramref name="sep"/>'s, and the amount they Split it into via <paramref name="count"/>.<br/>
		 It will <see cref="StringSplitOptions.RemoveEmptyEntries"/>.<br/>
		 @param text The string to split.
		*/
		public static string[] Split(string text, out int count, params string[] sep) => Split(text, out count, true, sep);
		/**
		 Returns 'true' and a string array which contains the substrings in this text that are delimited by the <paramref name="sep"/>'s, if it were split into a total of more than the given <paramref name="countBiggerThan"/>.
		 <br/>
		 If it were to be split into a total of no more than the given <paramref name="countBiggerThan"/>, then this method will return 'false'. <paramref name="split"/> still holds the split of the text.<br/><br/>
		 If <paramref name="countBiggerThan"/> is negative, it will default to 1.<br/>
		 If <paramref name="remEmpty"/> is 'true' it will <see cref="StringSplitOptions.RemoveEmptyEntries"/>.<br/>
		 <b>Example:</b>
		 <br/>
		 
		 
			<code>
				using PELRIMEX;

				// Returns false because Split(...) will return an array of just 2 elements, which is not more than 2.
				Str.Split("john wick", out string[] split, out int count, 2, true);
			</code>
		 
		 */
		public static bool Split(string text, out string[] split, out int count, int countBiggerThan, bool remEmpty, params string[] sep)
		{
			// Only negative thresholds are raised to 1. A threshold of 0 stays 0 and means at
			// least one piece.
			if (countBiggerThan < 0) countBiggerThan = 1;
			split = Split(text, out count, remEmpty, sep);
			return count > countBiggerThan;
		}
		/**
		 Returns 'true' and a string array which contains the substrings in this text that are delimited by the <paramref name="sep"/>'s, if it were split into a total of more than the given <paramref name="countBiggerThan"/>.
		 <br/>
		 If it were to be split into a total of no more than the given <paramref name="countBiggerThan"/>, then this method will return 'false'. <paramref name="split"/> still holds the split of the text.<br/><br/>
		 If <paramref name="countBiggerThan"/> is negative, it will default to 1.<br/>
		 It will <see cref="StringSplitOptions.RemoveEmptyEntries"/>.<br/>
		 <b>Example:</b>
		 <br/>
		 
		 
			<code>
				using PELRIMEX;

				// Returns false because Split(...) will return an array of just 2 elements, which is not more than 2.
				Str.Split("john wick", out string[] split, out int count, 2);
			</code>
		 
		 */
		public static bool Split(string text, out string[] split, out int count, int countBiggerThan, params string[] sep) => Split(text, out split, out count, countBiggerThan, true, sep);
		/**
		 Returns 'true' and a string array which contains the substrings in this text that are delimited by the <paramref name="sep"/>'s, if it were split into a total of more than 1.
		 <br/>
		 If it were to be split into a total of no more than 1, then this method will return 'false'. <paramref name="split"/> still holds the split of the text.<br/><br/>
		 If <paramref name="remEmpty"/> is 'true' it will <see cref="StringSplitOptions.RemoveEmptyEntries"/>.<br/>
		 <b>Example:</b>
		 <br/>
		 
		 
			<code>
				using PELRIMEX;

				// Returns true because Split(...) will return an array of 2 element.
				Str.Split("john wick", out string[] split, out int count, true);
			</code>
		 
		 */
		public static bool Split(string text, out string[] split, out int count, bool remEmpty, params string[] sep) => Split(text, out split, out count, 1, remEmpty, sep);
		/**
		 Returns 'true' and a string array which contains the substrings in this text that are delimited by the <paramref name="sep"/>'s, if it were split into a total of more than 1.
		 <br/>
		 If it were to be split into a total of no more than 1, then this method will return 'false'. <paramref name="split"/> still holds the split of the text.<br/><br/>
		 It will <see cref="StringSplitOptions.RemoveEmptyEntries"/>.<br/>
		 <b>Example:</b>
		 <br/>
		 
		 
			<code>
				using PELRIMEX;

				// Returns true because Split(...) will return an array of 2 element.
				Str.Split("john wick", out string[] split, out int count);
			</code>
		 
		 */
		public static bool Split(string text, out string[] split, out int count, params string[] sep) => Split(text, out split, out count, 1, true, sep);
		/**
		 Returns 'true' and a string array which contains the substrings in this text that are delimited by the <paramref name="sep"/>'s, if it were split into a total of more than 1.
		 <br/>
		 If it were to be split into a total of no more than 1, then this method will return 'false'. <paramref name="split"/> still holds the split of the text.<br/><br/>
		 It will <see cref="StringSplitOptions.RemoveEmptyEntries"/>.<br/>
		 <b>Example:</b>
		 <br/>
		 
		 
			<code>
				using PELRIMEX;

				// Returns true because Split(...) will return an array of 2 element.
				Str.Split("john wick", out string[] split);
			</code>
		 
		 */
		public static bool Split(string text, out string[] split, params string[] sep) => Split(text, out split, out int count, 1, true, sep);



		/**
         Splits then trims this string.<br/>
         Example: Source will be "  a,, b,, from, the,,   population". This method with parameter sep = "," will return Split = {"a", "b", "from", "the", "population"}.<br/>
         @param text Text to split and trim.
        */
		public static List<string> SplitTrim(string text, out int count, bool remEmpty, char[] trimChars, params string[] sep)
		{
			List<string> split = new List<string>();
			// Unlike Split, SplitTrim with no separators does not fall back to a space. It returns
			// an empty list with count 0.
			if (sep == null || sep.Length == 0)
			{
				count = 0;
				return split;
			}

			string[] arr = text.Split(sep, remEmpty ? RemEmpty : RemNone);

			// Entries that trim to nothing are always dropped, whatever remEmpty says. remEmpty
			// only changes the raw split before trimming. Example: "  a,, b" with "," gives "a"
			// and "b" either way.
			if (trimChars == null || trimChars.Length == 0)
			{
				for (int i = 0, len = arr.Length; i < len; i++)
				{
					string txt = arr[i].Trim();
					if (txt != Empty) split.Add(txt);
				}
			}
			else
			{
				for (int i = 0, len = arr.Length; i < len; i++)
				{
					string txt = arr[i].Trim(trimChars);
					if (txt != Empty) split.Add(txt);
				}
			}
			// count is the number of kept entries after trimming, not the raw split length.
			count = split.Count;
			return split;
		}
		public static List<string> SplitTrim(string text, out int count, char[] trimChars, params string[] sep) => SplitTrim(text, out count, true, trimChars, sep);
		public static List<string> SplitTrim(string text, out int count, bool remEmpty, params string[] sep) => SplitTrim(text, out count, remEmpty, null, sep);
		public static List<string> SplitTrim(string text, out int count, params string[] sep) => SplitTrim(text, out count, true, null, sep);
		public static List<string> SplitTrim(string text, bool remEmpty, char[] trimChars, params string[] sep) => SplitTrim(text, out int count, remEmpty, trimChars, sep);
		public static List<string> SplitTrim(string text, char[] trimChars, params string[] sep) => SplitTrim(text, out int count, true, trimChars, sep);
		public static List<string> SplitTrim(string text, bool remEmpty, params string[] sep) => SplitTrim(text, out int count, remEmpty, null, sep);
		public static List<string> SplitTrim(string text, params string[] sep) => SplitTrim(text, out int count, true, null, sep);



		/**
          Splits then trims this string and returns 'true' and a split of this string, if it were split into a total of more than the given <paramref name="countBiggerThan"/>.
          <br/>
          If it were to be split into a total of no more than the given <paramref name="countBiggerThan"/>, then this method will return 'false'. <paramref name="split"/> still holds the split of the text.
          <br/><br/>
          If <paramref name="countBiggerThan"/> is negative, it will default to 1.<br/>
          <b>Example:</b>
          <br/>
          
          
          <code>
          using PELRIMEX;

          // 'SplitTrim(...)' will return a list of 2 elements.
          Str.SplitTrim("john wick, wickJohn", out var split, out var count, 0, ",");
          </code>
          
         */
		public static bool SplitTrim(string text, out List<string> split, out int count, int countBiggerThan, bool remEmpty, char[] trimChars, params string[] sep)
		{
			// Same rule as Split: only a negative threshold becomes 1, and 0 is kept.
			if (countBiggerThan < 0) countBiggerThan = 1;
			split = SplitTrim(text, out count, remEmpty, trimChars, sep);
			return count > countBiggerThan;
		}
		public static bool SplitTrim(string text, out List<string> split, out int count, int countBiggerThan, char[] trimChars, params string[] sep) => SplitTrim(text, out split, out count, countBiggerThan, true, trimChars, sep);
		public static bool SplitTrim(string text, out List<string> split, out int count, int countBiggerThan, bool remEmpty, params string[] sep) => SplitTrim(text, out split, out count, countBiggerThan, remEmpty, null, sep);
		public static bool SplitTrim(string text, out List<string> split, out int count, int countBiggerThan, params string[] sep) => SplitTrim(text, out split, out count, countBiggerThan, true, null, sep);
		public static bool SplitTrim(string text, out List<string> split, out int count, bool remEmpty, char[] trimChars, params string[] sep) => SplitTrim(text, out split, out count, 1, remEmpty, trimChars, sep);
		public static bool SplitTrim(string text, out List<string> split, out int count, char[] trimChars, params string[] sep) => SplitTrim(text, out split, out count, 1, true, trimChars, sep);
		public static bool SplitTrim(string text, out List<string> split, out int count, bool remEmpty, params string[] sep) => SplitTrim(text, out split, out count, 1, remEmpty, null, sep);
		public static bool SplitTrim(string text, out List<string> split, out int count, params string[] sep) => SplitTrim(text, out split, out count, 1, true, null, sep);
		public static bool SplitTrim(string text, out List<string> split, bool remEmpty, char[] trimChars, params string[] sep) => SplitTrim(text, out split, out int count, 1, remEmpty, trimChars, sep);
		public static bool SplitTrim(string text, out List<string> split, char[] trimChars, params string[] sep) => SplitTrim(text, out split, out int count, 1, true, trimChars, sep);
		public static bool SplitTrim(string text, out List<string> split, bool remEmpty, params string[] sep) => SplitTrim(text, out split, out int count, 1, remEmpty, null, sep);
		public static bool SplitTrim(this string text, out List<string> split, params string[] sep) => SplitTrim(text, out split, out int count, 1, true, null, sep);

		#endregion



		#region StartsWith

		/**
		 Determines whether this string <paramref name="text"/> begins with the specified string <paramref name="start"/>.<br/>
		 @param text The <see cref="string"/> to check if it starts with <paramref name="start"/>.
		 <br/>
		 <b>Example:</b>
		 <br/>
		
			<code>
				using PELRIMEX;

				if (Str.StartsWith("john wick", "john")) Console.WriteLine("Result: 'Killed 4 constants.'");
				else Console.WriteLine("Run, run for cover"); 
	
				// Outputs: 'Result: Killed 4 constants.'
			</code>
		
		*/
		public static bool StartsWith(string text, string start, bool ignoreCase = true)
		{
			if (!ignoreCase) return text.StartsWith(start);
			return text.StartsWith(start, Case);
		}
		/**
		 Determines whether this string <paramref name="text"/> does NOT begin with the specified string <paramref name="start"/>. Returns the opposite of the result of <see cref="StartsWith(string, string, bool)"/>.<br/>
		 @param text The <see cref="string"/> to check if it starts with <paramref name="start"/>.
		*/
		public static bool NotStartsWith(string text, string start, bool ignoreCase = true) => !StartsWith(text, start, ignoreCase);

		/**
         Determines whether this string <paramref name="text"/> begins with the specified string in <paramref name="start"/>.<br/>
         @param text The <see cref="string"/> to check if it starts with <paramref name="start"/>.
         <br/>
         <b>Example:</b>
         <br/>
        
         	<code>
				using PELRIMEX;

				if (Str.StartsWith("Killed 4 constants.", false, new string[] { "john", "Killed" })) Console.WriteLine("Result: 'Killed 4 constants.'");
				else Console.WriteLine("Run, run for cover");
				
				// Outputs: 'Result: Killed 4 constants.'
         	</code>
        
        */
		public static bool StartsWith(string text, bool ignoreCase, params string[] start)
		{
			for (int i = 0, len = start.Length; i < len; i++)
			{
				if (ignoreCase)
				{
					if (text.StartsWith(start[i], Case)) return true;
				}
				else
				{
					if (text.StartsWith(start[i])) return true;
				}
			}
			return false;
		}
		/**
		 Determines whether this string <paramref name="text"/> does NOT begin with the specified string in <paramref name="start"/>.<br/>
		 Uses <see cref="StringComparison.OrdinalIgnoreCase"/>.<br/>
		 @param text The <see cref="string"/> to check if it starts with <paramref name="start"/>.
		*/
		public static bool NotStartsWith(string text, bool ignoreCase = true, params string[] start) => !StartsWith(text, ignoreCase, start);

		/**
		 Determines whether this string <paramref name="text"/> begins with the specified string in <paramref name="start"/>.<br/>
		 Uses <see cref="StringComparison.OrdinalIgnoreCase"/>.<br/>
		 @param text The <see cref="string"/> to check if it starts with <paramref name="start"/>.
		*/
		public static bool StartsWith(string text, params string[] start) => StartsWith(text, true, start);
		/**
		 Determines whether this string <paramref name="text"/> does NOT begin with the specified string in <paramref name="start"/>. Returns the opposite of the result of <see cref="StartsWith(string, string[])"/>.<br/>
		 Uses <see cref="StringComparison.OrdinalIgnoreCase"/>.<br/>
		 @param text The <see cref="string"/> to check if it starts with <paramref name="start"/>.
		*/
		public static bool NotStartsWith(string text, params string[] start) => !StartsWith(text, true, start);

		#endregion



		#region GotInside

		/**
         Determines if this string contains the given chars in its middle only.<br/>
         It will return 'false' if the 'chars' array is <see langword="null"/>, or if any of the given chars is missing or is first found at the start or the end of this string <paramref name="text"/>.<br/>
         @param text String to check.
         <br/>
         <b>Example:</b>
         <br/>
        
         	<code>
				using PELRIMEX;
            
				if (Str.GotInside("john wick", new char[] { 'w', 'i' })) Console.WriteLine("Result: 'MAN OF CULT.'");
				else Console.WriteLine("Run, run for cover");
				
				// Outputs: 'Result: MAN OF CULT.'
            </code>
         
        */
		public static bool GotInside(string text, params char[] got)
		{
			// A null array returns false, but an empty array returns true because the loop never
			// runs.
			if (got == null)
				return false;
			int index;
			int i = 0;
			// For an empty text lastChar is -1 and every IndexOf returns -1, so any non-empty
			// array gives false.
			int lastChar = text.Length - 1;
			for (int len = got.Length; i < len; i++)
			{
				// IndexOf finds only the first occurrence, so a char that sits at the start and
				// also appears inside still fails. Example: "john wick" with 'w','i' gives 'w' at
				// 5, 'i' at 6 and last index 8, so the result is true.
				index = text.IndexOf(got[i]);
				// An index below 1 covers both a missing char (-1) and a char at position 0. A
				// char found first at the last position also fails.
				if (index < 1 || index == lastChar)
					return false;
			}
			return true;
		}

		#endregion



		#region EndsWith

		/**
		 Determines whether this string <paramref name="text"/> ends with the specified string <paramref name="end"/>.<br/>
		 @param text The <see cref="string"/> to check if it ends with <paramref name="end"/>.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				if (Str.EndsWith("john wick", "wick")) Console.WriteLine("Result: 'MAN OF CULT.'");
				else Console.WriteLine("Run, run for cover");
				
				// Outputs: 'Result: MAN OF CULT.'
			</code>
		 
		*/
		public static bool EndsWith(string text, string end, bool ignoreCase = true)
		{
			if (!ignoreCase) return text.EndsWith(end);
			return text.EndsWith(end, Case);
		}
		/**
		 Determines whether this string <paramref name="text"/> does NOT end with the specified string <paramref name="end"/>. Returns the opposite of the result of <see cref="EndsWith(string, string, bool)"/>.<br/>
		 @param text The <see cref="string"/> to check if it ends with <paramref name="end"/>.
		*/
		public static bool NotEndsWith(string text, string end, bool ignoreCase = true) => !EndsWith(text, end, ignoreCase);

		/**
         Determines whether this string <paramref name="text"/> ends with the specified string in <paramref name="end"/>.<br/>
         @param text The <see cref="string"/> to check if it ends with <paramref name="end"/>.
         <br/>
         <b>Example:</b>
         <br/>
        
         	<code>
				using PELRIMEX;

				if (Str.EndsWith("john wick", false, new string[] { "wick" })) Console.WriteLine("Result: 'MAN OF CULT.'");
				else Console.WriteLine("Run, run for cover");
				
				// Outputs: 'Result: MAN OF CULT.'
         	</code>
         
        */
		public static bool EndsWith(string text, bool ignoreCase, params string[] end)
		{
			for (int i = 0, len = end.Length; i < len; i++)
			{
				if (ignoreCase)
				{
					if (text.EndsWith(end[i], Case)) return true;
				}
				else
				{
					if (text.EndsWith(end[i])) return true;
				}
			}
			return false;
		}
		/**
         Determines whether this string <paramref name="text"/> does NOT end with the specified string in <paramref name="end"/>. Returns the opposite of the result of <see cref="EndsWith(string, bool, string[])"/>.<br/>
         @param text The <see cref="string"/> to check if it ends with <paramref name="end"/>.
        */
		public static bool NotEndsWith(string text, bool ignoreCase, params string[] end) => !EndsWith(text, ignoreCase, end);

		/**
		 Determines whether this string <paramref name="text"/> ends with the specified string in <paramref name="end"/>.<br/>
		 Uses <see cref="StringComparison.OrdinalIgnoreCase"/>.<br/>
		 @param text The <see cref="string"/> to check if it ends with <paramref name="end"/>.
		*/
		public static bool EndsWith(string text, params string[] end) => EndsWith(text, true, end);
		/**
         Determines whether this string <paramref name="text"/> does NOT end with the specified string in <paramref name="end"/>. Returns the opposite of the result of <see cref="EndsWith(string, string[])"/>.<br/>
         Uses <see cref="StringComparison.OrdinalIgnoreCase"/>.<br/>
         @param text The <see cref="string"/> to check if it ends with <paramref name="end"/>.
        */
		public static bool NotEndsWith(string text, params string[] end) => !EndsWith(text, true, end);

		#endregion



		#region StartsAndOrEndsWith

		/**
		 Determines whether this string <paramref name="text"/> begins and ends with the specified strings <paramref name="start"/> and <paramref name="end"/> respectively.<br/>
		 Uses <see cref="StringComparison.OrdinalIgnoreCase"/>.<br/>
		 @param text The <see cref="string"/> to check if it starts and end with <paramref name="start"/> and <paramref name="end"/> respectively.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				if (Str.StartsAndEndsWith("john wick", "john", "wick")) Console.WriteLine("Result: 'MAN OF CULT.'");
				else Console.WriteLine("Run, run for cover");
				
				// Outputs: 'Result: MAN OF CULT.'
			</code>
		 
		*/
		public static bool StartsAndEndsWith(this string text, string start, string end, bool ignoreCase = true) => StartsWith(text, ignoreCase, start) && EndsWith(text, ignoreCase, end);

		/**
		 Determines whether this string <paramref name="text"/> begins or ends with the specified string in <paramref name="arr"/>.<br/>
		 Uses <see cref="StringComparison.OrdinalIgnoreCase"/>.<br/>
		 @param text The <see cref="string"/> to check if it starts or end with elemnts in <paramref name="arr"/>.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				if (Str.StartsOrEndsWith("1john", false, new string[] { "john", "killed" })) Console.WriteLine("Result: 'MAN OF CULT.'");
				else Console.WriteLine("Run, run for cover");
				
				// Outputs: 'Result: MAN OF CULT.'
			</code>
		 
		*/
		public static bool StartsOrEndsWith(string text, bool ignoreCase, params string[] arr) => StartsWith(text, ignoreCase, arr) || EndsWith(text, ignoreCase, arr);
		/**
		 Determines whether this string <paramref name="text"/> begins or ends with the specified string in <paramref name="arr"/>.<br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				if (Str.StartsOrEndsWith("1john", true, new string[] { "john", "killed" })) Console.WriteLine("Result: 'MAN OF CULT.'");
				else Console.WriteLine("Run, run for cover");
				
				// Outputs: 'Result: MAN OF CULT.'
			</code>
		 
		*/
		public static bool StartsOrEndsWith(string text, params string[] arr) => StartsWith(text, true, arr) || EndsWith(text, true, arr);

		#endregion



		#region IndexOf, Contains

		/**
		 Gets the first index of a <see cref="string"/> in this string <paramref name="text"/>. If not found, returns -1.<br/>
		 @param text String to find a sub <paramref name="text"/>.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				if (Str.IndexOf("john wick", "john") > -1) Console.WriteLine("Result: 'MAN OF CULT.'");
				else Console.WriteLine("Run, run for cover");
				
				// Outputs: 'Result: MAN OF CULT.'
			</code>
		 
		*/
		public static int IndexOf(string text, string toFind, bool ignoreCase = true)
		{
			if (!ignoreCase) return text.IndexOf(toFind);
			return text.IndexOf(toFind, Case);
		}
		/**
		 Determines whether this string <paramref name="text"/> contains another string <paramref name="toFind"/>.<br/>
		 @param text String to find a sub <paramref name="text"/>.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				if (Str.Contains("john wick", "john")) Console.WriteLine("Result: 'MAN OF CULT.'");
				else Console.WriteLine("Run, run for cover");
				
				// Outputs: 'Result: MAN OF CULT.'
			</code>
		 
		*/
		public static bool Contains(string text, string toFind, bool ignoreCase = true) => IndexOf(text, toFind, ignoreCase) > -1;

		/**
		 Gets the first index of a <see cref="string"/> in this string <paramref name="text"/>, from <paramref name="start"/> and skip <paramref name="skip"/> ammount of matches.<br/>
		 If not found, returns -1.<br/>
		 @param text String to find a sub <paramref name="text"/>.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				if (Str.IndexOf("john john wick", "john", skip: 1) > -1) Console.WriteLine("Result: 'MAN OF CULT.'");
				else Console.WriteLine("Run, run for cover");
				
				// Outputs: 'Result: MAN OF CULT.'
			</code>
		 
		*/
		public static int IndexOf(string text, string toFind, int start = 0, int skip = 0, bool ignoreCase = true)
		{
			// Each skipped match advances past its whole length, so overlapping occurrences are
			// not counted. Example: "aaa", find "aa", skip 1 searches again from 2 and returns -1.
			int ind = start;
			int toFLen = toFind.Length;
			if (ignoreCase)
			{
				// With no skip this is a plain search from start. A start beyond the text length
				// makes String.IndexOf throw.
				if (skip == 0) return text.IndexOf(toFind, start, Case);
				for (int i = 0; i < skip; i++)
				{
					ind = text.IndexOf(toFind, ind, Case);
					if (ind == -1) return -1;
					// The match length is added so the next search begins after this match rather
					// than finding it again.
					ind += toFLen;
				}
				return text.IndexOf(toFind, ind, Case);
			}
			if (skip == 0) return text.IndexOf(toFind, start);
			for (int i = 0; i < skip; i++)
			{
				ind = text.IndexOf(toFind, ind);
				if (ind == -1) return -1;
				ind += toFLen;
			}
			return text.IndexOf(toFind, ind);
		}
		/**
		 Determines whether this string <paramref name="text"/> contains another string <paramref name="toFind"/>, we well as inserting this index into an <see langword="out"/> paramater <paramref name="index"/>.<br/>
		 You can set the number of matches to ignore in the string in <paramref name="skip"/>, and where to start form in <paramref name="start"/>.
		 <br/>
		 The default values for <paramref name="skip"/> and <paramref name="start"/> will cause this method to run as <see cref="Contains(string, string, bool)"/>.<br/>
		 @param text String to find a sub <paramref name="text"/>.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				if (Str.Contains("john killed wick", "killed", out int index)) Console.WriteLine("Result: 'MAN OF CULT.'");
				else Console.WriteLine("Run, run for cover");
				
				// Will be true.
				bool indexAsExpected = index == 5;
			</code>
		 
		*/
		public static bool Contains(string text, string toFind, out int index, int start = 0, int skip = 0, bool ignoreCase = true) => (index = IndexOf(text, toFind, start, skip, ignoreCase)) > -1;

		#endregion



		#region Replace, Remove

		/**
		 Replace all the given <paramref name="toReplace"/> with <paramref name="newText"/>.<br/>
		 Example: 'John' will be 'Jonathan'.
		 @param text String to manipulate.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string John = Str.Replace("John", "Jonathan", "John");
				
				// 'John' is now == "Jonathan".
				Console.WriteLine(John);
			</code>
		 
		*/
		public static string Replace(string text, string newText, string toReplace, bool ignoreCase = true)
		{
			if (ignoreCase)
			{
				int ind = 0;
				// Each search resumes after the inserted text, so a newText that contains
				// toReplace is not matched again. Example: "John" to "Jonathan" inserts at 0,
				// removes 4 chars at 8, then continues from 8.
				while ((ind = text.IndexOf(toReplace, ind, Case)) > -1)
				{
					// The new text is inserted first and the old match, now shifted right by
					// newText.Length, is removed after it.
					text = text.Insert(ind, newText).Remove(ind + newText.Length, toReplace.Length);
					ind += newText.Length;
				}
				return text;
			}
			// The case-sensitive branch uses String.Replace, which compares ordinally.
			return text.Replace(toReplace, newText);
		}
		/**
         Replace one of the array of given <paramref name="toReplace"/> with <paramref name="newText"/>.<br/>
         Example: 'John' or 'Jo' will be 'Jonathan'.
         @param text String to manipulate.
         <br/>
         <b>Example:</b>
         <br/>
         
         	<code>
				using PELRIMEX;

				string John = Str.Replace("Jo", "Jonathan", true, "John", "Jo");
				
				// 'John' is now == "Jonathan".
				Console.WriteLine(John);
         	</code>
         
         */
		public static string Replace(string text, string newText, bool ignoreCase, params string[] toReplace)
		{
			// Patterns are applied in array order, each on the result of the previous one, so a
			// later pattern can match text produced by an earlier replacement. Example: "Jo" with
			// "John","Jo": "John" finds nothing, then "Jo" becomes "Jonathan".
			if (ignoreCase)
			{
				string r;
				for (int i = 0, len = toReplace.Length; i < len; i++)
				{
					r = toReplace[i];
					int ind = 0;
					while ((ind = text.IndexOf(r, ind, Case)) > -1)
					{
						text = text.Insert(ind, newText).Remove(ind + newText.Length, r.Length);
						ind += newText.Length;
					}
				}
				return text;
			}
			// Case-sensitive patterns follow the same in-order rule through String.Replace.
			for (int i = 0, len = toReplace.Length; i < len; i++)
				text = text.Replace(toReplace[i], newText);
			return text;
		}
		/**
		 Replace all the given <paramref name="toReplace"/> with <paramref name="newChar"/>.<br/>
		 Example: 'h' in 'John' will be 'r'.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string John = Str.Replace("John", 'r', 'h');

				// 'John' is now == "Jorn".
				Console.WriteLine(John);
			</code>
		 
		*/
		public static string Replace(string text, char newChar, char toReplace, bool ignoreCase = true)
		{
			if (ignoreCase)
			{
				// The target char goes through Ch.ToLower once. Each text char is then compared
				// through char.ToLower, while unmatched chars are copied with their original case.
				Ch.ToLower(ref toReplace);
				StringBuilder sb = new StringBuilder();
				for (int i = 0, len = text.Length; i < len; i++)
				{
					sb.Append(char.ToLower(text[i]) == toReplace ? newChar : text[i]);
				}
				return sb.ToString();
			}
			return text.Replace(toReplace, newChar);
		}
		/**
         Replace one of the array of given <paramref name="toReplace"/> with <paramref name="newChar"/>.<br/>
         Example: 'h' or 'o' in 'John' will be 'r'.
         <br/>
         <b>Example:</b>
         <br/>
         
         	<code>
				using PELRIMEX;

				string John = Str.Replace("John", 'r', false, 'h', 'o');

				// 'John' is now == "Jrrn".
				Console.WriteLine(John);
         	</code>
         
         */
		public static string Replace(string text, char newChar, bool ignoreCase, params char[] toReplace)
		{
			if (ignoreCase)
			{
				// The elements of toReplace are changed in place, so an array the caller passes
				// directly comes back altered.
				for (int i = 0, len = toReplace.Length; i < len; i++) Ch.ToLower(ref toReplace[i]);
				StringBuilder sb = new StringBuilder();
				char c;
				for (int i = 0, len = text.Length; i < len; i++)
				{
					c = char.ToLower(text[i]);
					// The local function reads the captured c, so it must be called after c is set
					// for the current character.
					bool GotChar()
					{
						for (int k = 0, m = toReplace.Length; k < m; k++)
							if (c == toReplace[k]) return true;
						return false;
					}
					sb.Append(GotChar() ? newChar : text[i]);
				}
				return sb.ToString();
			}
			for (int i = 0, len = toReplace.Length; i < len; i++)
				text = text.Replace(toReplace[i], newChar);
			return text;
		}

		/**
		 Remove all the given <paramref name="toRemove"/> from <paramref name="text"/>.<br/>
		 Example: 'n' in 'John' will be 'Joh'.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string John = Str.Remove("John", "n");

				// 'John' is now == "Joh".
				Console.WriteLine(John);
			</code>
		 
		*/
		public static string Remove(this string text, string toRemove, bool ignoreCase = true)
		{
			if (ignoreCase)
			{
				// Every search restarts at index 0, so a removal that joins two pieces into a new
				// match removes that too. Example: "aabb" removing "ab" gives "ab", then "".
				int ind;
				while ((ind = text.IndexOf(toRemove, Case)) > -1) text = text.Remove(ind, toRemove.Length);
				return text;
			}
			return text.Replace(toRemove, Empty);
		}
		/**
         Remove all one of the array of given <paramref name="toRemove"/> from <paramref name="text"/>.<br/>
         Example: 'n' or 'O' in 'John' will be 'Jh'.
         <br/>
         <b>Example:</b>
         <br/>
         
         	<code>
				using PELRIMEX;

				string John = Str.Remove("John", true, "n", "O");

				// 'John' is now == "Jh".
				Console.WriteLine(John);
         	</code>
         
         */
		public static string Remove(string text, bool ignoreCase, params string[] toRemove)
		{
			if (ignoreCase)
			{
				string r;
				for (int i = 0, len = toRemove.Length; i < len; i++)
				{
					r = toRemove[i];
					int ind;
					// Each pattern is removed completely, restarting from the start, before the
					// next pattern is tried.
					while ((ind = text.IndexOf(r, Case)) > -1)
						text = text.Remove(ind, r.Length);
				}
				return text;
			}
			for (int i = 0, len = toRemove.Length; i < len; i++)
				text = text.Replace(toRemove[i], Empty);
			return text;
		}
		/**
		 Remove all one of the given <paramref name="toRemove"/> from <paramref name="text"/>.<br/>
		 Example: 'n' in 'John' will be 'Joh'.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string John = Str.Remove("John", 'n');

				// 'John' is now == "Joh".
				Console.WriteLine(John);
			</code>
		 
		*/
		public static string Remove(string text, char toRemove, bool ignoreCase = true)
		{
			StringBuilder sb = new StringBuilder();
			// The target is passed through Ch.ToLower once when ignoring case. Each text char is
			// compared after the same call.
			if (ignoreCase) Ch.ToLower(ref toRemove);
			for (int i = 0, len = text.Length; i < len; i++)
			{
				if ((ignoreCase ? Ch.ToLower(text[i]) : text[i]) != toRemove) sb.Append(text[i]);
			}
			return sb.ToString();
		}
		/**
         Remove all one of the array of given <paramref name="toRemove"/> from <paramref name="text"/>.<br/>
         Example: 'n' or 'O' in 'John' will be 'Jh'.
         <br/>
         <b>Example:</b>
         <br/>
         
         	<code>
				using PELRIMEX;

				string John = Str.Remove("John", true, 'n', 'O');

				// 'John' is now == "Jh".
				Console.WriteLine(John);
         	</code>
         
         */
		public static string Remove(string text, bool ignoreCase, params char[] toRemove)
		{
			StringBuilder sb = new StringBuilder();
			char c;
			bool GotChar()
			{
				for (int i = 0, len = toRemove.Length; i < len; i++)
					if (c == toRemove[i]) return true;
				return false;
			}
			// As in Replace, the caller's toRemove array elements are changed in place when
			// ignoring case.
			if (ignoreCase)
				for (int i = 0, len = toRemove.Length; i < len; i++) Ch.ToLower(ref toRemove[i]);
			for (int i = 0, len = text.Length; i < len; i++)
			{
				// The comparison uses the possibly lowered char, but the original char is what
				// gets kept.
				c = ignoreCase ? Ch.ToLower(text[i]) : text[i];
				if (!GotChar()) sb.Append(text[i]);
			}
			return sb.ToString();
		}



		/**
		 Replace all the given <paramref name="toReplace"/> with <paramref name="newText"/>,affects this <see cref="string"/>.<br/>
		 Example: 'John' will be 'Jonathan'.
		 @param text String to manipulate.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string John = "John";
				Str.Replace(ref John, "Jonathan", "John");
				
				// 'John' is now == "Jonathan".
				Console.WriteLine(John);
			</code>
		 
		*/
		public static void Replace(ref string text, string newText, string toReplace, bool ignoreCase = true) => text = Replace(text, newText, toReplace, ignoreCase);
		/**
         Replace one of the array of given <paramref name="toReplace"/> with <paramref name="newText"/>,affects this <see cref="string"/>.<br/>
         Example: 'John' or 'Jo' will be 'Jonathan'.
         @param text String to manipulate.
         <br/>
         <b>Example:</b>
         <br/>
         
         	<code>
				using PELRIMEX;

				string John = "Jo";
				Str.Replace(ref John, "Jonathan", true, "John", "Jo");
				
				// 'John' is now == "Jonathan".
				Console.WriteLine(John);
         	</code>
         
        */
		public static void Replace(ref string text, string newText, bool ignoreCase, params string[] toReplace) => text = Replace(text, newText, ignoreCase, toReplace);
		/**
		 Replace all the given <paramref name="toReplace"/> with <paramref name="newChar"/>,affects this <see cref="string"/>.<br/>
		 Example: 'h' in 'John' will be 'r'.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string John = "John";
				Str.Replace(ref John, 'r', 'h');

				// 'John' is now == "Jorn".
				Console.WriteLine(John);
			</code>
		 
		*/
		public static void Replace(ref string text, char newChar, char toReplace, bool ignoreCase = true) => text = Replace(text, newChar, toReplace, ignoreCase);
		/**
         Replace one of the array of given <paramref name="toReplace"/> with <paramref name="newChar"/>,affects this <see cref="string"/>.<br/>
         Example: 'h' or 'o' in 'John' will be 'r'.
         <br/>
         <b>Example:</b>
         <br/>
         
         	<code>
				using PELRIMEX;

				string John = "John";
				Str.Replace(ref John, 'r', false, 'h', 'o');

				// 'John' is now == "Jrrn".
				Console.WriteLine(John);
         	</code>
         
        */
		public static void Replace(ref string text, char newChar, bool ignoreCase, params char[] toReplace) => text = Replace(text, newChar, ignoreCase, toReplace);
		/**
		 Remove all the given <paramref name="toRemove"/> from <paramref name="text"/>,affects this <see cref="string"/>.<br/>
		 Example: 'n' in 'John' will be 'Joh'.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string John = "John";
				Str.Remove(ref John, "n");

				// 'John' is now == "Joh".
				Console.WriteLine(John);
			</code>
		 
		*/
		public static void Remove(ref string text, string toRemove, bool ignoreCase = true) => text = Remove(text, toRemove, ignoreCase);
		/**
         Remove all one of the array of given <paramref name="toRemove"/> from <paramref name="text"/>,affects this <see cref="string"/>.<br/>
         Example: 'n' or 'O' in 'John' will be 'Jh'.
         <br/>
         <b>Example:</b>
         <br/>
         
         	<code>
				using PELRIMEX;

				string John = "John";
				Str.Remove(ref John, true, "n", "O");

				// 'John' is now == "Jh".
				Console.WriteLine(John);
         	</code>
         
        */
		public static void Remove(ref string text, bool ignoreCase, params string[] toRemove) => text = Remove(text, ignoreCase, toRemove);
		/**
		 Remove all one of the given <paramref name="toRemove"/> from <paramref name="text"/>,affects this <see cref="string"/>.<br/>
		 Example: 'n' in 'John' will be 'Joh'.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string John = "John";
				Str.Remove(ref John, 'n');

				// 'John' is now == "Joh".
				Console.WriteLine(John);
			</code>
		 
		*/
		public static void Remove(ref string text, char toRemove, bool ignoreCase = true) => text = Remove(text, toRemove, ignoreCase);
		/**
         Remove all one of the array of given <paramref name="toRemove"/> from <paramref name="text"/>,affects this <see cref="string"/>.<br/>
         Example: 'n' or 'O' in 'John' will be 'Jh'.
         <br/>
         <b>Example:</b>
         <br/>
         
         	<code>
				using PELRIMEX;

				string John = "John";
				Str.Remove(ref John, true, 'n', 'O');

				// 'John' is now == "Jh".
				Console.WriteLine(John);
         	</code>
         
        */
		public static void Remove(ref string text, bool ignoreCase, params char[] toRemove) => text = Remove(text, ignoreCase, toRemove);

		#endregion



		#region Case

		/**
		 Returns the <see cref="StrCase"/> of this string <paramref name="text"/>.<br/>
		 @param text String to evaluate.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				StrCase cae = Str.GetCase("John");

				// cae == StrCase.Mixed
				Console.WriteLine(cae);
			</code>
		 
		*/
		public static StrCase GetCase(string text)
		{
			// Leading digits are skipped while onlyDigits stays true. After the first non-digit, only
			// letters count, and later digits are ignored. Example: "123abc" gives Lower, and
			// "Joh__n" gives Mixed.
			bool isDigit, onlyDigits = true, hasUpper = false, hasLower = false;
			for (int i = 0, len = text.Length; i < len; i++)
			{
				isDigit = char.IsDigit(text[i]);
				if (onlyDigits)
				{
					if (isDigit) continue;
					onlyDigits = false;
				}
				if (!isDigit && char.IsLetter(text[i])) { if (char.IsUpper(text[i])) hasUpper = true; else hasLower = true; }
			}
			// onlyDigits is still true only when every char is a digit, which also covers the empty
			// string, so "" reports Number.
			if (onlyDigits) return StrCase.Number;
			if (hasUpper || hasLower)
			{
				if (hasUpper && hasLower) return StrCase.Mixed;
				else if (!hasUpper) return StrCase.Lower;
				else return StrCase.Upper;
			}
			// Text with non-digit chars but no letters, such as "__-_", reports NoLetters.
			return StrCase.NoLetters;
		}
		/**
         Returns 'true' if this method returned given <paramref name="t"/>.<br/>
         @param text String to evaluate.
         <br/>
         <b>Example:</b>
         <br/>
         
         	<code>
				using PELRIMEX;

				bool Yes = Str.IsCase("John", StrCase.Mixed);

				// Yes == true
				Console.WriteLine(Yes);
         	</code>
         
        */
		public static bool IsCase(string text, StrCase t) => GetCase(text) == t;
		/**
		 Returns 'true' if this method returned <see cref="StrCase.Number">StrCase.Number</see>.<br/>
		 @param text String to evaluate.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				bool Yes = Str.IsNumber("123");

				// Yes == true
				Console.WriteLine(Yes);
			</code>
		 
		*/
		public static bool IsNumber(string text) => GetCase(text) == StrCase.Number;
		/**
		 Returns 'true' if this method returned <see cref="StrCase.Upper">StrCase.Upper</see>.<br/>
		 @param text String to evaluate.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				bool Yes = Str.IsUpper("JOHN");

				// Yes == true
				Console.WriteLine(Yes);
			</code>
		 
		*/
		public static bool IsUpper(string text) => GetCase(text) == StrCase.Upper;
		/**
		 Returns 'true' if this method returned <see cref="StrCase.Lower">StrCase.Lower</see>.<br/>
		 @param text String to evaluate.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				bool Yes = Str.IsLower("john");

				// Yes == true
				Console.WriteLine(Yes);
			</code>
		 
		*/
		public static bool IsLower(string text) => GetCase(text) == StrCase.Lower;
		/**
		 Returns 'true' if this method returned <see cref="StrCase.Mixed">StrCase.Mixed</see>.<br/>
		 @param text String to evaluate.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				bool Yes = Str.IsMixed("Joh__n");

				// Yes == true
				Console.WriteLine(Yes);
			</code>
		 
		*/
		public static bool IsMixed(string text) => GetCase(text) == StrCase.Mixed;

		/**
         Returns 'true' if this method returned <see cref="StrCase.NoLetters">StrCase.NoLetters</see>.<br/>
         @param text String to evaluate.
         <br/>
         <b>Example:</b>
         <br/>
         
         	<code>
				using PELRIMEX;

				bool Yes = Str.GotNoLetters("__-_____");

				// Yes == true
				Console.WriteLine(Yes);
         	</code>
         
        */
		public static bool GotNoLetters(string text) => GetCase(text) == StrCase.NoLetters;
		/**
         Returns 'true' if this method returned <see cref="StrCase.Upper">StrCase.Upper</see> or <see cref="StrCase.Mixed">StrCase.Mixed</see>.<br/>
         @param text String to evaluate.
         <br/>
         <b>Example:</b>
         <br/>
         
         	<code>
				using PELRIMEX;

				bool Yes = Str.GotUpper("JOHN");

				// Yes == true
				Console.WriteLine(Yes);
         	</code>
         
        */
		public static bool GotUpper(string text)
		{
			var c = GetCase(text);
			return c == StrCase.Upper || c == StrCase.Mixed;
		}
		/**
         Returns 'true' if this method returned <see cref="StrCase.NoLetters">StrCase.NoLetters</see> or <see cref="StrCase.Lower">StrCase.Lower</see>.<br/>
         @param text String to evaluate.
         <br/>
         <b>Example:</b>
         <br/>
         
         	<code>
				using PELRIMEX;

				bool Yes = Str.GotNoUpper("john");

				// Yes == true
				Console.WriteLine(Yes);
         	</code>
         
        */
		public static bool GotNoUpper(string text)
		{
			var c = GetCase(text);
			return c == StrCase.NoLetters || c == StrCase.Lower;
		}
		/**
         Returns 'true' if this method returned <see cref="StrCase.Lower">StrCase.Lower</see> or <see cref="StrCase.Mixed">StrCase.Mixed</see>.'<br/>
         @param text String to evaluate.
         <br/>
         <b>Example:</b>
         <br/>
         
         	<code>
				using PELRIMEX;

				bool Yes = Str.GotLower("john");

				// Yes == true
				Console.WriteLine(Yes);
         	</code>
         
        */
		public static bool GotLower(string text)
		{
			var c = GetCase(text);
			return c == StrCase.Lower || c == StrCase.Mixed;
		}
		/**
         Returns 'true' if this method returned <see cref="StrCase.NoLetters">StrCase.NoLetters</see> or <see cref="StrCase.Upper">StrCase.Upper</see>.'<br/>
         @param text String to evaluate.
         <br/>
         <b>Example:</b>
         <br/>
         
         	<code>
				using PELRIMEX;

				bool Yes = Str.GotNoLower("JOHN");

				// Yes == true
				Console.WriteLine(Yes);
         	</code>
         
        */
		public static bool GotNoLower(string text)
		{
			var c = GetCase(text);
			return c == StrCase.NoLetters || c == StrCase.Upper;
		}

		/**
         Returns 'true' if the character at index <paramref name="index"/> in this string <paramref name="text"/> is upper case.<br/>
         @param text String to check.
         @param index Which index to check.
         <br/>
         <b>Example:</b>
         <br/>
         
         	<code>
				using PELRIMEX;

				// At index '0' of "John" is 'J'... which is upper case.
				bool Yes = Str.UpperAt("John");

				// Yes == true
				Console.WriteLine(Yes);
         	</code>
         
        */
		public static bool UpperAt(string text, int index = 0) => index < text.Length && char.IsUpper(text[index]);
		/**
         Returns 'true' if the character at index <paramref name="index"/> in this string <paramref name="text"/> is lower case.<br/>
         @param text String to check.
         @param index Which index to check.
         <br/>
         <b>Example:</b>
         <br/>
         
         	<code>
				using PELRIMEX;

				// At index '2' of "John" is 'h'... which is lower case.
				bool Yes = Str.LowerAt("John", 2);

				// Yes == true
				Console.WriteLine(Yes);
         	</code>
         
        */
		public static bool LowerAt(string text, int index = 0) => index < text.Length && char.IsLower(text[index]);

		/**
		 Entirely upper case of <paramref name="text"/> string.<br/>
		 @param text String to manipulate.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string Upper = "John";
				Str.ToUpper(ref Upper);
	
				// Output: 'JOHN'.
				Console.WriteLine(Upper); 
			</code>
		 
		*/
		public static void ToUpper(ref string text) => text = text.ToUpper();
		/**
         Entirely lower case of <paramref name="text"/> string.<br/>
         @param text String to manipulate.
         <br/>
         <b>Example:</b>
         <br/>
         
         	<code>
				using PELRIMEX;

				string Lower = "JOHN";
				Str.ToLower(ref Lower);
				
				// Output: 'john'.
				Console.WriteLine(Lower);
		   	</code>
		 
         */
		public static void ToLower(ref string text) => text = text.ToLower();

		/**
         Returns 'true' if the <see cref="GetCase(string)"/> result is the same as the result of <paramref name="hadSameCase"/>.<br/>
         @param text String to check if has a specific <see cref="StrCase"/>.
         <br/>
         <b>Example:</b>
         <br/>
         
         	<code>
				using PELRIMEX;

				bool Yes = Str.SameCase("JOHN", "WICK");

				// Yes == true.
				Console.WriteLine(Yes);
         	</code>
         
        */
		public static bool SameCase(string text, string hadSameCase) => GetCase(text) == GetCase(hadSameCase);
		/**
         Returns 'true' like <see cref="SameCase(string, string)"/> but compares <paramref name="text"/> string to <see cref="StrCase"/> type <paramref name="t"/>.<br/>
         @param text String to check if has a specific <see cref="StrCase"/>.
         <br/>
         <b>Example:</b>
         <br/>
         
         	<code>
				using PELRIMEX;

				bool Yes = Str.SameCase("John", StrCase.Mixed);
				
				// Yes == true.
				Console.WriteLine(Yes);
         	</code>
         
        */
		public static bool SameCase(string text, StrCase t) => GetCase(text) == t;

		/**
         Returns a string proper cased with specific symbols/characters definning when to stop in <paramref name="after"/>.<br/>
         Example: "john wick killed the constants. no_n_of_them sw" will be "John Wick Killed The Constants. No_N_Of_Them Sw".<br/>
         The <paramref name="after"/> type <see cref="StrType.SpaceUS"/> means it will capitalize every word after space and after an underscore.
         @param text String to be treated as a proper text.
         @param after Defines what makes a new sentance that has to start with a capital letter.
         <br/>
         <b>Example:</b>
         <br/>
         
         	<code>
				using PELRIMEX;

				string killed = Str.ToProper("john wick killed the constants. no_n_of_them sw", StrType.SpaceUS);
				
				// Outputs: 'John Wick Killed The Constants. No_N_Of_Them Sw'.
				Console.WriteLine(killed);
			</code>
         
        */
		public static string ToProper(string text, StrType after)
		{
			StringBuilder sb = new StringBuilder();
			bool check = true;
			char c;
			// Any StrType value not listed here matches no case and yields an empty string.
			switch (after)
			{
				case StrType.Space:
					for (int i = 0, len = text.Length; i < len; i++)
					{
						c = text[i];
						// A char is upper-cased only when the previous char set check. Every other
						// char is lower-cased, so "wIck" becomes "Wick".
						sb.Append(check ? char.ToUpper(c) : char.ToLower(c));
						// check depends on the current char, so only the char right after the
						// separator is capitalised.
						check = c == Ch.SP;
					}
					break;
				case StrType.SpaceUS:
					for (int i = 0, len = text.Length; i < len; i++)
					{
						c = text[i];
						sb.Append(check ? char.ToUpper(c) : char.ToLower(c));
						check = c == Ch.SP || c == Ch.US;
					}
					break;
				case StrType.SpaceNL:
					for (int i = 0, len = text.Length; i < len; i++)
					{
						c = text[i];
						sb.Append(check ? char.ToUpper(c) : char.ToLower(c));
						check = c == Ch.SP || c == Ch.NL;
					}
					break;
				case StrType.NotLetter:
					for (int i = 0, len = text.Length; i < len; i++)
					{
						c = text[i];
						sb.Append(check ? char.ToUpper(c) : char.ToLower(c));
						check = Ch.NotLetter(c);
					}
					break;
				case StrType.NotNumber:
					for (int i = 0, len = text.Length; i < len; i++)
					{
						c = text[i];
						sb.Append(check ? char.ToUpper(c) : char.ToLower(c));
						check = Ch.NotDigit(c);
					}
					break;
				case StrType.NotLetterOrNumber:
					for (int i = 0, len = text.Length; i < len; i++)
					{
						c = text[i];
						sb.Append(check ? char.ToUpper(c) : char.ToLower(c));
						check = Ch.NotLetterOrDigit(c);
					}
					break;
			}
			return sb.ToString();
		}
		/**
		 Affects the given <see langword="ref"/> string <paramref name="text"/>, to be a proper cased with specific symbols/characters definning when to stop in <paramref name="after"/>.<br/>
		 Example: "john wick killed the constants. no_n_of_them sw" will be "John Wick Killed The Constants. No_N_Of_Them Sw".<br/>
		 The <paramref name="after"/> type <see cref="StrType.SpaceUS"/> means it will capitalize every word after space and after an underscore.
		 @param text String to be treated as a proper text.
		 @param after Defines what makes a new sentance that has to start with a capital letter.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string killed = "john wick killed the constants. no_n_of_them sw";
				Str.ToProper(ref killed, StrType.SpaceUS);
				
				// Outputs: 'John Wick Killed The Constants. No_N_Of_Them Sw'.
				Console.WriteLine(killed);
			</code>
		 
		*/
		public static void ToProper(ref string text, StrType after) => text = ToProper(text, after);
		/**
         Returns a string proper cased with specific <see cref="char"/>'s defning when to stop in <paramref name="after"/>.<br/>
         Example: "joHn wIck/killed ^the co!nstants ^no%_nOfTh^em" will be "John wick/Killed ^The co!Nstants ^No%_nofth^Em".<br/>
         Only the first character and the characters that come right after one in <paramref name="after"/> are upper case; all others are lower case.
         @param text String to be treated as a proper text.
         @param after Defines what character to check for determinig when to stop proper (and start a new proper).
         <br/>
         <b>Example:</b>
         <br/>
         
         	<code>
				using PELRIMEX;

				string killed = Str.ToProper("joHn wIck/killed ^the co!nstants ^no%_nOfTh^em", '/', '^', '!', '%');
				
				// Outputs: 'John wick/Killed ^The co!Nstants ^No%_nofth^Em'.
				Console.WriteLine(killed);
			</code>
         
        */
		public static string ToProper(string text, params char[] after)
		{
			StringBuilder sb = new StringBuilder();
			char c;
			int len = after.Length;
			bool IsMatch()
			{
				for (int i = 0; i < len; i++) if (after[i] == c) return true;
				return false;
			}
			// check starts true so the first char is always upper-cased.
			bool check = true;
			for (int i = 0, l = text.Length; i < l; i++)
			{
				c = text[i];
				sb.Append(check ? char.ToUpper(c) : char.ToLower(c));
				// With an empty after array only the first char is upper-cased and the rest are
				// lowered.
				check = IsMatch();
			}
			return sb.ToString();
		}
		/**
		 Affects the given <see langword="ref"/> string <paramref name="text"/>, to be a proper cased with specific <see cref="char"/>'s defning when to stop in <paramref name="after"/>.<br/>
		 Example: "joHn wIck/killed ^the co!nstants ^no%_nOfTh^em" will be "John wick/Killed ^The co!Nstants ^No%_nofth^Em".<br/>
		 Only the first character and the characters that come right after one in <paramref name="after"/> are upper case; all others are lower case.
		 @param text String to be treated as a proper text.
		 @param after Defines what character to check for determinig when to stop proper (and start a new proper).
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string killed = "joHn wIck/killed ^the co!nstants ^no%_nOfTh^em";
				Str.ToProper(ref killed, '/', '^', '!', '%');
				
				// Outputs: 'John wick/Killed ^The co!Nstants ^No%_nofth^Em'.
				Console.WriteLine(killed);
			</code>
		 
		*/
		public static void ToProper(ref string text, params char[] after) => text = ToProper(text, after);

		#endregion



		#region Join, JoinT, JoinD

		/**
		 Joins the array <paramref name="toJoin"/> of strings, joining them all.<br/>
		 @param toJoin Array of strings to join together.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string killed = Str.Join(new string[] { "John", " Wick", " killed", " the", " constants" });
				
				// Outputs: 'John Wick killed the constants'.
				Console.WriteLine(killed); 
			</code>
		 
		*/
		public static string Join(params string[] toJoin)
		{
			// A single element is returned as it is, without a builder. An empty array gives
			// Empty.
			int l = toJoin.Length;
			if (l > 1)
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < l; i++) sb.Append(toJoin[i]);
				return sb.ToString();
			}
			if (l == 1) return toJoin[0];
			return Empty;
		}
		/**
		 Joins the translated (<see cref="Trans.Get(string)"/>) array <paramref name="toJoin"/> of strings, joining them all.<br/>
		 @param toJoin Array of strings to join together.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string shouldBeTranslated = Str.JoinT(new string[] { "John", " Wick", " killed", " the", " constants" });
				
				// Outputs: 'John Wick killed the constants'.
				Console.WriteLine(shouldBeTranslated);
			</code>
		 
		*/
		public static string JoinT(params string[] toJoin)
		{
			int l = toJoin.Length;
			if (l > 1)
			{
				StringBuilder sb = new StringBuilder();
				// Each element is passed through Trans.Get on its own before appending, so pieces
				// are translated separately, not as one phrase.
				for (int i = 0; i < l; i++) sb.Append(Trans.Get(toJoin[i]));
				return sb.ToString();
			}
			if (l == 1) return Trans.Get(toJoin[0]);
			return Empty;
		}
		public static string JoinDS(params string[] toJoin)
		{
			int l = toJoin.Length;
			if (l > 1)
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < l; i++)
				{
					sb.Append(toJoin[i]);
					// The separator goes only between elements, so there is no leading or trailing
					// DS. Example: "C:","a" gives "C:" + DS + "a".
					if (i < l - 1) sb.Append(DS);
				}
				return sb.ToString();
			}
			if (l == 1) return toJoin[0];
			return Empty;
		}
		public static string JoinSP(params string[] toJoin)
		{
			int l = toJoin.Length;
			if (l > 1)
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < l; i++)
				{
					sb.Append(toJoin[i]);
					if (i < l - 1) sb.Append(SP);
				}
				return sb.ToString();
			}
			if (l == 1) return toJoin[0];
			return Empty;
		}
		public static string JoinNL(params string[] toJoin)
		{
			int l = toJoin.Length;
			if (l > 1)
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < l; i++)
				{
					// AppendLine adds Environment.NewLine after every element but the last, so
					// there is no trailing newline.
					if (i < l - 1) sb.AppendLine(toJoin[i]);
					else sb.Append(toJoin[i]);
				}
				return sb.ToString();
			}
			if (l == 1) return toJoin[0];
			return Empty;
		}
		public static string JoinNLT(params string[] toJoin)
		{
			int l = toJoin.Length;
			if (l > 1)
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < l; i++)
				{
					if (i < l - 1) sb.AppendLine(Trans.Get(toJoin[i]));
					else sb.Append(Trans.Get(toJoin[i]));
				}
				return sb.ToString();
			}
			if (l == 1) return Trans.Get(toJoin[0]);
			return Empty;
		}
		public static string JoinNL(List<string> toJoin)
		{
			// This list overload treats null as empty. The array overloads have no such check.
			if (toJoin == null) return Empty;
			int l = toJoin.Count;
			if (l > 1)
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < l; i++)
				{
					if (i < l - 1) sb.AppendLine(toJoin[i]);
					else sb.Append(toJoin[i]);
				}
				return sb.ToString();
			}
			if (l == 1) return toJoin[0];
			return Empty;
		}



		/**
		 Joins the array <paramref name="toJoin"/> of <see cref="string"/> to a total of <paramref name="len"/> elements we want to join in this string <paramref name="toJoin"/>.<br/>
		 @param toJoin Array of strings to examine.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string killed = Str.Join(new string[] { "John", " Wick", "<NONSENSE>", "<NONSENSE>", "<NONSENSE>", " killed", " the", " constants" }, 2);
				
				// Outputs: 'John Wick'.
				Console.WriteLine(killed);
			</code>
		 
		*/
		public static string Join(string[] toJoin, int len)
		{
			// len must not exceed toJoin.Length. Only the first len entries are read.
			if (len > 1)
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < len; i++) sb.Append(toJoin[i]);
				return sb.ToString();
			}
			if (len == 1) return toJoin[0];
			return Empty;
		}
		public static string Join(string[] toJoin, string oneExtra, int len)
		{
			// When len is 0 or negative, oneExtra is returned unchanged.
			if (len > 0)
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < len; i++) sb.Append(toJoin[i]);
				// The extra is appended only when it is not Empty.
				if (oneExtra != Empty) sb.Append(oneExtra);
				return sb.ToString();
			}
			return oneExtra;
		}
		public static string Join(string[] toJoin, string firstExtra, string secondExtra, int len)
		{
			if (len > 0)
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < len; i++) sb.Append(toJoin[i]);
				// Both extras are appended only when both are non-empty. One empty extra drops
				// both.
				if (firstExtra != Empty && secondExtra != Empty)
				{
					sb.Append(firstExtra);
					sb.Append(secondExtra);
				}
				return sb.ToString();
			}
			// With no elements this falls back to the params Join, which concatenates the two
			// extras with nothing between.
			return Join(firstExtra, secondExtra);
		}



		/**
		 Joins the array <paramref name="toJoin"/> of <see cref="string"/> using a string <paramref name="separator"/> to seperate each one.<br/>
		 @param toJoin Array of strings to examine.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string killed = Str.Join(", ", new string[] { "John", "Wick", "<NONSENSE>", "<NONSENSE>", "<NONSENSE>", "killed", "the", "constants" }, 2);
				
				// Outputs: 'John, Wick'.
				Console.WriteLine(killed);
			</code>
		 
		*/
		public static string Join(string separator, string[] toJoin)
		{
			int l = toJoin.Length;
			if (l > 1)
			{
				StringBuilder sb = new StringBuilder();
				// The first element is written before the loop so the separator only ever precedes
				// elements 1 and later.
				sb.Append(toJoin[0]);
				for (int i = 1; i < l; i++)
				{
					sb.Append(separator);
					sb.Append(toJoin[i]);
				}
				return sb.ToString();
			}
			if (l == 1) return toJoin[0];
			return Empty;
		}
		public static string JoinT(string separator, string[] toJoin)
		{
			int l = toJoin.Length;
			if (l > 1)
			{
				StringBuilder sb = new StringBuilder();
				sb.Append(Trans.Get(toJoin[0]));
				for (int i = 1; i < l; i++)
				{
					sb.Append(separator);
					sb.Append(Trans.Get(toJoin[i]));
				}
				return sb.ToString();
			}
			if (l == 1) return Trans.Get(toJoin[0]);
			return Empty;
		}
		/// <summary>
		/// len must not exceed toJoin.Length, and a len of 0 or below gives Empty.
		/// </summary>
		public static string Join(string separator, string[] toJoin, int len)
		{
			if (len > 1)
			{
				StringBuilder sb = new StringBuilder();
				sb.Append(toJoin[0]);
				for (int i = 1; i < len; i++)
				{
					sb.Append(separator);
					sb.Append(toJoin[i]);
				}
				return sb.ToString();
			}
			if (len == 1) return toJoin[0];
			return Empty;
		}



		/**
         Joins the array <paramref name="toJoin"/> of <see cref="string"/> to an
         existing stringbuilder <paramref name="sb"/>.<br/>
         @param sb The <see cref="StringBuilder"/> to join to.
         @param toJoin Array of strings to examine.
         <br/>
         <b>Example:</b>
         <br/>
        
         	<code>
				using System.Text;
				using PELRIMEX;

				StringBuilder killed = new StringBuilder();
				Str.Join(killed, new string[] { "John", " Wick", " killed", " the", " constants" });

				// Outputs: 'John Wick killed the constants'.
				Console.WriteLine(killed); 
         	</code>
        
        */
		public static void Join(StringBuilder sb, string[] toJoin)
		{
			for (int i = 0, len = toJoin.Length; i < len; i++)
			{
				sb.Append(toJoin[i]);
			}
		}
		/**
         Joins the array <paramref name="toJoin"/> of <see cref="string"/> to an
         existing stringbuilder <paramref name="sb"/>, for a length of <paramref name="len"/> elements we want to join in this string <paramref name="toJoin"/>.<br/>
         @param sb The <see cref="StringBuilder"/> to join to.
         @param toJoin Array of strings to examine.
         <br/>
         <b>Example:</b>
         <br/>
        
         	<code>
				using System.Text;
				using PELRIMEX;

				StringBuilder killed = new StringBuilder();
				Str.Join(killed, new string[] { "John", " Wick", "<NONSENSE>", "<NONSENSE>", "<NONSENSE>", " killed", " the", " constants" }, 2);

				// Outputs: 'John Wick'.
				Console.WriteLine(killed); 
         	</code>
        
        */
		public static void Join(StringBuilder sb, string[] toJoin, int len)
		{
			for (int i = 0; i < len; i++)
			{
				sb.Append(toJoin[i]);
			}
		}

		#endregion



		#region Other String Stuff

		/**
         Gives an array of first <paramref name="last"/> count of strings from string array <paramref name="arr"/> and returns it.<br/>
         Starts from 0 index (1st).<br/>
         @param arr The string array to range.<br/>
         @param last The 'lastCount' of the strings to include (Count == lastCount).
         <br/>
         <b>Example:</b>
         <br/>
        
         	<code>
				using PELRIMEX;

				string[] toRange = Str.GetRange(new string[] { "John Wick", "Wick John", "Johnnn" }, 2);

				// Outputs: 'John Wick' and 'Wick John'.
				Console.WriteLine(Str.JoinNL(toRange));
         	</code>
        
        */
		public static string[] GetRange(string[] arr, int last)
		{
			// last must be within arr.Length. A negative last throws when the array is created.
			string[] newArr = new string[last];
			for (int i = 0; i < last; i++) newArr[i] = arr[i];
			return newArr;
		}



		/**
         Returns the first part of string <paramref name="text"/> up to the first ocurr of <paramref name="text"/>'s Environment.NewLine.<br/>
         If there is no Environment.NewLine in <paramref name="text"/>, then the <paramref name="text"/> will be just returned as it is.<br/>
         If <paramref name="text"/> is 'Empty', then 'Empty' is returned.<br/>
         @param text Text to start manuplating.<br/>
         <br/>
         <b>Example:</b>
         <br/>
        
         	<code>
				using PELRIMEX;
        
         		string firstLine = Str.GetFirstLine("John Wick" + Str.NL + "is John Wick");

			// Will be true.
			bool firstAsExpected = firstLine == "John Wick";
         	</code>
        
        */
		public static string GetFirstLine(string text)
		{
			if (IsEmpty(text)) return Empty;
			var ind = text.IndexOf(NL);
			// NL is Environment.NewLine, so on Windows only "\r\n" ends the first line. Text with
			// a lone "\n" is returned whole.
			if (ind > -1) return text.Substring(0, ind);
			return text;
		}
		/**
         The same as <see cref="GetFirstLine(string)"/> except that it returns 'true' if the result have string, 'false' if not.<br/>
         @param text Text to start manuplating.<br/>
         @param firstLine Text that contains the first line of <paramref name="text"/>.
         <br/>
         <b>Example:</b>
         <br/>
        
         	<code>
				using PELRIMEX;

         		// Returns 'true' because there is indeed a first line.
         		Str.GetFirstLine("John Wick" + Str.NL + "is John Wick", out string firstLine);

			// Will be true
			bool firstAsExpected = firstLine == "John Wick";
         	</code>
        
        */
		public static bool GetFirstLine(string text, out string firstLine) => NotEmpty(firstLine = GetFirstLine(text));



		/**
		 Adds <paramref name="what"/> string after string <paramref name="to"/>, with a 'ss [<paramref name="what"/>]' format, where 'ss' == <paramref name="inBetween"/>.<br/>
		 @param to The string to insert in.
		 @param what The string to insert.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string has = Str.Add("John", "Wick");
				
				// Outputs: 'John Wick'.
				Console.WriteLine(has);
			</code>
		 
		*/
		public static string Add(string to, string what, string inBetween = " ")
		{
			// The suffix check ignores case, so "John Wick" with "wick" is returned unchanged.
			// Otherwise the result is to + inBetween + what.
			if (!to.EndsWith(what, Case)) return Join(to, inBetween, what);
			return to;
		}
		/**
		 The same as <see cref="Add(string, string, string)"/> but affects <see langword="ref"/> <paramref name="to"/>, and returns it.<br/>
		 @param to The string to insert in.
		 @param what The string to insert.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string has = "John";
				Str.Add(ref has, "Wick");
				
				// Outputs: 'John Wick'.
				Console.WriteLine(has);
			</code>
		 
		*/
		public static string Add(ref string to, string what, string inBetween = " ") => to = to.EndsWith(what, Case) ? to : Join(to, inBetween, what);



		/**
		 Inserts <paramref name="what"/> string before string <paramref name="to"/>, with a '[<paramref name="what"/>] ss' format, where 'ss' == <paramref name="inBetween"/>.<br/>
		 @param to The string to insert in.
		 @param what The string to insert.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string has = Str.Insert("Wick", "John");
				
				// Outputs: 'John Wick'.
				Console.WriteLine(has);
			</code>
		 
		*/
		public static string Insert(string to, string what, string inBetween = " ")
		{
			// The prefix check ignores case. Otherwise the result is what + inBetween + to.
			if (!to.StartsWith(what, Case)) return Join(what, inBetween, to);
			return to;
		}
		/**
         The same as <see cref="Insert(string, string, string)"/> but affects <see langword="ref"/> <paramref name="to"/>, and returns it.<br/>
         @param to The string to insert in.
         @param what The string to insert.
         <br/>
         <b>Example:</b>
         <br/>
        
         	<code>
				using PELRIMEX;

				string has = "Wick";
				Str.Insert(ref has, "John");

				// Outputs: 'John Wick'.
				Console.WriteLine(has); 
         	</code>
         
        */
		public static string Insert(ref string to, string what, string inBetween = " ") => to = to.StartsWith(what, Case) ? to : Join(what, inBetween, to);



		/**
		 Append a <see cref="DS"/> to the end of given string <paramref name="path"/> if it does not end with a <see cref="DS"/>.<br/>
		 @param path The string operate on.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string noDS = "C:\\Data";
				string has = Str.AddDS(noDS);
				
				// Outputs: 'C:\\Data\\'.
				Console.WriteLine(has);
			</code>
		 
		*/
		public static string AddDS(string path)
		{
			// DS is appended only when the path does not already end with it, so calling this
			// twice adds one separator.
			if (!path.EndsWith(DS, Case)) return path + DS;
			return path;
		}
		/**
        The same as <see cref="AddDS(string)"/> but affects <see langword="ref"/> <paramref name="path"/>.<br/>
        @param path The string operate on.
        <br/>
        <b>Example:</b>
        <br/>
        
        	<code>
				using PELRIMEX;

         		string noDS = "C:\\Data";
				Str.AddDS(ref noDS);

				// Outputs: 'C:\\Data\\'.
				Console.WriteLine(noDS);
        	</code>
        
         */
		public static void AddDS(ref string path) => path = path.EndsWith(DS, Case) ? path : path + DS;



		/**
		 Append a <see cref="ADS"/> to the end of given string <paramref name="path"/> if it does not end with a <see cref="ADS"/>.<br/>
		 @param path The string operate on.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string noDS = "C:\\Data";
				string has = Str.AddADS(noDS);
				
				// Outputs: 'C:\\Data/'.
				Console.WriteLine(has);
			</code>
		 
		*/
		public static string AddADS(string path)
		{
			// Only ADS is checked, so a path ending with DS still gets ADS appended.
			if (!path.EndsWith(ADS, Case)) return path + ADS;
			return path;
		}
		/**
		 The same as <see cref="AddADS(string)"/> but affects <see langword="ref"/> <paramref name="path"/>.<br/>
		 @param path The string operate on.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string noDS = "C:\\Data";
				Str.AddADS(ref noDS);

				// Outputs: 'C:\\Data/'.
				Console.WriteLine(noDS);
			</code>
		 
		*/
		public static void AddADS(ref string path) => path = path.EndsWith(ADS, Case) ? path : path + ADS;

		#endregion



		#region Enc, Dec, ToUTF8

		/**
        <see cref="string"/> from <see cref="byte"/>[] encoded in UTF8.<br/>
        @param text Bytes to convert to text.
        */
		public static string FromBytes(byte[] text) => Encoding.UTF8.GetString(text);
		/**
        <see cref="string"/> from <see cref="byte"/>[] encoded in given <see cref="Encoding"/><br/>
        @param text Bytes to convert to text.
        @param enc Encoding used on the given <paramref name="text"/>.
        */
		public static string FromBytes(byte[] text, Encoding enc) => enc.GetString(text);



		/**
		 Given <see cref="string"/> <paramref name="text"/> to UTF8 <see cref="byte"/>[].<br/>
		 @param text Text to convert to bytes.
		 */
		public static byte[] ToBytes(string text) => Encoding.UTF8.GetBytes(text ?? Empty);
		/**
		 Given <see cref="string"/> <paramref name="text"/> to <see cref="byte"/>[] in the given <see cref="Encoding"/>.<br/>
		 @param text Text to convert to bytes.
		 @param enc Encoding used on the given <paramref name="text"/>.
		 */
		public static byte[] ToBytes(string text, Encoding enc) => enc.GetBytes(text ?? Empty);
		/**
		 Given <see cref="string"/> <paramref name="text"/> to UTF8 <see cref="byte"/>[], returns <see langword="out"/> paramater <paramref name="len"/> to be the length of the bytes array.<br/>
		 @param text Text to convert to bytes.
		 */
		public static byte[] ToBytes(string text, out int len)
		{
			var arr = Encoding.UTF8.GetBytes(text ?? Empty);
			len = arr.Length;
			return arr;
		}
		/**
         Given <see cref="string"/> <paramref name="text"/> to UTF8 <see cref="byte"/>[], returns <see langword="out"/> paramater <paramref name="len"/> to be the length of the bytes array.<br/>
         The bytes array length <paramref name="len"/> must be less than <see cref="ushort"/>.MaxValue.<br/>
         @param text Text to convert to bytes.
        */
		public static byte[] ToBytes(string text, out ushort len)
		{
			var arr = Encoding.UTF8.GetBytes(text ?? Empty);
			// The cast keeps only the low 16 bits, so a length over 65535 wraps. Example: 70000
			// bytes give len 4464.
			len = (ushort)arr.Length;
			return arr;
		}
		/**
         Given <see cref="string"/> <paramref name="text"/> to UTF8 <see cref="byte"/>[], returns <see langword="out"/> paramater <paramref name="len"/> to be the length of the bytes array.<br/>
         The bytes array length <paramref name="len"/> must be less than <see cref="ushort"/>.MaxValue.<br/>
         If the bytes array length <paramref name="len"/> is larger than <see cref="ushort"/>.MaxValue, <paramref name="len"/> = 0.<br/>
         If that happens then <paramref name="sizeExceeded"/> is returned as 'true'.<br/>
         @param text Text to convert to bytes.
        */
		public static byte[] ToBytes(string text, out ushort len, out bool sizeExceeded)
		{
			var arr = Encoding.UTF8.GetBytes(text ?? Empty);
			int mLen = arr.Length;
			// Exactly 65535 bytes still fits. Only longer arrays report sizeExceeded with len 0,
			// and the bytes are returned in full either way.
			sizeExceeded = mLen > ushort.MaxValue;
			len = (ushort)(sizeExceeded ? 0 : mLen);
			return arr;
		}
		/**
         Given <see cref="string"/> <paramref name="text"/> to UTF8 <see cref="byte"/>[], returns <see langword="out"/> paramater <paramref name="len"/> to be the length of the bytes array.<br/>
         The bytes array length <paramref name="len"/> must be less than <see cref="byte"/>.MaxValue.<br/>
         @param text Text to convert to bytes.
        */
		public static byte[] ToBytes(string text, out byte len)
		{
			var arr = Encoding.UTF8.GetBytes(text ?? Empty);
			// The cast keeps only the low 8 bits. Example: 300 bytes give len 44.
			len = (byte)arr.Length;
			return arr;
		}
		/**
		 Given <see cref="string"/> <paramref name="text"/> to UTF8 <see cref="byte"/>[], returns <see langword="out"/> paramater <paramref name="len"/> to be the length of the bytes array.<br/>
		 The bytes array length <paramref name="len"/> must be less than <see cref="byte"/>.MaxValue.<br/>
		 If the bytes array length <paramref name="len"/> is larger than <see cref="byte"/>.MaxValue, <paramref name="len"/> = 0.<br/>
		 If that happens then <paramref name="sizeExceeded"/> is returned as 'true'.<br/>
		 @param text Text to convert to bytes.
		*/
		public static byte[] ToBytes(string text, out byte len, out bool sizeExceeded)
		{
			var arr = Encoding.UTF8.GetBytes(text ?? Empty);
			int mLen = arr.Length;
			// Exactly 255 bytes fits. Longer arrays give len 0 and sizeExceeded true, while the
			// full array is still returned.
			sizeExceeded = mLen > byte.MaxValue;
			len = (byte)(sizeExceeded ? 0 : mLen);
			return arr;
		}



		/**
         Given <see cref="string"/> <paramref name="text"/> to <see cref="Encoding"/> given <see cref="byte"/>[], returns <see langword="out"/> paramater <paramref name="len"/> to be the length of the bytes array.<br/>
         @param text Text to convert to bytes.
         @param enc Encoding used on the given <paramref name="text"/>.
        */
		public static byte[] ToBytes(string text, Encoding enc, out int len)
		{
			var arr = enc.GetBytes(text ?? Empty);
			len = arr.Length;
			return arr;
		}
		/**
         Given <see cref="string"/> <paramref name="text"/> to <see cref="Encoding"/> given <see cref="byte"/>[], returns <see langword="out"/> paramater <paramref name="len"/> to be the length of the bytes array.<br/>
         The bytes array length <paramref name="len"/> must be less than <see cref="ushort"/>.MaxValue.<br/>
         @param text Text to convert to bytes.
         @param enc Encoding used on the given <paramref name="text"/>.
        */
		public static byte[] ToBytes(string text, Encoding enc, out ushort len)
		{
			var arr = enc.GetBytes(text ?? Empty);
			// Same 16-bit wrap as the UTF8 overload, applied to the chosen encoding's byte count.
			len = (ushort)arr.Length;
			return arr;
		}
		/**
         Given <see cref="string"/> <paramref name="text"/> to <see cref="Encoding"/> given <see cref="byte"/>[], returns <see langword="out"/> paramater <paramref name="len"/> to be the length of the bytes array.<br/>
         The bytes array length <paramref name="len"/> must be less than <see cref="byte"/>.MaxValue.<br/>
         @param text Text to convert to bytes.
         @param enc Encoding used on the given <paramref name="text"/>.
        */
		public static byte[] ToBytes(string text, Encoding enc, out byte len)
		{
			var arr = enc.GetBytes(text ?? Empty);
			// Same 8-bit wrap as the UTF8 overload, applied to the chosen encoding's byte count.
			len = (byte)arr.Length;
			return arr;
		}



		/**
         <see cref="byte"/>[] representation for this <see cref="string"/> which represents a <b>Hexadecimal</b> number.<br/>
         The <paramref name="hexText"/> can have dashes ('-').<br/>
         Example: "0F-FF-FF".<br/>
         @param hexText
        */
		public static byte[] HexToBytes(string hexText)
		{
			// Dashes are removed so "0F-FF-FF" and "0FFFFF" decode alike.
			if (hexText.Contains("-")) hexText = hexText.Replace("-", Empty);
			// The length is halved with integer division, so an odd trailing hex digit is ignored.
			// Example: "ABC" gives one byte, 0xAB.
			var length = hexText.Length / 2;
			var code = new byte[length];
			for (int i = 0; i < length; i++)
				code[i] = Convert.ToByte(hexText.Substring(i * 2, 2), 16);
			return code;
		}
		/**
        <see cref="string"/> representation of <see cref="byte"/>[], which then represents a <b>Hexadecimal</b> number.<br/>
        To create <see langword="string"/> representation with dashes ('-'), then <paramref name="withDashes"/> must be 'true'.<br/>
        Example: {15, 255, 255} will be "0F-FF-FF".<br/>
        @param data
        */
		public static string HexFromBytes(byte[] data, bool withDashes = false)
		{
			// BitConverter writes uppercase pairs joined by dashes. The dashes are stripped unless
			// asked for.
			if (!withDashes) return BitConverter.ToString(data).Replace("-", Empty);
			return BitConverter.ToString(data);
		}



		/**
         <see cref="byte"/>[] decoded from this <b>Base64</b> <see cref="string"/> <paramref name="text"/>.<br/>
         @param text Base64 string to convert to bytes.
        */
		public static byte[] FromBase64(string text) => Convert.FromBase64String(text);
		/**
        <see cref="string"/> representation of <see cref="byte"/>[], which then represents a <b>Base64</b> value.<br/>
        @param data Bytes to convert to Base64 text.
        */
		public static string ToBase64(byte[] data) => Convert.ToBase64String(data);



		/**
         Encrypts the given PlainText <paramref name="text"/>.<br/>
         The returned bytes is the encrypted <paramref name="text"/>.<br/>
         @param text Text to encrypt.<br/>
         @param key Text that represnt the password.<br/>
        */
		public static byte[] Encrypt(string text, byte[] key = null) => Data.EncryptText(ToBytes(text ?? Empty), key);
		/**
         Decrypts the given encrypted bytes <paramref name="UTF8"/>.<br/>
         The returned text is the decrypted <paramref name="UTF8"/>.<br/>
         @param UTF8 Encrypted bytes to decrypt to text.
         @param key Text that represnt the password.<br/>
        */
		public static string Decrypt(byte[] UTF8, byte[] key = null) => FromBytes(Data.DecryptText(UTF8, key));

		#endregion

		#region Is/Not"Empty/..."

		/**
		 Returns 'true' if given <paramref name="text"/> is <see langword="null"/> or <see cref="Empty"/> string.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string nullString = null;

				bool isTrue = Str.IsEmpty(nullString);

				// isTrue == true
				Console.Write(isTrue);
			</code>
		 
		*/
		public static bool IsEmpty(this string text) => string.IsNullOrEmpty(text);
		/**
         If string <paramref name="maybeEmpty"/> is 'empty', then the return of this method is <paramref name="nonEmpty"/>. Otherwise, the return is <paramref name="maybeEmpty"/>.<br/>
         @param maybeEmpty Can be <see langword="null"/> or <see cref="Empty"/> string.
         @param nonEmpty String to return if <paramref name="maybeEmpty"/> is 'empty'.
         <br/>
         <b>Example:</b>
         <br/>
        
         	<code>
				using PELRIMEX;

				string nullString = null;

				string good = Str.Try(nullString, "PELRIMEX ROCKS!");
				
				// 'good' will be: "PELRIMEX ROCKS!"
				Console.WriteLine(good);
         	</code>
         
        */
		public static string Try(string maybeEmpty, string nonEmpty) => !IsEmpty(maybeEmpty) ? maybeEmpty : nonEmpty;
		/**
		 Returns 'true' if given <paramref name="text"/> is NOT <see langword="null"/> or <see cref="Empty"/> string.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string nullString = "John Wick";

				bool isTrue = Str.NotEmpty(nullString);

				// isTrue == true					
				Console.Write(isTrue);
			</code>
		 
		*/
		public static bool NotEmpty(this string text) => !string.IsNullOrEmpty(text);

		/**
		 Returns 'true' if given <paramref name="a"/> == <paramref name="b"/>.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string aString = "John Wick";
				string bString = "john wick";

				bool isTrue = Str.Equal(aString, bString);

				// isTrue == true
				Console.Write(isTrue);
			</code>
		 
		*/
		public static bool Equal(this string a, string b, bool ignoreCase = true)
		{
			// The case-sensitive path uses the string == operator, which compares ordinally and
			// treats two nulls as equal.
			if (!ignoreCase) return a == b;
			return string.Equals(a, b, Case);
		}
		/**
		 Returns 'true' if given <paramref name="a"/> == one of the strings in array <paramref name="b"/>.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string aString = "John Wick";

				bool isTrue = Str.Equal(aString, true,"John Killed", "John Wick", "Constant");

				// isTrue == true
				Console.Write(isTrue);
			</code>
		 
		*/
		public static bool Equal(string a, bool ignoreCase, params string[] b)
		{
			if (ignoreCase)
			{
				// The first matching entry wins. An empty b array returns false.
				for (int i = 0, len = b.Length; i < len; i++)
					if (string.Equals(a, b[i], Case)) return true;
			}
			else
			{
				for (int i = 0, len = b.Length; i < len; i++)
					if (a == b[i]) return true;
			}
			return false;
		}
		/**
		 The same as <see cref="Equal(string, bool, string[])"/> but returns 'true' and the position <see langword="out"/> of string which was 'Equal' to <paramref name="a"/>.<br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string aString = "John Wick";

				bool isTrue = Str.Equal(aString, true, out var pos, "John Killed", "John Wick", "Constant");

				// pos == 1
				Console.WriteLine(pos);
			</code>
		 
		*/
		public static bool Equal(string a, bool ignoreCase, out int index, params string[] b)
		{
			if (ignoreCase)
			{
				for (int i = 0, len = b.Length; i < len; i++)
					if (string.Equals(a, b[i], Case)) { index = i; return true; }
			}
			else
			{
				for (int i = 0, len = b.Length; i < len; i++)
					if (a == b[i]) { index = i; return true; }
			}

			// index is -1 whenever no entry matched, including when b is empty.
			index = -1;
			return false;
		}
		/**
		 The same as <see cref="Equal(string, bool, string[])"/> but with <paramref name="ignoreCase"/> defaulted to 'true'.<br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string aString = "John Wick";

				// 'true' because ignoreCase is defulted to 'true'.
				bool isTrue = Str.Equal(aString, "john killed", "JoHn WiCk", "Constant");

				// isTrue == true
				Console.Write(isTrue);
			</code>
		 
		*/
		public static bool Equal(string a, params string[] b)
		{
			for (int i = 0, len = b.Length; i < len; i++)
				if (string.Equals(a, b[i], Case)) return true;
			return false;
		}
		/**
		 The same as <see cref="Equal(string, string[])"/> but returns 'true' and the position <see langword="out"/> of string which was 'Equal' to <paramref name="a"/>.<br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string aString = "John Wick";

				// 'true' because ignoreCase is defulted to 'true'.
				bool isTrue = Str.Equal(aString, out var pos, "john killed", "John Wick", "Constant");

				// 'pos' == 1
				Console.WriteLine(pos);
			</code>
		 
		*/
		public static bool Equal(string a, out int index, params string[] b)
		{
			for (int i = 0, len = b.Length; i < len; i++)
				if (string.Equals(a, b[i], Case)) { index = i; return true; }
			index = -1;
			return false;
		}

		/**
		 The same as <see cref="Equal(string, bool, string[])"/> but uses the case of the string: lower, upper or mixed in the equels operator (==), instead of <paramref name="ignoreCase"/> bool.<br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string aString = "John Wick";

				// 'true' because "John Wick" matches exactly.
				bool isTrue = Str.EqualCase(aString, "john killed", "John Wick", "Constant");

				// isTrue == true
				Console.Write(isTrue);
			</code>
		 
		*/
		public static bool EqualCase(string a, params string[] b)
		{
			for (int i = 0, len = b.Length; i < len; i++)
				if (a == b[i]) return true;
			return false;
		}
		/**
		 The same as <see cref="EqualCase(string, string[])"/> but returns 'true' and the position <see langword="out"/> of string which was 'Equal' to <paramref name="a"/>.<br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string aString = "John Wick";

				// 'true' because "John Wick" matches exactly.
				bool isTrue = Str.EqualCase(aString, out var pos, "john killed", "John Wick", "Constant");

				// 'pos' == 1
				Console.WriteLine(pos);
			</code>
		 
		*/
		public static bool EqualCase(string a, out int index, params string[] b)
		{
			for (int i = 0, len = b.Length; i < len; i++)
				if (a == b[i]) { index = i; return true; }
			index = -1;
			return false;
		}

		/**
		 Returns 'true' if given <paramref name="a"/> != <paramref name="b"/>.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string aString = "John Wick";
				string bString = "john wick";

				bool isTrue = Str.NotEqual(aString, bString, true);

				// isTrue == 'false'
				Console.Write(isTrue);
			</code>
		 
		*/
		public static bool NotEqual(string a, string b, bool ignoreCase = true) => !Equal(a, b, ignoreCase);
		/**
		 Returns 'true' if given <paramref name="a"/> != of any strings in <paramref name="b"/>.
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				string aString = "John Wick";

				bool isTrue = Str.NotEqual(aString, true, "john killed", "John Wick", "Constant");

				// isTrue == false
				Console.Write(isTrue);
			</code>
		 
		*/
		public static bool NotEqual(string a, bool ignoreCase, params string[] b) => !Equal(a, ignoreCase, b);

		/**
		 Returns 'true' if this given string <paramref name="a"/> and <paramref name="b"/> are 'NotEmpty' & 'Equal' with the given <paramref name="ignoreCase"/> <see cref="bool"/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				bool isTrue = Str.NonEmptyEqual("John Wick", "john wick");

				// isTrue == true
				Console.Write(isTrue);
			</code>
		 
		*/
		public static bool NonEmptyEqual(this string a, string b, bool ignoreCase = true)
		{
			// A null or empty side is never equal, so NonEmptyNotEqual returns true for two empty
			// strings.
			if (IsEmpty(a) || IsEmpty(b)) return false;
			return Equal(a, b, ignoreCase);
		}
		/**
         The opposite of <see cref="NonEmptyEqual(string, string, bool)"/>.<br/>
         <b>Example:</b>
         <br/>
        
         	<code>
				using PELRIMEX;

				bool isTrue = Str.NonEmptyNotEqual("John Wick", "john wick");

				// isTrue == false
				Console.Write(isTrue);
         	</code>
         
        */
		public static bool NonEmptyNotEqual(string a, string b, bool ignoreCase = true) => !NonEmptyEqual(a, b, ignoreCase);
		/**
         Returns 'true' if this given string <paramref name="a"/> and <paramref name="b"/> are 'NotEmpty' & 'Equal' with the given <see cref="StringComparison"/>.<br/>
         <b>Example:</b>
         <br/>
        
         	<code>
				using PELRIMEX;

				bool isTrue = Str.NonEmptyEqual("John Wick", "john wick", Str.Case);

				// isTrue == true
				Console.Write(isTrue);
         	</code>
         
        */
		public static bool NonEmptyEqual(string a, string b, StringComparison sc)
		{
			// The same empty rule applies here before the given StringComparison is used.
			if (IsEmpty(a) || IsEmpty(b)) return false;
			return string.Equals(a, b, sc);
		}
		/**
         The opposite of <see cref="NonEmptyEqual(string, string, StringComparison)"/>.<br/>
         <b>Example:</b>
         <br/>
        
         	<code>
				using PELRIMEX;
         		
				bool isTrue = Str.NonEmptyNotEqual("John Wick", "john wick", Str.Case);

				// isTrue == false
				Console.Write(isTrue);
         	</code>
         
        */
		public static bool NonEmptyNotEqual(string a, string b, StringComparison sc) => !NonEmptyEqual(a, b, sc);

		#endregion

		/**
         Splits the given <see cref="string"/> <paramref name="text"/> into words, with <see langword="yield"/> <see cref="IEnumerable{String}"/> <see langword="return"/>.<br/>
         When <paramref name="lettersOnly"/> is 'true', then strings like 'John<see cref="SP"/>Wick1' will return 'John', 'Wick'.<br/>
         @param text Text to manipulate.
         <br/>
         <b>Example:</b>
         <br/>
        
         	<code>
				using PELRIMEX;

				foreach (string w in Str.GetWords("John Wick1", true)) Console.WriteLine(w);

				// Output: 'John' and 'Wick'
         	</code>
         
        */
		public static IEnumerable<string> GetWords(string text, bool lettersOnly)
		{
			StringBuilder sb = new StringBuilder();
			// A space is appended after trimming so the last word is flushed by the loop. Each
			// separator yields the builder's content, so runs of separators yield empty strings.
			// Example: "a  b" gives "a", "", "b".
			int len = (text = text.Trim() + " ").Length;
			if (lettersOnly)
				for (int i = 0; i < len; i++)
				{
					// Any non-letter ends a word when lettersOnly is set. "John Wick1" yields
					// "John", "Wick" and then "" for the space after '1'.
					if (char.IsLetter(text[i])) sb.Append(text[i]);
					else { yield return sb.ToString(); sb = new StringBuilder(); }
				}
			else
				for (int i = 0; i < len; i++)
				{
					// Without lettersOnly only whitespace splits, so digits and punctuation stay
					// inside words.
					if (char.IsWhiteSpace(text[i])) { yield return sb.ToString(); sb = new StringBuilder(); }
					else sb.Append(text[i]);
				}
		}

		#region Special Methods

		/**
         Limits the length of a string: <paramref name="text"/> to the given <paramref name="size"/> in pixels, by removing characters at the end and adding "...".<br/>
         <b>Example:</b>
         <br/>
        
         	<code>
				using PELRIMEX;
        		
				// Will be 'John...'.
				string good = Str.SetTextWidth("John Wick", new System.Drawing.Font("Segoe UI", 25), 140, e);
         	</code>
         
        */
		public static string SetTextWidth(string text, Font font, int size, PaintEventArgs e)
		{
			// The width is measured with the Graphics of the paint event, so the same text can cut
			// at a different length on another device or DPI. Text already within size is returned
			// unchanged.
			if (e.Graphics.MeasureString(text, font).Width > size)
			{
				while (text.Length > 1 && e.Graphics.MeasureString(text, font).Width > size) text = text.Substring(0, text.Length - 2);
				return text.Substring(0, Math.Max(text.Length - 2, 0)) + "...";
			}
			return text;
		}

		#endregion



		#region Sizes

		/**
		 Returns the string representation of the <see langword="long"/> <paramref name="size"/>.<br/>
		 Will return either "xx B", "xx KB", "xx.x MB", "xxx MB" or "x.xx GB".<br/>
		 @param size In bytes.<br/>
		 <br/>
		 <b>Example:</b>
		 <br/>
		 
			<code>
				using PELRIMEX;

				// Output: "100 B".
				Console.WriteLine(Str.GetFormattedFileSize(100));
				// Output: "12 KB".
				Console.WriteLine(Str.GetFormattedFileSize(12218));
				// Output: "2.22 MB".
				Console.WriteLine(Str.GetFormattedFileSize(2223344));
				// Output: "30.6 GB".
				Console.WriteLine(Str.GetFormattedFileSize(30552030550));
			</code>
		 
		*/
		public static string GetFormattedFileSize(long size)
		{
			// Units are decimal (1000), not 1024. Negative sizes fall here and print as "-5 B".
			if (size < 1000) return size + " B";
			if (size < 1000000)
			{
				// Integer division truncates. Example: 12218 gives "12 KB", not 12.2.
				return size / 1000 + " KB";
			}
			if (size < 1000000000)
			{
				string s;
				// From 100 MB upward the value is a whole number, so it stays at three digits.
				// Example: 123456789 gives "123 MB".
				if (size >= 100000000)
				{
					s = (size / 1000000).ToString();
				}
				else
				{
					// decimal keeps the division exact before formatting. Below 10 MB two decimals
					// show, e.g. 2223344 gives "2.22 MB". From 10 MB one decimal shows, e.g.
					// 12345678 gives "12.3 MB".
					s = ((decimal)size / 1000000).ToString(size < 10000000 ? "0.##" : "0.#");
				}
				return s + " MB";
			}
			// Below 10 GB two decimals show, from 10 GB one. Example: 30552030550 gives "30.6 GB".
			// The "#" digits drop trailing zeros, so 2000000000 gives "2 GB".
			return ((decimal)size / 1000000000).ToString(size < 10000000000 ? "0.##" : "0.#") + " GB";
		}
		/**
        Puts a string representation of the given <see langword="long"/> <paramref name="size"/> into an existing <see cref="StringBuilder"/> <paramref name="sb"/>.<br/>
		Will add either "xx B", "xx KB", "xx.x MB", "xxx MB" or "x.xx GB".<br/>
		@param size In bytes.<br/>
		@param appendLine Adds a new line, <paramref name="sb"/>.AppendLine(), if 'true'.<br/>
		<br/>
        <b>Example:</b>
        <br/>
		 
			<code>
				using PELRIMEX;

				StringBuilder sb = new StringBuilder();
				Str.GetFormattedFileSize(ref sb, 100);
				// Output: "100 B".
				Console.WriteLine(sb.ToString());

				sb = new StringBuilder();
				Str.GetFormattedFileSize(ref sb, 12218);
				// Output: "12 KB".
				Console.WriteLine(sb.ToString());

				sb = new StringBuilder();
				Str.GetFormattedFileSize(ref sb, 2223344);
				// Output: "2.22 MB".
				Console.WriteLine(sb.ToString());

				sb = new StringBuilder();
				Str.GetFormattedFileSize(ref sb, 30552030550);
				// Output: "30.6 GB".
				Console.WriteLine(sb.ToString());
			</code>
		 
        */
		public static void GetFormattedFileSize(ref StringBuilder sb, long size, bool appendLine = false)
		{
			// The thresholds and formats match the string-returning overload, so both print the
			// same text for the same size.
			if (size < 1000)
			{
				sb.Append(size);
				if (appendLine) sb.AppendLine(" B");
				else sb.Append(" B");
			}
			else if (size < 1000000)
			{
				sb.Append(size / 1000);
				if (appendLine) sb.AppendLine(" KB");
				else sb.Append(" KB");
			}
			else if (size < 1000000000)
			{
				// Below 100 MB the decimal path is used, with two decimals under 10 MB and one
				// from 10 MB. From 100 MB integer division truncates.
				sb.Append((size >= 100000000) ? (size / 1000000).ToString() : ((decimal)size / 1000000).ToString(size < 10000000 ? "0.##" : "0.#"));
				if (appendLine) sb.AppendLine(" MB");
				else sb.Append(" MB");
			}
			else
			{
				// GB uses two decimals below 10 GB and one above. Example: 30552030550 appends
				// "30.6".
				sb.Append(((decimal)size / 1000000000).ToString(size < 10000000000 ? "0.##" : "0.#"));
				if (appendLine) sb.AppendLine(" GB");
				else sb.Append(" GB");
			}
		}



		/**
         Returns the string representation of the <see langword="ulong"/> <paramref name="size"/>.<br/>
         Will return either "x B", "x KB", "x.x MB", "xx.xx GB".<br/>
         @param size In bytes.<br/>
         <br/>
         <b>Example:</b>
         <br/>
        
         	<code>
				using PELRIMEX;

				// Output: "101 B".
				Console.WriteLine(Str.GetFormattedFileSize(101UL));
				// Output: "12 KB".
				Console.WriteLine(Str.GetFormattedFileSize(12218UL));
				// Output: "2.22 MB".
				Console.WriteLine(Str.GetFormattedFileSize(2223344UL));
				// Output: "30.6 GB".
				Console.WriteLine(Str.GetFormattedFileSize(30552030550UL));
         	</code>
         
        */
		public static string GetFormattedFileSize(ulong size)
		{
			// Same decimal-unit thresholds as the long overload. A ulong has no negative values,
			// so the smallest case is "0 B".
			if (size < 1000) return size + " B";
			if (size < 1000000)
			{
				return size / 1000 + " KB";
			}
			if (size < 1000000000)
			{
				string s;
				if (size >= 100000000)
				{
					s = (size / 1000000).ToString();
				}
				else
				{
					s = ((decimal)size / 1000000).ToString(size < 10000000 ? "0.##" : "0.#");
				}
				return s + " MB";
			}
			// Sizes near ulong.MaxValue still fit in decimal before the division.
			return ((decimal)size / 1000000000).ToString(size < 10000000000 ? "0.##" : "0.#") + " GB";
		}



		/**
         Returns the string representation of the <see langword="long"/> <paramref name="size"/>.<br/>
         @param size In bytes.<br/>
         <br/>
         <b>Example:</b>
         <br/>
        
         	<code>
				using PELRIMEX;

				// Output: "9313.23 GB".
				Console.WriteLine(Str.GetFormattedSize(10000000000000));
         	</code>
         
        */
		public static string GetFormattedSize(long size) => string.Format("{0:0.##} GB", (decimal)size / 1024 / 1024 / 1024);
		/**
         Returns the string representation of the <see langword="ulong"/> <paramref name="size"/>.<br/>
         @param size In bytes.
         <br/>
         <b>Example:</b>
         <br/>
        
         	<code>
				using PELRIMEX;

				// Output: "9313.23 GB".
				Console.WriteLine(Str.GetFormattedSize(10000000000000UL));
         	</code>
         
        */
		public static string GetFormattedSize(ulong size) => string.Format("{0:0.##} GB", (decimal)size / 1024 / 1024 / 1024);

		#endregion
	}
}
