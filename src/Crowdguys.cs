/*
 * Gives a crowd figure one random material on all of its child meshes and a random animation
 * index, then picks a new index every m_UpdateFrequency seconds.
 */
using UnityEngine;

public class Crowdguys : MonoBehaviour 
{
    [SerializeField]
	float m_UpdateFrequency = 1.5f;

	[SerializeField]
	Material[] m_Textures;

	float m_Accu;

	Animator m_Anim;

	int m_AmountOfAnimations = 5;

	void Start() 
	{
		m_Accu = m_UpdateFrequency;

		var randomTexture = Random.Range(0, m_Textures.Length);

		foreach(var mr in transform.GetComponentsInChildren<MeshRenderer>()) 
		{
			mr.material = m_Textures[randomTexture];
		}
		
		m_Anim = GetComponent<Animator>();		
		// Integer Random.Range leaves out its maximum, so "rand" is 0 to 4.
		m_Anim.SetInteger("rand", Random.Range(0, m_AmountOfAnimations));
	}

	void Update() 
	{
		m_Accu -= Time.deltaTime;
	    if (m_Accu < 0.0f) 
	    {
	        m_Accu = m_UpdateFrequency;
	        m_Anim.SetInteger("rand", Random.Range(0, m_AmountOfAnimations));
	    }
	}
}
