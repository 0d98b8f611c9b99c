/*
 * Turns a flat token list into a PelrinixProgram by recursive descent with one token of lookahead.
 * The tokens and the read position are shared by all the methods. CheckLookAhead is the only
 * method that reads the list: it consumes a token only when its type matches, so every rule tries
 * its choices one by one. ParseTokens resets that state, then reads the filter definitions, the
 * answer expression and the action expression in that order. The expression grammar runs from or
 * through and, not and relational operators, then + and -, then *, / and %, down to factors.
 */
using System;
using System.Collections.Generic;
using Pelrinix;

namespace Pelrinix
{
	public class SyntaxParser
	{
		/// <summary>
		/// Index of the next unread token; it moves forward only, never back.
		/// </summary>
		private int lookAhead;
		private List<Token> tokens;

		public SyntaxParser()
		{
		}

		private PelrinixFilterList CardFilters()
		{
			if (CheckLookAhead(TokenType.TokenDirectiveFilters) != null)
			{
				return Filters();
			}
			return null;
		}

		/// <summary>
		/// Builds the list as a head filter plus the recursively parsed rest; it ends with an empty
		/// PelrinixFilterList at the first token that does not begin a filter.
		/// </summary>
		private PelrinixFilterList Filters()
		{
			var f = Filter();
			if (f != null)
			{
				var fs = Filters();			
				return new PelrinixFilterList(f, fs);
			}
			return new PelrinixFilterList();
		}

		/// <summary>
		/// For red1Objects = drop('red', '#Drop Zone 1'); this yields a PelrinixFilter of the entity
		/// red1Objects, the entity drop and the string list red, #Drop Zone 1.
		/// </summary>
		private PelrinixFilter Filter()
		{
			var tokenLeft = CheckLookAhead(TokenType.TokenId);
			if (tokenLeft == null)
				return null;
						
			var tokenEquals = CheckLookAhead(TokenType.TokenEquals);
			if (tokenEquals == null)
				return null;
			
			var tokenRight = CheckLookAhead(TokenType.TokenId);
			if (tokenRight == null)
				throw new PelrinixSyntaxException("Unexpected definition for filter "+tokenLeft.value);
			
			var list = FilterArgs();
			if (list == null)
				throw new PelrinixSyntaxException("Expected arguments definition for filter "+tokenLeft.value);

			var filter = new PelrinixFilter(new PelrinixEntity(tokenLeft.value), new PelrinixEntity(tokenRight.value), list);
			// The result of this check is ignored, so a missing semicolon is accepted.
			CheckLookAhead(TokenType.TokenSemicolon);

			return filter;
		}

		/// <summary>
		/// Returns null when either parenthesis is missing, and Filter then raises the arguments
		/// error.
		/// </summary>
		private PelrinixList FilterArgs()
		{
			var tokenLeft = CheckLookAhead(TokenType.TokenLeftParentheses);
			if (tokenLeft == null)
				return null;
			
			var list = List();
			
			var tokenRight = CheckLookAhead(TokenType.TokenRightParentheses);
			if (tokenRight == null)
				return null;
			
			return list;
		}

		/// <summary>
		/// A number list is tried first, then a string list, so one list cannot mix the two kinds;
		/// with neither, it returns an empty list, so () and [] are allowed.
		/// </summary>
		private PelrinixList List()
		{
			PelrinixList list = null;
			
			if ((list = NumberList()) != null)
				return list;
			
			if ((list = StringList()) != null)
				return list;
			
			return new PelrinixList();
		}

		private PelrinixList NumberList()
		{
			var numberConstant = CheckLookAhead(TokenType.TokenNumberConstant);
			if (numberConstant != null)
			{
				var tail = NumberList_();
				return new PelrinixList(numberConstant.numberValue) { Tail = tail };
			}

			return null;
		}

		/// <summary>
		/// Each element is a PelrinixList node whose Tail is the next node, and the chain always ends
		/// with an empty PelrinixList rather than null; a comma that is not followed by a number
		/// throws.
		/// </summary>
		private PelrinixList NumberList_()
		{
			var comma = CheckLookAhead(TokenType.TokenComma);
			if (comma != null)
			{
				var numberConstant = CheckLookAhead(TokenType.TokenNumberConstant);
				if (numberConstant != null)
				{
					PelrinixList tail = NumberList_();
					return new PelrinixList(numberConstant.numberValue) { Tail = tail };
				}

				throw new PelrinixSyntaxException("Expected number constant at symbol "+tokens[lookAhead].Index);
			}
			return new PelrinixList();
		}

