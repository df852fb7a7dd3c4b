/*
 * Turns a player touch into a one-shot explosion. It awards score and task counts, then plays an
 * idle particle system from the array at this object's position. When that ends it may hide the
 * object and bring it back four minutes later.
 */
using System.Collections;
using UnityEngine;

public class Explosion : MonoBehaviour {
	[SerializeField] private int score;
	[SerializeField] private bool regenerate;
	[SerializeField] private bool setInactiveAfterUse;
	public string soundOnHit;
	public bool block;
	public ParticleSystem[] explosions;
	private ParticleSystem currentExplosion;
	public GameObject fireParticles;

	private void OnTriggerEnter(Collider other) {
		// block stops repeat scoring until Regenerate clears it.
		if (other.transform.tag == "Player" && !block) {
			// Picks the last explosion in the array that is not playing; if all are playing, the
			// previous pick is kept.
			for (int i = 0; i < explosions.Length; i++) {
				if (!explosions[i].isPlaying) {
					currentExplosion = explosions[i];
				}
			}

			Control.AddScore(score);
			MainConroller.Instance.PopupMessage("+" + score.ToString(), gameObject.transform, Vector3.up, Color.yellow);
			MainConroller.Instance.taskController.IncrementItem(ItemType.Coin);
			MainConroller.Instance.taskController.IncrementItem(ItemType.FuelAutomat);
			block = true;
			currentExplosion.gameObject.SetActive(true);
			currentExplosion.Play();
			currentExplosion.gameObject.transform.position = gameObject.transform.position;
			StartCoroutine(StopExposion());
			AudioM.PlaySound(soundOnHit);
		}
	}

	private IEnumerator StopExposion() {
		Instantiate(fireParticles, gameObject.transform.position, gameObject.transform.rotation);
		yield return new WaitForSeconds(currentExplosion.duration);

		if (regenerate) {
			// Invoke calls Regenerate by name after 240 seconds of scaled time.
			Invoke("Regenerate", 240);
		}

		currentExplosion.gameObject.SetActive(false);
		currentExplosion.Stop();

		if (setInactiveAfterUse) {
			gameObject.SetActive(false);
		}
	}

	private void Regenerate() {
		gameObject.SetActive(true);
		block = false;
	}
}
