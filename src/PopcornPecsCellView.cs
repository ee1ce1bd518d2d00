using UnityEngine;

// ReSharper disable CheckNamespace

public class PopcornPecsCellView : BaseCellView
{
}
