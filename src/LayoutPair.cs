/*
 * Serializable pairing of a layout tag with a Vector2 value that defaults to zero.
 */
using System;
using UnityEngine;

[Serializable]
public class LayoutPair
{
	public Layout Layout;
	public Vector2 Value;

	public LayoutPair(Layout layout, Vector2 value = default(Vector2))
	{
		Layout = layout;
		Value = value;
	}
}
