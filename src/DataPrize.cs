/*
 * Keeps an in-memory list of prize entries (code, display name, icon path) and persists it to a
 * binary file under Unity's persistent data path. Load must run before lookups return anything. It
 * reads the file, or, when no file exists, seeds the defaults and writes them. If reading fails,
 * it falls back to the defaults. GetByCode and GetByName scan the list linearly; AddOrReplace
 * edits it only in memory, and only Save writes changes back.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace LORVINEX
{
	/// <summary>
	/// One prize entry; any field may be null, which the binary format records with a flag.
	/// </summary>
	[Serializable]
	public class InfoPrize
	{
		public string code;
		public string name;
		public string icon;

		public InfoPrize(string _code, string _name, string _icon)
		{
			code = _code;
			name = _name;
			icon = _icon;
		}
	}

	[Serializable]
	public static class DataPrize
	{
		/// <summary>
		/// Shared by every method; empty until Load or InitDefaults fills it, and replaced as a
		/// whole by a successful Load.
		/// </summary>
		private static List<InfoPrize> prizes = new List<InfoPrize>();

		public static string GetFilePath()
		{
			return Path.Combine(UnityEngine.Application.persistentDataPath, "prizes.dat");
		}

		public static void InitDefaults()
		{
			// Icons point into the application's data folder, so each icon string is a full file
			// path ending in Sprites/Rewards/ plus a file name.
			string pathIcon = Path.Combine(UnityEngine.Application.dataPath, "Sprites");
			pathIcon = Path.Combine(pathIcon, "Rewards");
			// The trailing separator lets each entry below append a bare file name.
			pathIcon += Path.DirectorySeparatorChar;

            // adding code rewards
            prizes.Clear();
			// The list was cleared just above, so repeated calls do not duplicate entries; these
			// codes are what GetByCode and AddOrReplace match on.
			prizes.Add (new InfoPrize("L10",	"P10 Load",			pathIcon + "UI_MB_load.png"));
			prizes.Add (new InfoPrize("L20",	"P20 Load",			pathIcon + "UI_MB_load.png"));
			prizes.Add (new InfoPrize("L30",	"P30 Load",			pathIcon + "UI_MB_load.png"));
			prizes.Add (new InfoPrize("L40",	"P40 Load",			pathIcon + "UI_MB_load.png"));
			prizes.Add (new InfoPrize("L50",	"P50 Load",			pathIcon + "UI_MB_load.png"));
			prizes.Add (new InfoPrize("L60",	"P60 Load",			pathIcon + "UI_MB_load.png"));
			prizes.Add (new InfoPrize("L70",	"P70 Load",			pathIcon + "UI_MB_load.png"));
			prizes.Add (new InfoPrize("L80",	"P80 Load",			pathIcon + "UI_MB_load.png"));
			prizes.Add (new InfoPrize("L90",	"P90 Load",			pathIcon + "UI_MB_load.png"));
			prizes.Add (new InfoPrize("L100",	"P100 Load",		pathIcon + "UI_MB_load.png"));
			prizes.Add (new InfoPrize("L200",	"P200 Load",		pathIcon + "UI_MB_load.png"));
			prizes.Add (new InfoPrize("L300",	"P300 Load",		pathIcon + "UI_MB_load.png"));
			prizes.Add (new InfoPrize("L400",	"P400 Load",		pathIcon + "UI_MB_load.png"));
			prizes.Add (new InfoPrize("L500",	"P500 Load",		pathIcon + "UI_MB_load.png"));
			prizes.Add (new InfoPrize("ipad",	"an iPad Mini 1 Wifi 16 GB",		pathIcon + "UI_MB_ipad.png"));
			prizes.Add (new InfoPrize("ipadretina",	"an iPad Mini Retina Wifi 16 GB",pathIcon + "UI_MB_ipadretina.png"));
			prizes.Add (new InfoPrize("ipadair",	"an iPad Air Wifi 16 GB",		pathIcon + "UI_MB_ipadair.png"));
			prizes.Add (new InfoPrize("iphone6",	"an iPhone 6 16 GB",			pathIcon + "UI_MB_iphone6.png"));
			prizes.Add (new InfoPrize("iphone6plus","an iPhone 6 Plus 16 GB",		pathIcon + "UI_MB_iphone6plus.png"));
			prizes.Add (new InfoPrize("sg5",	"a Samsung Galaxy S5",				pathIcon + "UI_MB_sg5.png"));
			prizes.Add (new InfoPrize("sgn4",	"a Samsung Galaxy Note 4",			pathIcon + "UI_MB_sgn4.png"));
			prizes.Add (new InfoPrize("sxz3",	"a Sony Xperia Z3",					pathIcon + "UI_MB_sxz3.png"));
			prizes.Add (new InfoPrize("htc",	"an HTC One M8",					pathIcon + "UI_MB_htc.png"));
			prizes.Add (new InfoPrize("lgg3",	"an LG G3",							pathIcon + "UI_MB_lgg3.png"));
			prizes.Add (new InfoPrize("n6",		"a Nexus 6",						pathIcon + "UI_MB_n6.png"));
			prizes.Add (new InfoPrize("n9",		"a Nexus 9",						pathIcon + "UI_MB_n9.png"));
		}

		public static void Load()
		{
			// Clearing first means a failed read never leaves stale entries mixed with the
			// defaults.
			prizes.Clear();

			// First run: seed the defaults and write them so later loads read the file instead.
			if (!File.Exists(GetFilePath()))
			{
				InitDefaults();
				Save();
				return;
			}

			FileStream binFile = new FileStream(
				GetFilePath(),
				FileMode.Open
			);

			try
			{
				BinaryReader binReader = new BinaryReader(binFile);
				// File layout: an Int32 count, then for each prize three texts in the order code,
				// name, icon, each as written by WriteText.
				int count = binReader.ReadInt32();
				List<InfoPrize> loaded = new List<InfoPrize>();
				for (int i = 0; i < count; i++)
				{
					loaded.Add(new InfoPrize(ReadText(binReader), ReadText(binReader), ReadText(binReader)));
				}
				// Published only after every entry parsed, so a short or corrupt file never
				// exposes a half-read list.
				prizes = loaded;
			}
			catch (Exception ex)
			{
				// Any read error, such as end of stream on a truncated file, falls back to the
				// defaults without rewriting the file.
				Util.LogWarning("Failed to deserialize prizes. Reason: " + ex.Message);
				InitDefaults();
			}
			finally
			{
				// Runs on both paths, so the file is released even after a read error.
				binFile.Close();
			}
		}

		public static void Save()
		{
			Util.Log("DataPrize::Save()");

			Util.Log("Saving to: " + GetFilePath());

			// Starts null so the close below happens only if the stream was opened.
			FileStream binFile = null;
			try
			{
				binFile = new FileStream(
					GetFilePath(),
					FileMode.OpenOrCreate
				);

				BinaryWriter binWriter = new BinaryWriter(binFile);
				// The count goes first so Load knows how many triples to read.
				binWriter.Write(prizes.Count);
				foreach (InfoPrize prize in prizes)
				{
					WriteText(binWriter, prize.code);
					WriteText(binWriter, prize.name);
					WriteText(binWriter, prize.icon);
				}
				binWriter.Flush();
			}
			catch (Exception ex)
			{
				Util.LogWarning("Failed to serialize prizes. Reason: " + ex.Message);
			}

			// Placed after the catch so a failed write still releases the file.
			if (binFile != null)
			{
				binFile.Close();
			}
		}

		/// <summary>
		/// A bool flag precedes each string so null survives the round trip: null writes just
		/// false, text writes true and then a length-prefixed string, and an empty string writes
		/// true and a zero length.
		/// </summary>
		private static void WriteText(BinaryWriter writer, string text)
		{
			writer.Write(text != null);
			if (text != null)
			{
				writer.Write(text);
			}
		}

		private static string ReadText(BinaryReader reader)
		{
			// Mirrors WriteText: the flag decides whether a string follows.
			return reader.ReadBoolean() ? reader.ReadString() : null;
		}

		/// <summary>
		/// Returns the first match in list order, or null when none matches.
		/// </summary>
		public static InfoPrize GetByCode(string code)
		{
			foreach (InfoPrize prize in prizes)
			{
				if (Util.StringCompare(prize.code, code, false) == 0)
				{
					return prize;
				}
			}
			return null;
		}

		public static InfoPrize GetByName(string name)
		{
			foreach (InfoPrize prize in prizes)
			{
				if (Util.StringCompare(prize.name, name, false) == 0)
				{
					return prize;
				}
			}
			return null;
		}

		/// <summary>
		/// Matches by code; an existing entry is updated in place, so callers holding it see the
		/// change. Its icon is kept when the new icon is null or empty, e.g. passing ("L10", "X",
		/// "") renames L10 but keeps its icon. A null argument is ignored.
		/// </summary>
		public static void AddOrReplace(InfoPrize info)
		{
			if (info == null)
			{
				return;
			}

			InfoPrize entry = GetByCode(info.code);
			if (entry != null)
			{
				entry.code = info.code;
				entry.name = info.name;
				if (!string.IsNullOrEmpty(info.icon))
				{
					entry.icon = info.icon;
				}
			}
			else
			{
				// The passed object itself is stored, so later edits to it change the list.
				prizes.Add(info);
			}
		}
	}
}
