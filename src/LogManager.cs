/*
 * Sends log, assert and tracking calls to a list of providers: one writes to the Unity console,
 * and the other posts form data to a URL taken from the client parameters table. LogManager
 * prefixes each log message and failed assert with the calling method's type and name, found by
 * walking the call stack. It then passes the text to every registered provider in registration
 * order. initialize must run before any call; until it does the list is empty and messages go
 * nowhere. Tracking data is a flat string map, which the console provider prints as a JSON-like
 * object and the remote provider sends as separate form fields.
 */
using MyContainerLib;
using MySingleton;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace TalsaTo
{
    public class LogProviderDebug : LogProvider
    {
        /// <summary>
        /// Each call appends to the text built so far: {0} is that text, {1} the key and {2} the
        /// value, and only the non-first format adds a leading comma.
        /// </summary>
        private const string FORMAT_TRACK_FIRST_ITEM = @"{0}""{1}"":""{2}""";
        private const string FORMAT_TRACK_NON_FIRST_ITEM = @"{0},""{1}"":""{2}""";

        public LogProviderDebug()
        {
        }

        public void log(string data)
        {
            Debug.Log(data);
        }

        public void log(string format, params object[] args)
        {
            Debug.LogFormat(format, args);
        }

        public void assert(bool condition, string message)
        {
        }

        public void assert(bool condition, string format, params object[] args)
        {
        }

        /// <summary>
        /// For example, a map of level=3 and mode=easy prints {"level":"3","mode":"easy"}, and an
        /// empty map prints {}. Keys and values are inserted as they are, in the dictionary's
        /// enumeration order.
        /// </summary>
        public void track(Dictionary<string, string> data)
        {
            string detail = @"{";
            bool firstItem = true;
            foreach (var item in data)
            {
                if (firstItem)
                {
                    firstItem = false;
                    detail = StringUtils.generateString(FORMAT_TRACK_FIRST_ITEM, detail, item.Key, item.Value);
                }
                else
                {
                    detail = StringUtils.generateString(FORMAT_TRACK_NON_FIRST_ITEM, detail, item.Key, item.Value);
                }
            }
            detail += @"}";
            Debug.Log(detail);
        }
    }

    public class LogProviderLoggly : LogProvider
    {
        private const string FIELD_NAME_TYPE = "type";
        private const string FIELD_NAME_LOG = "log";
        private const string FIELD_NAME_MESSAGE = "message";
        private const string FIELD_NAME_DEVICE_MODEL = "deviceModel";
        private const string FIELD_VALUE_LOG = "log";
        private const string FIELD_VALUE_ASSERT = "assert";
        private const string FIELD_VALUE_TRACK = "track";

        public LogProviderLoggly()
        {
        }

        /// <summary>
        /// Sends a form with type=log, the device model and the text to the configured URL.
        /// Constructing the WWW starts the POST, and the request is not awaited.
        /// </summary>
        public void log(string data)
        {
            WWWForm form = new WWWForm();
            form.AddField(FIELD_NAME_TYPE, FIELD_NAME_LOG);
            addCommonField(form);
            form.AddField(FIELD_NAME_LOG, data);
            WWW www = new WWW(TableManager.instance.getClientParamsItem().logglyUrl, form);
        }

        /// <summary>
        /// The remote provider fills in the arguments itself before sending, unlike the console
        /// provider, which leaves formatting to Debug.LogFormat.
        /// </summary>
        public void log(string format, params object[] args)
        {
            string logData = StringUtils.generateString(format, args);
            log(logData);
        }

        public void assert(bool condition, string message)
        {
            // A true condition sends nothing; only a failure posts a form of type assert with the
            // message.
            if (condition)
            {
                return;
            }
            WWWForm form = new WWWForm();
            form.AddField(FIELD_NAME_TYPE, FIELD_VALUE_ASSERT);
            addCommonField(form);
            form.AddField(FIELD_NAME_MESSAGE, message);
            WWW www = new WWW(TableManager.instance.getClientParamsItem().logglyUrl, form);
        }

        public void assert(bool condition, string format, params object[] args)
        {
            string logData = StringUtils.generateString(format, args);
            assert(condition, logData);
        }

        /// <summary>
        /// Each map entry becomes its own form field, sent alongside type=track and the device
        /// model.
        /// </summary>
        public void track(Dictionary<string, string> data)
        {
            WWWForm form = new WWWForm();
            form.AddField(FIELD_NAME_TYPE, FIELD_VALUE_TRACK);
            addCommonField(form);
            foreach (var item in data)
            {
                form.AddField(item.Key, item.Value);
            }
            WWW www = new WWW(TableManager.instance.getClientParamsItem().logglyUrl, form);
        }

        private void addCommonField(WWWForm form)
        {
            form.AddField(FIELD_NAME_DEVICE_MODEL, SystemInfo.deviceModel);
        }
    }

    public class LogManager : SingletonBase<LogManager>
    {
        /// <summary>
        /// Produces a prefix such as "[TalsaTo.GameBoardManager.undo]: ".
        /// </summary>
        private const string FORMAT_METHOD_INFO = @"[{0}.{1}]: ";
        private const string FORMAT_LOG_ASSERT = @"{0}{1}";
        /// <summary>
        /// Filled by initialize; every public call walks it in registration order, console provider
        /// first and then remote.
        /// </summary>
        private List<LogProvider> m_providers = new List<LogProvider>();

        public LogManager()
        {
        }

        public void initialize()
        {
            registerProvider(new LogProviderDebug());
            registerProvider(new LogProviderLoggly());
        }

        public void log(string data)
        {
            string logData = StringUtils.generateString(FORMAT_LOG_ASSERT, generateMethodInfoForLog(), data);
            for (int i = 0; i < m_providers.Count; i++)
            {
                LogProvider provider = m_providers[i];
                provider.log(logData);
            }
        }

        public void log(string format, params object[] args)
        {
            // Only the format string gets the prefix; args are passed through unchanged and each
            // provider formats them.
            string logData = StringUtils.generateString(FORMAT_LOG_ASSERT, generateMethodInfoForLog(), format);
            for (int i = 0; i < m_providers.Count; i++)
            {
                LogProvider provider = m_providers[i];
                provider.log(logData, args);
            }
        }

        public void assert(bool condition, string message)
        {
            // A true condition returns before the stack is walked, so passing asserts skip the
            // stack inspection.
            if (condition)
            {
                return;
            }
            string logData = StringUtils.generateString(FORMAT_LOG_ASSERT, generateMethodInfoForLog(), message);
            for (int i = 0; i < m_providers.Count; i++)
            {
                LogProvider provider = m_providers[i];
                provider.assert(condition, logData);
            }
        }

        public void assert(bool condition, string format, params object[] args)
        {
            if (condition)
            {
                return;
            }
            string logData = StringUtils.generateString(FORMAT_LOG_ASSERT, generateMethodInfoForLog(), format);
            for (int i = 0; i < m_providers.Count; i++)
            {
                LogProvider provider = m_providers[i];
                provider.assert(condition, logData, args);
            }
        }

        public void track(Dictionary<string, string> data)
        {
            for (int i = 0; i < m_providers.Count; i++)
            {
                LogProvider provider = m_providers[i];
                provider.track(data);
            }
        }

        private void registerProvider(LogProvider provider)
        {
            m_providers.Add(provider);
        }

        /// <summary>
        /// Frame 0 is this method and frame 1 is the public LogManager method, so frame 2 is
        /// whoever called LogManager. Calling this from any deeper helper would report the wrong
        /// method.
        /// </summary>
        private string generateMethodInfoForLog()
        {
            StackTrace stack = new StackTrace();
            StackFrame frame = stack.GetFrame(2);
            return StringUtils.generateString(FORMAT_METHOD_INFO, frame.GetMethod().DeclaringType.FullName, frame.GetMethod().Name);
        }
    }
}
