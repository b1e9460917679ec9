using System.Collections.Generic;
using System;
using System.IO;
using System.Text;

using UnityEngine;

using ALTMiniJSON;

namespace LORVINEX
{
	/// <summary>
	/// Live transaction reporting.
	/// 
	/// Entries are buffered, appended to a log file as semicolon-delimited lines in the order
	/// user, dateTime, delta, balance, itemCode, eventCode+"/"+description,
	/// realMoneyCurrency, realMoneyAmount, extras
	/// and the log file is sent to the server.
	/// </summary>
	public static class Transactions
	{
		/// <summary>
		/// A transaction record. delta and balance start at -1, and that value is written as-is
		/// when a caller leaves them unset.
		/// </summary>
		public class Entry
		{
			public Entry()
			{
				this.dateTime = DateTime.Now;
			}

			public Entry(Entry e)
			{
				Copy(e);
			}

			/// <summary>
			/// Copies field by field, so buffer slots are reused and Add allocates nothing.
			/// </summary>
			public void Copy(Entry e)
			{
				this.dateTime = e.dateTime;
				this.delta = e.delta;
				this.balance = e.balance;
				this.user = e.user;
				this.itemCode = e.itemCode;
				this.realMoney = e.realMoney;
				this.realMoneyAmount = e.realMoneyAmount;
				this.realMoneyCurrency = e.realMoneyCurrency;
				this.eventCode = e.eventCode;
				this.description = e.description;
				this.extras = e.extras;
			}
			
			public int delta = -1;
			public int balance = -1;
			public DateTime dateTime;
			public string user = "default";
			public string itemCode;
			public string realMoney;
			public string realMoneyAmount;
			public string realMoneyCurrency;
			public string eventCode;
			public string description;

			// optional serialized JSON extras
			public string extras;
		}

		// transaction entry count
		private const int MAX_ENTRIES = 64;

		/// <summary>
		/// A fixed pool of reusable slots. Init must fill it before the first Add, because Add
		/// copies into an existing Entry.
		/// </summary>
		private static Entry[] entries = new Entry[MAX_ENTRIES];
		private static int count = 0;

		public const string FILENAME_LOG = "transactions.log";

		public static Dictionary<string, object> extras = new Dictionary<string, object>();
		public static string extrasStr = null;

		/// <summary>
		/// Call once only. UpdateExtras uses Dictionary.Add, which throws on a key already present.
		/// </summary>
		public static void Init()
		{
			for (int i = 0; i < MAX_ENTRIES; ++i)
				entries[i] = new Entry();

			
			UpdateExtras();
		}
		
		private static void UpdateExtras()
		{
			if (extras == null)
				return;
			
			extras.Add("deviceModel", SystemInfo.deviceModel);
			extras.Add("deviceName", SystemInfo.deviceName);
			extras.Add("deviceType", SystemInfo.deviceType);
			extras.Add("deviceUniqueID", SystemInfo.deviceUniqueIdentifier);
			extras.Add("os", SystemInfo.operatingSystem);
			extras.Add("processor", SystemInfo.processorType);
			extras.Add("memory", SystemInfo.systemMemorySize);
			
			// Serialized once here, this is the extras text for every entry that has none of its
			// own.
			extrasStr = ALTMiniJSON.Json.Serialize(extras);
		}

		/// <summary>
		/// Add the specified Transaction entry.
		/// </summary>
		/// <param name="e">Entry</param>
		public static void Add(Entry e)
		{
			if (e == null)
				return;
			
			// count stays below MAX_ENTRIES because reaching the limit flushes and resets it to 0.
			// The 64th Add writes all 64 lines.
			entries[count].Copy(e);
			count++;

			if (count >= MAX_ENTRIES)
			{
				FlushToFile();
			}
		}

		/// <summary>
		/// Flushes buffered entries to file and resets entries.
		/// </summary>
		public static void FlushToFile()
		{
			if (count <= 0)
				return;

			string path = Path.Combine(Application.persistentDataPath, FILENAME_LOG);
			Util.Log("FlushToFile " + path);
			string timeFormat = "yyyy-MM-dd HH:mm:ssK";
			string delimiter = ";";

			// AppendText creates the file if it is missing and adds to its end. Lines from earlier
			// flushes stay until SendToServer empties the file. A failed write is logged, and the
			// buffered entries are dropped so later adds still have room.
			try
			{
				using (StreamWriter sw = File.AppendText(path))
				{
					for (int i = 0; i < count; ++i)
					{
						StringBuilder sb = new StringBuilder(512);
						Entry e = entries[i];

						// writes in expected order for the server
						sb.Append(e.user);
						// DateTime.Now has local kind, so K appends the local UTC offset.
						sb.Append(delimiter).Append(e.dateTime.ToString(timeFormat));
						sb.Append(delimiter).Append(e.delta.ToString());
						sb.Append(delimiter).Append(e.balance.ToString());
						sb.Append(delimiter).Append(e.itemCode);
						// Values must not contain the delimiter, because nothing here escapes it. A
						// stray semicolon shifts every later column.
						sb.Append(delimiter).Append(e.eventCode).Append("/").Append(e.description);
						sb.Append(delimiter).Append(e.realMoneyCurrency);
						sb.Append(delimiter).Append(e.realMoneyAmount);

						if (string.IsNullOrEmpty(e.extras))
							sb.Append(delimiter).Append(extrasStr);
						else
							sb.Append(delimiter).Append(e.extras);

						string line = sb.ToString();
						Util.LogDebug("Flush " + line);
						sw.WriteLine(line);
					}
				}
			}
			catch (Exception ex)
			{
				Util.LogWarning("The file could not be written: " + ex.Message);
			}

			// reset the counter
			count = 0;
		}

		/// <summary>
		/// Sends the logged transaction entries to the server.
		/// </summary>
		public static void SendToServer()
		{
			// Sends the whole file, then empties it. A missing file is logged and ends the call.
			// Entries still buffered are not included unless FlushToFile ran first.
			string readText = string.Empty;

			string fileLocation = Path.Combine(Application.persistentDataPath, FILENAME_LOG);
			byte[] bytes = null;
			try
			{
				using (BinaryReader reader = new BinaryReader(File.Open(fileLocation, FileMode.Open)))
				{
					Int64 length = reader.BaseStream.Length;
					// The cast to int limits one read to int.MaxValue bytes.
					bytes = reader.ReadBytes((int)length);
				}
			} catch (Exception e) {
                Util.LogWarning("The file could not be read: " + e.Message);
                return;
			}

			readText = Encoding.UTF8.GetString(bytes);

			Util.Log("read string " + readText);

            if (String.IsNullOrEmpty(readText.Trim()))
                return;

			AltitudePlatformMgr.Instance.apiSendLog(readText);

			// rewrite the file, truncate it
			File.WriteAllText(fileLocation, string.Empty);
		}
	}
}
