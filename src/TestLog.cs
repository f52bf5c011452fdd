/*
 * Writes test output to a replaceable TextWriter, flushing after each write and doing nothing
 * while Output is null. Text first passes through NormalizeText, which makes every line break a CR
 * LF pair and rewrites one path segment.
 */
using System;
using System.IO;

internal class TestLog
{
  internal static volatile TextWriter Output = Console.Out;
  internal static readonly bool Verbose = false;

  internal static void Beep() => Console.Beep();

  private static void Flush()
  {
    if (TestLog.Output == null)
      return;
    TestLog.Output.Flush();
  }

  internal static void Write(string text)
  {
    string normalized = TestLog.NormalizeText(text);
    if (TestLog.Output == null)
      return;
    TestLog.Output.Write(normalized);
    TestLog.Flush();
  }

  /// <summary>
  /// The formatted text is normalized here and again in Write; the second pass leaves its CR LF
  /// pairs unchanged.
  /// </summary>
  internal static void Write(string format, params object[] args) => TestLog.Write(TestLog.NormalizeText(string.Format(format, args)));

  /// <summary>
  /// A lone LF gains a CR before it and a lone CR gains an LF after it, while an existing CR LF is
  /// kept because the index skips its LF: "a LF b CR c" becomes "a CR LF b CR LF c".
  /// </summary>
  internal static string NormalizeText(string text)
  {
    for (int index = 0; index < text.Length; ++index)
    {
      char current = text[index];
      if (current == '\n')
      {
        text = text.Substring(0, index) + "\r" + text.Substring(index, text.Length - index);
        ++index;
      }
      else if (current == '\r')
      {
        if (index + 1 >= text.Length)
        {
          text += "\n";
          break;
        }
        if (text[index + 1] != '\n')
          text = text.Substring(0, index + 1) + "\n" + text.Substring(index + 1, text.Length - (index + 1));
        ++index;
      }
      else if (current == 'S' && TestLog.MatchesAt(text, "SGWork\\SGTest", index))
      {
        // Skips the 13-character pattern, then replaces everything up to the second backslash
        // after it with \Work, keeping that backslash.
        index += 13;
        int separators = 0;
        for (int scan = index; scan < text.Length; ++scan)
        {
          if (text[scan] == '\\')
          {
            if (++separators == 2)
            {
              text = text.Substring(0, index) + "\\Work" + text.Substring(scan, text.Length - scan);
              index += 5;
              break;
            }
          }
        }
      }
    }
    return text;
  }

  /// <summary>
  /// Compares only as far as the text reaches, so a pattern cut off by the end of the text still
  /// counts as a match.
  /// </summary>
  internal static bool MatchesAt(string text, string pattern, int start)
  {
    for (int index = 0; index < pattern.Length && start + index < text.Length; ++index)
    {
      if ((int) text[start + index] != (int) pattern[index])
        return false;
    }
    return true;
  }

  internal static void WriteLine()
  {
    if (TestLog.Output == null)
      return;
    TestLog.Output.WriteLine("");
    TestLog.Flush();
  }

  internal static void WriteLine(string text)
  {
    string normalized = TestLog.NormalizeText(text);
    if (TestLog.Output == null)
      return;
    TestLog.Output.WriteLine(normalized);
    TestLog.Flush();
  }

  internal static void WriteLine(string format, params object[] args) => TestLog.WriteLine(string.Format(format, args));
}
