/*
 * The scenes and prefabs of the example host, built in code with the least that each script needs.
 * The world is laid out in the units of the game's 2048x1536 layout reference (GUISprite), the
 * camera at its centre, and its tk2d camera fits that native resolution into the screen. Scene 0
 * is the start (GameController, Camera, ObjectLimit); scenes 1 to 24 are the levels, each adding
 * in turn one of the game's other parts to the snail, its objects to place, a star and the hazard.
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
		GameObject _camera = Make("Camera", 1024, 768);
		_camera.transform.position = new Vector3(1024, 768, -10);
		_camera.tag = "MainCamera";
		_camera.AddComponent<Camera>();
		tk2dCamera _tk2d = _camera.AddComponent<tk2dCamera>();
		_tk2d.nativeResolutionWidth = 2048;
		_tk2d.nativeResolutionHeight = 1536;
		_tk2d.resolutionOverride = new[] { new tk2dCameraResolutionOverride { autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitVisible } };
		Make("ObjectLimit", 1024, 1236);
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

		GameObject _snail = Body(Sprite("Snail", 1024, 500, 160, 120), false);
		Sprite("EyeLid", 1060, 540, 40, 20, _snail.transform, true);
		GameObject _pivot = Make("EyePivot", 1060, 550, _snail.transform);
		Sprite("EyeLeft", 1050, 550, 16, 16, _pivot.transform);
		Sprite("EyeRight", 1070, 550, 16, 16, _pivot.transform);
		Sprite("DeadInside", 1024, 500, 160, 120, _snail.transform);
		foreach (string _anim in new[] { "DeadOutside", "Hiding", "Fearing", "Unhiding", "Talking" })
			Sprite(_anim, 1024, 500, 160, 120, _snail.transform, true);
		GameObject _skull = Make("Skull", 1024, 600, _snail.transform);
		_skull.AddComponent<ParticleSystem>();
		_skull.SetActive(false);

		int _feature = (_level - 1) % 8;
		Body(Sprite("Draggable1", 300, 1400, 200, 80), true);
		Body(Sprite("Draggable2", 300, 1400, 240, 60), true);
		if (_feature == 3)
		{
			GameObject _bomb = Body(Sprite("DraggableBomb", 300, 1400, 100, 100, null, true), true);
			_bomb.AddComponent<Bomb>();
		}

		GameObject _star = Sprite("Star", 1400, 900, 80, 80);
		_star.AddComponent<SphereCollider>().isTrigger = true;
		_star.AddComponent<Star>();
		Make("StarExplosion", 1400, 900, _star.transform).AddComponent<ParticleSystem>();

		if (_feature == 1)
			Body(Sprite("DeadlySun", 200, 1200, 180, 180), true).AddComponent<DeadlySun>();
		else
			Body(Sprite("DeadlyStone", 600, 1400, 80, 80), true).AddComponent<InstantiateDeadlyObjects>()._fallForce = new Vector3(0, -20000, 0);

		if (_feature == 2)
		{
			GameObject _cloud = Sprite("StormCloud", 200, 1300, 320, 160);
			_cloud.AddComponent<StormCloud>();
			for (int i = 0; i < 3; i++)
			{
				GameObject _drop = Body(Sprite("DeadlyObjectDrop" + i, 120 + 80 * i, 1200, 20, 40, _cloud.transform), false);
				_drop.AddComponent<ConstantForce>().force = new Vector3(0, -10000, 0);
			}
		}
		else if (_feature == 4)
		{
			GameObject _bottle = Body(Sprite("SiphonBottle", 1600, 400, 80, 200), false);
			_bottle.AddComponent<SiphonBottle>();
			Make("GasLeak", 1600, 500, _bottle.transform).AddComponent<ParticleSystem>().duration = 1;
			GameObject _head = Make("Head", 1600, 500, _bottle.transform);
			_head.AddComponent<SphereCollider>().isTrigger = true;
			_head.AddComponent<SiphonBottleCollision>();
		}
		else if (_feature == 5)
		{
			Platform _platform = Body(Sprite("Platform", 1024, 300, 400, 40), true).AddComponent<Platform>();
			_platform._horizontal = true;
			_platform._vertical = false;
			_platform._distance = 200;
		}
		else if (_feature == 6)
		{
			GameObject _food = Body(Sprite("Food", 1400, 500, 120, 120), true);
			_food.AddComponent<Food>()._foodForce = 1000;
			GameObject _center = Make("Center", 1400, 500, _food.transform);
			for (int i = 0; i < 2; i++)
			{
				FoodSmell _smell = Sprite("Smell" + i, 1400, 500, 400, 100, _center.transform).AddComponent<FoodSmell>();
				_smell._direction = i == 0 ? -1 : 1;
				_smell.transform.localScale = new Vector3(i == 0 ? -3 : 3, 1, 1);
			}
		}
		else if (_feature == 7)
		{
			Body(Sprite("Rock", 1800, 300, 160, 160), true).AddComponent<DeadlyObjectSound>();
			Sprite("Spinner", 1900, 1000, 80, 80).AddComponent<tk2dDemoButtonController>();
			Make("Reloader", 0, 0).AddComponent<tk2dDemoReloadController>();
			GameObject _dust = Sprite("Dust", 800, 200, 60, 60);
			_dust.AddComponent<CFX_AutodestructWhenNoChildren>();
			GameObject _cloud = Make("DustCloud", 800, 200, _dust.transform);
			_cloud.AddComponent<ParticleSystem>();
			_cloud.AddComponent<CFX_AutoDestructShuriken>();
			Sprite("Windmill", 1900, 1200, 120, 120).AddComponent<CFX_AutoRotate>().rotation = new Vector3(0, 0, 90);
		}
	}

	private static void Bubble(GameObject _bubble)
	{
		_bubble.AddComponent<MeshFilter>();
		_bubble.AddComponent<MeshRenderer>().size = new Vector3(240, 160, 0);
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
		_explosion.AddComponent<MeshRenderer>().size = new Vector3(200, 200, 0);
		_explosion.AddComponent<ParticleSystem>().duration = 1;
		_explosion.AddComponent<CFX_ShurikenThreadFix>();
		_explosion.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
		GameObject _sparks = new GameObject("Sparks");
		_sparks.transform.parent = _explosion.transform;
		_sparks.AddComponent<ParticleSystem>().duration = 1;
		_sparks.AddComponent<Particles2D>();
	}
}
