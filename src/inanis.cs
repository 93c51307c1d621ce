using UnityEngine;

public class inanis : MonoBehaviour {

	//Enumerado de Estados
	enum Estados{
		eParado,
		eMoviendo,
		eCogiendo,
		eDejando,
		eAtacando,
		eMuriendo
	}

	//Declaracion de variables
		//usadas en el script
	public GameObject m_mallaLogica;

	Estados m_estado = Estados.eParado;

	bool m_cargandoObjeto = false;
	GameObject m_objetoCargado;

	bool m_llendoADejar = false;
	public bool m_dejarEnAdyacentes;

	//velocidades
	public float m_velocidadMaxima = 3.0f;
	public float m_velocidadMinima = 1.0f;
	public float m_velocidadFactor = 0.8f;
	float m_velocidad;
	public bool m_movimientoTapVMax = true;

	//vida
	public int m_vidaMaxima = 6;
	int m_vidaActual;
	
	bool m_mousePressed = false;
	//rayo
	Ray m_ray;
	RaycastHit m_hit;

	//destino
	Vector3 m_destino;

	//contador para dejarlo andando	
	float m_tiempoMoviendo = 0.0f;	
	public float m_tiempoDejarAndando = 0.2f;

	//tile
	uint m_tile_x;	
	uint m_tile_z;

	//Malla
	GridManager m_Malla;

	//materiales que se activan al poder dejar un elemento
	GameObject m_sueloOK;
	GameObject m_sueloBAD;
	Vector3 m_sueloPOS;

	//bridge materials
	public GameObject m_bridge1;
	public GameObject m_bridge2;
	public GameObject m_bridge3;
	bool m_bridgebool = false;
	bool m_bridge1bool = false;
	bool m_bridge2bool = false;
	bool m_bridge3bool = false;

	//Auxiliares
	float m_margen;
	float m_newSueloY;

	//enemigo
	GameObject m_enemigo;

	void Start () { 
		m_estado = Estados.eParado;

		m_cargandoObjeto = false;
		// Until a crate is picked up this points at the player itself, so the "click on the
		// carried object" test never compares against null.
		m_objetoCargado = gameObject;

		m_vidaActual = m_vidaMaxima;
		m_mousePressed = false;
		m_ray = new Ray();
		m_hit = new RaycastHit();
		m_destino = Vector3.zero;

		m_tiempoMoviendo = 0.0f;
		m_llendoADejar = false;

		m_Malla = (GridManager)m_mallaLogica.GetComponent(typeof(GridManager));

		m_sueloOK = GameObject.Find("MSueloOK");
		m_sueloBAD = GameObject.Find("MSueloBAD");

		m_sueloPOS = m_sueloBAD.transform.position;

		m_bridgebool = false;
		m_bridge1bool = false;
		m_bridge2bool = false;
		m_bridge3bool = false;

		m_margen = 0.1f;
		m_newSueloY = -0.475f;

		m_velocidad = m_velocidadMaxima;
		transform.Rotate(new Vector3(20,0,0), Space.World);
	}//fUP Start

	void Update () {
		switch (m_estado) {
			case Estados.eParado:
				UpdateParado();
				break;
			case Estados.eMoviendo:
				UpdateMoviendo();
				break;
			case Estados.eCogiendo:
				UpdateCogiendo();
				break;
			case Estados.eDejando:
				UpdateDejando();
				break;
			case Estados.eAtacando:
				UpdateAtacando();
				break;
			case Estados.eMuriendo:
				UpdateMuriendo();
				break;
			default:
				break;
		}
		//update final	
		UpdateMiTile();
	}//fUP Update

	//Estados
	void UpdateParado(){
		//Inputs
		if(Input.GetMouseButton(0)){
			m_mousePressed = true;			
			LanzaRayo(); 			
			//nada bajo el puntero
			if(m_hit.collider == null){
				return;
			}
			//cargando y el cubo cargado
			if(m_cargandoObjeto == true && m_hit.collider.gameObject == m_objetoCargado){
				CambiarEstado(Estados.eDejando);
			}//enemigo
			else if(m_hit.collider.gameObject.tag == "Enemigo"){				
				CambiarEstado(Estados.eAtacando);
			}//cubo y no cargando
			else if(m_hit.collider.gameObject.tag == "cubo" && m_cargandoObjeto == false){
				CambiarEstado(Estados.eCogiendo);
			}//es un suelo ocupable
			else{
				CambiarEstado(Estados.eMoviendo);
			}
		}//Input

	}//fUpdateParado

