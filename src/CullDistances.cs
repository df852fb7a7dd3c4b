/*
 * Applies the per-layer cull distances to this camera at start and again every frame.
 */
using UnityEngine;

public class CullDistances : MonoBehaviour
{
    public float[] distances;

    void Start()
    {
        GetComponent<Camera>().layerCullDistances = distances;

    }

    void Update()
    {
        GetComponent<Camera>().layerCullDistances = distances;

    }
}
