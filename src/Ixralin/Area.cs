/*
 * Keeps a 2D rectangle either as an offset from the object's transform (Local) or in world
 * coordinates (Global), draws it as a gizmo, converts it to either frame on request and tests
 * points against it. The parameterless SetLocalPosition and SetGlobalPosition switch frame through
 * UpdateConstraints, which clamps negative sizes and shifts the stored numbers by the transform
 * position so the rectangle stays in the same place. last_typePosition records which frame the
 * stored numbers are in, and Awake seeds it.
 */
using UnityEngine;

namespace Ixralin
{
    [ExecuteInEditMode]
    public class Area : MonoBehaviour
    {
        /// <summary>
        /// Local means area is relative to the transform's x and y; Global means world coordinates.
        /// </summary>
        [System.Serializable]
        public enum TypePosition { Local, Global }

        public Color DebugColor = Color.yellow;
        [SerializeField]
        protected TypePosition typePosition = TypePosition.Local;
        [SerializeField]
        protected Rect area = new Rect(-0.5f, -0.25f, 1, 0.5f);
        TypePosition last_typePosition = TypePosition.Local;

        /// <summary>
        /// Draws the outline at z = 1 in world space; with the object at (2, 3) and the default
        /// Local rect, the corners span x 1.5 to 2.5 and y 2.75 to 3.25.
        /// </summary>
        public virtual void OnDrawGizmosSelected()
        {
            Gizmos.color = DebugColor;
            var position = new Rect(area);
            if (typePosition == TypePosition.Local)
            {
                // Moving both edges shifts the rect without changing its size.
                position.xMin += gameObject.transform.position.x;
                position.xMax += gameObject.transform.position.x;
                position.yMin += gameObject.transform.position.y;
                position.yMax += gameObject.transform.position.y;
            }
            var p1 = new Vector3(position.xMin, position.yMax, 1);
            var p2 = new Vector3(position.xMax, position.yMax, 1);
            var p3 = new Vector3(position.xMin, position.yMin, 1);
            var p4 = new Vector3(position.xMax, position.yMin, 1);

            Gizmos.DrawLine(p1, p2);
            Gizmos.DrawLine(p2, p4);
            Gizmos.DrawLine(p4, p3);
            Gizmos.DrawLine(p3, p1);
        }

        /// <summary>
        /// Rect is a struct, so either branch hands back a copy, and changing it does not alter
        /// area.
        /// </summary>
        public Rect GetLocalArea()
        {
            if (typePosition == TypePosition.Local)
            {
                return area;
            }
            else
            {
                var position = new Rect(area);
                position.xMin -= gameObject.transform.position.x;
                position.xMax -= gameObject.transform.position.x;
                position.yMin -= gameObject.transform.position.y;
                position.yMax -= gameObject.transform.position.y;
                return position;
            }
        }

        public Rect GetGlobalArea()
        {
            if (typePosition == TypePosition.Global)
            {
                return area;
            }
            else
            {
                var position = new Rect(area);
                position.xMin += gameObject.transform.position.x;
                position.xMax += gameObject.transform.position.x;
                position.yMin += gameObject.transform.position.y;
                position.yMax += gameObject.transform.position.y;
                return position;
            }
        }

        public void SetLocalPosition()
        {
            typePosition = TypePosition.Local;
            UpdateConstraints();
        }

        public void SetGlobalPosition()
        {
            typePosition = TypePosition.Global;
            UpdateConstraints();
        }

        /// <summary>
        /// Overwrites the corner and records the frame in last_typePosition too, so pos is taken as
        /// already in that frame and no later shift happens.
        /// </summary>
        public void SetLocalPosition(Vector2 pos)
        {
            area.position = pos;
            last_typePosition = typePosition = TypePosition.Local;
        }

        public void SetGlobalPosition(Vector2 pos)
        {
            area.position = pos;
            last_typePosition = typePosition = TypePosition.Global;
        }

        public bool WithinBounds(Transform transform, float x_margin = 0, float y_margin = 0)
        {
            return WithinBounds(transform.position, x_margin, y_margin);
        }

        /// <summary>
        /// Edges are inclusive and each margin widens both sides; the point is compared with area
        /// as stored, with no transform offset added.
        /// </summary>
        public bool WithinBounds(Vector2 point, float x_margin = 0, float y_margin = 0)
        {
            return point.x >= area.xMin - x_margin && point.x <= area.xMax + x_margin &&
                point.y >= area.yMin - y_margin && point.y <= area.yMax + y_margin;
        }

        void UpdateConstraints()
        {
            //Area needs a valid size
            if (area.width < 0)
            {
                area.width = 0;
            }
            if (area.height < 0)
            {
                area.height = 0;
            }

            //Check if we've swapped LOCAL/GLOBAL
            if (typePosition != last_typePosition)
            {
                // Going to Global adds the transform position and going to Local subtracts it:
                // with x = 2, a Local xMin of -0.5 becomes 1.5.
                var scale = 1f;
                if (typePosition == TypePosition.Local)
                {
                    scale = -1f;
                }

                area.xMin += gameObject.transform.position.x * scale;
                area.xMax += gameObject.transform.position.x * scale;
                area.yMin += gameObject.transform.position.y * scale;
                area.yMax += gameObject.transform.position.y * scale;

                // Recording the new frame means a repeated call with the same frame shifts
                // nothing.
                last_typePosition = typePosition;
            }
        }

        /// <summary>
        /// Taken from the serialized frame so the first UpdateConstraints does not treat the stored
        /// numbers as needing a shift.
        /// </summary>
        protected void Awake()
        {
            last_typePosition = typePosition;
        }

        protected virtual void Update()
        {
        }

    }
}
