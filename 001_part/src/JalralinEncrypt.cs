//客户端保存的文本文件(购买记录, 加密的配置文件)的加密: 按密钥移位
//限于可打印ASCII字符, 使保存的文本仍为一行; 其他字符不变
public static class JalralinEncrypt
{
	const string Key = "TrueSkom2013";
	const int First = 0x20;
	/// <summary>
	/// Count is 95, covering space through tilde.
	/// </summary>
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
				// The shift is the key character at i modulo the key length, reduced mod 95. With
				// a shift of 10, offset 90 becomes 5; decrypting gives 5 - 10 = -5, and adding
				// Count before the last modulo brings it back to 90.
				c = (c + direction * Key[i % Key.Length] % Count + Count) % Count;
			}
			result[i] = (char)(c + First);
		}
		return result;
	}
}
