/*
 * Forwards events and user properties to Firebase Analytics through one lazily created shared
 * instance. A plain event name passes straight through. A PredefinedEvent is first turned into a
 * snake_case name. A parameter dictionary is converted into an array of Firebase Parameters, each
 * typed by its value's runtime type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Firebase.Analytics;

namespace PriraRen.Skeleton.Analytics.Managers
{
    /// <summary>
    /// Sends events and user properties to Firebase Analytics.
    /// </summary>
    public class AnalyticsManager
    {
        private static AnalyticsManager s_instance = null;

        public static AnalyticsManager Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new AnalyticsManager();
                }
                return s_instance;
            }
        }

        public void LogEvent(string a_eventName)
        {
            FirebaseAnalytics.LogEvent(a_eventName);
        }

        public void LogEvent(string a_eventName, Dictionary<string, object> a_parameters)
        {
            // a_parameters must not be null, because GetParameters calls Select on it and that
            // throws ArgumentNullException on null.
            FirebaseAnalytics.LogEvent(a_eventName, GetParameters(a_parameters));
        }

        public void LogEvent(PredefinedEvent a_event, Dictionary<string, object> a_parameters)
        {
            LogEvent(GetEventName(a_event), a_parameters);
        }

        public void SetUserProperty(string a_name, string a_value)
        {
            FirebaseAnalytics.SetUserProperty(a_name, a_value);
        }

        /// <summary>
        /// The snake_case name without the prefix, e.g. EventTutorialBegin gives "tutorial_begin".
        /// </summary>
        private static string GetEventName(PredefinedEvent a_event)
        {
            // Cuts off the first five characters, so every PredefinedEvent member's name must
            // start with "Event". A name shorter than five characters makes Substring throw.
            string name = a_event.ToString().Substring("Event".Length);
            // The lookbehind keeps the first letter from getting an underscore, while every later
            // capital gets one, even inside a run. For example "LevelUP" becomes "Level_U_P" and
            // then "level_u_p".
            return Regex.Replace(name, "(?<!^)([A-Z])", "_$1").ToLowerInvariant();
        }

        /// <summary>
        /// Whole numbers go as long, fractions as double, anything else as text.
        /// </summary>
        private static Parameter[] GetParameters(Dictionary<string, object> a_parameters)
        {
            // Only int and long reach the long branch, and only float and double reach the double
            // branch. short, byte, decimal and bool all go as text, so true is sent as "True", and
            // a null value becomes an empty string.
            return a_parameters.Select(p =>
                p.Value is int || p.Value is long ? new Parameter(p.Key, Convert.ToInt64(p.Value))
                : p.Value is float || p.Value is double ? new Parameter(p.Key, Convert.ToDouble(p.Value))
                : new Parameter(p.Key, Convert.ToString(p.Value))).ToArray();
        }
    }
}
