using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves the climber down the wall. Input is read in Update, and the physics, falling, seeking and
/// distance are handled in FixedUpdate.
/// </summary>
public class AbseilCharacterControl : MonoBehaviour
{
	[SerializeField]
	private bool m_grounded = true;
	[SerializeField]
	public  float m_stickyForce = 15f;
	[SerializeField]
	public float m_jumpFactor = 19f;
	[SerializeField]
	private float m_jumpMaxTime = 0.2f;
	[SerializeField]
	private float m_fallTime = 0.7f;
	[SerializeField]
	private bool m_allowDoubleJump = false;
	[SerializeField]
	private float m_scorePerMetre = 1f;

	[SerializeField]
	private float m_jumpDownLaunchSpeed = 3;
	[SerializeField]
	private float m_jumpRightLaunchSpeed = 3;
	[SerializeField]
	private float m_wallXPosition = -1.73f;

	[SerializeField]
	private float m_blinkDuration = 0.1f;
	[SerializeField]
	private float m_blinkIntervalMin = 1.0f;
	[SerializeField]
	private float m_blinkIntervalMax = 1.0f;

	[SerializeField]
	private bool m_autoScroll = false;
	[SerializeField]
	private bool m_autoScrollInJumps = false;
	private float m_autoScrollSpeed = -1;

	private bool m_isFalling = false;
	private string m_killerObstacle;
	private string m_killerSegment;
	public bool IsGrounded {
		get {
			return m_grounded;
		}
	}
	public bool IsFalling {
		get {
			return m_isFalling;
		}
	}
	public string KillerObstacle {
		get {
			return m_killerObstacle;
		}
	}
	public string KillerSegment {
		get {
			return m_killerSegment;
		}
	}
	private float m_firstAttemptDistance = 0;
	private float m_distance = 0;
	public float Distance {
		get {
			// Adds the distance banked before a continue to the distance since the last start. For
			// example, 40 before falling plus 25 since the restart gives 65.
			return m_distance + m_firstAttemptDistance;
		}
	}

	[SerializeField]
	private GameManager m_gameManager;

	[SerializeField]
	private Rigidbody2D m_body;
	[SerializeField]
	private GameObject m_tightRope;
	[SerializeField]
	private GameObject m_bottomRope;

	[SerializeField]
	private Animator m_animator;
	[SerializeField]
	private BeanAchievementManager m_achievementManager;

	private bool m_hasReleased = false;
	private float m_jumpTimer = 0;

	private bool m_pressed;

	private bool m_isJumping = false;

	private bool m_isSeeking = false;

	private float m_fallTimer = 0;

	private Vector3 m_startPosition;

	private int m_jumpFrame = 0;

	private List<float> m_jumpPositions = null;

	private float m_blinkInterval = 1.0f;
	private float m_blinkTimer = 0f;

	[SerializeField]
	private bool m_debugIsInvulnerable = false;
	[SerializeField]
	private bool m_debugIsFreefall = false;

	// Start at level start,
	// This is important for the forever level segments
	// so we can reset them to the start position.
	private Vector3 m_levelStartPosition;
	private bool m_hasSetDefaults = false;

	// Default values to revert back to when we reset physics
	private float m_defaultGravity;
	private float m_defaultJumpFactor;
	private float m_defaultStickyForce;
	private float m_defaultDrag;

	// Costume purchase, unlocking, etc
	public Costume[] Costumes
	{
		get { return costumes; }
	}
	[SerializeField]
	private Costume[] costumes;
	[SerializeField]
	private SpriteRenderer m_torso;
	[SerializeField]
	private SpriteRenderer m_hat;
	private bool m_hasMoved = false;
	public bool HasMoved
	{
		get { return m_hasMoved; }
	}

	private string m_chosenCotume = "Default";

	private string m_currentSegmentName;


	[SerializeField]
	private AudioPlayer m_jumpAudioPlayer;
	[SerializeField]
	private AudioPlayer m_landAudioPlayer;

	private void Update ()
	{

		// Cache pressed for all Updates, so it will be true in FixedUpdate when needed.
		m_pressed = m_pressed || Input.GetMouseButtonDown( 0 ) || Input.GetMouseButton (0);
	}

	void Awake()
	{
		m_chosenCotume = "Default";

		// Defaults are captured only once, so physics values changed later by SetPhysics are never
		// stored as the defaults.
		if(!m_hasSetDefaults)
		{
			SetDefaults();
		}
	}

