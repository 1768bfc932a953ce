/// <summary>
/// Holds one placeholder string and its value, both set at construction.
/// </summary>
public class TextFormation
{
	public string placeholder;
	public string value;

	public TextFormation(string placeholder, string value)
	{
		this.placeholder = placeholder;
		this.value = value;
	}
}
