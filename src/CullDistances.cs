using UnityEngine;

public class CullDistances : MonoBehaviour
{
    public float[] distances;

    /// <summary>
    /// Applied again in Update so that edits to distances take effect at runtime.
    /// </summary>
    void Start()
    {
        Camera cameraUnderTest = GetComponent<Camera>();
        cameraUnderTest.layerCullDistances = distances;

    }

    void Update()
    {
        Camera cameraUnderTest = GetComponent<Camera>();
        cameraUnderTest.layerCullDistances = distances;

    }
}
