/// <summary>
/// One replacement in a localised text: every occurrence of pattern (such as "###") becomes value.
/// </summary>
public class TextFormation
{
	public string pattern;
	public string value;

	public TextFormation(string _pattern, string _value)
	{
		pattern = _pattern;
		value = _value;
	}

	public string Apply(string text)
	{
		if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(pattern))
			return text;
		return text.Replace(pattern, value ?? string.Empty);
	}
}