	void SalirParado(){

	}//fSalirParado

	void EntrarParado(){
		m_destino = transform.position;
	}//fEntrarparado

	//en este estado el anis se mueve a la cordenada del mouse del input o al maximo de su velocidad posible
	void UpdateMoviendo(){
		m_tiempoMoviendo += Time.deltaTime;
		bool pulsacionCorta = m_tiempoMoviendo < m_tiempoDejarAndando;
		if(m_mousePressed){
			LanzaRayo();
			
			//Mueve una estocada
			if(Input.GetMouseButtonUp(0) && pulsacionCorta == true){
				m_mousePressed = false;
			}//fIF Click - 1vez
				
			//Da un paso
			if(Input.GetMouseButtonUp(0) && pulsacionCorta == false){
				m_mousePressed = false;
				m_destino = transform.position; //No se mueve
			}//fIF Click - 1vez

			//Actualiza destino
			if(Input.GetMouseButton(0) && m_hit.collider != null){
				m_mousePressed = true;

				//pillar destino				
				m_destino = new Vector3(m_hit.point.x,m_destino.y,m_hit.point.z);
			
				//cambiar velocidad	
				float distanciaX;
				distanciaX = m_hit.point.x - transform.position.x;
				distanciaX = distanciaX*distanciaX; //lo elevo al cuadrado

				float distanciaZ;
				distanciaZ = m_hit.point.z - transform.position.z;
				distanciaZ = distanciaZ*distanciaZ; //lo elevo al cuadrado

				//Velocidad = modulo*factor + minima
				m_velocidad =   Mathf.Abs(Mathf.Sqrt(distanciaX + distanciaZ)) * m_velocidadFactor + m_velocidadMinima;

				//velocidad maxima
				if(m_velocidad > m_velocidadMaxima){
					m_velocidad = m_velocidadMaxima;
				}
			}//fIF Actualiza destino
			
		}//Input
			
		//Inputs
		//Trata de ir a la posicion del input
		if(Input.GetMouseButtonDown(0)){
			m_mousePressed = true;

			CambiarEstado(Estados.eParado);	
		}//GetMouseButtonDown
		else if(ActualizarMovimiento() == false && m_mousePressed == false){
			CambiarEstado(Estados.eParado);
		}
	}//fUpdateMoviendo

	void SalirMoviendo(){

	}//fSalirMoviendo

	void EntrarMoviendo(){
		//destino		
		m_destino = new Vector3(m_hit.point.x, transform.position.y, m_hit.point.z);
		//contador
		m_tiempoMoviendo = 0.0f;
	}//fEntrarMoviendo

	void UpdateCogiendo(){
		//Hace como si tendiera la mano hasta llegar a coger el cubo y llevarlo a su cuerpo a una cordenada
		if(Input.GetMouseButton(0) == false){
			m_mousePressed = true;
			ActualizarMovimiento(); //Se desplaza hasta la posicion donde ha clickado

			uint x=0;
			uint z=0;

			//En el mouseup de la posicion hago el focus
			m_Malla.PosToTile(m_destino.x,m_destino.z,out x, out z);
			
			//comprueba que es uno de los adyacentes
			if(m_Malla.AreAdjacent(m_tile_x, m_tile_z, x, z) == true){
				EntrarParado();
				m_Malla.ObjectOnTile(x,z,out m_objetoCargado); //cojo el objeto del suelo
				m_Malla.RemoveObject(m_objetoCargado); //lo quito de la malla				
				//posiciono en mi pecho el objeto
				m_objetoCargado.transform.position = new Vector3(transform.position.x, transform.position.y + 1.5f, transform.position.z);
				//Cargando
				m_cargandoObjeto = true;
				//Parado
				CambiarEstado(Estados.eParado);
			}//AreAdjacent
		}//No click
		else{
			UpdateParado();
		}//Si click

		
	}//UpdateCogiendo

	void SalirCogiendo(){

	}//fSalirCogiendo

	void EntrarCogiendo(){
		m_destino = new Vector3(m_hit.point.x, transform.position.y, m_hit.point.z);
	}//fEntrarCogiendo

