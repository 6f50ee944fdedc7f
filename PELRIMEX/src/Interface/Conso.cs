using System;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using PELRIMEX.API;
using PELRIMEX.IO;
using PELRIMEX.Interface;

namespace PELRIMEX.Interface
{
    /// <summary>Console helper methods.</summary>
    public static class Conso
    {
        #region Declarations

        /// <summary>
        /// Foreground colour chosen in Init; ResetColor returns to it, so it stays the default enum
        /// value until Init runs.
        /// </summary>
        static ConsoleColor TextColor;

        #endregion

        #region Methods

        /// <summary>Initialize console icon, colors and window.</summary>
        public static void Init(Icon appIcon = null, ConsoleColor bgColor = ConsoleColor.White, ConsoleColor textColor = ConsoleColor.Black)
        {
            // A null icon falls back to the system application icon, so later forms always get an
            // icon.
            Sett.AppIcon = appIcon ?? SystemIcons.Application;

            System.Console.BackgroundColor = bgColor;
            System.Console.ForegroundColor = TextColor = textColor;

            // Clear repaints the whole buffer with the new background colour; without it only text
            // written afterwards would show it.
            System.Console.Clear();
        }

        /// <summary>Set Console text color.</summary>
        public static void SetColor(ConsoleColor textColor = ConsoleColor.Black)
        {
            System.Console.ForegroundColor = textColor;
        }

        /// <summary>Reset to TextColor.</summary>
        public static void ResetColor()
        {
            System.Console.ForegroundColor = TextColor;
        }

        /// <summary>Clear Console.</summary>
        public static void Clear()
        {
            System.Console.Clear();
        }

        /// <summary>Show a question and enumerate every key you allow as answer.</summary>
        /// <returns>Returns key pressed.</returns>
        public static Keys Ask(string text, params Keys[] keys)
        {
            // Only these four keys get a friendly label in the prompt; any other key is shown by
            // its enum name.
            string getKeyName(Keys k)
            {
                if (k == Keys.Return) return "ENTER=Yes";
                if (k == Keys.Escape) return "ESC=No";
                if (k == Keys.Back) return "BACKSPACE=Remove";
                if (k == Keys.Space) return "SPACE=Refresh";
                return k.ToString();
            }

            var b = new StringBuilder(text);
            b.Append(Str.SP);
            b.Append("[");
            // Keys are joined with ", " and no trailing separator, e.g. Return and Escape give
            // "[ENTER=Yes, ESC=No]: ".
            for (int i = 0, l = keys.Length; i < l; i++)
            {
                b.Append(getKeyName(keys[i]));
                if (i < l - 1) b.Append(", ");
            }
            b.Append("]: ");

            System.Console.Write(b.ToString());

            var key = System.Console.ReadKey();

            // Matches the pressed key against the numeric Keys value; ConsoleKey uses the same
            // virtual key codes, so letters match in either case and keys without a character
            // match too.
            bool gotKey()
            {
                var keyC = key.Key;
                for (int i = 0, l = keys.Length; i < l; i++)
                {
                    var keyCode = (ushort)keys[i];
                    if ((ushort)keyC == keyCode) return true;
                }
                return false;
            }

            while (!gotKey()) key = System.Console.ReadKey();

            // The key code is cast back to Keys, so the result is one of the allowed keys by
            // value.
            return (Keys)key.Key;
        }

        /// <summary>Read text input.
        /// <para>Use Str.Empty or null text if you want to just wait for Enter key.</para></summary>
        public static string Read(string text = null)
        {
            // With no prompt the input is read and discarded, which just waits for Enter.
            if (Str.IsEmpty(text))
            {
                System.Console.ReadLine();
                return Str.Empty;
            }

            System.Console.Write(text);
            // Leading and trailing spaces are removed from the answer. A null from ReadLine at end
            // of input would throw here.
            var result = System.Console.ReadLine().Trim();
            System.Console.WriteLine();

            return result;
        }

        /// <summary>Write.</summary>
        public static void Write(string text)
        {
            System.Console.Write(text ?? Str.Empty);
        }

        /// <summary>WriteLine.</summary>
        public static void WriteL(string text)
        {
            System.Console.WriteLine(text ?? Str.Empty);
        }

        /// <summary>Add one empty line before writing text.</summary>
        public static void LWrite(string text)
        {
            System.Console.WriteLine();
            System.Console.Write(text ?? Str.Empty);
        }

        /// <summary>Add one empty line.</summary>
        public static void WriteL()
        {
            System.Console.WriteLine();
        }

        /// <summary>Add empty lines.</summary>
        public static void WriteL(int lineCount)
        {
            for (int i = 0; i < lineCount; i++)
                System.Console.WriteLine();
        }

        /// <summary>Add empty lines at end of text.</summary>
        public static void WriteL(string text, int extraLinesCount)
        {
            System.Console.WriteLine(text ?? Str.Empty);
            WriteL(extraLinesCount);
        }

        /// <summary>Show error with message and stack trace.</summary>
        public static void Write(Exception ex)
        {
            // Writes a blank line first, then the message and stack trace, each separated by
            // Str.NLL.
            System.Console.WriteLine(Str.NL + "<!> Error." + Str.NLL + ex.Message + Str.NLL + ex.StackTrace);
        }

        /// <summary>Clear last line.</summary>
        public static void ClearL()
        {
            // Steps the cursor up one row to the previous line; on the top row CursorTop - 1 is
            // negative and SetCursorPosition throws.
            System.Console.SetCursorPosition(0, System.Console.CursorTop - 1);

            // Keeps the row so the cursor can come back to the start of the cleared line.
            int push = System.Console.CursorTop;

            System.Console.SetCursorPosition(0, System.Console.CursorTop);

            // A full window width of spaces overwrites the old text; writing it can wrap the
            // cursor to the next row, hence the restore below.
            System.Console.Write(new string(Ch.SP, System.Console.WindowWidth));

            System.Console.SetCursorPosition(0, push);
        }

        /// <summary>Just write Carriage Return.</summary>
        public static void WriteCR()
        {
            System.Console.Write(Str.CR);
        }

        /// <summary>Add empty line, tell to press any key to exit and how.</summary>
        public static void WriteExit()
        {
            WriteL();
            WriteL("Press any key to exit..");
            // Any key ends the wait, not only a named one.
            ReadKey();
        }

        /// <summary>Add empty line, write text and after that tell to press any key to exit and how.</summary>
        public static void WriteExit(string text)
        {
            if (Str.NotEmpty(text)) WriteL(text);
            WriteExit();
        }

        /// <summary>Just return ReadKey().</summary>
        public static ConsoleKeyInfo ReadKey()
        {
            return System.Console.ReadKey();
        }

        #endregion
    }
}
