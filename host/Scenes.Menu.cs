using System;
using UnityEngine;
using LORVINEX;

namespace Host {
	// The menus' content: the kaiju select screen, the episode select screen, the globe of the world map with its
	// cities, and in the data scene the fights (_DataFight/_DataFightNN, the second locked until level 3) and the
	// episodes of DataRunMode.
	public static partial class Scenes {
		static void BuildMenu(GameObject ui) {
			UIKaijuSelect ks = ui.transform.Find("UIKaijuSelect").GetComponent<UIKaijuSelect>();
			ks.kaijuName = Obj("KaijuName", ks.gameObject, "UILabel").GetComponent<UILabel>();
			ks.kaijuLevel = Obj("KaijuLevel", ks.gameObject, "UILabel").GetComponent<UILabel>();
			ks.kaijuSprite = Obj("KaijuSprite", ks.gameObject, "UISprite").GetComponent<UISprite>();
			ks.lockedGroup = Obj("LockedGroup", ks.gameObject);
			ks.lockedMessageLevel = Obj("LockedMessage", ks.lockedGroup, "UILabel").GetComponent<UILabel>();
			ks.locksGrid = Obj("Locks", ks.lockedGroup, "UIGrid").GetComponent<UIGrid>();
			ks.keyObject = Obj("Key", ks.lockedGroup, "UISprite", "UIOnOff").GetComponent<UIOnOff>();
			ks.keyObject.gameObject.SetActive(false);
			ks.unlockedGroup = Obj("UnlockedGroup", ks.gameObject);
			ks.lockedButton = Button(ks.gameObject, "LockedButton", "Locked", null, null);
			ks.fightButton = Button(ks.gameObject, "FightButton", "Fight", ks, "OnFightBtn");
			ks.fastUnlockButton = Button(ks.gameObject, "FastUnlockButton", "Unlock", ks, "OnFastUnlock");

			UIEpSelect ep = ui.transform.Find("UIEpSelect").GetComponent<UIEpSelect>();
			Obj("Grid", Obj("EpSelectWindow", ep.gameObject), "UIGrid");
			UILevelSelect ls = Obj("LevelSelectWindow", ep.gameObject, "UILevelSelect").GetComponent<UILevelSelect>();
			ls.heroSpriteObject = Obj("Hero", ls.gameObject, "UIButton", "UISprite");
			ls.heroSpriteObject.GetComponent<UIButton>().onClick.Add(new EventDelegate(ls, "OnCharacterClick"));
			ls.heroLabelObject = Obj("HeroName", ls.gameObject, "UILabel");
			ep.epScrollItem = Engine.BuildAsset(() => {
				GameObject item = new GameObject("Episode");
				Obj("Label", item, "UILabel");
				Obj("Icon", item, "UISprite");
				return item;
			});

			GameObject globe = Obj("SuperV_Globe", null, "Collider", "GlobeController");
			globe.transform.localScale = new Vector3(4, 4, 4);
			GlobeController gc = globe.GetComponent<GlobeController>();
			gc.globeCamera = Obj("GlobeCamera", null, "Camera").GetComponent<Camera>();
			gc.globeCamera.transform.position = new Vector3(0, 0, -10);
			// The cities round the equator, Silver City facing the camera: each city's pivot at the globe's centre and its
			// mesh out on the surface, the way the globe reads the direction it turns to face the camera.
			foreach (WorldCity c in Enum.GetValues(typeof(WorldCity))) {
				if (c == WorldCity.None) continue;
				GameObject city = Obj(c.ToString(), globe, "Collider", "Renderer");
				double a = (c - WorldCity.SilverCity) * Math.PI / 4;
				city.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
				city.renderer.meshBounds = new Bounds(new Vector3(5 * (float)Math.Sin(a), 0, -5 * (float)Math.Cos(a)), Vector3.one);
				typeof(GlobeController).GetField("city" + c).SetValue(gc, city);
			}
			ui.transform.Find("UISettings").GetComponent<UISettings>().globeCont = gc;
		}

		static void BuildMenuData() {
			GameObject fights = Obj("_DataFight", null);
			Fight(fights, "_DataFight00", "Negatron", 0, WorldCity.SilverCity, 0);
			Fight(fights, "_DataFight01", "Triface", 3, WorldCity.Technopolis, 1);
			GameMgr.Instance.GetDataRunMode().infos = new[] {
				new InfoRunMode { name = "Silver City" }, new InfoRunMode { name = "Technopolis" },
			};
		}

		static void Fight(GameObject root, string name, string kaiju, int playerLevel, WorldCity city, int run) {
			DataRobotFight f = Obj(name, root, "DataRobotFight").GetComponent<DataRobotFight>();
			f.kaijuName = kaiju;
			f.info = new InfoKaiju { nameLocalized = kaiju };
			f.playerLevel = playerLevel;
			f.city = city;
			f.dataRunIndex = run;
		}

		// A button with its text; a click runs the handler on the target, as the Inspector wires it.
		static GameObject Button(GameObject parent, string name, string text, MonoBehaviour target, string handler) {
			GameObject b = Obj(name, parent, "UIButton", "UILabel");
			b.GetComponent<UILabel>().text = text;
			if (target != null) b.GetComponent<UIButton>().onClick.Add(new EventDelegate(target, handler));
			return b;
		}
	}
}
