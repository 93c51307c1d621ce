/*
 * Draws the in-game interface with Unity's immediate-mode GUI: three hearts for the life read from
 * the inanis component, four mutually exclusive power buttons, a pause button, a pause window and
 * a full-screen unicorn image. Start caches the inanis component, the two movement settings and
 * every pixel rectangle from the screen size once, so later resolution changes are not picked up.
 * Update copies life into m_prevLife, which DrawingHearts reads, and toggles pause on Escape.
 * OnGUI picks what to draw from the loaded level, m_showUnicorn and m_pause. SetPause ties pause
 * to Time.timeScale and the camera music, and the window buttons write settings back into inanis.
 */
using UnityEngine;

public class Hud : MonoBehaviour
{

	#region Variabili pubbliche inserite dall' editor
	public Texture textureEmptyHeart;
	public Texture textureHalfHeart;
	public Texture textureFullHeart;
	public GUIStyle texturePause;
	public GameObject InanisObject;
	public GUIStyle textureWindow;
	public GUIStyle textureButton;
	public Texture textureLevelPuzzles;
	public Texture textureLevelEnemies;
	public Texture textureExit;
	public GUIStyle textureResume;
	public Texture textureFastTapActived;
	public Texture textureFastTapDeactived;
	public Texture textureFarDropActived;
	public Texture textureFarDropDeactived;
	public GUIStyle water;
	public GUIStyle waterPressed;
	public GUIStyle fire;
	public GUIStyle firePressed;
	public GUIStyle earth;
	public GUIStyle earthPressed;
	public GUIStyle air;
	public GUIStyle airPressed;
	public GUIStyle textureButtonLlama;
	public GUIStyle textureUnicorn;
	#endregion

	#region Variables privadas
	// Texturas graficas, habilidades y peleas para inicio de capitulo con HUD
	private bool m_showUnicorn = false;
	/// <summary>
	/// Current style of each power button, either the editor's normal style or its pressed
	/// counterpart; DesactivePower puts all four back to normal.
	/// </summary>
	private GUIStyle m_water;
	private GUIStyle m_fire;
	private GUIStyle m_earth;
	private GUIStyle m_air;
	// Mis variables.
	private inanis m_inanis;
	/// <summary>
	/// Last life value read from inanis; LoseLife refreshes it in each Update and DrawingHearts
	/// draws from it.
	/// </summary>
	private int m_prevLife;
	private bool m_losingLife = false;
	// Pausa
	private bool m_pause = false;
	// Configuración desde dentro del juego
	private Texture m_textureFastTap;
	/// <summary>
	/// Local mirror of inanis.m_movimientoTapVMax, with the matching texture kept in
	/// m_textureFastTap.
	/// </summary>
	private bool m_fastTap;
	private Texture m_textureFarDrop;
	/// <summary>
	/// Holds the inverse of inanis.m_dejarEnAdyacentes: true means that field is false.
	/// </summary>
	private bool m_farDrop;
	// Dimensiones de la ventana de pausa
	private float m_wWidth;
	private float m_wHeight;
	private float m_wLeft;
	private float m_wTop;
	// Margenes de la pantalla
	private float m_marginH;
	private float m_marginV;
	// Datos corazones
	private float m_hDistance;
	private float m_hWidth;
	private float m_hHeight;
	private float m_h1left;
	private float m_h2left;
	private float m_h3left;
	private float m_htop;
	// Datos habilidades
	private float m_pDistance;
	private float m_pWidth;
	private float m_pHeight;
	private float m_p1left;
	private float m_p2left;
	private float m_p3left;
	private float m_p4left;
	private float m_ptop;
	#endregion
	
