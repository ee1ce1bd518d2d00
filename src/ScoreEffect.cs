/*
 * Shows a score number with a shadow copy. Only the main text is tinted, using the inspector-set
 * color for the candy.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace
public class ScoreEffect : MonoBehaviour
{
	public Color DefaultScoreColor;
	public Color RedScoreColor;
	public Color GreenScoreColor;
	public Color BlueScoreColor;
	public Color VioletScoreColor;
	public Color OrangeScoreColor;
	public Color YellowScoreColor;

	private tk2dTextMesh _textMesh;
	private tk2dTextMesh _textShadow;

	void Awake()
	{
		// Expects a child named Text that has its own child named TextShadow.
		_textMesh = transform.Find("Text").GetComponent<tk2dTextMesh>();
		_textShadow = _textMesh.transform.Find("TextShadow").GetComponent<tk2dTextMesh>();
	}

	public void SetUpScore(int score, CandyColors? color = null)
	{
		_textMesh.text = score.ToString();
		_textMesh.color = GetCandyColor(color);
		// Commit rebuilds each mesh so the new text and color appear.
		_textMesh.Commit();

		_textShadow.text = score.ToString();
		_textShadow.Commit();
	}

	private Color GetCandyColor(CandyColors? color)
	{
		// A null color, or one with no case, gives DefaultScoreColor.
		if (color == null)
		{
			return DefaultScoreColor;
		}
		
		switch (color)
		{
			case CandyColors.Red:
				return RedScoreColor;

			case CandyColors.Green:
				return GreenScoreColor;

			case CandyColors.Blue:
				return BlueScoreColor;

			case CandyColors.Violet:
				return VioletScoreColor;

			case CandyColors.Orange:
				return OrangeScoreColor;

			case CandyColors.Yellow:
				return YellowScoreColor;

			default: return DefaultScoreColor;
		}
	}
}