	private void SetDefaults()
	{
		// Store level start position,
		m_levelStartPosition = transform.position;

		// Defaults are read from this object's Rigidbody2D but written back through m_body, so
		// both must be the same body.
		Rigidbody2D rigidBody2D = GetComponent<Rigidbody2D>();
		m_defaultGravity = rigidBody2D.gravityScale;
		m_defaultJumpFactor = m_jumpFactor;
		m_defaultStickyForce = m_stickyForce;
		m_defaultDrag = rigidBody2D.drag;

		m_hasSetDefaults = true;
	}

	public void Reset()
	{
		// Moves the transform only. Velocity and the jump and fall flags keep their values.
		transform.position = m_levelStartPosition;
	}
	public void SetAutoScroll(float a_scrollSpeed)
	{
		m_autoScroll = true;
		m_autoScrollSpeed = a_scrollSpeed;
	}
	public void DisableAutoScroll()
	{
		m_autoScroll = false;
	}
	public void SetPhysics(float a_gravity, float a_jumpFactor, float a_stickyForce, float a_drag)
	{
		m_body.gravityScale = a_gravity;
		m_jumpFactor = a_jumpFactor;
		m_stickyForce = a_stickyForce;
		m_body.drag = a_drag;
	}
	public void ResetPhysics()
	{
		if(!m_hasSetDefaults)
		{
			SetDefaults();
		}

		m_body.gravityScale = m_defaultGravity;
		m_jumpFactor = m_defaultJumpFactor;
		m_stickyForce = m_defaultStickyForce;
		m_body.drag = m_defaultDrag;
	}

	void FixedUpdate()
	{
		// Debug for balance checks
		if(m_debugIsFreefall)
		{
			m_autoScroll = true;
			m_autoScrollSpeed = -15;
		}

		// Double check m_pressed
		m_pressed = Input.GetMouseButton( 0 ) || m_pressed;

		// If grounded
		if (m_grounded)
		{

			// Reset flag, the user has to lift finger to allow next jump.
			m_hasReleased = false;

			// Simulate auto scroll until we attempt a jump ( which has different behaviour )
			if(!m_isFalling && !m_isSeeking && !m_gameManager.IsGameOver && m_autoScroll)
			{
				// Moves the transform directly instead of through physics. With a negative speed
				// it moves down, e.g. -15 at a 0.02 s step moves 0.3 units.
				transform.position = transform.position + new Vector3(0, m_autoScrollSpeed * Time.deltaTime,0);
			}
		}
		else
		{
			//Allow falling once in air
			m_body.simulated = true;
		}

		// If we are falling, track the fall timer, and stop falling + reset in the callback.
		if(m_isFalling)
		{
			m_fallTimer += Time.deltaTime;
			// Once the fall time runs out, the body stops and is eased back up to the game
			// manager's restart height.
			if(m_fallTimer > m_fallTime)
			{
				m_isFalling = false;
				m_body.velocity = new Vector2(0,0);

				m_isSeeking = true;

				print("FALL COMPLETE, NOW SEEK TO: " + m_gameManager.RestartTarget);
			}
		}

		// Push to restart position once done
		if(m_isSeeking)
		{
			Vector3 newPos = transform.position;
			newPos.y = m_gameManager.RestartTarget;
			// Closes a fixed share of the gap each step (about 20% at a 0.02 s step), so it never
			// lands exactly. The 0.05 threshold below ends the seek.
			transform.position = Vector3.Lerp(transform.position, newPos, Time.deltaTime * 10);

			// When close to target, complete the seek.
			if(Mathf.Abs(transform.position.y - newPos.y) < 0.05f)
			{
				print("SEEK COMPLETE, MY POSITION: " + transform.position.y);
				m_isSeeking = false;
				m_body.velocity = new Vector2(0,0);
			}
		}

		// Handle jump user input
		if(!m_gameManager.IsGameOver)
		{
			// Immediate jump
			if(m_grounded)
			{
				// Jump and set object off away from surface
				if( m_pressed )
				{
					// m_isJumping is cleared only in OnCollisionEnter2D, so the animation, sound
					// and BeanJump fire once per jump.
					if( !m_isJumping )
					{
						m_animator.SetTrigger( "Jump" );
						m_isJumping = true;
						m_jumpFrame = 0;
						m_jumpPositions = new List<float>();

						// Track that the character has moved
						m_hasMoved = true;
						m_jumpAudioPlayer.Play();
						m_gameManager.BeanJump();
					}
					m_jumpTimer = 0;
					m_grounded = false;
					m_hasReleased = false;

					// Overwrites velocity rather than adding to it: right pushes away from the
					// wall, negative y pushes down it.
					m_body.velocity = new Vector3( m_jumpRightLaunchSpeed, -m_jumpDownLaunchSpeed, 0 );
					m_body.AddForce (Vector2.right * m_jumpFactor);
					m_jumpPositions.Add(transform.position.x);
					m_jumpFrame++;
				}
			}
			else
			{
				// The list is created on the first grounded press. It collects the x position of
				// every airborne step until the next landing.
				m_jumpPositions.Add(transform.position.x);
				m_jumpFrame++;

				// Sustained jump for x number of seconds
				if (Input.GetMouseButton(0) )
				{
					// Extra thrust lasts up to m_jumpMaxTime, e.g. 0.2 s gives about 10 extra
					// pushes at 0.02 s steps. After a release, m_hasReleased blocks any more
					// thrust for this jump unless double jump is allowed.
					if(m_jumpTimer < m_jumpMaxTime && !m_hasReleased)
					{
						m_body.AddForce (Vector2.right * m_jumpFactor);
						m_jumpTimer += Time.deltaTime;
					}
				}
				else
				{
					// Stop mid air
					if(!m_allowDoubleJump)
					{
						m_hasReleased = true;
					}
				}
			}
		}

		// Allow sticking to surface when not falling ( don't hang onto every tile randomly! )
		if(!m_isFalling)
		{
			// Applied every step, including mid-jump. This pull back toward the wall is what
			// brings each jump back to a landing.
			m_body.AddForce(Vector2.left * m_stickyForce);
		}
		else
		{
			// When falling, make sure we are moving straight down
			m_body.velocity = new Vector2(0,m_body.velocity.y);
		}

		// Track distance, unless game is over
		if(!m_gameManager.IsGameOver)
		{
			// Metres below the start, rounded down and scaled, e.g. start 0, y -12.7, scale 1
			// gives 12. The value freezes once the game is over, so the death fall adds nothing.
			m_distance = Mathf.Floor ((m_startPosition.y - transform.position.y)  * m_scorePerMetre);
			if(m_distance < 0)
			{
				m_distance = 0;
			}
		}

		// Cleared so a press latched in Update is used for at most one launch.
		m_pressed = false;

		AimRope();

		// Random blink intervals
		m_blinkTimer += Time.deltaTime;
		// One cycle is the interval plus the blink. The interval is redrawn between min and max,
		// which are equal by default.
		if(m_blinkTimer > m_blinkInterval + m_blinkDuration)
		{
			m_blinkInterval = Random.Range(m_blinkIntervalMin, m_blinkIntervalMax);
			m_blinkTimer = 0;
		}
	}

