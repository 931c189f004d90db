/*
 * The scenes and prefabs of the example host, built in code with the least that each script needs.
 * The world is laid out in the pixels of a 1024x768 screen, the camera at its centre, and its tk2d
 * camera fits that native resolution into the screen. Scene 0 is the start (GameController,
 * Camera, ObjectLimit); scenes 1 to 24 are the levels, each adding in turn one of the game's other
 * parts to the snail, its objects to place, a star and the hazard.
 */
using System;
using UnityEngine;

public static class Scenes
{
	private const int _numLevels = 25;

	public static void Register()
	{
		Host.AddScene(Start);
		for (int i = 1; i < _numLevels; i++)
		{
			int _level = i;
			Host.AddScene(() => Level(_level));
		}
		Host.AddPrefab("sprites/bubbles/IdeaBubble", Bubble);
		Host.AddPrefab("sprites/bubbles/SpeechBubble", Bubble);
		Host.AddPrefab("bomb/Explosion", Explosion);
	}

	private static GameObject Make(string _name, float _x, float _y, Transform _parent = null)
	{
		GameObject _o = new GameObject(_name);
		_o.transform.parent = _parent;
		_o.transform.position = new Vector3(_x, _y, 0);
		return _o;
	}

	// A tk2d sprite of the given size; animated when it plays a clip.
	private static GameObject Sprite(string _name, float _x, float _y, float _w, float _h, Transform _parent = null, bool _animated = false)
	{
		GameObject _o = Make(_name, _x, _y, _parent);
		_o.AddComponent<MeshFilter>();
		_o.AddComponent<MeshRenderer>().size = new Vector3(_w, _h, 0);
		if (_animated)
			_o.AddComponent<tk2dAnimatedSprite>();
		else
			_o.AddComponent<tk2dSprite>();
		return _o;
	}

	private static GameObject Body(GameObject _o, bool _kinematic)
	{
		_o.AddComponent<Rigidbody>().isKinematic = _kinematic;
		_o.AddComponent<BoxCollider>();
		return _o;
	}

	private static void Common()
	{
		GameObject _camera = Make("Camera", 512, 384);
		_camera.transform.position = new Vector3(512, 384, -10);
		_camera.tag = "MainCamera";
		_camera.AddComponent<Camera>();
		tk2dCamera _tk2d = _camera.AddComponent<tk2dCamera>();
		_tk2d.nativeResolutionWidth = 1024;
		_tk2d.nativeResolutionHeight = 768;
		_tk2d.resolutionOverride = new[] { new tk2dCameraResolutionOverride { autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitVisible } };
		Make("ObjectLimit", 512, 618);
	}

	private static void Start()
	{
		Make("GameController", 0, 0).AddComponent<GameController>();
		Common();
	}

