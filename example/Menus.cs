// The scenes intro_message and main_menu, built in code with the objects and fields their scripts read.
using System;
using System.Collections.Generic;
using UnityEngine;
using static Example.Make;

namespace Example
{
	/// <summary>
	/// Intro and Menu each build a scene from nothing and fill the scripts' public fields. Fleet
	/// and YesNo are parts they share, and SetLayer gives a prefab and all its children one layer.
	/// </summary>
	public static class Menus
	{
		/// <summary>
		/// Index i here is airport i everywhere below: Menu's loop of five gives each airport its
		/// title, image, fleet title and SceneData.
		/// </summary>
		public static readonly string[] airports = { "GREEN VALLEY", "PARADISE ISLAND", "ROCKY MOUNTAINS", "SNOWLAKE SKI STATION", "CAPEVILLE CITY" };
		/// <summary>
		/// Per model: name, prefix of its livery product ids, landing type, mesh index and landing
		/// income. Entries are read by position, so the fourth is used only by airport 4's fleet
		/// and by Menu's mesh and logo loop.
		/// </summary>
		static readonly (string model, string id, int landing, int mesh, float income)[] models =
			{ ("ATR42", "atr42_", 0, 0, 40), ("B737", "b737_", 1, 1, 60), ("A330", "a330_", 2, 2, 80), ("B747", "b747_", 3, 3, 120) };
		static readonly (string name, string icao)[] airlines = { ("SKYBLUE", "SKB"), ("SUNAIR", "SUN"), ("NORTHJET", "NJT") };

		/// <summary>An airport's aircraft and liveries: the first livery of each is free (its product id ends in _0).</summary>
		public static SceneData Fleet(GameObject parent, int airport)
		{
			GameObject go = Obj("Fleet" + airport, parent);
			// Airports 0 to 3 get the first three models; airport 4 gets all four.
			for (int m = 0; m < (airport == 4 ? 4 : 3); m++)
			{
				ModelListData model = Obj(models[m].model, go).Add<ModelListData>();
				model.aircraftModel = models[m].model;
				model.landingType = models[m].landing;
				model.meshIndex = models[m].mesh;
				model.incomeLand = models[m].income;
				model.lightMap = Tex("lightmap");
				model.landingMap = Tex("landingmap");
				for (int l = 0; l < airlines.Length; l++)
				{
					AircraftLiveries livery = Obj(airlines[l].name, model.gameObject).Add<AircraftLiveries>();
					// The prefix plus the airline's index: B737 with NORTHJET (index 2) gives
					// b737_2. CompanyCode is that same index, and the same string names the
					// livery's texture.
					livery.productID = models[m].id + l;
					livery.Name = airlines[l].name;
					livery.ICAO = airlines[l].icao;
					livery.CompanyCode = l;
					livery.Icon = Tex(airlines[l].icao);
					livery.Flag = Tex("flag");
					livery.Textures = new[] { new livery { texture = Tex(livery.productID) } };
				}
			}
			return go.Add<SceneData>();
		}

		public static void Intro()
		{
			Camera cam = Cam("Camera", null, new Vector3(0, 0, -10), new Rect(0, 0, 1, 1));
			GameObject root = Obj("Intro");
			IntroMessage intro = root.Add<IntroMessage>();
			intro.thisCamera = cam;
			intro.clickSnd = Snd(root);
			string[] text = { "YOU ARE THE TOWER. TAP TO START", "VOCÊ É A TORRE. TOQUE PARA COMEÇAR", "USTED ES LA TORRE. TOQUE PARA EMPEZAR" };
			// One hidden message per language, in the order of the three texts, each with its own
			// TextMesh child.
			intro.messages = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				intro.messages[i] = Obj("Message" + i, root);
				Text(intro.messages[i], "Text", text[i]);
				intro.messages[i].SetActive(false);
			}
			intro.fadeControl = Fade(root);
			intro.loadingBar = Loading(root);
			// The IAP object is a root of its own, not under Intro.
			intro.IAPObject = Obj("IAP");
			intro.IAPObject.Add<Refunds>();
		}

