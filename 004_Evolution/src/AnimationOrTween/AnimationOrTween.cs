using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Possible directions that animations can play.
	/// </summary>
	
	public enum Direction
	{
		/// <summary>
		/// The numeric values act as signs: negative is reverse, positive is forward, zero toggles.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// Possible actions on disable events.
	/// </summary>
	
	public enum DisableCondition
	{
		/// <summary>
		/// Values match Direction's signs, so a condition can be compared against the direction
		/// that just finished playing.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// Possible actions to take when animations get enabled.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}

	/// <summary>
	/// Event trigger method .
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// The True/False variants fire only on that state change; the plain ones fire on either.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
        OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse
	}
}
