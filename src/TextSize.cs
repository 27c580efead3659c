using System.Text;

/// <summary>
/// Word wrap for TextMesh texts, which do not wrap by themselves: breaks the text into lines of
/// at most lineLength characters at spaces. A word longer than a line stands on a line of its own.
/// </summary>
public static class TextSize 
{
	public static string ResolveTextSize(string input, int lineLength)
	{
		if (string.IsNullOrEmpty(input))
		{
			return input;
		}
		
		StringBuilder result = new StringBuilder();
		int lineStart = 0;
		
		foreach (string word in input.Split(' '))
		{
			if (result.Length > lineStart && result.Length - lineStart + 1 + word.Length > lineLength)
			{
				result.Append('\n');
				lineStart = result.Length;
			}
			else if (result.Length > lineStart)
			{
				result.Append(' ');
			}
			result.Append(word);
		}
		
		return result.ToString();
	}
}