		public static void Menu()
		{
			GameObject root = Obj("Menu");
			MainMenu menu = root.Add<MainMenu>();
			Camera cam = menu.thisCamera = Cam("MenuCamera", root, new Vector3(0, 100, -10), new Rect(0, 0, 1, 1));
			Camera wcam = menu.windowsCamera = Cam("WindowsCamera", root, new Vector3(1000, 100, -10), new Rect(0, 0, 1, 1));
			// Both page cameras leave out layers 8 and 9, which hold the livery and fleet list
			// fields; only the list cameras below draw those, with masks 1 << 8 and 1 << 9. The
			// menu camera looks at x 0, where the pages sit at y 100; the windows camera looks at
			// x 1000, where the windows, top buttons and title bar are placed.
			cam.cullingMask = wcam.cullingMask = ~(1 << 8 | 1 << 9);
			menu.fadeControl = Fade(root);
			menu.loadingBar = Loading(Obj("Loading", root, 0, 100));
			menu.cashSnd = Snd(root);
			menu.coinsSnd = Snd(root);
			menu.clickSnd = Snd(root);
			GameObject main = Obj("MainPage", root, 0, 100);
			GameObject page = Obj("AircraftPage", root, 0, 100);
			page.SetActive(false);
			Animator transition = Anim(root);
			// Each transition clip swaps the two pages at its start and calls transitionEnd at 0.5
			// s; AircraftPage starts hidden, so MainPage shows first.
			transition.clips["AircraftMenu"] = Clip(0.5f, Ev(0, () => { main.SetActive(false); page.SetActive(true); }), Ev(0.5f, "transitionEnd"));
			transition.clips["MainMenu"] = Clip(0.5f, Ev(0, () => { page.SetActive(false); main.SetActive(true); }), Ev(0.5f, "transitionEnd"));

			var buttons = new List<GameObject>();
			// B makes a MenuButton and appends its object to buttons, so the order of B calls is
			// the order of menu.menuButton. Buttons made with Button directly, like the window and
			// top ones, stay out of it.
			GameObject B(GameObject parent, string name, float x, float y, params string[] text) { GameObject b = Button(parent, name, x, y, text).gameObject; buttons.Add(b); return b; }
			menu.buttonPlay = B(main, "ButtonPlay", 0, -2.2f, "PLAY", "JOGAR", "JUGAR");
			// Shares ButtonPlay's position.
			menu.buttonBuy = B(main, "ButtonBuyAirport", 0, -2.2f, "BUY AIRPORT", "COMPRAR AEROPORTO", "COMPRAR AEROPUERTO");
			B(main, "ButtonPurchase", -7.5f, -5, "COINS", "MOEDAS", "MONEDAS");
			B(main, "ButtonSetup", -4.5f, -5, "SETUP", "OPÇÕES", "OPCIONES");
			B(main, "ButtonAircrafts", 4.5f, -5, "FLEET", "FROTA", "FLOTA");
			// Read from Count just before the B call: after the five main buttons, LeftSelector is
			// 5 and RightSelector 6, and these stay right if buttons are added earlier.
			menu.leftSelectorIndex = buttons.Count;
			// Button copies a single text to all three languages.
			B(main, "LeftSelector", -9, 2, "<");
			menu.rightSelectorIndex = buttons.Count;
			B(main, "RightSelector", 9, 2, ">");
			// Given no text, so Button sets no buttonText or TextMesh on it; its EXIT and BACK
			// texts are separate children, and BACK starts hidden.
			GameObject exitKey = B(root, "ExitKey", 8.5f, 95);
			menu.exitBtn = Text(exitKey, "ExitText", "EXIT").gameObject;
			menu.backBtn = Text(exitKey, "Back", "BACK").gameObject;
			menu.backBtn.SetActive(false);
			menu.aircraftSelectLeft = B(page, "AircraftLeftSelector", -9.5f, 4.5f, "<<");
			menu.aircraftSelectRight = B(page, "AircraftRightSelector", 2.5f, 4.5f, ">>");
			menu.liveryBuy = B(page, "ButtonBuyLivery", -3, -2.4f, "BUY LIVERY", "COMPRAR PINTURA", "COMPRAR LIBREA");
			B(page, "SelectAll", -7.5f, -5, "SELECT ALL", "SELECIONAR TUDO", "SELECCIONAR TODO");
			B(page, "UnselectAll", -4.5f, -5, "NONE", "NENHUM", "NINGUNO");
			menu.menuButton = buttons.ToArray();
			GameObject winButtons = Obj("TopButtons", root, 1000, 100);
			menu.windowsButton = new[] {
				Button(winButtons, "ButtonLeaderboard", -9, 3.5f, "LEADERBOARD", "CLASSIFICAÇÃO", "CLASIFICACIÓN").gameObject,
				Button(winButtons, "ButtonAchievements", -9, 2.5f, "ACHIEVEMENTS", "CONQUISTAS", "LOGROS").gameObject };

			menu.airportTitle = new GameObject[5];
			menu.airportImage = new GameObject[5];
			menu.aircraftTitle = new GameObject[5];
			menu.sceneData = new SceneData[5];
			GameObject fleets = Obj("Fleets", root);
			for (int i = 0; i < 5; i++)
			{
				menu.airportTitle[i] = Text(main, "Airport" + i, airports[i], 0, 5).gameObject;
				menu.airportImage[i] = Obj("Image" + i, main, 0, 3);
				menu.aircraftTitle[i] = Text(page, "Fleet" + i, airports[i] + " FLEET", 0, 5.5f).gameObject;
				menu.sceneData[i] = Fleet(fleets, i);
			}
			menu.airportPriceLabel = Price(main, 0, -1);
			menu.liveryPriceLabel = Price(page, -3, -1.2f);
			GameObject indicator = Obj("LevelIndicator", main, 0, 1.5f);
			// 90 inactive children, Level0 to Level89, where the title bar gets 10.
			Shields(indicator, "Shields", 90);
			menu.levelIndicator = indicator.Add<LevelIndicator>();
			menu.levelIndicator.levelText = Label(indicator, "Level", 0, 0);
			menu.levelIndicator.levelBar = Bar(indicator, 0, -0.5f);
			// Uses the windows camera and sits with the windows at x 1000.
			menu.titleBar = Title(root, wcam, 1000, 105.3f);

			menu.mainMeshes = new GameObject[4];
			menu.aircraftLogos = new GameObject[4];
			for (int m = 0; m < 4; m++)
			{
				// One mesh prefab per entry of models, each with a Renderer holding a single
				// Material; as prefabs they are copied by Instantiate, not shown.
				menu.mainMeshes[m] = Prefab(models[m].model + "Mesh");
				menu.mainMeshes[m].Add<Renderer>().materials = new[] { new Material() };
				menu.aircraftLogos[m] = Text(page, "Logo" + m, models[m].model, 0, 3.8f).gameObject;
			}
			menu.flagObject = Obj("Flag", page, 2, 3);
			menu.flagObject.Add<Renderer>().materials = new[] { new Material() };
			menu.checkOn = Tex("checkOn");
			menu.checkOff = Tex("checkOff");

			GameObject liveries = Obj("LiveryList", page);
			Camera lcam = liveries.Add<Camera>();
			// Viewport rect: 2% from the left, 42% up, 60% wide, 14% high.
			lcam.rect = new Rect(0.02f, 0.42f, 0.6f, 0.14f);
			lcam.cullingMask = 1 << 8;
			menu.liveryListEngine = liveries.Add<HorizontalList3D>();
			menu.liveryListEngine.fieldWidth = 2;
			GameObject field = Prefab("LiveryField");
			Obj("Airline", field).Add<SpriteRenderer>();
			Obj("Coin", field);
			// Called after all children exist, so Airline and Coin also end on layer 8; a child
			// added after this call would not get it.
			SetLayer(field, 8);
			menu.liveryListEngine.dataField = field;

			GameObject fleet = Obj("FleetList", page);
			menu.fleetListEngine = fleet.Add<VerticalList3D>();
			menu.fleetListEngine.thisCamera = Cam("FleetCamera", fleet, Vector3.zero, new Rect(0.66f, 0.15f, 0.33f, 0.7f));
			menu.fleetListEngine.thisCamera.cullingMask = 1 << 9;
			menu.fleetListEngine.checkedItems = true;
			menu.fleetListEngine.fieldHeight = 1.2f;
			field = Prefab("FleetField");
			Obj("Checked", field, -4).Add<SpriteRenderer>();
			Text(field, "Model", string.Empty, -1.5f);
			Text(field, "Livery", string.Empty, 1.5f);
			Obj("Airline", field, 3.5f).Add<SpriteRenderer>();
			Obj("Select", field).SetActive(false);
			SetLayer(field, 9);
			menu.fleetListEngine.dataField = field;

			GameObject windows = Obj("Windows", root, 1000, 100);
			menu.wndSetup = Window<SetupWindow>(windows, "SetupWindow", 0, 0);
			GameObject w = Contents(menu.wndSetup);
			menu.wndSetup.thisCamera = wcam;
			menu.wndSetup.clickSnd = menu.clickSnd;
			menu.wndSetup.menuButton = new[] { Button(w, "Close", 4, -4, "CLOSE", "FECHAR", "CERRAR").gameObject, Button(w, "Reset", -4, -4, "RESET", "REINICIAR", "REINICIAR").gameObject };
			string[] selections = { "Low", "Med", "High", "Subtitles", "Voices", "Volume" };
			menu.wndSetup.menuSelection = new GameObject[6];
			for (int i = 0; i < 6; i++)
			{
				// Six toggles spaced 2.4 apart from x -6, so Volume (i 5) lands at x 6.
				GameObject s = Obj(selections[i], w, -6 + 2.4f * i, 1);
				Box(s, 2.2f, 0.9f);
				MenuSelection sel = s.Add<MenuSelection>();
				string n = selections[i].ToUpper();
				// Only Volume (i 5) reads MUTED and SOUND instead of ON and OFF.
				sel.buttonOn = Text(s, "On", n + (i == 5 ? ": MUTED" : ": ON")).gameObject;
				sel.buttonOff = Text(s, "Off", n + (i == 5 ? ": SOUND" : ": OFF")).gameObject;
				menu.wndSetup.menuSelection[i] = s;
			}
			menu.wndPurchase = Window<PurchaseWindow>(windows, "PurchaseWindow", 0, 0);
			w = Contents(menu.wndPurchase);
			menu.wndPurchase.thisCamera = wcam;
			menu.wndPurchase.neededText = Label(w, "Needed", 0, 4);
			string[] packs = { "1k", "2k", "5k", "10k", "15k", "25k", "50k", "100k" };
			var pb = new List<GameObject>();
			// Eight packs in a 4 by 2 grid. Column i % 4 gives x -6, -3, 0 or 3, and row i / 4
			// gives y 2 or 0, e.g. 10k (i 3) at (3, 2) and 15k (i 4) at (-6, 0). Close is added
			// after, at index 8.
			for (int i = 0; i < packs.Length; i++) pb.Add(Button(w, "Coins" + packs[i], -6 + 3 * (i % 4), 2 - 2 * (i / 4), packs[i] + " COINS", packs[i] + " MOEDAS", packs[i] + " MONEDAS").gameObject);
			pb.Add(Button(w, "Close", 0, -4, "CLOSE", "FECHAR", "CERRAR").gameObject);
			menu.wndPurchase.menuButton = pb.ToArray();
			menu.wndExit = Window<ExitWindow>(windows, "ExitWindow", 0, 0);
			w = Contents(menu.wndExit);
			menu.wndExit.thisCamera = wcam;
			// The exit window gets the menu's own FadeControl, not one of its own.
			menu.wndExit.fadeControl = menu.fadeControl;
			Text(w, "Title", "EXIT UATC?", 0, 2);
			// YesNo puts YES at index 0 and NO at index 1.
			menu.wndExit.menuButton = YesNo(w);
			menu.wndReset = Window<ResetWindow>(windows, "ResetWindow", 0, 0);
			w = Contents(menu.wndReset);
			menu.wndReset.thisCamera = wcam;
			Text(w, "Title", "RESET ALL PROGRESS?", 0, 2);
			menu.wndReset.menuButton = YesNo(w);

			// ExitKey shares the exit window and the page transition Animator with the menu; its
			// only button is the X among the top buttons, seen by the windows camera.
			ExitKey key = Obj("ExitKeyControl", root).Add<ExitKey>();
			key.thisCamera = wcam;
			key.wndExit = menu.wndExit;
			key.transition = transition;
			key.menuButton = new[] { Button(winButtons, "Exit", 9.5f, 5.3f, "X").gameObject };
		}

		public static GameObject[] YesNo(GameObject w)
		{
			return new[] { Button(w, "btnYes", -3, -2, "YES", "SIM", "SÍ").gameObject, Button(w, "btnNo", 3, -2, "NO", "NÃO", "NO").gameObject };
		}

		public static void SetLayer(GameObject go, int layer)
		{
			go.layer = layer;
			// Recurses through every descendant, so a whole prefab ends on one layer, which the
			// list cameras' masks depend on.
			foreach (Transform t in go.transform) SetLayer(t.gameObject, layer);
		}
	}
}
