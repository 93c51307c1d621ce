/*
 * Runs a per-frame state machine for an enemy that patrols waypoints, detects the Inanis object by
 * distance and optionally by view angle, chases it, and repeats a wind-up, hit and rest cycle
 * while it stays detected. Update first lets detection interrupt Idle or Patrol with a chase, then
 * calls the handler for the current state. Each handler recolours the renderer and moves on once
 * the absolute deadline in waitTime passes. Hits land by sending UpdateMeAtacan to Inanis, and
 * AtaqueRecibido takes damage with its own cooldown. Timers use Time.time and movement uses
 * Time.deltaTime, so both stop when timeScale is 0.
 */
using UnityEngine;


// ATENCION: los vectores necesitan se usados en el mismo eje para que todo vaya bien, si falla la busqueda del
// heroe, compara los cambios en los ejes de los vectores

public class enemy : MonoBehaviour
{
	/// <summary>
	/// Detection mode, chosen once in InitStates from the public flags.
	/// </summary>
	private enum EEnemyType
	{
		eLineal,
		eAngle,
		eRadius
	};
	
	/// <summary>
	/// Colour per state: gray idle, black patrol, blue chase, yellow wind-up, magenta attack, white
	/// rest, red when hit.
	/// </summary>
	private enum EEnemyState
	{
		eIdle,
		ePatrullando,
		eAtacando,
		ePreparandoAtaque,
		eDescansandoDeAtaque,
		ePersiguiendo,
		eInanisMeAtaca,
		eMuriendo
	};
	
#region Variables Privadas
	EEnemyState currentState;
	EEnemyType enemyType;
	
	/// <summary>
	/// Absolute Time.time deadline shared by every timed state; each state change sets it for the
	/// next state.
	/// </summary>
	float waitTime;
	float heroDistance;
	int currentPosition;
	/// <summary>
	/// Starts at 0, so the first hit counts. After that, hits within timeToNextAttack seconds of
	/// the last counted one are ignored.
	/// </summary>
	float nextHitTime;
#endregion 
	
	public int MiVida               = 1;
	public Renderer enemigoRenderer;
	private bool enemigoLineal;
	public bool enemigoAngulo       = false;
	public bool enemigoRadio        = true;
	/// <summary>
	/// Rest after a hit before preparing again, in seconds.
	/// </summary>
	public float siguienteAtaque;
	/// <summary>
	/// Wind-up before attacking, in seconds, used on reaching the hero and after each rest.
	/// </summary>
	public float retardoAtaque;
	public float velocidadMovimiento;
	/// <summary>
	/// Half-angle in degrees. Vector3.Angle is unsigned, so 45 allows 45 degrees either side of
	/// forward.
	/// </summary>
	private float anguloVision      = 45.0f;
	public GameObject indicadorAnguloVision;
	public float radioVision;
	public GameObject indicadorRadioVision;
	public float idleTime           = 0.5f;
	/// <summary>
	/// Arrival tolerances: 0.1 for waypoints and 1.0 for stopping short of the hero.
	/// </summary>
	float stopDistanceTile          = 0.1f;
	float stopDistanceAttack        = 1.0f;
	float timeToNextAttack          = 0.5f;
	/// <summary>
	/// Editor waypoints on the ground plane: x stays x and y becomes z, at the enemy's own height.
	/// </summary>
	public Vector2[] posicionesV2;
	private Vector3[] posicionesV3;
	public GameObject Inanis;
	
	
	void Start () 
	{
		InitDefault();
		InitStates(); // Para las lineas
		InitPositions();
	}
	
	void InitDefault()
	{
		waitTime = WaitAMoment( idleTime );
		ChangeState( EEnemyState.eIdle );
	}
	
	void InitStates()
	{
		// Flags are tried in the order lineal, angle, radius; the first true one decides the type
		// and clears the others. With none true, enemyType keeps its default, eLineal.
		if( enemigoLineal == true ) {
			enemyType = EEnemyType.eLineal;
			anguloVision = 10.0f;
			enemigoAngulo = false;
			enemigoRadio = false;
		}
		else if( enemigoAngulo == true ) {
			enemyType = EEnemyType.eAngle;
			enemigoLineal = false;
			enemigoRadio = false;
			indicadorAnguloVision.transform.localScale = new Vector3( radioVision * 2, indicadorRadioVision.transform.localScale.y,
			                                       									  radioVision * 2 );
			indicadorRadioVision.SetActive( false );
		}
		else if( enemigoRadio == true ) {
			enemyType = EEnemyType.eRadius;
			enemigoAngulo = false;
			enemigoLineal = false;
			// The indicator is scaled to a diameter of radioVision * 2 so it matches the detection
			// radius.
			indicadorRadioVision.transform.localScale = new Vector3( radioVision * 2, indicadorRadioVision.transform.localScale.y,
			                                       									 radioVision * 2 );
			indicadorAnguloVision.SetActive( false );
		}
	}
	
