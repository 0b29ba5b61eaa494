/*
 * A lazily created singleton that turns a localization XML file into a lookup table for one
 * language at a time. LoadData fetches the file text through ConfigLoader, deserializes it into
 * XmlLocalizationList, and passes the list to _CopyFromListToDictionary. That method picks the
 * active language, from the saved "LocalizationLanguage" PlayerPrefs key or else from the device
 * language, and fills locDataDictionary with upper-cased IDs mapped to that language's strings.
 * GetText reads from that dictionary, so LoadData must run before any lookup returns real text.
 * Switching language means SwitchLanguage then a rebuild, which OnUpdateLanguageSetting does in
 * that order.
 */
using System;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using Assets.Script.Plugin.Utilities;
using UnityEngine;

namespace Assets.Script.Localization
{
	/// <summary>
	/// 一个单例模式的多语言数据管理器，加载多语言的Xml文件，获得多语言文本等操作可以调用这里的方法
	/// </summary>
	public class LocalizationManager
	{
		/// <summary>
		/// Languages the table can be built for. Each member's ToString() name is what gets stored
		/// in and compared against the "LocalizationLanguage" PlayerPrefs value.
		/// </summary>
		public enum ELanguage
		{
			DEFAULT = 0,
			CHINESE_SIMPLIFIED = 1,
			FRENCH = 2,
			ITALIAN = 3,
			GERMAN = 4,
			SPANISH = 5,

			/// <summary>
			/// NUM takes the next value after SPANISH (6), so it equals the count of distinct
			/// languages listed above it.
			/// </summary>
			NUM,
			/// <summary>
			/// ENGLISH is an alias for DEFAULT (value 0). Either name may come back from ToString()
			/// for value 0, so both names are checked when reading the saved setting.
			/// </summary>
			ENGLISH = DEFAULT,
		}

		/// <summary>
		/// Root object for XmlSerializer: a &lt;localization&gt; root whose child
		/// &lt;localization&gt; elements become entries.
		/// </summary>
		[Serializable]
		[XmlRoot("localization")]
		public class XmlLocalizationList
		{
			public XmlLocalizationList()
			{
			}

			/// <summary>
			/// One item per child &lt;localization&gt; element, kept in file order; later
			/// duplicates of an ID are dropped when the dictionary is built.
			/// </summary>
			[XmlElement("localization")]
			public List<XmlLocalizationEntry> element = new List<XmlLocalizationEntry>();
		}

		/// <summary>
		/// One row of the file: an ID attribute plus one attribute per language; a missing
		/// attribute leaves that property null.
		/// </summary>
		public class XmlLocalizationEntry
		{
			public XmlLocalizationEntry()
			{
			}

			[XmlAttribute("ID")]
			public string LocID
			{
				get;
				set;
			}

			[XmlAttribute("Chinese")]
			public string strChinese
			{
				get;
				set;
			}
			[XmlAttribute("English")]
			public string strEnglish
			{
				get;
				set;
			}
			[XmlAttribute("French")]
			public string strFrench
			{
				get;
				set;
			}
			[XmlAttribute("Italian")]
			public string strItalian
			{
				get;
				set;
			}
			[XmlAttribute("German")]
			public string strGerman
			{
				get;
				set;
			}
			[XmlAttribute("Spanish")]
			public string strSpanish
			{
				get;
				set;
			}

			/// <summary>
			/// Receives the element's inner text, not an attribute.
			/// </summary>
			[XmlText]
			public string LineNum
			{
				get;
				set;
			}
		}
		
		/// <summary>
		/// Created on the first read of Instance; the private constructor means this is the only
		/// instance.
		/// </summary>
		private static LocalizationManager _instance = null;
		private static LocalizationManager _Instance()
		{
			if( _instance == null )
			{
				_instance = new LocalizationManager();
			}
			return _instance;
		}
		
		public static LocalizationManager Instance
		{
			get { return LocalizationManager._Instance(); }
		}

		private LocalizationManager()
		{
		}

