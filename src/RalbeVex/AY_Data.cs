/*
 * Keeps key/value sections as JSON nodes, cached per name, next to small text, sound and store
 * helpers. A section is loaded on its first read or write. A copy saved in PlayerPrefs wins over
 * the Resources/Config asset, and with neither the section starts empty. Every Set writes the
 * whole section back to PlayerPrefs, so once written, a section stops following its config asset;
 * save also flushes PlayerPrefs to disk.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

namespace RalbeVex.Public
{
	/// <summary>
	/// Sectioned key/value data: the config sections (appcfg, appparams, gameparams) come from
	/// Resources/Config; every section written to (the recorders) is kept in PlayerPrefs.
	/// </summary>
	public static class AY_Data
	{
		private static Dictionary<string, JSONNode> sections = new Dictionary<string, JSONNode>();

		public static void Load()
		{
			// Only empties the cache; the next access reloads each section, and edits survive
			// because every Set already wrote them to PlayerPrefs.
			sections.Clear();
		}

		private static JSONNode Section(string section)
		{
			JSONNode node;
			if (!sections.TryGetValue(section, out node))
			{
				// PlayerPrefs.GetString returns the given default, null here, for a missing key,
				// which sends the lookup on to the config asset.
				string saved = PlayerPrefs.GetString("AY_Data." + section, null);
				TextAsset config = Resources.Load<TextAsset>("Config/" + section);
				node = saved != null ? JSONNode.Parse(saved) : config != null ? JSONNode.Parse(config.text) : new JSONObject();
				sections[section] = node;
			}
			return node;
		}

		private static bool Has(string section, string key)
		{
			return Section(section).HasKey(key);
		}

		public static string GetString(string section, string key, string defaultValue = "")
		{
			// A missing key gives defaultValue, so GetInt("appparams", "share_gift_hint", 3) on a
			// section without that key returns 3.
			return Has(section, key) ? Section(section)[key].Value : defaultValue;
		}

		public static int GetInt(string section, string key, int defaultValue = 0)
		{
			return Has(section, key) ? Section(section)[key].AsInt : defaultValue;
		}

		public static bool GetBool(string section, string key, bool defaultValue = false)
		{
			return Has(section, key) ? Section(section)[key].AsBool : defaultValue;
		}

		public static void SetString(string section, string key, string value, bool save = false)
		{
			Section(section)[key] = value;
			Write(section, save);
		}

		public static void SetInt(string section, string key, int value, bool save = false)
		{
			Section(section)[key] = value;
			Write(section, save);
		}

		public static void SetBool(string section, string key, bool value, bool save = false)
		{
			Section(section)[key] = value;
			Write(section, save);
		}

		private static void Write(string section, bool save)
		{
			PlayerPrefs.SetString("AY_Data." + section, Section(section).ToString());
			if (save)
			{
				PlayerPrefs.Save();
			}
		}
	}

	/// <summary>
	/// Texts by key from Resources/Texts/en; string[] args fill {0}, {1}...; a missing key gives "".
	/// </summary>
	public static class AY_Localization
	{
		private static JSONNode texts;

		public static void Load()
		{
			TextAsset asset = Resources.Load<TextAsset>("Texts/en");
			texts = asset != null ? JSONNode.Parse(asset.text) : new JSONObject();
		}

		public static string GetText(string key, object args = null)
		{
			if (texts == null)
			{
				Load();
			}
			string text = texts.HasKey(key) ? texts[key].Value : string.Empty;
			// Only a string[] fills placeholders; other args are ignored. "Buy {0}" with {"10"}
			// gives "Buy 10", and a key missing from the table gives an empty string.
			string[] values = args as string[];
			if (values != null)
			{
				for (int i = 0; i < values.Length; i++)
				{
					text = text.Replace("{" + i + "}", values[i]);
				}
			}
			return text;
		}
	}

	/// <summary>
	/// Sounds by name (no audio device here: the last played sound is kept); the mute setting is kept in PlayerPrefs.
	/// </summary>
	public static class AY_AudioMgr
	{
		public static string lastSound;

		public static bool soundMute
		{
			get { return PlayerPrefs.GetInt("SoundMute", 0) == 1; }
			set
			{
				PlayerPrefs.SetInt("SoundMute", value ? 1 : 0);
				PlayerPrefs.Save();
			}
		}

		public static void PlaySound(string sound)
		{
			// A muted call leaves lastSound at the previous sound.
			if (!soundMute)
			{
				lastSound = sound;
			}
		}
	}

	public static class AY_Utils
	{
		public static string GetStoreTarget()
		{
			return AY_Data.GetString("appcfg", "store_target", "googleplay");
		}
	}
}

namespace RalbeVex.Utils
{
	public static class AY_GameObjectUtils
	{
		public static GameObject CreateUIObject(string name, GameObject parent)
		{
			GameObject go = new GameObject(name);
			SetParentAndAlign(go, parent);
			return go;
		}

		public static void SetParentAndAlign(GameObject child, GameObject parent)
		{
			if (parent == null)
			{
				return;
			}
			child.transform.SetParent(parent.transform, false);
			// child must already have a RectTransform; a null parent returns earlier and leaves
			// child where it was.
			RectTransform rect = child.transform as RectTransform;
			rect.anchoredPosition = Vector2.zero;
			child.transform.localScale = Vector3.one;
		}
	}
}
