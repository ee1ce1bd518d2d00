/*
 * Inserts a space every three digits counting from the right, so 1234567 becomes "1 234 567".
 */
using System.Text;

public class ScoreFormatting
{
	public static string Formatting(int value)
	{
		StringBuilder stringBuilder = new StringBuilder(value.ToString());
		for (int num = stringBuilder.Length - 3; num > 0; num -= 3)
		{
			stringBuilder.Insert(num, " ");
		}
		return stringBuilder.ToString();
	}
}
