// The game's content prefabs: aircraft, weapons, the hangar, the world with its areas, and the missions.
using System.Collections.Generic;
using UnityEngine;
using Set = HangarHandler.AircraftSet;
using Arms = HangarHandler.WeaponSet;
using Mode = MissionObject.MissionType;
using Job = FreeMission.FreeMissionType;
using Move = EnemyMover.moveType;

namespace Host {
	/// <summary>
	/// Builds every content prefab once through build() and exposes the pieces other code reads;
	/// the private fields carry shared prefabs and lookup tables from one build step to the next.
	/// </summary>
	public class Content {
		public HangarHandler hangar;
		public GameHandler gameHandler;
		// By missionID; the first is Main's default mission.
		public MissionObject[] missions;
		/// <summary>
		/// Shop entries for the eight aircraft in the order buildAircraft lists them; each entry's
		/// spriteID equals its index here, 0 through 7.
		/// </summary>
		public ShopItemAircraft[] aircraft;
		/// <summary>
		/// Shop entries for the eight weapons, weapon1 through weapon8 in order, with spriteIDs 60
		/// through 67.
		/// </summary>
		public ShopItemWeapon[] weapons;
		/// <summary>
		/// A single skydiver prefab, also handed to GameHandler as its selectedSkyDiver.
		/// </summary>
		public SkyDiverControl skyDiver;
		// What FreeMissionUI copies for free-flight jobs: the job mission and its ground checkpoint.
		public LandingMission jobMission;
		/// <summary>
		/// A prefab under Engine.prefabs of its own, not a child of jobMission.
		/// </summary>
		public NormalCheckpoint jobCheckpoint;
		// A coin cube (CubePickUp with its mesh, trigger and explode trigger).
		public CubePickUp pickUp;
		/// <summary>
		/// Shared by every airframe as its explodeParticle and by each ParticleFireTarget as its
		/// particle.
		/// </summary>
		public GameObject explosion;

		// Layer 9 holds the player's shots; the game puts the computer's shots on 10.
		const int waterLayer = 4, landingLayer = 8, shotLayer = 9, enemyShotLayer = 10, playerLayer = 11, enemyLayer = 12;
		/// <summary>
		/// Layers 0, 4 and 8 as bits: 1 + 16 + 256 = 273. Ground checks therefore see default-layer
		/// scenery such as islands and peaks, the sea and runways, but not aircraft or shots.
		/// </summary>
		const int groundMask = 1 | 1 << waterLayer | 1 << landingLayer;

		// The project's layer collision matrix: shots pass through their own side's aircraft and
		// each other.
		public static void layerCollisions() {
			// Only the pairs named here change; every other layer pair keeps the project's physics
			// settings. Player shots on 9 ignore layer 11, where airframe puts every player
			// aircraft and the skydiver.
			Physics.IgnoreLayerCollision(shotLayer, playerLayer);
			Physics.IgnoreLayerCollision(shotLayer, shotLayer);
			// Enemy shots on 10 ignore layer 12, where pilot moves every computer aircraft, so an
			// armed raider's rounds pass through it and its wingmen.
			Physics.IgnoreLayerCollision(enemyShotLayer, enemyLayer);
			Physics.IgnoreLayerCollision(enemyShotLayer, enemyShotLayer);
		}

		/// <summary>
		/// Prefabs made in shared() and reused later: spark as every projectile's
		/// destroyedParticle, cloud as GameHandler's cloud.
		/// </summary>
		GameObject spark, cloud;
		/// <summary>
		/// bullet feeds the Machine Gun; enemyBullet feeds every gun that pilot fits to a computer
		/// aircraft.
		/// </summary>
		Bullet bullet, enemyBullet;
		/// <summary>
		/// Airport ID to its runway spawn point. airport() fills it during buildWorld and
		/// groundStart reads it, so a mission naming an ID that no airport registered fails with
		/// KeyNotFoundException.
		/// </summary>
		Dictionary<string, Transform> spawns = new Dictionary<string, Transform>();
		/// <summary>
		/// mission() appends each mission as it is created, so the list order is creation order.
		/// </summary>
		List<MissionObject> missionList = new List<MissionObject>();

		/// <summary>
		/// Settings for one shop aircraft. Object initializers in buildAircraft override only what
		/// differs; the Trainer sets nothing but its id, name, description and sprite, so these
		/// defaults are its handling.
		/// </summary>
		class Spec {
			/// <summary>
			/// Only iap starts as an empty string; id, name and desc stay null until an initializer
			/// sets them.
			/// </summary>
			public string id, name, desc, iap = "";
			public ShopItem.unlockType unlock = ShopItem.unlockType.AlwaysAvailable;
			/// <summary>
			/// seats 2 and props 1 give a single-propeller two-seater unless overridden; price and
			/// page default to zero.
			/// </summary>
			public int sprite, price, page, seats = 2, props = 1;
			public bool water, jet, fixedWheel = true;
			/// <summary>
			/// top and minAir feed the air speed fields, ground and takeoff the ground handling,
			/// size the airframe's collider and part positions, and camera the shop camera
			/// distance.
			/// </summary>
			public float top = 120, minAir = 40, turn = 3, climb = 120, armor = 100, size = 10, ground = 45, takeoff = 2, camera = 15;
		}

		/// <summary>
		/// The steps run in dependency order: shared() makes the explosion, spark, bullets and coin
		/// cube the rest uses; weapons and aircraft must exist before the hangar copies their shop
		/// entries; the skydiver before the world, which stores it; and the world before the
		/// missions, whose ground starts read the spawns table that airports fill.
		/// </summary>
		public static Content build() {
			Content c = new Content();
			c.shared();
			c.buildWeapons();
			c.buildAircraft();
			c.skyDiver = c.buildSkyDiver();
			c.hangar = c.buildHangar();
			c.gameHandler = c.buildWorld();
			c.buildJobs();
			c.buildMissions();
			// buildMissions creates missions with IDs 0 to 12 in rising order, so index i of this
			// array holds the mission whose missionID is i.
			c.missions = c.missionList.ToArray();
			return c;
		}

		// Shapes.

		internal static GameObject art(string name, Transform parent, Vector3 at) {
			// A placeholder shape: an empty Mesh in a MeshFilter plus a MeshRenderer, so later
			// code can find a renderer on it.
			GameObject go = Build.obj(name, parent, at);
			Build.add<MeshFilter>(go).sharedMesh = new Mesh();
			Build.add<MeshRenderer>(go);
			return go;
		}

		/// <summary>
		/// Build.add reuses a BoxCollider already on the object, so a second call resizes that
		/// collider rather than adding another.
		/// </summary>
		internal static BoxCollider box(GameObject go, Vector3 size, bool trigger) {
			BoxCollider b = Build.add<BoxCollider>(go);
			b.size = size;
			b.isTrigger = trigger;
			return b;
		}

		/// <summary>
		/// A static block: art with a non-trigger box of the given size centred on it. Unity raises
		/// an error for a tag not defined in the project, so only defined tags such as Untagged,
		/// Landing, Water and Damage work here.
		/// </summary>
		static GameObject solid(string name, Transform parent, Vector3 at, Vector3 size, string tag, int layer) {
			GameObject go = art(name, parent, at);
			box(go, size, false);
			go.tag = tag;
			go.layer = layer;
			return go;
		}

		/// <summary>
		/// Only yaw is set; pitch and roll stay zero, so the point faces along its heading on the
		/// horizontal plane.
		/// </summary>
		static Transform point(string name, Transform parent, Vector3 at, float yaw) {
			Transform t = Build.obj(name, parent, at).transform;
			t.localRotation = Quaternion.Euler(0f, yaw, 0f);
			return t;
		}

		/// <summary>
		/// Adds a ParticleSystem on a new child object and turns its emission on or off according
		/// to emitting.
		/// </summary>
		static ParticleSystem particles(string name, Transform parent, bool emitting) {
			ParticleSystem p = Build.node<ParticleSystem>(name, parent);
			p.enableEmission = emitting;
			return p;
		}

		/// <summary>
		/// A mono clip of 44100 samples at 44100 Hz, so one second long, not streamed, with no
		/// sample data written.
		/// </summary>
		static AudioClip clip(string name) {
			return AudioClip.Create(name, 44100, 1, 44100, false);
		}

