using UnityEngine;

public class HoverScript : MonoBehaviour {
 float m_RunningTime;

	// Use this for initialization
	void Start () {

    }
	
	// Update is called once per frame
	void Update () {
	    
        Vector3 pos = transform.position;
        // Adds the change in sin rather than setting y, so other changes to position are kept.
        // Over time the object bobs by ±1 unit with a period of about 6.28 seconds.
        float change = Mathf.Sin(m_RunningTime + Time.deltaTime) - Mathf.Sin(m_RunningTime);
        pos.y += change;

        //Update the running time, in order to increment our Sin function
        m_RunningTime += Time.deltaTime;

        transform.position = pos;
    }
}