	//El pj deja en un tile adyacente el objeto que lleva cargado
	void UpdateDejando(){		
		if(Input.GetMouseButton(0)){			
			LanzaRayo();
			uint x=0;
			uint z=0;
			m_Malla.PosToTile(m_hit.point.x,m_hit.point.z,out x, out z);

			//sobre si mismo
			if(m_tile_x == x && m_tile_z == z){
				//posiciono el objeto en cordenadas
				m_sueloOK.transform.position = m_sueloPOS;
				float tempx=0.0f,tempz=0.0f;
				m_Malla.PosToPos(m_hit.point.x,m_hit.point.z,out tempx,out tempz);
				m_sueloBAD.transform.position = new Vector3(tempx, m_newSueloY, tempz);
			}//sobre si mismo
			//zona buena - no adyacente a enemigo
			else if(m_Malla.IsValidForObjects(m_hit.point.x,m_hit.point.z)== true && m_dejarEnAdyacentes == false 
				|| (m_Malla.IsValidForObjects(m_hit.point.x,m_hit.point.z) == true && m_dejarEnAdyacentes == true 
				&& m_Malla.AreAdjacent(m_hit.point.x,m_hit.point.z,transform.position.x,transform.position.z) == true)){
				//posiciono el objeto en cordenadas
				m_sueloBAD.transform.position = m_sueloPOS;
				float tempx=0.0f,tempz=0.0f;
				m_Malla.PosToPos(m_hit.point.x,m_hit.point.z,out tempx,out tempz);
				m_sueloOK.transform.position = new Vector3(tempx, m_newSueloY, tempz);
			}//zona buena
			//zona mala - no puede poner aqui
			else{
				m_sueloOK.transform.position = m_sueloPOS;
				float tempx=0.0f,tempz=0.0f;
				m_Malla.PosToPos(m_hit.point.x,m_hit.point.z,out tempx,out tempz);
				m_sueloBAD.transform.position = new Vector3(tempx, m_newSueloY, tempz);
			}//zona mala

		}//fIf InputComienzo	"Click"
		else if(Input.GetMouseButtonUp(0)){
			LanzaRayo();

			//verifica que el otro tile puede coger el objeto del inanis y que es un adyacente
			if(m_Malla.IsValidForObjects(m_hit.point.x,m_hit.point.z)== true && m_dejarEnAdyacentes == false 
				|| (m_Malla.IsValidForObjects(m_hit.point.x,m_hit.point.z) == true && m_dejarEnAdyacentes == true 
				&& m_Malla.AreAdjacent(m_hit.point.x,m_hit.point.z,transform.position.x,transform.position.z) == true)){

				uint x=0;
				uint z=0;
				m_Malla.PosToTile(m_hit.point.x,m_hit.point.z,out x, out z);
				
				//que no sea uno a si mismo
				if(x != m_tile_x || z != m_tile_z){
					m_llendoADejar = true;
					m_destino = m_hit.point;

					m_sueloOK.transform.position = m_sueloPOS;
					m_sueloBAD.transform.position = m_sueloPOS;
				}//postile != mytile
			}//tile válido
		}//uporinputfin
		else if(m_llendoADejar){
			//Se mueve hasta la posicion
			bool detenido = !ActualizarMovimiento();
			uint x=0;
			uint z=0;

			m_Malla.PosToTile(m_destino.x,m_destino.z,out x, out z);
			
			//verifica que el cubo se puede dejar en el tile destino			
			if(m_Malla.AreAdjacent(m_tile_x, m_tile_z, x, z) == true && m_Malla.IsValidForObjects(x,z) == true){
				//donde deja el objeto
				m_llendoADejar = false;	
				m_cargandoObjeto = false;

				float destx=0.0f, destz=0.0f; //dest auxiliar
				m_sueloOK.transform.position = m_sueloPOS;
				m_sueloBAD.transform.position = m_sueloPOS;
				m_Malla.TileToPos(x,z,out destx, out destz);	//tileToPos
				//checkear si se esta poniendo un puente
				if(x == 3 && (z == 26 || z == 27 || z == 28))
				{
					// If that slot already holds a crate, the new one sits at the normal
					// carry-drop height of 0.35 instead of sinking into the bridge.
					if((z == 26 && m_bridge1bool == true) || (z == 27 && m_bridge2bool == true) || (z == 28 && m_bridge3bool == true)){
						m_objetoCargado.transform.position = new Vector3(destx,0.35f,destz);
					}//está ya, y queremos ponerlo otra vez
					else{
						// The first crate in a slot is lowered to -0.5 with its collider off, so
						// it becomes part of the bridge and can no longer be picked up.
						m_objetoCargado.transform.position = new Vector3(destx,-0.5f,destz);
						m_objetoCargado.collider.enabled = false;
						m_objetoCargado.transform.localScale = new Vector3(1,1,1);
					}//coloca en el suelo del puente

					GameObject temporal;
					m_Malla.ObjectOnTile(x,z, out temporal);	
					if(z == 26){
						m_bridge1.collider.enabled = true;
						m_bridgebool = true;
						m_bridge1bool = true;
					}//coll +bridgebool
					else if(z == 27){
						m_bridge2.collider.enabled = true;
						m_bridgebool = true;
						m_bridge2bool = true;
					}//coll +bridgebool
					else if(z == 28){
						m_bridge3.collider.enabled = true;
						m_bridgebool = true;
						m_bridge3bool = true;
					}//coll +bridgebool

				}//puente 
				else{
					// The player's rotation is saved before the crate is placed and put back
					// afterwards.
					Quaternion res = transform.localRotation;
					m_objetoCargado.transform.position = new Vector3(destx,0.35f,destz);
					transform.localRotation = res;
				}//no habido puente
				m_Malla.AddObject(m_objetoCargado,destx,destz);	//a la malla
			}//Está al lado o no es que ha llegado ya al sitio
			else if( (m_Malla.AreAdjacent(m_tile_x, m_tile_z, x, z) == true && m_Malla.IsValidForObjects(x,z) == false) ||
					(m_tile_x == x && m_tile_z == z)){
						CambiarEstado(Estados.eParado);
			}//el tile al que llega no es válido
			else if(detenido == true){
				CambiarEstado(Estados.eParado);
				m_sueloOK.transform.position = m_sueloPOS;
				m_sueloBAD.transform.position = m_sueloPOS;
			}			
		}//fLlendoADejar
		else{
			CambiarEstado(Estados.eParado);
			m_sueloOK.transform.position = m_sueloPOS;
			m_sueloBAD.transform.position = m_sueloPOS;
		}//fElse
	}//fUpdateDejando

