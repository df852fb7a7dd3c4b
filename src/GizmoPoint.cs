/*
 * Draws a 0.5-radius sphere in the chosen color while the object is selected in the editor.
 */
using UnityEngine;

public class GizmoPoint : MonoBehaviour
{
    public Color color = Color.red;

    void OnDrawGizmosSelected()
    {
        Gizmos.color = color;

        Gizmos.DrawSphere(transform.position, 0.5f);
    }
}
