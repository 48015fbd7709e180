/*
 * Builds a pie chart from radially filled Images parented under this object, one child per slice.
 * Each added slice is rotated about z from the last slice's angle by that slice's Percent times
 * 360. _segments keeps insertion order so the last slice can be found, and _gameObjects maps each
 * segment to its object to read that slice's rotation. ClearSegments destroys the children and
 * resets both collections so a new chart starts again.
 */
using System.Collections.Generic;
using Evolution.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Evolution.UI.ViewControllers
{
    public class UIPieChartController : MonoBehaviour
    {
        /// <summary>
        /// Sprite assigned to each Image created by AddSegment(PieChartSegment); the radial fill
        /// cuts this shape.
        /// </summary>
        public Sprite Texture;

        /// <summary>
        ///     The _gameObjects
        /// </summary>
        private readonly Dictionary<IPieChartSegment, GameObject> _gameObjects =
            new Dictionary<IPieChartSegment, GameObject>();

        /// <summary>
        ///     The _segments
        /// </summary>
        private readonly List<IPieChartSegment> _segments = new List<IPieChartSegment>();

        /// <summary>
        ///     The _segment count
        /// </summary>
        private int _segmentCount = 0;

        public void AddSegment(PieChartSegment segment)
        {
            // The count is read before adding, so children are named Segment_0, Segment_1 and so
            // on.
            var part = new GameObject("Segment_" + _segments.Count);
            part.transform.SetParent(transform, false);

            if (part.transform is RectTransform)
            {
                part.transform.AsRectTransform().anchorMin = new Vector2(0, 1);
                part.transform.AsRectTransform().anchorMax = new Vector2(0, 1);
            }
            
            var img = part.AddComponent<Image>();
            img.sprite = Texture;
            img.type = Image.Type.Filled;
            img.color = segment.Color;
            img.fillMethod = Image.FillMethod.Radial360;
            // Origin 1 is Origin360.Right, so the fill starts at the right edge.
            img.fillOrigin = 1;
            img.fillAmount = segment.Percent;

            // The first slice stays at 0. Otherwise, e.g. previous at 0 with Percent 0.25 gives
            // -90, read back as 270, and a following 0.5 slice gives 270 - 180 = 90.
            var angle = 0f;
            if (_segments.Count != 0)
            {
                var lastGameObject = _gameObjects[_segments[_segments.Count - 1]];
                var lastAngle = lastGameObject.transform.eulerAngles.z;
                angle = lastAngle - (_segments[_segments.Count - 1].Percent * 360);
            }

            // Recorded after the angle is computed, so the lookup above still sees the previous
            // slice as last.
            _segments.Add(segment);
            _gameObjects.Add(segment, part);

            part.transform.rotation = Quaternion.Euler(0f, 0f, angle);
        }

        /// <summary>
        /// Takes a prebuilt object that must carry an Image and a component implementing
        /// IPieChartSegment; its sprite, type and fillOrigin are left as they are, and the same
        /// object is returned.
        /// </summary>
        public GameObject AddSegment(GameObject segment)
        {
            segment.transform.SetParent(transform, false);
            var rectTransform = segment.transform as RectTransform;
            var iSegment = segment.GetInterface<IPieChartSegment>();

            var img = segment.GetComponent<Image>();
            img.color = iSegment.Color;
            img.fillMethod = Image.FillMethod.Radial360;
            img.fillAmount = iSegment.Percent;

            var angle = 0f;
            if (_segments.Count != 0)
            {
                var lastGameObject = _gameObjects[_segments[_segments.Count - 1]];
                var lastAngle = lastGameObject.transform.eulerAngles.z;
                // This overload adds rather than subtracts: previous at 0 with Percent 0.25 gives
                // 90.
                angle = lastAngle + (_segments[_segments.Count - 1].Percent * 360);
            }
            segment.transform.rotation = Quaternion.Euler(0f, 0f, angle);
            _segments.Add(iSegment);
            _gameObjects.Add(iSegment, segment);
            return segment;
        }

        public void ClearSegments()
        {
            // Destroyed objects compare equal to null in Unity and are skipped; Destroy itself
            // takes effect at the end of the frame.
            foreach (var item in _gameObjects)
            {
                if (item.Value != null)
                {
                    Destroy(item.Value);
                }
            }
            // Emptying both collections makes the next AddSegment start again at angle 0.
            _gameObjects.Clear();
            _segments.Clear();
        }
    }
}