    void Start()
	{
		#region Para quitar al finalizar
		m_inanis = (inanis) InanisObject.GetComponent( typeof( inanis ));
		m_prevLife = m_inanis.VidaActual();
		m_losingLife = false;
		// Pausa
		m_pause = false;
		// Configuración desde dentro del juego
		m_fastTap = m_inanis.m_movimientoTapVMax;
		m_showUnicorn = false;
		// Far drop is the negation of m_dejarEnAdyacentes, and ChangeFarDrop keeps that mapping
		// when it writes back.
		if ( ! m_inanis.m_dejarEnAdyacentes ) {
			m_farDrop = true;
		} else {
			m_farDrop = false;
		}
		if (m_fastTap) {
			m_textureFastTap = textureFastTapActived;
		} else {
			m_textureFastTap = textureFastTapDeactived;
		}
		if (m_farDrop) {
			m_textureFarDrop = textureFarDropActived;
		} else {
			m_textureFarDrop = textureFarDropDeactived;
		}
		#endregion
		// Ventana
		m_wWidth = Screen.width * 1 / 2;
		m_wHeight = Screen.height * 4 / 5;
		m_wLeft = Screen.width / 2 - m_wWidth * 1.0f / 2.0f;
		m_wTop = Screen.height / 2 - m_wHeight * 1.0f / 2.0f;
		// Habilidades, colores
		m_water = water;
		m_fire = fire;
		m_earth = earth;
		m_air = air;
		// Margenes
		m_marginH = Screen.width * 0.01f;
		m_marginV = Screen.height * 0.0075f;
		// Corazones
		m_hWidth = Screen.width * 0.075f;
		m_hHeight = Screen.height * 0.125f;
		m_hDistance = m_hWidth * 0.2f;
		m_h1left = m_marginH * 4;
		m_h2left = m_h1left + m_hWidth + m_hDistance;
		m_h3left = m_h1left + m_hWidth * 2 + m_hDistance * 2;
		m_htop = m_marginV;
		// Habilidades
		m_pWidth = Screen.width * 0.1f;
		m_pHeight = Screen.height * 0.15f;
		m_pDistance = m_hDistance;
		m_p1left = m_marginH * 4;
		m_p2left = m_p1left + m_pWidth + m_pDistance;
		m_p3left = m_p1left + m_pWidth * 2 + m_pDistance * 2;
		m_p4left = m_p1left + m_pWidth * 3 + m_pDistance * 3;
		m_ptop = Screen.height - m_pHeight - m_marginV;
	}
	
	void Update()
	{
		// Actualizar informacion.
		if (LoseLife()) {
			LosingLife();
		}
		
		// Update still runs and reads input while Time.timeScale is 0, so Escape also unpauses.
		if ( Input.GetKeyUp( KeyCode.Escape ) ) {
			if ( m_pause ) {
				SetPause( false );
			} else {
				SetPause( true );
			}
		}
	}
	
	void OnGUI()
	{
		// && binds tighter than ||, so level 1 always shows the HUD and level 2 shows it only
		// while the unicorn is hidden. Any other level, or level 2 with the unicorn showing, gets
		// the full-screen unicorn button instead.
		if( Application.loadedLevel == 1 || Application.loadedLevel == 2 && m_showUnicorn == false) {
			if ( ! m_pause ) { 
				DrawingHabilies();
				DrawingHearts();
				// The pause button's left edge mirrors the first heart's offset from the right
				// side, but it is drawn 1.25 times the heart size. At 1280x720 it spans x 1132.8
				// to 1252.8.
				float left = Screen.width - m_hWidth - m_h1left;
				if( GUI.Button( new Rect( left, m_marginV, m_hWidth * 1.25f, m_hHeight * 1.25f ), string.Empty, texturePause ) ) {
					SetPause( true );
				}
			} else {
				// Window id 0 with myWindow as its content callback; hearts and powers are not
				// drawn while paused.
				GUI.Window( 0, new Rect( m_wLeft, m_wTop, m_wWidth, m_wHeight ), myWindow, string.Empty, textureWindow );
			}
		} else {
			Rect screenSize = new Rect( 0, 0, Screen.width, Screen.height );
			// Tapping anywhere hides the unicorn. If the llama button was used from the pause
			// window, m_pause is still true, so the pause window comes back.
			if ( GUI.Button( screenSize, string.Empty, textureUnicorn ) ) {
				m_showUnicorn = false;
			}
		}
	}
	
	#region Pause
	void SetPause( bool pause ) {
		m_pause = pause;
		GameObject camara = GameObject.Find("MainCamera");
		// The music is flipped according to isPlaying, independent of the pause argument.
		AudioSource aSource = camara.GetComponent<AudioSource>();
		if( aSource.isPlaying ) {
			aSource.Pause();
		} else {
			aSource.Play ();
		}
		
		if ( m_pause ) { // Si se pausa el juego, la musica tiene que parar
			// Time.timeScale 0 freezes Time.time and Time.deltaTime, which stops the enemy timers
			// and movement, while Update and OnGUI keep running.
			Time.timeScale = 0.0f;
		} else { // Cuando se despausa, volvera a sonar automaticamente
			Time.timeScale = 1.0f;
		}
	}
	