	private static void Level(int _level)
	{
		Common();
		GameObject.Find("Camera").AddComponent<Scene>();
		GameObject.Find("ObjectLimit").AddComponent<ShowTransforms>();

		GameObject _snail = Body(Sprite("Snail", 512, 250, 80, 60), false);
		Sprite("EyeLid", 530, 270, 20, 10, _snail.transform, true);
		GameObject _pivot = Make("EyePivot", 530, 275, _snail.transform);
		Sprite("EyeLeft", 525, 275, 8, 8, _pivot.transform);
		Sprite("EyeRight", 535, 275, 8, 8, _pivot.transform);
		Sprite("DeadInside", 512, 250, 80, 60, _snail.transform);
		foreach (string _anim in new[] { "DeadOutside", "Hiding", "Fearing", "Unhiding", "Talking" })
			Sprite(_anim, 512, 250, 80, 60, _snail.transform, true);
		GameObject _skull = Make("Skull", 512, 300, _snail.transform);
		_skull.AddComponent<ParticleSystem>();
		_skull.SetActive(false);

		int _feature = (_level - 1) % 8;
		Body(Sprite("Draggable1", 150, 700, 100, 40), true);
		Body(Sprite("Draggable2", 150, 700, 120, 30), true);
		if (_feature == 3)
		{
			GameObject _bomb = Body(Sprite("DraggableBomb", 150, 700, 50, 50, null, true), true);
			_bomb.AddComponent<Bomb>();
		}

		GameObject _star = Sprite("Star", 700, 450, 40, 40);
		_star.AddComponent<SphereCollider>().isTrigger = true;
		_star.AddComponent<Star>();
		Make("StarExplosion", 700, 450, _star.transform).AddComponent<ParticleSystem>();

		if (_feature == 1)
			Body(Sprite("DeadlySun", 100, 600, 90, 90), true).AddComponent<DeadlySun>();
		else
			Body(Sprite("DeadlyStone", 300, 700, 40, 40), true).AddComponent<InstantiateDeadlyObjects>()._fallForce = new Vector3(0, -10000, 0);

		if (_feature == 2)
		{
			GameObject _cloud = Sprite("StormCloud", 100, 650, 160, 80);
			_cloud.AddComponent<StormCloud>();
			for (int i = 0; i < 3; i++)
			{
				GameObject _drop = Body(Sprite("DeadlyObjectDrop" + i, 60 + 40 * i, 600, 10, 20, _cloud.transform), false);
				_drop.AddComponent<ConstantForce>().force = new Vector3(0, -5000, 0);
			}
		}
		else if (_feature == 4)
		{
			GameObject _bottle = Body(Sprite("SiphonBottle", 800, 200, 40, 100), false);
			_bottle.AddComponent<SiphonBottle>();
			Make("GasLeak", 800, 250, _bottle.transform).AddComponent<ParticleSystem>().duration = 1;
			GameObject _head = Make("Head", 800, 250, _bottle.transform);
			_head.AddComponent<SphereCollider>().isTrigger = true;
			_head.AddComponent<SiphonBottleCollision>();
		}
		else if (_feature == 5)
		{
			Platform _platform = Body(Sprite("Platform", 512, 150, 200, 20), true).AddComponent<Platform>();
			_platform._horizontal = true;
			_platform._vertical = false;
			_platform._distance = 100;
		}
		else if (_feature == 6)
		{
			GameObject _food = Body(Sprite("Food", 700, 250, 60, 60), true);
			_food.AddComponent<Food>()._foodForce = 500;
			GameObject _center = Make("Center", 700, 250, _food.transform);
			for (int i = 0; i < 2; i++)
			{
				FoodSmell _smell = Sprite("Smell" + i, 700, 250, 200, 50, _center.transform).AddComponent<FoodSmell>();
				_smell._direction = i == 0 ? -1 : 1;
				_smell.transform.localScale = new Vector3(i == 0 ? -3 : 3, 1, 1);
			}
		}
		else if (_feature == 7)
		{
			Body(Sprite("Rock", 900, 150, 80, 80), true).AddComponent<DeadlyObjectSound>();
			Sprite("Spinner", 950, 500, 40, 40).AddComponent<tk2dDemoButtonController>();
			Make("Reloader", 0, 0).AddComponent<tk2dDemoReloadController>();
			GameObject _dust = Sprite("Dust", 400, 100, 30, 30);
			_dust.AddComponent<CFX_AutodestructWhenNoChildren>();
			GameObject _cloud = Make("DustCloud", 400, 100, _dust.transform);
			_cloud.AddComponent<ParticleSystem>();
			_cloud.AddComponent<CFX_AutoDestructShuriken>();
			Sprite("Windmill", 950, 600, 60, 60).AddComponent<CFX_AutoRotate>().rotation = new Vector3(0, 0, 90);
		}
	}

	private static void Bubble(GameObject _bubble)
	{
		_bubble.AddComponent<MeshFilter>();
		_bubble.AddComponent<MeshRenderer>().size = new Vector3(120, 80, 0);
		_bubble.AddComponent<tk2dSprite>();
		GameObject _text = new GameObject("Text");
		_text.transform.parent = _bubble.transform;
		_text.AddComponent<MeshRenderer>();
		_text.AddComponent<TextMesh>();
	}

	// The root plays after one frame (CFX_ShurikenThreadFix) and is put away once it has played
	// (CFX_AutoDestructShuriken); its sparks keep their particles flat (Particles2D).
	private static void Explosion(GameObject _explosion)
	{
		_explosion.AddComponent<MeshRenderer>().size = new Vector3(100, 100, 0);
		_explosion.AddComponent<ParticleSystem>().duration = 1;
		_explosion.AddComponent<CFX_ShurikenThreadFix>();
		_explosion.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
		GameObject _sparks = new GameObject("Sparks");
		_sparks.transform.parent = _explosion.transform;
		_sparks.AddComponent<ParticleSystem>().duration = 1;
		_sparks.AddComponent<Particles2D>();
	}
}
