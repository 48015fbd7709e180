using System;
using UnityEngine;

namespace Evolution.UI.Components
{
    /// <summary>
    /// A tab raises Clicked with its own Index so a container can tell which tab was chosen.
    /// </summary>
    public interface ITab
	{
        /// <summary>
        /// The index of the tab
        /// </summary>
        int Index { get; }

        event Action<int> Clicked;
        
    }
}
