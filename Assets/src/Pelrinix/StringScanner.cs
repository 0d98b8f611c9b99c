/*
 * Reads rule script text into the token list for SyntaxParser: directives (@filters, @answer,
 * @action), ids and keywords, 'quoted' strings, float numbers, punctuation and operators. The list
 * always ends with an EOF token, whose index is the text length, so the parser can quote an index
 * for any error.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Pelrinix
{
	/// <summary>
	/// Keeps only the start offset of a token in the script; no end or length is stored.
	/// </summary>
	public struct StringScannerRange
	{
		public int index;

		public StringScannerRange(int index)
		{
			this.index = index;
		}
	}

	public class StringScanner
	{
		/// <summary>
		/// Keywords, directives and operators; a two-symbol operator is looked up before its
		/// one-symbol prefix, so "<=" wins over "<".
		/// </summary>
		private static readonly Dictionary<string, TokenType> words = new Dictionary<string, TokenType>
		{
			{ "and", TokenType.TokenAnd }, { "or", TokenType.TokenOr }, { "not", TokenType.TokenNot },
			{ "like", TokenType.TokenLike }, { "true", TokenType.TokenTrue }, { "false", TokenType.TokenFalse },
			{ "sum", TokenType.TokenSum }, { "diff", TokenType.TokenDiff }, { "prod", TokenType.TokenProd },
			{ "quot", TokenType.TokenQuot }, { "@filters", TokenType.TokenDirectiveFilters },
			{ "@answer", TokenType.TokenDirectiveAnswer }, { "@action", TokenType.TokenDirectiveAction },
			{ "(", TokenType.TokenLeftParentheses }, { ")", TokenType.TokenRightParentheses },
			{ "[", TokenType.TokenLeftSqBracket }, { "]", TokenType.TokenRightSqBracket },
			{ ".", TokenType.TokenDot }, { ",", TokenType.TokenComma }, { ";", TokenType.TokenSemicolon },
			{ "=", TokenType.TokenEquals }, { "!=", TokenType.TokenNotEquals }, { "<", TokenType.TokenLess },
			{ "<=", TokenType.TokenLessEquals }, { ">", TokenType.TokenGreater }, { ">=", TokenType.TokenGreaterEquals },
			{ "+", TokenType.TokenPlus }, { "-", TokenType.TokenMinus }, { "*", TokenType.TokenMult },
			{ "/", TokenType.TokenDiv }, { "%", TokenType.TokenMod }
		};

		/// <summary>
		/// One pass, left to right: each branch moves i past what it consumed and tags its token
		/// with the start offset. Text must not be null, since text.Length is read first.
		/// </summary>
		public List<Token> ScanTokens(string text)
		{
			var tokens = new List<Token>();
			int i = 0;
			while (i < text.Length)
			{
				char c = text[i];
				int start = i;
				var range = new StringScannerRange(start);
				// Whitespace only advances the index and adds no token.
				if (char.IsWhiteSpace(c))
				{
					i++;
				}
				else if (c == '\'')
				{
					// A string runs to the next quote, with no escapes, so it cannot contain a
					// quote. For 'ab' x, start is 0, the closing quote is at 3, the value is "ab"
					// and i becomes 4.
					i = text.IndexOf('\'', start + 1);
					if (i < 0)
						throw new PelrinixSyntaxException("Unterminated string at symbol " + start);
					tokens.Add(new Token(TokenType.TokenStringConstant, text.Substring(start + 1, i - start - 1), range));
					i++;
				}
				else if (char.IsDigit(c))
				{
					// A fraction is taken only when a digit follows the dot, so "3." gives 3 and
					// then a dot token, and "1.5.2" gives 1.5, dot, 2. There is no sign: "-3" is a
					// minus token and then 3.
					while (i < text.Length && char.IsDigit(text[i]))
						i++;
					if (i + 1 < text.Length && text[i] == '.' && char.IsDigit(text[i + 1]))
						for (i++; i < text.Length && char.IsDigit(text[i]); i++) ;
					// The invariant culture makes the dot the decimal separator whatever the
					// device locale is.
					tokens.Add(new Token(TokenType.TokenNumberConstant, float.Parse(text.Substring(start, i - start), CultureInfo.InvariantCulture), range));
				}
				else if (char.IsLetter(c) || c == '_' || c == '@')
				{
					// The @ is accepted only as the first symbol. Lookup is case-sensitive, so
					// "And" becomes an id, not the and keyword.
					for (i++; i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_'); i++) ;
					string word = text.Substring(start, i - start);
					TokenType type;
					if (words.TryGetValue(word, out type))
						tokens.Add(new Token(type, word, range));
					else if (c == '@')
						throw new PelrinixSyntaxException("Unknown directive " + word + " at symbol " + start);
					else
						tokens.Add(new Token(TokenType.TokenId, word, range));
				}
				else
				{
					// Two symbols are tried before one, and symbol is reassigned so that i
					// advances by the matched length: "<=3" gives "<=" and i += 2, while "<3"
					// gives "<" and i += 1. A lone "!" throws, since only "!=" is listed.
					string symbol = text.Substring(start, Math.Min(2, text.Length - start));
					TokenType type;
					if (!words.TryGetValue(symbol, out type) && !words.TryGetValue(symbol = c.ToString(), out type))
						throw new PelrinixSyntaxException("Unexpected '" + c + "' at symbol " + start);
					tokens.Add(new Token(type, symbol, range));
					i += symbol.Length;
				}
			}
			// Added even for empty text, so the list is never empty.
			tokens.Add(new Token(TokenType.TokenEOF, null, new StringScannerRange(text.Length)));
			return tokens;
		}
	}
}
