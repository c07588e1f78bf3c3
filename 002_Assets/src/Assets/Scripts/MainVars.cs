/*
 * Keeps the game's shared state in static fields and persists it locally, in the cloud and in the
 * store inventory. readVars creates the per-airport LevelData entries, migrates an older save
 * file, reads the current binary save and PlayerPrefs settings, then starts cloud services and the
 * store. saveVars writes progress records wrapped in random padding, plus the PlayerPrefs
 * settings. Cloud sync reads a shifted text record through readStringData, keeps whichever
 * progress is higher, saves locally and then writes back through cloudSave. Store helpers wrap
 * Soomla inventory calls, and every caught exception goes to cashError, which quits the
 * application.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

[Serializable]
public class MainVars : MonoBehaviour
{
	[NonSerialized]
	public static bool started;

	[NonSerialized]
	public static LevelData[] AirportData = new LevelData[5];

	[NonSerialized]
	public static int lngCode;

	[NonSerialized]
	public static int CurrentAirport;

	[NonSerialized]
	public static int SavedAirport;

	[NonSerialized]
	public static float masterVolume = 1f;

	[NonSerialized]
	public static int graphicQuality = 1;

	[NonSerialized]
	public static bool pilotVoices = true;

	[NonSerialized]
	public static bool pilotSubtitles = true;

	[NonSerialized]
	public static bool InputLocked;

	[NonSerialized]
	public static bool WindowLocked;

	[NonSerialized]
	public static bool GamePaused;

	[NonSerialized]
	public static float refunds;

	[NonSerialized]
	public static bool useCloud = true;

	[NonSerialized]
	public static int CurrentPage;

	[NonSerialized]
	public static IAchievement[] AchievementList;

	[NonSerialized]
	public static bool GameCenterStart;

	[NonSerialized]
	private static bool isBeta;

	[NonSerialized]
	private static bool GC_isLogging;

	/// <summary>
	/// Which screen to open once a pending login succeeds: 1 is the leaderboard, 2 the
	/// achievements, and any other value opens nothing.
	/// </summary>
	[NonSerialized]
	private static int GC_PostFunc;

	[NonSerialized]
	private static string[] GC_Leaderboards = new string[5];

	/// <summary>
	/// After each airport's progress is reset, the local file is rewritten and a cloud save is
	/// started, so the cloud copy also carries the reset values.
	/// </summary>
	public static void dataReset()
	{
		for (int i = 0; i < AirportData.Length; i++)
		{
			AirportData[i].DataReset();
		}
		saveVars();
		cloudSave();
	}

	public static void readVars()
	{
		// Any other language leaves lngCode unchanged, which is 0 at startup, so English text is
		// used.
		if (Application.systemLanguage == SystemLanguage.Portuguese)
		{
			lngCode = 1;
		}
		if (Application.systemLanguage == SystemLanguage.Spanish)
		{
			lngCode = 2;
		}
		// The entries must exist before readOldVersion and the file parse below write into them.
		for (int i = 0; i < AirportData.Length; i++)
		{
			AirportData[i] = new LevelData();
		}
		// If the older file exists, readOldVersion loads it, deletes it and calls saveVars, so the
		// current file read next already holds the migrated values.
		bool hadOldVersion = readOldVersion();
		string tFile = "1A20D0C8D1EF000";
		bool fileFound = false;
		if (checkFile(tFile))
		{
			BinaryFile binaryFile = new BinaryFile(tFile);
			int count = 0;
			int fillerByte = 0;
			int index = 0;
			fileFound = true;
			if (binaryFile.fileOk())
			{
				// Layout mirrors saveVars: a DWord padding length and that many padding bytes, a
				// Word version, a DWord record count, then per record a Word size and five Words,
				// one marker byte and the saved airport Word; the trailing padding is never read.
				count = (int)binaryFile.readDWord();
				index = 0;
				while (index < count)
				{
					fillerByte = binaryFile.readByte();
					index++;
				}
				int version = binaryFile.readWord();
				count = (int)binaryFile.readDWord();
				index = 0;
				while (index < count)
				{
					// The size Word is read, but the five fields are always read in fixed order,
					// whatever its value.
					int recordSize = binaryFile.readWord();
					AirportData[index].CurrentLevel = binaryFile.readWord();
					AirportData[index].TotalAircrafts = binaryFile.readWord();
					AirportData[index].LevelAircrafts = binaryFile.readWord();
					AirportData[index].CurrentMissed = binaryFile.readWord();
					AirportData[index].TotalNoMissed = binaryFile.readWord();
					AirportData[index].Clear();
					index++;
				}
				fillerByte = binaryFile.readByte();
				SavedAirport = binaryFile.readWord();
				CurrentAirport = SavedAirport;
			}
			binaryFile.Close();
		}
		// Settings live in PlayerPrefs apart from the binary file; a missing key keeps the field's
		// initializer value.
		if (PlayerPrefs.HasKey("quality"))
		{
			graphicQuality = PlayerPrefs.GetInt("quality");
		}
		if (PlayerPrefs.HasKey("pilotvoice"))
		{
			pilotVoices = PlayerPrefs.GetInt("pilotvoice") == 1;
		}
		if (PlayerPrefs.HasKey("pilotsubtitle"))
		{
			pilotSubtitles = PlayerPrefs.GetInt("pilotsubtitle") == 1;
		}
		if (PlayerPrefs.HasKey("refund"))
		{
			refunds = PlayerPrefs.GetFloat("refund");
		}
		if (PlayerPrefs.HasKey("mastervolume"))
		{
			masterVolume = PlayerPrefs.GetFloat("mastervolume");
		}
		// Weather keys carry the airport index as a suffix, so index 3 uses "weatherstate3",
		// "weatherlights3" and "weathertime3".
		for (int j = 0; j < AirportData.Length; j++)
		{
			if (PlayerPrefs.HasKey("weatherstate" + j.ToString("0")))
			{
				AirportData[j].weatherState = PlayerPrefs.GetInt("weatherstate" + j.ToString("0"));
			}
			if (PlayerPrefs.HasKey("weatherlights" + j.ToString("0")))
			{
				AirportData[j].weatherLights = PlayerPrefs.GetInt("weatherlights" + j.ToString("0"));
			}
			if (PlayerPrefs.HasKey("weathertime" + j.ToString("0")))
			{
				AirportData[j].weatherTime = PlayerPrefs.GetFloat("weathertime" + j.ToString("0"));
			}
		}
		// started must be true before the store and cloud helpers do anything; getCash, getPrice,
		// isOwn and cloudLogin return defaults or do nothing while it is false.
		started = true;
		GC_Leaderboards[0] = "LEADERBOARD_ID_0";
		GC_Leaderboards[1] = "LEADERBOARD_ID_1";
		GC_Leaderboards[2] = "LEADERBOARD_ID_2";
		GC_Leaderboards[3] = "LEADERBOARD_ID_3";
		GC_Leaderboards[4] = "LEADERBOARD_ID_4";
		cloudStart();
		storeOpen();
		// When an old file was migrated, the combined state is written once more.
		if (hadOldVersion)
		{
			saveVars();
		}
	}

	public static void saveVars()
	{
		string tFile = "1A20D0C8D1EF000";
		int fillerByte = 0;
		int i = 0;
		// The file is deleted and rewritten whole rather than updated in place.
		deleteFile(tFile);
		BinaryFile binaryFile = new BinaryFile(tFile);
		if (binaryFile.fileOk())
		{
			// Padding is 1024 bytes, each drawn from 3 to 125 because the integer Range excludes
			// its maximum; the version is 0, each record starts with a size of 5, and a marker
			// byte from 130 to 249 comes before SavedAirport.
			binaryFile.writeDWord(1024L);
			for (i = 0; i < 1024; i++)
			{
				fillerByte = UnityEngine.Random.Range(3, 126);
				binaryFile.writeByte((byte)fillerByte);
			}
			binaryFile.writeWord(0);
			binaryFile.writeDWord(AirportData.Length);
			for (i = 0; i < AirportData.Length; i++)
			{
				binaryFile.writeWord(5);
				binaryFile.writeWord(AirportData[i].CurrentLevel);
				binaryFile.writeWord(AirportData[i].TotalAircrafts);
				binaryFile.writeWord(AirportData[i].LevelAircrafts);
				binaryFile.writeWord(AirportData[i].CurrentMissed);
				binaryFile.writeWord(AirportData[i].TotalNoMissed);
			}
			binaryFile.writeByte((byte)UnityEngine.Random.Range(130, 250));
			binaryFile.writeWord(SavedAirport);
			// A second block of 1024 padding bytes follows the data, and readVars stops before
			// reaching it.
			for (i = 0; i < 1024; i++)
			{
				fillerByte = UnityEngine.Random.Range(3, 126);
				binaryFile.writeByte((byte)fillerByte);
			}
		}
		binaryFile.Close();
		// PlayerPrefs has no bool type, so the flags are stored as 1 or 0, and readVars compares
		// them against 1.
		PlayerPrefs.SetInt("quality", graphicQuality);
		if (pilotVoices)
		{
			PlayerPrefs.SetInt("pilotvoice", 1);
		}
		else
		{
			PlayerPrefs.SetInt("pilotvoice", 0);
		}
		if (pilotSubtitles)
		{
			PlayerPrefs.SetInt("pilotsubtitle", 1);
		}
		else
		{
			PlayerPrefs.SetInt("pilotsubtitle", 0);
		}
		PlayerPrefs.SetFloat("refund", refunds);
		PlayerPrefs.SetFloat("mastervolume", masterVolume);
		for (i = 0; i < AirportData.Length; i++)
		{
			PlayerPrefs.SetInt("weatherstate" + i.ToString("0"), AirportData[i].weatherState);
			PlayerPrefs.SetInt("weatherlights" + i.ToString("0"), AirportData[i].weatherLights);
			PlayerPrefs.SetFloat("weathertime" + i.ToString("0"), AirportData[i].weatherTime);
		}
	}

	/// <summary>
	/// Builds the cloud record as fields that each end with ";": version "0", the airport count,
	/// then per airport a "5" and five progress values, then getProducts' count and IDs, and shifts
	/// the whole text with encryptString. An airport at level 3 with totals 120 and 15 and missed
	/// counts 2 and 40 adds "5;3;120;15;2;40;".
	/// </summary>
	private static string setStringData()
	{
		int index = 0;
		string data = "0;";
		float airportCount = AirportData.Length;
		data = data + airportCount.ToString("0") + ";";
		index = 0;
		while (index < AirportData.Length)
		{
			data = data + "5" + ";";
			data = data + AirportData[index].CurrentLevel.ToString("0") + ";";
			data = data + AirportData[index].TotalAircrafts.ToString("0") + ";";
			data = data + AirportData[index].LevelAircrafts.ToString("0") + ";";
			data = data + AirportData[index].CurrentMissed.ToString("0") + ";";
			data = data + AirportData[index].TotalNoMissed.ToString("0") + ";";
			index++;
		}
		data += getProducts();
		data = encryptString(data);
		return data;
	}

	/// <summary>
	/// Reverses setStringData and merges it: each airport takes cloud values only where they show
	/// more progress, then every listed product not yet owned is granted. A record with fewer than
	/// eleven fields, such as an empty one, leaves the state untouched.
	/// </summary>
	private static void readStringData(string tData)
	{
		string decrypted = decryptString(tData);
		List<string> values = getParams(decrypted, ";");
		if (values.Count > 10)
		{
			// Field 0 is the version, so the airport count sits at position 1.
			int position = 1;
			int recordSize = 0;
			int version = int.Parse(values[0]);
			int count = int.Parse(values[position]);
			position++;
			for (int i = 0; i < count; i++)
			{
				// After the size field is consumed, position points at the first of the five
				// values, and adding recordSize moves it to the next record's size field.
				recordSize = int.Parse(values[position]);
				position++;
				int level = int.Parse(values[position + 0]);
				int totalAircrafts = int.Parse(values[position + 1]);
				int levelAircrafts = int.Parse(values[position + 2]);
				// An update happens when the cloud level is higher, the total aircraft count is
				// higher, or the level aircraft count is higher at the same level. If the local
				// level is 2 with 10 level aircraft and the cloud has level 2 with 14,
				// LevelAircrafts becomes 14 and the other two fields stay unless larger. The
				// missed counts are copied on any update.
				if ((levelAircrafts > AirportData[i].LevelAircrafts && level == AirportData[i].CurrentLevel) || (level > AirportData[i].CurrentLevel || totalAircrafts > AirportData[i].TotalAircrafts))
				{
					if ((levelAircrafts > AirportData[i].LevelAircrafts && level == AirportData[i].CurrentLevel) || level > AirportData[i].CurrentLevel)
					{
						AirportData[i].LevelAircrafts = int.Parse(values[position + 2]);
					}
					if (level > AirportData[i].CurrentLevel)
					{
						AirportData[i].CurrentLevel = int.Parse(values[position + 0]);
					}
					if (totalAircrafts > AirportData[i].TotalAircrafts)
					{
						AirportData[i].TotalAircrafts = int.Parse(values[position + 1]);
					}
					AirportData[i].CurrentMissed = int.Parse(values[position + 3]);
					AirportData[i].TotalNoMissed = int.Parse(values[position + 4]);
					AirportData[i].Reset();
				}
				position += recordSize;
			}
			// After the airport records come the product count and IDs, as getProducts writes
			// them.
			count = int.Parse(values[position]);
			position++;
			for (int j = 0; j < count; j++)
			{
				// Products already owned are skipped, so syncing the same record twice does not
				// grant them twice.
				if (!isOwn(values[position + j]))
				{
					giveItem(values[position + j], 1);
				}
			}
			position += count;
		}
	}

	/// <summary>
	/// Splits on a one-character divider and drops empty pieces; a final piece with no divider
	/// after it is dropped too, so every field must be terminated. For example, "0;5;;7" gives
	/// ["0", "5"].
	/// </summary>
	private static List<string> getParams(string tData, string iDiv)
	{
		List<string> result = new List<string>();
		string current = string.Empty;
		for (int i = 0; i < tData.Length; i++)
		{
			string character = tData.Substring(i, 1);
			if (character == iDiv)
			{
				if (current != string.Empty)
				{
					result.Add(current);
				}
				current = string.Empty;
			}
			else
			{
				current += character;
			}
		}
		return result;
	}

	/// <summary>
	/// Adds the digit at the cycling key position to each character code and wraps at 256;
	/// decryptString subtracts the same digits, so the two undo each other for codes below 256.
	/// With a shift of 9, code 65 becomes 74.
	/// </summary>
	private static string encryptString(string tString)
	{
		string result = string.Empty;
		string key = "925163847817524";
		int keyIndex = 0;
		for (int i = 0; i < tString.Length; i++)
		{
			int shift = int.Parse(key.Substring(keyIndex, 1));
			int code = tString[i];
			code += shift;
			if (code >= 256)
			{
				code -= 256;
			}
			result += ((char)code).ToString();
			keyIndex++;
			if (keyIndex >= key.Length)
			{
				keyIndex = 0;
			}
		}
		return result;
	}

	/// <summary>
	/// Mirrors encryptString with the same key and starting position; a negative result wraps by
	/// adding 256.
	/// </summary>
	private static string decryptString(string tString)
	{
		string result = string.Empty;
		string key = "925163847817524";
		int keyIndex = 0;
		for (int i = 0; i < tString.Length; i++)
		{
			int shift = int.Parse(key.Substring(keyIndex, 1));
			int code = tString[i];
			code -= shift;
			if (code < 0)
			{
				code += 256;
			}
			result += ((char)code).ToString();
			keyIndex++;
			if (keyIndex >= key.Length)
			{
				keyIndex = 0;
			}
		}
		return result;
	}

	/// <summary>
	/// Reads the older file format into AirportData, deletes that file and writes the current
	/// format through saveVars. Returns true whenever the old file existed, even if fileOk fails.
	/// </summary>
	public static bool readOldVersion()
	{
		string tFile = "1A20B0C8D1EF000";
		bool found = false;
		if (checkFile(tFile))
		{
			BinaryFile binaryFile = new BinaryFile(tFile);
			int count = 0;
			int marker = 0;
			int index = 0;
			found = true;
			if (binaryFile.fileOk())
			{
				count = (int)binaryFile.readDWord();
				index = 0;
				while (index < count)
				{
					marker = binaryFile.readByte();
					index++;
				}
				// These two DWords are read only to step past them.
				binaryFile.readDWord();
				binaryFile.readDWord();
				count = (int)binaryFile.readDWord();
				index = 0;
				while (index < count)
				{
					// The level is raised to at least 1, and five Words follow it; only the Word
					// whose index equals the level is kept.
					int level = binaryFile.readWord();
					if (level < 1)
					{
						level = 1;
					}
					AirportData[index].CurrentLevel = level;
					for (int i = 0; i < 5; i++)
					{
						float levelValue = binaryFile.readWord();
						if (i == level)
						{
							// The value works out to level times the Word, so level 2 with a Word
							// of 7 gives 14 level aircraft; a level of 5 or more matches no index
							// and leaves LevelAircrafts unchanged.
							float scaledLevel = level * 3;
							AirportData[index].LevelAircrafts = (int)(scaledLevel / 3 * levelValue);
						}
					}
					AirportData[index].Clear();
					index++;
				}
				marker = binaryFile.readByte();
				// The trailing section is present only when the marker byte is above 128; it holds
				// SavedAirport between two Words that are discarded.
				if (marker > 128)
				{
					binaryFile.readWord();
					SavedAirport = binaryFile.readWord();
					binaryFile.readWord();
				}
			}
			binaryFile.Close();
			deleteFile(tFile);
			saveVars();
		}
		return found;
	}

	/// <summary>
	/// File names are resolved under Application.persistentDataPath, as deleteFile also does.
	/// </summary>
	public static bool checkFile(string tFile)
	{
		return System.IO.File.Exists(Application.persistentDataPath + "/" + tFile);
	}

	public static void deleteFile(string tFile)
	{
		if (checkFile(tFile))
		{
			System.IO.File.Delete(Application.persistentDataPath + "/" + tFile);
		}
	}

	/// <summary>
	/// Any lngCode other than 1 or 2, including 0, returns the English text.
	/// </summary>
	public static string correctString(string engText, string portText, string spText)
	{
		string result = engText;
		switch (lngCode)
		{
		case 1:
			result = portText;
			break;
		case 2:
			result = spText;
			break;
		}
		return result;
	}

	/// <summary>
	/// On a first call the SDK is initialized, and the callback activates the app on success; once
	/// it is initialized, the app is activated directly.
	/// </summary>
	public static void FBStart()
	{
		if (!FB.IsInitialized)
		{
			FB.Init(FBInitCallback, null, string.Empty);
		}
		else
		{
			FB.ActivateApp();
		}
	}

	private static void FBInitCallback()
	{
		if (FB.IsInitialized)
		{
			FB.ActivateApp();
			Debug.Log("UATC: Facebook SDK Initialized");
		}
		else
		{
			Debug.Log("UATC: Failed to Initialize the Facebook SDK");
		}
	}

	private static void storeOpen()
	{
		if (!Soomla.Store.SoomlaStore.Initialized)
		{
			Soomla.Store.SoomlaStore.Initialize(new IAPAssets());
		}
	}

	/// <summary>
	/// Lists owned goods, leaving out IDs that end in "_0", prefixed by their count; two such items
	/// give "2;a;b;".
	/// </summary>
	private static string getProducts()
	{
		string result = string.Empty;
		IAPAssets iAPAssets = new IAPAssets();
		Soomla.Store.VirtualGood[] goods = iAPAssets.GetGoods();
		int goodsCount = goods.Length;
		int ownedCount = 0;
		for (int i = 0; i < goodsCount; i++)
		{
			if (isOwn(goods[i].ID) && goods[i].ID.Substring(goods[i].ID.Length - 2).CompareTo("_0") != 0)
			{
				result = result + goods[i].ID + ";";
				ownedCount++;
			}
		}
		result = ownedCount.ToString("0") + ";" + result;
		return result;
	}

	/// <summary>
	/// Returns the coin balance after settling refunds. A balance of 50 with refunds of 80 takes
	/// all 50 coins, leaves refunds at 30 and returns 0; a balance of 100 takes 80 and returns 20.
	/// The new refund amount is saved right away, and the method returns 0 before readVars has set
	/// started.
	/// </summary>
	public static float getCash()
	{
		float result = 0f;
		if (started)
		{
			try
			{
				result = Soomla.Store.StoreInventory.GetItemBalance("currency_coins");
			}
			catch (Exception pError)
			{
				Debug.Log(pError);
				cashError();
			}
			if (refunds > 0f && result > 0f)
			{
				if (result >= refunds)
				{
					try
					{
						Soomla.Store.StoreInventory.TakeItem("currency_coins", (int)refunds);
						result -= refunds;
						refunds = 0f;
					}
					catch (Exception pError2)
					{
						Debug.Log(pError2);
						cashError();
					}
				}
				else
				{
					try
					{
						Soomla.Store.StoreInventory.TakeItem("currency_coins", (int)result);
						refunds -= result;
						result = 0f;
					}
					catch (Exception pError3)
					{
						Debug.Log(pError3);
						cashError();
					}
				}
				PlayerPrefs.SetFloat("refund", refunds);
				PlayerPrefs.Save();
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the item's price only when none is held; held items, errors and calls before started
	/// give 0.
	/// </summary>
	public static float getPrice(string product)
	{
		float result = 0f;
		if (started)
		{
			try
			{
				if (Soomla.Store.StoreInventory.GetItemBalance(product) == 0)
				{
					result = getItemValue(product);
				}
			}
			catch (Exception pError)
			{
				Debug.Log(pError);
				cashError();
			}
		}
		return result;
	}

	/// <summary>
	/// A zero price counts as owned, which covers items already held. When started is false the
	/// result is false, and when the balance lookup throws it is true.
	/// </summary>
	public static bool isOwn(string product)
	{
		bool result = false;
		if (started)
		{
			if (getPrice(product) == 0f)
			{
				result = true;
			}
			else
			{
				try
				{
					result = (Soomla.Store.StoreInventory.GetItemBalance(product) > 0);
				}
				catch (Exception pError)
				{
					Debug.Log(pError);
					cashError();
					result = true;
				}
			}
		}
		return result;
	}

	public static bool giveItem(string product, int qty)
	{
		bool result = true;
		try
		{
			Soomla.Store.StoreInventory.GiveItem(product, qty);
		}
		catch (Exception pError)
		{
			Debug.Log(pError);
			cashError();
			result = false;
		}
		return result;
	}

	/// <summary>
	/// In beta mode the coins are granted directly instead of bought.
	/// </summary>
	public static bool buyCoins(string product)
	{
		bool result = true;
		if (isBeta)
		{
			result = giveItem(product, 1);
		}
		else
		{
			try
			{
				Soomla.Store.StoreInventory.BuyItem(product);
			}
			catch (Exception pError)
			{
				Debug.Log(pError);
				cashError();
				result = false;
			}
		}
		return result;
	}

	public static bool buyProduct(string product)
	{
		bool result = true;
		try
		{
			Soomla.Store.StoreInventory.BuyItem(product);
		}
		catch (Exception pError)
		{
			Debug.Log(pError);
			cashError();
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Expects a lifetime good bought with a virtual item; any other item type fails the cast,
	/// which ends in cashError and a return of 0.
	/// </summary>
	public static float getItemValue(string itemID)
	{
		try
		{
			Soomla.Store.LifetimeVG lifetimeItem = (Soomla.Store.LifetimeVG)Soomla.Store.StoreInfo.GetItemByItemId(itemID);
			Soomla.Store.PurchaseWithVirtualItem purchase = (Soomla.Store.PurchaseWithVirtualItem)lifetimeItem.PurchaseType;
			return purchase.Amount;
		}
		catch (Exception pError)
		{
			Debug.Log(pError);
			cashError();
			return 0f;
		}
	}

	/// <summary>
	/// Every caught store error ends here, and the application quits.
	/// </summary>
	private static void cashError()
	{
		Debug.Log("CASH ERROR");
		Application.Quit();
	}

	public static void resetAllAchievements()
	{
		UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ResetAllAchievements(null);
	}

	public static void resetAchievement(string achID)
	{
	}

	public static bool unlockAchievement(string achID)
	{
		return setAchievementValue(achID, 100f);
	}

	/// <summary>
	/// Reports progress only when the user is signed in, the achievement list is loaded, the ID is
	/// found, the achievement is not complete and the new value is higher; it returns whether a
	/// report was sent.
	/// </summary>
	public static bool setAchievementValue(string achID, float newValue)
	{
		bool result = false;
		if (Social.localUser.authenticated && AchievementList != null)
		{
			int index = 0;
			while (index < AchievementList.Length)
			{
				if (AchievementList[index].id == achID)
				{
					if (!AchievementList[index].completed && AchievementList[index].percentCompleted < newValue)
					{
						Social.ReportProgress(achID, newValue, null);
						result = true;
					}
					break;
				}
				index++;
			}
		}
		return result;
	}

	/// <summary>
	/// Stores the loaded list, which setAchievementValue searches, and reports 0 progress for each
	/// hidden achievement.
	/// </summary>
	private static void GC_AchievementsLoaded(IAchievement[] cache)
	{
		AchievementList = cache;
		for (int i = 0; i < AchievementList.Length; i++)
		{
			if (AchievementList[i].hidden)
			{
				Social.ReportProgress(AchievementList[i].id, 0.0, null);
			}
		}
	}

	/// <summary>
	/// Configures Play Games with saved games enabled and makes it the active Social platform, so
	/// the Social calls in this class go to it.
	/// </summary>
	public static void cloudStart()
	{
		GooglePlayGames.BasicApi.PlayGamesClientConfiguration configuration = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
		GooglePlayGames.PlayGamesPlatform.InitializeInstance(configuration);
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
		GooglePlayGames.PlayGamesPlatform.Activate();
		useCloud = true;
		Debug.Log("UATC: Google Play Game Services Started");
	}

	public static void cloudLogin()
	{
		cloudLogin(0);
	}

	/// <summary>
	/// The post-login action is recorded even while a login is already running, so the latest
	/// request wins; GC_isLogging blocks a second Authenticate call until GC_LoginCallback clears
	/// it.
	/// </summary>
	public static void cloudLogin(int postFunc)
	{
		if (started && useCloud)
		{
			GC_PostFunc = postFunc;
			if (!GC_isLogging)
			{
				GC_isLogging = true;
				Social.localUser.Authenticate(GC_LoginCallback);
			}
		}
	}

	public static void cloudLogout()
	{
		if (useCloud && Social.localUser.authenticated)
		{
		}
	}

	/// <summary>
	/// When signed out, it starts a login with action 1, and the login callback calls this method
	/// again.
	/// </summary>
	public static void showLeaderboard()
	{
		if (Social.localUser.authenticated)
		{
			if (useCloud)
			{
				GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(GC_Leaderboards[CurrentAirport]);
			}
		}
		else
		{
			cloudLogin(1);
		}
	}

	public static void showAchievements()
	{
		if (Social.localUser.authenticated)
		{
			if (useCloud)
			{
				Social.ShowAchievementsUI();
			}
		}
		else
		{
			cloudLogin(2);
		}
	}

	/// <summary>
	/// Opens the shared save slot from the network only, and GC_ReadDataCallback takes over from
	/// there.
	/// </summary>
	public static void cloudSync()
	{
		if (useCloud && GameCenterStart && started && Social.localUser.authenticated)
		{
			GooglePlayGames.BasicApi.SavedGame.ISavedGameClient savedGame = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
			if (savedGame != null)
			{
				savedGame.OpenWithAutomaticConflictResolution("UATCSAVED", GooglePlayGames.BasicApi.DataSource.ReadNetworkOnly, GooglePlayGames.BasicApi.SavedGame.ConflictResolutionStrategy.UseUnmerged, GC_ReadDataCallback);
			}
		}
	}

	/// <summary>
	/// Opens the same slot as cloudSync; on success, GC_SavedDataCallback commits the current data
	/// to it.
	/// </summary>
	public static void cloudSave()
	{
		if (useCloud)
		{
			GooglePlayGames.BasicApi.SavedGame.ISavedGameClient savedGame = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
			if (savedGame != null)
			{
				savedGame.OpenWithAutomaticConflictResolution("UATCSAVED", GooglePlayGames.BasicApi.DataSource.ReadNetworkOnly, GooglePlayGames.BasicApi.SavedGame.ConflictResolutionStrategy.UseUnmerged, GC_SavedDataCallback);
			}
		}
	}

	/// <summary>
	/// Submits the current airport's total aircraft count to that airport's leaderboard.
	/// </summary>
	public static void saveScore()
	{
		if (useCloud)
		{
			Social.ReportScore(AirportData[CurrentAirport].TotalAircrafts, GC_Leaderboards[CurrentAirport], GC_SaveScoreCallback);
		}
	}

	/// <summary>
	/// Clears the logging flag, loads achievements if they are not loaded yet, runs any pending
	/// screen action, then syncs the cloud save.
	/// </summary>
	private static void GC_LoginCallback(bool success)
	{
		GC_isLogging = false;
		if (success)
		{
			if (AchievementList == null)
			{
				Social.LoadAchievements(GC_AchievementsLoaded);
			}
			switch (GC_PostFunc)
			{
			case 1:
				showLeaderboard();
				break;
			case 2:
				showAchievements();
				break;
			}
			cloudSync();
			Debug.Log("UATC: Google Play Game Services Login OK");
		}
		else
		{
			Debug.Log("UATC: Google Play Game Services Login FAIL");
		}
	}

	private static void GC_SaveScoreCallback(bool success)
	{
		if (success)
		{
			Debug.Log("UATC: Google Play Game Services Score Saved OK");
		}
		else
		{
			Debug.Log("UATC: Google Play Game Services Score Saved FAIL");
		}
	}

	private static void GC_SavedDataCallback(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status, GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game)
	{
		if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success)
		{
			// The payload is the encrypted record between "UATC" markers, encoded as ASCII, with
			// the played time fixed at 100 seconds.
			TimeSpan playedTime = TimeSpan.FromSeconds(100.0);
			string s = "UATC" + setStringData() + "UATC";
			byte[] bytes = System.Text.Encoding.ASCII.GetBytes(s);
			GooglePlayGames.BasicApi.SavedGame.ISavedGameClient savedGame = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
			GooglePlayGames.BasicApi.SavedGame.SavedGameMetadataUpdate updateForMetadata = new GooglePlayGames.BasicApi.SavedGame.SavedGameMetadataUpdate.Builder().WithUpdatedPlayedTime(playedTime).WithUpdatedDescription("DorteVan Studios").Build();
			savedGame.CommitUpdate(game, updateForMetadata, bytes, GC_SendDataCallback);
		}
	}

	private static void GC_SendDataCallback(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status, GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game)
	{
		if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success)
		{
			Debug.Log("UATC: Google Play Game Services Data Saved OK");
		}
		else
		{
			Debug.Log("UATC: Google Play Game Services Data Saved FAIL");
		}
	}

	private static void GC_ReadDataCallback(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status, GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game)
	{
		if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success)
		{
			// GC_SavedDataCallback always sets a description, so an empty one marks a slot that
			// has never been written, and a save is started instead of a read.
			if (game.Description != string.Empty)
			{
				GooglePlayGames.BasicApi.SavedGame.ISavedGameClient savedGame = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
				if (savedGame != null)
				{
					Debug.Log("UATC: Google Play Game Services Data Block Download OK");
					savedGame.ReadBinaryData(game, GC_BinaryReadedCallback);
				}
				else
				{
					Debug.Log("UATC: Google Play Game Services Data Block Download FAIL");
				}
			}
			else
			{
				Debug.Log("UATC: Google Play Game Services New Data Created");
				cloudSave();
			}
		}
		else
		{
			Debug.Log("UATC: Google Play Game Services Data Block Download FAIL");
		}
	}

	private static void GC_BinaryReadedCallback(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status, byte[] readedData)
	{
		if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success)
		{
			string savedData = System.Text.Encoding.ASCII.GetString(readedData);
			// Data is accepted only if it is longer than eight characters and starts and ends with
			// the markers; after both markers are stripped it is merged and saved locally.
			// cloudSave runs either way, so the cloud then holds the local state.
			if (savedData.Length > 8 && savedData.Substring(0, 4) == "UATC" && savedData.Substring(savedData.Length - 4, 4) == "UATC")
			{
				Debug.Log("UATC: Google Play Game Services Data Block Readed OK");
				savedData = savedData.Substring(4);
				savedData = savedData.Substring(0, savedData.Length - 4);
				readStringData(savedData);
				saveVars();
			}
			cloudSave();
		}
		else
		{
			Debug.Log("UATC: Google Play Game Services Data Block Readed FAIL");
		}
	}
}
