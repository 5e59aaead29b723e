using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;
using Object = UnityEngine.Object;

/// <summary>
/// The runner's scene, as the engine would load it: the "game" object with the runner and its
/// screens. No scene file is written: the screens' children and their UI parts are made as the
/// scripts look them up, blank; prefabs sit under an inactive holder, as assets do.
/// </summary>
public abstract class RunnerScene : Scene
{
	protected GameObject game;
	protected runner run;
	protected Transform prefabs;
	protected Transform layer;
	HashSet<Transform> screens = new HashSet<Transform>();

	// The parts a screen's child is given when a script asks for them.
	static readonly HashSet<Type> parts = new HashSet<Type> {
		typeof(Text), typeof(Image), typeof(RawImage), typeof(RectTransform), typeof(Canvas), typeof(Camera),
		typeof(AudioSource), typeof(Animation), typeof(Animator), typeof(Renderer), typeof(TextMesh),
		typeof(shop_item), typeof(short_shop_item), typeof(score_slot), typeof(scoreitem), typeof(day_button),
		typeof(units), typeof(life_bar), typeof(circle_bar), typeof(sound_opt_check), typeof(map_quests),
		typeof(floating_button), typeof(collider_button), typeof(spin), typeof(auto_spin), typeof(self_fade),
		typeof(gray_id), typeof(arthur_shop), typeof(hud_crystals), typeof(score_table),
		typeof(canvas_button), typeof(my_animator), typeof(lookat), typeof(hud_coins), typeof(hud_potions),
		typeof(hud_distance), typeof(hud_coins_collected), typeof(hud_generic), typeof(hud_score),
		typeof(hud_shields), typeof(hud_wings), typeof(input),
	};