	void SalirDejando(){
		// A crate that was sunk into a bridge keeps its collider disabled; every other crate gets
		// it back when the drop state is left.
		if(m_bridgebool == false){
			m_objetoCargado.collider.enabled = true;
		}
		// The flag lives until the drop state is left, so the collider of a sunk crate stays off.
		m_bridgebool = false;

		m_llendoADejar = false;		


	}//fSalirdejando

	void EntrarDejando(){
		// The carried crate's collider is off while aiming, so raycasts hit the tile under it
		// instead of the crate itself.
		m_objetoCargado.collider.enabled = false;
	}//fEntrarDejando

	void UpdateAtacando(){
		
		if(m_cargandoObjeto){
			CambiarEstado(Estados.eParado);
		}
		else{
			m_mousePressed = true;
			ActualizarMovimiento();
		
			// A destination within 0.2 of the enemy snaps onto the enemy. Once the player is
			// within 0.5 of the destination, one hit is sent and the player goes idle.
			float x = Mathf.Abs(m_destino.x - m_enemigo.transform.position.x) ;
			float z = Mathf.Abs(m_destino.z - m_enemigo.transform.position.z);
			float res1 = Mathf.Abs(m_destino.x - transform.position.x);
		    float res2 = Mathf.Abs(m_destino.z - transform.position.z);
			float margenEnemigo = 0.2f;
			float margenLlegada = 0.5f;

			if(x < margenEnemigo && z < margenEnemigo){//Si el Destino esta cerca del Enemigo
				m_destino = m_enemigo.transform.position;
			}else if(res1 < margenLlegada && res2 < margenLlegada){
				EntrarParado(); //Para él
				m_enemigo.SendMessage("AtaqueRecibido");
				
				CambiarEstado(Estados.eParado); //Para mi
			}
		}
	}//fUpdateAtacando

	void SalirAtacando(){	
	}//fSalirAtacando

	void EntrarAtacando(){		
		// The approach point is offset by -0.5 in x and z from the clicked point.
		m_destino = new Vector3(m_hit.point.x -0.5f , transform.position.y, m_hit.point.z-0.5f);
		m_enemigo = m_hit.collider.gameObject;
	}//fEntrarAtacando

	void UpdateMuriendo(){
	}//fUpdateMuriendo()

	void SalirMuriendo(){
	}//fSalirMuriendo

	void EntrarMuriendo(){
		// Dying reloads the current scene straight away, so the whole level restarts.
		Application.LoadLevel(Application.loadedLevel);
	}//fEntrarMuriendo

