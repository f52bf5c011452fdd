/*
 * Parses a comma-separated license string, whose first item must equal a given header, into
 * key/value entries, and keeps the Signature field apart from the dictionary. IsValid must run
 * first, because it fills the entries and _Signature that IsValidSignature checks against the
 * 32-byte digest GetHash builds. ParseLicenseField undoes apostrophe escapes so that keys and
 * values can carry commas, equals signs and other characters.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
using SpreadsheetGear;

/// <summary>
/// License properties.
/// </summary>
public class License : Dictionary<string, string>
{
  string _Signature = null;
  const string Signature = "Signature";

  #region class EscapeCh

  /// <summary>
  /// Reads four uppercase hex digits from index into ch, so "00E9" gives 0x00E9; lowercase digits
  /// or fewer than four characters return false and leave ch unchanged.
  /// </summary>
  private static bool EscapeCh(string input, int index, ref char ch)
  {
    if (index + 3 < input.Length)
    {
      char value = (char)0;
      for (int i = 0; i < 4; ++i)
      {
        char hexDigit = input[index + i];
        int digitValue;
        if (hexDigit >= '0' && hexDigit <= '9')
          digitValue = (int)(hexDigit - '0');
        else if (hexDigit >= 'A' && hexDigit <= 'F')
          digitValue = 10 + (int)(hexDigit - 'A');
        else
          return false;
        value = (char)((value << 4) | digitValue);
      }
      ch = value;
      return true;
    }
    return false;
  }

  private static void ParseLicenseField(StringBuilder stringBuilder, string input, out string key, out string value)
  {
    key = null;
    value = null;
    stringBuilder.Length = 0;
    for (int index = 0; index < input.Length;)
    {
      char ch = input[index++];
      // Don't add a leading blank.
      if (index == 1 && ch == ' ')
        continue;
      switch (ch)
      {
        // The character after an apostrophe maps ' ' to ',', '-' to '=', '/' to '\\' and '`' to
        // '"', and "uXXXX" to that code point; any other character is taken literally, and a
        // trailing lone apostrophe is dropped.
        case '\'':
          if (index < input.Length)
          {
            ch = input[index++];
            switch (ch)
            {
              case ' ': stringBuilder.Append(','); break;
              case '-': stringBuilder.Append('='); break;
              case '/': stringBuilder.Append('\\'); break;
              case '`': stringBuilder.Append('\"'); break;
              case 'u':
                if (EscapeCh(input, index, ref ch))
                {
                  stringBuilder.Append(ch);
                  index += 4;
                }
                break;
              default: stringBuilder.Append(ch); break;
            };
          }
          break;
        // At each unescaped '=', the text since the previous one becomes the key, so a field with
        // no '=' leaves key null.
        case '=':
          key = stringBuilder.ToString();
          stringBuilder.Length = 0;
          break;
        default:
          stringBuilder.Append(ch);
          break;
      }
    }
    value = stringBuilder.ToString();
  }

  #endregion

  internal bool IsValid(string data, string header)
  {
    string[] dataArray = data.Split(',');
    if (dataArray == null || dataArray.Length == 0 || dataArray[0] != header)
      return false;
    StringBuilder sb = new StringBuilder();
    for (int i = 1; i < dataArray.Length; ++i)
    {
      string key, value;
      ParseLicenseField(sb, dataArray[i], out key, out value);
      // Add throws on a duplicate or null key, and the exception reaches the caller.
      if (key == Signature)
        _Signature = value;
      else
        Add(key, value);
    }
    return _Signature != null;
  }

  internal bool IsValidSignature(string publicKey)
  {
    return Cryptology.ValidateSignature(publicKey, _Signature, GetHash());
  }

  private byte[] GetHash()
  {
    // Keys are sorted with the default string comparer so dictionary order cannot change the
    // digest; the SHA-512 result is cut to its first 32 bytes.
    StringBuilder stringBuilder = new StringBuilder();
    SHA512 sha512 = SHA512.Create();
    string[] keys = new string[Keys.Count];
    Keys.CopyTo(keys, 0);
    List<string> sortedKeys = new List<string>(keys);
    sortedKeys.Sort();
    for (int i = 0; i < sortedKeys.Count; ++i)
    {
      string key = sortedKeys[i];
      stringBuilder.Append(key);
      stringBuilder.Append('=');
      stringBuilder.Append(this[key]);
      stringBuilder.Append('\n');
    }
    byte[] hash = sha512.ComputeHash(Encoding.UTF8.GetBytes(stringBuilder.ToString()));
    Array.Resize(ref hash, 32);
    return hash;
  }
}