		/// <summary>
		/// Colour runs from 'from' at time 0 to 'to' at time 1, with alpha fixed at 1 across the
		/// whole range.
		/// </summary>
		static Gradient gradient(Color from, Color to) {
			Gradient g = new Gradient();
			g.SetKeys(new GradientColorKey[] { new GradientColorKey(from, 0f), new GradientColorKey(to, 1f) }, new GradientAlphaKey[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
			return g;
		}

		/// <summary>
		/// Reuses any Rigidbody already on the object, so a second call only changes the two flags.
		/// </summary>
		static Rigidbody body(GameObject go, bool gravity, bool kinematic) {
			Rigidbody rb = Build.add<Rigidbody>(go);
			rb.useGravity = gravity;
			rb.isKinematic = kinematic;
			return rb;
		}

		// Shared effects and projectiles.

		void shared() {
			// Explosion carries only a ParticleSystem; airframes and particle targets point at it.
			explosion = Build.prefab("Explosion");
			Build.add<ParticleSystem>(explosion);
			spark = Build.prefab("Spark");
			Build.add<ParticleSystem>(spark);
			// Spark gets a DestroyTimer with timer 1 alongside its particles.
			Build.add<DestroyTimer>(spark).timer = 1f;
			// The cloud prefab is plain art under Engine.prefabs, with nothing beyond its mesh and
			// renderer.
			cloud = art("Cloud", Engine.prefabs, Vector3.zero);
			// The coin cube prefab, handed to PickupSpawner as pickupBase; buildWorld repeats the
			// same explode trigger, 60-unit trigger box and reward of 25 for its two hand-placed
			// cubes.
			pickUp = Build.prefab<CubePickUp>("CoinCube");
			Build.add<MeshFilter>(pickUp.gameObject).sharedMesh = new Mesh();
			Build.add<MeshRenderer>(pickUp.gameObject);
			// The pieces fly when the collected cube goes.
			Build.add<ExplodeObjectTrigger>(pickUp.gameObject).delay = 0.1f;
			// A trigger 60 units on each side, so touching the cube raises trigger events without
			// a physical collision.
			box(pickUp.gameObject, Vector3.one * 60f, true);
			pickUp.reward = 25;
			// Player rounds: velocity 1500, damage 15, spread 4; the enemy round is slower at 900,
			// weaker at 8 and wider at spread 12.
			bullet = makeBullet("Bullet", 1500f, 15, false, 4f);
			enemyBullet = makeBullet("EnemyBullet", 900f, 8, false, 12f);
			// projectile() has already put enemyBullet on layer 9; this must follow makeBullet so
			// the enemy round ends on layer 10.
			enemyBullet.gameObject.layer = enemyShotLayer;
		}

		/// <summary>
		/// Every bullet gets addSpeed set and shares the 5-second life and 1.5-unit box that
		/// projectile gives it.
		/// </summary>
		Bullet makeBullet(string name, float velocity, int damage, bool chase, float spread) {
			Bullet b = Build.prefab<Bullet>(name);
			projectile(b, damage, 5f, Vector3.one * 1.5f);
			b.velocity = velocity;
			b.chase = chase;
			b.spread = spread;
			b.addSpeed = true;
			return b;
		}

		/// <summary>
		/// The display art is created as the projectile's first child, which buildWeapons relies on
		/// for the axe's GetChild(0). The body has no gravity and is not kinematic.
		/// </summary>
		void projectile(Projectile p, int damage, float life, Vector3 size) {
			p.gameObject.layer = shotLayer;
			body(p.gameObject, false, false);
			box(p.gameObject, size, false);
			art("display", p.transform, Vector3.zero);
			p.damage = damage;
			p.life = life;
			p.destroyedParticle = spark;
			// Each projectile gets its own silent fire clip named after the prefab, for example
			// BulletFire.
			p.fireAudio = clip(p.name + "Fire");
		}

		// Weapons.

		MachineGun gun(string name, string desc, Projectile shot, float rate, int ammo, int maxLock) {
			// Each gun becomes a prefab named after its weapon name; ammo and ammoMax take the
			// same value, so the gun starts full.
			MachineGun g = Build.prefab<MachineGun>(name);
			g.weaponName = name;
			g.weaponDesc = desc;
			g.projectile = shot;
			g.fireRate = rate;
			g.ammoMax = g.ammo = ammo;
			g.maxLock = maxLock;
			// Every player gun shares a lock range of 900; maxLock varies, from 0 on the Flare Gun
			// to 3 on the Homing Gun.
			g.lockRange = 900;
			// ammoReadyColor runs from orange-red to green and overheatColor from red to orange.
			g.ammoReadyColor = gradient(new Color(1f, 0.3f, 0.1f), new Color(0.2f, 1f, 0.2f));
			g.overheatColor = gradient(Color.red, new Color(1f, 0.6f, 0f));
			return g;
		}

		/// <summary>
		/// A DistanceBasedWeapon with a BombTriggerObject on the same prefab, with
		/// onlyTriggerByAction set and action as its button text.
		/// </summary>
		DistanceBasedWeapon dropper(string name, string desc, string action, float damagePerSecond, float reach) {
			DistanceBasedWeapon w = Build.prefab<DistanceBasedWeapon>(name);
			Build.add<BombTriggerObject>(w.gameObject);
			w.weaponName = name;
			w.weaponDesc = desc;
			w.actionText = action;
			w.onlyTriggerByAction = true;
			w.weaponDamagePerSec = damagePerSecond;
			// reach sets the horizontal distance; the vertical distance is 900 for every dropper.
			w.horiDistance = reach;
			w.vertDistance = 900f;
			w.deployDuration = 2f;
			// An empty target array; no FireTarget is wired in here.
			w.targets = new FireTarget[0];
			// The effect particles start with emission off.
			w.effect = particles("effect", w.transform, false);
			return w;
		}

		/// <summary>
		/// Every shop weapon starts unlocked and always available; its prefab is named "Shop " plus
		/// the weapon's object name, such as "Shop Bomb Bay".
		/// </summary>
		ShopItemWeapon shopWeapon(string id, Weapon weapon, int sprite) {
			ShopItemWeapon item = Build.prefab<ShopItemWeapon>("Shop " + weapon.name);
			item.itemID = id;
			item.weapon = weapon;
			item.unlocked = true;
			item.unlockMethod = ShopItem.unlockType.AlwaysAvailable;
			item.spriteID = sprite;
			return item;
		}

		ShopItemWeapon gunItem, axeItem, homingItem, flareItem, waterItem, bombItem, fishItem, supplyItem;

		/// <summary>
		/// Builds the projectiles beyond the two shared bullets, then four guns and four droppers,
		/// each wrapped in a shop entry whose ID runs weapon1 to weapon8 and sprite 60 to 67.
		/// </summary>
		void buildWeapons() {
			FlyingAxe axe = Build.prefab<FlyingAxe>("FlyingAxeProjectile");
			projectile(axe, 40, 4f, Vector3.one * 3f);
			// projectile() made the display child first, so child 0 is that display.
			axe.display = axe.transform.GetChild(0);
			// The homing round has chase set and no spread; the flare is slow at 250, with a wide
			// spread of 30 and 2 damage.
			Bullet homing = makeBullet("HomingBullet", 700f, 20, true, 0f);
			Bullet flare = makeBullet("Flare", 250f, 2, false, 30f);
			gunItem = shopWeapon("weapon1", gun("Machine Gun", "Rapid fire with a magazine that recharges while idle.", bullet, 0.1f, 90, 2), 60);
			axeItem = shopWeapon("weapon2", gun("Flying Axe", "Spinning axes that home in on the nearest target.", axe, 0.5f, 12, 1), 61);
			homingItem = shopWeapon("weapon3", gun("Homing Gun", "Locks on up to three targets in front of the plane.", homing, 0.25f, 30, 3), 62);
			flareItem = shopWeapon("weapon4", gun("Flare Gun", "Lights up the sky for the crowd.", flare, 0.3f, 20, 0), 63);
			waterItem = shopWeapon("weapon5", dropper("Water Drop", "Drops water on fires below the plane.", "Drop\nWater", 3f, 250f), 64);
			bombItem = shopWeapon("weapon6", dropper("Bomb Bay", "Drops bombs on ground targets.", "Drop\nBomb", 8f, 150f), 65);
			fishItem = shopWeapon("weapon7", dropper("Fish Drop", "Restocks lakes with young fish.", "Drop\nFish", 2f, 300f), 66);
			supplyItem = shopWeapon("weapon8", dropper("Supply Crate", "Parachutes supplies to the ground.", "Drop\nCrate", 2f, 200f), 67);
			// This order becomes the public weapons array; the hangar's weapon lists reuse the
			// same entries.
			weapons = new ShopItemWeapon[] { gunItem, axeItem, homingItem, flareItem, waterItem, bombItem, fishItem, supplyItem };
		}

		// Aircraft.

		// The airframe every flying thing shares: body, collider and the parts Aircraft reads.
		Aircraft airframe(GameObject go, float size, int props, bool jet) {
			// Every airframe starts on the player layer; pilot moves computer aircraft to layer
			// 12, but those built through this method stay on 11.
			go.layer = playerLayer;
			Aircraft a = Build.add<Aircraft>(go);
			// An AutoAircraftControl is attached and linked to the aircraft but left disabled.
			AutoAircraftControl auto = Build.add<AutoAircraftControl>(go);
			auto.aircraft = a;
			auto.enabled = false;
			// A dynamic body with gravity, not kinematic.
			body(go, true, false);
			// The box is 0.9 wide, 0.25 high and 1 long in units of size; size 10 gives 9 by 2.5
			// by 10.
			box(go, new Vector3(size * 0.9f, size * 0.25f, size), false);
			Transform t = go.transform;
			// model holds subModel, and the visible parts hang from subModel, so turning model
			// turns all of them together.
			a.model = Build.obj("model", t).transform;
			a.subModel = Build.obj("subModel", a.model).transform;
			a.explodeObject = Build.add<ExplodeObjectTrigger>(art("body", a.subModel, Vector3.zero));
			// The gear sits at minus 0.125 times size, the lower face of the 0.25-high box; size
			// 10 puts it at -1.25.
			a.landingGear = art("landingGear", a.subModel, new Vector3(0f, -size * 0.125f, 0f)).transform;
			// The mount sits clear of the airframe's box, so a projectile does not start inside it.
			a.bottomFire = Build.obj("bottomFire", a.model, new Vector3(0f, 0f, size * 0.5f + 3f)).transform;
			// backAnchor sits on the box's rear face, at -5 for size 10.
			a.backAnchor = Build.obj("backAnchor", a.model, new Vector3(0f, 0f, -size * 0.5f)).transform;
			// For size 10 the camera sits at (0, 4, -15) and looks at (0, 1.5, 10), so larger
			// frames get a farther camera.
			a.camPosTarget = Build.obj("camPosTarget", t, new Vector3(0f, size * 0.4f, -size * 1.5f)).transform;
			a.camLookTarget = Build.obj("camLookTarget", t, new Vector3(0f, size * 0.15f, size)).transform;
			a.centerOfMass = Build.obj("centerOfMass", t).transform;
			a.engineAudio = Build.node<AudioSource>("engineAudio", t);
			// Each aircraft gets its own looping silent engine clip.
			a.engineAudio.clip = clip("engine");
			a.engineAudio.loop = true;
			a.smoke = particles("smoke", a.model, true);
			a.explodeParticle = explosion;
			// Build.set finds the field by name on Aircraft or a base type, public or not, and
			// throws ArgumentException if none exists.
			Build.set(a, "destroyAble", new GameObject[] { art("detail", a.subModel, new Vector3(0f, size * 0.1f, 0f)) });
			// The cast keeps the boxed value a LayerMask; FieldInfo.SetValue does not convert a
			// boxed int into a field of another type. The mask value is 273.
			Build.set(a, "groundHeightRaycast", (LayerMask)groundMask);
			for(int i = 0; i < props; i++) {
				// One propeller sits at the centre; more alternate left and right, widening each
				// pair. For the Airliner (size 30, props 4), x is -7.5, 7.5, -12 and 12 at z 6,
				// while a single propeller sits at z 0.5 times size.
				float x = props == 1 ? 0f : (i % 2 == 0 ? -1f : 1f) * size * (0.25f + 0.15f * (i / 2));
				Build.add<Propeller>(art("propeller" + i, a.subModel, new Vector3(x, 0f, size * (props == 1 ? 0.5f : 0.2f)))).plane = a;
			}
			// Jets get one JetFlame on the rear face.
			if(jet) Build.add<JetFlame>(art("jetFlame", a.subModel, new Vector3(0f, 0f, -size * 0.5f))).plane = a;
			// side takes -1 then 1, giving one TrailHandler per wing tip at 0.45 size out, each
			// with its own TrailRenderer.
			for(int side = -1; side <= 1; side += 2) {
				TrailHandler trail = Build.node<TrailHandler>("wingTrail", a.model);
				trail.transform.localPosition = new Vector3(side * size * 0.45f, 0f, 0f);
				Build.add<TrailRenderer>(trail.gameObject);
				trail.aircraft = a;
			}
			return a;
		}

		/// <summary>
		/// Builds the aircraft prefab named after the spec, with AirplaneControl and Aircraft
		/// pointing at each other, and derives handling from the spec.
		/// </summary>
		Aircraft plane(Spec p) {
			AirplaneControl control = Build.prefab<AirplaneControl>(p.name);
			Aircraft a = airframe(control.gameObject, p.size, p.props, p.jet);
			control.aircraft = a;
			a.controller = control;
			a.aircraftName = p.name;
			a.aircraftDesc = p.desc;
			a.seats = p.seats;
			a.landOnWater = p.water;
			a.fixedWheel = p.fixedWheel;
			a.topAirSpeed = p.top;
			a.minAirSpeed = p.minAir;
			// Acceleration and deceleration scale with top speed: the Trainer's 120 gives 20 and
			// 12.
			a.airAcceleration = p.top / 6f;
			a.airDeceleration = p.top / 10f;
			a.boostPower = 1.5f;
			a.horizontalAngleAirPerSecond = p.turn;
			// The air turn cap is 0.6 of the turn rate, 1.8 for the Trainer's 3.
			a.turnSpeedAirAngleMax = p.turn * 0.6f;
			a.turnSpeedGroundAngleMax = 1f;
			a.horizontalAngleGroundPerSecond = 1.5f;
			a.turnRollAngleAirMax = 50f;
			a.turnRollAngleGroundMax = 10f;
			a.verticalSpeed = p.climb;
			a.upAngleMax = 45f;
			// Jets may dive to 60 degrees; every other plane stops at 45.
			a.downAngleMax = p.jet ? 60f : 45f;
			a.topGroundSpeed = p.ground;
			a.minGroundSpeed = 5f;
			// Ground handling scales with ground: 45 gives 15 acceleration and 11.25 deceleration.
			a.groundAcceleration = p.ground / 3f;
			a.groundDeceleration = p.ground / 4f;
			a.groundAccelTakeOff = p.takeoff;
			// Armour starts full.
			a.armorMax = a.armor = p.armor;
			a.landingAngle = 15f;
			return a;
		}

		/// <summary>
		/// Builds the plane itself and wraps it in its shop entry, so every shop aircraft is made
		/// through this method.
		/// </summary>
		ShopItemAircraft shopAircraft(Spec p) {
			ShopItemAircraft item = Build.prefab<ShopItemAircraft>("Shop " + p.name);
			item.aircraft = plane(p);
			item.anchor = Build.obj("anchor", item.transform).transform;
			item.itemID = p.id;
			item.unlockMethod = p.unlock;
			// Only AlwaysAvailable aircraft start unlocked; Purchase, IAP, Unlock and Lottery ones
			// start locked.
			item.unlocked = p.unlock == ShopItem.unlockType.AlwaysAvailable;
			item.spriteID = p.sprite;
			item.normalPrice = p.price;
			item.IAP_ID = p.iap;
			// premiumPrice is empty for every aircraft, the IAP ones included, which carry only
			// their IAP_ID.
			item.premiumPrice = "";
			item.unlockPage = p.page;
			item.cameraDistance = p.camera;
			// cameraClamp is -60 for every aircraft; only cameraDistance comes from the spec.
			item.cameraClamp = -60f;
			return item;
		}

		ShopItemAircraft trainer, seaplane, racer, cargo, flyingBoat, airliner, fighter, jetFighter;

		/// <summary>
		/// IDs do not follow array order (plane1, plane3, plane5, plane7, plane2, plane4, plane6,
		/// plane10), while sprites run 0 to 7 along it.
		/// </summary>
		void buildAircraft() {
			trainer = shopAircraft(new Spec { id = "plane1", name = "Trainer", desc = "A forgiving two-seat trainer, also used for crop dusting.", sprite = 0 });
			seaplane = shopAircraft(new Spec { id = "plane3", name = "Seaplane", desc = "Floats instead of wheels: lands on water and runways.", sprite = 1, seats = 4, water = true, top = 130, turn = 2.8f });
			racer = shopAircraft(new Spec { id = "plane5", name = "Racer", desc = "Light, fast and twitchy.", sprite = 2, unlock = ShopItem.unlockType.Purchase, price = 3000, seats = 1, top = 200, minAir = 50, turn = 4.5f, climb = 160, armor = 80, size = 8, camera = 12 });
			cargo = shopAircraft(new Spec { id = "plane7", name = "Cargo Lifter", desc = "Twin engines and a big hold for heavy loads.", sprite = 3, unlock = ShopItem.unlockType.Purchase, price = 6000, seats = 6, props = 2, top = 150, minAir = 50, turn = 2f, climb = 70, armor = 200, size = 16, ground = 50, takeoff = 3, camera = 25 });
			flyingBoat = shopAircraft(new Spec { id = "plane2", name = "Flying Boat", desc = "A ten-seat amphibian for island hopping.", sprite = 4, unlock = ShopItem.unlockType.IAP, iap = "flyingairos", seats = 10, props = 2, water = true, top = 160, minAir = 45, turn = 2.5f, climb = 90, armor = 150, size = 14, camera = 22 });
			airliner = shopAircraft(new Spec { id = "plane4", name = "Airliner", desc = "Four engines and a hundred and fifty seats.", sprite = 5, unlock = ShopItem.unlockType.Unlock, page = 1, seats = 150, props = 4, fixedWheel = false, top = 220, minAir = 70, turn = 1.5f, climb = 45, armor = 250, size = 30, ground = 60, takeoff = 3, camera = 45 });
			fighter = shopAircraft(new Spec { id = "plane6", name = "Fighter", desc = "A piston fighter with guns in the wings.", sprite = 6, unlock = ShopItem.unlockType.Lottery, seats = 1, top = 240, minAir = 55, turn = 4f, climb = 140, armor = 150, size = 10 });
			// props 0 leaves the Jet Fighter with no propeller, and jet adds its flame and the
			// 60-degree dive.
			jetFighter = shopAircraft(new Spec { id = "plane10", name = "Jet Fighter", desc = "Afterburners, retractable gear and homing guns.", sprite = 7, unlock = ShopItem.unlockType.IAP, iap = "flyingsupershark", seats = 1, props = 0, jet = true, fixedWheel = false, top = 320, minAir = 80, turn = 4f, climb = 150, armor = 180, size = 12, ground = 60, takeoff = 3, camera = 18 });
			aircraft = new ShopItemAircraft[] { trainer, seaplane, racer, cargo, flyingBoat, airliner, fighter, jetFighter };
		}

		/// <summary>
		/// The skydiver reuses the airframe at size 2, giving a 1.8 by 0.5 by 2 box, no propellers
		/// and no jet flame; SkyDiverControl and Aircraft point at each other as in plane.
		/// </summary>
		SkyDiverControl buildSkyDiver() {
			SkyDiverControl diver = Build.prefab<SkyDiverControl>("SkyDiver");
			Aircraft a = airframe(diver.gameObject, 2f, 0, false);
			diver.aircraft = a;
			a.controller = diver;
			// Fields not set here keep whatever values Aircraft holds by default.
			a.skyDiver = true;
			a.aircraftName = "Skydiver";
			a.seats = 1;
			a.landOnWater = true;
			a.topAirSpeed = 60f;
			a.minAirSpeed = 10f;
			a.upAngleMax = 10f;
			a.downAngleMax = 80f;
			a.verticalSpeed = 60f;
			a.topGroundSpeed = 3f;
			a.armorMax = a.armor = 50f;
			// The parachute sits 4 above the body, and parachuteLook 6 up and 1 ahead on the diver
			// itself.
			diver.parachute = art("parachute", a.subModel, new Vector3(0f, 4f, 0f));
			diver.parachuteLook = Build.obj("parachuteLook", diver.transform, new Vector3(0f, 6f, 1f)).transform;
			return diver;
		}

		/// <summary>
		/// Must run after buildWeapons and buildAircraft, since every list below copies their shop
		/// entries; built earlier, the lists would hold nulls.
		/// </summary>
		HangarHandler buildHangar() {
			HangarHandler h = Build.prefab<HangarHandler>("Hangar");
			Transform room = Build.obj("hangar", h.transform).transform;
			// The floor block is 2 thick and centred at -1, so its top face is at 0.
			solid("floor", room, new Vector3(0f, -1f, 0f), new Vector3(200f, 2f, 200f), "Untagged", 0);
			h.cameraPos = Build.obj("cameraPos", room, new Vector3(0f, 3f, 0f)).transform;
			// hangar, photoBomber and cornerPosition are assigned by name through Build.set.
			Build.set(h, "hangar", room);
			Build.set(h, "photoBomber", art("photoBomber", room, new Vector3(25f, 0f, 30f)).transform);
			Build.set(h, "cornerPosition", Build.obj("cornerPosition", room, new Vector3(-25f, 0f, 30f)).transform);
			h.destroyAble = new GameObject[] { art("lamps", room, new Vector3(0f, 20f, 0f)), art("crates", room, new Vector3(-30f, 0f, -20f)) };
			h.aircraftsAll = aircraft;
			// The category lists overlap freely: the Trainer appears in six of them and the Flying
			// Boat in three.
			h.cropAircrafts = new ShopItemAircraft[] { trainer, cargo };
			h.passengerSmallAircrafts = new ShopItemAircraft[] { trainer, seaplane, flyingBoat };
			h.passengerLargeAircrafts = new ShopItemAircraft[] { airliner, flyingBoat };
			h.attackAircrafts = new ShopItemAircraft[] { trainer, fighter, jetFighter };
			h.waterAircrafts = new ShopItemAircraft[] { seaplane, flyingBoat };
			h.cargoAircrafts = new ShopItemAircraft[] { cargo, airliner };
			h.cargoMilitaryAircrafts = new ShopItemAircraft[] { trainer, cargo };
			h.racingAircrafts = new ShopItemAircraft[] { trainer, racer, fighter };
			h.formationAircrafts = new ShopItemAircraft[] { trainer, racer, fighter, jetFighter };
			h.jetAircrafts = new ShopItemAircraft[] { jetFighter };
			h.homingWeapon = new ShopItemWeapon[] { axeItem, homingItem };
			h.weaponBomb = new ShopItemWeapon[] { bombItem };
			h.weaponDogFight = new ShopItemWeapon[] { gunItem, axeItem };
			h.weaponsWater = new ShopItemWeapon[] { waterItem };
			h.weaponFlares = new ShopItemWeapon[] { flareItem };
			h.weaponFish = new ShopItemWeapon[] { fishItem };
			h.weaponSupply = new ShopItemWeapon[] { supplyItem };
			// No select buttons are built; the array is empty, not null.
			h.aircraftButtons = new AircraftSelectButton[0];
			return h;
		}

		// The world.

		LandingArea airport(Transform map, string id, string name, Vector3 at, bool onWater, params Job[] jobs) {
			// Land airports stand on a 2400-square island 20 thick, centred 5 below the airport,
			// so the island top is at 5; water airports get no island.
			if(!onWater) solid("island " + name, map, at + new Vector3(0f, -5f, 0f), new Vector3(2400f, 20f, 2400f), "Untagged", 0);
			// The runway centre sits at the island top, 5, or at the sea surface, 0.
			float top = onWater ? 0f : 5f;
			// A 1200-long runway tagged Landing on layer 8, 60 wide on land and 120 wide on water.
			GameObject strip = solid("runway " + name, map, at + new Vector3(0f, top, 0f), new Vector3(onWater ? 120f : 60f, 1f, 1200f), "Landing", landingLayer);
			LandingArea area = Build.add<LandingArea>(strip);
			area.areaID = id;
			area.areaName = name;
			area.missionTypeList = jobs;
			// The spawn point is 500 back from the runway centre, inside its 600 half length, and
			// 0.5 up, on the runway's top face.
			area.spawnPoint = Build.obj("spawnPoint", strip.transform, new Vector3(0f, 0.5f, -500f)).transform;
			// The indexer overwrites, so a repeated ID keeps only the last airport's spawn point.
			spawns[id] = area.spawnPoint;
			// A cloud bank 1500 above the airport with range 800 and 8 clouds.
			cloudBank(map, at + new Vector3(0f, 1500f, 0f), 800f, 8);
			// Land airports get three palms beside the runway at x offsets 60, 85 and 110, clear
			// of its 30 half width.
			if(!onWater) for(int i = 0; i < 3; i++) Build.add<Billboard>(art("palm", map, at + new Vector3(60f + 25f * i, top, -450f + 40f * i))).range = 1000f;
			return area;
		}

		static void cloudBank(Transform map, Vector3 at, float range, int count) {
			// Each bank is a CloudSpawner; minSize 40 and maxSize 120 are the same for every bank.
			CloudSpawner bank = Build.add<CloudSpawner>(Build.obj("cloudBank", map, at));
			bank.range = range;
			bank.numCloud = count;
			bank.minSize = 40f;
			bank.maxSize = 120f;
		}

		/// <summary>
		/// Sub-areas are built first, as call arguments, and are parented to map rather than to the
		/// area that lists them.
		/// </summary>
		static AreaData area(Transform map, string name, Vector3 at, float radius, string[] items, params AreaData[] subAreas) {
			AreaData a = Build.node<AreaData>(name, map);
			a.transform.localPosition = at;
			a.AreaName = name;
			a.radius = radius;
			a.deliveryItemName = items;
			a.subArea = subAreas;
			return a;
		}

		/// <summary>
		/// Formation prefabs are named "Formation " plus the name; each slot is a child transform
		/// at the given offset, and validDuration is 2 for all.
		/// </summary>
		static FormationData formation(string name, params Vector3[] slots) {
			FormationData f = Build.prefab<FormationData>("Formation " + name);
			f.formationName = name;
			f.validDuration = 2f;
			f.positions = new Transform[slots.Length];
			for(int i = 0; i < slots.Length; i++) f.positions[i] = Build.obj("position" + i, f.transform, slots[i]).transform;
			return f;
		}

		/// <summary>
		/// NPCWalk's radius and speed are set by name through Build.set.
		/// </summary>
		static GameObject walker(Transform parent, string name, Vector3 at, float radius, float speed) {
			GameObject go = art(name, parent, at);
			NPCWalk w = Build.add<NPCWalk>(go);
			Build.set(w, "radius", radius);
			Build.set(w, "speed", speed);
			return go;
		}

		/// <summary>
		/// Builds the whole map under GameHandler: sea, airports, obstacles, areas, sky,
		/// formations, ambient objects and pickups.
		/// </summary>
		GameHandler buildWorld() {
			GameHandler g = Build.prefab<GameHandler>("GameHandler");
			Transform map = g.map = Build.obj("map", g.transform).transform;
			// The sea block is 20 thick and centred at -10, so its surface is at 0, level with the
			// water runways, on layer 4 with tag Water.
			ScrollTexture waves = Build.add<ScrollTexture>(solid("sea", map, new Vector3(0f, -10f, 0f), new Vector3(60000f, 20f, 60000f), "Water", waterLayer));
			waves.mat = waves.renderer.material;
			waves.speedX = 0.01f;
			waves.speedY = 0.02f;
			// Five airports, A to E, each listing the free-flight job types it offers; only E,
			// Lagoon Dock, is on water.
			airport(map, "A", "Harbor Field", new Vector3(0f, 0f, -6000f), false, Job.Delivery, Job.Transport);
			airport(map, "B", "Palm Strip", new Vector3(8000f, 0f, 4000f), false, Job.Transport, Job.Emergency, Job.None);
			airport(map, "C", "Summit Base", new Vector3(-9000f, 0f, 7000f), false, Job.Delivery, Job.Emergency);
			airport(map, "D", "Desert Field", new Vector3(12000f, 0f, -10000f), false, Job.Delivery, Job.Transport, Job.Emergency);
			airport(map, "E", "Lagoon Dock", new Vector3(-6000f, 0f, -11000f), true, Job.Transport);
			// The Damage-tagged blocks sit on layer 0, which groundMask includes. Flat Top's 1200
			// height centred at 600 spans 0 to 1200, and Pointy Peak runs from 0 to 1800.
			solid("Flat Top", map, new Vector3(-5000f, 600f, 2000f), new Vector3(1500f, 1200f, 1500f), "Damage", 0);
			solid("Pointy Peak", map, new Vector3(-3000f, 900f, 9000f), new Vector3(800f, 1800f, 800f), "Damage", 0);
			solid("radio mast", map, new Vector3(400f, 100f, -6600f), new Vector3(20f, 200f, 20f), "Damage", 0);
			solid("oil rig", map, new Vector3(5000f, 60f, -4000f), new Vector3(120f, 140f, 120f), "Damage", 0);
			// One array shared by Fishing Village and Lighthouse Point; changing its contents
			// changes both.
			string[] goods = { "medicine", "mail", "spare parts", "fresh fruit" };
			// Mountain Camp's Ranger Hut is the only sub-area, with a radius of 100.
			g.deliveryAreas = new AreaData[] {
				area(map, "Fishing Village", new Vector3(6000f, 0f, -2000f), 300f, goods),
				area(map, "Mountain Camp", new Vector3(-7000f, 0f, -4000f), 400f, new string[] { "tents", "rope" }, area(map, "Ranger Hut", new Vector3(-7600f, 0f, -3500f), 100f, new string[] { "radio batteries" })),
				area(map, "Lighthouse Point", new Vector3(3000f, 0f, 9000f), 250f, goods),
				area(map, "Old Farm", new Vector3(-9500f, 0f, 9500f), 350f, new string[] { "seeds", "a tractor part" })
			};
			g.emergencyAreas = new AreaData[] {
				area(map, "Crash Site", new Vector3(-2000f, 0f, 4000f), 500f, new string[] { "first aid kits" }),
				area(map, "Stranded Boat", new Vector3(10000f, 0f, -14000f), 600f, new string[] { "life rafts" })
			};

			// The sun object carries SunHandler and a Light.
			SunHandler sun = g.sun = Build.node<SunHandler>("sun", g.transform);
			Build.add<Light>(sun.gameObject);
			Color dawn = new Color(1f, 0.75f, 0.55f), noon = Color.white, dusk = new Color(1f, 0.5f, 0.3f), night = new Color(0.2f, 0.25f, 0.45f);
			// Every colour array below has four entries in the order dawn, noon, dusk, night, as
			// the light colours name them.
			sun.lights = new Color[] { dawn, noon, dusk, night };
			sun.skies = new Color[] { new Color(0.8f, 0.8f, 0.9f), new Color(0.6f, 0.8f, 1f), new Color(0.9f, 0.6f, 0.5f), new Color(0.05f, 0.07f, 0.15f) };
			sun.ambients = new Color[] { new Color(0.5f, 0.45f, 0.4f), new Color(0.6f, 0.6f, 0.6f), new Color(0.45f, 0.35f, 0.3f), new Color(0.1f, 0.12f, 0.2f) };
			sun.daySkyColor = new Color[] { dawn, new Color(0.5f, 0.75f, 1f), dusk, Color.black };
			sun.nightSkyColor = new Color[] { Color.clear, Color.clear, new Color(0.2f, 0.2f, 0.4f, 0.5f), Color.white };
			// Both curves take times 0 to 1; the sun's value rises from 0.05 to 2, the moon's from
			// -0.6 to 0.9.
			sun.sunPosition = new AnimationCurve(new Keyframe(0f, 0.05f), new Keyframe(0.3f, 0.5f), new Keyframe(0.6f, 1f), new Keyframe(1f, 2f));
			sun.moonPosition = new AnimationCurve(new Keyframe(0f, -0.6f), new Keyframe(0.5f, 0f), new Keyframe(0.8f, 0.5f), new Keyframe(1f, 0.9f));
			sun.daySky = new Material((Shader)null) { name = "daySky" };
			sun.nightSky = new Material((Shader)null) { name = "nightSky" };
			sun.sky = Build.obj("sky", g.transform).transform;
			art("skyDome", sun.sky, Vector3.zero);
			// The shooting star is a prefab under Engine.prefabs with a ShootingStarScript.
			sun.shootingStar = art("ShootingStar", Engine.prefabs, Vector3.zero);
			Build.add<ShootingStarScript>(sun.shootingStar);
			// The day starts at 0.3, with a timeStep of 0.003.
			sun.timeOfTheDay = 0.3f;
			sun.timeStep = 0.003f;
			g.horizon = art("horizon", g.transform, Vector3.zero).transform;
			g.waterSplash = particles("waterSplash", g.transform, false);
			g.cloud = cloud;
			// The names match the FormationType values Air Show uses: V, Diamond, Wedge and
			// Ladder. Each starts with a slot at zero; Diamond and Wedge have four slots, V and
			// Ladder three.
			g.formations = new FormationData[] {
				formation("Diamond", Vector3.zero, new Vector3(-40f, 0f, -40f), new Vector3(40f, 0f, -40f), new Vector3(0f, 0f, -80f)),
				formation("V", Vector3.zero, new Vector3(-40f, 0f, -40f), new Vector3(40f, 0f, -40f)),
				formation("Ladder", Vector3.zero, new Vector3(0f, 25f, -40f), new Vector3(0f, 50f, -80f)),
				formation("Wedge", Vector3.zero, new Vector3(-40f, 0f, -40f), new Vector3(-80f, 0f, -80f), new Vector3(40f, 0f, -40f))
			};
			// Needs buildSkyDiver to have run first.
			g.selectedSkyDiver = skyDiver;
			// pointA and pointB are opposite corners of a 40000-square map, and maxHeight is 8000.
			Build.set(g, "maxHeight", 8000f);
			Build.set(g, "pointA", new Vector2(-20000f, -20000f));
			Build.set(g, "pointB", new Vector2(20000f, 20000f));

			CloudSpawnBox clouds = Build.node<CloudSpawnBox>("clouds", map);
			clouds.transform.localPosition = new Vector3(0f, 3500f, 0f);
			clouds.boxSize = new Vector3(36000f, 2000f, 36000f);
			clouds.numCloud = 40;
			// Two more cloud banks, wider than the airports' at range 1200 with 10 clouds.
			Vector3[] banks = { new Vector3(6000f, 2500f, -3000f), new Vector3(-6000f, 3000f, 6000f) };
			foreach(Vector3 at in banks) cloudBank(map, at, 1200f, 10);
			GameObject birds = Build.obj("birds", map, new Vector3(0f, 1000f, 0f));
			Build.add<ParticleSystem>(birds);
			Build.add<BirdHandler>(birds);
			// DynamicAudio gets its AudioSource through the audio field by name; the height and
			// distance limits follow.
			DynamicAudio wind = Build.add<DynamicAudio>(Build.obj("wind", map));
			AudioSource windAudio = Build.add<AudioSource>(wind.gameObject);
			windAudio.clip = clip("wind");
			windAudio.loop = true;
			Build.set(wind, "audio", windAudio);
			wind.minHeight = 0f;
			wind.maxHeight = 400f;
			wind.limitHeight = 800f;
			wind.distanceMin = 20f;
			wind.distanceMax = 220f;
			wind.addedPitch = 1f;
			// Collects the ambient objects for GameHandler's destroyAble, birds and wind first.
			List<GameObject> decor = new List<GameObject> { birds, wind.gameObject };
			// Windmills near Palm Strip and Summit Base at height 5, the island top.
			foreach(Vector3 at in new Vector3[] { new Vector3(8500f, 5f, 4600f), new Vector3(-8500f, 5f, 7600f) }) {
				Windmill mill = Build.add<Windmill>(art("windmill", map, at));
				// The MeshRenderer comes from art, so GetComponent finds it.
				mill.renderer = mill.GetComponent<MeshRenderer>();
				mill.windmillBase = art("blades", mill.transform, new Vector3(0f, 30f, 2f)).transform;
				decor.Add(mill.gameObject);
			}
			// The lighthouse stands near Harbor Field, with its beam Light 40 above.
			LightHouse tower = Build.add<LightHouse>(art("lighthouse", map, new Vector3(900f, 5f, -6900f)));
			tower.renderer = tower.GetComponent<MeshRenderer>();
			tower.light = Build.node<Light>("beam", tower.transform).transform;
			tower.light.localPosition = new Vector3(0f, 40f, 0f);
			decor.Add(tower.gameObject);
			// Walkers stand at height 5 near airports A, B and C.
			decor.Add(walker(map, "villager", new Vector3(200f, 5f, -5600f), 30f, 0.3f));
			decor.Add(walker(map, "mechanic", new Vector3(8100f, 5f, 3700f), 20f, 0.5f));
			decor.Add(walker(map, "ranger", new Vector3(-8800f, 5f, 6800f), 40f, 0.2f));
			// The sailboat is a walker prefab under Engine.prefabs, with radius 200 and speed
			// 0.05; the harbour spawner lists it, with maxSpawn 3 and life 120.
			GameObject boat = walker(Engine.prefabs, "Sailboat", Vector3.zero, 200f, 0.05f);
			RandomSpawner harbor = Build.add<RandomSpawner>(Build.obj("boatSpawner", map, new Vector3(4000f, 0.5f, -9000f)));
			harbor.spawnList = new GameObject[] { boat };
			harbor.maxSpawn = 3;
			harbor.life = 120f;
			// The spawner gets the CoinCube prefab, 6 pickups and a 30000 by 30000 area; Free
			// Flight sets its own 12 and 36000.
			PickupSpawner cubes = Build.node<PickupSpawner>("pickups", map);
			cubes.pickupBase = pickUp;
			cubes.numPickUps = 6;
			cubes.spawnArea = new Vector3(30000f, 0f, 30000f);
			// Two fixed cubes built the same way as the CoinCube prefab, placed under the
			// spawner's object.
			foreach(Vector3 at in new Vector3[] { new Vector3(2000f, 800f, -3000f), new Vector3(-4000f, 1200f, 5000f) }) {
				GameObject cube = art("coinCube", cubes.transform, at);
				Build.add<ExplodeObjectTrigger>(cube).delay = 0.1f;
				box(cube, Vector3.one * 60f, true);
				Build.add<CubePickUp>(cube).reward = 25;
			}
			// decor holds the birds, wind, two windmills, lighthouse and three walkers: eight
			// objects.
			g.destroyAble = decor.ToArray();
			return g;
		}

		// Missions.

		T mission<T>(int id, string name, string desc, Mode mode, Set planes, Arms arms, int sprite) where T : MissionObject {
			// Every mission is a prefab named "Mission" plus its ID, with defaults that the
			// callers then override.
			T m = Build.prefab<T>("Mission" + id);
			m.missionID = id;
			m.missionName = name;
			m.missionDesc = desc;
			m.gameMode = mode;
			m.ValidAircrafts = planes;
			m.ValidWeapons = arms;
			m.customAircrafts = new ShopItemAircraft[0];
			m.recommended = "";
			m.LandingAreaID = "";
			m.previewSpriteID = sprite;
			// Star rewards grow with the ID: mission 3 gets 600, 250 and 350.
			m.rewardStar1 = 300 + 100 * id;
			m.rewardStar2 = 100 + 50 * id;
			m.rewardStar3 = 200 + 50 * id;
			m.saveTimerDelay = 20f;
			m.premissionCamPosition = Build.obj("premissionCam", m.transform).transform;
			// Registering here fixes the order of the missions array.
			missionList.Add(m);
			return m;
		}

		/// <summary>
		/// Looks the airport up in spawns, so that airport must be built first. The preview camera
		/// goes +180 x, +50 y and +100 z from the spawn point and turns to a point 15 above it.
		/// </summary>
		void groundStart(MissionObject m, string areaID) {
			m.LandingAreaID = areaID;
			Vector3 at = spawns[areaID].position;
			m.premissionCamPosition.localPosition = at + new Vector3(180f, 50f, 100f);
			m.premissionCamPosition.LookAt(at + Vector3.up * 15f);
		}

		/// <summary>
		/// The spawn point takes the heading; the camera then sits 80 behind it, 20 up and 30 to
		/// its right. With yaw 0 that is at + (30, 20, -80).
		/// </summary>
		void airStart(MissionObject m, Vector3 at, float yaw) {
			m.airSpawnPoint = point("airSpawnPoint", m.transform, at, yaw);
			m.premissionCamPosition.localPosition = at - m.airSpawnPoint.forward * 80f + Vector3.up * 20f + m.airSpawnPoint.right * 30f;
			m.premissionCamPosition.LookAt(at);
		}

		/// <summary>
		/// The gem marker is a plain child transform of the mission.
		/// </summary>
		static void gem(MissionObject m, Vector3 at) {
			m.gemLocation = Build.obj("gemLocation", m.transform, at).transform;
		}

		/// <summary>
		/// A trigger cube of the given size with ring art at its centre.
		/// </summary>
		static NormalCheckpoint checkpoint(Transform parent, string name, Vector3 at, float size) {
			NormalCheckpoint c = Build.add<NormalCheckpoint>(Build.obj(name, parent, at));
			box(c.gameObject, Vector3.one * size, true);
			art("ring", c.transform, Vector3.zero);
			return c;
		}

		/// <summary>
		/// Makes one PathData per point and links each to the next; the last links back to the
		/// first when loop is set, otherwise to an empty array. Four looping points give 0, 1, 2,
		/// 3, then back to 0.
		/// </summary>
		static PathData[] path(Transform parent, float turnSpeed, bool loop, params Vector3[] points) {
			PathData[] nodes = new PathData[points.Length];
			for(int i = 0; i < points.Length; i++) {
				nodes[i] = Build.add<PathData>(Build.obj("path" + i, parent, points[i]));
				nodes[i].turnSpeed = turnSpeed;
			}
			for(int i = 0; i < nodes.Length; i++) nodes[i].nextPaths = i + 1 < nodes.Length ? new PathData[] { nodes[i + 1] } : loop ? new PathData[] { nodes[0] } : new PathData[0];
			return nodes;
		}

		// A computer aircraft: EnemyMover on the enemy layer, optionally armed with a machine gun.
		EnemyMover pilot(GameObject go, Move ai, bool armed) {
			// Moves the object to the enemy layer, whatever layer it had before.
			go.layer = enemyLayer;
			EnemyMover e = Build.add<EnemyMover>(go);
			e.AI = ai;
			e.entryPaths = new PathData[0];
			// Base and random speed and turn start the same for every computer aircraft; callers
			// change them afterwards.
			e.baseSpeed = 60f;
			e.randomSpeed = 20f;
			e.baseTurn = 30f;
			e.randomTurn = 15f;
			e.fireRate = 2f;
			// An armed aircraft gets a MachineGun child 6 ahead, firing enemyBullet on layer 10,
			// which ignores layer 12.
			if(armed) {
				MachineGun g = Build.add<MachineGun>(Build.obj("gun", go.transform, new Vector3(0f, 0f, 6f)));
				g.isPlayer = false;
				g.projectile = enemyBullet;
				g.weaponName = "Enemy Gun";
				// Flat gradients: white for ammo and red for overheat.
				g.ammoReadyColor = gradient(Color.white, Color.white);
				g.overheatColor = gradient(Color.red, Color.red);
				e.weapon = g;
			}
			return e;
		}

		// Solid ones have a kinematic body and a collider, so rings see them and bullets hit them.
		EnemyMover enemy(Transform parent, string name, Vector3 at, Move ai, bool solid, bool armed) {
			// A non-solid enemy gets neither body nor collider, only art and the mover.
			GameObject go = art(name, parent, at);
			if(solid) {
				body(go, false, true);
				box(go, new Vector3(9f, 3f, 9f), false);
			}
			return pilot(go, ai, armed);
		}

		/// <summary>
		/// Every target gets a 40 by 30 by 40 solid box, single-clip hit and destroy sounds, a
		/// wreck child and a radar icon set by name.
		/// </summary>
		FireTarget target<T>(Transform parent, string name, Vector3 at, FireTarget.enemyType uid, float health, RadarObject.radarIcon icon) where T : FireTarget {
			GameObject go = art(name, parent, at);
			box(go, new Vector3(40f, 30f, 40f), false);
			T t = Build.add<T>(go);
			t.uid = uid;
			t.Name = name;
			t.health = health;
			t.destroyAudio = new AudioClip[] { clip("destroyed") };
			t.hitAudio = new AudioClip[] { clip("hit") };
			t.showOnDestroy = art("wreck", go.transform, Vector3.zero);
			Build.set(t, "radarIcon", icon);
			// The as cast picks out ParticleFireTarget, which also gets the shared explosion and
			// one debris piece 5 up; plain FireTargets skip this.
			ParticleFireTarget p = t as ParticleFireTarget;
			if(p != null) {
				p.particle = explosion;
				p.objectsExplode = new ExplodeObjectTrigger[] { Build.add<ExplodeObjectTrigger>(art("debris", go.transform, Vector3.up * 5f)) };
			}
			return t;
		}

		RaceMission race<G>(int id, string name, string desc, Vector3 start, float ringDistance, float ringScale, bool posts, params Vector3[] course) where G : RaceGuide {
			// Races use the Racing set, no weapons, preview sprite 50 plus ID and a heading of 0.
			RaceMission m = mission<RaceMission>(id, name, desc, Mode.Race, Set.Racing, Arms.None, 50 + id);
			airStart(m, start, 0f);
			G guide = Build.prefab<G>(posts ? "RaceGuidePost" : "RaceGuide");
			// posts gives a pillar guide with a flat 40 by 1 by 4 trigger; otherwise the guide is
			// a thin ring trigger of 1 by 1 by 0.3.
			box(guide.gameObject, posts ? new Vector3(40f, 1f, 4f) : new Vector3(1f, 1f, 0.3f), true);
			guide.display = art("display", guide.transform, Vector3.zero);
			if(posts) {
				// Only the pillar guide gets an anchor half a unit down and isPillar, both set by
				// name.
				Build.set(guide, "anchor", Build.obj("anchor", guide.transform, new Vector3(0f, -0.5f, 0f)).transform);
				Build.set(guide, "isPillar", true);
			}
			m.raceGuide = guide;
			m.ringDistance = ringDistance;
			m.ringScale = ringScale;
			m.ringAppearAtStart = true;
			// rayground follows posts, so only the pylon race sets it.
			Build.set(m, "rayground", posts);
			// The course does not loop, and turnSpeed 360 applies to every node.
			m.paths = path(m.transform, 360f, false, course);
			m.AIPlanes = new EnemyMover[3];
			// Three racers: i 0, 1 and 2 start at start plus (-40, 0, 150), (0, 0, 350) and (40,
			// 0, 550).
			for(int i = 0; i < 3; i++) {
				// The others start ahead, one after another; they fly at the paths' speeds only, and
				// their boxes are triggers, so rings see them and the player can fly past them.
				m.AIPlanes[i] = enemy(m.transform, "racer" + i, start + new Vector3(40f * i - 40f, 0f, 150f + 200f * i), Move.path, true, false);
				// Each racer enters the course at its first node.
				m.AIPlanes[i].entryPaths = new PathData[] { m.paths[0] };
				m.AIPlanes[i].baseSpeed = m.AIPlanes[i].randomSpeed = 0f;
				// enemy built the box solid; this turns the same collider into a trigger.
				m.AIPlanes[i].GetComponent<BoxCollider>().isTrigger = true;
			}
			// Both races recommend the Racer, plane5.
			m.recommended = racer.itemID;
			return m;
		}

		/// <summary>
		/// The job mission is made outside mission(), so it is not in missionList or the missions
		/// array and gets no ID here; its lists start empty.
		/// </summary>
		void buildJobs() {
			jobMission = Build.prefab<LandingMission>("JobMission");
			jobMission.missionName = "Job";
			jobMission.missionDesc = "Fly passengers to another island";
			jobMission.gameMode = Mode.Landing;
			jobMission.customAircrafts = new ShopItemAircraft[0];
			jobMission.LandingAreaID = "";
			jobMission.destinationID = "";
			jobMission.checkpoints = new List<GuideHandler>();
			jobMission.recommended = "";
			jobMission.premissionCamPosition = Build.obj("premissionCam", jobMission.transform).transform;
			// A 40-unit trigger prefab with isPillar set and "Delivered!" as its pass text.
			jobCheckpoint = checkpoint(Engine.prefabs, "JobCheckpoint", Vector3.zero, 40f);
			Build.set(jobCheckpoint, "isPillar", true);
			jobCheckpoint.passText = "Delivered!";
		}

		void buildMissions() {
			// Free Flight is mission 0; mission() gave it 300, 100 and 200 stars, which the next
			// lines replace with 50, 0 and 0.
			FreeMission free = mission<FreeMission>(0, "Free Flight", "", Mode.FreeFlight, Set.All, Arms.None, 50);
			groundStart(free, "A");
			free.rewardStar1 = 50;
			free.rewardStar2 = free.rewardStar3 = 0;
			// Set by name on FreeMission: 12 pickups over a 36000 square, more than the world
			// spawner's 6 over 30000.
			Build.set(free, "numPickUps", 12);
			Build.set(free, "spawnArea", new Vector3(36000f, 0f, 36000f));

			// Starts at Harbor Field and lands at Palm Strip.
			LandingMission first = mission<LandingMission>(1, "First Flight", "Fly through the checkpoints and land at Palm Strip.", Mode.Landing, Set.PassengerSmall, Arms.None, 51);
			groundStart(first, "A");
			first.destinationID = "B";
			// The list holds NormalCheckpoints typed as GuideHandler, which is why the next
			// statement casts to set savePosition on the middle one.
			first.checkpoints = new List<GuideHandler> {
				checkpoint(first.transform, "checkpoint0", new Vector3(0f, 400f, -3000f), 150f),
				checkpoint(first.transform, "checkpoint1", new Vector3(3000f, 600f, -500f), 150f),
				checkpoint(first.transform, "checkpoint2", new Vector3(7000f, 400f, 1500f), 150f)
			};
			((NormalCheckpoint)first.checkpoints[1]).savePosition = true;
			// The gem sits 900 up, between the second and third checkpoints.
			gem(first, new Vector3(5000f, 900f, 0f));

			// The two nearest airports: out to the water runway and back.
			LandingMultipleMission hopper = mission<LandingMultipleMission>(2, "Island Hopper", "Take passengers to Lagoon Dock and bring others back.", Mode.Landing, Set.PassengerSmall, Arms.None, 52);
			// Starts at A; destinations E then A form the two legs.
			groundStart(hopper, "A");
			hopper.destinationID = new string[] { "E", "A" };
			// announcements and waitTime run in step with destinationID, one entry per leg: the
			// Lagoon Dock leg waits 2, the return leg 3.
			hopper.announcements = new string[] { "Passengers for Lagoon Dock", "Last stop: Harbor Field" };
			hopper.waitTime = new float[] { 2f, 3f };
			hopper.isSpecial = true;

			// Starts 800 up at z -9000; ringDistance 700, ringScale 40, no posts; the course
			// climbs to 1000 and then turns east.
			RaceMission rings = race<RaceGuide>(3, "Ring Race", "Fly through every ring before the others.", new Vector3(0f, 800f, -9000f), 700f, 40f, false,
				new Vector3(0f, 800f, -8000f), new Vector3(0f, 900f, -6000f), new Vector3(1500f, 1000f, -4500f), new Vector3(3000f, 900f, -4000f));
			// The gem floats 300 above the third course point.
			gem(rings, new Vector3(1500f, 1300f, -4500f));

			// Starts at the water dock E; the recommended plane is the Seaplane, plane3.
			DestroyMission fire = mission<DestroyMission>(4, "Forest Fire", "Put out the fires on Summit island.", Mode.Destroy, Set.Water, Arms.Water, 54);
			groundStart(fire, "E");
			fire.recommended = seaplane.itemID;
			// Four fires of health 6: i 0 to 3 lie at x -9400, -9150, -8900 and -8650, with z
			// alternating 6200 and 6350, near Summit Base.
			for(int i = 0; i < 4; i++) fire.targets.Add(target<FireTarget>(fire.transform, "Fire", new Vector3(-9400f + 250f * i, 5f, 6200f + 150f * (i % 2)), FireTarget.enemyType.Fire, 6f, RadarObject.radarIcon.PointGreen));

			FormationFlyingMission show = mission<FormationFlyingMission>(5, "Air Show", "Hold your slot in each formation.", Mode.Formation, Set.Formation, Arms.Flares, 55);
			// Starts 1500 up, heading 45.
			airStart(show, new Vector3(-4000f, 1500f, -4000f), 45f);
			// formationMember is 2, matching the two wingmen below.
			show.formationMember = 2;
			show.formations = new FormationFlyingMission.FormationType[] { FormationFlyingMission.FormationType.V, FormationFlyingMission.FormationType.Diamond, FormationFlyingMission.FormationType.Wedge, FormationFlyingMission.FormationType.Ladder };
			// Only the looping path's first node is kept; its links reach the rest.
			show.currentPath = path(show.transform, 15f, true, new Vector3(-3000f, 1500f, -3000f), new Vector3(3000f, 1600f, -3000f), new Vector3(3000f, 1500f, 3000f), new Vector3(-3000f, 1400f, 3000f))[0];
			// The wingmen sit 40 behind and 40 to either side of the path's first node at (-3000,
			// 1500, -3000), like the V's rear slots; they have no body or collider.
			show.members = new EnemyMover[] { enemy(show.transform, "wingman0", new Vector3(-3040f, 1500f, -3040f), Move.follow, false, false), enemy(show.transform, "wingman1", new Vector3(-2960f, 1500f, -3040f), Move.follow, false, false) };
			// The player's goal is a 30-unit trigger cube with FormationPlayerGoal, 100 behind
			// that first node.
			GameObject slot = art("playerSlot", show.transform, new Vector3(-3000f, 1500f, -3100f));
			box(slot, Vector3.one * 30f, true);
			Build.add<FormationPlayerGoal>(slot).mission = show;
			show.playerSlot = slot.transform;

			DestroyMission strike = mission<DestroyMission>(6, "Air Strike", "Shoot down the raiders and their cargo plane, and destroy their radar.", Mode.Destroy, Set.Dogfight, Arms.DogFight, 56);
			// Starts at Desert Field, the nearest airport to the raiders.
			groundStart(strike, "D");
			strike.showHealth = true;
			strike.isSpecial = true;
			strike.recommended = fighter.itemID;
			// Two armed raiders, one chasing the player and one roaming, and their unarmed cargo plane
			// that keeps away from the player.
			Move[] moves = { Move.chase, Move.random, Move.runAway };
			// i 0, 1 and 2 sit at x 11000, 11800 and 12600; the cargo plane is 500 further along z
			// because i / 2 is 1 only for it.
			for(int i = 0; i < moves.Length; i++) {
				FireTarget raider = target<ParticleFireTarget>(strike.transform, i < 2 ? "Raider" : "Cargo Plane", new Vector3(11000f + 800f * i, 1800f, -6000f + 500f * (i / 2)), FireTarget.enemyType.BasicEnemy, 30f, RadarObject.radarIcon.EnemyAircraft);
				// Adds a kinematic body without gravity to the target, whose solid box target()
				// already made.
				body(raider.gameObject, false, true);
				// pilot moves the target to layer 12 and arms only the first two.
				EnemyMover pilotAI = pilot(raider.gameObject, moves[i], i < 2);
				// Faster than the default 60, and fireRate 0.5 instead of 2.
				pilotAI.baseSpeed = 70f;
				pilotAI.fireRate = 0.5f;
				strike.targets.Add(raider);
			}
			// Two ground buildings with 40 and 30 health; only the radar station is a
			// ParticleFireTarget.
			strike.targets.Add(target<ParticleFireTarget>(strike.transform, "Radar Station", new Vector3(12250f, 20f, -8900f), FireTarget.enemyType.Building, 40f, RadarObject.radarIcon.pointGrey));
			strike.targets.Add(target<FireTarget>(strike.transform, "Fuel Depot", new Vector3(11850f, 20f, -9000f), FireTarget.enemyType.Building, 30f, RadarObject.radarIcon.pointGrey));
			// Over the raiders' airspace a bandit appears on the player's tail.
			FireTarget bandit = target<ParticleFireTarget>(strike.transform, "Bandit", new Vector3(11500f, 1500f, -7000f), FireTarget.enemyType.BasicEnemy, 30f, RadarObject.radarIcon.EnemyAircraft);
			body(bandit.gameObject, false, true);
			EnemyMover tail = pilot(bandit.gameObject, Move.tail, true);
			// The tail offset is 250 behind and 20 above.
			tail.localTailPos = new Vector3(0f, 20f, -250f);
			tail.fireRate = 1f;
			// Starts inactive but is already in the targets list.
			bandit.gameObject.SetActive(false);
			strike.targets.Add(bandit);
			// A 3000 by 1000 by 3000 trigger centred on the bandit's own position, naming it as
			// nextObject and carrying a radio line.
			CheckPointActivate airspace = Build.add<CheckPointActivate>(Build.obj("raidersAirspace", strike.transform, new Vector3(11500f, 1500f, -7000f)));
			box(airspace.gameObject, new Vector3(3000f, 1000f, 3000f), true);
			airspace.nextObject = bandit.gameObject;
			Build.set(airspace, "radioTrigger", "Bandit on your tail!");
			gem(strike, new Vector3(13000f, 600f, -11000f));

			// FollowMission in Escort mode, with the Formation aircraft set.
			FollowMission follow = mission<FollowMission>(7, "Shadow", "Catch up with the courier plane.", Mode.Escort, Set.Formation, Arms.None, 57);
			airStart(follow, new Vector3(0f, 1500f, -9000f), 0f);
			// A looping route with turnSpeed 30, given to FollowMission's paths field by name.
			PathData[] route = path(follow.transform, 30f, true, new Vector3(0f, 1600f, -6000f), new Vector3(6000f, 1800f, -2000f), new Vector3(2000f, 2000f, 6000f), new Vector3(-6000f, 1700f, 1000f));
			Build.set(follow, "paths", route);
			// The courier starts 1500 ahead of the player's spawn, solid, and its speeds are
			// zeroed as for the racers.
			follow.followObject = enemy(follow.transform, "courier", new Vector3(0f, 1550f, -7500f), Move.path, true, false);
			follow.followObject.entryPaths = new PathData[] { route[0] };
			follow.followObject.baseSpeed = follow.followObject.randomSpeed = 0f;
			follow.minRange = 150f;

			RefillMission tanker = mission<RefillMission>(8, "Tanker", "Fly ahead of the fighter and refuel it.", Mode.Escort, Set.MilitaryCargo, Arms.None, 58);
			// Starts 2000 up.
			airStart(tanker, new Vector3(0f, 2000f, -2000f), 0f);
			// The fighter art sits 1500 behind, 300 right and 50 below the tanker's spawn point.
			tanker.refuelAircraft = art("fighter", tanker.transform, new Vector3(300f, 1950f, -3500f)).transform;
			tanker.refillTube = art("refillTube", tanker.transform, Vector3.zero);
			// The tube is turned 180 degrees, so the probe's 8.29 offset along the tube's local z
			// points along the mission's -z.
			tanker.refillTube.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			tanker.fuelProbe = art("fuelProbe", tanker.refillTube.transform, new Vector3(0f, 0f, 8.29f)).transform;
			// refuelTarget is a plain child at the probe.
			tanker.refuelTarget = Build.obj("refuelTarget", tanker.fuelProbe).transform;
			tanker.fuelTimerMax = 3f;

			SurviveMission ambush = mission<SurviveMission>(9, "Ambush", "Reach the safe zone, then hold out until help arrives.", Mode.Survive, Set.Dogfight, Arms.Homing, 59);
			// Heading 90 faces +x, and the three gates at x -10000, -7500 and -5000 lie along that
			// line from the start at -12000.
			airStart(ambush, new Vector3(-12000f, 1800f, -2000f), 90f);
			ambush.showHealth = true;
			ambush.isSpecial = true;
			ambush.timeOfTheDay = 0.65f;
			NormalCheckpoint[] gates = new NormalCheckpoint[3];
			for(int i = 0; i < gates.Length; i++) {
				gates[i] = checkpoint(ambush.transform, "gate" + i, new Vector3(-10000f + 2500f * i, 1800f, -2000f), 200f);
				gates[i].savePosition = true;
			}
			// A NormalCheckpoint array set by name; SetValue throws ArgumentException if the
			// field's type cannot hold it.
			Build.set(ambush, "checkpoints", gates);
			// The lights start inactive, and the safe zone names them as its nextObject.
			GameObject lights = art("safeZoneLights", ambush.transform, new Vector3(-2000f, 1500f, -2000f));
			lights.SetActive(false);
			CheckPointActivate zone = Build.add<CheckPointActivate>(art("safeZone", ambush.transform, new Vector3(-2000f, 1800f, -2000f)));
			box(zone.gameObject, Vector3.one * 400f, true);
			zone.nextObject = lights;
			Build.set(zone, "radioTrigger", "Safe zone reached, hold on!");
			// The zone starts inactive too and is set as finalCheckPoint.
			zone.gameObject.SetActive(false);
			Build.set(ambush, "finalCheckPoint", zone.gameObject);
			Build.set(ambush, "surviveDuration", 45f);
			// Three armed solid bandits: 0 and 1 chase, 2 roams; they are children of the mission
			// and stored in no list.
			for(int i = 0; i < 3; i++) enemy(ambush.transform, "bandit" + i, new Vector3(-6000f + 600f * i, 2200f, 1500f), i == 2 ? Move.random : Move.chase, true, true);
			gem(ambush, new Vector3(-7000f, 2600f, -2500f));

			// A plain MissionObject starting at Palm Strip.
			MissionObject stunt = mission<MissionObject>(10, "Stunt Arena", "Fly stunts together with a nearby friend.", Mode.StuntMode, Set.All, Arms.None, 60);
			groundStart(stunt, "B");

			// Low at 150 near Desert Field with posts and ringScale 1; the result goes unassigned,
			// but mission() has already registered it.
			race<RaceGuidePost>(11, "Pylon Race", "Race low around the pylons of Desert Field.", new Vector3(12000f, 150f, -14000f), 600f, 1f, true,
				new Vector3(12000f, 150f, -13000f), new Vector3(10500f, 150f, -11000f), new Vector3(12000f, 150f, -8500f), new Vector3(13800f, 150f, -10500f));

			LandingMission stick = mission<LandingMission>(12, "Dead Stick", "Your engine will fail. Glide down and land safely.", Mode.Landing, Set.All, Arms.None, 62);
			// Starts 2500 up, heading -20.
			airStart(stick, new Vector3(4000f, 2500f, -14000f), -20f);
			stick.destinationID = "A";
			stick.timeOfTheDay = 0.55f;
			// A 300-unit trigger with brokeEngine and savePosition set.
			NormalCheckpoint failure = checkpoint(stick.transform, "engineFailure", new Vector3(2800f, 2300f, -11000f), 300f);
			failure.brokeEngine = true;
			failure.savePosition = true;
			failure.passText = "Engine failure! Find a place to land";
			stick.checkpoints = new List<GuideHandler> { failure };
			FlyThrough fly = Build.add<FlyThrough>(Build.obj("flyThrough", stick.transform));
			// initPos at z -6400 and climbPos at z -5600 fall inside the -6600 to -5400 span of
			// Harbor Field's runway, at height 6, just above its 5.5 top.
			fly.initPos = point("initPos", fly.transform, new Vector3(0f, 6f, -6400f), 0f);
			fly.climbPos = point("climbPos", fly.transform, new Vector3(0f, 6f, -5600f), 0f);
			// A rotation of -15 about x pitches the climb point's nose up.
			fly.climbPos.localRotation = Quaternion.Euler(-15f, 0f, 0f);
			// The camera stands 150 off to the side, and yaw -90 turns it to face -x, toward the
			// runway line.
			fly.cam = point("cam", fly.transform, new Vector3(150f, 30f, -5800f), -90f);
			fly.customObjects = art("fireTrucks", fly.transform, new Vector3(60f, 6f, -6300f));
			stick.flyThrough = fly;
		}
	}
}
