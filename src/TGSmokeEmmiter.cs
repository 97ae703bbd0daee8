/*
 * Spawns and drifts clouds as children of this object. Each frame Update moves every child along
 * speedVector times its TGCloud speed, destroys those past the right or bottom of the camera
 * bounds, and counts the rest as inside the view or above it. When the timer expires it adds one
 * cloud to each band whose count is below maxCloudNum, using CreateCloud to pick a spot away from
 * existing clouds.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class TGSmokeEmmiter : MonoBehaviour {

	public Transform cloudPrefab;
	public Sprite[] cloudSprites;

	/// <summary>
	/// Up-right drift direction, scaled by each cloud's speed in [0.3, 1).
	/// </summary>
	private Vector2 speedVector = new Vector2(0.36f, 0.5f);
	private float speedMax = 1f;
	private float speedMin = 0.3f;
	private float scaleMax = 1.0f;
	private float scaleMin = 0.6f;
	
	/// <summary>
	/// First spawn comes after 0.4s; later the timer resets to 1 or 2 seconds.
	/// </summary>
	private float timeToGenerateCloud = 0.4f;
	private int maxCloudNum = 5;

	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Removals are collected and destroyed after the loop, so the loop walks a fixed set of
	/// children.
	/// </summary>
	List<Transform> toRemove = new List<Transform>();
	// Update is called once per frame
	void Update () {
		timeToGenerateCloud -= Time.deltaTime;
		
		Bounds camBound = ROHelper.ViewPortInCamWorldBounds(null);
		
		int childCount = transform.childCount;
		int insideBoundNum = 0;
		int outsideBoundNum = 0;
		toRemove.Clear();
		for(int i = 0; i < childCount; ++i) {
			Transform c = transform.GetChild(i);
			Vector3 p = c.position;
			
			Vector2 delta = speedVector * c.GetComponent<TGCloud>().speed * Time.deltaTime;
			p.x += delta.x;
			p.y += delta.y;
			c.position = p;

			// Clouds more than 3 units right of the view or 7 below its bottom are removed. Those
			// below the top edge count as inside; the rest count as above.
			if(c.position.x > camBound.max.x + 3 || c.position.y < camBound.min.y - 7) {
				//remove these cloud
				toRemove.Add(c);
			}
			else if(c.position.y < camBound.max.y) {
				++ insideBoundNum;
			}
			else {
				++ outsideBoundNum;
			}
		}

		foreach(Transform c in toRemove) {
			GameObject.Destroy(c.gameObject);
		}
	
		if(timeToGenerateCloud <= 0) {
		// The int overload excludes 3, so the delay is 1 or 2 seconds.
		timeToGenerateCloud =  Random.Range(1,3);
			if(insideBoundNum < maxCloudNum) 
				CreateCloud(camBound, true);
			if(outsideBoundNum < maxCloudNum)
				CreateCloud(camBound, false);
		}
	}

	void CreateCloud(Bounds bs, bool insideBounds) {
		Transform c = Instantiate(cloudPrefab);
		c.GetComponent<SpriteRenderer>().sprite = cloudSprites[Random.Range(0, cloudSprites.Length)];
		c.parent = transform;
		
		Vector3 cloudPositon = Vector3.zero;

		bool colided = true;
		// Up to 10 tries; if every candidate collides, the last one is used anyway.
		for(int i = 0; colided && i < 10; ++i) {
			// Starts just left of the view; half the time x is replaced by a random value within
			// the view width.
			cloudPositon.x = bs.min.x - 2.3f;
			if(insideBounds) {
				// With bounds y from -5 to 5 (extents 5), inside picks y in [-11, -1] and outside
				// picks y in [-1, 11.5].
				cloudPositon.y = Random.Range(bs.min.y - 6, bs.max.y - 6);
			}
			else {
				cloudPositon.y = Random.Range(bs.max.y - 6, bs.max.y + bs.extents.y*1.3f);
			}
			//maybe just one (left) start 
			bool randomizeX = false;
			if(Random.Range(0,2) == 1) {
				randomizeX = true;
			}
			
			if(randomizeX) {
				float newX = Random.Range(bs.min.x, bs.max.x);
				cloudPositon.x = newX;
			}
			
			colided = this.PosCollided(cloudPositon);
		}
		
		// The cloud starts fully transparent and fades in over 0.3s.
		c.GetComponent<SpriteRenderer>().color = new Color(1,1,1,0);
		c.GetComponent<SpriteRenderer>().DOFade(1, 0.3f);

		c.position = cloudPositon;
		
		c.GetComponent<TGCloud>().speed = Random.Range(speedMin, speedMax);
		float scale = Random.Range(scaleMin, scaleMax);
		c.localScale = new Vector3(scale, scale, scale);
		
	}
	
	/// <summary>
	/// Only x and y are compared; each child's Vector3 position is converted to a Vector2.
	/// </summary>
	bool PosCollided(Vector2 vs) {
		int childCount = transform.childCount;
		for(int i = 0; i < childCount; ++ i) {
			Transform c = transform.GetChild(i);
			if(Vector2.Distance(vs, c.position) < 2.5f)
				return true;
		}
		return false;
	}
}
