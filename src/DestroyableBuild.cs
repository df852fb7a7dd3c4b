using UnityEngine;

public class DestroyableBuild : MonoBehaviour
{

    public CubeManager.Bulidxyz buildXYZ;
    
    /// <summary>
    /// Hides the building by turning off its colliders and its MeshRenderer, then spawns flying
    /// cubes in its place.
    /// </summary>
    public void Dest()                                                  //so buildXYZ , what renderers you need to Disable
    {
       
        // Colliders go off first so further trigger hits cannot call Dest again.
        foreach (Collider col in gameObject.GetComponents<Collider>())
        {
            col.enabled = false;
        }
        gameObject.GetComponent<MeshRenderer>().enabled = false;        // you need to switch off all renderesr tried to make bud happen
       

        CubeManager.Instance.CreateCube(gameObject.transform, buildXYZ);


    }


}
