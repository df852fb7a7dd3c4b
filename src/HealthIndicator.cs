/*
 * Drives a world-space bar made of a fill sprite and a back sprite. Init caches the fill transform
 * and its starting x scale, and it must run before value is set. Value scales the fill's x
 * relative to that base. Every frame the bar turns toward the main camera. Show and Hide fade both
 * sprites' alpha over anim_time.
 */
using UnityEngine;
using System.Collections;

public class HealthIndicator : MonoBehaviour
{
    public SpriteRenderer sr_fill;
    public SpriteRenderer sr_back;

    public float anim_time;

	Transform fill_trans;
	float base_x_scale;
    float x_scale;

    #region init
        /// <summary>
        /// This guard makes Init run only once, so base_x_scale stays the original width.
        /// </summary>
        bool inited = false;
        public void Init()
        {
            if (inited)
                return;
            fill_trans = sr_fill.transform;

            base_x_scale = fill_trans.localScale.x;
            x_scale = base_x_scale;

            inited = true;
        }
    #endregion

	/// <summary>
	/// Only x is changed, so setting value also forces the fill's y and z scale to 1.
	/// </summary>
	Vector3 tmp_vect = Vector3.one;
	public float value
	{
		get
		{
			// With a base of 2 and an x_scale of 1, this returns 0.5; the setter does the inverse.
			return x_scale / base_x_scale;
		}
		set
		{			
			x_scale = base_x_scale * value;
			tmp_vect.x = x_scale;
			fill_trans.localScale = tmp_vect;
		}
	}
	
    public void Update()
    {
        transform.LookAt(Camera.main.transform);
        // Only the yaw is kept, so the bar stays upright instead of tilting toward the camera.
        transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
    }

    #region show and hide
        public void Show()
        {
            StartCoroutine("cr_Show");
        }

        public void Hide()
        {
            StartCoroutine("cr_Hide");
        }

        IEnumerator cr_Show()
        {
            Color c = Color.white;
            float t = 0;
            // If anim_time is 0 the loop never runs and the colors stay as they were.
            while (t < anim_time)
            {
                t += Time.deltaTime;

                c.a = t / anim_time;

                sr_back.color = c;
                sr_fill.color = c;

                yield return null;
            }
        }

        IEnumerator cr_Hide()
        {
            Color c = Color.white;
            float t = anim_time;
            while (t > 0)
            {
                t -= Time.deltaTime;

                c.a = t / anim_time;

                sr_back.color = c;
                sr_fill.color = c;

                yield return null;
            }
        }
    #endregion
}
