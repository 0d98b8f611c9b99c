/*
 * Declares three enumerations for the namespace: filter kinds, token kinds covering literals,
 * identifiers, brackets, operators, booleans and directives, and operand kinds split into numeric
 * or string, single or vector.
 */
namespace Pelrinix
{
	using System;

	public enum PelrinixFilterType :
		int
	{
		TapFilter,

		DropFilter,

		DropLockFilter,

		CompositeFilter
	}

	/// <summary>
	/// TokenEOF is 0, so a default-initialized TokenType reads as end of input.
	/// </summary>
	public enum TokenType
	{
		TokenEOF,

		TokenStringConstant,

		TokenNumberConstant,

		TokenId,

		TokenLeftParentheses,

		TokenRightParentheses,

		TokenLeftSqBracket,

		TokenRightSqBracket,

		TokenDot,

		TokenComma,

		TokenSemicolon,

		TokenEquals,

		TokenLess,

		TokenGreater,

		TokenNotEquals,

		TokenLessEquals,

		TokenGreaterEquals,

		TokenLike,

		TokenPlus,

		TokenMinus,

		TokenMult,

		TokenDiv,

		TokenMod,

		TokenSum,

		TokenDiff,

		TokenProd,

		TokenQuot,

		TokenOr,

		TokenAnd,

		TokenNot,

		TokenTrue,

		TokenFalse,

		TokenDirectiveFilters,

		TokenDirectiveAnswer,

		TokenDirectiveAction
	}

	public enum OperandType
	{
		Numeric,

		String,

		NumericVector,

		StringVector
	}
}
