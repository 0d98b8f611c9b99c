/*
 * Defines the token passed from the lexer to SyntaxParser: a token type, plus either a string
 * value or a float number value, plus the source range whose index the parser quotes in its syntax
 * errors.
 */
using System;
using Pelrinix;

namespace Pelrinix
{
	public class Token
	{
		public TokenType type;
		public string value;
		public float numberValue;
		private StringScannerRange range;
		
		/// <summary>
		/// Used for ids, string constants and operators; numberValue keeps its default here.
		/// </summary>
		public Token(TokenType type, string value = null, StringScannerRange range = default(StringScannerRange))
		{
			this.type = type;
			this.range = range;
			this.value = value;
		}
		
		/// <summary>
		/// Used for number constants; value stays null, which is why ToString falls back to
		/// numberValue.
		/// </summary>
		public Token(TokenType type, float value, StringScannerRange range)
		{
			this.type = type;
			this.range = range;
			this.numberValue = value;
		}
		
		public int Index
		{
			get { return range.index; }
		}
		
		public override string ToString()
		{
			if (string.IsNullOrEmpty(value) && type == TokenType.TokenNumberConstant)
				return ("Token type = " + type + ", value is " + numberValue);
			else
				return ("Token type = " + type + ", value is " + value);
		}
	}
}