	void myWindow( int windowID ) {
		// Five buttons are stacked with a pitch of labelButtonsHeight + labelButtonsDif, and the
		// third is centred vertically. With m_wHeight 400 the height is 60 and the gap 10, giving
		// tops at 30, 100, 170, 240 and 310, so the last ends at 370. Coordinates are relative to
		// the window.
		float labelButtonsHeight = m_wHeight * 0.15f;
		float labelButtonsDif = m_wHeight * 0.025f;
		// Botones de seleccionar nivel
		float w1 = m_wWidth * 0.4f;
		float left1 = m_wWidth / 2.0f - w1 / 2.0f;
		float top1 = m_wHeight / 2.0f - labelButtonsHeight * 2.0f - labelButtonsDif * 2.0f - labelButtonsHeight / 2.0f;
		float w2 = m_wWidth * 0.4f;
		float left2 = m_wWidth / 2.0f - w2 / 2.0f;
		float top2 = m_wHeight / 2.0f - labelButtonsHeight - labelButtonsDif - labelButtonsHeight / 2.0f;
		// Boton FastTap
		float w3 = m_wWidth * 0.4f;
		float left3 = m_wWidth / 2.0f - w3 / 2.0f;
		float top3 = m_wHeight / 2.0f - labelButtonsHeight / 2.0f;
		// Boton FarDrop
		float w4 = m_wWidth * 0.4f;
		float left4 = m_wWidth / 2.0f - w4 / 2.0f;
		float top4 = m_wHeight / 2.0f + labelButtonsHeight + labelButtonsDif - labelButtonsHeight / 2.0f;
		// Boton salir
		float w5 = m_wWidth * 0.4f;
		float left5 = m_wWidth / 2.0f - w5 / 2.0f;
		float top5 = m_wHeight / 2.0f + labelButtonsHeight * 2.0f + labelButtonsDif * 2.0f - labelButtonsHeight / 2.0f;
		if( GUI.Button( new Rect( left1, top1, w1, labelButtonsHeight ), string.Empty, textureButton ) ) {
			// Unpausing first matters because Time.timeScale is global and would otherwise stay 0
			// in the loaded scene.
			SetPause( false );
			Application.LoadLevel( 1 );
		}
		if( GUI.Button( new Rect( left2, top2, w2, labelButtonsHeight ), string.Empty, textureButton ) ) {
			SetPause( false );
			Application.LoadLevel( 2 );
		}
		if( GUI.Button( new Rect( left3, top3, w3, labelButtonsHeight ), string.Empty, textureButton ) ) {
			ChangeFastTap();
		}
		if( GUI.Button( new Rect( left4, top4, w4, labelButtonsHeight ), string.Empty, textureButton ) ) {
			ChangeFarDrop();
		}
		if( GUI.Button( new Rect( left5, top5, w5, labelButtonsHeight ), string.Empty, textureButton ) ) {
			SetPause( false );
			Application.Quit();
		}
		// Textos
		GUI.Label( new Rect( left1, top1, w1, labelButtonsHeight ), textureLevelPuzzles );
		GUI.Label( new Rect( left2, top2, w2, labelButtonsHeight ), textureLevelEnemies );
		GUI.Label( new Rect( left3, top3, w3, labelButtonsHeight ), m_textureFastTap );
		GUI.Label( new Rect( left4, top4, w4, labelButtonsHeight ), m_textureFarDrop );
		GUI.Label( new Rect( left5, top5, w5, labelButtonsHeight ), textureExit );
		// Boton "Resume" o "Volver a jugar" para ocultar la ventana
		float w = m_wWidth * 1.0f / 6.0f;
		float h = m_wWidth * 1.0f / 6.0f;
		float top = 0;
		float left = m_wWidth - w;
		// The resume button sits in the top-right corner of the window.
		if( GUI.Button( new Rect( left, top, w, h ), string.Empty, textureResume ) ) {
			SetPause( false );
		}
		// Boton llama unicorn en lvl2
		
		if( Application.loadedLevel == 2 ) {
			// A bottom-left square of the same size, offered only in level 2, where OnGUI then
			// gives the screen to the unicorn image.
			if( GUI.Button( new Rect( 0, m_wHeight - h, w, h), string.Empty, textureButtonLlama ) ) {
				m_showUnicorn = true;
			}
		}
	}
	#endregion
	#region Cambios inanis
	// Fast Tap
	void ChangeFastTap() {
		bool movimientoTapVMax = m_inanis.m_movimientoTapVMax;
		// Both m_fastTap and the inanis flag end as the negation of the value read here, whether
		// or not inanis changed elsewhere. If they matched, m_fastTap is flipped here; if not, it
		// already holds the negation.
		if (movimientoTapVMax == m_fastTap) {
			m_fastTap = !movimientoTapVMax;
		}
		m_inanis.m_movimientoTapVMax = m_fastTap;
		if (m_fastTap) {
			m_textureFastTap = textureFastTapActived;
		} else {
			m_textureFastTap = textureFastTapDeactived;
		}
	}
	// Far Drop
	void ChangeFarDrop() {
		// The local holds the negation of m_dejarEnAdyacentes, which is the far-drop value implied
		// by inanis. As in ChangeFastTap, the net effect is that m_dejarEnAdyacentes is inverted
		// and m_farDrop ends as its negation.
		bool dejarEnAdyacentes = false;
		if ( ! m_inanis.m_dejarEnAdyacentes ) {
			dejarEnAdyacentes = true;
		}
		if (dejarEnAdyacentes == m_farDrop) {
			m_farDrop = ! dejarEnAdyacentes;
		}
		if ( m_farDrop ) {
			m_inanis.m_dejarEnAdyacentes = false;
		} else {
			m_inanis.m_dejarEnAdyacentes = true;
		}
		if (m_farDrop) {
			m_textureFarDrop = textureFarDropActived;
		} else {
			m_textureFarDrop = textureFarDropDeactived;
		}
	}
	#endregion
	#region Corazones mios
	// Metodos
	// Redibujar corazones si perdemos vida comparando con el buffer de la ultima vida
	bool LoseLife() {
		// m_losingLife is only ever set to true here, and the method returns it rather than
		// whether life changed on this call.
		int actualLife = m_inanis.VidaActual();
		if (actualLife != m_prevLife ) {
			m_prevLife = actualLife;
			m_losingLife = true;
		}
		return m_losingLife;
	}
	
