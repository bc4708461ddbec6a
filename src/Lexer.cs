/*
 * Cuts argument text into tokens, breaking only at the first '=' and never at inner spaces; tokens
 * pile up in Tokens over every Lex call.
 */
using System.Collections.Generic;

namespace Vector.DaVinci.Framework.Common
{
  public sealed class Lexer
  {
    public List<string> Tokens { get; private set; }

    public Lexer()
    {
      Tokens = new List<string>();
    }

    /// <summary>
    /// Example: " --out=a=b " is trimmed, "--out" is committed at '=', and the rest "a=b" becomes
    /// one token; "=x" yields only "x" because empty tokens are never committed.
    /// </summary>
    public void Lex(string text)
    {
      text = text.TrimStart();
      text = text.TrimEnd();
      var token = new List<char>();

      for (var i = 0; i < text.Length; i++)
      {
        if (text[i] == '=')
        {
          CommitToken(token);
          for (var j = i + 1; j < text.Length; j++)
          {
            token.Add(text[j]);
          }
          CommitToken(token);
          return;
        }

        //go through loop until entire text is read in
        if (i == text.Length - 1)
        {
          token.Add(text[i]);
          CommitToken(token);
        }
        else
        {
          token.Add(text[i]);
        }
      }
    }

    void CommitToken(List<char> token)
    {
      if (token.Count == 0)
      {
        return;
      }

      var name = new char[token.Count];
      token.CopyTo(name);
      var item = new string(name);

      this.Tokens.Add(item);
      token.Clear();
    }
  }
}
