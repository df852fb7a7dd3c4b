/*
 * Object pool keyed by name, built by Init from the children of this object: each child is one
 * pool, with its first child as the template and the rest as ready instances. Pop hands out an
 * inactive instance or clones the template, and Return deactivates an instance for reuse. Init
 * must run before any other call or any use of Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MonoPull : MonoBehaviour {

	public static MonoPull Instance;

	Dictionary<string , List<PullNode>> pools;

	Dictionary<string , GameObject> templates;

	class PullNode
	{
		public bool active;
		public GameObject obj;
	}

	public void Init()
	{
		Instance = this;
		pools = new Dictionary<string, List<PullNode>>();
		templates = new Dictionary<string, GameObject>();
		for (int i = 0; i < transform.childCount; i++) 
		{
			var tr = transform.GetChild(i);
			pools.Add(tr.name , new List<PullNode>());
			templates.Add(tr.name , tr.GetChild(0).gameObject);
			for (int j = 1; j < tr.childCount; j++) 
			{
				pools[tr.name].Add(new PullNode(){obj = tr.GetChild(j).gameObject});
			}
		}
	}

	public GameObject Pop(string key)
	{
		var node = pools[key].Find(x=>!x.active);
		if(node == null)
			node = Extend (key);
		node.active = true;
		node.obj.SetActive(true);
		return node.obj;
	}
	public void Return(GameObject obj , string key)
	{
		var node = pools[key].Find(x=>x.obj == obj);
		node.active = false;
		node.obj.SetActive(false);
	}

	public void Return(GameObject obj)
	{
		// Searches every pool for obj; if none holds it, First throws.
		string key = pools.Where (x => x.Value.Find (y => y.obj == obj) != null).First().Key;
		Return (obj, key);
	}
	PullNode Extend(string key)
	{
		var obj = GameObject.Instantiate (templates [key]);
		obj.transform.SetParent (templates [key].transform.parent);
		PullNode node = new PullNode (){ obj = obj };
		pools [key].Add (node);
		return node;
	}
}
