//the cipher of the client's saved text files (purchase records, encrypted config files): a key-driven shift
//within the printable ASCII characters, so that a saved text stays one line; other characters are kept
public static class JalralinEncrypt
{
	const string Key = "TrueSkom2013";
	const int First = 0x20;
	const int Count = 0x7F - First;

	public static char[] EncryptBytes(char[] data)
	{
		return Shift(data, 1);
	}

	public static char[] DecryptBytes(char[] data)
	{
		return Shift(data, -1);
	}

	static char[] Shift(char[] data, int direction)
	{
		char[] result = new char[data.Length];
		for (int i = 0; i < data.Length; i++)
		{
			int c = data[i] - First;
			if (c >= 0 && c < Count)
			{
				c = (c + direction * Key[i % Key.Length] % Count + Count) % Count;
			}
			result[i] = (char)(c + First);
		}
		return result;
	}
}
