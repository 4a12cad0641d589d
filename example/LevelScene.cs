/*
 * Builds the level scene in code, object by object: the camera, pooled effect prefabs, the ground,
 * tap wall and city, the player, pool and power-up managers, the level manager with its level
 * instances, and the gameplay GUI. Build calls the builders in a fixed order because they share
 * static state. The four effect prefabs are made first, and almost every later builder reads them.
 * The _endless flag, set only for the duration of BuildEndless, decides whether Levels fills the
 * level manager with the five campaign levels or with one sixty-stage challenge level. Enemy
 * prefabs are built once in Levels and passed by reference into every wave that uses them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static SceneGui;

/// <summary>
/// The level scene, as a Unity scene file would hold it: the camera, the city (buildings and three
/// silos), the tap wall, the level manager with one level instance per level Order (stages of
/// launchers and talks), the player, power-up and pool managers, and the gameplay GUI with its
/// panels and click bindings. Registered under every level scene name (Scenes.cs).
/// </summary>
public static class LevelScene {

	// Screen is 1024x768; the camera sees y -6..32 and x about -25..25, so TopEdge is 32 (HeightRatio 1).
	private static readonly float[] BuildingX = { -22f, -11f, -6f, 6f, 11f, 22f };
	/// <summary>
	/// Each silo sits in a gap of the city. Silo 1 at -16 spans -18..-14, between the buildings at
	/// -22 (-24..-20) and -11 (-13..-9). Silo 2 at 0 spans -2..2, between -6 and 6, and silo 3
	/// mirrors silo 1.
	/// </summary>
	private static readonly float[] SiloX = { -16f, 0f, 16f };

	/// <summary>
	/// Effect prefabs shared by the builders below. They are set at the start of Build, so any
	/// builder that reads them must run after those lines, or the effect fields it fills stay null.
	/// </summary>
	private static GameObject _explosion;
	private static GameObject _smallExplosion;
	private static GameObject _bigExplosion;
	private static GameObject _smoke;

	/// <summary>
	/// Read only by Levels, to choose the challenge level over the campaign ones.
	/// </summary>
	private static bool _endless;

	// The "Endless" scene: the same scene holding the challenge level instead of the campaign ones.
	public static void BuildEndless() {
		// Build runs with the flag on, so Levels takes its endless branch.
		_endless = true;
		try {
			Build();
		} finally {
			// Cleared in finally so that a later plain Build still makes the campaign levels, even
			// if this build threw.
			_endless = false;
		}
	}

	/// <summary>
	/// Builds the whole scene. The order matters: Camera and the effects come before the city,
	/// Levels and Gui. The ground and wall come before the player manager, which takes the wall's
	/// collider.
	/// </summary>
	public static void Build() {
		Camera();
		_explosion = Effect("Explosion");
		_smallExplosion = Effect("Small Explosion");
		_bigExplosion = Effect("Big Explosion");
		_smoke = Effect("Smoke");

		// Its top is at y -1, where a homing missile stops (within a unit of its last waypoint): one whose building is gone meets the ground.
		GameObject ground = Box("Ground", null, new Vector3(0f, -4f, 0f), new Vector3(140f, 6f, 30f));
		// The ground is the only object tagged here.
		ground.tag = "Environment";
		// The wall is centred at y 13 and 80 high, so it spans y -27..53. It is 140 wide and 0.2
		// thick at z 0, which covers the whole view (y -6..32, x about -25..25) in front of the
		// city. Its collider is the tap surface handed to the player manager.
		GameObject wall = Box("Wall", null, new Vector3(0f, 13f, 0f), new Vector3(140f, 80f, 0.2f));
		GameObject decoration = new GameObject("Decoration");
		decoration.AddComponent<DecorationParticles>();
		// Clouds sit at z 20, behind the wall plane at z 0.
		Child(decoration, "Clouds", new Vector3(0f, 26f, 20f)).AddComponent<ParticleSystem>();

		// One building per BuildingX entry, named "Building 1" to "Building 6" in array order.
		for (int i = 0; i < BuildingX.Length; i++) {
			Building("Building " + (i + 1), BuildingX[i]);
		}
		// A single missile prefab is built and shared by all three silos.
		GameObject siloMissile = SiloMissilePrefab();
		for (int i = 0; i < SiloX.Length; i++) {
			SiloObject("Silo " + (i + 1), SiloX[i], siloMissile);
		}

		GameObject player = new GameObject("Player");
		PlayerManager playerManager = player.AddComponent<PlayerManager>();
		playerManager.wall = wall.GetComponent<Collider>();
		// The error marker has its own component as RootObject and shows for 0.5.
		GameObject marker = Host.Prefab("Error Marker");
		ErrorMarker errorMarker = marker.AddComponent<ErrorMarker>();
		errorMarker.RootObject = marker;
		errorMarker.duration = 0.5f;
		marker.AddComponent<SpriteRenderer>();
		playerManager.errorMarker = marker;

		// The object pool and the FPS counter are plain scene objects with no fields set.
		new GameObject("Object Pool").AddComponent<ObjectPool>();
		new GameObject("FPS").AddComponent<FPS>();
		PowerUps();
		Levels();
		Gui();
	}

	// ---- world ----

	private static void Camera() {
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		// The camera is centred at y 13 and sits at z -50, in front of the wall and city.
		go.transform.position = new Vector3(0f, 13f, -50f);
		Camera camera = go.AddComponent<Camera>();
		camera.orthographic = true;
		// orthographicSize is half the visible height. 13 ± 19 gives y -6..32, and 19 × 1024/768 ≈
		// 25.3 gives the x range of about ±25.
		camera.orthographicSize = 19f;
		go.AddComponent<CameraResizer>();
		go.AddComponent<ScreenGrabber>();
	}

	/// <summary>
	/// Makes a named child whose world position is the parent's current world position plus the
	/// offset. The offset is therefore measured from wherever the parent is at the moment of the
	/// call.
	/// </summary>
	private static GameObject Child(GameObject parent, string name, Vector3 localPosition) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		// The parent is assigned first, then the world position is set, so the final local offset
		// equals localPosition only while the parent is unrotated and unscaled.
		go.transform.position = parent.transform.position + localPosition;
		return go;
	}

	private static GameObject Box(string name, GameObject parent, Vector3 position, Vector3 size) {
		// With a parent, position is an offset from it, through Child. Without one, position is
		// the world position.
		GameObject go = parent != null ? Child(parent, name, position) : new GameObject(name);
		if (parent == null) {
			go.transform.position = position;
		}
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		return go;
	}

	// A pooled particle effect (explosions, smoke).
	private static GameObject Effect(string name) {
		// Each effect prefab gets a particle system and a PoolParticleObject whose RootObject is
		// the prefab itself.
		GameObject go = Host.Prefab(name);
		go.AddComponent<ParticleSystem>();
		PoolParticleObject pool = go.AddComponent<PoolParticleObject>();
		pool.RootObject = go;
		return go;
	}

	private static ProgressBar2D Bar(GameObject owner, string name, float y, Sprites.Color color, float max) {
		// The bar is a child placed y units above its owner's origin.
		ProgressBar2D bar = Child(owner, name, new Vector3(0f, y, 0f)).AddComponent<ProgressBar2D>();
		bar.barColor = color;
		bar.maxValue = max;
		// The bar starts full (startValue = maxValue) and stays visible when full because
		// hideIfMax is off.
		bar.startValue = max;
		bar.hideIfMax = false;
		return bar;
	}

	/// <summary>
	/// Gives a target its red health bar at barY and the shared explosion and smoke prefabs.
	/// </summary>
	private static void Targetable(Targetable t, float health, float barY) {
		t.health = Bar(t.gameObject, "Health", barY, Sprites.Color.Red, health);
		t.explosion = _explosion;
		t.smoke = _smoke;
		// All three smoke fields get the same smoke prefab.
		t.smokeLight = _smoke;
		t.smokeDemo = _smoke;
	}

	private static void Building(string name, float x) {
		// The building box is centred at y 0 and 6 high, so it spans y -3..3. Its health bar at y
		// 4 sits a unit above the roof.
		GameObject go = Box(name, null, new Vector3(x, 0f, 0f), new Vector3(4f, 6f, 4f));
		go.AddComponent<MeshRenderer>();
		Targetable(go.AddComponent<Targetable>(), 100f, 4f);
	}

	private static void SiloObject(string name, float x, GameObject missile) {
		// The silo is centred at y -1.5 and 3 high, so it spans y -3..0. The launcher head at +1.5
		// lands at y 0 on its top, and the health bar at 3 sits above the blue reload bar at 2.2.
		GameObject go = Box(name, null, new Vector3(x, -1.5f, 0f), new Vector3(4f, 3f, 4f));
		Silo silo = go.AddComponent<Silo>();
		Targetable(silo, 100f, 3f);
		// The reload bar's maxValue is 2, and like the health bar it starts full.
		silo.reload = Bar(go, "Reload", 2.2f, Sprites.Color.Blue, 2f);
		// The capacity comes from the upgrades when play starts; the bar takes its counter label at Start.
		silo.reload.counterMax = 3;
		silo.reload.counterStart = 3;
		silo.LauncherHead = Child(go, "Launcher Head", new Vector3(0f, 1.5f, 0f));
		silo.missile = missile;
	}

	private static GameObject SiloMissilePrefab() {
		// The silo missile carries the shared explosion and its own money cube prefab.
		GameObject go = Host.Prefab("Silo Missile");
		SiloMissile missile = go.AddComponent<SiloMissile>();
		missile.Explosion = _explosion;
		go.AddComponent<MeshRenderer>();
		// The money cube is its own RootObject, lasts 2 and fades with the smoke prefab.
		GameObject cube = Host.Prefab("Money Cube");
		MoneyCube money = cube.AddComponent<MoneyCube>();
		money.RootObject = cube;
		money.Lifetime = 2f;
		money.FadeEffect = _smoke;
		missile.MoneyCube = cube;
		return go;
	}

	private static void PowerUps() {
		GameObject go = new GameObject("Power Ups");
		PowerUpManager manager = go.AddComponent<PowerUpManager>();
		manager.textStyle = new GUIStyle();
		// Six power-up cube prefabs, one per effect type, in this order.
		manager.powerUps = new[] {
			PowerUpCube<SlowMo>("SlowMo Cube"), PowerUpCube<Reload>("Reload Cube"), PowerUpCube<MegaBlast>("MegaBlast Cube"),
			PowerUpCube<Salvage>("Salvage Cube"), PowerUpCube<Repair>("Repair Cube"), PowerUpCube<Nuke>("Nuke Cube")
		};
		// NukePowerUp gets its own, separately built Nuke cube prefab, distinct from the Nuke
		// entry in the array.
		manager.NukePowerUp = PowerUpCube<Nuke>("Nuke Cube");
	}

	private static GameObject PowerUpCube<T>(string name) where T : PowerUpEffect {
		// Each power-up cube is a target with health 1 and a trigger sphere of radius 1.5. Its
		// Points and Money are left at 0. The effect component T is added beside the PowerUpCube,
		// and the cube lasts 8.
		PowerUpCube cube = Enemy<PowerUpCube>(name, 1f, 1.5f);
		cube.gameObject.AddComponent<T>();
		cube.fadeEffect = _smoke;
		cube.lifetime = 8f;
		return cube.gameObject;
	}

	// A pooled target: the component on the prefab root, a sphere collider and a rigidbody.
	private static T Enemy<T>(string name, float health, float radius, int points = 0, int money = 0) where T : TargetObject {
		// Builds a pooled target prefab. The component is added before the physics parts, and
		// RootObject is the prefab itself.
		GameObject go = Host.Prefab(name);
		T target = go.AddComponent<T>();
		target.RootObject = go;
		target.health = health;
		target.Points = points;
		target.Money = money;
		SphereCollider sphere = go.AddComponent<SphereCollider>();
		sphere.radius = radius;
		// The sphere is a trigger, and the Rigidbody added next lets it take part in trigger
		// contacts.
		sphere.isTrigger = true;
		go.AddComponent<Rigidbody>();
		go.AddComponent<MeshRenderer>();
		return target;
	}

	private static ParticleSystem Particles(GameObject parent, string name) {
		return Child(parent, name, Vector3.zero).AddComponent<ParticleSystem>();
	}

	private static LineRenderer Line(GameObject parent, string name) {
		return Child(parent, name, Vector3.zero).AddComponent<LineRenderer>();
	}

	// ---- enemies ----

	private static BasicMissile Missile<T>(string name, float health, float speed, float damage, int points) where T : BasicMissile {
		// Missiles pay a tenth of their points as money. The basic missile (100 points) gives 10,
		// the fast one (250) gives 25, and the mega missile (1000) gives 100. The collider radius
		// is 0.8.
		T missile = Enemy<T>(name, health, 0.8f, points, points / 10);
		missile.speed = speed;
		missile.damage = damage;
		missile.explosion = _explosion;
		// The damage smoke is a child particle system sitting on the missile's origin.
		missile.damageSmoke = Particles(missile.gameObject, "Smoke");
		return missile;
	}

	// The root flies the path and the blimp floats about it, so the blimp sits on a child of the root.
	private static BasicBlimp Blimp<T>(string name, float health, float speed, int points) where T : BasicBlimp {
		// The root prefab is made before the blimp's own prefab.
		GameObject root = Host.Prefab(name);
		// Blimps pay a twentieth of their points as money: 500 gives 25, and the boss blimp's 5000
		// gives 250. The sphere radius is 3.
		T blimp = Enemy<T>(name, health, 3f, points, points / 20);
		blimp.transform.parent = root.transform;
		// RootObject is overwritten with the outer root, which Enemy had set to the blimp's own
		// object.
		blimp.RootObject = root;
		blimp.Speed = speed;
		blimp.explosion = _explosion;
		// Two separate smoke systems serve as damage effects.
		blimp.damageEffects = new[] { Particles(blimp.gameObject, "Smoke 1"), Particles(blimp.gameObject, "Smoke 2") };
		return blimp;
	}

	private static PlaneStrafe Plane(string name) {
		// Plane stats: health 2, radius 2, 250 points and 25 money.
		PlaneStrafe plane = Enemy<PlaneStrafe>(name, 2f, 2f, 250, 25);
		plane.ShotRender = Line(plane.gameObject, "Shot");
		plane.PlaneMesh = Child(plane.gameObject, "Mesh", Vector3.zero);
		plane.DamageSmoke = Particles(plane.gameObject, "Smoke");
		plane.MoveSpeed = 18f;
		plane.Damage = 3f;
		plane.explosion = _explosion;
		return plane;
	}

	private static Boss BossPrefab(GameObject missile, GameObject angryMissile) {
		// Boss stats: health 25, radius 4, 5000 points and 500 money. Its hull child doubles as
		// both BossObject and Hull.
		Boss boss = Enemy<Boss>("Boss", 25f, 4f, 5000, 500);
		GameObject go = boss.gameObject;
		boss.BossObject = Child(go, "Hull", Vector3.zero);
		boss.Hull = boss.BossObject;
		boss.Thruster = Child(go, "Thruster", Vector3.zero);
		boss.ThrustParticles = boss.Thruster.AddComponent<ParticleSystem>();
		// The Missile and MissileAnger prefabs are supplied by Levels.
		boss.Missile = missile;
		boss.MissileAnger = angryMissile;
		boss.MovesPerShot = 2;
		boss.ShotsPerShot = 2;
		boss.MovesForAnger = 4;
		boss.MovesInAnger = 3;
		boss.MoveInterval = 2f;
		boss.MoveSpeed = 5f;
		// All five move points lie inside the view (y 18..26, under the top edge at 32; x ±15,
		// inside about ±25).
		boss.MovePoints = new[] {
			new Vector3(-15f, 24f, 0f), new Vector3(0f, 26f, 0f), new Vector3(15f, 24f, 0f),
			new Vector3(-8f, 18f, 0f), new Vector3(8f, 18f, 0f)
		};
		boss.Flames = new[] { Particles(go, "Flame") };
		boss.FlamesAnger = new[] { Particles(go, "Angry Flame") };
		boss.AuraAnger = Particles(go, "Angry Aura");
		// The boss uses the big explosion for its death and the small one as explosionSmall.
		boss.explosion = _bigExplosion;
		boss.explosionSmall = _smallExplosion;
		return boss;
	}

	private static BossStrafe BossStrafePrefab() {
		// The strafing boss has health 20 and the same points and money as the boss. It hits for
		// 25, moves at 12 and pauses 3 between strafes.
		BossStrafe boss = Enemy<BossStrafe>("Strafing Boss", 20f, 4f, 5000, 500);
		boss.BossObject = Child(boss.gameObject, "Hull", Vector3.zero);
		boss.ShotRender = Line(boss.gameObject, "Shot");
		boss.Thruster = Child(boss.gameObject, "Thruster", Vector3.zero);
		boss.MoveSpeed = 12f;
		boss.StrafePause = 3f;
		boss.Damage = 25f;
		boss.explosion = _bigExplosion;
		boss.explosionSmall = _smallExplosion;
		return boss;
	}

	// The cockpit with its two boss stages: stage 1 shielded by a force field that drops while a
	// reactor is shot down during its charge (the reactors charge the death ray), stage 2 firing
	// missile volleys with a force field that goes down at intervals.
	private static Cockpit CockpitPrefab(GameObject missile) {
		// The mothership has health 30, radius 5, 10000 points and 1000 money.
		Cockpit cockpit = Enemy<Cockpit>("Mothership", 30f, 5f, 10000, 1000);
		GameObject go = cockpit.gameObject;
		// The position is set before any child is made, because Child places children from the
		// parent's current position. The reactor arms at offset (±9, -3, 0) therefore end up at
		// (±9, 37, 0).
		go.transform.position = new Vector3(0f, 40f, 0f);
		cockpit.Mesh = Child(go, "Mesh", Vector3.zero);
		cockpit.BigGlow = Particles(go, "Glow");
		cockpit.SmallExplosion = _smallExplosion;
		cockpit.MediumExplosion = _explosion;
		cockpit.LargeExplosion = _bigExplosion;

		// Stage 1 numbers: charges every 6 for 4, reactors are down for 5, and the field is down
		// for 6. The death ray deals 40.
		BossStage1 stage1 = go.AddComponent<BossStage1>();
		stage1.ChargeInterval = 6f;
		stage1.ChargeTime = 4f;
		stage1.ReactorDowntime = 5f;
		stage1.ForceFieldDowntime = 6f;
		stage1.DeathRayDamage = 40f;
		stage1.DeathRayExplosion = _explosion;
		stage1.DeathRay = Line(go, "Death Ray");
		stage1.DeathRayGlow = Particles(go, "Death Ray Glow");
		stage1.DamageElectro = Particles(go, "Electro");
		stage1.ForceField = ForceField(go);

		BossStage2 stage2 = go.AddComponent<BossStage2>();
		stage2.ForceFieldDownInterval = 6f;
		stage2.ForceFieldDowntime = 4f;
		stage2.MoveSpeed = 4f;
		stage2.MissileInterval = 5f;
		stage2.MissileVolleySize = 3;
		stage2.Missile = missile;
		// Stage 2 reuses stage 1's electro effect and force field objects rather than making new
		// ones.
		stage2.DamageElectro = stage1.DamageElectro;
		stage2.ForceField = stage1.ForceField;
		// The stages are listed in play order: stage 1 first.
		cockpit.BossStages = new BossStage[] { stage1, stage2 };

		for (int i = 0; i < 2; i++) {
			// Reactor under an arm under the cockpit: a killed reactor drops its arm off the ship.
			GameObject arm = Child(go, "Reactor Arm " + (i + 1), new Vector3(i == 0 ? -9f : 9f, -3f, 0f));
			GameObject reactorObject = Child(arm, "Reactor " + (i + 1), Vector3.zero);
			Reactor reactor = reactorObject.AddComponent<Reactor>();
			reactor.RootObject = reactorObject;
			// Each reactor has health 3 and is worth 500 points. Its Cockpit link is stage 1,
			// whose charge the reactors take part in.
			reactor.health = 3f;
			reactor.Points = 500;
			reactor.Cockpit = stage1;
			// The reactor gets a sphere of radius 2, not set as a trigger, and no Rigidbody of its
			// own.
			reactorObject.AddComponent<SphereCollider>().radius = 2f;
			reactor.ChargeGlow = Particles(reactorObject, "Charge Glow");
			reactor.RegGlow = Particles(reactorObject, "Glow");
			reactor.RegGlowSmall = Particles(reactorObject, "Small Glow");
			reactor.DamageSmoke = Particles(reactorObject, "Smoke");
			reactor.DamageElectro = Particles(reactorObject, "Electro");
			reactor.DisableExplosion = _smallExplosion;
			reactor.FallExplosion = _explosion;
			reactor.ForceField = ForceField(reactorObject);
			LineRenderer lightning = Line(reactorObject, "Lightning");
			// The lightning child's line renderer gets mfMaxInterval 0.1.
			lightning.gameObject.AddComponent<Lightning>().mfMaxInterval = 0.1f;
		}
		return cockpit;
	}

	private static GameObject ForceField(GameObject parent) {
		// A force field is a mesh child at its parent's origin. The ship has one, and each reactor
		// has its own.
		GameObject field = Child(parent, "Force Field", Vector3.zero);
		field.AddComponent<MeshRenderer>();
		return field;
	}

	private static SupplyCrate Crate() {
		// The crate hangs under its root (its parachute) and moves the root down.
		GameObject root = Host.Prefab("Supply Crate");
		// SupplyCrate lives on the child, not the root. Code that looks for it on a wave prefab
		// must search the children, as Instance and SpawnArea do.
		GameObject body = Child(root, "Crate", Vector3.zero);
		SupplyCrate crate = body.AddComponent<SupplyCrate>();
		crate.RootObject = root;
		crate.health = 1f;
		crate.Speed = 3f;
		crate.explosion = _explosion;
		SphereCollider sphere = body.AddComponent<SphereCollider>();
		sphere.radius = 1.2f;
		body.AddComponent<Rigidbody>();
		// The parachute is 2 above the crate and carries a Hover component.
		Child(root, "Parachute", new Vector3(0f, 2f, 0f)).AddComponent<Hover>();
		return crate;
	}

	// ---- level instances ----

	private static void Levels() {
		// Missile specs (health, speed, damage, points): basic 1/3/50/100, fast 1/6/40/250, homing
		// 1/1.2/50/250, mega 3/1.5/60/1000.
		GameObject basic = Missile<BasicMissile>("Missile", 1f, 3f, 50f, 100).gameObject;
		GameObject fast = Missile<BasicMissile>("Fast Missile", 1f, 6f, 40f, 250).gameObject;
		GameObject homing = Missile<HomingMissile>("Homing Missile", 1f, 1.2f, 50f, 250).gameObject;
		BasicMissile megaMissile = Missile<MegaMissile>("Mega Missile", 3f, 1.5f, 60f, 1000);
		((MegaMissile)megaMissile).FinalExplosion = _bigExplosion;
		GameObject mega = megaMissile.gameObject;
		// The wave prefab for a blimp is its outer root, not the object carrying BasicBlimp.
		GameObject blimp = Blimp<BasicBlimp>("Blimp", 4f, 4f, 500).RootObject;
		// The boss blimp is kept as a component, and its RootObject is what the level 4 wave uses.
		BasicBlimp bossBlimp = Blimp<BossBlimp>("Boss Blimp", 20f, 3f, 5000);
		GameObject plane = Plane("Plane").gameObject;
		// The boss fires basic missiles, and fast missiles once angry.
		GameObject boss = BossPrefab(basic, fast).gameObject;
		GameObject strafer = BossStrafePrefab().gameObject;
		// Stage 2 of the cockpit fires basic missiles.
		GameObject cockpit = CockpitPrefab(basic).gameObject;
		// The crate's wave prefab is the parachute root.
		GameObject crate = Crate().RootObject;

		// The mini missile is built directly rather than through Enemy, so it gets no RootObject,
		// health, points or money. Its sphere is left as a non-trigger.
		GameObject mini = Host.Prefab("Mini Missile");
		MiniMissile miniMissile = mini.AddComponent<MiniMissile>();
		miniMissile.speed = 6f;
		miniMissile.damage = 5f;
		mini.AddComponent<SphereCollider>().radius = 0.5f;
		mini.AddComponent<Rigidbody>();

		// The beam gets speed 40 and lives 0.5.
		GameObject beam = Host.Prefab("Beam");
		beam.AddComponent<LineRenderer>();
		Beam beamScript = beam.AddComponent<Beam>();
		beamScript.Speed = 40f;
		beamScript.TimeToLive = 0.5f;

		GameObject managerObject = new GameObject("Level Manager");
		LevelManager manager = managerObject.AddComponent<LevelManager>();
		// The level manager's soundtrack, barrage balloon and money blimp prefabs are set the same
		// way for both branches.
		manager.Soundtrack = Host.Prefab("Soundtrack").AddComponent<AudioSource>();
		manager.BarrageBalloon = Balloon();
		manager.MoneyObjectPrefab = MoneyBlimp();

		if (_endless) {
			// The challenge: one long level of ever harder stages, played until it is lost.
			GameObject[] extras = { fast, homing, blimp, plane, mega, mini };
			// Sixty stages, each with a basic-missile wave and one extra wave.
			StageSpec[] stages = new StageSpec[60];
			for (int i = 0; i < stages.Length; i++) {
				// For stage index i, the basic wave has 4+i missiles at interval max(0.4, 2.5 −
				// 0.1i). Stage 1 has 4 at 2.5, stage 22 has 25 at 0.4, and later stages stay at
				// 0.4. The extra cycles through extras by i mod 6 with 1 + i/6 copies (integer
				// division): i 7 gives 2 homing missiles, and i 59 gives 10 mini missiles.
				stages[i] = Stage("Stage " + (i + 1), null, Wave(basic, 4 + i, 1f, Mathf.Max(0.4f, 2.5f - i * 0.1f)),
					Wave(extras[i % extras.Length], 1 + i / 6, 2f, 2f));
			}
			// The single instance has order 0 and no end talk.
			manager.levelInstances = new[] { Instance(managerObject, 0, stages, null) };
			return;
		}

		// Five campaign levels with orders 0..4, named "Level 1" to "Level 5". Stage talk goes on
		// the stage object, and the level's end talk goes on the level object.
		manager.levelInstances = new[] {
			Instance(managerObject, 0, new[] {
				Stage("Stage 1", Talks(("Officer", "Incoming rockets! Tap the sky to fire from the nearest silo.")), Wave(basic, 4, 1f, 3f)),
				Stage("Stage 2", null, Wave(basic, 5, 1f, 2.5f), Wave(mega, 1, 6f, 1f)),
			}, Talks(("Officer", "Wake Island holds. Well done!"))),
			Instance(managerObject, 1, new[] {
				Stage("Stage 1", null, Wave(basic, 4, 1f, 2f), Wave(homing, 2, 3f, 3f)),
				Stage("Stage 2", null, Wave(blimp, 1, 1f, 1f), Wave(mini, 3, 2f, 2f)),
				Stage("Stage 3", null, Wave(homing, 3, 1f, 2f), Wave(fast, 3, 2f, 2f)),
			}, null),
			Instance(managerObject, 2, new[] {
				Stage("Stage 1", null, Wave(plane, 2, 1f, 4f), Wave(basic, 3, 2f, 2f)),
				Stage("Stage 2", null, Wave(crate, 3, 1f, 3f), Wave(beam, 2, 2f, 3f), Wave(basic, 2, 3f, 3f)),
				Stage("Stage 3", null, Wave(plane, 2, 1f, 3f), Wave(homing, 3, 2f, 2f)),
			}, null),
			Instance(managerObject, 3, new[] {
				Stage("Stage 1", null, Wave(basic, 5, 1f, 2f), Wave(blimp, 2, 2f, 4f)),
				Stage("Stage 2", Talks(("Villain", "Meet my flagship!")), Wave(bossBlimp.RootObject, 1, 1f, 1f)),
				Stage("Stage 3", null, Wave(boss, 1, 1f, 1f)),
			}, null),
			Instance(managerObject, 4, new[] {
				Stage("Stage 1", null, Wave(strafer, 1, 1f, 1f)),
				Stage("Stage 2", Talks(("Villain", "You will not stop the mothership!")), Wave(cockpit, 1, 1f, 1f)),
			}, Talks(("Officer", "The mothership is down!"))),
		};
	}

	/// <summary>
	/// One wave: Count copies of Prefab, with a first Delay and then Interval between spawns.
	/// </summary>
	private struct LauncherSpec {
		public GameObject Prefab;
		public int Count;
		public float Delay;
		public float Interval;
	}

	private static LauncherSpec Wave(GameObject prefab, int count, float delay, float interval) {
		return new LauncherSpec { Prefab = prefab, Count = count, Delay = delay, Interval = interval };
	}

	/// <summary>
	/// A stage's name, its optional talk lines (speaker, text) and its waves.
	/// </summary>
	private struct StageSpec {
		public string Name;
		public (string, string)[] Talk;
		public LauncherSpec[] Launchers;
	}

	/// <summary>
	/// params lets a stage list any number of waves inline.
	/// </summary>
	private static StageSpec Stage(string name, (string, string)[] talk, params LauncherSpec[] launchers) {
		return new StageSpec { Name = name, Talk = talk, Launchers = launchers };
	}

	/// <summary>
	/// Returns its params array unchanged, so tuples can be written inline as a talk list.
	/// </summary>
	private static (string, string)[] Talks(params (string, string)[] lines) {
		return lines;
	}

	/// <summary>
	/// Builds one level under the level manager: a child named "Level " + (order + 1), one child
	/// per stage in array order, and under each stage one launcher per wave in spec order.
	/// </summary>
	private static LevelInstanceManager Instance(GameObject manager, int order, StageSpec[] stages, (string, string)[] endTalk) {
		GameObject go = new GameObject("Level " + (order + 1));
		go.transform.parent = manager.transform;
		LevelInstanceManager instance = go.AddComponent<LevelInstanceManager>();
		foreach (StageSpec spec in stages) {
			GameObject stageObject = new GameObject(spec.Name);
			stageObject.transform.parent = go.transform;
			stageObject.AddComponent<GameStage>();
			AddTalk(stageObject, spec.Talk);
			foreach (LauncherSpec l in spec.Launchers) {
				// A launcher is named after its prefab, e.g. "Missile Launcher".
				GameObject launcherObject = new GameObject(l.Prefab.name + " Launcher");
				launcherObject.transform.parent = stageObject.transform;
				// Crate prefabs carry SupplyCrate on a child, so GetComponentInChildren is needed
				// to pick the HostageLauncher for them.
				bool crates = l.Prefab.GetComponentInChildren<SupplyCrate>() != null;
				Launcher launcher = crates ? launcherObject.AddComponent<HostageLauncher>() : launcherObject.AddComponent<Launcher>();
				// Each launcher spawns a single prefab.
				launcher.Prefabs = new[] { l.Prefab };
				launcher.Count = l.Count;
				launcher.Delay = l.Delay;
				launcher.Interval = l.Interval;
				SpawnArea(launcher, l.Prefab);
			}
		}
		// The end talk goes on the level object itself and plays after EndTalkDelay 1.
		AddTalk(go, endTalk);
		instance.EndTalkDelay = 1f;
		return instance;
	}

	// Where a launcher puts its objects: missiles and crates over the top edge, blimps from the
	// left (the boss blimp stops in the middle), bosses above the centre. Planes, the strafing boss
	// and homing missiles place themselves.
	private static void SpawnArea(Launcher launcher, GameObject prefab) {
		// Default spawn band: x -22..22, y 36..40, above the camera's top edge at 32, so objects
		// enter from off screen.
		Vector3 min = new Vector3(-22f, 36f, 0f), max = new Vector3(22f, 40f, 0f);
		// This branch must come first: BossBlimp derives from BasicBlimp, so the boss blimp lands
		// here too. The component sits on a child of the root, hence the children search.
		if (prefab.GetComponentInChildren<BasicBlimp>() != null) {
			min = new Vector3(-34f, 20f, 0f);
			max = new Vector3(-34f, 26f, 0f);
			bool boss = prefab.GetComponentInChildren<BossBlimp>() != null;
			// An ordinary blimp spawns at x -34, off the left edge, and heads for x 40 at y
			// 20..26. The boss blimp's target is the single point (0, 20).
			launcher.TargetMin = new Vector3(boss ? 0f : 40f, 20f, 0f);
			launcher.TargetMax = new Vector3(boss ? 0f : 40f, boss ? 20f : 26f, 0f);
		} else if (prefab.GetComponent<Boss>() != null || prefab.GetComponent<Cockpit>() != null) {
			// The boss and mothership spawn at one fixed point, (0, 40, 0). The strafing boss
			// matches neither check and keeps the default band.
			min = max = new Vector3(0f, 40f, 0f);
		} else if (prefab.GetComponentInChildren<SupplyCrate>() != null) {
			// Crates spawn on a line at y 34 and z 2, x -18..18.
			min = new Vector3(-18f, 34f, 2f);
			max = new Vector3(18f, 34f, 2f);
		} else if (prefab.GetComponent<PlaneStrafe>() != null) {
			// Planes get 2 strafe runs with a pause of 2 and keep the default spawn band.
			launcher.StrafeRuns = 2;
			launcher.StrafePause = 2f;
		} else if (prefab.GetComponent<MiniMissile>() != null) {
			// Behind the tap wall, so that a mini missile starts outside it and meets its building first.
			min.z = max.z = 10f;
		} else if (prefab.GetComponent<Beam>() != null) {
			// Beams start on a line at y 30, inside the view just under the top edge.
			min = new Vector3(-20f, 30f, 0f);
			max = new Vector3(20f, 30f, 0f);
		}
		// Every branch ends here, so a launcher always gets SpawnMin and SpawnMax.
		launcher.SpawnMin = min;
		launcher.SpawnMax = max;
	}

	private static void AddTalk(GameObject go, (string, string)[] lines) {
		// A null talk list adds nothing, as for most stages.
		if (lines == null) {
			return;
		}
		// Order counts from 0 per call, so lines on one object play in list order.
		int order = 0;
		foreach ((string speaker, string text) in lines) {
			// Only the exact speaker "Villain" gets TalkVillain; any other speaker gets
			// TalkOfficer.
			Talk talk = speaker == "Villain" ? (Talk)go.AddComponent<TalkVillain>() : go.AddComponent<TalkOfficer>();
			talk.Order = order++;
			talk.Text = text;
			// Every talk built here is marked Skip.
			talk.Skip = true;
		}
	}

	private static GameObject Balloon() {
		// The balloon's component and collider sit on a child, with the root returned as the
		// prefab.
		GameObject root = Host.Prefab("Barrage Balloon");
		GameObject body = Child(root, "Balloon", Vector3.zero);
		body.AddComponent<BarrageBalloon>().PopExplosion = _smallExplosion;
		body.AddComponent<SphereCollider>().radius = 1.5f;
		return root;
	}

	// The money blimp: a slow blimp that pays on its death through MoneyKill, with its tutorial talk.
	private static GameObject MoneyBlimp() {
		// The money blimp has health 3, speed 4 and 500 points, so it also pays 25 through Blimp's
		// twentieth.
		BasicBlimp blimp = Blimp<BasicBlimp>("Money Blimp", 3f, 4f, 500);
		GameObject tutorial = Child(blimp.gameObject, "Money Tutorial", Vector3.zero);
		AddTalk(tutorial, Talks(("Officer", "A money blimp! Shoot it down for extra cash.")));
		// MoneyKill adds 500 and holds the tutorial child whose talk it refers to.
		MoneyKill kill = Child(blimp.gameObject, "Money", Vector3.zero).AddComponent<MoneyKill>();
		kill.Money = 500;
		kill.Tutorial = tutorial;
		return blimp.RootObject;
	}

	// ---- GUI ----

	private static Transform _guiRoot;

	private static void Gui() {
		// Everything in the GUI hangs under this root, which also holds the dfGUIManager and the
		// GameplayGUI that the buttons call.
		GameObject root = new GameObject("GUI");
		_guiRoot = root.transform;
		root.AddComponent<dfGUIManager>();
		GameplayGUI gui = root.AddComponent<GameplayGUI>();

		// The dim sprite is made first under the root, before the panels.
		DimBack dim = Dim(root, gui);

		// Game panel: the HUD during play.
		dfPanel game = Panel(root.transform, "Game Panel");
		gui.GamePanel = game;
		// Positions are in screen pixels on the 1024×768 layout. Points, Nukes and Money stack at
		// x 850, 30 apart.
		gui.Points = Label(game.transform, "Points", "0", 850, 10, 160, 30);
		gui.Nukes = Label(game.transform, "Nukes", "", 850, 40, 160, 30);
		// The money label is shown in the shop and on the win screen too, so it is not under the game panel.
		gui.Money = Label(root.transform, "Money", "$ 0", 850, 70, 160, 30);
		// Fades Money from opacity 1 to 0 over 2, then hides it.
		dfTweenFloat moneyFade = gui.Money.gameObject.AddComponent<dfTweenFloat>();
		Tween(moneyFade, gui.Money, "Opacity", 1f, 0f, 2f);
		Bind(moneyFade, "TweenCompleted", gui.Money, "Hide");
		// The titles fade out on their own once shown: the city and level titles before the first
		// stage title, a stage title as its stage starts.
		gui.CityTitle = Label(game.transform, "City Title", "", 312, 250, 400, 50);
		// The city title waits 3, then fades for 1. The level title below it does the same.
		FadeOut(gui.CityTitle.gameObject.AddComponent<dfTweenFloat>(), gui.CityTitle, 3f, 1f);
		gui.LevelTitle = Label(game.transform, "Level Title", "", 312, 310, 400, 50);
		FadeOut(gui.LevelTitle.gameObject.AddComponent<dfTweenFloat>(), gui.LevelTitle, 3f, 1f);
		gui.StageTitle = Label(game.transform, "Stage Title", "", 412, 370, 200, 40);
		// Hidden from the start, so showing it changes its visibility and starts its 1.25 delay +
		// 0.5 fade.
		gui.StageTitle.Hide();
		dfTweenFloat stageFade = gui.StageTitle.gameObject.AddComponent<dfTweenFloat>();
		FadeOut(stageFade, gui.StageTitle, 1.25f, 0.5f);
		gui.BuffAnnounce = Label(game.transform, "Buff Announce", "", 312, 200, 400, 40);
		// The buff title is a child at (0, 0) of the announce label, so both fade as one.
		gui.BuffAnnounceTitle = Label(gui.BuffAnnounce.transform, "Buff Title", "", 0, 0, 400, 40);
		FadeOut(gui.BuffAnnounce.gameObject.AddComponent<dfTweenFloat>(), gui.BuffAnnounce, 1.25f, 0.5f);
		gui.NoticeTitle = Label(game.transform, "Notice", "", 312, 120, 400, 30);
		// The notice text sits 30 below its title as a child of it.
		gui.NoticeContent = Label(gui.NoticeTitle.transform, "Notice Text", "", 0, 30, 400, 30);
		// The boss bar is centred: (1024 − 400) / 2 = 312.
		gui.BossHealthBar = ProgressBar(game.transform, "Boss Health", 312, 20, 400, 16);

		dfPanel inGame = Panel(game.transform, "In Game");
		gui.InGamePanel = inGame;
		GamePlayInGame inGameScript = inGame.gameObject.AddComponent<GamePlayInGame>();
		Button(inGame.transform, "Pause", "II", 10, 10, 60, 60, gui, "ClickPauseGame");
		// Nuke sits in the bottom-left corner: y 690 + 70 high ends at 760.
		Button(inGame.transform, "Nuke", "Nuke", 10, 690, 70, 70, gui, "FireNuke");
		dfPanel buffs = Panel(inGame.transform, "Buff List");
		// The buff list is a zero-size container placed at (10, 200).
		buffs.RelativePosition = new Vector3(10, 200, 0);
		inGameScript.BuffList = buffs;
		gui.BuffList = BuffList(buffs);
		// Three side buttons stacked at indices 0..2; SideButton derives each one's y from its
		// index.
		SideButton<FlakGun>(inGame.transform, "Flak Guns", "Flak Guns", 0, gui);
		SideButton<Restock>(inGame.transform, "Restock", "Restock", 1, gui);
		SideButton<EmergencyRepair>(inGame.transform, "Emergency Repair", "Repair", 2, gui);

		TalkPanel(root.transform);

		// Pause panel.
		// A pause screen covers the screen, so a tap while paused stops there.
		dfPanel pause = Control<dfPanel>(root.transform, "Pause Panel", 0, 0, 1024, 768);
		gui.PausePanel = pause;
		Label(pause.transform, "Paused", "Paused", 412, 150, 200, 40);
		gui.PauseCityTitle = Label(pause.transform, "Pause City", "", 312, 200, 400, 30);
		gui.PauseLevelTitle = Label(pause.transform, "Pause Level", "", 312, 230, 400, 30);
		gui.PauseStarsExisting = Label(pause.transform, "Pause Stars", "", 412, 260, 200, 30);
		dfLabel record = Label(pause.transform, "Level Record", "Level Record", 312, 290, 400, 30);
		// Value labels are children at x 200 of their captions, so they read as two columns.
		gui.PauseLevelRecordExisting = Label(record.transform, "Level Record Value", "", 200, 0, 200, 30);
		dfLabel total = Label(pause.transform, "Total Score", "Total Score", 312, 320, 400, 30);
		gui.PauseTotalScoreExisting = Label(total.transform, "Total Score Value", "", 200, 0, 200, 30);
		Button(pause.transform, "Resume", "Resume", 412, 400, 200, 50, gui, "ClickResumeGame");
		Button(pause.transform, "Quit", "Quit", 412, 460, 200, 50, gui, "ClickQuitGame");

		WinPanel(root.transform, gui);
		LosePanel(root.transform, gui);
		ShopPanel(root.transform, gui);

		// The pause, win, lose and shop panels are built visible and hidden together here, once
		// all their children exist.
		foreach (dfControl hidden in new dfControl[] { pause, gui.WinPanel, gui.LosePanel, gui.ShopPanel }) {
			hidden.Hide();
		}

		// Rate prompt.
		dfPanel rate = Panel(root.transform, "Rate Panel");
		gui.RatePanel = rate;
		Label(rate.transform, "Rate Text", "Enjoying the game? Rate it!", 312, 300, 400, 40);
		Button(rate.transform, "Rate", "Rate", 362, 360, 140, 50, gui, "RateCompletedYes");
		Button(rate.transform, "Later", "Later", 522, 360, 140, 50, gui, "RateCompletedLater");
		// The rate prompt starts hidden. The loading tip is placed 600 wide at x 212, centred.
		rate.Hide();
		gui.LoadingTip = Label(root.transform, "Loading Tip", "", 212, 700, 600, 30);

		// Bars and popups made at run time.
		gui.HealthBar = ProgressBarPrefab("Health Bar", 40, 6, false);
		// Same as the health bar, plus a "Missiles" counter label child.
		gui.ReloadBar = ProgressBarPrefab("Reload Bar", 40, 6, true);
		GameObject counter = Host.Prefab("Bar Counter");
		// The bar counter is a prefab whose root is a 20×20 label.
		Label(counter, "", 20, 20);
		gui.BarCounter = counter;
		// Two points popups that differ only in text scale, 1 and 1.5.
		gui.PopupPoints = PopupLabel("Popup Points", 1f);
		gui.PopupPointsBig = PopupLabel("Popup Points Big", 1.5f);
		// A money popup is a copy that fades out from when it is shown, then destroys itself.
		GameObject money = Host.Prefab("Popup Money");
		dfLabel moneyLabel = Label(money, "", 120, 30);
		moneyLabel.Hide();
		dfTweenFloat moneyPopupFade = Tween(money.AddComponent<dfTweenFloat>(), moneyLabel, "Opacity", 1f, 0f, 1f);
		moneyPopupFade.StartDelay = 0.5f;
		Bind(moneyLabel, "IsVisibleChanged", moneyPopupFade, "Play");
		Bind(moneyPopupFade, "TweenCompleted", money.AddComponent<DFdestroy>(), "DoDestroy");
		gui.PopupMoney = money;
		// One pooled sprite per fixed value: points 100, 250 and 500, and money 10 and 25.
		gui.PopupPointSprites = new[] { PointsSprite("Points 100", 100), PointsSprite("Points 250", 250), PointsSprite("Points 500", 500) };
		gui.PopupMoneySprites = new[] { PointsSprite("Money 10", 10), PointsSprite("Money 25", 25) };
		List<GameObject> skillShots = new List<GameObject>();
		// One skill-shot popup per PopupTitleType value, in the enum's declared order.
		foreach (PopupTitleType type in Enum.GetValues(typeof(PopupTitleType))) {
			skillShots.Add(SkillShotSprite(type));
		}
		gui.PopupSkillShotSprites = skillShots.ToArray();
		// SkillShot is the first of them, or null if the enum has no values.
		gui.SkillShot = gui.PopupSkillShotSprites.Length > 0 ? gui.PopupSkillShotSprites[0] : null;
	}

	private static DimBack Dim(GameObject root, GameplayGUI gui) {
		// Full-screen dim, non-interactive so taps go through it, and hidden until one of its
		// tweens runs.
		dfSprite sprite = Control<dfSprite>(root.transform, "Dim", 0, 0, 1024, 768);
		sprite.IsInteractive = false;
		sprite.Hide();
		DimBack dim = sprite.gameObject.AddComponent<DimBack>();
		// FadeIn takes opacity from 1 to 0 and FadeOut from 0 to 1, each over 0.5. DimIn and
		// DimOut move between 0 and 0.85 over 0.3.
		dim.FadeIn = Tween(sprite.gameObject.AddComponent<dfTweenFloat>(), sprite, "Opacity", 1f, 0f, 0.5f);
		dim.FadeOut = Tween(sprite.gameObject.AddComponent<dfTweenFloat>(), sprite, "Opacity", 0f, 1f, 0.5f);
		dim.DimIn = Tween(sprite.gameObject.AddComponent<dfTweenFloat>(), sprite, "Opacity", 0f, 0.85f, 0.3f);
		dim.DimOut = Tween(sprite.gameObject.AddComponent<dfTweenFloat>(), sprite, "Opacity", 0.85f, 0f, 0.3f);
		// The sprite hides after FadeIn and DimOut end. After FadeOut it stays up and the GUI gets
		// FadeOutDone; DimOut also calls DimOffDone.
		Bind(dim.FadeIn, "TweenCompleted", dim, "Hide");
		Bind(dim.FadeOut, "TweenCompleted", gui, "FadeOutDone");
		Bind(dim.DimOut, "TweenCompleted", dim, "Hide");
		Bind(dim.DimOut, "TweenCompleted", gui, "DimOffDone");
		return dim;
	}

	private static dfTweenFloat Tween(dfTweenFloat tween, Component target, string member, float from, float to, float length) {
		// The tween drives the named member of the target component from StartValue to EndValue
		// over Length.
		tween.Target = new dfComponentMemberInfo { Component = target, MemberName = member };
		tween.StartValue = from;
		tween.EndValue = to;
		tween.Length = length;
		return tween;
	}

	// Plays when the label is shown and hides it at the end.
	private static void FadeOut(dfTweenFloat tween, dfLabel label, float delay, float length) {
		// Opacity 1 → 0 over length, after delay. Playing on IsVisibleChanged means only a change
		// of visibility starts it.
		Tween(tween, label, "Opacity", 1f, 0f, length).StartDelay = delay;
		Bind(label, "IsVisibleChanged", tween, "Play");
		Bind(tween, "TweenCompleted", label, "Hide");
	}

	private static void WinPanel(Transform root, GameplayGUI gui) {
		// The WinScreen lives on the win panel. Its caption, stars and stat rows are centred on
		// the 1024 width.
		dfPanel panel = Panel(root, "Win Panel");
		gui.WinPanel = panel;
		WinScreen win = panel.gameObject.AddComponent<WinScreen>();
		Label(panel.transform, "Win Title", "Level Complete", 362, 100, 300, 40);
		gui.WinStarsExisting = Label(panel.transform, "Stars Before", "", 412, 150, 200, 30);
		win.Stars = Label(panel.transform, "Stars", "", 412, 190, 200, 40);
		// Each stat is a caption with its value label as a child at x 200; only the value is kept.
		win.Points = Label(Label(panel.transform, "Points", "Points", 312, 250, 200, 30).transform, "Points Value", "", 200, 0, 200, 30);
		win.Accuracy = Label(Label(panel.transform, "Accuracy", "Accuracy", 312, 280, 200, 30).transform, "Accuracy Value", "", 200, 0, 200, 30);
		win.Buildings = Label(Label(panel.transform, "Buildings", "Buildings", 312, 310, 200, 30).transform, "Buildings Value", "", 200, 0, 200, 30);
		// Next Level calls the WinScreen, while Retry and Main Menu call GameplayGUI.
		win.LinkNextLevel = Button(panel.transform, "Next Level", "Next Level", 412, 500, 200, 50, win, "ClickNext");
		win.LinkRetry = Button(panel.transform, "Retry", "Retry", 412, 560, 200, 50, gui, "ClickRetry");
		win.LinkMainMenu = Button(panel.transform, "Main Menu", "Main Menu", 412, 620, 200, 50, gui, "ClickMainMenuLevels");
		win.EnterHighScores = HighscoreEntry(panel.transform);
	}

	private static EnterHighScoresScreen HighscoreEntry(Transform parent) {
		// A zero-size holder with two sub-panels: name entry, and the score list with its Continue
		// button.
		dfPanel holder = Panel(parent, "Highscore Entry");
		EnterHighScoresScreen screen = holder.gameObject.AddComponent<EnterHighScoresScreen>();
		screen.EnterHighscorePanel = Panel(holder.transform, "Enter Highscore");
		screen.NameFieldTitle = Label(screen.EnterHighscorePanel.transform, "Name Title", "Enter Name", 312, 300, 400, 30);
		screen.NameTextbox = NameBox(screen.EnterHighscorePanel.transform, "Name");
		screen.SubmitHighScoreButton = Button(screen.EnterHighscorePanel.transform, "Submit", "Submit", 412, 400, 200, 50, screen, "SubmitHighscore");
		// The submit button also gets a LabelClickable, and the name box below is linked to it.
		screen.SubmitHighScoreButton.gameObject.AddComponent<LabelClickable>();
		screen.NameTextbox.GetComponent<TextboxName>().SubmitLink = screen.SubmitHighScoreButton;
		screen.ShowHighscorePanel = Panel(holder.transform, "Highscores");
		// The scroll list is 500 wide at x 262, centred, and lays out its rows automatically.
		screen.FinalHighScores = Control<dfScrollPanel>(screen.ShowHighscorePanel.transform, "Highscore List", 262, 200, 500, 300);
		screen.FinalHighScores.AutoLayout = true;
		screen.FinalHighScoreMessage = Label(screen.ShowHighscorePanel.transform, "Highscore Message", "", 262, 520, 500, 30);
		Button(screen.ShowHighscorePanel.transform, "Continue", "Continue", 412, 600, 200, 50, screen, "HighscoresDone");
		screen.HighscoreItem = HighscoreRow();
		return screen;
	}

	private static dfTextbox NameBox(Transform parent, string name) {
		// Both name boxes use the same spot and a 3..10 length limit. The hint label sits 40
		// below, inside the box's own hierarchy.
		dfTextbox box = Control<dfTextbox>(parent, name, 312, 340, 400, 40);
		TextboxName check = box.gameObject.AddComponent<TextboxName>();
		check.Hint = Label(box.transform, "Name Hint", "", 0, 40, 400, 20);
		check.MinLength = 3;
		check.MaxLength = 10;
		// Click and TextChanged on the box go to the TextboxName component beside it.
		Bind(box, "Click", check, "OnClick");
		Bind(box, "TextChanged", check, "OnTextChanged");
		return box;
	}

	private static GameObject HighscoreRow() {
		// Row prefab, 30 high. Its columns (0–60, 60–200, 200–360, 360–440, 440–500) fill exactly
		// the 500-wide highscore lists.
		GameObject row = Host.Prefab("Highscore Row");
		dfPanel panel = row.AddComponent<dfPanel>();
		panel.Height = 30;
		HighscoreItem item = row.AddComponent<HighscoreItem>();
		item.Rank = Label(row.transform, "Rank", "", 0, 0, 60, 30);
		item.Score = Label(row.transform, "Score", "", 60, 0, 140, 30);
		item.Name = Label(row.transform, "Player", "", 200, 0, 160, 30);
		item.Stars = Label(row.transform, "Stars", "", 360, 0, 80, 30);
		item.Marker = Label(row.transform, "Marker", "You", 440, 0, 60, 30);
		return row;
	}

	private static void LosePanel(Transform root, GameplayGUI gui) {
		// The lose screen holds three sub-panels: a campaign result, a highscore entry and a final
		// highscore list.
		dfPanel panel = Panel(root, "Lose Panel");
		gui.LosePanel = panel;
		LoseScreen lose = panel.gameObject.AddComponent<LoseScreen>();
		lose.Title = Label(panel.transform, "Lose Title", "Level Lost", 362, 100, 300, 40);
		lose.CampaignLosePanel = Panel(panel.transform, "Campaign Result");
		lose.CompletionScore = Label(lose.CampaignLosePanel.transform, "Completion", "", 412, 200, 200, 30);
		lose.CampaignSalvage = Label(lose.CampaignLosePanel.transform, "Salvage", "", 412, 240, 200, 30);
		lose.EnterHighscorePanel = Panel(panel.transform, "Highscore Result");
		lose.PointTitle = Label(lose.EnterHighscorePanel.transform, "Points Title", "Points", 312, 160, 400, 30);
		lose.PointScore = Label(lose.EnterHighscorePanel.transform, "Points Score", "", 412, 200, 200, 30);
		lose.OldPointTitle = Label(lose.EnterHighscorePanel.transform, "Old Points Title", "Best", 312, 240, 200, 30);
		lose.OldPointScore = Label(lose.EnterHighscorePanel.transform, "Old Points", "", 512, 240, 200, 30);
		// This salvage label belongs to the highscore panel; the campaign one sits in the campaign
		// result panel.
		lose.ChallengeSalvage = Label(lose.EnterHighscorePanel.transform, "Salvage ", "", 412, 270, 200, 30);
		lose.NameFieldTitle = Label(lose.EnterHighscorePanel.transform, "Name Title", "", 312, 300, 400, 30);
		lose.NameTextbox = NameBox(lose.EnterHighscorePanel.transform, "Name");
		lose.LinkSubmit = Button(lose.EnterHighscorePanel.transform, "Submit", "Submit", 412, 400, 200, 50, lose, "SubmitHighscore");
		lose.LinkSubmit.gameObject.AddComponent<LabelClickable>();
		lose.NameTextbox.GetComponent<TextboxName>().SubmitLink = lose.LinkSubmit;
		// The final list mirrors the win screen's: a 500-wide auto-laid-out scroll panel with its
		// own row prefab.
		lose.FinalPanel = Panel(panel.transform, "Final Result");
		lose.FinalHighScores = Control<dfScrollPanel>(lose.FinalPanel.transform, "Highscore List", 262, 200, 500, 300);
		lose.FinalHighScores.AutoLayout = true;
		lose.FinalHighScoreMessage = Label(lose.FinalPanel.transform, "Highscore Message", "", 262, 520, 500, 30);
		lose.HighscoreItem = HighscoreRow();
		// Retry and Main Menu sit directly on the lose panel, outside the three sub-panels.
		lose.LinkRetry = Button(panel.transform, "Retry", "Retry", 412, 560, 200, 50, gui, "ClickRetry");
		lose.LinkMainMenu = Button(panel.transform, "Main Menu", "Main Menu", 412, 620, 200, 50, gui, "ClickMainMenuLevels");
	}

	private static void ShopPanel(Transform root, GameplayGUI gui) {
		// The shop holds the upgrade list, the Continue button, the store item, the row prefab and
		// a hidden popup box.
		dfPanel panel = Panel(root, "Shop Panel");
		gui.ShopPanel = panel;
		UpgradeScreen shop = panel.gameObject.AddComponent<UpgradeScreen>();
		gui.UpgradeLevelTitle = Label(panel.transform, "Shop Level", "", 312, 20, 400, 40);
		// The list is 800 wide at x 112, centred, and 600 tall from y 80.
		shop.UpgradeList = Control<CustomScrollPanel>(panel.transform, "Upgrades", 112, 80, 800, 600);
		shop.UpgradeList.AutoLayout = true;
		Button(panel.transform, "Continue", "Continue", 800, 700, 200, 50, shop, "ClickPlay");

		// The store product (no ads); its price tag is the buy button, and shows the store's price.
		dfPanel iap = Control<dfPanel>(panel.transform, "Remove Ads", 112, 700, 400, 50);
		Label(iap.transform, "Remove Ads Title", "Remove Ads", 0, 0, 200, 50);
		UpgradeIAPItem iapItem = iap.gameObject.AddComponent<UpgradeIAPItem>();
		// AppID is the product id string that the UpgradeIAPItem is given.
		iapItem.AppID = "removeads";
		// The price-tag button starts as "Buy" and calls DoBuy on the item.
		iapItem.PriceTag = Button(iap.transform, "Remove Ads Price", "Buy", 200, 0, 200, 50, iapItem, "DoBuy");

		// A shop row; its buy button is bound to the row's own UpgradeItem, which a copy keeps.
		GameObject row = Host.Prefab("Upgrade");
		// Rows are 60 high: title, level, effect and cost on the top 30, with description and
		// requirement on the bottom 30.
		dfPanel rowPanel = row.AddComponent<dfPanel>();
		rowPanel.Height = 60;
		UpgradeItem item = row.AddComponent<UpgradeItem>();
		item.Title = Label(row.transform, "Upgrade Name", "", 0, 0, 250, 30);
		item.Description = Label(row.transform, "Upgrade Description", "", 0, 30, 400, 30);
		item.Level = Label(row.transform, "Upgrade Level", "", 260, 0, 80, 30);
		item.Effect = Label(row.transform, "Upgrade Effect", "", 350, 0, 200, 30);
		item.Cost = Label(row.transform, "Upgrade Cost", "", 560, 0, 120, 30);
		item.Requirement = Label(row.transform, "Upgrade Requirement", "", 410, 30, 300, 30);
		Button(row.transform, "Buy", "Buy", 700, 0, 100, 50, item, "Buy");
		shop.UpgradeItem = row;

		// The popup box is centred, (1024 − 500) / 2 = 262, and starts hidden.
		dfPanel popup = Control<dfPanel>(panel.transform, "Popup", 262, 250, 500, 250);
		popup.Hide();
		PopupBox box = popup.gameObject.AddComponent<PopupBox>();
		box.Title = Label(popup.transform, "Popup Title", "", 0, 0, 500, 40);
		box.Text = Label(popup.transform, "Popup Text", "", 0, 50, 500, 100);
		Button(popup.transform, "OK", "OK", 100, 180, 120, 50, box, "ClickOK");
		Button(popup.transform, "Cancel", "Cancel", 280, 180, 120, 50, box, "ClickCancel");
	}

	private static void TalkPanel(Transform root) {
		// The talk panel is 800×200 at x 112, centred, in the lower part of the screen.
		dfPanel panel = Control<dfPanel>(root, "Talk", 112, 500, 800, 200);
		GamePlayTalk talk = panel.gameObject.AddComponent<GamePlayTalk>();
		talk.Panel = panel;
		talk.Speaker = Control<dfSprite>(panel.transform, "Speaker", 0, 0, 150, 150);
		// The speaker portrait is not interactive, like the labels.
		talk.Speaker.IsInteractive = false;
		talk.Text = Label(panel.transform, "Talk Text", "", 170, 20, 600, 120);
		talk.ContinueMarker = Label(panel.transform, "Tap To Continue", ">>", 740, 160, 50, 30);
		// A click on the panel goes to ClickTalk.
		Bind(panel, "Click", talk, "ClickTalk");
	}

	private static GameplayBuffList BuffList(dfPanel panel) {
		// Each buff entry prefab is a 200×30 label with a GameplayBuffItem.
		GameplayBuffList list = panel.gameObject.AddComponent<GameplayBuffList>();
		GameObject item = Host.Prefab("Buff");
		Label(item, "", 200, 30);
		item.AddComponent<GameplayBuffItem>();
		list.BuffItemPrefab = item;
		return list;
	}

	private static void SideButton<T>(Transform parent, string name, string text, int index, GameplayGUI gui) where T : ActivatePower {
		// The y is 500 − index × 90: 500, 410 and 320 for indices 0, 1 and 2. Null target and
		// method mean no click binding here; the click goes to the side button below.
		dfLabel button = Button(parent, name, text, 934, 500 - index * 90, 80, 80, null, null);
		T power = button.gameObject.AddComponent<T>();
		// Switched on by its button once play starts, so that Start reads the upgrade bought in the shop.
		power.enabled = false;
		// The side button holds the power and a 10-high cooldown bar along its bottom edge.
		GameplaySideButton side = button.gameObject.AddComponent<GameplaySideButton>();
		side.Power = power;
		side.Progress = ProgressBar(button.transform, "Cooldown", 0, 70, 80, 10);
		Bind(button, "Click", side, "OnClick");
		// Only a FlakGun gets these numbers: 15 duration, 0.5 interval, 5 radius and the shared
		// explosion.
		FlakGun flak = power as FlakGun;
		if (flak != null) {
			flak.Duration = 15f;
			flak.Interval = 0.5f;
			flak.Radius = 5f;
			flak.Explosion = _explosion;
		}
		// Only an EmergencyRepair gets the smoke as its repair effect.
		EmergencyRepair repair = power as EmergencyRepair;
		if (repair != null) {
			repair.RepairEffect = _smoke;
		}
	}

	// ---- GUI helpers ----

	// A container: no area of its own, so taps pass through it to the sky.
	private static dfPanel Panel(Transform parent, string name) {
		return Control<dfPanel>(parent, name, 0, 0, 0, 0);
	}

	private static dfLabel Label(Transform parent, string name, string text, float x, float y, float w, float h) {
		// Unlike buttons, labels are made non-interactive so they never take taps.
		dfLabel label = Control<dfLabel>(parent, name, x, y, w, h);
		label.Text = text;
		label.IsInteractive = false;
		return label;
	}

	private static dfLabel Label(GameObject prefab, string text, float w, float h) {
		// Adds the label to the prefab's own root, with size only and no position.
		dfLabel label = prefab.AddComponent<dfLabel>();
		label.Text = text;
		label.Width = w;
		label.Height = h;
		label.IsInteractive = false;
		return label;
	}

	private static dfLabel Button(Transform parent, string name, string text, float x, float y, float w, float h, Component target, string method) {
		// A button is a dfLabel left interactive. The click binding is added only when a target is
		// given.
		dfLabel button = Control<dfLabel>(parent, name, x, y, w, h);
		button.Text = text;
		if (target != null) {
			Bind(button, "Click", target, method);
		}
		return button;
	}

	private static dfProgressBar ProgressBar(Transform parent, string name, float x, float y, float w, float h) {
		// Progress bars are display-only.
		dfProgressBar bar = Control<dfProgressBar>(parent, name, x, y, w, h);
		bar.IsInteractive = false;
		return bar;
	}

	private static GameObject ProgressBarPrefab(string name, float w, float h, bool counter) {
		// A prefab bar sized w×h; with counter set it also gets a 16×16 "Missiles" label child.
		GameObject go = Host.Prefab(name);
		dfProgressBar bar = go.AddComponent<dfProgressBar>();
		bar.Width = w;
		bar.Height = h;
		bar.IsInteractive = false;
		if (counter) {
			GameObject label = new GameObject("Missiles");
			label.transform.parent = go.transform;
			Label(label, "", 16, 16);
		}
		return go;
	}

	private static GameObject PopupLabel(string name, float scale) {
		// Pooled popup label, 80×24, hidden until used. Its pool entry times out after 1.
		GameObject go = Host.Prefab(name);
		dfLabel label = Label(go, "", 80, 24);
		label.TextScale = scale;
		label.Hide();
		PoolDFObject pool = go.AddComponent<PoolDFObject>();
		pool.RootObject = go;
		pool.DFObject = label;
		pool.TimeOut = 1f;
		return go;
	}

	private static GameObject PointsSprite(string name, int points) {
		// Pooled points sprite with a fixed value that times out after 1.
		GameObject go = Host.Prefab(name);
		go.AddComponent<SpriteRenderer>();
		PoolPointsObject pool = go.AddComponent<PoolPointsObject>();
		pool.RootObject = go;
		pool.Points = points;
		pool.TimeOut = 1f;
		return go;
	}

	private static GameObject SkillShotSprite(PopupTitleType type) {
		// Each skill-shot popup is named after its enum value and times out after 1.5.
		GameObject go = Host.Prefab("Skill Shot " + type);
		PoolPointsTitleObject pool = go.AddComponent<PoolPointsTitleObject>();
		pool.RootObject = go;
		pool.Type = type;
		pool.TimeOut = 1.5f;
		// Empty Points and Title children; only Title gets a sprite renderer.
		pool.Points = new GameObject("Points");
		pool.Points.transform.parent = go.transform;
		pool.Title = new GameObject("Title");
		pool.Title.transform.parent = go.transform;
		pool.Title.AddComponent<SpriteRenderer>();
		return go;
	}
}