	void InitPositions()
	{
		// An empty array falls back to two fixed waypoints at the enemy's height.
		if( posicionesV2.Length != 0 ) {
			posicionesV3 = new Vector3[ posicionesV2.Length ];
			for( int i = 0; i < posicionesV2.Length; i++ )
			{
				Vector2To3( posicionesV2[i], out posicionesV3[i] );
			}
		}
		else {
			posicionesV3 = new Vector3[2];
			posicionesV3[0] = new Vector3( 15.5f, transform.position.y, 0.5f );
			posicionesV3[1] = new Vector3( 10.5f, transform.position.y, 3.5f );
		}
	}
	
	void Update ()
	{
		// Only Idle and Patrol can be interrupted here, because HeroFound returns false in every
		// other state. This keeps the attack cycle from being reset to chasing each frame.
		if( HeroFound() ) {
			ChangeState( EEnemyState.ePersiguiendo );
		}
		
		switch( currentState )
		{
			case EEnemyState.eIdle:
				UpdateIdle();
				break;
				
			case EEnemyState.ePatrullando:
				UpdatePatrullando();
				break;
				
			case EEnemyState.eAtacando:
				UpdateAtacando();
				break;
				
			case EEnemyState.ePreparandoAtaque:
				UpdatePreparandoAtaque();
				break;
				
			case EEnemyState.eDescansandoDeAtaque:
				UpdateDescansandoDeAtaque();
				break;
			
			case EEnemyState.ePersiguiendo:	
				UpdatePersiguiendo();
				break;
				
			case EEnemyState.eInanisMeAtaca:
				UpdateInanisMeAtaca();
				break;
				
			case EEnemyState.eMuriendo:
				UpdateMuriendo();
				break;
				
			default:
				break;
		}
	}
	
	
	void UpdateIdle()
	{
		enemigoRenderer.material.color = Color.gray;
		// Reanudar la patrulla despues de Idle.
		if( Time.time > waitTime ) {
			// The index advances before patrolling, so with three waypoints and a start of 0 the
			// route is 1, 2, 0, 1 and so on.
			currentPosition++;
			if( currentPosition >= posicionesV3.Length ) {
				currentPosition = 0;
			}
			ChangeState( EEnemyState.ePatrullando );
		}
	}
	
	void UpdatePatrullando()
	{
		enemigoRenderer.material.color = Color.black;
		// Seguir patrullando de la posicion actual a la siguiente.
		bool arrived;
		// Moviendome switches to Idle itself when within 0.1; this only sets the idle deadline.
		arrived = Moviendome( posicionesV3[ currentPosition ], EEnemyState.eIdle, stopDistanceTile );
		if( arrived ) {
			waitTime = WaitAMoment( idleTime );
		}
	}
	
	void UpdatePersiguiendo()
	{
		enemigoRenderer.material.color = Color.blue;
		// Persecucion del Inanis a cierta distancia
		bool arrived = Moviendome( Inanis.transform.position, EEnemyState.ePreparandoAtaque, stopDistanceAttack );
		if( arrived ) {
			waitTime = WaitAMoment( retardoAtaque );
		} else if ( HeroFoundInAttack() == false ) {
			ChangeState( EEnemyState.eIdle );
			waitTime = WaitAMoment( idleTime );
		}
	}
	
	void UpdatePreparandoAtaque()
	{
		enemigoRenderer.material.color = Color.yellow;
		// si sigue el inanis se pone amarillo y espera
		if( HeroFoundInAttack() ) {
			Vector3 directionToHero = Inanis.transform.position - this.transform.position;
			// Zeroing y keeps the rotation level even when the hero is higher or lower.
			directionToHero.y = 0;
			LookTowards( directionToHero );
			if( Time.time > waitTime ) {
				ChangeState( EEnemyState.eAtacando );
				// Holds the attack pose for 0.5 seconds before the hit lands.
				waitTime = WaitAMoment( 0.5f );
			}
		} else {
			ChangeState( EEnemyState.eIdle );
			waitTime = WaitAMoment( idleTime );
		}
	}
	
	void UpdateAtacando()
	{
		enemigoRenderer.material.color = Color.magenta;
		Vector3 directionToHero = Inanis.transform.position - this.transform.position;
		directionToHero.y = 0;
		LookTowards( directionToHero );
		if ( Time.time > waitTime ) { // Ataque es instantaneo
			// SendMessage calls any UpdateMeAtacan method on Inanis's components; with the default
			// options it logs an error if none exists.
			Inanis.SendMessage( "UpdateMeAtacan" );
			ChangeState( EEnemyState.eDescansandoDeAtaque );
			waitTime = WaitAMoment( siguienteAtaque );
		}
	}
	
	void UpdateDescansandoDeAtaque()
	{
		enemigoRenderer.material.color = Color.white;
		// Tiempo de espera entre ataques.
		if( Time.time > waitTime ) {
			ChangeState( EEnemyState.ePreparandoAtaque );
			waitTime = WaitAMoment( retardoAtaque );
		}
	}
	
	void UpdateInanisMeAtaca()
	{
		enemigoRenderer.material.color = Color.red;
		if( Time.time > waitTime ) {
			ChangeState( EEnemyState.eIdle );
			waitTime = WaitAMoment( idleTime );
		}
	}
	
