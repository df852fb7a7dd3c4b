/*
 * Replaces its object after a fixed delay. On the 101st FixedUpdate it loads the prefab named
 * objname from Resources, places it at reP with rotation reR, and puts it in Hide.men wherever
 * this object was listed. It then destroys itself.
 */
using UnityEngine;

public class Respavn : MonoBehaviour
{
    int t;
    //пересоздаем с заданием размера
    public Vector3 reP, reR;
    // имя пересоздаваемого объекта -  тег добавлять!
    public string objname;

    void Start()
    {
        t = 0;
    }


    void FixedUpdate()
    {
        t++;
        // пересоздание после падения 
        if (t == 101) {
            GameObject obj = (GameObject)Instantiate(Resources.Load(objname, typeof(GameObject)));
            obj.transform.position = new Vector3(reP.x, reP.y, reP.z);
            obj.transform.eulerAngles = new Vector3(reR.x, reR.y, reR.z);
            obj.name = objname;
            for (int i = 0; i < Hide.men.Length; i++) {
                if (gameObject == Hide.men[i]) {
                    Hide.men[i] = obj;
                }
            }
            Destroy(gameObject);
        }
    }
}
