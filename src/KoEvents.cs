namespace Bellanor.Core
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Events manager. Allows for generic event dispatching
	/// between scripts.
	/// Even Listeners can listen for events based on strings
	/// They can also register functions (delegates) to receive a copy
	/// of the eventname as well as any additional information sent
	/// when the event is fired
	/// This allows classes to respond to events
	/// in a generic (but strongly defind) manner
	/// </summary>
	public sealed class KoEvents
	{
		// making this public allows us to toggle event history during runtime
		public static bool supportsEventHistory = false;
		/// <summary>
		/// When on, a dispatch with no arguments treats the text after '?' in the event name as
		/// parameters.
		/// </summary>
		public static bool allowParameterParsing = true;

		public delegate void EventWithMessage(EventParamsInfo epi);
		public delegate void EventWithoutMessage();

		private class RegisteredEventContainer
		{
			public EventWithoutMessage eventWithoutMessage;
			public EventWithMessage eventWithMessage;

			public EventWithoutMessage oneTimeEventWithoutMessage;
			public EventWithMessage oneTimeEventWithMessage;

			/// <summary>
			/// Persistent handlers run before one-time ones. If any handler throws, the rest of
			/// this container is skipped and the exception is logged. One-time handlers are cleared
			/// in finally, so they are dropped even if an earlier throw meant they never ran.
			/// </summary>
			public void Invoke(EventParamsInfo epi)
			{
				try
				{
					if(eventWithMessage != null)
						{ eventWithMessage(epi); }

					if(eventWithoutMessage != null)
						{eventWithoutMessage();}

					if (oneTimeEventWithMessage != null)
							{ oneTimeEventWithMessage(epi); }

					if (oneTimeEventWithoutMessage != null)
							{ oneTimeEventWithoutMessage(); }
				}
				catch(Exception exception)
				{
					KoLogger.LogException(exception);
				}
				finally
				{
					oneTimeEventWithMessage = null;
					oneTimeEventWithoutMessage = null;
				}
			}
		}


		/// <summary>
		/// Maps event name to listener to handlers. There is one container per listener per name,
		/// so a listener can hold several handlers under one name.
		/// </summary>
		private static Dictionary<string, Dictionary<IEventListener, RegisteredEventContainer>> eventLookup = new Dictionary<string, Dictionary<IEventListener, RegisteredEventContainer>>();
		private static LinkedList<EventParamsInfo> eventHistory = new LinkedList<EventParamsInfo>();

		/// <summary>
		/// Drops all registrations but keeps the event history.
		/// </summary>
		public static void Shutdown()
		{
			eventLookup.Clear();

			KoLogger.Log("KoEvents shutdown");
		}

		/// <summary>
		/// Removes the listener under every event name; per-name dictionaries stay behind even when
		/// empty.
		/// </summary>
		public static void RemoveListener(IEventListener eventListener)
		{
			foreach(var registeredLists in eventLookup.Values)
			{
				registeredLists.Remove(eventListener);
			}
		}

		public static void RegisterEventListener(string eventName, IEventListener eventListener, EventWithMessage eventWithMessage)
		{
			// += combines delegates, so registering the same handler twice makes it run twice per
			// dispatch.
			GetRegisteredEventContainer(eventName, eventListener).eventWithMessage += eventWithMessage;
		}

		public static void RegisterEventListener(string eventName, IEventListener eventListener, EventWithoutMessage eventWithoutMessage)
		{
			GetRegisteredEventContainer(eventName, eventListener).eventWithoutMessage += eventWithoutMessage;
		}

		public static void RegisterOneTimeEvent(string eventName, IEventListener eventListener, EventWithMessage eventWithMessage)
		{
			GetRegisteredEventContainer(eventName, eventListener).oneTimeEventWithMessage += eventWithMessage;
		}

		public static void RegisterOneTimeEvent(string eventName, IEventListener eventListener, EventWithoutMessage eventWithoutMessage)
		{
			GetRegisteredEventContainer(eventName, eventListener).oneTimeEventWithoutMessage += eventWithoutMessage;
		}

		public static void DispatchEvent(string eventName, params object[] eventParams)
		{
			var epi = new EventParamsInfo(eventName, eventParams);

			// handle parameter strings
			if(allowParameterParsing)
			{
				// Explicit arguments win. The name is parsed only when none are given, so
				// "Open?id=3" dispatched with arguments is looked up under the full string.
				if(eventParams == null || eventParams.Length <= 0)
				{
					epi = EventParamsInfo.ParseEventString(eventName);
					// update the event name to after removing the parameter strings
					eventName = epi.formattedEventName;
				}
			}

			DispatchEpi(epi);
		}

		public static void DispatchEvents(IList<string> eventNames, params object[] eventParams)
		{
			if(eventNames != null)
			{
				for(int i = 0; i < eventNames.Count; i++)
				{
					DispatchEvent(eventNames[i], eventParams);
				}
			}
		}

		/// <summary>
		/// Arguments are read as key, value pairs. An unpaired trailing item is ignored and a
		/// repeated key keeps the last value, e.g. ("a", 1, "b") gives {a: 1}.
		/// </summary>
		public static void DispatchEventWithNamedParameters(string eventName, params object[] eventParams)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>();

			// go through the parameters, getting the dictionary items
			for (int i = 0; i < eventParams.Length - 1; i += 2)
			{
				// cast to string (may not be good if called with incorrect pairs!)
				var key = eventParams[i].ToString();
				var value = eventParams[i + 1];
				parameters[key] = value;
			}

			DispatchEpi(new EventParamsInfo(eventName, parameters));
		}

		private static void DispatchEpi(EventParamsInfo epi)
		{
			// Looks up by the name with its parameter part stripped when there is one.
			string eventName = epi.formattedEventName != null ? epi.formattedEventName : epi.unformattedEventName;

			Dictionary<IEventListener, RegisteredEventContainer> registeredEvents = null;

			// keep track of the event
			AddEventToHistory(epi);

			// try and get the dictionary of registered events
			if(eventLookup.TryGetValue(eventName, out registeredEvents))
			{
				// copy the container list, since it may change during invoking events
				var containerList = new List<RegisteredEventContainer>(registeredEvents.Values);

				for(int i = 0; i < containerList.Count; i++)
				{
					var container = containerList[i];

					// ensure the container is still valid
					if(registeredEvents.ContainsValue(container))
					{
						container.Invoke(epi);
					}
					else
					{
						KoLogger.Debug("Events", "[KoEvents] DispatchEvent: Event container has been removed mid-execution. It will be skipped");
					}
				}
			}
		}

		/// <summary>
		/// Returns the live list, so it keeps growing while supportsEventHistory is on and is never
		/// trimmed.
		/// </summary>
		public static IEnumerable<EventParamsInfo> GetEventHistory()
		{
			return eventHistory;
		}

		public static IEnumerable<EventParamsInfo> GetEventHistoryReversed()
		{
			var current = eventHistory.Last;
			while (current != null)
			{
				yield return current.Value;
				current = current.Previous;
			}
		}

		public static void ClearEventHistory()
		{
			eventHistory.Clear();
		}

		// utility function to get (or create) the RegisteredEvent container
		private static RegisteredEventContainer GetRegisteredEventContainer(string eventID, IEventListener eventListener)
		{
			// this is a great way to not get caught up in all manner of null references and
			// headaches while initializing
			Dictionary<IEventListener, RegisteredEventContainer> registeredEvents = null;
			RegisteredEventContainer registeredEventContainer = null;

			// lookup the dictionary (creating it if necessary)
			if(!eventLookup.TryGetValue(eventID, out registeredEvents))
			{
				// Creates the per-name and per-listener entries on first registration, so
				// registering works for a name that was never seen before.
				registeredEvents = eventLookup[eventID] = new Dictionary<IEventListener, RegisteredEventContainer>();
			}

			// lookup the container, creating it if necessary
			if(!registeredEvents.TryGetValue(eventListener, out registeredEventContainer))
			{
				registeredEventContainer = registeredEvents[eventListener] = new RegisteredEventContainer();
			}

			return registeredEventContainer;
		}

		private static void AddEventToHistory(EventParamsInfo epi)
		{
			if(supportsEventHistory)
			{
				eventHistory.AddLast(epi);
			}
		}
	}
}
