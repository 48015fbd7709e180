using System;
using UnityEngine;

namespace Evolution.UI
{
    /// <summary>
    /// Implemented by panels that animate themselves open and closed; with Transition.None the
    /// duration has no visible effect.
    /// </summary>
    public interface ITransition
	{
        /// <summary>
        /// Transition used to create an animation for the layer on opening.
        /// </summary>
        void OpenPanel(Action onOpened = null, Transition transition = Transition.None, float duration = 1.0f);

        /// <summary>
        /// Transition used to create an animation for the layer on closing.
        /// </summary>
        void ClosePanel(bool destroy, Action onClosed, Transition transition = Transition.None, float duration = 1.0f);
    }

    /// <summary>
    /// Decides whether the incoming panel animates before, after or together with the outgoing one.
    /// </summary>
    public enum TransitionOrder
	{
		InBeforeOut,
		OutBeforeIn,
		Synchron,
	}

    /// <summary>
    /// In variants belong to opening and Out variants to closing.
    /// </summary>
    public enum Transition
	{
	    None,
        Custom,

        SlideInLeft,
        SlideInRight,

        SlideOutLeft,
        SlideOutRight,

	    AlphaFadeIn,
        AlphaFadeOut,
        Instant = None,
        AnimationController = Custom,
        SlideLeft = SlideInLeft,
        SlideRight = SlideInRight,
        RSlideLeft = SlideOutLeft,
        RSlideRight = SlideOutRight,
        Fade = AlphaFadeIn,
        FadeRev = AlphaFadeOut,
	}
}
