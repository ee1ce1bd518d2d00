/*
 * Level marker on the map that adds star icons and a crown to MapButton. Presses and hovers play
 * the button animation unless the state is Close, and every state change hides the crown.
 */
using UnityEngine;

public class BaseLevel : MapButton
{
	#region Constants

	protected string[] StarSpriteNames = new[]
	{
		"IconStarEmptyLevels", "IconStarFullLevels",
	};

	[SerializeField]
	private tk2dSprite _crown;

	#endregion

	#region Mono

	[SerializeField]
	private tk2dSprite[] _stars;

	protected override void Awake()
	{
		base.Awake();

		IsPerfect = false;

		SpriteNames = new[]
		{
			"Checkpoint_locked10",
			"Checkpoint_blue10",
			"Checkpoint_blue10"
		};
	}

	public override void OnPress()
	{
		if(CurrentState == State.Close)
		{
			return;
		}
		
		animationBtn.Play(true);
	}

	public override void OnOver()
	{
		if(CurrentState == State.Close)
		{
			return;
		}
		
		animationBtn.Play(false);
	}

	#endregion

	#region Properties

	public override State CurrentState
	{
		set
		{
			base.CurrentState = value;

			IsPerfect = false;
		}
	}

	protected bool StarsActive
	{
		set
		{
			foreach (var star in _stars)
			{
				star.gameObject.SetActive(value);
			}
		}
	}

	public int StarsCount
	{
		set
		{
			for (int index = 0; index < _stars.Length; index++)
			{
				// Stars before index value show the full sprite and the rest show the empty one:
				// with three stars and value 2, stars 0 and 1 are full and star 2 is empty.
				_stars[index].SetSprite(StarSpriteNames[index < value ? 1 : 0]);
			}
		}
	}

	public virtual bool IsPerfect
	{
		set{ _crown.gameObject.SetActive(value);  }
	}

	#endregion
}
