/*
 * Throws a pooled mud effect from SourceIndex to SpawnIndex. When the tween arrives, the effect
 * goes back to the pool, and a new view for the command's cell is attached to the cell view at
 * SpawnIndex. It then reports one Popcorn target update.
 */
using UnityEngine;

public class MudSpawnCellWork : BaseFieldWork
{
	private const float MudEffectMovingZ = -1.5f;

	private MudSpawnCellCommand _command;

	public MudSpawnCellWork(ICandyFieldView fieldView, MudSpawnCellCommand command)
		: base(fieldView, command)
	{
		_command = command;
		StrikeMud();
	}

	public void StrikeMud()
	{
		Vector2 vector = GameFieldHelper.IndexToWorld(_command.SpawnIndex, _fieldView.FieldDimensions);
		Vector2 vector2 = GameFieldHelper.IndexToWorld(_command.SourceIndex, _fieldView.FieldDimensions);
		// The distance between the two cells is passed to the tween along with the target.
		float num = Vector2.Distance(vector2, vector);
		GameObject gameObject = ObjectsPool.Instance.GetObject("Prefabs/Effects/SmallMud");
		gameObject.transform.position = new Vector3(vector2.x, vector2.y, -1.5f);
		gameObject.transform.localScale = Vector3.one * 0.3f;
		gameObject.transform.localRotation = Quaternion.identity;
		GameSoundsManager.PlayStrikeMudEffect();
		// The target keeps the effect's starting z, so the effect travels only in x and y.
		GameTweenManager.Instance.StrikeMudTween(gameObject, num, new Vector3(vector.x, vector.y, gameObject.transform.position.z), AddMudCell);
	}

	private void AddMudCell(GameObject go)
	{
		ObjectsPool.Instance.FreeObject(go, "Prefabs/Effects/SmallMud");
		BaseCellView baseCellView = ViewFactory.CreateCellView(_command.Cell);
		// _isDone is set only when the factory returns a view.
		if (!(baseCellView == null))
		{
			_fieldView.CellViews.GetItem(_command.SpawnIndex).AddChild(_command.Cell, baseCellView);
			GameSoundsManager.PlayAddMudEffect();
			EventsBus.Publish(new UpdateTargetsEvent(TargetType.Popcorn, 1));
			_isDone = true;
		}
	}
}