		/// <summary>
		/// Starts at 0 (DEFAULT/ENGLISH) until _CopyFromListToDictionary or SwitchLanguage sets it.
		/// </summary>
		private ELanguage _language;

		public ELanguage LocalizationLanguage
		{
			get
			{
				return _language;
			}
		}

		private string locPath = "Localization.xml";

		private string localiztionFileName = string.Empty;

		/// <summary>
		/// 加载Localization.xml文件
		/// 
		/// ConfigLoader为加载xml的工具类
		/// </summary>
		public bool LoadData()
		{
			// Fills in the file name only the first time; the load below reads from locPath.
			if (localiztionFileName == string.Empty)
			{
				localiztionFileName = locPath;
			}
			string content = Singleton<ConfigLoader>.Instance.LoadConfig(locPath);
			return LoadData(content);
		}

		/// <summary>
		/// 载入Localization.xml文件,和ConfigLoader.Instance.LoadConfig(type)一同使用
		/// 使用C#的XmlSerializer进行xml解析
		/// </summary>
		public bool LoadData(string content)
		{
			bool ret = false;

			TextReader reader = new StringReader(content);
			try
			{
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(XmlLocalizationList));
				XmlReaderSettings settings = new XmlReaderSettings();
				// With no resolver, the reader fetches no external DTDs or entities referenced by
				// the XML.
				settings.XmlResolver = null;
				XmlReader xmlReader = XmlReader.Create(reader, settings);
				object obj = xmlSerializer.Deserialize(xmlReader);
				// The parsed list is kept so a language switch can rebuild the dictionary without
				// reading the file again.
				localizationList = (XmlLocalizationList)obj;
				ret = true;
				// An exception thrown here is still caught below, turning the earlier true into
				// false, while the new list is already stored.
				_CopyFromListToDictionary(localizationList);
			}
			catch (Exception ex)
			{
				// Parse and conversion failures are logged, not rethrown; callers see only the
				// false return.
				string strErr = ex.ToString();
				Debug.LogError(strErr);
				ret = false;
			}
			finally
			{
				// Runs on success and failure, so the StringReader is closed either way.
				reader.Close();
			}

			return ret;
		}

		XmlLocalizationList localizationList;

		/// <summary>
		/// Keys are upper-cased IDs, making lookups case-insensitive; values are strings in the
		/// active language and may be null.
		/// </summary>
		private Dictionary<string, string> locDataDictionary = new Dictionary<string, string>();

		public void OnUpdateLanguageSetting(ELanguage languageType)
		{
			// Must come first: SwitchLanguage writes the PlayerPrefs key that the rebuild below
			// reads to pick the language.
			SwitchLanguage(languageType);

			// Reuses the cached list when present; otherwise loads the file, which builds the
			// dictionary as part of parsing.
			if ( localizationList != null)
				_CopyFromListToDictionary(localizationList);
			else
				this.LoadData();
		}