	void LosingLife() {
	}
	
	// Habilidades mias
	void DrawingHabilies() {
		// Drawn left to right as earth, water, fire and air using the current styles, so a pressed
		// power shows its pressed art.
		if( GUI.Button( new Rect( m_p1left, m_ptop, m_pWidth, m_pHeight ), string.Empty, m_earth ) ) {
			ChangeGUIStyle( earth, earthPressed, ref m_earth );
		}
		if( GUI.Button( new Rect( m_p2left, m_ptop, m_pWidth, m_pHeight ), string.Empty, m_water ) ) {
			ChangeGUIStyle( water, waterPressed, ref m_water );
		}
		if( GUI.Button( new Rect( m_p3left, m_ptop, m_pWidth, m_pHeight ), string.Empty, m_fire ) ) {
			ChangeGUIStyle( fire, firePressed, ref m_fire );
		}
		if( GUI.Button( new Rect( m_p4left, m_ptop, m_pWidth, m_pHeight ), string.Empty, m_air ) ) {
			ChangeGUIStyle( air, airPressed, ref m_air );
		}
	}
	
	void ChangeGUIStyle( GUIStyle normal, GUIStyle pressed, ref GUIStyle current ) {
		// Pressing an unpressed power resets all four and then presses this one, so at most one is
		// pressed. Pressing the pressed one returns it to normal.
		if ( current == normal ) {
			// Reset must come before the assignment, since current may alias one of the fields
			// DesactivePower resets.
			DesactivePower();
			current = pressed;
		} else {
			current = normal;
		}
	}
	
	void DesactivePower() {
		m_earth = earth;
		m_water = water;
		m_fire = fire;
		m_air = air;
	}
	// Corazones mios
	void DrawingHearts() {
		// Each heart is two life points: heart n is full at 2n or more and half at 2n-1. Life 3
		// gives full, half, empty; 6 or more fills all three; 0 or below empties them.
		if( 2 <= m_prevLife ) {
			GUI.DrawTexture( new Rect( m_h1left, m_htop, m_hWidth, m_hHeight ), textureFullHeart );
		} else if ( 1 <= m_prevLife ) {
			GUI.DrawTexture( new Rect( m_h1left, m_htop, m_hWidth, m_hHeight ), textureHalfHeart );
		} else {
			GUI.DrawTexture( new Rect( m_h1left, m_htop, m_hWidth, m_hHeight ), textureEmptyHeart );
		}
		
		if( 4 <= m_prevLife ) {
			GUI.DrawTexture( new Rect( m_h2left, m_htop, m_hWidth, m_hHeight ), textureFullHeart );
		} else if ( 3 <= m_prevLife ) {
			GUI.DrawTexture( new Rect( m_h2left, m_htop, m_hWidth, m_hHeight ), textureHalfHeart );
		} else {
			GUI.DrawTexture( new Rect( m_h2left, m_htop, m_hWidth, m_hHeight ), textureEmptyHeart );
		}
		
		if( 6 <= m_prevLife ) {
			GUI.DrawTexture( new Rect( m_h3left, m_htop, m_hWidth, m_hHeight ), textureFullHeart );
		} else if ( 5 <= m_prevLife ) {
			GUI.DrawTexture( new Rect( m_h3left, m_htop, m_hWidth, m_hHeight ), textureHalfHeart );
		} else {
			GUI.DrawTexture( new Rect( m_h3left, m_htop, m_hWidth, m_hHeight ), textureEmptyHeart );
		}
	}
	
	public bool IsShowingUnicorn() {
		return m_showUnicorn;
	}
	#endregion
}
