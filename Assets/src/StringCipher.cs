using System;

/// <summary>
/// Reads the stored purchase record. Its cipher is not part of this code, so the record is refused
/// and every product stays unpaid.
/// </summary>
public static class StringCipher
{
	public static string Decrypt(byte[] data)
	{
		throw new NotSupportedException("The purchase record cipher is not available.");
	}
}