		/// <summary>
		/// 将xml解析的数据转换到字典表里
		/// </summary>
		private void _CopyFromListToDictionary(XmlLocalizationList locList)
		{
			// Rebuilt from scratch, so only the chosen language's strings remain.
			locDataDictionary.Clear();

			// A saved choice wins over the device language.
			if (PlayerPrefs.HasKey("LocalizationLanguage"))
			{
				string languageName = PlayerPrefs.GetString("LocalizationLanguage");

				if (languageName.Equals(ELanguage.ENGLISH.ToString())
					|| languageName.Equals(ELanguage.DEFAULT.ToString()))
				{
					_language = ELanguage.ENGLISH;
					for (int i = 0; i < locList.element.Count; i++)
					{
						XmlLocalizationEntry item = locList.element[i];

						// IDs are compared after ToUpper, so "title" and "TITLE" collide; the
						// first one in file order is kept and each later one is logged and
						// skipped.
						if (locDataDictionary.ContainsKey(item.LocID.ToUpper()))
						{
							Debug.LogError("repeated localization ID: " + item.LocID);
							continue;
						}

						locDataDictionary.Add(item.LocID.ToUpper(), item.strEnglish);
					}
				}
				else if (languageName.Equals(ELanguage.CHINESE_SIMPLIFIED.ToString()))
				{
					_language = ELanguage.CHINESE_SIMPLIFIED;
					for (int i = 0; i < locList.element.Count; i++)
					{
						XmlLocalizationEntry item = locList.element[i];

						if (locDataDictionary.ContainsKey(item.LocID.ToUpper()))
						{
							Debug.LogError("repeated localization ID: " + item.LocID);
							continue;
						}

						locDataDictionary.Add(item.LocID.ToUpper(), item.strChinese);
					}
				}
				else if (languageName.Equals(ELanguage.FRENCH.ToString()))
				{
					_language = ELanguage.FRENCH;
					for (int i = 0; i < locList.element.Count; i++)
					{
						XmlLocalizationEntry item = locList.element[i];

						if (locDataDictionary.ContainsKey(item.LocID.ToUpper()))
						{
							Debug.LogError("repeated localization ID: " + item.LocID);
							continue;
						}

						locDataDictionary.Add(item.LocID.ToUpper(), item.strFrench);
					}
				}
				else if (languageName.Equals(ELanguage.ITALIAN.ToString()))
				{
					_language = ELanguage.ITALIAN;
					for (int i = 0; i < locList.element.Count; i++)
					{
						XmlLocalizationEntry item = locList.element[i];

						if (locDataDictionary.ContainsKey(item.LocID.ToUpper()))
						{
							Debug.LogError("repeated localization ID: " + item.LocID);
							continue;
						}

						locDataDictionary.Add(item.LocID.ToUpper(), item.strItalian);
					}
				}
				else if (languageName.Equals(ELanguage.GERMAN.ToString()))
				{
					_language = ELanguage.GERMAN;
					for (int i = 0; i < locList.element.Count; i++)
					{
						XmlLocalizationEntry item = locList.element[i];

						if (locDataDictionary.ContainsKey(item.LocID.ToUpper()))
						{
							Debug.LogError("repeated localization ID: " + item.LocID);
							continue;
						}

						locDataDictionary.Add(item.LocID.ToUpper(), item.strGerman);
					}

				}
				else if (languageName.Equals(ELanguage.SPANISH.ToString()))
				{
					_language = ELanguage.SPANISH;
					for (int i = 0; i < locList.element.Count; i++)
					{
						XmlLocalizationEntry item = locList.element[i];

						if (locDataDictionary.ContainsKey(item.LocID.ToUpper()))
						{
							Debug.LogError("repeated localization ID: " + item.LocID);
							continue;
						}

						locDataDictionary.Add(item.LocID.ToUpper(), item.strSpanish);
					}
				}
				else
				{
					// An unrecognised saved name falls back to English text and is reported after
					// the table is built.
					_language = ELanguage.DEFAULT;
					for (int i = 0; i < locList.element.Count; i++)
					{
						XmlLocalizationEntry item = locList.element[i];

						if (locDataDictionary.ContainsKey(item.LocID.ToUpper()))
						{
							Debug.LogError("repeated localization ID: " + item.LocID);
							continue;
						}

						locDataDictionary.Add(item.LocID.ToUpper(), item.strEnglish);
					}

					Debug.LogError("Language " + languageName + " not supported.");
				}
			}
			else
			{
				// With no saved choice, the device language decides; this path writes nothing to
				// PlayerPrefs.
				SystemLanguage loc = Application.systemLanguage;
				switch (loc)
				{
					case SystemLanguage.French:
						_language = ELanguage.FRENCH;
						for (int i = 0; i < locList.element.Count; i++)
						{
							XmlLocalizationEntry item = locList.element[i];

							if (locDataDictionary.ContainsKey(item.LocID.ToUpper()))
							{
								Debug.LogError("repeated localization ID: " + item.LocID);
								continue;
							}

							locDataDictionary.Add(item.LocID.ToUpper(), item.strFrench);
						}

						break;
					case SystemLanguage.German:
						_language = ELanguage.GERMAN;
						for (int i = 0; i < locList.element.Count; i++)
						{
							XmlLocalizationEntry item = locList.element[i];

							if (locDataDictionary.ContainsKey(item.LocID.ToUpper()))
							{
								Debug.LogError("repeated localization ID: " + item.LocID);
								continue;
							}

							locDataDictionary.Add(item.LocID.ToUpper(), item.strGerman);
						}

						break;
					// Traditional, generic and simplified Chinese all share the Chinese column.
					case SystemLanguage.ChineseTraditional:
					case SystemLanguage.Chinese:
					case SystemLanguage.ChineseSimplified:
						_language = ELanguage.CHINESE_SIMPLIFIED;
						for (int i = 0; i < locList.element.Count; i++)
						{
							XmlLocalizationEntry item = locList.element[i];

							if (locDataDictionary.ContainsKey(item.LocID.ToUpper()))
							{
								Debug.LogError("repeated localization ID: " + item.LocID);
								continue;
							}

							locDataDictionary.Add(item.LocID.ToUpper(), item.strChinese);
						}

						break;
					case SystemLanguage.Italian:
						_language = ELanguage.ITALIAN;
						for (int i = 0; i < locList.element.Count; i++)
						{
							XmlLocalizationEntry item = locList.element[i];

							if (locDataDictionary.ContainsKey(item.LocID.ToUpper()))
							{
								Debug.LogError("repeated localization ID: " + item.LocID);
								continue;
							}

							locDataDictionary.Add(item.LocID.ToUpper(), item.strItalian);
						}

						break;
					case SystemLanguage.Spanish:
						_language = ELanguage.SPANISH;
						for (int i = 0; i < locList.element.Count; i++)
						{
							XmlLocalizationEntry item = locList.element[i];

							if (locDataDictionary.ContainsKey(item.LocID.ToUpper()))
							{
								Debug.LogError("repeated localization ID: " + item.LocID);
								continue;
							}

							locDataDictionary.Add(item.LocID.ToUpper(), item.strSpanish);
						}

						break;
					// English and every device language not listed above use the English column.
					case SystemLanguage.English:
					default:
						_language = ELanguage.DEFAULT;
						for (int i = 0; i < locList.element.Count; i++)
						{
							XmlLocalizationEntry item = locList.element[i];

							if (locDataDictionary.ContainsKey(item.LocID.ToUpper()))
							{
								Debug.LogError("repeated localization ID: " + item.LocID);
								continue;
							}

							locDataDictionary.Add(item.LocID.ToUpper(), item.strEnglish);
						}

						break;
				}
			}
		}  

