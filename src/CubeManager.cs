/*
 * Spawns a grid of debris cubes for a destroyed building, reusing inactive cubes before
 * instantiating new ones from the prefabs. CreateCube and CreateCubeInom fill the same x by y by z
 * grid: each cube enters liveCube, is placed, and is handed to CubeDest, which returns it to
 * UnActiveCube after desto seconds. Instance is set in Awake and is how other scripts reach the
 * manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class CubeManager : MonoBehaviour {

    public static CubeManager Instance;
    public GameObject[] cubePref;
    public List<GameObject> liveCube;
    public List<GameObject> UnActiveCube;


    /// <summary>
    /// Seconds each cube lives before CubeDest pools it.
    /// </summary>
    public float desto = 1f;

    void Awake()
    {
        Instance = this;

    }

    public void CreateCube(Transform destTransform , Bulidxyz buildxyz)
    {
        
        for(var i = 1; i <= buildxyz.x; i++)
        {
            for (var j = 1; j <= buildxyz.y ; j++)
            {

                for (var k = 1; k <= buildxyz.z; k++)
                {
                    // findCube leaves the cube in the pool, so it is removed here before use; new
                    // cubes are parented under this manager.
                    var cubeB = findCube();
                    if (cubeB != null)
                    {
                        UnActiveCube.Remove(cubeB);
                        liveCube.Add(cubeB);

                        PlaceCube(i, j, k, destTransform,buildxyz.offset, cubeB);
                    }
                    else
                    {
                        cubeB = Instantiate(cubePref[UnityEngine.Random.Range(0, cubePref.Length)]);
                        cubeB.transform.SetParent(gameObject.transform);
                        liveCube.Add(cubeB);

                        PlaceCube(i, j, k, destTransform, buildxyz.offset, cubeB);
                    }

                    
                }
            }

        }
    }
    public void CreateCubeInom(Transform destTransform, int xB, int yB , int zB , Vector3 NOffset)
    {
        for (var i = 1; i <= xB; i++)
        {
            for (var j = 1; j <= yB; j++)
            {

                for (var k = 1; k <= zB; k++)
                {
                    var cubeB = findCube();
                    if (cubeB != null)
                    {
                        UnActiveCube.Remove(cubeB);
                        liveCube.Add(cubeB);

                        PlaceCube(i, j, k, destTransform, NOffset, cubeB);
                    }
                    else
                    {
                        cubeB = Instantiate(cubePref[UnityEngine.Random.Range(0, cubePref.Length)]);
                        cubeB.transform.SetParent(gameObject.transform);
                        liveCube.Add(cubeB);

                        PlaceCube(i, j, k, destTransform, NOffset, cubeB);
                    }


                }
            }

        }
    }

    GameObject findCube()
    {
        if (UnActiveCube.Count > 0)
        {
            // Returns the most recently pooled cube without removing it; null means a new one must
            // be instantiated.
            return UnActiveCube[UnActiveCube.Count - 1];
        }
        return null;
    }


    void PlaceCube(int x, int y, int z, Transform buildTransform, Vector3 offset,GameObject cubeB)
    {
        // Cube centres start 1 unit past the offset and are spaced 2.4 apart on world axes, e.g.
        // index 3 sits at offset plus 1 plus 4.8; the building's rotation is copied to each cube
        // but does not turn the grid.
        cubeB.transform.position = new Vector3(buildTransform.position.x + offset.x + 1 +
            (x - 1) * (2.4f),
            buildTransform.position.y + offset.y + 1 + (y - 1) * (2.4f),
            buildTransform.position.z + offset.z + 1 +
            (z - 1) * (2.4f));

        cubeB.transform.rotation = buildTransform.rotation;
        cubeB.SetActive(true);
        // Activation and the timed return to the pool start together.
        cubeB.GetComponent<CubeDest>().DestSec(desto);
    }

    [System.Serializable]
    public class Bulidxyz
    {
        public int x;
        public int y;
        public int z;
        public Vector3 offset;

        /// <summary>
        /// The constructor is private, so only code inside Bulidxyz can call it; the Serializable
        /// attribute lets Unity fill instances from the Inspector.
        /// </summary>
        Bulidxyz(int xi, int yi, int zi, Vector3 iOffset)
        {
            x = xi;
            y = yi;
            z = zi;
            offset = iOffset;
        }


    };

}