	void AtaqueRecibido()
	{
		// With the default MiVida of 1, the first counted hit kills. Death is only a state change,
		// and UpdateMuriendo destroys the object on the next Update.
		if( Time.time > nextHitTime ) {
			MiVida--;
			nextHitTime = WaitAMoment( timeToNextAttack );
			if ( MiVida <= 0 ) {
				ChangeState( EEnemyState.eMuriendo );
			} else {
				ChangeState( EEnemyState.eInanisMeAtaca );
				waitTime = WaitAMoment( 0.5f );
			}
		}
	}
	
	void UpdateMuriendo()
	{
		Destroy( this.gameObject );
	}
	
	bool HeroFound()
	{
		bool found = false;
		// Busca Inanis
		if( currentState == EEnemyState.eIdle || currentState == EEnemyState.ePatrullando ) {
			switch( enemyType )
			{
				case EEnemyType.eLineal:
					found = BusquedaLineal();
					break;
					
				case EEnemyType.eAngle:
					found = BusquedaAngulo();
					break;
					
				case EEnemyType.eRadius:
					found = BusquedaRadio();
					break;
					
				default:
					break;
			}
		}
		return found;
	}
	
	//Mantiene la mirada en Inanis durante el ataque
	bool HeroFoundInAttack()
	{
		bool found = false;
		switch( enemyType )
		{
			case EEnemyType.eLineal:
				found = BusquedaLineal();
				break;
				
			case EEnemyType.eAngle:
				found = BusquedaAngulo();
				break;
					
			case EEnemyType.eRadius:
				found = BusquedaRadio();
				break;
		}
		return found;
	}
	
	bool BusquedaLineal()
	{
		return( IsHeroNear() && IsHeroVisible() );
	}
	
	// PERSEGUIR ANGULOS MAL, da igual angulo suficiente con busqueda radio
	bool BusquedaAngulo()
	{
		return ( IsHeroNear() && IsHeroVisible() );
	}
	
	bool BusquedaRadio()
	{
		return( IsHeroNear() );
	}
	
	// Busquedas hechas :
	bool IsHeroNear()
	{
		bool isNear = false;
		
		// Uses the full 3D distance, so a height difference counts, unlike movement, which ignores
		// y. heroDistance is written as a side effect.
		Vector3 distanceV3 = this.transform.position - Inanis.transform.position;
		heroDistance = distanceV3.magnitude;
		
		if( heroDistance < radioVision ) {
			isNear = true;
		}
		return isNear;
	}
	
	bool IsHeroVisible()
	{
		bool visible = false;
		
		Vector3 directionToHero = Inanis.transform.position - this.transform.position;
		Vector3 myForward = this.transform.forward;
		// The direction is not flattened, so a height difference also widens the angle.
		float angle = Vector3.Angle( directionToHero, myForward );
		
		if( angle < anguloVision ) {
			visible = true;
		}
		return visible;
	}
	
	// Acciones de movimiento
	bool Moviendome( Vector3 destino, EEnemyState nextState, float stopDistance )
	{
		bool arrived = false; // hasta que sea true, esta en la patrulla
		Vector3 vectorMovimiento = destino - this.transform.position;
		vectorMovimiento.y = 0;
		
		float distlen = vectorMovimiento.magnitude;
		
		// Arrival is checked before the step, so on the arrival frame the enemy still moves one
		// more step. At speed 2 and 60 fps a step is about 0.033, under the 0.1 waypoint
		// tolerance, so a straight approach cannot step past a waypoint.
		if(   distlen < stopDistance ) {
			arrived = true;
			ChangeState( nextState );
		}
		LookTowards( vectorMovimiento );
		
		vectorMovimiento.Normalize(); // distancia = 1, por eso hay que multiplicar por s = vt para andar
		// Aceleracion lineal, multiplicarlo por this.velocidadMovimiento * Time.deltaTime
		this.transform.position += new Vector3( vectorMovimiento.x * this.velocidadMovimiento * Time.deltaTime, 0, vectorMovimiento.z * this.velocidadMovimiento * Time.deltaTime );
		return arrived;
	}
	
	void LookTowards( Vector3 direction )
	{
		Quaternion lookRotation = Quaternion.LookRotation( direction );
		// Quaternion.Slerp clamps t to 0..1, so a t of 10 snaps straight to the target rotation.
		this.transform.rotation = Quaternion.Slerp( transform.rotation, lookRotation, 10.0f );
	}
	
	void ChangeState( EEnemyState theState )
	{
		currentState = theState;
	}
	
	float WaitAMoment( float seconds )
	{
		// Returns an absolute deadline. Callers test Time.time > deadline, so a 0.5 wait ends on
		// the first frame more than 0.5 seconds later.
		return ( Time.time + seconds );
	}
	
	void DrawHelperLines() // Gizmos
	{
	}
	
	void Vector2To3( Vector2 v, out Vector3 result )
	{
		result = new Vector3( v.x, this.transform.position.y, v.y );
	}

}