		/// <summary>
		/// Only records the choice; the dictionary still holds the old language until
		/// _CopyFromListToDictionary runs again.
		/// </summary>
		public void SwitchLanguage(ELanguage type)
		{
			// Switching to the language already in _language writes nothing to PlayerPrefs.
			if( _language != type)
			{
				PlayerPrefs.SetString("LocalizationLanguage",type.ToString());
				_language = type;
			}
		}

		/// <summary>
		/// Returns the active language's text for an ID, or a marker string when the ID is absent.
		/// </summary>
		public  string GetText(string locId)
		{
			string content = "#MissingText#";
			
			// A null ID becomes the empty key, which is normally absent and so yields the missing
			// marker.
			string Id = locId != null ? locId.ToUpper() : string.Empty;
			
			if (locDataDictionary.ContainsKey(Id))
			{
				// An entry whose language attribute was missing has a null value; it returns an
				// empty string instead of a marker.
				if (locDataDictionary[Id] == null)
				{
					Debug.LogError("loc id:"+Id+"has no value!");
					return string.Empty;
				}
				content = locDataDictionary[Id];
			}
			else
			{
				// Unknown IDs are a warning, not an error, and return the lowercase
				// "#missingtext#" marker.
				Debug.LogWarning("This localization id is not found: " + Id + "!!!");
				content = "#missingtext#";
			}

			// Turns the two-character sequence backslash, n written in the file into a real line
			// break; for example, the stored text Hello\nWorld comes back split over two lines.
			if (content.Split(new char[] { '\\','n' }).Length > 0)
			{
				content = content.Replace("\\n", "\n");
			}

			return content;
		}  
	}
}
