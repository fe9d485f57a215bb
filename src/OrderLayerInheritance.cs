/*
 * On start, copies the sorting layer of the nearest ancestor that has a Renderer onto this
 * object's Renderer; the order in layer is left alone.
 */
using UnityEngine;

public class OrderLayerInheritance : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        var rend = GetComponent<Renderer>();
        if (rend)
        {
            var parent = transform.parent;
            Renderer parent_rend = null;
            // Climbs one parent per pass and stops at the first ancestor with a Renderer or at the
            // root; if none is found, the layer stays as it is.
            while (parent && !parent_rend)
            {
                parent_rend = parent.GetComponent<Renderer>();

                parent = parent.parent;
            }

            if (parent_rend)
            {
                rend.sortingLayerID = parent_rend.sortingLayerID;
            }
        }
    }
}
