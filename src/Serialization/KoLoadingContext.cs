/*
 * Reads a save back out of a flat string-to-string dictionary, turning each stored string into the
 * type asked for and returning the caller's fallback when the key is absent. It mirrors
 * KoSavingContext, which uses the same key constants and text formats; for example a DateTime
 * saved as its tick count is rebuilt from that count here. loadResult carries the outcome of a
 * load back to the caller.
 */
using System;
using System.Collections.Generic;

namespace Bellanor.Core.Serialization
{
    public class KoLoadingContext
    {
        public const string GAME_VERSION = "gameVersion";
        public const string ENGINE_VERSION = "engineVersion";
        public const string SAVE_FORMAT_VERSION = "saveFormatVersion";
        public const string SAVE_NUMBER = "saveNumber";
        public const string SAVE_TIMESTAMP = "saveTimestamp";

        /// <summary>
        /// ErrorOccured is an alias with the same value as ErrorOccuredUseBackup, not a separate
        /// outcome.
        /// </summary>
        public enum LoadResult
        {
            Successful = 0,
            ErrorOccuredUseBackup,
            ErrorOccuredClearSave,

            ErrorOccured = ErrorOccuredUseBackup,
        }

        public Dictionary<string, string> database;
        public LoadResult loadResult;

        public string gameVersion
        {
            get { return this.LoadString(GAME_VERSION, null); }
        }

        public string bellanorVersion
        {
            get { return this.LoadString(ENGINE_VERSION, null); }
        }

        public int saveNumber
        {
            get { return this.LoadInt(SAVE_NUMBER); }
        }

        public uint saveFormatVersion
        {
            // The cast to uint undoes the cast to int on save, so a value like 3000000000, stored
            // as -1294967296, reads back unchanged.
            get { return (uint)this.LoadInt(SAVE_FORMAT_VERSION); }
        }

        public DateTime timestamp
        {
            get { return this.LoadDateTime(SAVE_TIMESTAMP); }
        }

        public KoLoadingContext()
        {
            database = new Dictionary<string, string>();
        }

        public KoLoadingContext(Dictionary<string, string> data)
        {
            // The given dictionary is used as is, not copied, so later changes to it show through
            // here.
            database = data;
        }

        public int LoadInt(string key, int fallback = 0)
        {
            if (!this.database.ContainsKey(key))
            {
                return fallback;
            }
            // Only a missing key falls back; a present but non-numeric value makes int.Parse
            // throw.
            return int.Parse(this.database[key]);
        }

        public float LoadFloat(string key, float fallback = 0f)
        {
            if (!this.database.ContainsKey(key))
            {
                return fallback;
            }
            return float.Parse(this.database[key]);
        }

        public string LoadString(string key, string fallback = null)
        {
            if (!this.database.ContainsKey(key))
            {
                return fallback;
            }
            return this.database[key];
        }

        public double LoadDouble(string key, double fallback = 0)
        {
            if (!this.database.ContainsKey(key))
            {
                return fallback;
            }
            return double.Parse(this.database[key]);
        }

        public DateTime LoadDateTime(string key, DateTime fallback = default(DateTime))
        {
            if (!this.database.ContainsKey(key))
            {
                return fallback;
            }
            // Only the tick count is stored, so the DateTime comes back with an unspecified kind.
            return new DateTime(long.Parse(this.database[key]));
        }

        public TimeSpan LoadTimeSpan(string key, TimeSpan fallback = default(TimeSpan))
        {
            if (!this.database.ContainsKey(key))
            {
                return fallback;
            }
            return new TimeSpan(long.Parse(this.database[key]));
        }

        public T LoadObject<T>(string key, T fallback = default(T))
        {
            // Unlike the other loaders, any deserialization failure is caught and the fallback is
            // returned instead of throwing.
            T result = fallback;
            if (this.database.ContainsKey(key))
            {
                try
                {
                    result = KoTextTools.jsonSerializer.Deserialize<T>(this.database[key]);
                }
                catch
                {
                    result = fallback;
                }
            }
            return result;
        }

        public bool DoesKeyExist(string key)
        {
            return this.database.ContainsKey(key);
        }
    }
}
