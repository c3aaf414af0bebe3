/*
 * Writes values into a flat string-to-string dictionary for a save, turning each into the text
 * format KoLoadingContext parses back, under the same key constants. Each Save call overwrites any
 * earlier value for its key. The typed properties are write-only shortcuts for the standard header
 * keys.
 */
using System;
using System.Collections.Generic;

namespace Bellanor.Core.Serialization
{
    public class KoSavingContext
    {
        public const string GAME_VERSION = "gameVersion";
        public const string ENGINE_VERSION = "engineVersion";
        public const string SAVE_FORMAT_VERSION = "saveFormatVersion";
        public const string SAVE_NUMBER = "saveNumber";
        public const string SAVE_TIMESTAMP = "saveTimestamp";

        public Dictionary<string, string> database;
        public bool didEncounterError;

        public string gameVersion
        {
            set { SaveString(GAME_VERSION, value); }
        }

        public string bellanorVersion
        {
            set { SaveString(ENGINE_VERSION, value); }
        }

        public int saveNumber
        {
            set { SaveInt(SAVE_NUMBER, value); }
        }

        public uint saveFormatVersion
        {
            // Values above int.MaxValue wrap to negatives in the default unchecked context, e.g.
            // 3000000000 is stored as -1294967296; the loader casts back to uint to restore it.
            set { SaveInt(SAVE_FORMAT_VERSION, (int)value); }
        }

        public DateTime timestamp
        {
            set { SaveDateTime(SAVE_TIMESTAMP, value); }
        }

        public KoSavingContext(Dictionary<string, string> data)
        {
            database = data;
        }

        public void SaveInt(string key, int value)
        {
            this.database[key] = value.ToString();
        }

        public void SaveFloat(string key, float value)
        {
            this.database[key] = value.ToString();
        }

        public void SaveString(string key, string value)
        {
            this.database[key] = value;
        }

        public void SaveDouble(string key, double value)
        {
            this.database[key] = value.ToString();
        }

        public void SaveDateTime(string key, DateTime value)
        {
            // Ticks are stored so the loader can rebuild a DateTime with the same tick count
            // through new DateTime(long).
            this.database[key] = value.Ticks.ToString();
        }

        public void SaveTimeSpan(string key, TimeSpan value)
        {
            this.database[key] = value.Ticks.ToString();
        }

        public void SaveObject(string key, object value)
        {
            // Objects go through the same JSON serializer that KoLoadingContext.LoadObject
            // deserializes with.
            this.database[key] = KoTextTools.jsonSerializer.Serialize(value, false);
        }

        public bool DoesKeyExist(string key)
        {
            return this.database.ContainsKey(key);
        }
    }
}
