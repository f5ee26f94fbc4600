/*
 * Loads translated interface text from INI-style language files and records which language and
 * help files exist for a base name. Init and InitHelp scan a folder for one file per language
 * suffix and fill two lookup tables. SetLanguage then picks the file for a language, reads its
 * "General" section to fill the standard captions, empties the key table and can raise Changed.
 * Load refills the shared key/text table from one section and GetString reads from it, so a
 * section must be loaded before its keys are looked up. Obj exposes one shared instance.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace SellaVia
{
	public class Language
	{

		/// <summary>
		/// Keys read from the "General" section by SetLanguage to fill the caption fields below.
		/// </summary>
		const string cWarning = "Warning";
		const string cError = "Error";
		const string cComment = "Comment";
		const string cOK = "OK";
		const string cCancel = "Cancel";
		const string cHelp = "Help";

		public delegate void ChangedEventHandler(object Sender, EventArgs e);

		ChangedEventHandler ChangedEvent = null;
		/// <summary>
		/// Each accessor retries with Interlocked.CompareExchange until the delegate it combined
		/// from is still current, so concurrent subscribers do not overwrite each other's handlers.
		/// </summary>
		public event ChangedEventHandler Changed
		{
			add
			{
				var defaultValue = ChangedEvent;
				ChangedEventHandler temp;
				do
				{
					temp = defaultValue;
					var temp1 = (ChangedEventHandler)Delegate.Combine(temp, value);
					defaultValue = Interlocked.CompareExchange(ref ChangedEvent, temp1, temp);
				} while (defaultValue != temp);
			}

			remove
			{
				var defaultValue = ChangedEvent;
				ChangedEventHandler temp;
				do
				{
					temp = defaultValue;
					var temp1 = (ChangedEventHandler)Delegate.Remove(temp, value);
					defaultValue = Interlocked.CompareExchange(ref ChangedEvent, temp1, temp);
				} while (defaultValue != temp);
			}
		}

		#region Local

		string _HelpFile = string.Empty;

		public enum eLanguage
		{
			None = 0,
			Germany = 1,
			English = 2,
			Francais = 3,
			Polski = 4,
			Niderlands = 5,
			Czech = 6,

			CH_Germany = 7,
			CH_Francais = 8,
			CH_Italy = 9,
			Italy = 10,
			Sweden = 11
		}

		eLanguage _NationalLanguage = eLanguage.Germany;
		string _FileName = string.Empty;

		/// <summary>
		/// Key to text for the most recently loaded section; Clear, Load and SetLanguage all empty
		/// it.
		/// </summary>
		Hashtable _HTKeyText = new Hashtable();

		/// <summary>
		/// Language to file path, filled by Init; a missing language has no entry.
		/// </summary>
		Hashtable _HTavailableLanguage = new Hashtable();
		Hashtable _HTavailableHELP = new Hashtable();

		/// <summary>
		/// Defaults used until SetLanguage replaces them with values from the "General" section.
		/// </summary>
		string _Warning = "Warning";
		string _Error = "Error";
		string _Comment = "Comment";
		string _Btn_OK = "OK";
		string _Btn_Cancel = "Cancel";
		string _Btn_Help = "Help";

		public static Language Obj = new Language();

		#endregion

		#region Construktor

		public Language()
		{
		}

		#endregion

		#region Methoden

		public eLanguage NationalLanguage
		{
			get
			{
				return _NationalLanguage;
			}
		}

		public string HelpFile
		{
			get
			{
				return _HelpFile;
			}
		}

		public int Count
		{
			get
			{
				return _HTavailableLanguage.Count;
			}
		}
		
		/// <summary>
		/// Index is zero-based: adding one skips None, so 0 asks for Germany and 1 for English. A
		/// Hashtable returns null for an absent key, so unknown languages give false.
		/// </summary>
		[IndexerName("IsAvailabl")]
		public bool this[int Index]
		{
			get
            {
				Index++;
				return _HTavailableLanguage[(eLanguage)Index] != null;
            }
		}

		/// <summary>
		/// Same shift as the indexer: index 10 gives Sweden, "Svenska"; -1 maps to None and any
		/// value outside the enum also falls to "NONE".
		/// </summary>
		public string get_GetLanguageName(int Index)
        {
			Index++;
			switch ((Language.eLanguage)Index)
			{ 
				case Language.eLanguage.Germany:
					return "Deutsch";
				case Language.eLanguage.English:
					return "English";
				case Language.eLanguage.Francais:
					return "Francais";
				case Language.eLanguage.Polski:
					return "Polski";
				case Language.eLanguage.Czech:
					return "Czech";
				case Language.eLanguage.Niderlands:
					return "Niderlands";

				case Language.eLanguage.CH_Germany:
					return "CH-Deutsch";
				case Language.eLanguage.CH_Francais:
					return "CH-Francais";
				case Language.eLanguage.CH_Italy:
					return "CH-Italy";

				case Language.eLanguage.Italy:
					return "Italy";

				case Language.eLanguage.Sweden:
					return "Svenska";

				default:
					return "NONE";
            }
		}

		public string Warning
		{
			get { return _Warning; }
		}

		public string ErrorStr
		{
			get { return _Error; }
		}

		public string CommentStr
		{
			get { return _Comment; }
		}

		public string Btn_OK
		{
			get { return _Btn_OK; }
		}

		public string Btn_Cancel
		{
			get { return _Btn_Cancel; }
		}

		public string Btn_Help
		{
			get { return _Btn_Help; }
		}

		/// <summary>
		/// Extension of the active language file. Any exception from Path.GetExtension yields an
		/// empty string instead.
		/// </summary>
		public string FileExtension
		{
			get
			{
				string tempFileExtension;
				try
				{
					tempFileExtension = Path.GetExtension(_FileName);
				}
				catch (Exception TempException)
				{
					Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(TempException);
					tempFileExtension = string.Empty;
					Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
				}
				return tempFileExtension;
			}
		}

		/// <summary>
		/// The order matters: the file path must be set before Load, and the captions are read
		/// before Clear empties the table. For a language Init did not find, Convert.ToString(null)
		/// gives an empty path, nothing loads, and every caption becomes its underscore-wrapped
		/// key, such as "_Warning_".
		/// </summary>
		public void SetLanguage(eLanguage NewLanguage, bool WithRefresh)
		{
			_NationalLanguage = NewLanguage;
			_FileName = Convert.ToString(_HTavailableLanguage[NewLanguage]);
			_HelpFile = Convert.ToString(_HTavailableHELP[NewLanguage]);
			Load("General");

			_Warning = GetString(cWarning);
			_Error = GetString(cError);
			_Comment = GetString(cComment);
			_Btn_OK = GetString(cOK);
			_Btn_Cancel = GetString(cCancel);
			_Btn_Help = GetString(cHelp);
			Clear();

			// Changed is raised only when requested and at least one handler is attached.
			if (WithRefresh)
			{
				if (ChangedEvent != null)
				{
					ChangedEvent(this, EventArgs.Empty);
				}
			}
		}

		public void Clear()
		{
			_HTKeyText.Clear();
		}

		/// <summary>
		/// Checks for one file per language as base name plus a three-letter suffix, e.g. "C:\Lang"
		/// and "App" give "C:\Lang\App.GER". An empty PathName gets no backslash, because
		/// LastIndexOf returns -1, which equals Length - 1.
		/// </summary>
		public void Init( string PathName, string BasisName )
		{
			PathName = PathName.Trim();
			if (PathName.LastIndexOf("\\") != (PathName.Length - 1))
			{
				PathName += "\\";
			}

			BasisName = BasisName.Trim();
			var Filename = PathName + BasisName;

			// Rescans from scratch; the file chosen by an earlier SetLanguage stays in use until
			// SetLanguage runs again.
			_HTavailableLanguage.Clear();

			if (File.Exists(Filename + ".GER"))
			{
				_HTavailableLanguage.Add(eLanguage.Germany, Filename + ".GER");
			}

			if (File.Exists(Filename + ".GBR"))
			{
				_HTavailableLanguage.Add(eLanguage.English, Filename + ".GBR");
			}

			if (File.Exists(Filename + ".FRA"))
			{
				_HTavailableLanguage.Add(eLanguage.Francais, Filename + ".FRA");
			}

			if (File.Exists(Filename + ".POL"))
			{
				_HTavailableLanguage.Add(eLanguage.Polski, Filename + ".POL");
			}

			if (File.Exists(Filename + ".NIL"))
			{
				_HTavailableLanguage.Add(eLanguage.Niderlands, Filename + ".NIL");
			}

			if (File.Exists(Filename + ".CZR"))
			{
				_HTavailableLanguage.Add(eLanguage.Czech, Filename + ".CZR");
			}

			if (File.Exists(Filename + ".CHG"))
			{
				_HTavailableLanguage.Add(eLanguage.CH_Germany, Filename + ".CHG");
			}

			if (File.Exists(Filename + ".CHF"))
			{
				_HTavailableLanguage.Add(eLanguage.CH_Francais, Filename + ".CHF");
			}

			if (File.Exists(Filename + ".CHI"))
			{
				_HTavailableLanguage.Add(eLanguage.CH_Italy, Filename + ".CHI");
			}

			if (File.Exists(Filename + ".ITA"))
			{
				_HTavailableLanguage.Add(eLanguage.Italy, Filename + ".ITA");
			}

			if (File.Exists(Filename + ".SWE"))
			{
				_HTavailableLanguage.Add(eLanguage.Sweden, Filename + ".SWE");
			}

		}

		/// <summary>
		/// Same scan as Init, but for help files named base name plus "-GER.chm" and so on.
		/// </summary>
		public void InitHelp(string PathName, string BasisName)
		{
			PathName = PathName.Trim();
			if (PathName.LastIndexOf("\\") != (PathName.Length - 1))
			{
				PathName += "\\";
			}

			BasisName = BasisName.Trim();
			var Filename = PathName + BasisName.Trim();

			_HTavailableHELP.Clear();

			if (File.Exists(Filename + "-GER.chm"))
			{
				_HTavailableHELP.Add(eLanguage.Germany, Filename + "-GER.chm");
			}

			if (File.Exists(Filename + "-GBR.chm"))
			{
				_HTavailableHELP.Add(eLanguage.English, Filename + "-GBR.chm");
			}

			if (File.Exists(Filename + "-FRA.chm"))
			{
				_HTavailableHELP.Add(eLanguage.Francais, Filename + "-FRA.chm");
			}

			if (File.Exists(Filename + "-POL.chm"))
			{
				_HTavailableHELP.Add(eLanguage.Polski, Filename + "-POL.chm");
			}

			if (File.Exists(Filename + "-NIL.chm"))
			{
				_HTavailableHELP.Add(eLanguage.Niderlands, Filename + "-NIL.chm");
			}

			if (File.Exists(Filename + "-CZR.chm"))
			{
				_HTavailableHELP.Add(eLanguage.Czech, Filename + "-CZR.chm");
			}

			if (File.Exists(Filename + "-CHG.chm"))
			{
				_HTavailableHELP.Add(eLanguage.CH_Germany, Filename + "-CHG.chm");
			}

			if (File.Exists(Filename + "-CHF.chm"))
			{
				_HTavailableHELP.Add(eLanguage.CH_Francais, Filename + "-CHF.chm");
			}

			if (File.Exists(Filename + "-CHI.chm"))
			{
				_HTavailableHELP.Add(eLanguage.CH_Italy, Filename + "-CHI.chm");
			}

			if (File.Exists(Filename + "-ITA.chm"))
			{
				_HTavailableHELP.Add(eLanguage.Italy, Filename + "-ITA.chm");
			}

			if (File.Exists(Filename + "-SWE.chm"))
			{
				_HTavailableHELP.Add(eLanguage.Sweden, Filename + "-SWE.chm");
			}

		}

		public void InitHelp(string PathName, string BasisName, eLanguage DefaultLanguage)
		{
			PathName = PathName.Trim();
			if (PathName.LastIndexOf("\\") != (PathName.Length - 1))
			{
				PathName += "\\";
			}

			BasisName = BasisName.Trim();
			var Filename = PathName + BasisName.Trim();

			_HTavailableHELP.Clear();
			// HBFEND and HBFNAME are parallel: the suffix at position i belongs to the language at
			// position i, so both lists must keep the same order and length.
			var HBFEND = new List<String> { "GER", "GBR", "FRA", "POL", "NIL", "CZR",
			                                "CHG", "CHF", "CHI", "ITA", "SWE" }; // list of language short name

			var HBFNAME = new List<eLanguage> {eLanguage.Germany, eLanguage.English, eLanguage.Francais, eLanguage.Polski, eLanguage.Niderlands, eLanguage.Czech,
			                                    eLanguage.CH_Germany, eLanguage.CH_Francais, eLanguage.CH_Italy, eLanguage.Italy, eLanguage.Sweden };         // list of language name

			for (int i = 0; i < HBFEND.Count; i++)
			{
				if (File.Exists(Filename + String.Format("-{0}.chm", HBFEND[i])))
				{
					_HTavailableHELP.Add(HBFNAME[i], Filename + String.Format("-{0}.chm", HBFEND[i])); // choose if any language file is available
				}
			}

			// Fills gaps only when the default language's help exists. Example: only -GER.chm and
			// -GBR.chm found with default English, so the other nine languages all map to the
			// -GBR.chm path. If the default is absent, the gaps stay.
			if (_HTavailableHELP.Count < HBFEND.Count)
			{
				// create all language helps by default language
				if (_HTavailableHELP.ContainsKey(DefaultLanguage))
				{
					string sHelp_DefaultLanguage = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(_HTavailableHELP[DefaultLanguage]);
					HBFNAME.Except(_HTavailableHELP.Keys.Cast<eLanguage>()).ToList().ForEach(n => _HTavailableHELP.Add(n, sHelp_DefaultLanguage));
				}
			}
		}

		/// <summary>
		/// Reads the language file line by line until a trimmed line equals "[Section]" exactly,
		/// case included, then collects key=value pairs until the next line that starts with '['.
		/// If the section is missing, the whole file is read and the table stays empty.
		/// </summary>
		public void Load(string Section)
		{
			Clear();
			if (File.Exists(_FileName))
			{
				var fIN = new StreamReader(_FileName, System.Text.Encoding.Default);

				Section = "[" + Section.Trim() + "]";

				string Lines;
				do
				{
					Lines = fIN.ReadLine();

					if (Lines == null)
					{
						break;
					}

					Lines = Lines.Trim();
					if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(Lines, Section.Trim(), false) == 0)
					{
						do
						{
							Lines = fIN.ReadLine();
							if ((Lines == null))
							{
								break;
							}

							Lines = Lines.Trim();
							// Splits at the first '=', so "Msg = a=b" gives key "Msg" and value
							// "a=b". A key that appears twice in one section makes Hashtable.Add
							// throw.
							var Trenn = Lines.IndexOf('=');
							if (Trenn == -1)
							{
								// A line with no '=' counts as a section header only if '[' is its
								// first character; blank lines and other text are skipped.
								Trenn = Lines.IndexOf('[');
								if (Trenn == 0)
								{
									fIN.Close();
									return;
								}
							}
							else
							{
								_HTKeyText.Add(Lines.Substring(0, Trenn).Trim(), Lines.Substring(Trenn + 1).Trim());
							}

						} while (Lines != null);
					}

				} while (Lines != null);

				fIN.Close();
			}

		}

		public string GetString(string key)
		{
			// A missing key returns the key between underscores, e.g. "_OK_", so untranslated
			// entries show up on screen.
			return GetString(key, "_" + key + "_");
		}

		public string GetString(string key, string DefaultString)
		{
			// Lookup uses the Hashtable's default comparer, so keys are case-sensitive.
			var temp = _HTKeyText[key];
			return (temp != null ? temp.ToString() : DefaultString);
		}

		#endregion

	}
}
