/*
 * Runs the works for all child commands side by side. Each ProcessWork call advances every
 * unfinished child and closes and drops each child that is done. The work is done when no child is
 * left, which is at once for a command with no children.
 */
using System.Collections.Generic;

public class ParallelWork : BaseFieldWork
{
	private readonly List<IFieldWork> _works;

	public override bool IsDone => _works.Count == 0;

	public ParallelWork(ICandyFieldView fieldView, ParallelCommand command)
		: base(fieldView, command)
	{
		_works = new List<IFieldWork>();
		foreach (ICommand childCommand in command.Commands)
		{
			_works.Add(FieldWorkRegistry.CreateWorkForCommand(childCommand, fieldView));
		}
	}

	public override void ProcessWork()
	{
		for (int i = 0; i < _works.Count; i++)
		{
			IFieldWork fieldWork = _works[i];
			if (!fieldWork.IsDone)
			{
				fieldWork.ProcessWork();
				continue;
			}
			fieldWork.CloseWork();
			_works.Remove(fieldWork);
			// Stepping back after a removal keeps the item that slid into index i from being
			// skipped.
			i--;
		}
	}

	public override string ToString()
	{
		// Only the children that are still running appear in the description.
		string description = base.ToString() + " {";
		foreach (IFieldWork work in _works)
		{
			description = description + work + ",";
		}
		return description + "}";
	}
}