		private PelrinixList StringList()
		{
			var stringConstant = CheckLookAhead(TokenType.TokenStringConstant);
			if (stringConstant != null)
			{
				var tail = StringList_();
				return new PelrinixList(stringConstant.value) { Tail = tail };
			}
			
			return null;
		}

		private PelrinixList StringList_()
		{
			var comma = CheckLookAhead(TokenType.TokenComma);
			if (comma != null)
			{
				var stringConstant = CheckLookAhead(TokenType.TokenStringConstant);
				if (stringConstant != null)
				{
					PelrinixList tail = StringList_();
					return new PelrinixList(stringConstant.value) { Tail = tail };
				}
				
				throw new PelrinixSyntaxException("Expected string constant at symbol "+tokens[lookAhead].Index);
			}
			return new PelrinixList();
		}

		private PelrinixNode RightAnswer ()
		{
			var answer = CheckLookAhead(TokenType.TokenDirectiveAnswer);
			if (answer != null)
			{
				return BoolExpr();
			}

			return null;
		}

		private PelrinixNode RightAction ()
		{
			var action = CheckLookAhead(TokenType.TokenDirectiveAction);
			if (action != null)
			{
				return BoolExpr();
			}

			return null;
		}

		private PelrinixNode BoolExpr ()
		{
			var lbterm = BoolTerm();
			return BoolExpr_(lbterm);
		}

		/// <summary>
		/// Builds left-nested nodes, so a or b or c becomes Or(Or(a, b), c).
		/// </summary>
		private PelrinixNode BoolExpr_ (PelrinixNode lbterm)
		{
			var or = CheckLookAhead(TokenType.TokenOr);
			if (or != null)
			{
				var rbterm = BoolTerm();
				var orExpression = new PelrinixOr(lbterm, rbterm);
				return BoolExpr_(orExpression);
			}

			return lbterm;
		}

		/// <summary>
		/// Because or joins whole terms and a term is made of and-joined factors, and binds
		/// tighter: a and b or c parses as Or(And(a, b), c).
		/// </summary>
		private PelrinixNode BoolTerm ()
		{
			var lbfactor = BoolFactor();
			return BoolTerm_(lbfactor);
		}

		private PelrinixNode BoolTerm_ (PelrinixNode lbfactor)
		{
			var and = CheckLookAhead(TokenType.TokenAnd);
			if (and != null)
			{
				var rbfactor = BoolFactor();
				var andExpression = new PelrinixAnd(lbfactor, rbfactor);
				return BoolTerm_(andExpression);
			}
			
			return lbfactor;
		}

		/// <summary>
		/// The choices are tried in order: true, false, not, a parenthesised boolean expression,
		/// and last a relational expression. not covers a single factor, so not a and b is
		/// And(Not(a), b).
		/// </summary>
		private PelrinixNode BoolFactor ()
		{
			var tokenTrue = CheckLookAhead(TokenType.TokenTrue);
			if (tokenTrue != null)
			{
				return new PelrinixEntity(true);
			}
			
			var tokenFalse = CheckLookAhead(TokenType.TokenFalse);
			if (tokenFalse != null)
			{
				return new PelrinixEntity(false);
			}

			var not = CheckLookAhead(TokenType.TokenNot);
			if (not != null)
			{
				var notExpression = BoolFactor();
				return new PelrinixNot(notExpression);
			}

			// An opening parenthesis here is always read as the start of a boolean group, never of
			// an arithmetic one.
			var tokenLeftParentheses = CheckLookAhead(TokenType.TokenLeftParentheses);
			if (tokenLeftParentheses != null)
			{
				var boolExpr = BoolExpr();
				
				var tokenRightParentheses = CheckLookAhead(TokenType.TokenRightParentheses);
				if (tokenRightParentheses != null)
				{
					return boolExpr;
				}
				
				throw new PelrinixSyntaxException("Expected ')' at symbol "+tokens[lookAhead].Index);
			}
			
			var relexpr = RelExpr();
			if (relexpr != null)
				return relexpr;

			throw new PelrinixSyntaxException("Bfactor at symbol "+tokens[lookAhead].Index);;
		}

