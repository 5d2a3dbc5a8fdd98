/*
 * Steers an enemy aircraft by the behaviour chosen in AI. Unless the game is paused, Update runs
 * the matching routine each frame, which mostly sets lookTarget and sometimes speed, then turns
 * toward lookTarget at the turn rate and flies forward. Path mode moves and turns itself along
 * linked PathData nodes instead. Once the game is finished every enemy switches to fleeing; until
 * then a countdown fires the weapon when the player is close and ahead.
 */
using UnityEngine;

public class EnemyMover : MonoBehaviour {

	public enum moveType
	{
		Idle,
		runAway,
		chase,
		random, 
		path,
		follow,
		finished,
		tail,
	}
	public moveType AI = moveType.Idle;
	[Tooltip("generic int var")]public int intValue = 0;
	
	Quaternion lookTarget;
	
	
	public float baseSpeed = 10;
	public float randomSpeed = 10;
	
	public float baseTurn = 10;
	public float randomTurn = 10;
	
	public float fireRate = 4;
	
	public Weapon weapon;
	public Transform follow;
	
	public PathData[] entryPaths;
	public bool completePath;
	
	public Vector3 localTailPos;
	Transform tailPos;

	PathData activePath;
	
	float fireTimer;
	float speed;
	float turn;
	
	bool haveWeapon = false;
	
	// Use this for initialization
	void Start () {
		// Starting the countdown at a random point staggers the shots of enemies that share a fire
		// rate.
		fireTimer = Random.value * fireRate;
		speed = baseSpeed + Random.value * randomSpeed;
		turn = baseTurn + Random.value * randomTurn;
		
		lookTarget = transform.rotation;
	
		if(weapon != null){
			haveWeapon = true;			
			weapon.isPlayer = false;
		}
		
		// Path mode needs a non-empty entryPaths; the starting node is picked at random.
		if(AI == moveType.path){
			activePath = entryPaths[Random.Range(0 , entryPaths.Length)];

		}else if(AI == moveType.tail){
			// Tail mode makes an empty child of the player's aircraft at localTailPos, so the
			// target moves with the player; the enemy starts there, facing the same way.
			GameObject go = new GameObject();
			tailPos = go.transform;
			
			tailPos.SetParent( Aircraft.activeAircraft.transform );
			tailPos.localPosition = localTailPos;
			transform.position = tailPos.position;
			transform.rotation = Aircraft.activeAircraft.transform.rotation;
		}

	}
	
	
	void runAway(){
		Vector3 run = transform.position - Aircraft.activeAircraft.transform.position;
		
		// Beyond 700 units the vector flips, so a fleeing enemy turns back toward the player.
		if(run.magnitude >= 700 ){
			run *= -1;
		}
		
		// Below height 1400 the vertical part is forced to be zero or upward, so the enemy never
		// aims downward there.
		if(transform.position.y < 1400){
			run.y = Mathf.Abs(run.y);
		}
		
		lookTarget = Quaternion.LookRotation( run );
	}
	
	
	void chase(){
		Vector3 run = (Aircraft.activeAircraft.transform.position - transform.position) + localTailPos;
		
		// Inside 120 units the direction flips, so the enemy breaks away instead of ramming.
		if(run.magnitude < 120 ){
			run *= -1;
		}
		
		if(haveWeapon){
			// While battle mode is already running (battleTimer at zero or above) it is kept up
			// out to 800 units, but starting it needs 500.
			if( Aircraft.battleTimer >= 0){
				if(run.magnitude < 800 ){
					Aircraft.inBattleMode();
				}
			
			}else{
				if(run.magnitude < 500 ){
					Aircraft.inBattleMode();
				}
			}
		}
		
		if(transform.position.y < 1400){
			run.y = Mathf.Abs(run.y);
		}
		
		lookTarget = Quaternion.LookRotation( run );
	}
	
