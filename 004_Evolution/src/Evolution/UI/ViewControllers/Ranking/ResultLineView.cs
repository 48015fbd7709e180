/*
 * Data for one result line: background colour, text and text colour.
 */
namespace Evolution.UI.ViewControllers.Ranking
{
    using UnityEngine;

    public class ResultLineView : MonoBehaviour
    {
        public Color Color;

        public string Text;

        public Color TextColor;
    }
}
