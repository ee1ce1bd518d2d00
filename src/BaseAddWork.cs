/*
 * Base for field works that add candies, placing a new view on the field grid at a given index.
 */
using UnityEngine;

public class BaseAddWork : BaseFieldWork
{
    public BaseAddWork(ICandyFieldView fieldView, ICommand command) : 
        base(fieldView, command)
    {

    }

    /// <summary>
    /// Initializes start view in start position
    /// </summary>
    protected void InitView(Index2D index, Transform transform)
    {
        // Parenting comes first so the following local position is measured inside the field view.
        transform.parent = _fieldView.transform;
        transform.localPosition = GameFieldHelper.IndexToWorld(index, _fieldView.FieldDimensions, 0f, 0f);
    }
}