	private void AimRope()
	{
		// Aims the top rope at a point 12 units above on the wall line, e.g. straight up gives
		// atan2 of 90°, so the rotation is 360°.
		Vector3 targetPos = new Vector3(m_wallXPosition, transform.position.y + 12, 0);
		float x = targetPos.x - transform.position.x;
		float y = targetPos.y - transform.position.y;
		float angle = Mathf.Atan2(y,x);
		// Get X because its laying down at 90f....
		// -Y because its facing the wrong way
		m_tightRope.transform.localEulerAngles = new Vector3(0,0, 270 + ((angle) * Mathf.Rad2Deg));


		Vector3 targetPos2 = new Vector3(m_wallXPosition + 3, transform.position.y - 12, 0);
		x = targetPos2.x - transform.position.x;
		y = targetPos2.y - transform.position.y;
		angle = Mathf.Atan2(y,x);
		// Get X because its laying down at 90f....
		// -Y because its facing the wrong way
		m_bottomRope.transform.localEulerAngles = new Vector3(0,0, 270 + ((angle) * Mathf.Rad2Deg));
	}

	void OnCollisionStay2D(Collision2D coll)
	{
		// Flag that we have landed, so you can jump again.
		m_grounded = true;
	}

	public void GiveBonus()
	{
		m_gameManager.GiveBonusCoins();
	}
	public void SetRandomCostume()
	{
		List<Costume> unlocked = m_gameManager.GetUnlockedCostumes();
		// The upper bound is exclusive for ints. The unlocked list must not be empty.
		ShowCostume(unlocked[Random.Range(0,unlocked.Count)].name);
	}
	public string Costume
	{
		get { return m_chosenCotume; }
	}
	public void SetCostume(string a_costumeName)
	{

		m_chosenCotume = a_costumeName;
		m_gameManager.SetCostume(a_costumeName);

		ShowCostume(m_chosenCotume);
	}