		/// <summary>
		/// With a relational operator, rightObjects.count &lt;= 3 becomes
		/// LessEquals(Dot(rightObjects, count), 3); without one, such as allFilters.recentPass, the
		/// bare expression is returned as the condition.
		/// </summary>
		private PelrinixNode RelExpr ()
		{
			var expression1 = Expr();
			
			if (expression1 != null)
			{
				var operator_ = RelExpr_();
				if (operator_ != null)
				{
					operator_.Left = expression1;
					operator_.Right = operator_.Right;
					return operator_;
				}
			}

			return expression1;
		}

		/// <summary>
		/// Returns the operator node with only its right side set; RelExpr then sets the left side.
		/// </summary>
		private PelrinixBinaryOperator RelExpr_ ()
		{
			var relOp = RelativeOperator();
			if (relOp != null)
			{
				var expr = RExpr();
				relOp.Left = null;
				relOp.Right = expr;
				return relOp;
			}

			return null;
		}

		private PelrinixNode RExpr ()
		{
			return Expr();
		}

		private PelrinixNode Expr ()
		{
			var lterm = Term();
			return Expr_(lterm);
		}

		/// <summary>
		/// Left-nested like the boolean rules: 10 - 3 - 2 becomes Minus(Minus(10, 3), 2), which
		/// gives 5.
		/// </summary>
		private PelrinixNode Expr_ (PelrinixNode lterm)
		{
			var addOp = AdditionOperator();
			if (addOp != null)
			{
				var rterm = Term();
				addOp.Left = lterm;
				addOp.Right = rterm;
				return Expr_(addOp);
			}

			return lterm;
		}

		private PelrinixNode Term ()
		{
			var lfactor = Factor();
			return Term_(lfactor);
		}

		/// <summary>
		/// The operands of * / % are factors, so these operators bind tighter than + and -: 2 + 3 *
		/// 4 is Plus(2, Mult(3, 4)).
		/// </summary>
		private PelrinixNode Term_ (PelrinixNode lfactor)
		{
			var mulOp = MultiplicationOperator();
			if (mulOp != null)
			{
				var rfactor = Factor();
				mulOp.Left = lfactor;
				mulOp.Right = rfactor;
				return Term_(mulOp);
			}

			return lfactor;
		}

		/// <summary>
		/// A leading minus here is read as unary, because Factor is reached only at the start of a
		/// term; its operand is a single factor, so -a * b is Mult(-a, b).
		/// </summary>
		private PelrinixNode Factor ()
		{
			Token token = null;

			PelrinixNode factor = null;

			if ((token = CheckLookAhead(TokenType.TokenStringConstant)) != null)
			{
				return new PelrinixEntity(token.value);
			}
			if ((token = CheckLookAhead(TokenType.TokenNumberConstant)) != null)
			{
				return new PelrinixEntity(token.numberValue);
			}
			
			var tokenLeftParentheses = CheckLookAhead(TokenType.TokenLeftParentheses);
			if (tokenLeftParentheses != null)
			{
				var expr = Expr();
				
				var tokenRightParentheses = CheckLookAhead(TokenType.TokenRightParentheses);
				if (tokenRightParentheses != null)
				{
					return expr;
				}
				
				throw new PelrinixSyntaxException("Expected ')' at symbol "+tokens[lookAhead].Index);
			}
			
			if ((factor = UnaryOperator()) != null)
			{
				var rterm = Factor();
				((PelrinixUnaryOperator)factor).Operand = rterm;
				return factor;
			}

			if ((factor = DotOperator()) != null)
			{
				return factor;
			}
			
			if ((factor = Array()) != null)
			{
				return factor;
			}
			
			throw new PelrinixSyntaxException("Factor at symbol "+tokens[lookAhead].Index);;
		}

		/// <summary>
		/// A bare identifier is not a valid factor: an id must be followed by a dot and a second
		/// id, or this method throws.
		/// </summary>
		private PelrinixNode DotOperator ()
		{
			var lid = CheckLookAhead(TokenType.TokenId);
			if (lid != null)
			{
				var dot = CheckLookAhead(TokenType.TokenDot);
				if (dot != null)
				{
					var rid = CheckLookAhead(TokenType.TokenId);
					if (rid != null)
					{
						return new PelrinixDot(new PelrinixEntity(lid.value), new PelrinixEntity(rid.value));
					}

					throw new PelrinixSyntaxException("Expected id after '.' at symbol "+tokens[lookAhead].Index);
				}
	
				throw new PelrinixSyntaxException("Expected '.' at symbol "+tokens[lookAhead].Index);
			}
			
			return null;
		}

