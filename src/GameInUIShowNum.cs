using UnityEngine;
using System.Text;

// The digit sprites are not drawn here: the read-out keeps the text it shows and its alignment.
public class GameInUIShowNum : MonoBehaviour
{
	public enum NumberAlignment
	{
		Left,
		Right
	}

	public string text;
	public NumberAlignment alignment;

	public void ShowNum(int num, NumberAlignment alignment)
	{
		ShowNum(num.ToString(), alignment);
	}

	public void ShowNum(StringBuilder num, NumberAlignment alignment)
	{
		ShowNum(num.ToString(), alignment);
	}

	public void ShowNum(string num, NumberAlignment alignment)
	{
		text = num;
		this.alignment = alignment;
	}
}
