/*
 * Holds one event's name, a fresh guid and creation time, and its parameters in two forms: a
 * positional object array and a string-keyed dictionary. ParseEventString turns a query-like
 * string into both forms. The indexers return raw values or null, while the GetParameter overloads
 * convert a stored value to the requested type or fall back to a caller default. Enumeration and
 * Add work on the dictionary only, which also lets the struct take collection-initializer syntax.
 */
namespace Bellanor.Core
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	public struct EventParamsInfo : IEnumerable<KeyValuePair<string, object>>
	{
		/// <summary>
		/// Only the first '?' splits name from parameters and only the first '=' splits key from
		/// value, because both splits below pass a count of 2; '&amp;' splits at every occurrence.
		/// </summary>
		static char[] eventSeperators = new char[] { '?' };
		static char[] parameterSeperators = new char[] { '&' };
		static char[] namedParameterSeperators = new char[] { '=' };

		public readonly Guid guid;
		public readonly DateTime timestamp;

		private string m_formattedEventName;
		public string formattedEventName
		{
			get { return m_formattedEventName; }
			internal set { m_formattedEventName = value; }
		}

		private string m_unformattedEventName;
		public string unformattedEventName
		{
			get { return m_unformattedEventName; }
			internal set { m_unformattedEventName = value; }
		}

		object[] unnamedParameters;
		Dictionary<string, object> namedParameters;

		public EventParamsInfo(string eventName)
		{
			this.guid = Guid.NewGuid();
			this.timestamp = DateTime.Now;
			this.m_formattedEventName = m_unformattedEventName = eventName;
			unnamedParameters = null;
			namedParameters = null;
		}

		public EventParamsInfo(string eventName, object[] unnamedParameters)
			: this(eventName)
		{
			this.unnamedParameters = unnamedParameters;
			namedParameters = null;
		}

		public EventParamsInfo(string eventName, Dictionary<string, object> namedParameters)
			: this(eventName)
		{
			this.namedParameters = namedParameters;
			unnamedParameters = null;
		}

		public EventParamsInfo(string eventName, object[] unnamedParameters, Dictionary<string, object> namedParameters)
			: this(eventName)
		{
			this.unnamedParameters = unnamedParameters;
			this.namedParameters = namedParameters;
		}

		public static EventParamsInfo ParseEventString(string eventString)
		{
			EventParamsInfo epi = new EventParamsInfo();

			string[] eventNameParamsSplit = eventString.Split(eventSeperators, 2);

			if(eventNameParamsSplit != null && eventNameParamsSplit.Length > 1)
			{
				string eventName = eventNameParamsSplit[0];

				// For "Jump?height=3&fast" this gives ["height=3", "fast"]; both land in the
				// positional array as raw strings, and only "height=3" also adds height -> "3" to
				// the dictionary, with a repeated key keeping its last value.
				string[] paramsSplit = eventNameParamsSplit[1].Split(parameterSeperators);
				object[] parsedUnnamedParameters = new object[paramsSplit.Length];
				Dictionary<string, object> parsedNamedParameters = new Dictionary<string, object>();

				if(paramsSplit != null && paramsSplit.Length > 0)
				{
					for(int i = 0; i < paramsSplit.Length; i++)
					{
						parsedUnnamedParameters[i] = paramsSplit[i];

						string[] valueKeySplit = paramsSplit[i].Split(namedParameterSeperators, 2);

						if(valueKeySplit != null && valueKeySplit.Length > 1)
						{
							string key = valueKeySplit[0];
							object value = valueKeySplit[1];
							parsedNamedParameters[key] = value;
						}
					}
				}

				epi = new EventParamsInfo(eventName, parsedUnnamedParameters, parsedNamedParameters);
				epi.formattedEventName = eventName;
				// The formatted name is the part before '?' and is what KoEvents matches listeners
				// on, while the unformatted name keeps the whole original string.
				epi.unformattedEventName = eventString;
			}
			else
			{
				// No '?' means no parameters: both names are the full string and both parameter
				// stores stay null.
				epi = new EventParamsInfo(eventString);
				epi.formattedEventName = eventString;
				epi.unformattedEventName = eventString;
			}

			return epi;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			// Enumeration covers named parameters only; an empty dictionary stands in when none
			// exist so a foreach still works.
			return (namedParameters ?? new Dictionary<string, object>()).GetEnumerator();
		}

		IEnumerator<KeyValuePair<string, object>> IEnumerable<KeyValuePair<string, object>>.GetEnumerator()
		{
			return (namedParameters ?? new Dictionary<string, object>()).GetEnumerator();
		}

		/// <summary>
		/// Unlike the string indexer's setter, Dictionary.Add throws on a duplicate key. Because
		/// this is a struct, a dictionary created here exists only on this copy, whereas copies
		/// made after it exists share it.
		/// </summary>
		public void Add(string key, object value)
		{
			// guarantee the namedParameters was initialized somehow
			if(namedParameters == null)
				namedParameters = new Dictionary<string, object>();

			namedParameters.Add(key, value);
		}

		public object this[int index]
		{
			get
			{
				object result = null;

				if (unnamedParameters != null && index >= 0 && index < unnamedParameters.Length)
					result = unnamedParameters[index];

				return result;
			}
		}

		/// <summary>
		/// A null name is looked up as the empty string; a missing key or absent dictionary yields
		/// null rather than throwing.
		/// </summary>
		public object this[string name]
		{
			get
			{
				object result = null;

				if (namedParameters != null && namedParameters.TryGetValue(name != null ? name : string.Empty, out result) == false)
					result = null;

				return result;
			}

			set
			{
				// guarantee the namedParameters was initialized somehow
				if(namedParameters == null)
					namedParameters = new Dictionary<string, object>();

				namedParameters[name] = value;
			}
		}

		public int UnnamedParameterCount
		{
			get
			{
				return unnamedParameters == null ? 0 : unnamedParameters.Length;
			}
		}

		public int NamedParameterCount
		{
			get
			{
				return namedParameters == null ? 0 : namedParameters.Count;
			}
		}

		/// <summary>
		/// These two return null, not an empty sequence, when no parameters of that kind were
		/// given, while the counts above return 0 for the same case.
		/// </summary>
		public IEnumerable<object> UnnamedParameters
		{
			get
			{
				return this.unnamedParameters;
			}
		}

		public IEnumerable<KeyValuePair<string, object>> NamedParameters
		{
			get
			{
				return this.namedParameters;
			}
		}

		// overloaded function to add additional friendliness
		public T GetParameter<T>(string name, T fallback = default(T))
		{
			// Conversion order: an exact type match is returned as is; otherwise a string goes
			// through the KoTextTools JSON serializer when one is set, and any other value through
			// Convert.ChangeType. A parsed "3" read as int yields 3 by either path. Conversion
			// exceptions are logged and the fallback returned.
			T result = fallback;
			object value = null;

			// sanity check, there must be a dictionary, the name must be valid, and the name must be in the dict
			if(namedParameters != null && namedParameters.TryGetValue(name != null ? name : string.Empty, out value))
			{
				// go through the param parsing mechanisms

				// 1) Direct Cast
				if(value is T)
				{
					result = (T)value;
				}
				else
				{
					// 2) Json string cast
					try
					{
						if(value is string && KoTextTools.jsonSerializer != null)
						{
							result = KoTextTools.jsonSerializer.Deserialize<T>((string)value);
						}
						else
						{
							// 3) Helpful Cast
							result = (T)Convert.ChangeType(value, typeof(T));
						}
					}
					catch(Exception ex)
					{
						KoLogger.LogException(ex);

						KoLogger.LogWarning(string.Format("Parameter with name \"{0}\" could not be parsed as a \"{1}\". Using fallback", name, typeof(T).Name));

						// 3) Fallback or in the event of unlucky parsing.. fallback
						result = fallback;
					}
				}
			}
			else
			{
				// 3) Fallback (no parameters are set)
				result = fallback;
			}

			return result;
		}

		public T GetParameter<T>(int index, T fallback = default(T))
		{
			// Same conversion order as the named overload; an index outside the array, or no
			// array, returns the fallback without logging.
			T result = fallback;

			// sanity check, there must be a valid array and valid index
			if(unnamedParameters != null && index >= 0 && index < unnamedParameters.Length)
			{
				object value = unnamedParameters[index];

				// go through the param parsing mechanisms

				// 1) Direct Cast
				if(value is T)
				{
					result = (T)value;
				}
				else
				{
					// 2) Json string cast
					try
					{
						if(value is string && KoTextTools.jsonSerializer != null)
						{
							result = KoTextTools.jsonSerializer.Deserialize<T>((string)value);
						}
						else
						{
							// 3) Helpful Cast
							result = (T)Convert.ChangeType(value, typeof(T));
						}
					}
					catch(Exception ex)
					{
						KoLogger.LogException(ex);

						KoLogger.LogWarning(string.Format("Parameter at index {0} could not be parsed as a \"{1}\". Using fallback", index, typeof(T).Name));

						// 3) Fallback or in the event of unlucky parsing.. fallback
						result = fallback;
					}
				}
			}
			else
			{
				// 3) Fallback (no parameters are set)
				result = fallback;
			}

			return result;
		}
	}
}
