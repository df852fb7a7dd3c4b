/*
 * A pooled floating text that Show places, colours and starts; cr_Flash turns it toward the main
 * camera each frame, drifts it and fades it out, then returns it to the Popup pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGamePopup : MonoBehaviour {

	public TextMesh text;
	public float TTL;
	public float fade_time = 1f;
	public float speed;
	Color color;

	float special_ttl;
	public void Show(Vector3 point, Color col , string val , float ttl = 0)
	{
		gameObject.SetActive (true);
		transform.position = point;
		text.color = col;
		text.text = val;
		color = col;
		special_ttl = ttl != 0 ? ttl : TTL;

		StartCoroutine ("cr_Flash");
		text.GetComponent<Renderer> ().sortingOrder = 10;
	}
	IEnumerator cr_Flash()
	{
		float totalTtl = 0;
		Color temp = color;
		while (totalTtl < special_ttl) {
			transform.LookAt(Camera.main.transform);
			transform.rotation = Quaternion.Euler(new Vector3(0,transform.eulerAngles.y + 180,0));
			totalTtl += Time.deltaTime;
			transform.Translate(-speed * 7 * Time.deltaTime , speed * Time.deltaTime , 0);
			// Alpha stays 1 until the last fade_time seconds; with ttl 3 and fade_time 1, alpha is
			// 0.5 at 2.5 seconds.
			temp.a = totalTtl < special_ttl - fade_time ? 1 : (special_ttl - totalTtl) /fade_time;
			text.color = temp;
			yield return null;
		}
		MonoPull.Instance.Return (gameObject, "Popup");
	}

}