	//Cambio de estados
	void CambiarEstado(Estados nuevoEstado){
		//Salimos del estado
		switch(m_estado){
			case Estados.eParado:
				SalirParado();
				break;
			case Estados.eMoviendo:
				SalirMoviendo();
				break;
			case Estados.eCogiendo:
				SalirCogiendo();
				break;
			case Estados.eDejando:
				SalirDejando();
				break;
			case Estados.eAtacando:
				SalirAtacando();
				break;
			case Estados.eMuriendo:
				SalirMuriendo();
				break;		
			default:
				break;
		}//fIF Salir

		//Entrada del estado
		m_estado = nuevoEstado;
		switch(m_estado){
			case Estados.eParado:
				EntrarParado();
				break;
			case Estados.eMoviendo:
				EntrarMoviendo();
				break;
			case Estados.eCogiendo:
				EntrarCogiendo();
				break;
			case Estados.eDejando:
				EntrarDejando();
				break;
			case Estados.eAtacando:
				EntrarAtacando();
				break;
			case Estados.eMuriendo:
				EntrarMuriendo();
				break;		
			default:
				break;
		}//fIf Entrada
	}//fIF CambiarEstados

	void LanzaRayo(){
		//Raycast
		m_ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		// When nothing lies within 100 units, m_hit is empty: its collider is null, its point zero.
		Physics.Raycast(m_ray,out m_hit,100.0f);
		//fin Raycast
	}//fLanzaRayo

	void CalculaNuevaPos(Vector3 destino, out float posX, out float posZ){
		float x = destino.x - transform.position.x;
		float z = destino.z - transform.position.z;
		Vector3 nueva = new Vector3 (x,0.0f,z);
			
		//completo las posiciones acorde al vector direccion normalizado(para no ir más rapido en diagonal)
		posX = nueva.normalized.x * m_velocidad * Time.deltaTime;
		posZ = nueva.normalized.z * m_velocidad * Time.deltaTime;
	
		//si movimiento a tap - al vMax
		if(m_movimientoTapVMax == true){
			m_velocidad = m_velocidadMaxima;
		}
		
	}//fCalculaNuevaPos

	bool ActualizarMovimiento(){
		//calcular nuevas posiciones
		float newPosX=0.0f, newPosZ=0.0f;
		CalculaNuevaPos(m_destino, out newPosX, out newPosZ);

		uint x=0,z=0;
		m_Malla.PosToTile(m_destino.x,m_destino.z,out x, out z);
		bool llegado= false;
		float res1 = Mathf.Abs(m_destino.x - transform.position.x);
		float res2 = Mathf.Abs(m_destino.z - transform.position.z);
		// Arrival means being within m_margen on each axis separately, which is a 0.1 box rather
		// than a circle.
		llegado = (res1 < m_margen && res2 < m_margen);
		
		float posXAux = newPosX + transform.position.x;
		float posZAux = newPosZ + transform.position.z;
		
		// A step is only taken when the next position is walkable for movement. Otherwise, or once
		// arrived, the method returns false.
		if(m_Malla.IsValidForMove(posXAux,posZAux) == true && llegado == false){

			//muevo al players
			transform.position = transform.position + new Vector3(newPosX, 0.0f, newPosZ);	
			//actualizo el destino con la posicion actual
			m_destino = new Vector3(m_destino.x , transform.position.y, m_destino.z );

			transform.LookAt (m_destino); //mirar al destino
			// LookAt removes the 20-degree tilt set in Start, so it has to be added again after
			// every turn.
			transform.Rotate (new Vector3 (20.0f, 0.0f, 0.0f), Space.World);

			if(m_cargandoObjeto){
				// The carried crate moves by the same step as the player, so it stays at the
				// offset set at pickup.
				m_objetoCargado.transform.position = m_objetoCargado.transform.position + new Vector3(newPosX, 0.0f, newPosZ); //el cubo cargado se mueve a mi posición				
			}//Si cargando actualiza pos obj cargado hacia mi

		}//Movimiento si IsValid
		else{
			return false;
		}
		return true;
	}//fActualizarMov

	void UpdateMiTile(){
		uint x=0,z=0;			
		m_Malla.PosToTile(transform.position.x,transform.position.z,out x, out z);
		m_tile_x = x;
		m_tile_z = z;
	}//fUpdateMiTile

	void UpdateMeAtacan(){		
		m_vidaActual--;
		// Each call takes off one point of health; death is triggered at zero or below.
		if(m_vidaActual <= 0){
			CambiarEstado(Estados.eMuriendo);
		}
	}//fUpdateMeAtacan

	public int VidaActual(){
		return m_vidaActual;
	}//VidaActual
}//fins