	protected RunnerScene()
	{
		Host.loading = true;
		// Only the screens, the camera and the game object's own parts are built on demand; what
		// the run makes (the player's model, the track) is not.
		Host.on_missing_child = (t, name) => in_screens(t) ? make(name, t, true).transform : null;
		Host.on_missing_component = (g, type) => g != game && (parts.Contains(type) || (type == typeof(BoxCollider) && in_screens(g.transform))) ? part(g, type) : null;

		prefabs = make("prefabs").transform;
		prefabs.gameObject.SetActive(false);

		// The language pack is read first; the chest screen, the legend, the score table and the
		// tip ready themselves at load, before the runner closes it.
		make("language").AddComponent<language>();
		screen("CHEST").AddComponent<chests_shop>();
		screen("LEGENDA").AddComponent<legenda>();
		make("score_table", screen("SCORES").transform).AddComponent<score_table>();
		make("score_table", screen("RESULTS").transform).AddComponent<score_table>();
		screen("TIP").AddComponent<tip>();
		game = screen("game");
		game.AddComponent<AudioSource>();
		game.AddComponent<input>();
		game.AddComponent<ad_play>();
		game.AddComponent<video_jukebox>();
		run = game.AddComponent<runner>();
		layer = make("game_layer", game.transform).transform;
		make("player", layer).AddComponent<player_run>();
		make("shadow", layer);

		GameObject cam = screen("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<camera_run>();
		make("crystals", cam.transform).AddComponent<hud_crystals>();

		foreach (string s in new[] { "HISCORE", "PAUSE", "ACHIEVEMENTS", "MISSIONS", "STORE", "INTRO", "FRONTEND" })
			screen(s);
		screen("HUD").AddComponent<hud_run>();
		screen("RESURRECT").AddComponent<resurrect>();
		screen("MAP").AddComponent<map>();
		screen("SHOP").AddComponent<shop>();
		screen("DEATH").AddComponent<death>();
		screen("CARDS").AddComponent<cards_shop>();
		screen("COLLECTIBLES").AddComponent<collectibles>();
		GameObject daily_screen = screen("DAILY");
		Transform days = make("canvas_days", daily_screen.transform, true).transform;
		for (int i = 0; i < 5; i++) make("day_" + i, days, true);
		daily_screen.AddComponent<daily>();
		screen("OPTIONS").AddComponent<options>();
		screen("RECORD").AddComponent<new_record>();
		make("GameMusic").AddComponent<AudioSource>();

		GameObject parms = prefab("parameters");
		parms.AddComponent<parameters_run>();
		arthur_shop_items items = parms.AddComponent<arthur_shop_items>();
		run.prefab_parameters = parms.transform;
		GameObject tut = prefab("tutorial");
		make("tut_popup", tut.transform);
		run.prefab_tutorial = tut.transform;
		run.prefab_areas = prefab("areas").transform;
		run.bonus_prefabs.collectibles = new[] { prefab("collectible").AddComponent<arthur_bonus>().transform };
		run.bonus_prefabs.crystals = new[] { prefab("crystal_0").transform, prefab("crystal_1").transform, prefab("crystal_2").transform };

		// One of each: a character with its skin, an armour, a shield, a weapon and an owl, and
		// one area whose track is the map "area_0".
		items.characters = new[] { item<arthur_character>("character", 0) };
		arthur_character chr = items.characters[0].GetComponent<arthur_character>();
		chr.skins = new[] { model("skin") };
		chr.naked = model("naked");
		items.armours = new[] { item<arthur_armour>("armour", 1) };
		items.shields = new[] { item<arthur_shield>("shield", 2) };
		items.weapons = new[] { item<arthur_weapon>("weapon", 3) };
		items.owls = new[] { item<arthur_owl>("owl", 4) };
		items.cards = new[] { prefab("card").AddComponent<arthur_card>().transform };
		area = prefab("area_0").AddComponent<area_descriptor>();
		area.transform.SetParent(run.prefab_areas, false);
		area.patterns.runner_map = prefab("runner_map").transform;
		area.patterns.runner_map.gameObject.AddComponent<napsmap>().map_file = "area_0";
		map map_screen = GameObject.Find("MAP").GetComponent<map>();
		map_screen.prefab_map = prefab("map").transform;
		make("area_0", map_screen.prefab_map).AddComponent<areainfo>().area_prefab = area.transform;
		fill_assets();
	}

	protected area_descriptor area;

	/// <summary>A character model: its bones hold the sword and shield dummies and the wings.</summary>
	Transform model(string name)
	{
		GameObject m = prefab(name);
		m.AddComponent<arthur>();
		m.AddComponent<Animator>();
		Transform bip = make("Bip01", m.transform).transform;
		make("sword_dummy", bip).AddComponent<MeshRenderer>();
		make("shield_dummy", bip).AddComponent<MeshRenderer>();
		make("Wings", bip).AddComponent<SkinnedMeshRenderer>();
		return m.transform;
	}

	/// <summary>A shop item prefab with its store entry "id_N", free.</summary>
	protected Transform item<T>(string name, int id) where T : MonoBehaviour
	{
		T script = prefab(name).AddComponent<T>();
		shop_item_descriptor d = new shop_item_descriptor { sku = "id_" + id, title = name };
		script.GetType().GetField("shop_item").SetValue(script, d);
		return script.transform;
	}

	protected GameObject prefab(string name) { return make(name, prefabs); }

	/// <summary>A finger drags sideways by dx of the screen's width, and up by dy of its height.</summary>
	protected static void drag(float dx, float dy = 0)
	{
		Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		Input.mouse_buttons[0] = true;
		frames(1);
		Input.mousePosition += new Vector3(dx * Screen.width, dy * Screen.height, 0);
		frames(1);
		Input.mouse_buttons[0] = false;
		frames(5);
	}

	Component part(GameObject g, Type type)
	{
		Component c = g.AddComponent(type);
		fill(c, 0);
		// The intro camera's eye and target slots, which the runner fills.
		if (c is lookat) ((lookat)c).eye = ((lookat)c).target = new[] { g.transform };
		return c;
	}

	static object blank(Type t)
	{
		if (t == typeof(Texture2D)) return new Texture2D(1, 1);
		if (t == typeof(Material)) return new Material((Shader)null);
		return t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : null;
	}

	bool in_screens(Transform t) { return screens.Contains(t.root) && !t.IsChildOf(layer); }

	GameObject screen(string name)
	{
		GameObject g = make(name);
		screens.Add(g.transform);
		return g;
	}

	/// <summary>
	/// What the designer sets on the scene's scripts: each prefab, clip and picture field left
	/// empty gets a blank one (the runner's boss is the run's own, not a prefab).
	/// </summary>
	protected void fill_assets()
	{
		List<Transform> roots = new List<Transform>(screens);
		roots.Add(prefabs);
		foreach (Transform r in roots)
			foreach (MonoBehaviour m in r.GetComponentsInChildren<MonoBehaviour>(true)) fill(m, 0);
	}

	void fill(object o, int depth)
	{
		foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			object v = f.GetValue(o);
			Type t = f.FieldType;
			if (v != null && t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && depth < 2) fill(v, depth + 1);
			// Art lists get eight blank pictures or clips.
			if (v is Array && ((Array)v).Length == 0 && typeof(Object).IsAssignableFrom(t.GetElementType()) && !typeof(Component).IsAssignableFrom(t.GetElementType()))
			{
				Array a = Array.CreateInstance(t.GetElementType(), 8);
				for (int i = 0; i < 8; i++) a.SetValue(blank(t.GetElementType()), i);
				f.SetValue(o, a);
			}
			if (v != null || f.Name == "boss") continue;
			if (t == typeof(Transform)) f.SetValue(o, prefab(f.Name).transform);
			else if (t == typeof(GameObject)) f.SetValue(o, prefab(f.Name));
			else if (t == typeof(Texture2D) || t == typeof(Material)) f.SetValue(o, blank(t));
			else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
				f.SetValue(o, make(f.Name, o is Component ? ((Component)o).transform : prefabs).AddComponent(t));
			else if (typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
				f.SetValue(o, Activator.CreateInstance(t));
		}
	}
}
