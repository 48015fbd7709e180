/*
 * Maps each transition to its counterpart. Slides keep their side but swap in and out, fades swap
 * direction, and None and Custom map to themselves, so applying Inverse twice returns the input.
 */
using System;
using UnityEngine;

namespace Evolution.UI
{
    public static class TransitionExtensions
    {
        public static Transition Inverse(this Transition trans)
        {
            switch (trans)
            {
                case Transition.None:
                    return Transition.None;

                case Transition.Custom:
                    return Transition.Custom;

                case Transition.SlideInLeft:
                    return Transition.SlideOutLeft;

                case Transition.SlideInRight:
                    return Transition.SlideOutRight;

                case Transition.SlideOutLeft:
                    return Transition.SlideInLeft;

                case Transition.SlideOutRight:
                    return Transition.SlideInRight;

                case Transition.AlphaFadeIn:
                    return Transition.AlphaFadeOut;

                case Transition.AlphaFadeOut:
                    return Transition.AlphaFadeIn;

                default:
                    // Any value outside the eight listed members, such as an integer cast to
                    // Transition, throws instead of returning a guess.
                    throw new ArgumentOutOfRangeException("trans", trans, null);
            }
        }
    }
}