	/// <summary>
	/// costumeName must match an entry in costumes. Every other costume's ropes are switched off.
	/// </summary>
	public void ShowCostume(string costumeName)
	{
		Costume costume = null;

		foreach(Costume i in costumes)
		{
			if(i.name == costumeName)
			{
				m_torso.sprite = i.torso;
				costume = i;

				if(i.hat != null)
				{
					m_hat.sprite = i.hat;
					m_hat.gameObject.SetActive(true);
				}
				else
				{
					m_hat.gameObject.SetActive(false);
				}
			}
			else
			{
				i.ropeBottom.SetActive(false);
				i.ropeTop.SetActive(false);
			}
		}

		costume.ropeBottom.SetActive(true);
		costume.ropeTop.SetActive(true);

	}

	void OnCollisionEnter2D(Collision2D coll)
	{
		//Land and allow jump again
		m_grounded = true;

		// Jump animation
		m_isJumping = false;
		m_animator.SetTrigger("Land");

		// The collider must have a parent. Its name is kept as the segment reported on death.
		m_currentSegmentName = coll.transform.parent.name;
		m_landAudioPlayer.Play();

		string jumps = string.Empty;
		if(m_jumpPositions != null)
		{
			for(int i = 0; i < m_jumpPositions.Count; i++)
			{
				jumps += m_jumpPositions[i] + ",";
			}
		}

		// If we are not falling ie a successful jump
		// This allows us to pass the wall and still register
		if(!m_isFalling && !m_gameManager.IsGameOver)
		{
			// If the last jump was over actual content
			// Check Obstacles and not falling
			// Check Obstacle Y and CJaracter Y
				// Pass obstacle
				// Get achivements with keywords of obstacle
				m_achievementManager.LogStatistic(AchievementType.JUMPS, 1);

			// An obstacle counts as passed once it is above the climber. HasPassed limits this to
			// once per obstacle, and each pass calls BeanLand.
			foreach(Obstacle o in m_gameManager.AllObstacles)
			{
				if(o != null && !o.HasHit && !o.HasPassed)
				{
					if(o.transform.position.y > transform.position.y)
					{
						print("PASSING OBSTACLE " + o.name);

						m_achievementManager.LogStatistic(AchievementType.JUMPED_OBSTACLES, 1, o.Keywords);

						o.Pass();

						m_gameManager.BeanLand();

					}
				}
			}
		}
	}

	public void Kill()
	{
		m_killerObstacle = "camera";
		m_killerSegment = m_currentSegmentName;
		Lose();
	}
	void OnTriggerEnter2D(Collider2D other)
	{
		// Don't die twice!
		if(m_gameManager.IsGameOver)
		{
			return;
		}

		// Don't die, debug only
		if(m_debugIsInvulnerable)
		{
			return;
		}

		// Ignore collisions when falling, avoid accidental deaths
		if(m_isFalling || m_isSeeking)
		{
			return;
		}

		// Only objects tagged "Spike" kill. The hit statistic is logged once per obstacle.
		if(other.gameObject.tag == "Spike")
		{
			Obstacle o = other.GetComponent<Obstacle>();

			// Log the obstacle hit
			if ( o != null && !o.HasHit )
			{
				m_achievementManager.LogStatistic(AchievementType.HIT_OBSTACLES, 1, o.Keywords);
				o.Hit();
			}
			m_killerObstacle = other.gameObject.name;
			m_killerSegment = other.transform.parent.name;
			Lose();
		}
	}


	private void Lose()
	{
		// Ensure you can fall straight down - just pull him away from wall;
		m_body.AddForce(Vector2.right * 10);
		m_isFalling = true;

		// m_isFalling is set before the game manager is told, so trigger checks during the fall
		// already see it.
		m_gameManager.LoseGame();

		// Start fall
		m_fallTimer = 0;


		// Fall animation
		m_animator.SetTrigger("Fall");

		// Track jump movement for costume stuff
		m_hasMoved = false;
	}

	public void StartGame(bool a_isContinue = false)
	{
		// Banks the previous run's distance before the start height is reset. On a fresh start it
		// is zeroed below.
		m_firstAttemptDistance = m_distance;
		m_startPosition = transform.position;

		m_grounded = true;
		m_jumpTimer = 0;

		m_isSeeking = false;

		// Reset base line distance for first attempt, when continuing
		// because the character has fallen t restart pos.
		if(!a_isContinue)
		{
			m_firstAttemptDistance = 0;
		}
		if(!a_isContinue)
		{
			// A "Random" choice rolls a new costume on each fresh start but not on a continue.
			if(m_chosenCotume == "Random")
			{
				SetRandomCostume();
			}
		}
	}

	public void PlayAgain()
	{
		// Do nothing
	}
}

// List of available costumes with sprites.
[System.Serializable]
public class Costume
{
	public string name;
	public string displayName;
	public GameObject ropeTop;
	public GameObject ropeBottom;
	public Sprite torso;
	public Sprite hat;
	public Sprite storeIcon;
	public int displayOrder;
}