		/// <summary>
		/// Returns the PelrinixList itself as the node for a bracketed list.
		/// </summary>
		private PelrinixNode Array ()
		{
			var tokenLeftSqBracket = CheckLookAhead(TokenType.TokenLeftSqBracket);
			if (tokenLeftSqBracket != null)
			{
				var list = List();

				var tokenRightSqBracket = CheckLookAhead(TokenType.TokenRightSqBracket);
				if (tokenRightSqBracket != null)
				{
					return list;
				}

				throw new PelrinixSyntaxException("Expected ']' at symbol "+tokens[lookAhead].Index);
			}

			return null;;
		}
		
		/// <summary>
		/// Each test consumes a token only on a match, so at most one operator token is taken.
		/// </summary>
		private PelrinixBinaryOperator RelativeOperator ()
		{
			if (CheckLookAhead(TokenType.TokenNotEquals) != null)
			{
				return new PelrinixNotEquals();
			}
			if (CheckLookAhead(TokenType.TokenLessEquals) != null)
			{
				return new PelrinixLessEquals();
			}
			if (CheckLookAhead(TokenType.TokenGreaterEquals) != null)
			{
				return new PelrinixGreaterEquals();
			}
			if (CheckLookAhead(TokenType.TokenEquals) != null)
			{
				return new PelrinixEquals();
			}
			if (CheckLookAhead(TokenType.TokenLess) != null)
			{
				return new PelrinixLess();
			}
			if (CheckLookAhead(TokenType.TokenGreater) != null)
			{
				return new PelrinixGreater();
			}
			if (CheckLookAhead(TokenType.TokenLike) != null)
			{
				return new PelrinixLike();
			}
			return null;
		}

		private PelrinixBinaryOperator AdditionOperator ()
		{
			if (CheckLookAhead(TokenType.TokenPlus) != null)
			{
				return new PelrinixPlus();
			}
			if (CheckLookAhead(TokenType.TokenMinus) != null)
			{
				return new PelrinixMinus();
			}
			
			return null;
		}

		private PelrinixBinaryOperator MultiplicationOperator ()
		{
			if (CheckLookAhead(TokenType.TokenMult) != null)
			{
				return new PelrinixMult();
			}
			if (CheckLookAhead(TokenType.TokenDiv) != null)
			{
				return new PelrinixDiv();
			}
			if (CheckLookAhead(TokenType.TokenMod) != null)
			{
				return new PelrinixMod();
			}

			return null;
		}

		private PelrinixUnaryOperator UnaryOperator ()
		{
			if (CheckLookAhead(TokenType.TokenMinus) != null)
			{
				return new PelrinixUnaryMinus();
			}
			if (CheckLookAhead(TokenType.TokenSum) != null)
			{
				return new PelrinixSum();
			}
			if (CheckLookAhead(TokenType.TokenDiff) != null)
			{
				return new PelrinixDiff();
			}
			if (CheckLookAhead(TokenType.TokenProd) != null)
			{
				return new PelrinixProd();
			}
			if (CheckLookAhead(TokenType.TokenQuot) != null)
			{
				return new PelrinixQuot();
			}

			return null;
		}
		
		/// <summary>
		/// A non-null default replaces its section, whose parsed result is then discarded. When a
		/// directive is missing, its section comes back null.
		/// </summary>
		public PelrinixProgram ParseTokens(List<Token> tokens, PelrinixEntity defaultAnswer = null, PelrinixEntity defaultAction = null)
		{
			// Resetting the position and the token list lets one parser instance be used for
			// several scripts in turn.
			lookAhead = 0;
			this.tokens = tokens;
			var filters = CardFilters();
			var parsedAnswer = RightAnswer();
			var answer = defaultAnswer != null ? defaultAnswer : parsedAnswer;
			var action = defaultAction != null ? defaultAction : RightAction();
			return new PelrinixProgram(filters, answer, action);
		}

		/// <summary>
		/// Returns the token and moves forward only when its type matches; at the end of the list
		/// or on a mismatch it returns null and consumes nothing.
		/// </summary>
		private Token CheckLookAhead(TokenType tokenType)
		{
			if (lookAhead >= tokens.Count)
				return null;

			Token _token = tokens[lookAhead];
			if (_token.type == tokenType)
			{
				lookAhead ++;
				return _token;
			}

			return null;
		}
	}
}
