using UnityEngine;

public class myCamera : MonoBehaviour {
	public Transform targetObject;
	public bool followingInanis = true;
	float m_limLeft;
	float m_limLock;
	float m_limRight;

	Vector3 m_posBefore;
	bool m_locked; //La camara se esta moviendo o espera?

	// Use this for initialization
	void Start(){
		// Calcular los Destinos
		m_limLeft = 4.4f;
		m_limLock =  30.7f;
		m_limRight =  39.6f;

		//Anterior FRAME
		m_posBefore = targetObject.position;

		//Se debe de mover Lock
		m_locked = true;

		//Cambiar la cámara a estado lock
		ChangeState(true);
		
	}//fStart

	// Update is called once per frame
	void Update () {
		float res;
		// The camera moves by the change since last frame of the target's x held between the left
		// and right limits, so it waits at a limit and keeps its offset when the target comes back.
		res = Mathf.Clamp(targetObject.position.x, m_limLeft, m_limRight) - Mathf.Clamp(m_posBefore.x, m_limLeft, m_limRight);
			
		camera.transform.position += new Vector3 (res,0,0);
		m_posBefore = targetObject.position;
	}//fUpdate
	//Cambiar la cámara a estado lock
	public void ChangeState(bool newLocked){
		float x,y,z;
		if(followingInanis){
			// This snaps the camera's x to the target and keeps its own y and z.
			x = targetObject.position.x;
			y =transform.position.y;
			z = transform.position.z;
			transform.position = new Vector3(x,y,z);
		}//fIFfollowingInanis
			//SI es lock set= locked
			m_locked = newLocked;
	}//fChangeState
	
	
}//fLockCamera
