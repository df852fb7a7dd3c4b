using UnityEngine;

/*
выстраивает объект с заданными координатами
необходимо прописать:
имя объекта
координаты объекта x,y,z * повороты объекта x,y,z
*/


public class Restart : MonoBehaviour
{
    int t;
    //пересоздаем с заданием размера
    public Vector3 reP,reR;
    // имя пересоздаваемого объекта -  тег добавлять!
	public string objname;
	
    void Awake()
    {
		t=0;
    }

	
    void FixedUpdate()
    {
		t++;
		// пересоздание после падения 
		if(t==101){
			// Same delay as Respavn, about 2 seconds at the default physics step. Unlike Respavn,
			// this does not update Hide.men.
			GameObject obj=(GameObject)Instantiate(Resources.Load(objname, typeof(GameObject)));
			obj.transform.position=new Vector3(reP.x,reP.y,reP.z);
			obj.transform.eulerAngles = new Vector3(reR.x,reR.y,reR.z);
			obj.name=objname;
			Destroy(gameObject);
		}
        
	}

}