	void followAI(){
		Vector3 run = follow.transform.position - transform.position;

		if(haveWeapon){
			if( Aircraft.battleTimer >= 0){
				if(run.magnitude < 800 ){
					Aircraft.inBattleMode();
				}
			
			}else{
				if(run.magnitude < 500 ){
					Aircraft.inBattleMode();
				}
			}
		}

		
		// Speed equals the distance, so at 200 units away it flies at 200 per second and slows as
		// it closes in.
		speed = run.magnitude;
		lookTarget = Quaternion.LookRotation( run );

	}
	
	void random(){
		// About one frame in 200 picks a new random heading.
		if(Random.value < 0.005f){
			Vector3 run = Random.insideUnitSphere;
			if(transform.position.y < 1400){
				run.y = Mathf.Abs(run.y);
			}
			lookTarget = Quaternion.LookRotation( run );
		}
	}
	
	void followPath(){
		Vector3 run = activePath.transform.position - transform.position;

		float distance = run.magnitude;

		float travelSpeed = activePath.targetSpeed + speed;
		
		Quaternion turnLook = Quaternion.LookRotation( run );
		
		// A node is reached when it lies within one frame's travel. An exit node sets completePath
		// and restarts from a random entry path; any other node hands over to a random entry of
		// its nextPaths.
		if(distance <= travelSpeed * Time.deltaTime){

			if(activePath.exit){
				completePath = true;
				activePath = entryPaths[Random.Range(0 , entryPaths.Length)];
			}else{
				activePath = activePath.nextPaths[Random.Range(0 , activePath.nextPaths.Length)];
			}
		}

		// The enemy moves along its current facing, not straight at the node, and turns toward the
		// node by at most the node's turnSpeed in degrees per second.
		transform.position = transform.position + transform.forward * travelSpeed * Time.deltaTime;
		transform.rotation = Quaternion.RotateTowards(transform.rotation, turnLook , activePath.turnSpeed * Time.deltaTime);
	
	}
	
	void tailPlayer(){
		Vector3 target = tailPos.position - transform.position;
		
		lookTarget = Quaternion.LookRotation( target );
		// randomSpeed is the base and baseSpeed caps the catch-up part; with both at 10, being 3
		// units behind gives 13 and being 50 behind gives 20.
		speed = randomSpeed + Mathf.Min(target.magnitude, baseSpeed);
	}
	
	void OnDestroy(){
		// The tail target sits under the player's aircraft, so it goes with this enemy.
		if(tailPos != null) Destroy(tailPos.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		
		if(Main.instance.gameHandler.isPaused == true){
			return;
		}
		
	
		switch(AI){
			case moveType.runAway:
			case moveType.finished:
				runAway();
				break;
			case moveType.chase:
				chase();
				break;
			case moveType.random:
				random();
				break;
			case moveType.path:
				followPath();
				break;
			case moveType.follow:
				followAI();
				break;
			case moveType.tail:
				tailPlayer();
				break;
		}

		if(AI == moveType.path){
			//no need to turn, max rotation is control by paths
		}else{
			transform.rotation = Quaternion.RotateTowards(transform.rotation, lookTarget , turn * Time.deltaTime);
			transform.position = transform.position + transform.forward * speed * Time.deltaTime;
		}
		
		if(GameHandler.gameFinished){
			AI = moveType.finished;
		
		}else{

			if(fireTimer <= 0 ){

				if(haveWeapon && Aircraft.activeAircraft.gameObject.activeSelf){
					Vector3 target = Aircraft.activeAircraft.transform.position - transform.position;
					
					// The player must be within 500 units and in front, meaning a positive dot
					// product with forward.
					if(target.magnitude <= 500 && Vector3.Dot( transform.forward , target ) > 0){
						weapon.enemyLockFire();
					}
				}
				
				// The countdown resets whether or not a shot was fired.
				fireTimer = fireRate;
			}else{
				fireTimer -= Time.deltaTime;
			}
		}
		
	}
}
