/*
 * Raised by StringScanner and SyntaxParser when a rule script cannot be read; the message names
 * the symbol index where reading stopped.
 */
using System;

namespace Pelrinix
{
	public class PelrinixSyntaxException : Exception
	{
		public PelrinixSyntaxException(string message) : base(message)
		{
		}
	}
}
