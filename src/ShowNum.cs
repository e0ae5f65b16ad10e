using UnityEngine;
using System.Text;

// The digit sprites are not drawn here: the read-out keeps the text it shows and its alignment.
public class ShowNum : MonoBehaviour
{
	public enum NumberAlignment
	{
		Left,
		Right
	}

	public string text;
	public NumberAlignment alignment;

	public void show(StringBuilder num, int size, NumberAlignment alignment)
	{
		show(num.ToString(), size, alignment);
	}

	public void show(string num, int size, NumberAlignment alignment)
	{
		text = num;
		this.alignment = alignment;
	}
}
