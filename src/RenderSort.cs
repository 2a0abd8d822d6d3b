/*
 * Applies the inspector-set sorting order to the assigned renderer once, at Start.
 */
using UnityEngine;


public class RenderSort : MonoBehaviour
{

    public Renderer render;
    public int order;

    private void Start()
    {
        render.sortingOrder = order;
    }

    private void Update()
    {
    }
}
